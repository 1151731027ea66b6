namespace SelraTra
{
    public partial class TorvevioDefault
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::System.Web.UI.WebControls.Repeater rptMessage;
        protected global::SelraTra.UserControl.MemberNotice MemberNotice1;
        protected global::RalleDex.SelraTra.UserControl.ActivityList ActivityList;
        protected global::RalleDex.SelraTra.UserControl.MeetingList MeetingList;
        protected global::SelraTra.UserControl.MyMaterialList MyMaterial1;
        protected global::SelraTra.UserControl.ServiceBox ServiceBox1;
    }
}
