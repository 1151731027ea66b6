namespace SelraTra.PractitionersInfo
{
    public partial class Norsalix_PractitionersInfoEdit_Quarter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ResourceTitle;
    }
}
