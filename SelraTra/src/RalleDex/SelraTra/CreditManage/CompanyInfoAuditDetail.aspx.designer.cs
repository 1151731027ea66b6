namespace RalleDex.SelraTra.CreditManage
{
    public partial class CompanyInfoAuditDetail
    {
        protected System.Web.UI.HtmlControls.HtmlForm myForm;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected System.Web.UI.HtmlControls.HtmlSelect CompanyProvince;
        protected System.Web.UI.HtmlControls.HtmlSelect CompanyCity;
        protected System.Web.UI.HtmlControls.HtmlSelect Area;
        protected System.Web.UI.HtmlControls.HtmlInputText CreateDate;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton CompanyRange_1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton CompanyRange_2;
        protected System.Web.UI.HtmlControls.HtmlInputText ParentCompany;
        protected System.Web.UI.HtmlControls.HtmlInputText CorporationCode;
        protected System.Web.UI.WebControls.DropDownList RegisterType;
        protected System.Web.UI.HtmlControls.HtmlInputText Corporation;
        protected System.Web.UI.HtmlControls.HtmlInputText EmployeeNum;
        protected System.Web.UI.HtmlControls.HtmlInputText YearCapital;
        protected System.Web.UI.HtmlControls.HtmlInputText TotalProfit;
        protected System.Web.UI.HtmlControls.HtmlInputText YearTaxation;
        protected System.Web.UI.HtmlControls.HtmlInputText ProjNum;
        protected System.Web.UI.HtmlControls.HtmlInputText ManagerProjectArea;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstCompanyInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstCompanyInfoRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalCompanyInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalCompanyInfoRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText EmployeeInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstEmployeeInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstEmployeeInfoRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalEmployeeInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalEmployeeInfoRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText ProfitInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstProfitInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FirstProfitInfoRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalProfitInfoScore;
        protected System.Web.UI.HtmlControls.HtmlInputText FinalProfitInfoRemark;
        protected System.Web.UI.WebControls.PlaceHolder jsPc;
        protected System.Web.UI.WebControls.PlaceHolder jsPc1;
        protected System.Web.UI.WebControls.PlaceHolder jsPc2;
        protected System.Web.UI.WebControls.PlaceHolder jsPc3;
        protected System.Web.UI.WebControls.PlaceHolder jsPc4;
        protected System.Web.UI.WebControls.PlaceHolder jsPc5;
        protected System.Web.UI.WebControls.PlaceHolder jsPc6;
        protected System.Web.UI.WebControls.PlaceHolder jsPc7;
        protected System.Web.UI.WebControls.PlaceHolder jsPc8;
        protected System.Web.UI.WebControls.PlaceHolder jsPc9;
        protected System.Web.UI.WebControls.PlaceHolder jsPc10;
        protected System.Web.UI.WebControls.PlaceHolder jsPc11;
        protected System.Web.UI.WebControls.PlaceHolder jsPc12;
        protected System.Web.UI.WebControls.PlaceHolder jsPc13;
    }
}
