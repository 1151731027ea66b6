/*
 * Binds the link list of kind 7030 into rptLinks on the first request only, so postbacks do not
 * run the query again.
 */
namespace RalleDex
{
    using System;
    using System.Web;
    using System.Web.UI;
    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Data;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Binds only the kind-7030 link list, in the same order as Site_Cre.
    /// </summary>
    public class Site_Links_norsalix : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected ContentPlaceHolder Main;
        protected Repeater rptLinks;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindLinks();
            }
        }

 
        private void BindLinks()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            // Up to 999 rows, in ascending order: TopPoint, then OrderID, then oldest PublicDate
            // first. A null TopPoint or OrderID sorts as 0.
            DataTable dt = bllNewsInfo.GetByQuery(999, 0, " and A.KindID=7030 ", "ISNULL(A.TopPoint,0) asc, ISNULL(A.OrderID,0) asc, A.PublicDate asc", out Number);
            this.rptLinks.DataSource = dt;
            this.rptLinks.DataBind();
      }
    }
}
