namespace SelraTra.Activity
{
    public partial class DevelopInfoAddSecond
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
    }
}
