namespace RalleDex
{
    public partial class NewsList_norsalix
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsHot;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
