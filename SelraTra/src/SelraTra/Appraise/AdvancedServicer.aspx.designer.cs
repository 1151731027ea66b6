namespace SelraTra.Appraise
{
    public partial class AdvancedServicer
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
