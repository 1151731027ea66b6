namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookExpress
    {
        protected global::System.Web.UI.WebControls.Literal ExpressList;
    }
}
