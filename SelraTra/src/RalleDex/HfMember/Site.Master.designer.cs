namespace RalleDex.HfMember
{
    public partial class Site_HeFei
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::RalleDex.control.siteTop_hf siteTop1;

        protected global::System.Web.UI.WebControls.Repeater rptVoice;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder Main;

        protected global::RalleDex.control.siteBottom_hf siteBottom1;
    }
}
