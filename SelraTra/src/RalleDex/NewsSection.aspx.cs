/*
 * Shows one news category's breadcrumb, side menu and paged article list, chosen by the
 * NewsClassID query value. Page_Load binds the category through BindClass and the list through
 * BindNews on first load only, while the pager handler rebinds just the list. NavName,
 * NewsClassName and NewsParentClassName are filled for the markup to print.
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

namespace RalleDex
{
    public partial class NewsSection : System.Web.UI.Page
    {
        #region 成员变量
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;
        protected string NavName = string.Empty;
        protected string NewsClassName = string.Empty;
        protected string NewsParentClassName = string.Empty;
        #endregion
        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Parsed on every request, so BindNews still filters by the same category when the
            // pager posts back.
            NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindNews();
                }
            }
        }
        #endregion
        #region 绑定数据
        private void BindClass(Int64 classID)
        {            
            DataSet ldt = bllNews.GetNavByID(classID);
            DataTable ltable = ldt.Tables[0];
            if (ltable.Rows.Count > 0)
            {
                // Outside links longer than six characters redirect instead of rendering; the
                // return also ends this method if execution continues.
                if (ltable.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(ltable.Rows[0]["NewsClassOutLink"].ToString().Trim());
                    return;
                }

                // Parent ID 0 marks a top-level category, giving a two-level trail "首页 > name"
                // instead of the three-level "首页 > parent > name".
                if (PublicFuction.CNullToInt(ltable.Rows[0]["NewsClassParentID"]) == 0)
                {
                    NavName="首页 > " + ltable.Rows[0]["NewsClassName"]; 
                }
                else
                {
                    NavName = "首页 > " + ltable.Rows[0]["NewsClassParentName"] + " > " + ltable.Rows[0]["NewsClassName"];
                }

                NewsClassName = ltable.Rows[0]["NewsClassName"].ToString();
                NewsParentClassName = ltable.Rows[0]["NewsClassParentName"].ToString();
                 
                Title += "   " + NavName;
            }

            // The side menu is bound even when no category row was found.
            DataTable Leftdt = ldt.Tables[1];
            //侧面菜单
            rptNavList.DataSource = Leftdt;
            rptNavList.DataBind();
        }

        /// <summary>
        /// 绑定新闻数据
        /// </summary>
        private void BindNews()
        {
            Int32 iCount = 0;
            // Matches the category and its direct child kinds, with no IDs excluded.
            string strWhere = " and (A.KindId=" + NewsClassID + " or b.Parent=" + NewsClassID + ")";
            DataTable ldt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out iCount);
            rptNewsList.DataSource = ldt;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = iCount;
            aspNetPager.Visible = iCount > 0;
        }

        /// <summary>
        /// AspNetPager控件的PageChanged事件
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            // Only the article list is rebound on a page change.
            BindNews();
        }
        #endregion
    }
}
