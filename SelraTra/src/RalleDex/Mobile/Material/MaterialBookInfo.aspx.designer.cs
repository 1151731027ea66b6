namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPostage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UpType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TransName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PayDate;
        protected global::System.Web.UI.HtmlControls.HtmlSelect TransWay;
        protected global::System.Web.UI.HtmlControls.HtmlSelect IsBill;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidContactName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPhone;
        protected global::System.Web.UI.HtmlControls.HtmlSelect MailType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactMobile1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PostCode1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MailAddress1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UpFormList;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BContactName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BContactMobile1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillMoney1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillCode1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillAddress1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillRemark1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BookNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PriceCount;
    }
}
