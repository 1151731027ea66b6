namespace SelraTra.Activity
{
    public partial class BatchUploadNewProject
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;
    }
}
