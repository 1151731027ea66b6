/*
 * Binds one page of Web_NewsInfo rows for the NewsClassID query value to a repeater and sizes an
 * AspNetPager from the total record count.
 */
using System;
using System.Web;
using COSystemLib.Base;
using System.Data;
using SelraTra.Common;

namespace RalleDex.SelraTra.News
{
    /// <summary>
    /// 推荐新闻列表
    /// </summary>
    public partial class SkillMatchList : BasePage
    {
        private Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();

        private long NewsClassID = 0;

        protected long NewsClassID_IMG = 40;
        protected string strImg = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);

            // BindNews runs on every request, postbacks included, and AspNetPager_PageChanged
            // binds again once the pager's index has changed.
            BindNews();
        }

        //绑定新闻信息
        private void BindNews()
        {
            int recordCount = 0;
            string where = " and A.KindId="+NewsClassID;
            // Kind 5040 also pulls in rows of kind 2050, so both appear in one list.
            if(NewsClassID==5040)
                where = " and A.KindId in (" + NewsClassID + ",2050)";

            // The pager's CurrentPageIndex is 1-based and GetByQuery expects 0-based, so page 1
            // queries index 0.
            DataTable dt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, where,
                " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out recordCount);

            rptNewsList.DataSource = dt;
            rptNewsList.DataBind();

            aspNetPager.RecordCount = recordCount;
            // The pager is hidden when the query returned no records.
            this.aspNetPager.Visible = recordCount > 0;
        }

        //分页事件
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }

    }
}
