/*
 * Shows a single published resource by the ID in the query string. In one batch, the page adds one
 * to the resource's hit count and reads the resource back, both only where its kind has Flag=1.
 * Band then appends HTML to the row's Content: a training-class table for one kind, and then a
 * download table for any resource. Finally it binds the one-row table to Repeater1.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Text;
using SelraTra.Common;
using System.Web.Configuration;
using System.Web;

namespace SelraTra.Meeting
{
    public class Show : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm login;
        protected Repeater Repeater1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Band();
        }

        private void Band()
        {
            // When the ID parameter is absent, ID is 0.
            long ID = Request.QueryString["ID"] != null ? PublicFuction.CNullToInt64(Request.QueryString["ID"]) : 0;

            // The UPDATE counts the view before the SELECT reads the row, so the Hits value shown
            // already includes this visit.
            string sql = "Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID IN(Select A.ID From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " )\n" +
                          "Select A.ID,A.Title,A.PublicDate,A.Hits,A.Content,A.KindID,B.KindName From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID  Where B.Flag=1 And A.ID=" + ID + " \n " ;

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            // Only resources of kind 10600103 get the training-class table. It goes before the
            // file list because the file list is appended afterwards.
            if (dt.Rows.Count > 0 && dt.Rows[0]["KindID"].ToString().Equals("10600103"))
            {
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString() + GetTrainingClass(ID);
            }

            // Every found resource gets the file list appended. When no row matches, Content is
            // left alone and the repeater binds an empty table.
            if (dt.Rows.Count > 0)
            {
                dt.Rows[0]["Content"] = dt.Rows[0]["Content"].ToString() + GetFile(ID);
            }

            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }

        /// <summary>
        /// Builds an HTML table of the training classes with Status 0 linked to resource ID. It
        /// returns an empty string when there are none, so Band appends nothing.
        /// </summary>
        private string GetTrainingClass(long ID)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt =new Meeting_TrainingClass().Query(" And A.Status IN(0) And A.ResourceID=" + ID + " " + "\n");
            if (dt.Rows.Count == 0)
            {
                return "";
            }
            sb.Append("<div class=\"textcenter\" style='margin-top:5px;'><table class=\"gridlist\">");
            sb.Append("<tr><th>报名内容</th><th>报名时间</th><th>时间</th><th style='display:none'>上课时间</th><th>地点</td><th>收费标准</th>");
            sb.Append("</tr>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append("<tr>");
                sb.Append("<td>" + dr["TrainingClassName"].ToString() + "</td>");
                // Empty text in these cells is written as &nbsp;, so every cell still has content.
                sb.Append("<td>" + (dr["RegisterEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr["RegisterEndDateContent"].ToString()) + "</td>");
                sb.Append("<td>" + (dr["TrainingEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr["TrainingEndDateContent"].ToString()) + "</td>");
                // The StudyDate column is kept in the markup but hidden with display:none, to
                // match its hidden header.
                sb.Append("<td style='text-align:left;display:none;' >" + (dr["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr["StudyDate"].ToString()) + "</td>");
                sb.Append("<td>" + (dr["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr["StudyPlace"].ToString()) + "</td>");
                sb.Append("<td>" + dr["Price"].ToString() + "</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table></div>");
            // The register button passes the resource ID to the client-side gomeetinginfo
            // function.
            sb.Append("<div class=\"textcenter\" style=\"margin:10px;\"><input value=\"我要报名\" onclick=\"gomeetinginfo(" + ID + ")\" class=\"submit\" type=button /></div>");
            return sb.ToString();
        }

        /// <summary>
        /// Lists the downloadable files of resource ID. It keeps only rows whose kind has Flag 1
        /// and that have a file (F.ID not null), and returns an empty string when there are none.
        /// </summary>
        private string GetFile(long ID)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new RegisterManagerLib.Resource().QueryDownload(" And K.Flag =1 And A.ID=" + ID + " And F.ID Is Not Null " + "\n");
            if (dt.Rows.Count == 0)
            {
                return "";
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\"  style=\"width:400px\" >");
            sb.Append("<tr><th>文件名称</th><th>文件大小</th><th>下载次数</th><th>点击下载</th>");
            sb.Append("</tr>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<tr>");
                // The link text falls back to the resource Title when FileName is empty. This link
                // points at a down.aspx relative to this page.
                sb.Append("<td><a href=\"down.aspx?ID=" + dt.Rows[i]["FID"].ToString() + "\"  target=\"_blank\">" + (!dt.Rows[i]["FileName"].ToString().Equals("") ? dt.Rows[i]["FileName"].ToString() : dt.Rows[i]["Title"].ToString()) + "</a></td>");
                // FileSize is read as a decimal and formatted for display by download.GetFileSize.
                sb.Append("<td>" + new download().GetFileSize(PublicFuction.CNullToDec(dt.Rows[i]["FileSize"])) + "</td>");
                sb.Append("<td>" + dt.Rows[i]["FileHits"].ToString() + "</td>");
                // The second download link builds its address from Util.PathPrefix plus
                // Common/down.aspx, using the same FID.
                sb.Append("<td><a href=\"" + Util.PathPrefix + "Common/down.aspx?ID=" + dt.Rows[i]["FID"].ToString() + "\" style=\"background-image:none;padding-left:2px;\" target=\"_blank\">下载</a></td>");
                sb.Append("</tr>");
            }
            sb.Append("</table></div>");
            return sb.ToString();
        }
    }
}
