namespace SelraTra
{
    public partial class LorririoRegister
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
