namespace RalleDex
{
    public partial class FacDefault
    {
        protected global::System.Web.UI.WebControls.Repeater rptFocus;
        protected global::System.Web.UI.WebControls.Repeater rpt9070;
        protected global::System.Web.UI.WebControls.Repeater rpt9150;
        protected global::System.Web.UI.WebControls.Repeater rpt9140;
        protected global::System.Web.UI.WebControls.Repeater rpt9080;
        protected global::System.Web.UI.WebControls.Repeater rpt9090;
        protected global::System.Web.UI.WebControls.Repeater rpt9100;
        protected global::System.Web.UI.WebControls.Repeater rpt9110;
        protected global::System.Web.UI.WebControls.Repeater rpt9050;
        protected global::System.Web.UI.WebControls.Repeater rpt9120;
        protected global::System.Web.UI.WebControls.Repeater rpt9130;
    }
}
