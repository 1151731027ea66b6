namespace SelraTra.Meeting
{
    public partial class Default
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.MeetingList MeetingList;

        protected global::SelraTra.UserControl.MyMeetingList MyMeeting1;
    }
}
