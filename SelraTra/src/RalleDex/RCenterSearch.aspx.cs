/*
 * Shows site-search results. It reads KeyWord and Site from the request and builds a filter
 * fragment for Web_NewsInfo.GetByQuery. One page of matches is bound to a repeater driven by
 * aspNetPager. The first load and every page change take the same BindNews path.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using RalleDex.Bll;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    public partial class RCenterSearch : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindNews();
                // The heading is set only on first load; page changes leave it as rendered.
                txtTitel.Text = "－站内搜索－搜索结果";
            }
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }

        private void BindNews()
        {
            // A missing parameter becomes an empty string, and an empty keyword binds nothing at
            // all.
            string keyWord = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFuction.CNullToStr(Request["KeyWord"]));
            string webSite = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFuction.CNullToStr(Request["Site"]));
            if (!string.IsNullOrEmpty(keyWord))
            {
                ucNavSearch.KeyWord = keyWord.Trim();
                int itemCount = 0;
                Web_NewsInfo bllNews = new Web_NewsInfo();
                // Single quotes are doubled so the keyword stays inside the SQL string literal.
                string query = " and A.Title like '%" + keyWord.Replace("'", "''") + "%' ";
                // Site narrows the kinds only when it is a comma-separated digit list such as
                // "12,34"; "0" or any other shape means no kind filter.
                if (webSite != "0" && webSite != null && Regex.IsMatch(webSite, @"^\d+(,\d+)*$"))
                    query += " and A.KindID in (" + webSite + ") ";
                // The pager's index is 1-based, so subtracting 1 gives the zero-based page.
                // itemCount returns the total match count.
                DataTable dt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, query, "A.TopPoint, A.OrderID, A.PublicDate desc", out itemCount);
                rptNewsList.DataSource = dt;
                rptNewsList.DataBind();
                aspNetPager.RecordCount = itemCount;
                // The pager is hidden when nothing matches.
                aspNetPager.Visible = itemCount > 0;
            }
        }

    }
}
