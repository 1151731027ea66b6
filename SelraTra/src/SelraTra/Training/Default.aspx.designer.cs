namespace SelraTra.Training
{
    public partial class Default
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;

        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.TrainingList TrainingList;

        protected global::SelraTra.UserControl.MyTrainingList MyTraining1;
    }
}
