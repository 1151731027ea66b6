namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2_Norsalix
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu;
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile Photo;
        protected global::System.Web.UI.HtmlControls.HtmlSelect MajorHidden;
        protected global::System.Web.UI.HtmlControls.HtmlSelect EducationHidden;
        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden OutDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden LunchFee;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HotelMealsFee;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHotelName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHotelDays;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTrainDays;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divWarmTips;
    }
}
