/*
 * Header control that renders a two-level menu. BindClass fills rptMenuList from Tables[1] of
 * GetNavByID(990201). Then, for each bound row, outerRepeater_ItemDataBound queries GetNavByID
 * again with that row's KindID and binds Tables[2] to the row's rptNavChildrenList. RegType is
 * copied from BasePage, and a siteTop_hz child is included.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;
using COSystemLib.Base;
using RalleDex.Bll;

namespace RalleDex.control
{
    public partial class siteTop_HangZhou : System.Web.UI.UserControl
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();
        protected int RegType = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            RegType = new BasePage().RegType;
            // Skipping the bind on postbacks relies on the repeaters restoring their items from
            // view state.
            if (!IsPostBack)
            {
                BindClass(990201);
            }
        }
        private void BindClass(long classID)
        {
            System.Data.DataSet ds = bllNews.GetNavByID(classID);
            if (rptMenuList != null)
            {
                rptMenuList.DataSource = ds.Tables[1];
                rptMenuList.DataBind();
            }
        }
        protected void outerRepeater_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            // Only item and alternating item rows carry a DataRowView. Header, footer and
            // separator templates are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                System.Web.UI.WebControls.Repeater rpt_Child = e.Item.FindControl("rptNavChildrenList") as System.Web.UI.WebControls.Repeater;
                long classID = PublicFuction.CNullToInt64(((System.Data.DataRowView)e.Item.DataItem)["KindID"].ToString());
                // Each top-level row triggers one additional query.
                System.Data.DataSet ds = bllNews.GetNavByID(classID);
                // When the third table is empty, the child repeater is left unbound and renders
                // nothing.
                if (ds != null && ds.Tables[2].Rows.Count > 0)
                {
                    rpt_Child.DataSource = ds.Tables[2];
                    rpt_Child.DataBind();
                }
            }
        }
    }
}
