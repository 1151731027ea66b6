namespace SelraTra.Training
{
    public partial class TrainingInfo
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected global::RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblMsg;

        protected global::System.Web.UI.WebControls.Repeater Repeater1;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile Photo;

        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden;

        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden2;
    }
}
