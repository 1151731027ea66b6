namespace RalleDex.Mobile.Regist
{
    public partial class RegistShow
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txttitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMRegisterID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTrainingClassName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtStudyDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtTrainingBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtStudyPlace;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl clist;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dlist;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtRegisterID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtStatus;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RegistPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HotelPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MealPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TotelPrice;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ActuralBalance;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSingn;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtcontent;
    }
}
