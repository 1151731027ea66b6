namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoPersonnelInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNext;
    }
}
