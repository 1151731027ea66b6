namespace RalleDex.HfMember
{
    public partial class NewsList
    {
        protected global::RalleDex.control.navSearch_hf ucNavSearch;

        protected global::System.Web.UI.WebControls.Label lblNewsClassName;

        protected global::System.Web.UI.WebControls.Repeater rptNavList;

        protected global::RalleDex.control.hf_hotNews hf_hotNews1;

        protected global::System.Web.UI.WebControls.Repeater rptNewsList;

        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
