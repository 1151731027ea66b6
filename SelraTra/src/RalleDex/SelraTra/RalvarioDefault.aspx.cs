/*
 * Home page that hands the base page's MemberServices to the left menu and service box controls,
 * then binds news of kind 2010 to the message repeater, ordered by TopPoint, OrderID and newest
 * PublicDate.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RalleDex.Bll;
using COSystemLib.Ado;
using System.Data;
using COSystemLib.Base;
using LitJson;

namespace RalleDex.SelraTra
{
    public partial class RalvarioDefault : global::SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            ServiceBox1.MemberServices = MemberServices;

            int recordCount = 0;

            DataTable dt = new Web_NewsInfo().GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out recordCount);
            this.rptMessage.DataSource = dt;
            this.rptMessage.DataBind();
        }
    }
}
