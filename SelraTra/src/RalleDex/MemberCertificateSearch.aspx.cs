/*
 * Searches member certificates by name, number or project name. The certificateType request value
 * "030001" switches to a second query and a second result list. The search runs only from the
 * button or the pager, and an empty key runs nothing. On first load the page also picks a floating
 * advertisement from a news category, the same way the member search page does. Row numbers assume
 * ten rows per page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web.UI.HtmlControls;

namespace RalleDex
{
    public class MemberCertificateSearch : System.Web.UI.Page
    {
        protected RalleDex.control.navSearch_hf ucNavSearch;
        protected Label lblNewsClassName;
        protected RalleDex.control.hf_hotNews hotNews1;
        protected HtmlSelect txtCertificateType;
        protected HtmlSelect selSearchType;
        protected HtmlInputText txtSearchKey;
        protected HtmlGenericControl list1;
        protected Repeater rptNewsList;
        protected HtmlGenericControl list2;
        protected Repeater rptNewsList2;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            string _certificateType = COSystemLib.Base.PublicFuction.CNullToStr(Request["certificateType"]);

            // Visibility is set on every request, postbacks included, so the matching list shows
            // even before any search runs.
            if (_certificateType == "030001")//工程资质
            {
                this.list1.Visible = false;
                this.list2.Visible = true;
            }
            else
            {
                this.list1.Visible = true;
                this.list2.Visible = false;
            }
            
            if (!IsPostBack)
            {
                #region 浮动广告
                // Up to 99 rows are loaded, but only the row at index 1 is used, and only when
                // more than two rows exist.
                DataTable dtAdv1 = getNewsByTypeID(7085, 99);
                if (dtAdv1.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(dtAdv1.Rows[1]["NewsImgUrl"], dtAdv1.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Forces a single leading slash, so "img/a.jpg" becomes "/img/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int NewsUserURL = COSystemLib.Base.PublicFuction.CNullToInt(dtAdv1.Rows[1]["IsUseURL"]);
                        string NewsOutLink = COSystemLib.Base.PublicFuction.CNullToStr(dtAdv1.Rows[1]["NewsOutLink"]);
                        if (NewsUserURL > 0 && NewsOutLink.Length > 0)
                        {
                            if (NewsOutLink.Length > 3 && NewsOutLink.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + NewsOutLink);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", NewsOutLink);
                        }
                    }
                    else
                        IsShow1 = 0;//不显示
                }
                else
                {
                    IsShow1 = 0;//不显示
                }
                #endregion
            }
            
        }

        /// <summary>
        /// 获取指定栏目的新闻信息
        /// </summary>
        /// <param name="typeID">栏目ID</param>
        /// <param name="number">条数</param>
        /// <returns>列表</returns>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            // Selects unexpired rows of the kind or its direct child kinds, with LimitDay 0
            // meaning no expiry. Rows are ordered by TopPoint and OrderID ascending, then newest
            // first. Both arguments are ints, so only digits enter the SQL.
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取图片地址
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // A positive file ID is resolved through the file table first. Otherwise imgUrl is
            // used only when it is longer than 5 characters, else an empty string is returned.
            string str = "";
            if (imgFileID != null)
            {
                int FileID = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (FileID > 0)
                {
                    COSystemLib.Ado.SystemFile fileDal = new COSystemLib.Ado.SystemFile();
                    DataTable fileInfo = fileDal.QueryFile(FileID);
                    if (fileInfo != null && fileInfo.Rows != null && fileInfo.Rows.Count > 0)
                    {
                        str = COSystemLib.Base.PublicFuction.CNullToStr(fileInfo.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(str))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    str = imgUrl.ToString();
                }
            }
            return str;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindMembers();
        }

        #region 绑定控件
        /// <summary>
        /// 绑定控件
        /// </summary>
        private void BindMembers()
        {
            string _certificateType = COSystemLib.Base.PublicFuction.CNullToStr(Request["certificateType"]);
            string _selSearchType = COSystemLib.Base.PublicFuction.CNullToStr(Request["selSearchType"]);
            // The search key is URL-decoded before use.
            String _searchKey = HttpUtility.UrlDecode(COSystemLib.Base.PublicFuction.CNullToStr(Request["txtSearchKey"]));

            // The search type routes the key into exactly one of three filters and leaves the
            // others empty. An unrecognised type leaves all three empty.
            string _name = _selSearchType.Equals("name") ? _searchKey : "";
            string _number = _selSearchType.Equals("number") ? _searchKey : "";
            string _projectName = _selSearchType.Equals("projectName") ? _searchKey : "";

            // With no key, the method returns before the inputs are refilled or the pager is
            // updated, so the lists and pager stay as they were.
            if (string.IsNullOrEmpty(_searchKey))
            {
                return;
            }

            this.txtCertificateType.Value = _certificateType;
            this.selSearchType.Value = _selSearchType;
            this.txtSearchKey.Value = _searchKey;

            int iCount = 0;
            RegisterManager.CompanyMember.CompanyMember cm = new RegisterManager.CompanyMember.CompanyMember();
            DataTable dt = new DataTable();

            // The "030001" type is the only one that uses the project name filter, and it binds
            // the second list. Every other type passes the certificate type itself to
            // GetCertificateByQuery.
            if (_certificateType == "030001")
            {
                dt = cm.GetCertificateByQuery2(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, _projectName, _name, _number, out iCount);
                this.rptNewsList2.DataSource = dt;
                this.rptNewsList2.DataBind();

                this.list1.Visible = false;
                this.list2.Visible = true;
            }
            else
            {
                dt = cm.GetCertificateByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, _certificateType, _name, _number, out iCount);
                this.rptNewsList.DataSource = dt;
                this.rptNewsList.DataBind();
            }


            // The total count drives paging, and the pager is hidden when nothing matches.
            aspNetPager.RecordCount = iCount;
            aspNetPager.Visible = iCount > 0;
        }
        #endregion

        private int itemIndex = 1;

        protected int GetItemIndex()
        {
            // Numbers rows as (page − 1) × 10 plus a counter. For example, the first row on page 2
            // is 11.
            int no = ((aspNetPager.CurrentPageIndex - 1) * 10);
            return no + (itemIndex++);
        }

        /// <summary>
        /// 返回公司首页网址
        /// </summary>
        protected string GetWebSite(object url)
        {
            string powerUrl = "javascript:void(0)";
            if (url != null && url.ToString().Trim().Length >= 7)
            {
                if (!url.ToString().Trim().StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.ToString().Trim().StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    powerUrl = "http://" + url.ToString().Trim();
                else
                    powerUrl = url.ToString();
            }
            return powerUrl;
        }

        /// <summary>
        /// 返回网址目标
        /// </summary>
        protected string GetWebTarget(object url)
        {
            // Any value longer than 5 characters opens in a new window.
            string powerTarget = "";
            if (url != null && url.ToString().Length > 5) powerTarget = "_blank";
            return powerTarget;
        }

        protected void btnSearchM_Click(object sender, EventArgs e)
        {
            BindMembers();
        }

        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";

        RegisterManager.CompanyMember.CompanyCertificate cc = new RegisterManager.CompanyMember.CompanyCertificate();
    }
}
