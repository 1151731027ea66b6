namespace SelraTra
{
    public partial class RalvarioRegister
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
