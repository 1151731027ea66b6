namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;

        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl checkdiv;
    }
}
