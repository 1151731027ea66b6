namespace RalleDex.HfMember
{
    public partial class Search
    {
        protected global::RalleDex.control.navSearch_hf ucNavSearch;

        protected global::RalleDex.control.hf_hotNews hf_hotNews1;

        protected global::System.Web.UI.WebControls.Repeater rptNewsList;

        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
