/*
 * Builds the member home page. Page_Load hands the inherited MemberServices value to the left menu
 * and the service box. It then binds the rptMessage repeater to the news rows from
 * Web_NewsInfo.GetByQuery, filtered to KindId 2010 and sorted by TopPoint, OrderID and newest
 * PublicDate.
 */
using RalleDex.Bll;
using RalleDex.SelraTra.UserControl;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;
using SelraTra.UserControl;

namespace SelraTra
{
    public partial class BelriraDefault : BasePage
    {
        protected LeftMenu LeftMenu1;
        protected Repeater rptMessage;
        protected MemberNotice MemberNotice1;
        protected ActivityList ActivityList;
        protected MeetingList MeetingList;
        protected MyMaterialList MyMaterial1;
        protected ServiceBox ServiceBox1;   
		
        public BelriraDefault() { }
        protected void Page_Load(object sender, EventArgs e)
        {           
            LeftMenu1.MemberServices = MemberServices;
            ServiceBox1.MemberServices = MemberServices;

            int rCount = 0;
            DataTable dtMessage = (new Web_NewsInfo()).GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out rCount);
            rptMessage.DataSource = dtMessage;
            rptMessage.DataBind();
        }
    }
}
