namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoProjectInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHonorFile;
    }
}
