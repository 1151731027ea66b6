/*
 * Searches member companies using keyword, level, registration type and committee filters taken
 * from the request, and shows the paged results in a repeater. On first load it also picks one
 * floating advertisement from a news category and exposes it through the IsShow1, StrUrl1 and
 * StrHref1 fields. Paging calls BindMembers again, which rebuilds the level dropdown and resets
 * the row counter. The protected helpers number each row and format each company's website link
 * and target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using System.Data;

namespace RalleDex
{
    public class HfMemberSearch : System.Web.UI.Page
    {
        protected HtmlImage imgNewsClass;
        protected RalleDex.control.navSearch_hf ucNavSearch;
        protected Label lblNewsClassName;
        protected RalleDex.control.hf_hotNews hotNews1;
        protected HtmlInputText txtMemeberName;
        protected HtmlSelect txtMemberType;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Members are bound here only on first load. Later pages are bound by
                // AspNetPager_PageChanged.
                BindMembers();
                //首页上浮动的广告
                DataTable dtAdv1 = getNewsByTypeID(7085, 99);
                // More than two rows are required, so with exactly two rows the ad stays hidden
                // even though row 1 exists.
                if (dtAdv1.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(dtAdv1.Rows[1]["NewsImgUrl"], dtAdv1.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Forces exactly one leading slash, so "img/a.jpg" and "//img/a.jpg" both
                        // become "/img/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int NewsUserURL = COSystemLib.Base.PublicFuction.CNullToInt(dtAdv1.Rows[1]["IsUseURL"]);
                        string NewsOutLink = COSystemLib.Base.PublicFuction.CNullToStr(dtAdv1.Rows[1]["NewsOutLink"]);
                        // A link is built only when IsUseURL is positive and a link text exists.
                        // Otherwise StrHref1 stays empty and the image is shown without a link.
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
            }
        }

        /// <summary>
        /// 获取图片地址
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // A positive file ID is resolved through the file table first, and its URL wins. Only
            // when that gives nothing does imgUrl get used. If neither yields a value, the result
            // is an empty string.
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
                // Values of five characters or fewer count as no image, so even "a.png" is
                // ignored.
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    str = imgUrl.ToString();
                }
            }
            return str;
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
            // Selects rows of the given kind or of its direct child kinds that are not expired.
            // LimitDay 0 means no expiry. Rows are sorted ascending by TopPoint and OrderID, then
            // by newest PublicDate. Both parameters are ints, so only digits are spliced into the
            // SQL.
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            // Rows are filled into the new table, so when nothing matches the caller gets an empty
            // table rather than null.
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindMembers();
        }

        /// <summary>
        /// IsShow1 starts at 1 but is set on first load. On postbacks it keeps 1 while StrUrl1
        /// stays empty.
        /// </summary>
        protected int IsShow1 = 1;
        protected string StrUrl1 = "";
        protected string StrHref1 = "";

        private void BindMembers()
        {
            // The dropdown is rebuilt before its value is assigned below, so the assigned value
            // selects an item in the fresh list.
            BindControl();
            // The counter is reset so row numbers restart from the page offset on each bind.
            itemIndex = 1;

            // The keyword is shown trimmed in the textbox, but the untrimmed value goes into the
            // filter.
            String strKeyWord = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFuction.CNullToStr(Request["KeyWord"]));
            strKeyWord = strKeyWord == null ? "" : strKeyWord;
            txtMemeberName.Value = strKeyWord.Trim();

            string MemberType = COSystemLib.Base.PublicFuction.CNullToStr(Request["MemberType"]);
            string RegisterType = COSystemLib.Base.PublicFuction.CNullToStr(Request["RegisterType"]);
            string strZwName = COSystemLib.Base.PublicFuction.CNullToStr(Request["zwhName"]);//专委类型判断
            txtMemberType.Value = MemberType;
            int dataCount = 0;

            // Only members with status 6 are ever listed. Single quotes in the keyword are doubled
            // before it is placed inside the LIKE pattern.
            string condition = " and b.status=6 ";
            //条件组合
            if (!string.IsNullOrEmpty(strKeyWord))
                condition += " and A.CompanyName like '%" + strKeyWord.Replace("'", "''") + "%' ";
            long memberTypeValue;
            // The level filter is added only when the value parses as a long. An empty value, as
            // from the inserted "全部级别" item, or non-numeric text lists all levels.
            if (!string.IsNullOrEmpty(MemberType) && long.TryParse(MemberType, out memberTypeValue))
                condition += " and b.MemberType = " + memberTypeValue;


            // Only the exact listed texts change the filter. The third case excludes both named
            // types. The "all" text or any unknown value adds nothing, so only fixed literals
            // reach the SQL.
            switch (RegisterType)
            {
                case "全部会员类型":
                    break;
                case "物业管理供应商":
                case "专委会会员单位":
                    condition += " and A.RegisterType='" + RegisterType + "'";
                    break;
                case "物业企业":
                    condition += " and A.RegisterType not in ('物业管理供应商','专委会会员单位')";
                    break;
            }
            // The placeholder text "专委会类型" counts as no committee filter.
            if (strZwName != "" && !strZwName.Equals("专委会类型"))
            {
                condition += " and A.ZwhName = '" + strZwName.Replace("'", "''") + "'";
            }

            RegisterManager.CompanyMember.CompanyMember member = new RegisterManager.CompanyMember.CompanyMember();
            // The pager index is 1-based while the query takes a zero-based page. The total match
            // count comes back in dataCount.
            List<RegisterManager.CompanyMember.CompanyMemberEntity> entitys = member.GetListByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, condition, " B.MemberDate desc", out dataCount);
            rptNewsList.DataSource = entitys;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = dataCount;
            // The pager is hidden when nothing matches.
            aspNetPager.Visible = dataCount > 0;

        }

        /// <summary>
        /// Loads the active parameters of type 105513, appends "单位" to each name, and puts an
        /// empty-valued "全部级别" option first.
        /// </summary>
        private void BindControl()
        {
            #region 会员等级
            COSystemLib.Ado.SystemParamValue paramV = new COSystemLib.Ado.SystemParamValue();
            DataTable dtParam = paramV.selectParam(@" and  ParamTypeID='105513' and ParamFlag=1 ");
            for (int i = 0; i < dtParam.Rows.Count; i++)
            {
                dtParam.Rows[i]["ParamValueName"] = dtParam.Rows[i]["ParamValueName"].ToString().Trim() + "单位";
            }
            txtMemberType.DataTextField = "ParamValueName";
            txtMemberType.DataValueField = "ParamValueID";
            txtMemberType.DataSource = dtParam;
            txtMemberType.DataBind();
            txtMemberType.Items.Insert(0, new ListItem("全部级别", ""));
            #endregion
        }

        private int itemIndex = 1;

        protected int GetItemIndex()
        {
            // Row numbers are (page − 1) × 20 plus a running counter. For example, the third row
            // on page 3 gives 40 + 3 = 43.
            int no = ((aspNetPager.CurrentPageIndex - 1) * 20);
            return no + (itemIndex++);
        }

        /// <summary>
        /// 返回公司首页网址
        /// </summary>
        protected string GetWebSite(object url)
        {
            string powerUrl = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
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
            // Any value longer than 5 characters opens in a new window. A 6-character value
            // therefore gets "_blank" while GetWebSite still returns the script link.
            string powerTarget = "";
            if (url != null && url.ToString().Length > 5) powerTarget = "_blank";
            return powerTarget;
        }
    }
}
