namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class LoginOut
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
