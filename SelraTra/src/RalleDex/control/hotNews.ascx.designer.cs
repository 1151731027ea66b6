namespace RalleDex.control
{
    public partial class hotNews
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsHot;
    }
}
