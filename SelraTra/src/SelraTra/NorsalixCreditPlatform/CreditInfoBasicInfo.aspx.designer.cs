namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoBasicInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyOperatingYearFile;

        protected global::System.Web.UI.WebControls.FileUpload CompanyOperatingYearFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCommunityGovernanceFile;

        protected global::System.Web.UI.WebControls.FileUpload CommunityGovernanceFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPartyOrganizationFile;

        protected global::System.Web.UI.WebControls.FileUpload PartyOrganizationFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNext;
    }
}
