namespace SelraTra.MemberDirectory
{
    public partial class Default
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
