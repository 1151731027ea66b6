/*
 * Sets up the home page. It passes the current member's services to the left menu and both service
 * boxes, then binds a news query filtered on KindId 2010 to the message repeater.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;//Table,Row命名空间
using RalleDex.Bll;
using SelraTra.Common;

namespace SelraTra
{
    public partial class GyDefault : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = this.MemberServices;
            ServiceBox1.MemberServices = this.MemberServices;
            ServiceBox2.MemberServices = this.MemberServices;
            //--最新通知信息
            int V_nCount = 0;
            // Pinned and ordered items sort first by TopPoint, then by OrderID, and the newest
            // PublicDate comes first within them.
            DataTable tbList = new Web_NewsInfo().GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out V_nCount);
            rptMessage.DataSource = tbList;
            rptMessage.DataBind();
        }
    }
}
