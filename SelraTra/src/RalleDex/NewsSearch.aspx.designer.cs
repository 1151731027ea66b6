namespace RalleDex
{
    public partial class NewsSearch
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText KeyWord;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
