namespace SelraTra
{
    public partial class NorsalixMasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        public global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected global::RalleDex.control.quaderioTop siteTop3;
        protected global::RalleDex.control.torvevioTop siteTop4;
        protected global::RalleDex.control.RalvarioTop siteTop5;
        protected global::RalleDex.control.LorririoTop siteTop6;
        protected global::RalleDex.control.FenmerexTop siteTop7;
        protected global::RalleDex.control.BelriraTop siteTop8;
        protected global::RalleDex.control.ElreraTop siteTop9;
        protected global::RalleDex.control.siteTop_hf siteTop10;
        protected global::RalleDex.control.SolbezoTop siteTop11;
        protected global::RalleDex.control.siteTop_gy siteTop14;
        protected global::RalleDex.control.siteTop_HangZhou SiteTop15;
        public global::RalleDex.control.siteTop siteTop1;
        public global::System.Web.UI.HtmlControls.HtmlGenericControl pagelink;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Page_Link;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Page_Content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCopyright;
        protected global::RalleDex.control.quaderioBottom siteBottom3;
        protected global::RalleDex.control.torvevioBottom siteBottom4;
        protected global::RalleDex.control.RalvarioBottom siteBottom5;
        protected global::RalleDex.control.LorririoBottom siteBottom6;
        protected global::RalleDex.control.FenmerexBottom siteBottom7;
        protected global::RalleDex.control.BelriraBottom siteBottom8;
        protected global::RalleDex.control.ElreraBottom siteBottom9;
        protected global::RalleDex.control.siteBottom_hf siteBottom10;
        protected global::RalleDex.control.SolbezoBottom siteBottom11;
        protected global::RalleDex.control.siteBottom_gy siteBottom14;
        protected global::RalleDex.control.siteBottom_Hang SiteBottom15;
        protected global::RalleDex.control.siteBottom siteBottom1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Page_Script;
    }
}
