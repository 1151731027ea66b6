namespace RalleDex.SelraTra.Welfare
{
    public partial class MyWelfare
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
    }
}
