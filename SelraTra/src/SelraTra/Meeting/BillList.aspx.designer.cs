namespace SelraTra.Meeting
{
    public partial class BillList
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;

        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::System.Web.UI.WebControls.Repeater rptIntegral;

        protected global::System.Web.UI.WebControls.Repeater rptIntegral_training;
    }
}
