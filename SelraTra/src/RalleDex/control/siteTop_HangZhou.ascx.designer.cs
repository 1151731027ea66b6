namespace RalleDex.control
{
    public partial class siteTop_HangZhou
    {
        protected global::RalleDex.control.siteTop_hz siteTop1;
        protected global::System.Web.UI.WebControls.Repeater rptMenuList;
    }
}
