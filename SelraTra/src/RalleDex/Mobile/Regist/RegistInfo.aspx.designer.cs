namespace RalleDex.Mobile.Regist
{
    public partial class RegistInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txttitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UpType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtComPanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Mobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MemberName;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio10;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio20;
        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitle;
        protected global::System.Web.UI.HtmlControls.HtmlSelect IsHotel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UpFormList;
    }
}
