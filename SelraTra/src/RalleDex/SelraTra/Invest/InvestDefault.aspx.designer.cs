namespace RalleDex.SelraTra.Invest
{
    public partial class InvestDefault
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::System.Web.UI.WebControls.Repeater rptInvest;
    }
}
