namespace SelraTra.Activity
{
    public partial class PropertyServiceInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
