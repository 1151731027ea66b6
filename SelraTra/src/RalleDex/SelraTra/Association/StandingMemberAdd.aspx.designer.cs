namespace RalleDex.SelraTra.Association
{
    public partial class StandingMemberAdd
    {
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;

        protected global::System.Web.UI.WebControls.DropDownList ddlQuality;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactMail;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactTelePhone;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactMobile;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanMemberType;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRecommendRemark;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDutyName;

        protected global::System.Web.UI.WebControls.DropDownList selJobTitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOtherJob;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPolitical;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNation;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDutyEducation;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTechnical;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMobile;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDutyMail;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFax;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPhone;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtDutyResume;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRecommenFile;
    }
}
