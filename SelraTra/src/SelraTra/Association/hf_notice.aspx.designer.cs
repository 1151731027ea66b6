namespace SelraTra.Association
{
    public partial class HfNotice
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRegType;
    }
}
