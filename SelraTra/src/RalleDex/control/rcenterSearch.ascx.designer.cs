namespace RalleDex.control
{
    public partial class rcenterSearch
    {
        protected global::System.Web.UI.WebControls.Label lblNavName;
    }
}
