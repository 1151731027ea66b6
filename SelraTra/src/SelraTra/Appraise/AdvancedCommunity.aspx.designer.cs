namespace SelraTra.Appraise
{
    public partial class AdvancedCommunity
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
