namespace RalleDex.SelraTra
{
    public partial class RalvarioDefault
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::System.Web.UI.WebControls.Repeater rptMessage;

        protected global::SelraTra.UserControl.MemberNotice MemberNotice1;

        protected global::RalleDex.SelraTra.UserControl.MeetingList MeetingList;

        protected global::SelraTra.UserControl.MyMaterialList MyMaterial1;

        protected global::SelraTra.UserControl.RalvarioServiceBox ServiceBox1;
    }
}
