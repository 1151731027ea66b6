namespace RalleDex
{
    public partial class NewsSection
    {
        protected global::System.Web.UI.WebControls.Repeater rptNavList;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
