namespace RalleDex
{
    public partial class RCenterDefault_norsalix
    {
        protected global::System.Web.UI.WebControls.Repeater rptFocus;
        protected global::System.Web.UI.WebControls.Repeater rptNews_top;
        protected global::System.Web.UI.WebControls.Repeater rptCView;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.WebControls.Repeater rptPRegulations;
        protected global::System.Web.UI.WebControls.Repeater rptAddTax;
        protected global::System.Web.UI.WebControls.Repeater rptAnalysis;
    }
}
