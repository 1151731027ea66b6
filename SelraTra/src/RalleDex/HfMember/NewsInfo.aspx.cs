/*
 * Shows one news item chosen by the NewsID query value. On the first request, BindNews loads the
 * row and either redirects to its outside link or counts a read and binds it. For a bound item it
 * calls BindClass, which sets the breadcrumb, label and NewsClassID_IMG; BindNews then builds
 * strImg from that id. Page_Load then fills the StrUrl1 side image from row 1 of the kind 7085
 * list. GetNewsContent rewrites attachment anchors in the content and collects the unmatched ones
 * in NewFileList, which GetFile returns, so GetFile only reflects earlier GetNewsContent calls on
 * the same page instance.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Caching;
using COSystemLib.Base;
using RalleDex.Bll;

using RegisterManager.Welfare;

namespace RalleDex.HfMember
{
    public class NewsInfo : System.Web.UI.Page
    {
        #region 声明
        private Web_NewsInfo bllNews = new Web_NewsInfo();
        protected RalleDex.control.navSearch_hf ucNavSearch;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected RalleDex.control.hf_hotNews hf_hotNews1;
        protected Repeater rptNewsInfo;
        /// <summary>
        /// Starts at 1 and keeps that value unless the side-image block in Page_Load runs.
        /// </summary>
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        /// <summary>
        /// Defaults to 40 until BindClass replaces it; the value picks the image file
        /// class_{id}.jpg.
        /// </summary>
        protected long NewsClassID_IMG = 40L;
        protected string strImg = "";
        #endregion
        /// <summary>
        /// Collects download links across GetNewsContent calls within one page instance.
        /// </summary>
        protected string NewFileList = "";
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only a positive id leads to any binding.
                long newsid = COSystemLib.Base.PublicFuction.CNullToInt64(Request["NewsID"]);
                if (newsid > 0)
                {
                    BindNews(newsid);

                    var listad7085 = getNewsByTypeID(7085, 99);
                    // Reads row 1, the second row, but only when at least three rows came back.
                    if (listad7085.Rows.Count > 2)
                    {
                        StrUrl1 = GetImageUrl(listad7085.Rows[1]["NewsImgUrl"], listad7085.Rows[1]["ImgFileID"]);
                        if (StrUrl1 != "")
                        {
                            IsShow1 = 1;
                            StrUrl1 = "/" + StrUrl1.TrimStart('/');
                            int isuseurl = PublicFuction.CNullToInt(listad7085.Rows[1]["IsUseURL"]);
                            string newsoutlink = PublicFuction.CNullToStr(listad7085.Rows[1]["NewsOutLink"]);
                            if (isuseurl > 0 && newsoutlink.Length > 0)
                            {
                                if (newsoutlink.Length > 3 && newsoutlink.Substring(0, 3) == "www") StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + newsoutlink);
                                else StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", newsoutlink);
                            }
                        }
                        else IsShow1 = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 新的ByTypeID方法
        /// </summary>
        /// <param name="typeID"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            // Same query as in Default.getNewsByTypeID: the kind or its direct children, within
            // LimitDay, taking the first number rows.
            string aStr = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID,PublicDate desc";
            COSystemLib.DataSource.Query(aStr, null, dt);
            return dt;
        }

        #region 绑定查询的内容

        /// <summary>
        /// 获取图片URL
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strPicUrl = "";

            //取得图某文件名
            if (imgFileID != null)
            {
                //得到图片文件的URL
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    COSystemLib.Ado.SystemFile file = new COSystemLib.Ado.SystemFile();
                    DataTable dt = file.QueryFile(fileID);

                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        // Unlike Default's version, the file URL is returned without a "../"
                        // prefix; the caller adds a single leading slash.
                        strPicUrl = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }

            if (string.IsNullOrEmpty(strPicUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)   //之前图片没有存储物理路径更新
                {
                    strPicUrl = imgUrl.ToString();				//回读图片URL
                }
            }

            return strPicUrl;
        }


        /// <summary>
        /// 根据查询条件实现绑定
        /// </summary>
        private void BindNews(long newsID)
        {
            int recordcount = 0;
            // Appends a filter on A.ResourceID to the query; because newsID is a long, only digits
            // and an optional minus sign reach that text.
            DataTable dt = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out recordcount);
            if (dt.Rows.Count > 0)//有内容才跳
            {//如果有外部链接地址直接跳转
                if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        Response.Redirect("http://" + dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    //阅读人次加1
                    bllNews.AddReadCount(newsID);			//加阅读数量
                    rptNewsInfo.DataSource = dt;
                    rptNewsInfo.DataBind();

                    long classID = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);
                    BindClass(classID);
                }

                // strImg is built after BindClass so that NewsClassID_IMG holds the item's
                // top-level class; class 30 is wrapped in an outside anchor.
                if (NewsClassID_IMG == 30)
                {
                    strImg = "<a href='http://partner.example/' target='_blank'><img src='../Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  /></a>";
                }
                else
                {
                    strImg = "<img src='../Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                }
            }
        }

        #endregion

        #region 当前位置和相关信息

        /// <summary>
        /// 绑定当前位置
        /// </summary>
        /// <param name="classID"></param>
        private void BindClass(long classID)
        {
            // The first table holds the item's class row, and the second feeds rptNavList.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A class with parent 0 is shown on its own and its own id picks the image.
                // Otherwise the breadcrumb shows the parent and then the class, and the label and
                // image use the parent: for example, parent 4000 with class 4020 gives
                // class_4000.jpg.
                if (PublicFuction.CNullToInt(dt.Rows[0]["NewsClassParentID"]) == 0)
                {
                    ucNavSearch.NavName = "首页－" + dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);
                    lblNewsClassName.Text = dt.Rows[0]["NewsClassName"].ToString();
                }
                else
                {
                    ucNavSearch.NavName = "首页 － " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                    NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassParentID"]);
                    lblNewsClassName.Text = dt.Rows[0]["NewsClassParentName"].ToString();
                }
                // Appends the breadcrumb to the page title.
                Title = Title + "   " + ucNavSearch.NavName;
            }
            rptNavList.DataSource = ds.Tables[1];
            rptNavList.DataBind();
        }
        #endregion



        /// <summary>
        /// 得到下载附件列表
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public string GetFile(long fileID)
        {
            return NewFileList;
        }

        /// <summary>
        /// 新闻类别跳转
        /// </summary>
        /// <param name="newsid"></param>
        protected static string GetNewsID(string newsid)
        {
            // Three class ids get fixed targets, such as "4020" going to MemberSearch.aspx; any
            // other id goes to NewsList.aspx with that id.
            string url = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") url = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") url = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") url = "ANotice.aspx?NewsClassID=4040";
            return url;
        }

        public string GetNewsContent(string Content, string fileID)
        {
            // Content containing "&lt;" goes through StrToHtml before unescape; other content is
            // only unescaped.
            if (Content.Contains("&lt;"))
            {
                Content = PublicFunction.StrToHtml(Content);
                Content = PublicFunction.unescape(Content);
            }
            else
            {
                Content = PublicFunction.unescape(Content);
            }

            COSystemLib.Ado.SystemFile file = new COSystemLib.Ado.SystemFile();
            DataTable dt = new COSystemLib.Ado.SystemFile().QueryFile(PublicFuction.CNullToInt64(fileID));
            string url = System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Encrypts each file's ID into a local.
                string data = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // The old anchor must match the content text exactly. Em dashes in the file name
                // are turned into "&mdash;" so they match the entity form.
                string oldUrl = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID="
                    + dt.Rows[i]["ID"] + "\">" + dt.Rows[i]["FileName"].ToString() + "</a>";
                oldUrl = oldUrl.Replace("—", "&mdash;");

                // The link text is the last path segment of the stored url, so "docs/a.pdf" shows
                // as "a.pdf".
                string[] url2 = dt.Rows[i]["url"].ToString().Split('/');
                string newUrl = "<div><a class=\"File\"  href=\"" + new WelfareManage().GetFrontWebUrl() + "/" + dt.Rows[i]["url"].ToString()
                                    + "\">" + url2[url2.Length-1] + "</a></div>";
                // If the old anchor appears in the content, the new link replaces it there;
                // otherwise the new link is added to NewFileList so it can be listed through
                // GetFile.
                if (Content.Contains(oldUrl))
                {
                    Content = Content.Replace(oldUrl, newUrl);
                }
                else
                {
                    NewFileList += newUrl;
                }
            }
            return Content;
        }
    }
}
