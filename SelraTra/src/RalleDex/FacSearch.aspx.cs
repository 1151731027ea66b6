/*
 * Shows paged search results over resource titles. The keyword and the optional site list are read
 * from the request on every bind. So the first load and each pager click rerun the same query for
 * the pager's current page, and the result count drives the pager.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
namespace RalleDex
{
    public partial class FacSearch : System.Web.UI.Page
    {
        #region 页面初始化
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindNews();
                txtTitel.Text = "－站内搜索－搜索结果";
            }
        }
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }
        /// <summary>
        /// 绑定资讯
        /// </summary>
        private void BindNews()
        {
            string keyword = PublicFunction.unescape(PublicFuction.CNullToStr(Request["KeyWord"]));
            string Site = PublicFunction.unescape(PublicFuction.CNullToStr(Request["Site"]));
            // An empty keyword binds nothing.
            if (!string.IsNullOrEmpty(keyword))
            {
                bool isSql = PublicFunction.IsSqlParam(keyword);
                bool isXss = PublicFunction.IsNotXsslParam(keyword);
                // If either validation returns false, the page writes an alert that sends the
                // browser back to Default.aspx and ends the response.
                if (isSql == false || isXss == false)
                {
                    HttpContext.Current.Response.Write("<script type=\"text/javascript\" >alert('传入的参数存在非法字符！');window.onload=function(e){window.location='Default.aspx';};</script>");
                    HttpContext.Current.Response.End();
                }
                else
                {
                    ucNavSearch.KeyWord = keyword.Trim();
                    int tCont = 0;
                    RalleDex.Bll.Web_NewsInfo bll = new RalleDex.Bll.Web_NewsInfo();
                    // Single quotes are doubled inside the LIKE literal.
                    string strWhere = " and A.Title like '%" + keyword.Replace("'", "''") + "%' ";
                    if (Site != "0")
                    {
                        // Site "0" means all kinds. Otherwise only comma-separated entries made
                        // entirely of digits are kept, so "12, 3a,45" becomes "in (12,45)". An
                        // empty or fully invalid list adds no kind filter.
                        string siteIds = string.Join(",", Site.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0 && s.All(char.IsDigit)).ToArray());
                        if (siteIds.Length > 0) strWhere += " and A.KindID in (" + siteIds + ") ";
                    }
                    // The pager's page index is 1-based and the query's is 0-based. Results are
                    // ordered by TopPoint and OrderID (NULL as 0), then newest first.
                    DataTable dt = bll.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " ISNULL(a.TopPoint,0),ISNULL(a.OrderID,0), a.PublicDate desc ", out tCont);
                    rptNewsList.DataSource = dt;
                    rptNewsList.DataBind();
                    aspNetPager.RecordCount = tCont;
                    aspNetPager.Visible = (tCont > 0);
                }
            }
        }
        #endregion
    }
}
