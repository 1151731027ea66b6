namespace RalleDex
{
    public partial class SearchMember
    {
        protected global::System.Web.UI.WebControls.Repeater rptNavList;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MemberKeyWord;
        protected global::System.Web.UI.WebControls.DropDownList MemberType;
        protected global::System.Web.UI.WebControls.TextBox RegisterType;
        protected global::System.Web.UI.WebControls.Repeater rptNewsList;
        protected global::Wuqi.Webdiyer.AspNetPager aspNetPager;
    }
}
