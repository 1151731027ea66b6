namespace RalleDex
{
    public partial class Default_Jn
    {
        protected global::System.Web.UI.WebControls.Repeater rptFocus;
        protected global::System.Web.UI.WebControls.Repeater rptTopic_top;
        protected global::System.Web.UI.WebControls.Repeater rptTopic;
        protected global::System.Web.UI.WebControls.Repeater rptNews_top;
        protected global::System.Web.UI.WebControls.Repeater rptNews;
        protected global::System.Web.UI.WebControls.Repeater rptXhdt;
        protected global::System.Web.UI.WebControls.Repeater rptMember;
        protected global::System.Web.UI.WebControls.Repeater rptManager;
        protected global::System.Web.UI.WebControls.Repeater rptZhengcefagui;
        protected global::System.Web.UI.WebControls.Repeater rptBidding;
        protected global::System.Web.UI.WebControls.Repeater rptAnalyse;
        protected global::System.Web.UI.WebControls.Repeater rptNotice;
        protected global::System.Web.UI.WebControls.Repeater rptView;
        protected global::System.Web.UI.WebControls.Repeater dadLinks;
        protected global::System.Web.UI.WebControls.Repeater rptMemberUrl;
    }
}
