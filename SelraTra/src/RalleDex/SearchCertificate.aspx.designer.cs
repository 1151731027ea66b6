namespace RalleDex
{
    public partial class SearchCertificate
    {
        protected global::System.Web.UI.WebControls.Repeater rptNavList;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OwnerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OwnerCertificateNO;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PostTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText bh;
        protected global::System.Web.UI.WebControls.DropDownList CertificateType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CertificateContent;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CertificateContentNull;
        protected global::System.Web.UI.WebControls.Repeater rptCertsList;
    }
}
