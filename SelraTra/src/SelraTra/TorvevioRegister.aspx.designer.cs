namespace SelraTra
{
    public partial class TorvevioRegister
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
