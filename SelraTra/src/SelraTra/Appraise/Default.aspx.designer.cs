namespace SelraTra.Appraise
{
    public partial class Default
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::SelraTra.UserControl.AppraiseList MyAppraise1;
        protected global::System.Web.UI.WebControls.Repeater rptOrderBook;
    }
}
