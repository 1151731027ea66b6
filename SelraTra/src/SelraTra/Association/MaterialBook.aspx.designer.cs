namespace SelraTra.Association
{
    public partial class MaterialBook
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPostage;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden MaterialOrderID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactMobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEMail;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPayDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTransName;
        protected global::System.Web.UI.HtmlControls.HtmlSelect rdoTransWay;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBillTitle;
        protected global::System.Web.UI.HtmlControls.HtmlSelect rdoIsBill;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MaterialName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BookNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BPriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PriceCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CheckRemark;
        protected global::System.Web.UI.HtmlControls.HtmlSelect MailType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PostCode1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
    }
}
