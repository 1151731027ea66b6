namespace SelraTra.Association
{
    public partial class HzNotice
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRegType;
    }
}
