namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookInfoNorsalix
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPostage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UpType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Phone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PayDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TransName;
        protected global::System.Web.UI.HtmlControls.HtmlSelect TransWay;
        protected global::System.Web.UI.HtmlControls.HtmlSelect IsBill;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillTitle;
        protected global::System.Web.UI.HtmlControls.HtmlSelect MailType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PostCode1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactMobile1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MailAddress1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UpFormList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BookNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PriceCount;
    }
}
