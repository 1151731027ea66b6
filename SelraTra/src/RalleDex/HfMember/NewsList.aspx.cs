/*
 * Shows the news list for the class named by the NewsClassID query value, plus one banner taken
 * from resource kind 7085. First load binds the class header and navigation, then the paged list,
 * then the banner fields the markup reads. Pager postbacks only rebind the list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using COSystemLib.Base;
using RalleDex.Bll;
using Wuqi.Webdiyer;

namespace RalleDex.HfMember
{
    public partial class NewsList : System.Web.UI.Page
    {
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        private Web_NewsInfo bllNews = new Web_NewsInfo();

        private long NewsClassID = 0;
        protected long NewsClassID_IMG = 40;
        protected string strImg = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read before the postback check so the pager handler, which runs on postback, filters
            // by the same class.
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindNews();
                }

                DataTable dt = getNewsByTypeID(7085, 99);
                // Only the second row (index 1) feeds the banner, and only when more than two rows
                // come back.
                if (dt.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(dt.Rows[1]["NewsImgUrl"], dt.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Forces exactly one leading slash: 'img/a.jpg' and '//img/a.jpg' both
                        // become '/img/a.jpg'.
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int isUseURL = PublicFuction.CNullToInt(dt.Rows[1]["IsUseURL"]);
                        string url = PublicFuction.CNullToStr(dt.Rows[1]["NewsOutLink"]);
                        if (isUseURL > 0 && url.Length > 0)
                        {
                            if (url.Length > 3 && url.Substring(0, 3) == "www") StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + url);
                            else StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", url);
                        }
                    }
                    else IsShow1 = 0;
                }
            }
        }

        /// <summary>
        /// Returns up to number rows of kind typeID or any kind whose Parent is typeID, with
        /// columns renamed to the News* names the page reads. A row passes when LimitDay is 0 or
        /// StartDate is at most LimitDay days old, e.g. LimitDay 30 keeps a 10-day-old row and
        /// drops a 40-day-old one.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            string strSql = string.Format(@"select top {1} *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId={0} or b.Parent={0})
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc", typeID, number);
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Prefers the stored file's URL when imgFileID converts to a positive ID with a matching
        /// record; otherwise uses imgUrl if its text is longer than five characters, else returns
        /// an empty string.
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string _imgUrl = "";
            if (imgFileID != null)
            {
                int _imgFileID = PublicFuction.CNullToInt(imgFileID);
                if (_imgFileID > 0)
                {
                    COSystemLib.Ado.SystemFile oFile = new COSystemLib.Ado.SystemFile();
                    DataTable dt = oFile.QueryFile(_imgFileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        _imgUrl = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(_imgUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    _imgUrl = imgUrl.ToString();
                }
            }

            return _imgUrl;
        }

        /// <summary>
        /// Table 0 of the returned set describes the class and table 1 is the navigation list, so
        /// both tables must be present.
        /// </summary>
        private void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);

            DataTable dtNews = ds.Tables[0];
            if (dtNews.Rows.Count > 0)
            {
                // A class with an outbound link over six characters redirects there;
                // Response.Redirect ends the response, so the news list is never bound.
                if (dtNews.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(dtNews.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {
                    // A top-level class (parent 0) uses its own name and ID; a child class shows
                    // its parent's name and uses the parent's ID for the image file, e.g. ID 40
                    // gives Image/class_40.jpg.
                    if (PublicFuction.CNullToInt(dtNews.Rows[0]["NewsClassParentID"]) == 0)
                    {
                        ucNavSearch.NavName = "首页－" + dtNews.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = PublicFuction.CNullToInt64(dtNews.Rows[0]["NewsClassID"]);
                        lblNewsClassName.Text = dtNews.Rows[0]["NewsClassName"].ToString();
                    }
                    else
                    {
                        ucNavSearch.NavName = "首页 － " + dtNews.Rows[0]["NewsClassParentName"] + " - " + dtNews.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = PublicFuction.CNullToInt64(dtNews.Rows[0]["NewsClassParentID"]);
                        lblNewsClassName.Text = dtNews.Rows[0]["NewsClassParentName"].ToString();
                    }

                    if (NewsClassID_IMG == 30)
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    else
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    Title = Title + "   " + ucNavSearch.NavName;
                }
            }

            DataTable dtNav = ds.Tables[1];
            // Select returns an array, so removing its rows from the table inside the loop does
            // not disturb the loop.
            DataRow[] drs = dtNav.Select("NewsClassID=7030 or NewsClassID=5010");
            if (drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    dtNav.Rows.Remove(drs[i]);
                }
            }
            

            rptNavList.DataSource = dtNav;
            rptNavList.DataBind();
        }

        private void BindNews()
        {
            int RecordCount = 0;

            string strWhere = " and (A.KindId=" + NewsClassID + " or b.Parent=" + NewsClassID + ")";
            // Class 5040 lists exactly kinds 5040 and 501040 instead of its child kinds.
            if (NewsClassID == 5040) strWhere = " and A.KindId in (" + NewsClassID + ",501040)";
            // The pager's index is one-based and the query's zero-based, so page 1 is requested as
            // 0; newest PublicDate sorts first, ahead of TopPoint and OrderID.
            DataTable dt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out RecordCount);
            rptNewsList.DataSource = dt;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = RecordCount;

            if (RecordCount > 0)
                aspNetPager.Visible = true;
            else
                aspNetPager.Visible = false;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }

        /// <summary>
        /// Any ID without a special case links back to this page, e.g. '6010' gives
        /// NewsList.aspx?NewsClassID=6010; 5030, 4020 and 4040 go to fixed targets.
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            string url = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") url = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") url = "../HfMemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") url = "ANotice.aspx?NewsClassID=4040";
            return url;
        }
    }
}
