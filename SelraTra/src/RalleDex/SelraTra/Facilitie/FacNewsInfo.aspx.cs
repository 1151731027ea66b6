/*
 * Shows one news item chosen by the NewsID request value. BindNews loads the item through
 * Web_NewsInfo. An item with an outer link longer than six characters is redirected there.
 * Otherwise its read count is raised, it is bound to rptNewsInfo, and BindClass sets the heading,
 * the page title and NewsClassID_IMG from its class. The stored procedure
 * Web_NewsInfo_GetUpperLower returns two tables, bound to Repeater1 and Repeater2. CutStrLen and
 * GetFile are helpers the markup can call to shorten text and build file links.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using RalleDex.Bll;
namespace RalleDex.SelraTra.Facilitie
{
    public partial class FacNewsInfo : System.Web.UI.Page
    {
        protected Label txtTitel;
        protected Repeater rptNewsInfo;
        protected Repeater Repeater1;
        protected Repeater Repeater2;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        /// <summary>
        /// Stays at 40 until BindClass replaces it with the top-level class ID of the item. It is
        /// protected so the markup can read it.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        /// <summary>
        /// These are static, so a single value is shared by every request to this page.
        /// </summary>
        protected static string strUpper="";
        protected static string strLower = "";
        protected void Page_Load(object sender, EventArgs e)
        {

            // Binds only on the first request, so postbacks keep whatever the controls restore
            // themselves.
            if (!IsPostBack)
            {
                long newsID = COSystemLib.Base.PublicFuction.CNullToInt64(Request["NewsID"]);
                // An ID of zero or less binds nothing and leaves the page empty.
                if (newsID > 0)
                {
                    BindNews(newsID);
               
                }
            }
        }

        private void BindNews(long newsID)
        {
            int dataCnt = 0;
            // newsID is a long, so only a number goes into this filter text.
            string strWhere = " and A.ResourceID=" + newsID;

            // Asks for a page size of 1 at page index 0, so only the first matching row is
            // returned.
            DataTable dt = bllNews.GetByQuery(1, 0, strWhere, "", out dataCnt);
            if (dt.Rows.Count > 0)
            {
                // Links of six characters or fewer count as no link, and the item is shown on this
                // page instead.
                if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        // Response.Redirect with one argument ends the request, so for linked
                        // items the binding of Repeater1 and Repeater2 below is never reached.
                        Response.Redirect("http://" + dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    // The read count is raised only when the item is shown on this page, not when
                    // it redirects.
                    bllNews.AddReadCount(newsID);
                    this.rptNewsInfo.DataSource = dt;
                    this.rptNewsInfo.DataBind();
                    long ClassID = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);
                    BindClass(ClassID);
                }
                // Uses the row's NewsID and NewsClassID. Tables[1] is read below, so the procedure
                // must return at least two tables.
                DataSet  GetUpperLower_ds=GetUpperLower(dt.Rows[0]["NewsID"].ToString(), dt.Rows[0]["NewsClassID"].ToString());
                this.Repeater1.DataSource = GetUpperLower_ds.Tables[0];
                this.Repeater1.DataBind();
                this.Repeater2.DataSource = GetUpperLower_ds.Tables[1];
                this.Repeater2.DataBind();
            }
        }
        private void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A parent ID of 0 marks a top-level class, which shows only its own name and uses
                // its own ID for the image. A child class shows "parent - child" and uses the
                // parent ID, so NewsClassID_IMG always holds the top-level class.
                if (PublicFuction.CNullToInt(dt.Rows[0]["NewsClassParentID"]) == 0)
                {
                    txtTitel.Text = " －"+dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]); 
                }
                else
                {
                    txtTitel.Text = " － " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassParentID"]);
                }

                // The class heading is appended to the existing page title.
                this.Title = this.Title+"   " + txtTitel.Text;
            }
        }

        public DataSet GetUpperLower(string resourceid, string kindid)
        {
            ParameterList paras = new ParameterList();
            // resourceid arrives as a string and is given to an Int parameter, so the conversion
            // is left to the data layer.
            paras.addParameter("@ResourceId", System.Data.SqlDbType.Int, 4, resourceid);
            paras.addParameter("@KindId", System.Data.SqlDbType.NVarChar, 100, kindid);
            DataSet resultDS = new DataSet();
           
            DataSource.RunProc("Web_NewsInfo_GetUpperLower", paras, resultDS);
            return resultDS;
        }
        /// <summary>
        /// Counts characters above 127 as width 2 and all others as width 1. Once the running width
        /// passes length, it keeps the first i-2 characters and appends "...". For example,
        /// "abcdef" with length 4 reaches width 5 at 'e' (i = 4) and returns "ab...".
        /// </summary>
        public static string CutStrLen(string str, int length)
        {
            // The full string is returned trimmed, but the width count and any cut use the
            // untrimmed str.
            string temp = str.Trim();
            int i = 0;   //记录截取的位置   
            int j = 0;   //记录当前汉字的位置   
            foreach (char chr in str)
            {
                if ((int)chr > 127)
                    j += 2;
                else
                    j++;
                if (j > length)
                {
                    // The i-2 is clamped at 0, so a very small length gives just "..." instead of
                    // failing.
                    temp = str.Substring(0, Math.Max(i - 2, 0)) + "...";
                    break;
                }
                i++;
            }
            return temp;
        }

        /// <summary>
        /// Builds one link block for each file returned for fileID. Each href is the stored url
        /// rooted at "/", each onclick calls _File.Download with the encrypted ID, each icon comes
        /// from GetFileType, and each text is the HTML-encoded name followed by the formatted size.
        /// </summary>
        public string GetFile(Int64 fileID)
        {
            StringBuilder html = new StringBuilder();
            SystemFile sFile = new SystemFile();

            DataTable dt = new SystemFile().QueryFile(fileID);
            // An application at the site root has ApplicationPath "/", which is turned into an
            // empty string so icon paths do not start with "//".
            string resourcePath = System.Web.HttpContext.Current.Request.ApplicationPath == @"/" ? ""
                                : System.Web.HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sId = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                html.Append("<div><a  class=\"File\"  href=\"/" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString().TrimStart('/')) + "\"  onclick=\"_File.Download('" + sId + "')\"><span style=\"background-image:url(" +resourcePath + "/images/file/" + sFile.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                html.Append(HttpUtility.HtmlEncode(dt.Rows[i]["FileName"].ToString()) + "(" + sFile.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>");
            }
            return html.ToString();
        }
    }
}
