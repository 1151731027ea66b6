/*
 * Renders a paged table of downloadable files for one resource kind, given by the ID query string.
 * Band binds Repeater2 to that kind's record. GetList keeps only entries for that kind that have
 * started, have Flag 1 and have a joined file. _GetList cuts one 20-row page, chosen by P, out of
 * those rows and adds previous and next links. Each row links to down.aspx with the row's FID.
 */
using COSystemLib.Base;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
namespace SelraTra.Common {
    public partial class download :System.Web.UI.Page {
        protected System.Web.UI.WebControls.Repeater Repeater2;
        protected void Page_Load(object sender, EventArgs e) {

            Band();

        }
        private void Band() {
            // A missing ID becomes 0, and 0 goes into the kind filter as it is.
            long kindID = Request.QueryString["ID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;

            DataTable dt = new RegisterManagerLib.Resource().QueryKindList(" And A.KindID=" + kindID);

            Repeater2.DataSource = dt;
            Repeater2.DataBind();
        }

        public string GetList {
            get {
                long kindID = Request.QueryString["ID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;
                // DateDiff(d,StartDate,getdate())>=0 keeps entries whose start date is today or
                // earlier; F.ID Is Not Null drops entries with no joined file.
                DataTable dt = new RegisterManagerLib.Resource().QueryDownload(" And DateDiff(d,A.StartDate,getdate())>=0 "
                    + " And K.Flag=1 And K.KindID=" + kindID + " And F.ID Is Not Null ");
                return _GetList(dt);
            }
        }

        private string _GetList(DataTable dt) {
            int p = Request.QueryString["P"] != null ? COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["P"]) : 0;
            int startIndex = 0;//开始行序号
            int endIndex = 0;//结束行序号
            int pageSize = 20;
            string pager = "";
            // The start row is P*20, reset to 0 when it is negative or past the row count. With 45
            // rows, P=2 gives 40 and P=3 gives 60, which is reset to 0. With exactly 40 rows, P=2
            // gives 40 and the page is empty.
            startIndex = p * pageSize > dt.Rows.Count ? 0 : p * pageSize < 0 ? 0 : p * pageSize;
            // The end is clamped to the row count: 45 rows with start 40 gives end 45.
            endIndex = startIndex + pageSize > dt.Rows.Count ? dt.Rows.Count : startIndex + pageSize;
            // Previous appears only when start is above 0, next only while rows remain after end;
            // both keep the current ID.
            pager += (startIndex <= 0 ? "" : "<a href=\"?ID=" + PublicFuction.CNullToInt64(Request.QueryString["ID"]) + "&P=" + (p - 1) + "\">上一页</a> ")
             + (endIndex >= dt.Rows.Count ? "" : "<a href=\"?ID=" + PublicFuction.CNullToInt64(Request.QueryString["ID"]) + "&P=" + (p + 1) + "\">下一页</a> ");

            StringBuilder strHTML = new StringBuilder();
            strHTML.Append("<div class=\"textcenter\"><table class=\"Grid\" cellpadding=\"0\"  cellspacing=\"0\" border=\"0\">");
            strHTML.Append("<tr class=\"head\"><td>文件名称</td><td>发布日期</td><td>文件大小</td><td>下载次数</td><td>点击下载</td>");
            strHTML.Append("</tr>");
            for (int i = startIndex; i < endIndex; i++) {
                strHTML.Append("<tr>");
                // The link text falls back to Title when FileName is empty and is HTML-encoded.
                strHTML.Append("<td><a href=\"down.aspx?ID=" + dt.Rows[i]["FID"].ToString() + "\"  target=\"_blank\">" + HttpUtility.HtmlEncode(!dt.Rows[i]["FileName"].ToString().Equals("") ? dt.Rows[i]["FileName"].ToString() : dt.Rows[i]["Title"].ToString()) + "</a></td>");
                strHTML.Append("<td>" + COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[i]["PublicDate"], "yyyy-MM-dd") + "</td>");
                strHTML.Append("<td>" + GetFileSize(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["FileSize"])) + "</td>");
                strHTML.Append("<td>" + dt.Rows[i]["FileHits"].ToString() + "</td>");
                strHTML.Append("<td><a href=\"down.aspx?ID=" + dt.Rows[i]["FID"].ToString() + "\" style=\"background-image:none;padding-left:2px;\" target=\"_blank\">下载</a></td>");
                strHTML.Append("</tr>");
            }
            strHTML.Append("</table></div>");
            strHTML.Append("<div class=\"submit textcenter\">" + pager + "</div></div>");
            return strHTML.ToString();
        }

        /// <summary>
        /// Takes a size in bytes. Above 1024 KB it shows megabytes, otherwise kilobytes, rounded to
        /// one decimal. 2621440 gives 2.5M, 512000 gives 500K, and exactly 1048576 gives 1024K.
        /// </summary>
        public string GetFileSize(decimal FileSize) {
            if (FileSize / 1024 > 1024)
                return Math.Round(FileSize / 1024 / 1024, 1).ToString() + "M";
            else
                return Math.Round(FileSize / 1024, 1).ToString() + "K";
        }
    }
}
