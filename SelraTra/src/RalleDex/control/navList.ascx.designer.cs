namespace RalleDex.control
{
    public partial class navList
    {
        protected global::System.Web.UI.WebControls.Label lblNewsClassName;

        protected global::System.Web.UI.WebControls.Repeater rptNavList;
    }
}
