namespace RalleDex
{
    public partial class RCenterSearch
    {
        protected global::System.Web.UI.WebControls.Label txtTitel;
        protected global::RalleDex.control.rcenterSearch ucNavSearch;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
