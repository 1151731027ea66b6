namespace SelraTra.Appraise
{
    public partial class AdvancedGarden
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
