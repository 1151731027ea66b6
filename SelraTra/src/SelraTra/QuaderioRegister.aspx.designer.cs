namespace SelraTra
{
    public partial class QuaderioRegister
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
