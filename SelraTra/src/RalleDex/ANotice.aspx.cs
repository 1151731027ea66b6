/*
 * Renders a news-class page. When the request carries a positive NewsClassID on the first load, it
 * fills the breadcrumb, heading and navigation repeater from the class record and binds that
 * class's items to rptNewsInfo. Every first load also reads active items of kind 7085 and
 * publishes one row's image and link through protected fields that the markup reads.
 * getNewsByTypeID supplies those rows and GetImageUrl chooses the picture path. Postbacks skip all
 * of this work.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;
using RalleDex.Bll;
using COSystemLib.Base;
using System.Data;
namespace RalleDex
{
    public partial class ANotice : System.Web.UI.Page
    {
        protected int IsShow1 = 1;// 是否显示图片数据
        private Web_NewsInfo bllNews = new Web_NewsInfo();
        private long NewsClassID = 0;
        protected string StrUrl1 = "";
        /// <summary>
        /// Either empty or a ready-made attribute string of the form ` href="..." target="_blank"
        /// `, which the markup inserts straight into the anchor tag, so it must be emitted
        /// unencoded.
        /// </summary>
        protected string StrHref1 = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindContent(NewsClassID);

                }
                // The image comes from row index 1, but the block is shown only when at least
                // three rows come back. For example, a result of exactly 2 rows sets IsShow1 to 0.
                DataTable dt = getNewsByTypeID(7085, 99);
                if (dt.Rows.Count > 2)
                {

                    StrUrl1 = GetImageUrl(dt.Rows[1]["NewsImgUrl"], dt.Rows[1]["ImgFileID"]);

                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Forces exactly one leading slash: both "upload/a.jpg" and
                        // "//upload/a.jpg" become "/upload/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int UseURL = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[1]["IsUseURL"]);
                        string OpenLink = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[1]["NewsOutLink"]);
                        if (UseURL > 0 && OpenLink.Length > 0)
                        {
                            if (OpenLink.Length > 3 && OpenLink.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + OpenLink);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", OpenLink);
                        }
                    }
                    else IsShow1 = 0;

                }
                else
                {
                    IsShow1 = 0;
                }
            }
        }

        /// <summary>
        /// Builds the SQL text by concatenating typeID and number. It selects the top number
        /// resources whose own kind, or whose kind's Parent, equals typeID and that are still
        /// within LimitDay days of StartDate, where LimitDay 0 means no limit. Rows are sorted by
        /// TopPoint and then OrderID ascending, with nulls treated as 0, and then by newest
        /// PublicDate. The columns are aliased to the News* names that callers read.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dtResult = new DataTable();
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            // Query fills the table created above, so callers always get a table object back,
            // possibly with no rows.
            COSystemLib.DataSource.Query(sql, null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Prefers the URL of the stored file record when imgFileID converts to a positive number
        /// and QueryFile returns a row. Otherwise it falls back to imgUrl, but only when that text
        /// is longer than five characters, so "a.jpg" is rejected. It returns "" when neither
        /// source qualifies.
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string url = "";
            if (imgFileID != null)
            {
                int intFileId = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (intFileId > 0)
                {
                    System.Data.DataTable dtfile = new COSystemLib.Ado.SystemFile().QueryFile(intFileId);
                    if (dtfile != null && dtfile.Rows != null && dtfile.Rows.Count > 0)
                    {
                        url = COSystemLib.Base.PublicFuction.CNullToStr(dtfile.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(url))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    url = imgUrl.ToString();
                }
            }
            return url;
        }

        /// <summary>
        /// GetNavByID must return two tables: the class row first and the navigation list second.
        /// For a top-level class (parent ID "0"), the breadcrumb and heading show its own name. For
        /// a child class, the breadcrumb shows parent then child, and the heading shows the
        /// parent's name.
        /// </summary>
        private void BindClass(long classID)
        {
            DataSet sd = bllNews.GetNavByID(classID);
            DataTable dtClass = sd.Tables[0];
            if (dtClass.Rows.Count > 0)
            {
                if (dtClass.Rows[0]["NewsClassParentID"].ToString() == "0")
                {
                    ucNavSearch.NavName = "首页－" + dtClass.Rows[0]["NewsClassName"];
                    lblNewsClassName.Text = dtClass.Rows[0]["NewsClassName"].ToString();
                }
                else
                {
                    ucNavSearch.NavName = "首页 － " + dtClass.Rows[0]["NewsClassParentName"] + " - " + dtClass.Rows[0]["NewsClassName"];
                    lblNewsClassName.Text = dtClass.Rows[0]["NewsClassParentName"].ToString();

                }
                // Appends the breadcrumb text to the page title, so this must run after NavName
                // has been set above.
                this.Title = this.Title + "   " + ucNavSearch.NavName;

            }

            // Bound even when no class row was found, which leaves the navigation list to table 1
            // alone.
            rptNavList.DataSource = sd.Tables[1];
            rptNavList.DataBind();
        }
        private void BindContent(long classID)
        {
            int RecordTotal = 0;
            // The filter is a fragment that starts with " and ", so GetByQuery can append it to
            // its own condition. The empty order string leaves ordering to GetByQuery.
            DataTable dtNews = bllNews.GetByQuery(1, 0, " and A.KindID=" + classID, "", out RecordTotal);
            rptNewsInfo.DataSource = dtNews;
            rptNewsInfo.DataBind();

        }
        /// <summary>
        /// Maps a class ID to its list link, which by default is NewsList.aspx with the same ID.
        /// The exact strings 5030, 4020 and 4040 are sent to class 503010, MemberSearch.aspx and
        /// this page instead, so "05030" takes the default.
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            string strHref = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") strHref = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") strHref = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") strHref = "ANotice.aspx?NewsClassID=4040";
            return strHref;
        }
    }
}
