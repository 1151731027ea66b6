/*
 * Lists news items for the class given by the NewsClassID request value, using AspNetPager for
 * paging. On the first request BindClass reads the class through GetNavByID. A class with an outer
 * link longer than six characters redirects. Otherwise it sets the heading, the page title, the
 * parent name label and NewsClassID_IMG, and binds the second table as the navigation list.
 * BindNews then fetches the current page of items in the class, and the pager event rebinds only
 * those items.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using RalleDex.Bll;



namespace RalleDex.SelraTra.Facilitie
{
    public partial class FacNewsList : System.Web.UI.Page
    {
        protected Label txtTitel;
        protected Label lblNewsClassName;
        protected Repeater rptNavList;
        protected Label Label1;
        protected RalleDex.control.FacSearch ucNavSearch;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();

        long NewsClassID = 0;
        /// <summary>
        /// Holds the top-level class ID after BindClass runs, and the default 40 otherwise. The
        /// markup can read it.
        /// </summary>
        protected long NewsClassID_IMG = 40;
        protected void Page_Load(object sender, EventArgs e)
        {

            // Read on every request, postbacks included, so AspNetPager_PageChanged still has the
            // class ID when it calls BindNews.
            NewsClassID = COSystemLib.Base.PublicFuction.CNullToInt64(Request["NewsClassID"]);

            if (!IsPostBack)
            {
                // A class ID of zero or less binds nothing.
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    BindNews();
                }
            }
        }

        private void BindClass(long classID)
        {
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["NewsClassOutLink"].ToString().Length > 6)
                {
                    Response.Redirect(dt.Rows[0]["NewsClassOutLink"].ToString().Trim());
                }
                else
                {

                    if (PublicFuction.CNullToInt(dt.Rows[0]["NewsClassParentID"]) == 0)
                    {
                        txtTitel.Text ="－"+dt.Rows[0]["NewsClassName"];
                        NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassID"]); 
                        
                    }
                    else
                    {
                        txtTitel.Text = "－ " + dt.Rows[0]["NewsClassParentName"] + " - " + dt.Rows[0]["NewsClassName"];
                        // A child class uses its parent ID for the image and shows the parent name
                        // in lblNewsClassName. A top-level class leaves that label unchanged.
                        NewsClassID_IMG = PublicFuction.CNullToInt64(dt.Rows[0]["NewsClassParentID"]);
                        this.lblNewsClassName.Text = dt.Rows[0]["NewsClassParentName"].ToString();
                    }
                    this.Title = this.Title + "   " + txtTitel.Text;
                }
            }
            // The second table is the navigation list, and it is bound even when the class row is
            // missing.
            DataTable dtNav = ds.Tables[1];
            this.rptNavList.DataSource = dtNav;
            this.rptNavList.DataBind();
        }

        private void BindNews()
        {
            int dataCnt = 0;
            string strWhere = " and A.KindId=" + this.NewsClassID ;

            // The pager's index starts at 1 and GetByQuery's index starts at 0, hence the minus
            // one. Items are sorted by newest PublicDate first, then by TopPoint and OrderID
            // ascending, with nulls counted as 0.
            DataTable dt = bllNews.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out dataCnt);

            this.rptNewsList.DataSource = dt;
            this.rptNewsList.DataBind();
            // dataCnt is the total reported by GetByQuery. It sets the pager's page count, and the
            // pager is hidden when the total is zero.
            this.aspNetPager.RecordCount = dataCnt;
            this.aspNetPager.Visible = dataCnt > 0;
        }
        //翻页控件
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }
    }
}
