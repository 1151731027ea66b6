namespace SelraTra.Training
{
    public partial class MyRegisterPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal litContent;
    }
}
