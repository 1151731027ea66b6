/*
 * Lists the news of one class with paging. Page_Load reads NewsClassID on every request and, on
 * the first one, calls BindClass for the hot list, class navigation and class image, then BindNews
 * for the current page. The pager's PageChanged handler repeats both calls with the same id. A
 * class with an outside link redirects instead of listing.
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
using RegisterManager.CompanyMember;

namespace RalleDex
{
    public partial class NewsList_norsalix : System.Web.UI.Page
    {
        #region 成员变量
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;
        protected Int64 NewsClassID_IMG = 40;
        protected string strImg = "";
        #endregion
        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read outside the postback test because AspNetPager_PageChanged needs the id on
            // postbacks.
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
            Web_NewsInfo bllNews = new Web_NewsInfo();
            Int32 iCount = 0;
            // Hot list: the latest 15 items of kind 108000 or its child kinds.
            DataTable ldt = bllNews.GetByQuery(15, 0, " and (a. kindid ='108000' or  b.parent='108000')", " A.PublicDate desc,ISNULL(A.TopPoint,0) asc,ISNULL(A.OrderID,0) asc", out iCount);
            rptNewsHot.DataSource = ldt;
            rptNewsHot.DataBind();

            DataSet lds = bllNews.GetNavByID(classID);
            DataTable ltable = lds.Tables[0];
            if (ltable.Rows.Count > 0)
            {
                if (ltable.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(ltable.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {

                    // Top-level classes use their own id for the image, others their parent's id.
                    if (PublicFuction.CNullToInt(ltable.Rows[0]["NewsClassParentID"]) == 0)
                    {
                        NewsClassID_IMG = PublicFuction.CNullToInt64(ltable.Rows[0]["NewsClassID"]);
                    }
                    else
                    {
                        NewsClassID_IMG = PublicFuction.CNullToInt64(ltable.Rows[0]["NewsClassParentID"]);

                    }


                    if (NewsClassID_IMG == 30)
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                    else
                    {
                        strImg = "<img src='Image/class_" + NewsClassID_IMG + ".jpg' alt='' id='imgNewsClass'  />";
                    }
                }
            }

            DataTable ldt1 = lds.Tables[1];
            // Classes 7030 and 5010 are taken out of the sibling table; Select returns a separate
            // array, so removing its rows inside the loop is allowed.
            DataRow[] dr = ldt1.Select("NewsClassID=7030 or NewsClassID=5010");

            if (dr.Length > 0)
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    ldt1.Rows.Remove(dr[i]);
                }
            } 
        }

        /// <summary>
        /// 绑定新闻数据
        /// </summary>
        private void BindNews()
        {
            Int32 iCount = 0;
            string strWhere = " and A.KindId=" + NewsClassID;
            // Class 5040 also lists kind 501040.
            if (NewsClassID == 5040) strWhere = " and A.KindId in (" + NewsClassID + ",501040)";
            // The pager counts pages from 1 and the query counts from 0, so page 1 asks for index
            // 0.
            DataTable ldt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out iCount);
            rptNewsList.DataSource = ldt;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = iCount;
            // The pager is hidden when there is nothing to list.
            aspNetPager.Visible = iCount > 0;
        }

        /// <summary>
        /// AspNetPager控件的PageChanged事件
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindClass(NewsClassID);
            BindNews();
        }

        /// <summary>
        /// 获取新闻ID，包装成链接URL
        /// </summary>
        protected static string GetNewsID(string newsid)
        {
            string strurl = "NewsList.aspx?NewsClassID=" + newsid;
            if (newsid == "5030") strurl = "NewsList.aspx?NewsClassID=503010";
            else if (newsid == "4020")
                strurl = "MemberSearch.aspx?NewsClassID=4020";
            else if (newsid == "4040")
                strurl = "ANotice.aspx?NewsClassID=4040";
            return strurl;
        }
        #endregion
    }
}
