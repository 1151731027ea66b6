namespace RalleDex
{
    public partial class SearchMemberLevel
    {
        protected global::System.Web.UI.WebControls.Repeater rptNavList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MemberLevelContent;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MemberLevelContentNull;
        protected global::System.Web.UI.WebControls.Repeater rptCertsList;
    }
}
