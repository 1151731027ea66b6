namespace SelraTra.NorsalixCreditPlatform
{
    public partial class BatchUploadNewProject
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
