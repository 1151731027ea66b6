/*
 * Home page for one registration type. It passes the inherited MemberServices value to the left
 * menu and the service box, then binds items of kind 2010 to rptMessage, ordered by TopPoint, then
 * OrderID, then newest PublicDate.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;
using RalleDex.Bll;
using COSystemLib.Base;
using System.Data;
using RegisterManagerLib;
namespace SelraTra
{
    public partial class TorvevioDefault : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            ServiceBox1.MemberServices = MemberServices;
            int RecordTotal = 0;
            DataTable dtNews = new Web_NewsInfo().GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out RecordTotal);
            rptMessage.DataSource = dtNews;
            rptMessage.DataBind();
        }
    }
}
