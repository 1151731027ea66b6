namespace RalleDex
{
    public partial class FacSearch
    {
        protected global::System.Web.UI.WebControls.Label txtTitel;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::RalleDex.control.FacSearch ucNavSearch;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
