namespace SelraTra.StarRating
{
    public partial class SRReportingFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidReportingFile;

        protected global::System.Web.UI.WebControls.FileUpload ReportingFile;
    }
}
