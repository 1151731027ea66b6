/*
 * Shows one news item picked by the NewsID query value, together with a list of up to 15 hot items
 * from kind 108000 and its child kinds. BindNews binds the hot list first, then loads the item and
 * stores its class id in classid. It then either redirects to the item's outside link or binds the
 * item, raises its read count and calls BindClass. BindClass sets the banner id from which strImg
 * is built. GetNewsContent rewrites attachment anchors in the body and gathers the rest in
 * NewFileList for GetFile.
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
    public class NewsInfo_norsalix : Page
    {
        protected Repeater rptNewsHot;
        protected Repeater rptNewsInfo;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        protected long NewsClassID_IMG = 40;
        protected string strImg = "";
        protected string NewFileList = "";
        /// <summary>
        /// The shown item's class id as text; it is set before the redirect test, so it is filled
        /// whenever the item exists.
        /// </summary>
        protected string classid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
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
            Bll.Web_NewsInfo bll = new Bll.Web_NewsInfo();
            int recordCount = 0;
            #region 热点新闻
            // The hot list is bound before the item lookup, so it appears even when NewsID matches
            // nothing. Newest PublicDate comes first, and TopPoint and OrderID, with nulls read as
            // 0, only break ties.
            DataTable dtNewsHot = bll.GetByQuery(15, 0, " and (a. kindid ='108000' or  b.parent='108000')"
, " A.PublicDate desc,ISNULL(A.TopPoint,0) asc,ISNULL(A.OrderID,0) asc", out recordCount);
            rptNewsHot.DataSource = dtNewsHot;
            rptNewsHot.DataBind();
            #endregion

            // A one-row query on the resource id; recordCount is reused from the hot-list query.
            DataTable newsTable = bll.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out recordCount);
            if (newsTable.Rows.Count > 0)
            {
                classid = newsTable.Rows[0]["NewsClassID"].ToString();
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
                    // The read count is raised only when the item is shown here.
                    bll.AddReadCount(newsID);

                    rptNewsInfo.DataSource = newsTable;
                    rptNewsInfo.DataBind();
                    long NewsClassID = PublicFuction.CNullToInt64(newsTable.Rows[0]["NewsClassID"]);
                    // Runs before the banner block, so strImg reflects the class's banner id.
                    BindClass(NewsClassID);


                }


                // Class 30 wraps the banner in a new-window link; other ids get the bare image.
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

        private void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dtNav = ds.Tables[0];
            if (dtNav.Rows.Count > 0)
            {

                // A top-level class (parent id 0) uses its own id for the banner, and a child
                // class uses its parent's id. If table 0 is empty, NewsClassID_IMG keeps its
                // default of 40.
                if (PublicFuction.CNullToInt(dtNav.Rows[0]["NewsClassParentID"]) == 0)
                {

                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtNav.Rows[0]["NewsClassID"]);
                }
                else
                {

                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtNav.Rows[0]["NewsClassParentID"]);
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
            // Returns what GetNewsContent has gathered so far; fileID does not affect the result.
            return NewFileList;
        }

        /// <summary>
        /// Builds the class list link, sending 5030 to NewsList.aspx with 503010, 4020 to
        /// MemberSearch.aspx and 4040 to ANotice.aspx.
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
            // Empty at the site root, so icon paths start with a single slash.
            string AppPath = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string fid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // The plain anchor expected in the body for this file, with em dashes in their
                // &mdash; form.
                string txt = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + dt.Rows[i]["ID"] + "\">" + dt.Rows[i]["FileName"].ToString() + "</a>";
                txt = txt.Replace("—", "&mdash;");



                string fileMessage = "<div><a  class=\"File\"  href=\"" + dt.Rows[i]["url"].ToString() + "\"  onclick=\"_File.Download('" + fid + "')\"><span style=\"background-image:url(" + AppPath + "/images/file/" + Fl.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>" + dt.Rows[i]["FileName"].ToString() + "(" + Fl.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>";
                // If the anchor is found, it is replaced inline by the styled block. Otherwise the
                // block goes to NewFileList for GetFile, so each file appears in one place.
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
