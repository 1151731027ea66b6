namespace RalleDex.control
{
    public partial class FacNews
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsHot;
    }
}
