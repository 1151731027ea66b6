namespace RalleDex
{
    public partial class Search
    {
        protected global::RalleDex.control.navSearch ucNavSearch;
        protected global::RalleDex.control.hotNews hotNews1;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
