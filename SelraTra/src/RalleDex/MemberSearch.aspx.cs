/*
 * Serves a member search page and a side banner taken from a content table. On the first request
 * Page_Load binds the member list and then picks the banner image and link from the second row of
 * kind 7085 resources. BindMembers is shared with the pager event. It always rebuilds the
 * member-type and province dropdowns through BindControl before restoring their selected values
 * from the query string. It then combines keyword, member type, province, city and register type
 * into a SQL fragment for CompanyMember.GetListByQuery. GetItemIndex gives a running row number
 * across pages, and it relies on itemIndex being reset at the start of each bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace RalleDex
{
    public class MemberSearch : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlImage imgNewsClass;
        protected RalleDex.control.navSearch ucNavSearch;
        protected Label lblNewsClassName;
        protected RalleDex.control.hotNews hotNews1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMemeberName;
        protected System.Web.UI.HtmlControls.HtmlSelect txtMemberType;
        protected System.Web.UI.HtmlControls.HtmlSelect selProvince;
        protected System.Web.UI.HtmlControls.HtmlSelect selCity;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        protected DataTable proTable = null;

        protected int IsShow1 = 1;

        protected string StrUrl1 = "";
        protected string StrHref1 = "";

        protected string sss = "";
        protected string ssss = "";

        /// <summary>
        /// Per-row counter for GetItemIndex, starting at 1 on each page and reset in BindMembers.
        /// </summary>
        private int itemIndex = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.BindMembers();
                DataTable dt = getNewsByTypeID(7085, 99);
                // The banner uses the row at index 1, so fewer than three rows hides it through
                // IsShow1 = 0.
                if (dt.Rows.Count > 2)
                {
                    StrUrl1 = GetImageUrl(dt.Rows[1]["NewsImgUrl"], dt.Rows[1]["ImgFileID"]);

                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        // Forces exactly one leading slash, so "img/a.jpg" and "//img/a.jpg" both
                        // become "/img/a.jpg".
                        StrUrl1 = "/" + StrUrl1.TrimStart(new char[] { '/' });
                        int isHasLink = PublicFuction.CNullToInt(dt.Rows[1]["IsUseURL"]);
                        string link = PublicFuction.CNullToStr(dt.Rows[1]["NewsOutLink"]);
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
                else
                {
                    IsShow1 = 0;
                }
            }
        }

        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();

            // typeID and number are ints, so only digits reach the SQL. Rows match when their own
            // kind or their parent kind equals typeID. They are kept while their start date is
            // within LimitDay days, or always when LimitDay is 0. The newest rows come first
            // within the same TopPoint and OrderID.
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
        /// Prefers the URL of the stored file record when imgFileID converts to a positive id and
        /// QueryFile returns a row. Otherwise it falls back to imgUrl if that is longer than 5
        /// characters, and otherwise it returns an empty string. For example, imgFileID 0 and
        /// imgUrl "a.jpg" (5 characters) give "".
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImgUrl = "";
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
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImgUrl = imgUrl.ToString();
                }
            }
            return strImgUrl;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindMembers();
        }

        private void BindMembers()
        {
            // BindControl rebinds the dropdowns, which replaces their items, so it must run before
            // the selected values are assigned below.
            this.BindControl();
            this.itemIndex = 1;

            string keyWord = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["KeyWord"]));
            keyWord = keyWord == null ? "" : keyWord;
            this.txtMemeberName.Value = keyWord.Trim();
            string memberType = PublicFuction.CNullToStr(this.Request["MemberType"]);
            string registerType = PublicFuction.CNullToStr(this.Request["RegisterType"]);
            string zwhName = PublicFuction.CNullToStr(this.Request["zwhName"]);
            string prov = PublicFuction.CNullToStr(this.Request["CompanyProvince"]);
            string city = PublicFuction.CNullToStr(this.Request["CompanyCity"]);

            this.txtMemberType.Value = memberType;

            this.selProvince.Value = prov;

            int totalCount = 0;
            string query = " and b.status=6 ";
            if (!string.IsNullOrEmpty(keyWord))
                query += " and A.CompanyName like '%" + keyWord.Replace("'", "''") + "%' ";
            string[] professionMemberTypes = { "白蚁防治专业委员会", "房屋安全鉴定委员会", "物业维修资金研究专业委员会" };
            // The three committee names are matched against ZwhName instead of MemberType. Because
            // Contains requires an exact match, only these literal values are spliced unescaped
            // here.
            if (professionMemberTypes.Contains(memberType))
                query += " and A.ZwhName = '" + memberType + "'";
            else if (!string.IsNullOrEmpty(memberType))
                query += " and b.MemberType = '" + memberType.Replace("'", "''") + "'";
            if (!string.IsNullOrEmpty(prov))
                query += " and a.CompanyProvince = '" + prov.Replace("'", "''") + "'";
            if (!string.IsNullOrEmpty(city))
                query += " and a.CompanyCity = '" + city.Replace("'", "''") + "'";
            // The first three named types filter by equality. The company type excludes those
            // three, so it matches every other register type. The "all" value and any unknown
            // value add no filter.
            switch (registerType)
            {
                case "全部会员类型":
                    break;
                case "物业管理供应商":
                case "地方物业管理协会":
                case "专委会会员单位":
                    query += " and A.RegisterType='" + registerType + "'";
                    break;
                case "物业企业":
                    query += " and A.RegisterType not in ('物业管理供应商','地方物业管理协会','专委会会员单位')";
                    break;
                default:
                    break;
            }
            CompanyMember cmBll = new CompanyMember();
            // Results are ordered newest membership first. The pager's one-based index is
            // converted to zero-based, and the total count comes back through out.
            List<CompanyMemberEntity> data = cmBll.GetListByQuery(this.aspNetPager.PageSize, this.aspNetPager.CurrentPageIndex - 1, query, " B.MemberDate desc", out totalCount);
            this.rptNewsList.DataSource = data;
            this.rptNewsList.DataBind();

            this.aspNetPager.RecordCount = totalCount;
            this.aspNetPager.Visible = totalCount > 0;
        }

        private void BindControl()
        {
            COSystemLib.Ado.SystemParamValue paramBll = new COSystemLib.Ado.SystemParamValue();
            // Each member-type name from parameter type 105514 gets a suffix appended in memory
            // before binding. The stored rows are not updated.
            DataTable memData = paramBll.selectParam(" and  ParamTypeID='105514' and ParamFlag=1 ");
            for (int i = 0; i < memData.Rows.Count; i++)
            {
                memData.Rows[i]["ParamValueName"] = memData.Rows[i]["ParamValueName"].ToString().Trim() + "单位";
            }
            this.txtMemberType.DataTextField = "ParamValueName";
            this.txtMemberType.DataValueField = "ParamValueID";
            this.txtMemberType.DataSource = memData;
            this.txtMemberType.DataBind();
            // The "all" item with an empty value sits at index 0, which shifts the data rows by
            // one. The committee items are inserted after them: with 4 rows they land at indices
            // 5, 6 and 7.
            this.txtMemberType.Items.Insert(0, new ListItem("全部级别", ""));
            this.txtMemberType.Items.Insert(memData.Rows.Count + 1, new ListItem("白蚁防治专业委员会", "白蚁防治专业委员会"));
            this.txtMemberType.Items.Insert(memData.Rows.Count + 2, new ListItem("房屋安全鉴定委员会", "房屋安全鉴定委员会"));
            this.txtMemberType.Items.Insert(memData.Rows.Count + 3, new ListItem("物业维修资金研究专业委员会", "物业维修资金研究专业委员会"));

            // 初始化省份信息
            proTable = cmBll.GetProvinces();
            this.selProvince.DataTextField = "Province";
            this.selProvince.DataValueField = "Province";
            this.selProvince.DataSource = proTable;
            this.selProvince.DataBind();
            // The placeholder's empty value means that no province filter is added when it stays
            // selected.
            this.selProvince.Items.Insert(0, new ListItem("选择省份", ""));
        }

        protected int GetItemIndex()
        {
            // Uses a fixed 20 rows per page for the offset. On page 3 the first call returns 40 +
            // 1 = 41. Each call advances the counter, so it should be called once per row.
            int index = (this.aspNetPager.CurrentPageIndex - 1) * 20;
            return index + this.itemIndex++;
        }

        protected string GetWebSite(object url)
        {
            string site = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    site = "http://" + url.ToString().Trim();
                else
                    site = url.ToString();
            }
            return site;
        }

        protected string GetWebTarget(object url)
        {
            string target = "";
            // Values longer than 5 characters open in a new window.
            if (url != null && url.ToString().Length > 5)
                target = "_blank";
            return target;
        }
    }
}
