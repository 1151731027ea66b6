/*
 * Renders a page for one resource kind, taken from the NewsClassID request value. On first load, a
 * positive id fills the navigation caption, the label and rptNavList from GetNavByID, and binds
 * that kind's items to rptNewsInfo. Separately, it loads kind 7085 and its direct child kinds
 * through getNewsByTypeID. When enough rows come back, it resolves one row's image with
 * GetImageUrl and sets imgNewsClass and the IsShow1, StrUrl1 and StrHref1 fields. Postbacks repeat
 * none of this, so the bound controls keep whatever state they carry from the first request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RalleDex.Bll;
using RalleDex.control;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace RalleDex
{
    public class Association : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlImage imgNewsClass;
        protected navSearch ucNavSearch;
        protected System.Web.UI.WebControls.Label lblNewsClassName;
        protected System.Web.UI.WebControls.Repeater rptNavList;
        protected hotNews hotNews1;
        protected System.Web.UI.WebControls.Repeater rptNewsInfo;

        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        Web_NewsInfo bllNews = new Web_NewsInfo();
        /// <summary>
        /// Parsed on every request, postbacks included; a value of 0 or below skips BindClass and
        /// BindContent.
        /// </summary>
        long NewsClassID = 0;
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
                //co幻灯图片
                DataTable hdcdt = getNewsByTypeID(7085, 99);
                // More than two rows are required, yet only row index 1 is used. With 0, 1 or 2
                // rows IsShow1 becomes 0; with 3 rows the second row supplies the image.
                if (hdcdt.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(hdcdt.Rows[1]["NewsImgUrl"], hdcdt.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Gives the path exactly one leading slash: "upload/a.jpg" and
                        // "//upload/a.jpg" both become "/upload/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int isurl = PublicFuction.CNullToInt(hdcdt.Rows[1]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(hdcdt.Rows[1]["NewsOutLink"]);
                        // An href is built only when IsUseURL is positive and NewsOutLink is
                        // non-empty; otherwise StrHref1 stays empty.
                        if (isurl > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www") StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow1 = 0;
                }
                else
                {
                    IsShow1 = 0;
                }
                if (IsShow1 == 1)
                {
                    imgNewsClass.Src = StrUrl1;
                }
            }
        }




        /// <summary>
        /// Returns up to number rows from WEB_Resource whose own kind is typeID or whose kind's
        /// Parent is typeID. It keeps a row when LimitDay is 0, or when StartDate is no more than
        /// LimitDay days old. Columns are aliased to the News* names that callers read. Rows are
        /// ordered by TopPoint, then OrderID (null as 0, ascending), then newest PublicDate first.
        /// Both integers are concatenated into the SQL text.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// A stored file wins: when imgFileID converts to a positive int and QueryFile returns a
        /// row, that row's URL is used. Otherwise imgUrl is used, but only if its text is longer
        /// than five characters. The method returns "" when neither source yields a value.
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImgUrl = "";
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    System.Data.DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImgUrl = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(strImgUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImgUrl = imgUrl.ToString();
                }
            }
            return strImgUrl;
        }

        /// <summary>
        /// GetNavByID supplies table 0 with the kind row and table 1 with the rows for rptNavList.
        /// A parent id of "0" gives the caption "首页－Name" and a label showing the kind's own name.
        /// Any other parent puts the parent name in both the caption and the label. The caption is
        /// appended to the page Title after three spaces. rptNavList is bound even when table 0 is
        /// empty.
        /// </summary>
        void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["NewsClassParentID"].ToString() == "0")
                {
                    ucNavSearch.NavName = "首页－" + dt.Rows[0]["NewsClassName"];
                    lblNewsClassName.Text = dt.Rows[0]["NewsClassName"].ToString();
                }
                else
                {
                    ucNavSearch.NavName = "首页 － " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                    lblNewsClassName.Text = dt.Rows[0]["NewsClassParentName"].ToString();
                }
                Title = Title + "   " + ucNavSearch.NavName;
            }

            rptNavList.DataSource = ds.Tables[1];
            rptNavList.DataBind();
        }

        void BindContent(long classID)
        {
            int rowCount = 0;
            // Calls GetByQuery with 1 and 0 and an extra condition on A.KindID; the whole result
            // table is bound.
            DataTable dt = bllNews.GetByQuery(1, 0, " and A.KindID=" + classID, "", out rowCount);
            rptNewsInfo.DataSource = dt;
            rptNewsInfo.DataBind();
        }
    }
}
