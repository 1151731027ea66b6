namespace SelraTra.Association
{
    public partial class NorsalixDefault
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected global::SelraTra.UserControl.StepMenuRalvario StepMenu2;
        protected global::SelraTra.UserControl.StandStepMenu StandStepMenu1;
        protected global::SelraTra.UserControl.ServiceBoxNewSelf ServiceBoxNewSelf;
    }
}
