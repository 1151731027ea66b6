namespace SelraTra.Material
{
    public partial class MailList
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
