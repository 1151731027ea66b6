/*
 * Lists the news of the class given by NewsClassID, one pager page at a time. On the first request
 * BindClass either redirects to the class's outside link or sets the heading and image id, and it
 * always binds the navigation list; BindNews then loads the current page. Pager clicks call
 * BindNews again, which works because NewsClassID is reread from the request on every load,
 * postbacks included.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace RalleDex.SelraTra.RCenter
{
    public class RCenterNewsList : System.Web.UI.Page
    {
        protected Label txtTitel;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected Label Label1;
        protected RalleDex.control.rcenterSearch ucNavSearch;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;
        RalleDex.Bll.Web_NewsInfo bllNews = new RalleDex.Bll.Web_NewsInfo();
        private long NewsClassID = 0;
        /// <summary>
        /// Same default image id as the detail page; BindClass overwrites it when the class row
        /// exists.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        protected void Page_Load(object sender, EventArgs e)
        {
            NewsClassID = COSystemLib.Base.PublicFuction.CNullToInt64(Request["NewsClassID"]);
            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindNews();
                }

            }
        }

        private void BindClass(long classID)
        {
            DataSet dsNav = bllNews.GetNavByID(classID);
            DataTable dt = dsNav.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A link longer than six characters means the class points elsewhere, and the
                // visitor is redirected before any heading is set.
                if (dt.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(dt.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {
                    if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["NewsClassParentID"]) == 0)//父栏目
                    {
                        txtTitel.Text = "－" + dt.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]);
                    }
                    else
                    {
                        txtTitel.Text = "－ " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassParentID"]);
                        // Only child classes fill lblNewsClassName, using the parent's name; for a
                        // top-level class the label keeps its markup text.
                        lblNewsClassName.Text = dt.Rows[0]["NewsClassParentName"].ToString();
                    }
                    Title = Title + "   " + txtTitel.Text;
                }
            }
            // Runs whether or not the class row was found. The second table feeds the navigation
            // repeater after the single row with NewsClassID 501010, if present, is dropped.
            DataTable dt_Nav = dsNav.Tables[1];
            DataRow[] rws = dt_Nav.Select("NewsClassID=501010");
            if (rws.Length > 0)
                dt_Nav.Rows.Remove(rws[0]);
            rptNavList.DataSource = dt_Nav;
            rptNavList.DataBind();
        }
        private void BindNews()
        {
            int total = 0;
            string where = " and A.KindId=" + NewsClassID;
            // Class 501040 also lists items of kind 5040.
            if (NewsClassID == 501040)
                where = " and A.KindId in (" + NewsClassID + ",5040)";
            // Pager page indexes start at 1, so 1 is subtracted to get the zero-based index. Items
            // are ordered newest PublicDate first, then by TopPoint and OrderID ascending, with
            // nulls treated as 0.
            DataTable dt_News = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, where, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out total);
            rptNewsList.DataSource = dt_News;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = total;
            // The pager is hidden when the class has no items.
            aspNetPager.Visible = total > 0;
        }
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {

            BindNews();
        }
    }
}
