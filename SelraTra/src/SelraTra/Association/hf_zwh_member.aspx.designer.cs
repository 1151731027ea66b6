namespace SelraTra.Association
{
    public partial class HfZwhMember
    {
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;

        protected global::SelraTra.UserControl.StepMenu StepMenu1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
