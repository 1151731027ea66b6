namespace SelraTra
{
    public partial class Register
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
