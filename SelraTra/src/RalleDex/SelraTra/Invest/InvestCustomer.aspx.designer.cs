namespace RalleDex.SelraTra.Invest
{
    public partial class InvestCustomer
    {
        protected global::System.Web.UI.WebControls.PlaceHolder jsHolder;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Title;

        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor prev_link;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave2;
    }
}
