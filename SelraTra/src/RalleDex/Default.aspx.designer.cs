namespace RalleDex
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Repeater rptFocus;
        protected global::System.Web.UI.WebControls.Repeater rptNews_top;
        protected global::System.Web.UI.WebControls.Repeater rptNews;
        protected global::System.Web.UI.WebControls.Repeater rptTopic_top;
        protected global::System.Web.UI.WebControls.Repeater rptTopic;
        protected global::System.Web.UI.WebControls.Repeater rptSkillMatch_top;
        protected global::System.Web.UI.WebControls.Repeater rptSkillMatch;
        protected global::System.Web.UI.WebControls.Repeater rptNotice;
        protected global::System.Web.UI.WebControls.Repeater rptlishigonggao;
        protected global::System.Web.UI.WebControls.Repeater rptManager;
        protected global::System.Web.UI.WebControls.Repeater rptMember;
        protected global::System.Web.UI.WebControls.Repeater rpt10600125;
        protected global::System.Web.UI.WebControls.Repeater rpt2070;
        protected global::System.Web.UI.WebControls.Repeater rptAbility;
        protected global::System.Web.UI.WebControls.Repeater rpt205001;
        protected global::System.Web.UI.WebControls.Repeater rpt91;
        protected global::System.Web.UI.WebControls.Repeater rpt5095;
        protected global::System.Web.UI.WebControls.Repeater rptView;
        protected global::System.Web.UI.WebControls.Repeater rptLocalActivity;
        protected global::System.Web.UI.HtmlControls.HtmlImage ImgCMagazine;
        protected global::System.Web.UI.WebControls.Repeater rptCMagazine;
        protected global::System.Web.UI.WebControls.Repeater rptMagazine;
        protected global::System.Web.UI.WebControls.Repeater rpt80;
        protected global::System.Web.UI.WebControls.Repeater rpt81;
        protected global::System.Web.UI.WebControls.Repeater rpt501050;
        protected global::System.Web.UI.WebControls.Repeater rpt90;
        protected global::System.Web.UI.WebControls.Repeater rpt503010;
        protected global::System.Web.UI.WebControls.Repeater rpt5091;
        protected global::System.Web.UI.WebControls.Repeater rpt100001;
        protected global::System.Web.UI.WebControls.Repeater dadLinks;
        protected global::System.Web.UI.WebControls.Repeater rpt7030;
    }
}
