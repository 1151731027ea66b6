namespace SelraTra.Training.GdTraning
{
    public partial class TrainingInfo_gd
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblMsg;

        protected global::System.Web.UI.WebControls.Repeater Repeater1;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile Photo;

        protected global::System.Web.UI.HtmlControls.HtmlSelect EducationHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect MajorHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHotelName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHotelDays;
    }
}
