namespace RalleDex.Mobile.Material
{
    public partial class MaterialPhoneBookNorsalix
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtMaterialName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtUnitPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtPostage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtPostType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtLimitDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtMailRemark;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mdiv1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mdiv2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtContent;
        protected global::System.Web.UI.WebControls.Literal SubList;
    }
}
