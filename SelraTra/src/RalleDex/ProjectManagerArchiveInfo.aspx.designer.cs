namespace RalleDex
{
    public partial class ProjectManagerArchiveInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label propertyManagementCompany;
        protected global::System.Web.UI.WebControls.Label areaForDevelopment;
        protected global::System.Web.UI.WebControls.Label projectName;
        protected global::System.Web.UI.WebControls.Label locationArea;
        protected global::System.Web.UI.WebControls.Label builtArea;
        protected global::System.Web.UI.WebControls.Label communityType;
        protected global::System.Web.UI.WebControls.Label projectManagerName;
        protected global::System.Web.UI.WebControls.Label gender;
        protected global::System.Web.UI.WebControls.Label txtbirthDate;
        protected global::System.Web.UI.WebControls.Label education;
        protected global::System.Web.UI.WebControls.Label politicalOutlook;
        protected global::System.Web.UI.WebControls.Label titleOrSkillLevel;
        protected global::System.Web.UI.WebControls.Label holdCertificate;
        protected global::System.Web.UI.WebControls.Label cardId;
        protected global::System.Web.UI.WebControls.Label phoneNumber;
    }
}
