namespace RalleDex.SelraTra.Invest
{
    public partial class InvestList
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNext;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSuccess;
    }
}
