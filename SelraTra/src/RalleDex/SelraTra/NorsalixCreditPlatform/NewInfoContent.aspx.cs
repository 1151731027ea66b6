/*
 * Shows one news item chosen by the NewsID query value. Page_Load reads NewsID and NewsClassID,
 * picks a section label from the class ID, and calls BindNews only when NewsID is positive.
 * BindNews loads the item and then does one of two things: it redirects to the item's outside
 * link, or it counts a hit, binds the row to rptNewsInfo and builds the banner markup in strImg.
 * GetImageUrl and GetNewsContent are public helpers that turn stored values into image URLs and
 * content HTML. GetNewsContent also appends to NewFileList, so that field depends on how often it
 * runs in a request.
 */
using System;
using System.Web.UI;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.IO;
using System.Web;


namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class NewInfoContent : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a positive NewsID leads to BindNews; any other result leaves rptNewsInfo
            // unbound and strImg empty.
            long NewsID = PublicFuction.CNullToInt64(Request["NewsID"]);
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);
            // curType gets one of three fixed labels for class IDs 106101, 106015 and 10600121,
            // compared as strings; every other class gets an empty label.
            curType = NewsClassID.ToString() == "106101" ? "通知公告" : NewsClassID.ToString() == "106015" ? "常见问题" :
                     NewsClassID.ToString() == "10600121" ? "省级联系方式" : "";

            if (NewsID > 0)
            {
                BindNews(NewsID);
            }
        }
        protected string StrUrl1 = "";
        protected int IsShow1 = 1;
        protected string StrHref1 = "";
        /// <summary>
        /// Nothing in this class changes this from 40, so BindNews builds the plain
        /// Image/class_40.jpg tag unless the page changes it first.
        /// </summary>
        protected  long NewsClassID_IMG=40;
        protected string strImg = "";
        /// <summary>
        /// Holds download blocks that GetNewsContent could not place inline. It is only appended to
        /// within a request.
        /// </summary>
        protected string NewFileList = "";
        private void BindNews(long newsID)
        {
            // The inner query keeps only resources whose StartDate has passed and whose LimitDay
            // window, counted in days from StartDate, is still open; 0 means no limit. The outer
            // query joins back for the full columns, uses the newest System_File URL for ImgFileID
            // when ImageUrl is blank, and filters to the one ResourceID. NewsOutLink is empty
            // unless IsUseURL is positive, and NewsDate is cut to yyyy-mm-dd.
            string nsql = @"select z.*,A.ID as newid,A.Title as NewsTitle,A.ResourceID NewsID,
                       convert( varchar(10), isnull(A.PublicDate, '1990 - 01 - 01'), 120) as NewsDate,
                         case when A.IsUseURL > 0 then A.Url else '' end NewsOutLink,
                         case  when isnull(A.ImageUrl,'')= '' then b.URL else A.ImageUrl end as NewsImgUrl,
                      A.FileId,
                      A.ColorSize,
                      A.KindID as NewsClassID,
                      A.Title as NewsTitle,
                      A.Hits as NewsReadCount,
                      A.FromBy As NewsSource, 
                      A.Content as NewsContent,
a15.UserName as UserName From(select ROW_NUMBER() over(ORDER BY a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc) as IndexID,A.ResourceID from [WEB_Resource] A with(nolock) left join System_Users a15 with(nolock)
                    on a.CreateBy = a15.UserID
left join WEB_Resourcekind b with(nolock) on a.kindid = b.kindid
 where 1 = 1 and GetDate() >= A.StartDate and(DateDiff(d, A.StartDate, GETDATE()) <= A.LimitDay or A.LimitDay = 0) ) z left join[WEB_Resource] a with(nolock) on z.ResourceID = a.ResourceID
 left join System_Users a15 with(nolock)  on a.CreateBy = a15.UserID
 outer apply(
select top 1 URL from System_File bf with(nolock) where bf.FileID = a.ImgFileID order by bf.ID desc)  b
Where A.ResourceID='" + newsID + "'";
            DataTable dt = new DataTable();
            DataSource.Query(nsql, null, dt);

            // No row means the item is unknown, not yet started or past its LimitDay window. In
            // that case nothing is bound and strImg stays empty.
            if (dt.Rows.Count > 0)
            {
                // A trimmed link of seven or more characters counts as an outside link; shorter
                // values show the item in place.
                if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (dt.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        // Redirect ends the response, so for outside links neither the hit count
                        // nor strImg is reached.
                        Response.Redirect("http://" + dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        Response.Redirect(dt.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    // Hits goes up once per load, and only when the item is shown in place.
                    DataSource.Execute("update [WEB_Resource] set Hits=Hits+1 where ResourceId=" + newsID, null);

                    rptNewsInfo.DataSource = dt;
                    rptNewsInfo.DataBind();
                }
                if (NewsClassID_IMG == 30)
                {
                    strImg = "<a href='http://portal.example/' target='_blank'><img src='Image/class_"+NewsClassID_IMG.ToString()+".jpg' alt='' id='imgNewsClass'  /></a>";
                   
                }
                else
                { 
                strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                }
            }
        }
        /// <summary>
        /// Returns at most number items whose kind is typeID or whose kind's parent is typeID, and
        /// whose LimitDay window is open. Results are ordered by TopPoint, then OrderID, then
        /// newest PublicDate. Unlike BindNews, the only date filter is the LimitDay window.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dtHot = new DataTable();
            string getHotNews = @"select top "+number+@" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent="+typeID+@")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID,PublicDate desc";
            DataSource.Query(getHotNews, null, dtHot);
            return dtHot;
        }
        /// <summary>
        /// The file table's URL for imgFileID wins. imgUrl is used only when that lookup yields
        /// nothing, and only if imgUrl is longer than five characters; a four-character imgUrl
        /// therefore gives an empty string.
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string dates = "";
            if (imgFileID != null)
            {
                int FileID = PublicFuction.CNullToInt(imgFileID);
                if (FileID > 0)
                {
                    COSystemLib.Ado.SystemFile SF = new COSystemLib.Ado.SystemFile();
                    DataTable dt = SF.QueryFile(FileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        dates = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(dates))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    dates = imgUrl.ToString();
                }
            }
            return dates;
        }
        /// <summary>
        /// Unescapes the stored content, then builds a styled download block for each file stored
        /// under fileID. If the content holds that file's exact plain anchor, the block replaces
        /// the anchor in place; otherwise the block is appended to NewFileList.
        /// </summary>
        public string GetNewsContent(string Content, string fileID)
        {
            Content=COSystemLib.Base.PublicFunction.unescape(Content);
            COSystemLib.Ado.SystemFile sf = new COSystemLib.Ado.SystemFile();
            DataTable FileDT = new COSystemLib.Ado.SystemFile().QueryFile(PublicFuction.CNullToInt64(fileID));
            // Empty at the site root so the icon path does not start with two slashes.
            string appPath = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < FileDT.Rows.Count; i++)
            {
                // The encrypted ID goes to the client-side _File.Download call, while the anchor
                // matched below uses the raw ID.
                string fileId = COSystemLib.Base.PublicFuction.Encrypt(FileDT.Rows[i]["ID"].ToString());
                string encHref = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + FileDT.Rows[i]["ID"] + "\">" + FileDT.Rows[i]["FileName"].ToString() + "</a>";
                // Matching is exact, so the em dash is written as &mdash; to match content stored
                // that way. Any other difference sends the file to NewFileList instead.
                encHref = encHref.Replace("—", "&mdash;");
                string newHref = "<div><a  class=\"File\"  href=\"" + FileDT.Rows[i]["url"].ToString() + "\"" +
                    "  onclick=\"_File.Download('" + fileId + "')\">" +
                    "<span style=\"background-image:url(" + appPath + "/images/file/" + sf.GetFileType(FileDT.Rows[i]["FileName"].ToString()) +
                    ");\"></span>" + FileDT.Rows[i]["FileName"].ToString() + "(" + sf.GetFileSize(PublicFuction.CNullToInt64(FileDT.Rows[i]["FileSize"])) + ")</a></div>";
                if (Content.Contains(encHref))
                {
                    Content = Content.Replace(encHref, newHref);
                }
                else
                {
                    NewFileList += newHref;
                }
            }
            return Content;
        }
        public string curType = "";

        public long NewsClassID = 0;
    }
}
