/*
 * Renders a paged article list for the NewsClassID query value, with a breadcrumb, a class header
 * image, a navigation list and one side image from kind 7085. BindClass fills the navigation and
 * redirects when the class has an outside link. BindNews fills the list for the pager's current
 * page. Both run on the first request and again on each page change. The side image comes from
 * getNewsByTypeID and GetImageUrl and reaches the markup through StrUrl1, StrHref1 and IsShow1.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wuqi.Webdiyer;
using System.Data;
using RalleDex.control;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    /// <summary>
    /// Paged article list for the NewsClassID query value, with navigation and a side image from
    /// type 7085.
    /// </summary>
    public class NewsList : Page
    {
        protected navSearch ucNavSearch;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected hotNews hotNews1;
        protected Repeater rptNewsList;
        protected AspNetPager aspNetPager;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        private long NewsClassID = 0;
        /// <summary>
        /// Stays 40 when BindClass finds no navigation row. Otherwise BindClass sets it to the
        /// class or to its parent.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        /// <summary>
        /// Header img markup that BindClass builds; it stays empty until a navigation row is found.
        /// </summary>
        protected string strImg = "";
        /// <summary>
        /// IsShow1 set to 1 shows the side image. StrHref1 holds a ready href and target attribute
        /// string, or stays empty for no link.
        /// </summary>
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, including postbacks, because AspNetPager_PageChanged calls
            // BindNews on a postback.
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);

            if (!IsPostBack)
            {

                if (NewsClassID > 0)
                {
                    this.BindClass(NewsClassID);
                    this.BindNews();
                }

                // The side image is built even when no class is given. Here IsShow1 drops to 0
                // when 2 or fewer rows come back.
                DataTable dtJJ = getNewsByTypeID(7085, 99);
                if (dtJJ.Rows.Count > 2)
                {
                    // The image and link are taken from the second returned row, index 1.
                    StrUrl1 = this.GetImageUrl(dtJJ.Rows[1]["NewsImgUrl"], dtJJ.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // TrimStart removes every leading slash before one is added back, so
                        // "img/a.jpg" and "//img/a.jpg" both become "/img/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int intUrl = PublicFuction.CNullToInt(dtJJ.Rows[1]["IsUseURL"]);
                        string strLink = PublicFuction.CNullToStr(dtJJ.Rows[1]["NewsOutLink"]);
                        // A link is built only when the row's IsUseURL is above 0 and its out link
                        // is not empty.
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
                else
                {
                    IsShow1 = 0;
                }
            }
        }

        //各种类型新闻首页的信息 begin
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            // A row matches when its kind is typeID or a kind whose Parent is typeID, and when
            // StartDate is at most LimitDay days ago or LimitDay is 0. Lower TopPoint and OrderID
            // values sort first, and the newest PublicDate breaks ties.
            DataTable table = new DataTable();
            // Same filter as the article page's version, but ISNULL makes a null TopPoint or
            // OrderID sort as 0.
            string sqlStr = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            // number goes straight into TOP, so the call with 99 returns at most 99 rows.
            DataSource.Query(sqlStr, null, table);
            return table;

        }
        //各种类型新闻首页的信息 end

        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string imgpath = "";
            // The file record's URL wins when imgFileID converts to a positive ID and the lookup
            // returns a row.
            if (imgFileID != null)
            {
                int imgID = PublicFuction.CNullToInt(imgFileID);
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
                // The fallback URL must be longer than 5 characters. "a.jpg" therefore yields "",
                // and Page_Load then hides the side image.
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    imgpath = imgUrl.ToString();
                }
            }
            return imgpath;
        }

        private void BindClass(long classID)
        {
            // Table 0 holds the class's own navigation row, and table 1 holds the list bound to
            // rptNavList.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dtNav = ds.Tables[0];
            if (dtNav.Rows.Count > 0)
            {

                // A class whose out link is longer than 6 characters redirects there. The
                // one-argument Response.Redirect ends the response, so the rest of this method and
                // BindNews do not run.
                if (dtNav.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(dtNav.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {
                    // A parent ID of 0 marks a top-level class: the breadcrumb shows it alone, and
                    // its own ID picks the header image. Under a parent, the breadcrumb shows
                    // parent then class, and the parent's ID and name are used for the image and
                    // the label.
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
                    // Both branches produce the same markup.
                    if (NewsClassID_IMG == 30)
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    else
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    // The breadcrumb text is appended to the page title after three spaces.
                    Title += "   " + ucNavSearch.NavName;
                }
            }
            DataTable mytable = ds.Tables[1];
            // Classes 7030 and 5010 are left out of the navigation. Select returns an array first,
            // so removing rows does not disturb an enumeration of Rows.
            DataRow[] rows = mytable.Select("NewsClassID=7030 or NewsClassID=5010");
            if (rows.Length > 0)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    mytable.Rows.Remove(rows[i]);
                }
            }

            rptNavList.DataSource = mytable;
            rptNavList.DataBind();

        }

        private void BindNews()
        {
            int recordCount = 0;
            // Matches the class or its direct children, excluding the listed resource IDs.
            string sqlWhere = @"and A.ResourceId not in(8129,8130,8132,8133,8134,8135,8136,8137,8243,8242,8241,8240,8239) and (A.KindId=" + NewsClassID + " or b.Parent=" + NewsClassID + ")";
            // For class 5040 the whole filter is replaced. The excluded IDs and the child-kind
            // match no longer apply, and only kinds 5040 and 501040 match.
            if (NewsClassID == 5040)
                sqlWhere = " and A.KindId in (" + NewsClassID + ",501040)";
            // The pager is 1-based, while the article pages pass 0 for the first page. Pager page
            // 3 with PageSize 10 asks for index 2.
            DataTable newsTable = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, sqlWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out recordCount);
            rptNewsList.DataSource = newsTable;
            rptNewsList.DataBind();
            // RecordCount lets the pager work out its page count from PageSize.
            aspNetPager.RecordCount = recordCount;
            // The pager is hidden when nothing matches.
            aspNetPager.Visible = recordCount > 0;
        }

        /// <summary>
        /// Page_Load binds nothing on a postback, so this handler rebinds the navigation and the
        /// list for the new CurrentPageIndex. NewsClassID has already been read by Page_Load.
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindClass(NewsClassID);
            this.BindNews();
        }

        protected static string GetNewsID(string newsid)
        {
            string newsLink = "NewsList.aspx?NewsClassID=" + newsid;
            // 5030 links to class 503010, and 4020 and 4040 go to their own pages; every other ID
            // goes to NewsList.
            if (newsid == "5030") newsLink = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") newsLink = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") newsLink = "ANotice.aspx?NewsClassID=4040";
            return newsLink;
        }
    }
}
