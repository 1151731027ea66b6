/*
 * Renders one news item chosen by the NewsID query value. BindNews loads the item and then either
 * redirects to its outside link, or counts a read, binds it and lets BindClass set the heading,
 * page title and NewsClassID_IMG. Finally it fills two repeaters from a stored procedure keyed on
 * the item's id and class. The markup can call CutStrLen and GetFile while binding.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using COSystemLib.Ado;

namespace RalleDex.SelraTra.RCenter
{
    public class RCenterNewsInfo : System.Web.UI.Page
    {
        protected Label txtTitel;
        protected Repeater rptNewsInfo;
        protected Repeater Repeater1;
        protected Repeater Repeater2;
        /// <summary>
        /// Read by the markup; it stays 40 unless BindClass finds the item's class row.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        protected static string strUpper = "", strLower = "";
        RalleDex.Bll.Web_NewsInfo bllNews = new RalleDex.Bll.Web_NewsInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                long NewsID = COSystemLib.Base.PublicFuction.CNullToInt64(Request["NewsID"]);
                if (NewsID > 0)
                {
                    BindNews(NewsID);
                }

            }
        }
        public DataSet GetUpperLower(string resourceid, string kindid)
        {
            // The three listed kind ids are widened into one comma-separated list, so the
            // procedure searches all of them together.
            if (kindid == "503010" || kindid == "503020" || kindid == "503030")
                kindid = "503010,503020,503030";
            COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
            pList.addParameter("@ResourceId", System.Data.SqlDbType.Int, 4, resourceid);
            pList.addParameter("@KindId", System.Data.SqlDbType.NVarChar, 100, kindid);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("Web_NewsInfo_GetUpperLower", pList, ds);
            return ds;
        }
        private void BindNews(long newsID)
        {
            int total = 0;
            // Page size 1 and page index 0 fetch only the matching item.
            DataTable dt_News = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out total);
            if (dt_News.Rows.Count > 0)
            {
                // A value of six characters or fewer counts as no link, so the item is shown on
                // this page.
                if (dt_News.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (dt_News.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        Response.Redirect("http://" + dt_News.Rows[0]["NewsOutLink"].ToString().Trim());

                    }
                    else
                    {
                        Response.Redirect(dt_News.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    // Reads are counted only on this display path and never for redirected visits.
                    bllNews.AddReadCount(newsID);
                    rptNewsInfo.DataSource = dt_News;
                    rptNewsInfo.DataBind();
                    long NewsClassID = COSystemLib.Base.PublicFuction.CNullToInt64(dt_News.Rows[0]["NewsClassID"]);
                    BindClass(NewsClassID);

                }
                // Reached only when the item is displayed, since Response.Redirect ends the
                // response. Tables[0] feeds Repeater1 and Tables[1] feeds Repeater2.
                DataSet dset1 = GetUpperLower(dt_News.Rows[0]["NewsID"].ToString(), dt_News.Rows[0]["NewsClassID"].ToString());
                Repeater1.DataSource = dset1.Tables[0];
                Repeater1.DataBind();

                Repeater2.DataSource = dset1.Tables[1];
                Repeater2.DataBind();
            }
        }
        private void BindClass(long classID)
        {
            DataSet dsNav = bllNews.GetNavByID(classID);
            DataTable dt = dsNav.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A top-level class shows its own name and supplies its own id as NewsClassID_IMG.
                // A child class shows "Parent - Child" and supplies the parent's id.
                if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["NewsClassParentID"]) == 0)//父栏目
                {
                    txtTitel.Text = " －" + dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);
                }
                else
                {
                    txtTitel.Text = " － " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassParentID"]);
                }
                Title = Title + "   " + txtTitel.Text;
            }
        }
        /// <summary>
        /// Shortens text by display width, counting characters above 127 as two and all others as
        /// one. Text that stays within the width comes back trimmed.
        /// </summary>
        public static string CutStrLen(string str, int length)
        {
            string Tostr = str.Trim();
            int i = 0, IndexStr = 0;
            foreach (char c in str)
            {
                if (c > 127)
                    i += 2;
                else
                    i++;
                if (i > length)
                {

                    // Example with length 4 and "abcdef": the width reaches 5 at "e" while
                    // IndexStr is 4, so the result is the first 2 characters plus "...", that is
                    // "ab...".
                    Tostr = str.Substring(0, IndexStr - 2) + "...";
                    break;
                }
                IndexStr++;
            }
            return Tostr;
        }
        /// <summary>
        /// Builds one download link per file row found for fileID, each with a type icon and a
        /// formatted size; no rows gives "".
        /// </summary>
        public string GetFile(long fileID)
        {
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();
            COSystemLib.Ado.SystemFile file = new COSystemLib.Ado.SystemFile();
            DataTable dt = new SystemFile().QueryFile(fileID);
            // An application at the site root gives "", so icon paths start with "/images" rather
            // than "//images".
            string strAppPath = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = COSystemLib.Base.PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // Leading slashes are trimmed before one "/" is added, so stored urls with or
                // without a leading slash give the same root-relative href. The click handler
                // receives only the encrypted ID.
                strHtml.Append("<div><a  class=\"File\"  href=\"/" + dt.Rows[i]["url"].ToString().TrimStart('/') + "\"  onclick=\"_File.Download('" + id + "')\"><span style=\"background-image:url(" + strAppPath + "/images/file/" + file.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                strHtml.Append(dt.Rows[i]["FileName"].ToString() + "(" + file.GetFileSize(COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>");
            }
            return strHtml.ToString();
        }
    }
}
