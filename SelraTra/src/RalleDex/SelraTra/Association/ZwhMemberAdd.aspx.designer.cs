namespace RalleDex.SelraTra.Association
{
    public partial class ZwhMemberAdd
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
