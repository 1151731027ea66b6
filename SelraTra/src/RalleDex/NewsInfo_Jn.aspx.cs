/*
 * Shows one news item picked by the NewsID query value, with a breadcrumb, a class label, a
 * sibling navigation list and one featured image taken from kind 7085. BindNews loads the item and
 * either redirects to its outside link or binds it, raises its read count and calls BindClass.
 * BindClass fills the breadcrumb, label and navigation list and sets NewsClassID_IMG, which
 * BindNews then uses to build strImg. Page_Load then reads the featured row through
 * getNewsByTypeID and GetImageUrl into IsShow1, StrUrl1 and StrHref1 for the markup.
 * GetNewsContent rewrites attachment anchors in the body and leaves unplaced ones in NewFileList
 * for GetFile.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wuqi.Webdiyer;
using System.IO;
using RalleDex.control;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    public class NewsInfo_Jn : Page
    {
        protected navSearch ucNavSearch;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected hotNews hotNews1;
        protected Repeater rptNewsInfo;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        /// <summary>
        /// 1 shows the featured image block and 0 hides it; it becomes 0 only when a featured row
        /// was read but yielded no image path.
        /// </summary>
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        /// <summary>
        /// Holds a ready-made href and target attribute pair, or stays empty when the featured row
        /// has no usable link.
        /// </summary>
        protected string StrHref1 = "";
        protected long NewsClassID_IMG = 40;
        protected string strImg = "";
        protected string NewFileList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                long NewsID = PublicFuction.CNullToInt64(Request["NewsID"]);
                if (NewsID > 0)
                {
                    this.BindNews(NewsID);

                    // Fetches up to 99 rows of kind 7085 and its child kinds. Only row index 1 is
                    // read below, and only when the table holds at least three rows. This step
                    // runs only if BindNews did not redirect, because the redirect ends the
                    // response.
                    DataTable dtJJ = getNewsByTypeID(7085, 99);
                    if (dtJJ.Rows.Count > 2)
                    {
                        StrUrl1 = this.GetImageUrl(dtJJ.Rows[1]["NewsImgUrl"], dtJJ.Rows[1]["ImgFileID"]);
                        if (StrUrl1 != "")
                        {
                            IsShow1 = 1;
                            // Forces exactly one leading slash: both "img/a.jpg" and "//img/a.jpg"
                            // become "/img/a.jpg".
                            StrUrl1 = "/" + StrUrl1.TrimStart('/');
                            int intUrl = PublicFuction.CNullToInt(dtJJ.Rows[1]["IsUseURL"]);
                            string strLink = PublicFuction.CNullToStr(dtJJ.Rows[1]["NewsOutLink"]);
                            if (intUrl > 0 && strLink.Length > 0)
                            {
                                if (strLink.Length > 3 && strLink.Substring(0, 3) == "www")
                                    StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strLink);
                                else
                                    StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", strLink);
                            }
                        }
                        else
                            IsShow1 = 0;
                    }
                }

            }
        }

        //各种类型新闻首页的信息 begin
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable table = new DataTable();
            // Takes up to number rows of the kind or any kind whose Parent is it, aliasing columns
            // to the names the page reads, such as NewsOutLink and NewsImgUrl. A row is kept if
            // its StartDate is at most LimitDay days ago, or always when LimitDay is 0; with
            // LimitDay 7, a row started 10 days ago is dropped. Sorting is by TopPoint and OrderID
            // ascending, then newest PublicDate; with(nolock) reads without taking shared locks.
            string sqlStr = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID,PublicDate desc";
            // DataSource.Query fills the table, which is returned as is and may have no rows.
            DataSource.Query(sqlStr, null, table);
            return table;

        }
        //各种类型新闻首页的信息 end

        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // Prefers the URL stored on the file record. It falls back to imgUrl only when no file
            // URL was found and imgUrl's text is longer than 5 characters, and returns ""
            // otherwise.
            string imgpath = "";
            if (imgFileID != null)
            {
                int imgID = PublicFuction.CNullToInt(imgFileID);
                // File ids of 0 or less skip the file lookup.
                if (imgID > 0)
                {
                    DataTable dtImg = new SystemFile().QueryFile(imgID);
                    if (dtImg != null && dtImg.Rows != null && dtImg.Rows.Count > 0)
                    {
                        imgpath = PublicFuction.CNullToStr(dtImg.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(imgpath))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    imgpath = imgUrl.ToString();
                }
            }
            return imgpath;
        }

        private void BindNews(long newsID)
        {
            int recordCount = 0;
            // A one-row query filtered on the resource id; row 0 is the item.
            DataTable newsTable = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out recordCount);
            if (newsTable.Rows.Count > 0)
            {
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
                    // The read count is raised only on the path that shows the item.
                    bllNews.AddReadCount(newsID);

                    rptNewsInfo.DataSource = newsTable;
                    rptNewsInfo.DataBind();
                    long NewsClassID = PublicFuction.CNullToInt64(newsTable.Rows[0]["NewsClassID"]);
                    // BindClass must run before the banner block below, because it sets the
                    // NewsClassID_IMG that strImg uses.
                    BindClass(NewsClassID);
                }



                // Class 30 wraps the banner in a link that opens in a new window; other ids get
                // the bare image.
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
            // Table 0 is the class row used for the breadcrumb. Table 1 is the navigation list,
            // which is bound even when table 0 is empty.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dtNav = ds.Tables[0];
            if (dtNav.Rows.Count > 0)
            {

                // Parent id 0 marks a top-level class, whose own name and id feed the breadcrumb,
                // label and banner. For a child class these come from its parent: a parent id of 7
                // gives Image/class_7.jpg and the parent's name in lblNewsClassName.
                if (PublicFuction.CNullToInt(dtNav.Rows[0]["NewsClassParentID"]) == 0)
                {
                    ucNavSearch.NavName = "首页－" + dtNav.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtNav.Rows[0]["NewsClassID"]);

                    lblNewsClassName.Text = dtNav.Rows[0]["NewsClassName"].ToString();
                }
                else
                {
                    ucNavSearch.NavName = "首页 － " + dtNav.Rows[0]["NewsClassParentName"] + " - " + dtNav.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dtNav.Rows[0]["NewsClassParentID"]);

                    lblNewsClassName.Text = dtNav.Rows[0]["NewsClassParentName"].ToString();
                }

                // Appends the breadcrumb to the page title after three spaces.
                Title += "   " + ucNavSearch.NavName;
            }
            rptNavList.DataSource = ds.Tables[1];
            rptNavList.DataBind();

        }





        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public string GetFile(long fileID)
        {
            // Returns the attachments collected by GetNewsContent; fileID does not affect the
            // result.
            return NewFileList;
        }

        protected static string GetNewsID(string newsid)
        {
            // Links to NewsList_Jn.aspx for any class id without remapping.
            string newsLink = "NewsList_Jn.aspx?NewsClassID=" + newsid;
            return newsLink;
        }

        public string GetNewsContent(string Content, string fileID)
        {
            Content = PublicFunction.unescape(Content);
            SystemFile Fl = new SystemFile();
            DataTable dt = new SystemFile().QueryFile(PublicFuction.CNullToInt64(fileID));
            // Empty at the site root, so icon paths do not begin with a double slash.
            string AppPath = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string fid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // The plain anchor expected in the body for this file, with em dashes matched in
                // their &mdash; form.
                string txt = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + dt.Rows[i]["ID"] + "\">" + dt.Rows[i]["FileName"].ToString() + "</a>";
                txt = txt.Replace("—", "&mdash;");



                string fileMessage = "<div><a  class=\"File\"  href=\"" + dt.Rows[i]["url"].ToString() + "\"  onclick=\"_File.Download('" + fid + "')\"><span style=\"background-image:url(" + AppPath + "/images/file/" + Fl.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>" + dt.Rows[i]["FileName"].ToString() + "(" + Fl.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>";
                // A found anchor is replaced inline by the styled block; otherwise the block is
                // appended to NewFileList, so each file appears in one place.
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
