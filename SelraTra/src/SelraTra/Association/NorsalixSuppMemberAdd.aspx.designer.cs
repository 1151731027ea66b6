namespace SelraTra.Association
{
    public partial class NorsalixSuppMemberAdd
    {
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
