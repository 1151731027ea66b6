/*
 * Renders one news article and its side panels. Page_Load binds the article through BindNews,
 * which either redirects to the article's outside link or counts the read, binds the article and
 * calls BindClass for the breadcrumb, title, image id and sibling list. Page_Load then picks a
 * banner from kind 7085 through getNewsByTypeID and GetImageUrl. GetNewsContent, called while the
 * article renders, rewrites attached-file links in the body and collects files that are not linked
 * in it into NewFileList. GetFile returns that list, so it only sees files after GetNewsContent
 * has run.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using System.IO;

namespace RalleDex
{
    public class NewsInfo : System.Web.UI.Page
    {
        protected RalleDex.control.navSearch ucNavSearch;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected RalleDex.control.hotNews hotNews1;
        protected Repeater rptNewsInfo;

        /// <summary>
        /// Selects the class image; BindClass replaces this default with the top-level class id.
        /// </summary>
        protected long NewsClassID_IMG = 40;

        /// <summary>
        /// Banner flag: 1 while a banner image is found, set to 0 when the chosen row has none.
        /// </summary>
        protected int IsShow1 = 1;

        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        protected string strImg = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                long lNewsID = PublicFuction.CNullToInt64(this.Request["NewsID"]);
                if (lNewsID > 0)
                {
                    this.BindNews(lNewsID);
                    DataTable dt = getNewsByTypeID(7085, 99);
                    // More than two rows are required, and the second row supplies the banner.
                    if (dt.Rows.Count > 2)
                    {
                        StrUrl1 = GetImageUrl(dt.Rows[1]["NewsImgUrl"], dt.Rows[1]["ImgFileID"]);

                        if (StrUrl1 != "")
                        {
                            IsShow1 = 1;
                            // Normalizes to one leading slash: "img/a.jpg" and "//img/a.jpg" both
                            // become "/img/a.jpg".
                            StrUrl1 = "/" + StrUrl1.TrimStart(new char[] { '/' });
                            int isHasLink = PublicFuction.CNullToInt(dt.Rows[1]["IsUseURL"]);
                            string link = PublicFuction.CNullToStr(dt.Rows[1]["NewsOutLink"]);
                            // The link is used only when IsUseURL is positive and the link is not
                            // empty.
                            if (isHasLink > 0 && link.Length > 0)
                            {
                                if (link.Length > 3 && link.Substring(0, 3) == "www")
                                    StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + link);
                                else
                                    StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", link);
                            }
                        }
                        else
                            IsShow1 = 0;
                    }

                }
            }
        }

        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();

            // Returns up to number rows of the kind and its direct child kinds, dropping rows
            // older than LimitDay days since StartDate unless LimitDay is 0; columns are aliased
            // to the News* names the callers read.
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID,PublicDate desc";
            COSystemLib.DataSource.Query(sql, null, dt);

            return dt;
        }


        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImgUrl = "";
            // A positive file id wins: the stored file's URL is used when its record exists.
            if (imgFileID != null)
            {
                int ImgFileID = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (ImgFileID > 0)
                {
                    COSystemLib.Ado.SystemFile sysFile = new COSystemLib.Ado.SystemFile();
                    System.Data.DataTable dt = sysFile.QueryFile(ImgFileID);

                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImgUrl = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }

            if (string.IsNullOrEmpty(strImgUrl))
            {
                // The plain URL is a fallback only when it is longer than five characters, so
                // "a.jpg" yields an empty string.
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImgUrl = imgUrl.ToString();
                }
            }
            return strImgUrl;
        }

        private RalleDex.Bll.Web_NewsInfo bllNews = new RalleDex.Bll.Web_NewsInfo();

        private void BindNews(long newsID)
        {
            int totalCount = 0;
            // Asks for one row of the first page, filtered to this article.
            DataTable newsData = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out totalCount);
            if (newsData.Rows.Count > 0)
            {
                // An outside link longer than six characters replaces the article: the visitor is
                // redirected, and the read count and binding are skipped.
                if (newsData.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (newsData.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        this.Response.Redirect("http://" + newsData.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        this.Response.Redirect(newsData.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    bllNews.AddReadCount(newsID);
                    this.rptNewsInfo.DataSource = newsData;
                    this.rptNewsInfo.DataBind();
                    long lNewsClassID = PublicFuction.CNullToInt64(newsData.Rows[0]["NewsClassID"]);
                    // BindClass has to run before strImg is built, because it sets
                    // NewsClassID_IMG.
                    this.BindClass(lNewsClassID);
                }
                // Class 30 gets its image wrapped in an outside link; all other classes get the
                // bare image.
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
            DataSet nav = bllNews.GetNavByID(classID);

            DataTable data = nav.Tables[0];
            if (data.Rows.Count > 0)
            {
                // A class with parent 0 is top level and uses its own name and id; otherwise the
                // breadcrumb names parent and child, and the image follows the parent.
                if (PublicFuction.CNullToInt(data.Rows[0]["NewsClassParentID"]) == 0)
                {
                    this.ucNavSearch.NavName = "首页－" + data.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(data.Rows[0]["NewsClassID"]);
                    this.lblNewsClassName.Text = data.Rows[0]["NewsClassName"].ToString();
                }
                else
                {
                    this.ucNavSearch.NavName = "首页 － " + data.Rows[0]["NewsClassParentName"] + " - " + data.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(data.Rows[0]["NewsClassParentID"]);
                    this.lblNewsClassName.Text = data.Rows[0]["NewsClassParentName"].ToString();
                }
                // The breadcrumb is appended to the existing page title.
                this.Title = this.Title + "   " + this.ucNavSearch.NavName;
            }
            // The second table holds the sibling classes for the side navigation.
            DataTable siblingClasses = nav.Tables[1];
            this.rptNavList.DataSource = siblingClasses;
            this.rptNavList.DataBind();
        }

        protected string NewFileList = "";

        public string GetFile(long fileID)
        {
            // Returns the file markup that GetNewsContent has collected so far.
            return this.NewFileList;
        }

        /// <summary>
        /// Builds the list link for a class id, with three ids sent to other pages.
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            string url = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030")
            {
                url = "NewsList.aspx?NewsClassID=503010";
            }
            else if (newsid == "4020")
            {
                url = "MemberSearch.aspx?NewsClassID=4020";
            }
            else if (newsid == "4040")
            {
                url = "ANotice.aspx?NewsClassID=4040";
            }
            return url;
        }

        public string GetNewsContent(string Content, string fileID)
        {
            Content = PublicFunction.unescape(Content);

            ///replace文件开始
            COSystemLib.Ado.SystemFile SysFileBll = new COSystemLib.Ado.SystemFile();

            System.Data.DataTable FileDt = new COSystemLib.Ado.SystemFile().QueryFile(PublicFuction.CNullToInt64(fileID));

            // At the site root ApplicationPath is "/", which becomes empty so that icon paths do
            // not start with two slashes.
            string strVisualPath = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;

            for (int i = 0; i < FileDt.Rows.Count; i++)
            {

                // The file id is encrypted for the client-side download call.
                string strFileEncryData = COSystemLib.Base.PublicFuction.Encrypt(FileDt.Rows[i]["ID"].ToString());

                // Rebuilds the exact download anchor text so it can be searched for in the body.
                string strFind = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + FileDt.Rows[i]["ID"] + "\">" + FileDt.Rows[i]["FileName"].ToString() + "</a>";

                // Em dashes are written as the &mdash; entity so names that contain them match
                // that form in the body.
                strFind = strFind.Replace("—", "&mdash;");

                string strReplacePath = "<div><a  class=\"File\"  href=\"" + FileDt.Rows[i]["url"].ToString() + "\"  onclick=\"_File.Download('" + strFileEncryData + "')\">" + "<span style=\"background-image:url(" + strVisualPath + "/images/file/" + SysFileBll.GetFileType(FileDt.Rows[i]["FileName"].ToString()) + ");\"></span>" + FileDt.Rows[i]["FileName"].ToString() + "(" + SysFileBll.GetFileSize(PublicFuction.CNullToInt64(FileDt.Rows[i]["FileSize"])) + ")</a></div>";

                // A file linked in the body is swapped in place; a file not linked there is
                // appended to NewFileList instead.
                if (Content.Contains(strFind))
                {
                    Content = Content.Replace(strFind, strReplacePath);
                }
                else
                {
                    NewFileList += strReplacePath;
                }
            }
            ///replace文件结束

            return Content;
        }
    }
}
