/*
 * Shows one news item picked by the NewsID query value. The item is fetched through
 * Bll.Web_NewsInfo. If it has an outside link, the browser is redirected there. Otherwise the item
 * is bound to rptNewsInfo and its read count is raised. GetNewsContent and GetFile are public for
 * the page markup: GetNewsContent rewrites download anchors in the body and collects the
 * attachments it could not place into NewFileList. GetFile returns that list, so it only has
 * content after GetNewsContent has run in the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wuqi.Webdiyer;
using System.IO;
using RalleDex.control;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    public class NewsInfo_Cre : Page
    {
        protected hotNews hotNews1;
        protected Repeater rptNewsInfo;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        /// <summary>
        /// Banner image id used to build strImg as Image/class_{id}.jpg; with this default that is
        /// Image/class_40.jpg.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        protected string strImg = "";
        /// <summary>
        /// Holds attachments that GetNewsContent could not place inline; it grows with every
        /// GetNewsContent call on this page instance.
        /// </summary>
        protected string NewFileList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens on the first request only, and only when NewsID converts to a
            // positive number.
            if (!IsPostBack)
            {
                long NewsID = PublicFuction.CNullToInt64(Request["NewsID"]);
                if (NewsID > 0)
                {
                    this.BindNews(NewsID);
                }
            }
        }

        private void BindNews(long newsID)
        {
            int recordCount = 0;
            // Page size 1, page index 0 and a filter on the resource id, so row 0 is the requested
            // item.
            DataTable newsTable = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out recordCount);
            if (newsTable.Rows.Count > 0)
            {
                // A trimmed NewsOutLink longer than 6 characters counts as an outside link, and
                // that length also keeps Substring(0, 3) in range; shorter values show the item in
                // place.
                if (newsTable.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (newsTable.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        Response.Redirect("http://" + newsTable.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(newsTable.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    // The read count rises only when the item is shown here, not when the visitor
                    // is redirected.
                    bllNews.AddReadCount(newsID);

                    rptNewsInfo.DataSource = newsTable;
                    rptNewsInfo.DataBind();
                    long NewsClassID = PublicFuction.CNullToInt64(newsTable.Rows[0]["NewsClassID"]);
                }


                // Class 30 wraps the banner image in a link that opens in a new window; any other
                // id gets the bare image.
                if (NewsClassID_IMG == 30)
                {
                    strImg = "<a href='http://portal.example/' target='_blank'><img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  /></a>";
                }
                else
                {
                    strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                }

            }
        }



        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public string GetFile(long fileID)
        {
            // Returns whatever GetNewsContent has collected so far; fileID does not affect the
            // result.
            return NewFileList;
        }

        /// <summary>
        /// Builds the class list link, remapping three ids: 5030 goes to NewsList.aspx with 503010,
        /// 4020 goes to MemberSearch.aspx and 4040 goes to ANotice.aspx.
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            string newsLink = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") newsLink = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") newsLink = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") newsLink = "ANotice.aspx?NewsClassID=4040";
            return newsLink;
        }

        public string GetNewsContent(string Content, string fileID)
        {
            Content = PublicFunction.unescape(Content);
            SystemFile Fl = new SystemFile();
            DataTable dt = new SystemFile().QueryFile(PublicFuction.CNullToInt64(fileID));
            // Empty when the application sits at the site root, so icon paths start with
            // "/images/file/" rather than "//images/file/".
            string AppPath = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;


            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string fid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // This is the plain download anchor the body is expected to hold for this file; em
                // dashes become &mdash; so the comparison uses the encoded form.
                string txt = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + dt.Rows[i]["ID"] + "\">" + dt.Rows[i]["FileName"].ToString() + "</a>";
                txt = txt.Replace("—", "&mdash;");


                string fileMessage = "<div><a  class=\"File\"  href=\"" + dt.Rows[i]["url"].ToString() + "\"  onclick=\"_File.Download('" + fid + "')\"><span style=\"background-image:url(" + AppPath + "/images/file/" + Fl.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>" + dt.Rows[i]["FileName"].ToString() + "(" + Fl.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>";
                // If the anchor is found, every occurrence is swapped for the styled block with
                // icon, name and size. Otherwise the block goes to NewFileList, so each file shows
                // either inline or in the list.
                if (Content.Contains(txt))
                {
                    Content = Content.Replace(txt, fileMessage);
                }
                else
                {
                    NewFileList += fileMessage;
                }
            }
            return Content;

        }
    
    }
}
