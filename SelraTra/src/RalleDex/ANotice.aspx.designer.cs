namespace RalleDex
{
    public partial class ANotice
    {
        protected global::System.Web.UI.HtmlControls.HtmlImage imgNewsClass;
        protected global::RalleDex.control.navSearch ucNavSearch;
        protected global::System.Web.UI.WebControls.Label lblNewsClassName;
        protected global::System.Web.UI.WebControls.Repeater rptNavList;
        protected global::RalleDex.control.hotNews hotNews1;
        protected global::System.Web.UI.WebControls.Repeater rptNewsInfo;
    }
}
