/*
 * Shows one resource item selected by the NewsID request value on first load. BindNews fetches the
 * item with GetByQuery. An item whose outside link is longer than six characters redirects there;
 * otherwise its read count is incremented and rptNewsInfo is bound. Then GetUpperLower runs a
 * stored procedure whose two tables fill Repeater1 and Repeater2. CutStrLen shortens text by
 * display width, and GetFile builds the download list for a file id.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RalleDex.Bll;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace RalleDex
{
    public class CreditInfo : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Repeater rptNewsInfo;
        protected System.Web.UI.WebControls.Repeater Repeater1;
        protected System.Web.UI.WebControls.Repeater Repeater2;

        Web_NewsInfo bllNews = new Web_NewsInfo();
        
        protected long NewsClassID_IMG = 40;

        protected static string strUpper = "";
        protected static string strLower = "";
        
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				long NewsID = PublicFuction.CNullToInt64(Request["NewsID"]);
				if (NewsID > 0)
				{
					BindNews(NewsID);
				}
			}
		}
		void BindNews(long newsID)
		{
			
		  int rowCount = 0;
            // The item is looked up by A.ResourceID; with no matching row nothing is bound.
            DataTable dt = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out rowCount);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)//外部链接
                {
                    if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        // Response.Redirect(string) ends the response, so for outside links the
                        // read count and the neighbour repeaters below are not reached.
                        Response.Redirect("http://" + dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    bllNews.AddReadCount(newsID);
                    rptNewsInfo.DataSource = dt;
                    rptNewsInfo.DataBind();
                    
                    long classID = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);

                    
                }

                DataSet ds = GetUpperLower(dt.Rows[0]["NewsID"].ToString(), dt.Rows[0]["NewsClassID"].ToString());
                Repeater1.DataSource = ds.Tables[0];
                Repeater1.DataBind();
                Repeater2.DataSource = ds.Tables[1];
                Repeater2.DataBind();

            }
		}

        public DataSet GetUpperLower(string resourceid, string kindid)
        {
            // Kinds 503010, 503020 and 503030 are replaced by a comma-separated list of all three,
            // so neighbours are looked up across the whole group. The list travels as
            // NVarChar(100) text.
            if (kindid == "503010" || kindid == "503020" || kindid == "503030") kindid = "503010,503020,503030";
            ParameterList p = new ParameterList();
            p.addParameter("@ResourceId", SqlDbType.Int, 4, resourceid);
            p.addParameter("@KindId", SqlDbType.NVarChar, 100, kindid);
            DataSet ds = new DataSet();
            DataSource.RunProc("Web_NewsInfo_GetUpperLower", p, ds);
            return ds;
        }

        /// <summary>
        /// 截取的长度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Uses the same width rule as the home page helper (non-ASCII characters count 2), but
            // keeps two fewer characters before the overflow point. For example, "abcdef" with
            // length 4 overflows at index 4 and gives "ab...". Text that fits is returned trimmed.
            string strResult = str.Trim();
            int j = 0;
            int i = 0;
            foreach (char s in str)
            {
                if (s > 127)
                {
                    j = j + 2;
                }
                else
                {
                    j = j + 1;
                }
                if (j > length)
                {
                    strResult = str.Substring(0, i - 2) + "...";
                    break;
                }
                i++;
            }

            return strResult;
        }
        public string GetFile(long fileID)
        {
            StringBuilder sp = new StringBuilder();
            SystemFile f = new SystemFile();
            DataTable dt = new SystemFile().QueryFile(fileID);

            // At the site root ApplicationPath is "/", which becomes "", so icon paths start with
            // "/images" rather than "//images".
            string appPath = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The link's href points at the stored file, while the onclick passes the
                // encrypted row ID to the client-side _File.Download.
                string fileid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sp.Append("<div><a  class=\"File\"  href=\"/" + dt.Rows[i]["url"].ToString().TrimStart('/') + "\"  onclick=\"_File.Download('" + fileid + "')\"><span style=\"background-image:url(" + appPath + "/images/file/" + f.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                // Each entry shows the file name followed by the size that GetFileSize formats
                // from the byte count. An empty table yields "".
                sp.Append(dt.Rows[i]["FileName"].ToString() + "(" + f.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>");
            }
            return sp.ToString();
        }
    }
}
