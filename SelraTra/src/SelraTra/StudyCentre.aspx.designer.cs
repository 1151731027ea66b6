namespace SelraTra
{
    public partial class StudyCentre
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;

        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
