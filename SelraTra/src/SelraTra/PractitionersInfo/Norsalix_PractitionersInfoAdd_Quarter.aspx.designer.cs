namespace SelraTra.PractitionersInfo
{
    public partial class Norsalix_PractitionersInfoAdd_Quarter
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
