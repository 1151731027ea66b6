namespace RalleDex
{
    public partial class RCenterDefault
    {
        protected global::System.Web.UI.WebControls.Repeater rptFocus;
        protected global::System.Web.UI.WebControls.Repeater rptNews_top;
        protected global::System.Web.UI.WebControls.Repeater rptRReport;
        protected global::System.Web.UI.WebControls.Repeater rptxiangguanbaogao;
        protected global::System.Web.UI.WebControls.Repeater rptCView;
        protected global::System.Web.UI.WebControls.Repeater rptzibenshichang;
        protected global::System.Web.UI.WebControls.Repeater rptAddTax;
        protected global::System.Web.UI.WebControls.Repeater rptIncreaseOrg2;
        protected global::System.Web.UI.WebControls.Repeater rptACenter;
        protected global::System.Web.UI.WebControls.Repeater rptAnalysis;
        protected global::System.Web.UI.WebControls.Repeater rpt5094;
        protected global::System.Web.UI.WebControls.Repeater rptPRegulations;
    }
}
