/*
 * On first load, fills rptNewsHot with the 15 newest resources from four fixed kind IDs, fetched
 * through Web_NewsInfo.GetByQuery.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.control
{
    public partial class FacNews : System.Web.UI.UserControl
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
            // Page index 0 is passed to the procedure, and the total count it returns is not used.
            // Rows are ordered by newest PublicDate first, then by TopPoint and OrderID.
            System.Data.DataTable dt = newsbll.GetByQuery(15, 0,  " and a.KindID in(9020,9030,9040,9050)", " A.PublicDate desc,ISNULL(A.TopPoint,0) asc,ISNULL(A.OrderID,0) asc", out totalCount);
            this.rptNewsHot.DataSource = dt;
            this.rptNewsHot.DataBind();
        }
    }
}
