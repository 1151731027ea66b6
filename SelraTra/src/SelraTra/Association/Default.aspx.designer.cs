namespace SelraTra.Association
{
    public partial class Default
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::SelraTra.UserControl.StepMenu StepMenu1;

        protected global::SelraTra.UserControl.StepMenuRalvario StepMenu2;

        protected global::SelraTra.UserControl.StepMenuHz StepMenu15;

        protected global::SelraTra.UserControl.StandStepMenuHz StandStepMenuHz1;

        protected global::SelraTra.UserControl.StandStepMenu StandStepMenu1;

        protected global::SelraTra.UserControl.MemberNotice MemberNotice1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MemberTypeList;

        protected global::SelraTra.UserControl.MyFeeList MyFee1;

        protected global::SelraTra.UserControl.MyMailList MyMail1;
    }
}
