namespace RalleDex.control
{
    public partial class navSearch
    {
        protected global::System.Web.UI.WebControls.Label lblNavName;
    }
}
