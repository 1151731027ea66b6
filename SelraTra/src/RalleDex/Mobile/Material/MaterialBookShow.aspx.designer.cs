namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookShow
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPostage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidExpressID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UpType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PayDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TransName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TransWay;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IsBill;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsBill;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PostCode1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ContactMobile1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ContactName1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MailAddress1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BillTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BContactName1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BContactMobile1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BillMoney1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BillCode1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BillAddress1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BillRemark1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BookNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PayPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DiscountPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ActuralPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl sPayStatus;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl sCheckRemark;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnsend;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnUpdate;
    }
}
