namespace SelraTra.Material
{
    public partial class Default
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::SelraTra.UserControl.MyMaterialList MyMaterial1;
        protected global::System.Web.UI.WebControls.Repeater rptOrderBook;
    }
}
