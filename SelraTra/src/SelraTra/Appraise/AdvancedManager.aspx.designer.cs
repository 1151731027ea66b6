namespace SelraTra.Appraise
{
    public partial class AdvancedManager
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
