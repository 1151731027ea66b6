namespace RalleDex.SelraTra.Training
{
    public partial class download
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
