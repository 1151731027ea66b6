namespace SelraTra.Association
{
    public partial class NorsalixSocMemberAdd
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
