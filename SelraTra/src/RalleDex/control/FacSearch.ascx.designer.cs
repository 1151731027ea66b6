namespace RalleDex.control
{
    public partial class FacSearch
    {
        protected global::System.Web.UI.WebControls.Label lblNavName;
    }
}
