namespace SelraTra.Association
{
    public partial class HzProjectItems
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyMemberID;
    }
}
