namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoPreAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidBusinessLicense;
        protected global::System.Web.UI.WebControls.FileUpload BusinessLicense;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNext;
    }
}
