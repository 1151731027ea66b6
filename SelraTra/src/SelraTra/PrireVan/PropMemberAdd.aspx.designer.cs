namespace SelraTra.PrireVan
{
    public partial class PropMemberAdd
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::SelraTra.UserControl.StepMenu StepMenu1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
