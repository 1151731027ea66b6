namespace RalleDex.WXForum.StudyScoreBank
{
    public partial class WXIndex2019
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Repeater rpt108011;

        protected global::System.Web.UI.WebControls.Repeater rpt108021;

        protected global::System.Web.UI.WebControls.Repeater rpt108031;

        protected global::System.Web.UI.WebControls.Repeater rpt108041;
    }
}
