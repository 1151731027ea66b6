/*
 * Shows title-search results. It reads KeyWord from the request and checks it with two
 * PublicFunction tests. It then binds one page of matching Web_NewsInfo rows through aspNetPager
 * on first load and on each page change.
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
    public partial class Search : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindNews();
            }
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }

        private void BindNews()
        {
            string keyWord = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFuction.CNullToStr(Request["KeyWord"]));
            if (!string.IsNullOrEmpty(keyWord))
            {
                // Both tests must pass: IsSqlParam must be true and IsNotXsslParam must be true.
                // Otherwise an alert script that sends the browser to Default.aspx is written and
                // the response is ended.
                bool isSqlParam = PublicFunction.IsSqlParam(keyWord);
                bool isNotXsslParam = PublicFunction.IsNotXsslParam(keyWord);
                if (!isSqlParam || !isNotXsslParam)
                {
                    HttpContext.Current.Response.Write("<script type=\"text/javascript\" >alert('传入的参数存在非法字符！');window.onload=function(e){window.location='Default.aspx';};</script>");
                    // Response.End stops the request so no page output follows the script.
                    HttpContext.Current.Response.End();
                    return;
                }

                
                ucNavSearch.KeyWord = keyWord.Trim();
                int itemCount = 0;
                Web_NewsInfo bllNews = new Web_NewsInfo();
                // Quotes in the keyword are doubled before it is placed in the LIKE pattern. The
                // pager index is converted to zero-based, and results sort by TopPoint, OrderID,
                // then newest.
                DataTable dt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, " and A.Title like '%" + keyWord.Replace("'", "''") + "%' ", "A.TopPoint, A.OrderID, A.PublicDate desc", out itemCount);
                rptNewsList.DataSource = dt;
                rptNewsList.DataBind();
                aspNetPager.RecordCount = itemCount;
                aspNetPager.Visible = itemCount > 0;
            }
        }
    }
}
