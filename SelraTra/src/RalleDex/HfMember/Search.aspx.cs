/*
 * Searches news titles for the KeyWord query value and binds one page of matches, with the pager
 * showing the total. The keyword is re-read from the request on every bind, so paging postbacks
 * repeat the same search.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RalleDex.Bll;
using Wuqi.Webdiyer;

namespace RalleDex.HfMember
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
            string KeyWord = PublicFunction.unescape(PublicFuction.CNullToStr(Request["KeyWord"]));
            // With no keyword nothing is queried and the list stays empty.
            if (!string.IsNullOrEmpty(KeyWord))
            {
                ucNavSearch.KeyWord = KeyWord.Trim();
                int RecordCount = 0;
                Web_NewsInfo bll = new Web_NewsInfo();
                // Single quotes are doubled inside the LIKE pattern, e.g. O'Neil becomes O''Neil;
                // the one-based pager index is reduced to zero-based.
                DataTable dt = bll.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, " and A.Title like '%" + KeyWord.Replace("'", "''") + "%' ", "A.TopPoint, A.OrderID, A.PublicDate desc", out RecordCount);
                rptNewsList.DataSource = dt;
                rptNewsList.DataBind();
                aspNetPager.RecordCount = RecordCount;

                if (RecordCount > 0)
                    aspNetPager.Visible = true;
                else
                    aspNetPager.Visible = false;
            }
        }
    }
}
