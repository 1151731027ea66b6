/*
 * Runs a member star-rating search page. On first load it loads the navigation repeater and title
 * suffix for a fixed class ID, then fills the year and level drop-downs. It then reads the filters
 * from the request, writes them back into the form fields and binds the matching certificates. The
 * filters come through the Request indexer, so either a query string or a posted form can supply
 * them. SetSelect has to run before BindCertificate, because BindCertificate sets each drop-down's
 * SelectedValue, and that value must then name one of the items SetSelect added.
 */
namespace RalleDex
{
    using COSystemLib.Base;
    using log4net;
    using RalleDex.Bll;
    using RegisterManager.Activity;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class SearchMemberLevelList : System.Web.UI.Page
    {
        protected Repeater rptNavList;
        protected HtmlInputText MemberName;
        protected HtmlInputText EvaluateBeginDate;
        protected HtmlInputText EvaluateEndDate;
        protected DropDownList MemberLevelType;
        protected DropDownList MemberLevel;
        protected HtmlGenericControl MemberLevelContent;
        protected Repeater rptCertsList;
        protected HtmlGenericControl MemberLevelContentNull;
        private Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        private long NewsClassID = 0L;
        protected string URL = "/img/MemberPic.png";
        protected string _CompanyInfo = string.Empty;
 
        protected void Page_Load(object sender, EventArgs e)
        {
            // Assigned on every request, ahead of the postback check, so the binding below sees
            // this value rather than the field's initial 0.
            NewsClassID = 99020604L;
            // On postback none of the three steps runs, so no query is repeated.
            if (!IsPostBack)
            {
                BindClass(NewsClassID);
                SetSelect();
                BindCertificate();
            }
        }

        /// <summary>
        /// Fills MemberLevelType from the star-rating title table, showing Title and using ID as
        /// the value, and fills MemberLevel with fixed entries. Every Insert goes to index 0, so
        /// the items end up in reverse insert order: the prompt first, then the last-inserted
        /// level, down to the first-inserted one at the bottom.
        /// </summary>
        private void SetSelect()
        {
            RegisterManager.Activity.WebResourceStarRating comp = new WebResourceStarRating("");
            DataTable dtMemberLevel = comp.GetStarRatingTitle();
            this.MemberLevelType.DataTextField = "Title";
            this.MemberLevelType.DataValueField = "ID";
            this.MemberLevelType.DataSource = dtMemberLevel;
            this.MemberLevelType.DataBind();
            // The prompt with an empty value is inserted after DataBind, because binding clears
            // existing items unless AppendDataBoundItems is set; an empty filter later selects it.
            this.MemberLevelType.Items.Insert(0, new ListItem("--请选择评定年度--", ""));
            this.MemberLevel.Items.Insert(0, new ListItem("三星级物业服务企业", "三星级物业服务企业"));
            this.MemberLevel.Items.Insert(0, new ListItem("四星级物业服务企业", "四星级物业服务企业"));
            this.MemberLevel.Items.Insert(0, new ListItem("五星级物业服务企业", "五星级物业服务企业"));
            this.MemberLevel.Items.Insert(0, new ListItem("--请选择行业等级--", ""));

        }

        /// <summary>
        /// 绑定栏目导航
        /// </summary>
        private void BindClass(long classID)
        {
            // GetNavByID must return at least two tables: the first only decides whether the title
            // gets its suffix, and the second feeds rptNavList, so a DataSet with one table makes
            // Tables[1] throw.
            DataSet ds = this.bllNews.GetNavByID(classID);
            DataTable DTNav = ds.Tables[0];
            if (DTNav.Rows.Count > 0)
            {//该页面为查询页面，故标题加上 “ 查询 ”
                this.Title += "   会员查询";
            }
            DataTable DTTitle = ds.Tables[1];
            this.rptNavList.DataSource = DTTitle;
            this.rptNavList.DataBind();
        }
 
        /// <summary>
        /// 得到站点地址
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string GetWebSite(object url)
        {
            string reUrl = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    reUrl = "http://" + url.ToString().Trim();
                else
                    reUrl = url.ToString();
            }
            return reUrl;
        }

        /// <summary>
        /// 得到文档链接指向目标类型
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string GetWebTarget(object url)
        {
            // Returns _blank for a value longer than 5 characters and an empty string otherwise.
            // This cutoff is lower than GetWebSite's minimum of 7, so a 6-character value gets
            // _blank alongside a javascript:void(0) href.
            string reStr = string.Empty;
            if (url != null && url.ToString().Length > 5)
                reStr = "_blank";
            return reStr;
        }

        #region 绑定证书列表
        /// <summary>
        /// 绑定证书列表
        /// </summary>
        private void BindCertificate()
        {
            // Each filter passes through PublicFuction.CNullToStr and then
            // PublicFunction.unescape, and is echoed into its input so the form shows the search
            // that produced the list.
            string MemberNames = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberName"]));    //会员名称
            this.MemberName.Value = MemberNames;
            string EvaluateBeginDates = PublicFunction.unescape(PublicFuction.CNullToStr(Request["EvaluateBeginDate"]));    //获得时间—开始
            this.EvaluateBeginDate.Value = EvaluateBeginDates;
            string EvaluateEndDates = PublicFunction.unescape(PublicFuction.CNullToStr(Request["EvaluateEndDate"]));    //获得时间—结束
            this.EvaluateEndDate.Value = EvaluateEndDates;
            string MemberLevelTypes = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberLevelType"]));    //评定年度
            // SelectedValue must match an existing item or the setter throws
            // ArgumentOutOfRangeException; an empty value matches the prompt item that SetSelect
            // inserted.
            this.MemberLevelType.SelectedValue = MemberLevelTypes;
            string MemberLevels = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberLevel"]));    //证书级别
            this.MemberLevel.SelectedValue = MemberLevels;
            RegisterManager.Activity.WebResourceStarRating comp = new WebResourceStarRating("");
            DataTable dtRe = comp.GetStarRating(MemberNames, EvaluateBeginDates, EvaluateEndDates, MemberLevelTypes, MemberLevels, 2);
            // With no rows the repeater stays unbound and MemberLevelContent is hidden instead.
            if (dtRe.Rows.Count > 0)
            {
                this.rptCertsList.DataSource = dtRe;
                this.rptCertsList.DataBind();
            }
            else
            {
                this.MemberLevelContent.Visible = false;
            }
        }
        #endregion
    }
}
