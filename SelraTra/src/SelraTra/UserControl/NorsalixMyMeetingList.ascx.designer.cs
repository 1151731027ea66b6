namespace SelraTra.UserControl
{
    public partial class NorsalixMyMeetingList
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect EducationHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect MajorHidden;
    }
}
