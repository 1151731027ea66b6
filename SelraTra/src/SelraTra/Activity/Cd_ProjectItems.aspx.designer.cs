namespace SelraTra.Activity
{
    public partial class Cd_ProjectItems
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
    }
}
