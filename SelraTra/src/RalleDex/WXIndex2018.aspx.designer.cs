namespace RalleDex
{
    public partial class WXIndex2018
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Repeater rpt109005;

        protected global::System.Web.UI.WebControls.Repeater rpt109006;
    }
}
