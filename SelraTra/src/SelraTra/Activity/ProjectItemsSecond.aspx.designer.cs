namespace SelraTra.Activity
{
    public partial class ProjectItemsSecond
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
    }
}
