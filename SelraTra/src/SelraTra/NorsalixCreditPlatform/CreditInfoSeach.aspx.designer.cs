namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoSeach
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnClear;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.WebControls.Repeater rptCreditList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
