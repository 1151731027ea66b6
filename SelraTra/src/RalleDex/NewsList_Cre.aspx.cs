/*
 * Lists the news of the class given by the NewsClassID query value, one page at a time through an
 * AspNetPager. BindNews runs on the first load and again from AspNetPager_PageChanged. Each time
 * it queries the current page and hands the total count to the pager.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wuqi.Webdiyer;
using System.Data;
using RalleDex.control;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace RalleDex
{
    public class NewsList_Cre : Page
    {
        protected hotNews hotNews1;
        protected Repeater rptNewsList;
        protected AspNetPager aspNetPager;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();
        private long NewsClassID = 0;
        protected long NewsClassID_IMG = 40;
        protected string strImg = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, because the page-change postback rebinds
            // using it.
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);

            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    this.BindNews();
                }
            }
        }


        private void BindNews()
        {
            int recordCount = 0;
            string sqlWhere = @" and (A.KindId=" + NewsClassID + " or b.Parent=" + NewsClassID + ")";
            // Class 5040 matches only its own kind and kind 501040, instead of the
            // kind-or-children filter.
            if (NewsClassID == 5040) sqlWhere = " and A.KindId in (" + NewsClassID + ",501040)";

            // The pager's page index starts at 1, so subtracting 1 gives a zero-based index: page
            // 3 passes 2.
            DataTable newsTable = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, sqlWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out recordCount);
            rptNewsList.DataSource = newsTable;
            rptNewsList.DataBind();
            // The pager works out its page count from the total, and it is hidden when nothing
            // matches.
            aspNetPager.RecordCount = recordCount;
            aspNetPager.Visible = recordCount > 0;

        }


        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindNews();
        }
        protected static string GetNewsID(string newsid)
        {
            // Remaps 5030 to 503010, and sends 4020 to MemberSearch.aspx and 4040 to ANotice.aspx.
            string newsLink = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") newsLink = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020") newsLink = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040") newsLink = "ANotice.aspx?NewsClassID=4040";
            return newsLink;
        }
    }
}
