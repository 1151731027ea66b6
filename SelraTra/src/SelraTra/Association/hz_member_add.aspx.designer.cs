namespace SelraTra.Association
{
    public partial class HzMemberAdd
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRegisterType;
    }
}
