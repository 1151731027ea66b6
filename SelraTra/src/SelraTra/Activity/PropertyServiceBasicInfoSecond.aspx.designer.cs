namespace SelraTra.Activity
{
    public partial class PropertyServiceBasicInfoSecond
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
