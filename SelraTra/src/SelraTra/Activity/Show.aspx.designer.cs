namespace SelraTra.Activity
{
    public partial class Show
    {
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
    }
}
