namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class NewInfoContent
    {
        protected global::System.Web.UI.WebControls.Repeater rptNewsInfo;
    }
}
