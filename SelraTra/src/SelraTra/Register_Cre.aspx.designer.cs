namespace SelraTra
{
    public partial class Register_Cre
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
