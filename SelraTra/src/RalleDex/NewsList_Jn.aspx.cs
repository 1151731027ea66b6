/*
 * Renders a paged news list for the category named by the NewsClassID query value. It also shows
 * that category's breadcrumb, side menu and banner, plus one featured image link taken from
 * resource kind 7085. On first load Page_Load reads the ID, then BindClass fills the header and
 * side menu, or redirects when the category has an outside link. BindNews then fills the list and
 * pager, and the pager's PageChanged handler repeats both binds because Page_Load binds only once.
 * getNewsByTypeID and GetImageUrl supply the featured slot, whose path and href the markup reads
 * from the protected fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RalleDex.Bll;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace RalleDex
{
    public partial class NewsList_Jn : System.Web.UI.Page
    {
        #region 成员变量
        /// <summary>
        /// Business object shared by BindClass and BindNews for the category lookup and the paged
        /// news query.
        /// </summary>
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;
        /// <summary>
        /// Category whose banner image is shown; starts at 40 and BindClass replaces it with the
        /// top-level category's ID.
        /// </summary>
        protected Int64 NewsClassID_IMG = 40;
        /// <summary>
        /// Holds the banner img tag built by BindClass; stays empty when no category row is found.
        /// </summary>
        protected string strImg = "";
        /// <summary>
        /// Featured-slot flag read by the markup: set to 0 only when the second row yields no image
        /// path, and left at 1 when fewer than three rows come back.
        /// </summary>
        protected int IsShow1 = 1;
        /// <summary>
        /// Site-rooted image path for the featured slot; StrHref1 holds ready-made href and target
        /// attribute text, and stays empty when the row has no usable outside link.
        /// </summary>
        protected string StrUrl1 = "";
        protected string StrHref1 = "";
        #endregion
        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read before the postback check, so the pager handler still binds the same category
            // on a postback; a value of zero or less skips all category and news binding.
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);            
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindNews();
                }
                // Runs only when at least three rows come back, though only row index 1 is used;
                // with two or fewer rows StrUrl1 stays empty.
                DataTable ldt = this.getNewsByTypeID(7085, 99);
                if (ldt.Rows.Count > 2)
                {
                    this.StrUrl1 = GetImageUrl(ldt.Rows[1]["NewsImgUrl"], ldt.Rows[1]["ImgFileID"]);
                    if (this.StrUrl1 != "")
                    {
                        this.IsShow1 = 1;
                        // Normalizes to exactly one leading slash, e.g. "upload/a.jpg" and
                        // "//upload/a.jpg" both become "/upload/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int iisUrl = PublicFuction.CNullToInt(ldt.Rows[1]["IsUseURL"]);
                        string strOLink = PublicFuction.CNullToStr(ldt.Rows[1]["NewsOutLink"]);
                        // The image becomes a link only when IsUseURL is positive and NewsOutLink
                        // is non-empty; otherwise StrHref1 stays empty.
                        if (iisUrl > 0 && strOLink.Length > 0)
                        {
                            if (strOLink.Length > 3 && strOLink.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strOLink);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", strOLink);
                        }
                    }
                    else
                        this.IsShow1 = 0;
                }
            }
        }
        #endregion
        #region 获得图片路径
      /// <summary>
      /// Returns up to number rows whose kind is typeID or whose kind's parent is typeID, still
      /// inside their display window: LimitDay 0 means no limit, otherwise the days since StartDate
      /// must not exceed LimitDay. Columns are aliased to the News* names that Page_Load and
      /// GetImageUrl read. Order is TopPoint, then OrderID, both ascending with nulls as 0, then
      /// newest PublicDate.
      /// </summary>
      public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable ldt = new DataTable();
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(sql, null, ldt);
            return ldt;
        }
      /// <summary>
      /// A positive ImgFileID is looked up through SystemFile.QueryFile, and the first row's URL
      /// wins. If that gives nothing, imgUrl is used only when its text is longer than five
      /// characters. An empty result tells Page_Load to hide the image. No leading slash is added
      /// here; Page_Load adds it.
      /// </summary>
      public string GetImageUrl(object imgUrl, object imgFileID)
      {
          string sImg = "";
          if (imgFileID != null )
          {
              
                  int id = PublicFuction.CNullToInt(imgFileID);
                  if (id > 0)
                  {
                      DataTable ldt = new COSystemLib.Ado.SystemFile().QueryFile(id);
                      if (ldt != null && ldt.Rows != null && ldt.Rows.Count > 0)
                      {
                          sImg = PublicFuction.CNullToStr(ldt.Rows[0]["URL"]);

                      }
                  } 
          }
          if (string.IsNullOrEmpty(sImg))
          {
              // Example of the length rule: "a.jpg" (5 characters) is rejected, while "ab.jpg" (6)
              // is accepted.
              if (imgUrl != null && imgUrl.ToString().Length > 5)
              {
                  sImg = imgUrl.ToString();
              }              
          }
          return sImg;
      }
        #endregion
        #region 绑定数据
        /// <summary>
        /// Table 0 of GetNavByID holds the category row and table 1 the side-menu rows. An outside
        /// link longer than six characters redirects; Redirect ends the response, so the menu
        /// binding is skipped.
        /// </summary>
        private void BindClass(Int64 classID)
        {
            DataSet ldt = bllNews.GetNavByID(classID);
            DataTable ltable = ldt.Tables[0];
            if (ltable.Rows.Count > 0)
            {
                if (ltable.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(ltable.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {


                    // Parent ID 0 marks a top-level category, whose own name and ID drive the
                    // label and banner; a child category shows its parent's name and banner, e.g.
                    // any child of 30 uses Image/class_30.jpg.
                    if (PublicFuction.CNullToInt(ltable.Rows[0]["NewsClassParentID"]) == 0)
                    {
                        ucNavSearch.NavName = "首页－" + ltable.Rows[0]["NewsClassName"];
                        
                        NewsClassID_IMG = PublicFuction.CNullToInt64(ltable.Rows[0]["NewsClassID"]);
                        lblNewsClassName.Text = ltable.Rows[0]["NewsClassName"].ToString();

                    }
                    else
                    {
                            ucNavSearch.NavName = "首页 － " + ltable.Rows[0]["NewsClassParentName"] + " - " + ltable.Rows[0]["NewsClassName"];

                        NewsClassID_IMG = PublicFuction.CNullToInt64(ltable.Rows[0]["NewsClassParentID"]);
                        lblNewsClassName.Text = ltable.Rows[0]["NewsClassParentName"].ToString();

                    }

                    if (NewsClassID_IMG == 30)
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    else {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    // Appended rather than assigned, so the title set in markup stays in front of
                    // the breadcrumb.
                    Title += "   " + ucNavSearch.NavName;
                }
            }

            DataTable ldt1 = ldt.Tables[1];
            // Categories 7030 and 5010 are dropped from the side menu; Select returns an array, so
            // removing rows in the loop does not disturb the iteration.
            DataRow[] dr = ldt1.Select("NewsClassID=7030 or NewsClassID=5010");

            if (dr.Length > 0)
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    ldt1.Rows.Remove(dr[i]);
                }
            }
            //侧面菜单
            rptNavList.DataSource =ldt1;
            rptNavList.DataBind();
        }

        /// <summary>
        /// 绑定新闻数据
        /// </summary>
        private void BindNews()
        {
            Int32 iCount = 0;
            // The filter starts with "and", so it must follow an existing condition. It excludes a
            // fixed list of resource IDs and matches the category or its direct child kinds.
            // Category 5040 replaces the whole filter with kinds 5040 and 501040, so the exclusion
            // list does not apply there.
            string strWhere = "and A.ResourceId not in(8129,8130,8132,8133,8134,8135,8136,8137,8243,8242,8241,8240,8239) and (A.KindId=" + NewsClassID + " or b.Parent=" + NewsClassID + ")";
            if (NewsClassID == 5040) strWhere = " and A.KindId in (" + NewsClassID + ",501040)";
            // Converts the pager's one-based page index to the zero-based value passed to
            // GetByQuery; iCount comes back as the total match count for the pager.
            DataTable ldt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out iCount);
            rptNewsList.DataSource = ldt;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = iCount;
            // The pager is hidden when nothing matches.
            aspNetPager.Visible = iCount > 0;
        }

        /// <summary>
        /// AspNetPager控件的PageChanged事件
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            // Both binds run again because Page_Load binds only on first load; BindClass can
            // therefore also redirect on a page change.
            BindClass(NewsClassID);
            BindNews();
        }

        /// <summary>
        /// 获取新闻ID，包装成链接URL
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            // Builds a relative link back to this page for another category; the value is
            // concatenated as given, without encoding.
            string strurl = "NewsList_Jn.aspx?NewsClassID=" + newsid;
            
            return strurl;
        }
        #endregion

    }
}
