namespace RalleDex.Mobile.Regist
{
    public partial class MeetInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txttitle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTrainingClassName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtStudyDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTrainingBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtStudyPlace;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mdiv1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mdiv2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtcontent;
    }
}
