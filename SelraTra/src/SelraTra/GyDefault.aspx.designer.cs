namespace SelraTra
{
    public partial class GyDefault
    {
        protected global::RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected global::System.Web.UI.WebControls.Repeater rptMessage;
        protected global::SelraTra.UserControl.MemberNotice MemberNotice1;
        protected global::RalleDex.SelraTra.UserControl.ActivityList ActivityList;
        protected global::RalleDex.SelraTra.UserControl.MeetingList MeetingList;
        protected global::RalleDex.SelraTra.UserControl.NorsalixMeetingList NorsalixMeetingList;
        protected global::SelraTra.UserControl.MyMaterialList MyMaterial1;
        protected global::RalleDex.SelraTra.UserControl.TrainingList TrainingList;
        protected global::SelraTra.UserControl.ServiceBox ServiceBox1;
        protected global::SelraTra.UserControl.ServiceBox ServiceBox2;
        protected global::SelraTra.TabPage.NorsalixDefault TabPage1;
        protected global::SelraTra.TabPage.NorsalixMyMeetingList TabPage3;
        protected global::SelraTra.TabPage.MyTrainingList TabPage4;
        protected global::RalleDex.SelraTra.UserControl.PractitionersInfoList PractitionersInfoList;
        protected global::RalleDex.SelraTra.TabPage.PractitionersInfoList TabPage5;
        protected global::SelraTra.UserControl.MyMaterialList MyMaterial;
        protected global::SelraTra.UserControl.MyFeeList MyFee;
        protected global::RalleDex.SelraTra.TabPage.BillList TabPage8;
    }
}
