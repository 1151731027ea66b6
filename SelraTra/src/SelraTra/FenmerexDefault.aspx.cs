/*
 * Home page variant whose load passes MemberServices to the left menu and its service box, then
 * binds news of KindId 2010 to the message repeater.
 */
namespace SelraTra
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using SelraTra.Common;
    using RalleDex.SelraTra.UserControl;

    public class FenmerexDefault : BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected System.Web.UI.WebControls.Repeater rptMessage;
        protected SelraTra.UserControl.MemberNotice MemberNotice1;
        protected RalleDex.SelraTra.UserControl.ActivityList ActivityList;
        protected RalleDex.SelraTra.UserControl.MeetingList MeetingList;
        protected SelraTra.UserControl.MyMaterialList MyMaterial1;
        protected SelraTra.UserControl.ServiceBox ServiceBox1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;  //主界面加入导航区
            ServiceBox1.MemberServices = MemberServices; //主界面加入导航区

            int ToalNum = 0;
            // This is the same query as the other home pages, ordered by TopPoint, then OrderID,
            // then newest PublicDate, and it is rebound on every request including postbacks.
            DataTable dtable = (new RalleDex.Bll.Web_NewsInfo()).GetByQuery(8, 0, " and A.KindId=2010", "a.TopPoint ,a.OrderID , a.PublicDate desc", out ToalNum);
            rptMessage.DataSource = dtable;
            rptMessage.DataBind();
        }
    }
}
