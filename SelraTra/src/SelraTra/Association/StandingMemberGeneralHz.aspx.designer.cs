namespace SelraTra.Association
{
    public partial class StandingMemberGeneralHz
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
