namespace SelraTra.Material
{
    public partial class MailDetail
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::System.Web.UI.WebControls.Literal MailDetailList;
    }
}
