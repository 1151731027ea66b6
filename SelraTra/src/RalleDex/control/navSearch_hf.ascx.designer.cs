namespace RalleDex.control
{
    public partial class navSearch_hf
    {
        protected global::System.Web.UI.WebControls.Label lblNavName;
    }
}
