/*
 * On first load, fills rptNewsHot with the 15 newest resources from five fixed kind IDs, fetched
 * through Web_NewsInfo.GetByQuery.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.control
{
    public partial class hf_hotNews : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
            }
        }
        private void Bind()
        {
            RalleDex.Bll.Web_NewsInfo newsbll = new RalleDex.Bll.Web_NewsInfo();
            int totalCount = 0;
            // Page index 0 is passed, and totalCount is ignored. Ordering is newest PublicDate
            // first, then TopPoint, then OrderID.
            System.Data.DataTable dt = newsbll.GetByQuery(15, 0, " and a.KindID in(2010,2020,2040,2050,4010)"," A.PublicDate desc,ISNULL(A.TopPoint,0) asc,ISNULL(A.OrderID,0) asc", out totalCount);
            this.rptNewsHot.DataSource = dt;
            this.rptNewsHot.DataBind();
        }
    }
}
