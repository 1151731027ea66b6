namespace RalleDex.control
{
    public partial class hf_hotNews
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsHot;
    }
}
