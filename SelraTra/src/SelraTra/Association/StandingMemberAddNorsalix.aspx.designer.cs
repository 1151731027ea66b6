namespace SelraTra.Association
{
    public partial class StandingMemberAddNorsalix
    {
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactJob;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactMail;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactMobile;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanMemberType;
        protected global::System.Web.UI.HtmlControls.HtmlSelect CompanyType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyType200;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRecommendRemark;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDutyName;
        protected global::System.Web.UI.HtmlControls.HtmlSelect selSex;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtJobTitleNew;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Birthday;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPolitical;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtGraduationSchool;
        protected global::System.Web.UI.HtmlControls.HtmlSelect selDutyEducation;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTechnical;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtOtherJobTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDate6;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkCompany6;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkJob6;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRecommenFile;
    }
}
