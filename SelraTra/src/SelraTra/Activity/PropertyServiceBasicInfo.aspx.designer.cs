namespace SelraTra.Activity
{
    public partial class PropertyServiceBasicInfo
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidWebResourceActivityId;
    }
}
