namespace SelraTra.Association
{
    public partial class StandingMemberGeneral
    {
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
    }
}
