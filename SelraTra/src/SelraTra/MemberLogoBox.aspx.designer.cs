namespace SelraTra
{
    public partial class MemberLogoBox
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPictureFile;
        protected global::System.Web.UI.WebControls.FileUpload PictureFile;
    }
}
