namespace RalleDex.SelraTra.Invest
{
    public partial class InvestListNorsalix
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNext;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSuccess;
    }
}
