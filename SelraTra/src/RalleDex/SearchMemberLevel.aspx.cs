/*
 * Looks up member ratings. It binds navigation for a fixed class ID, then reads five query-string
 * filters. With none set it hides both result panels. Otherwise it passes them to GetStarRating,
 * binds the rows, and shows the first row's photo and CompanyInfo.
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
using COSystemLib.Ado;

namespace RalleDex
{
    public partial class SearchMemberLevel : System.Web.UI.Page
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;

        /// <summary>
        /// Default photo, kept when the first row has no URL.
        /// </summary>
        protected string URL = "/img/MemberPic.png";
        protected string _CompanyInfo = string.Empty;
        /// <summary>
        /// 
        /// 会员等级查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            NewsClassID = 99020604;

            if (!IsPostBack)
            {
                BindClass(NewsClassID);
                BindCertificate();
            }
        }


        private void BindClass(Int64 classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable titelTable = ds.Tables[0];
            if (titelTable.Rows.Count > 0)
            {
                Title += "   会员查询";
            }
            DataTable newsClassList = ds.Tables[1];
            rptNavList.DataSource = newsClassList;
            rptNavList.DataBind();
        }

        protected string GetWebSite(object url)  //external
        {
            string webLink = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    webLink = "http://" + url.ToString().Trim();
                else
                    webLink = url.ToString();
            }
            return webLink;
        }

        protected string GetWebTarget(object url)
        {
            string webTarget = "";
            if (url != null && url.ToString().Length > 5)
                webTarget = "_blank";

            return webTarget;
        }

        /// <summary>
        /// 绑定査询数据
        /// </summary>
        private void BindCertificate()
        {
            // 获取GET值
            
            string MemberName = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberName"]));
            // Filters are only unescaped; the date strings go to GetStarRating as given, without
            // parsing here.
            string EvaluateBeginDate = PublicFunction.unescape(PublicFuction.CNullToStr(Request["EvaluateBeginDate"]));
            string EvaluateEndDate = PublicFunction.unescape(PublicFuction.CNullToStr(Request["EvaluateEndDate"]));
            string MemberLevelType = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberLevelType"]));
            string MemberLevel = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberLevel"]));

            // Any single filter is enough to run the search.
            int keyNum = (string.IsNullOrEmpty(MemberName) ? 0 : 1) +
                (string.IsNullOrEmpty(EvaluateBeginDate) ? 0 : 1) +
                (string.IsNullOrEmpty(EvaluateEndDate) ? 0 : 1) +
                (string.IsNullOrEmpty(MemberLevelType) ? 0 : 1) +
                (string.IsNullOrEmpty(MemberLevel) ? 0 : 1);
            if (keyNum == 0)
            {
                this.MemberLevelContent.Visible = false;
                this.MemberLevelContentNull.Visible = false;
            }
            else
            {
                // All five filters pass as strings, followed by the fixed last argument 1.
                DataTable dt = new RegisterManager.Activity.WebResourceStarRating("").GetStarRating(MemberName, EvaluateBeginDate, EvaluateEndDate, MemberLevelType, MemberLevel, 1);
                if (dt.Rows.Count > 0)
                {
                    // Replaces the default photo only when the first row has a URL.
                    if (!string.IsNullOrEmpty(dt.Rows[0]["URL"].ToString()))
                    {
                        URL = dt.Rows[0]["URL"].ToString();
                    }
                    _CompanyInfo = dt.Rows[0]["CompanyInfo"].ToString();
                    rptCertsList.DataSource = dt;
                    rptCertsList.DataBind();
                }
                else
                {
                    // No rows: the results panel is hidden and the empty-result panel stays.
                    this.MemberLevelContent.Visible = false;

                }
            }
        }
    }
}
