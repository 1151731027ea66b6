namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class EnterpriseCenter
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Page_Link;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Page_Content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCopyright;
    }
}
