/*
 * Shows one step of a content sequence held in CRM_InvestOtherContent for the query-string
 * InvestType. Rows are read in ascending OrderID. With no OrderID the page shows a
 * negative-ordered intro row, and with an OrderID it shows the matching row. OrderID=0, or a
 * missing intro, sends the user to InvestCustomer.aspx. The last step swaps the Next button for
 * the Success button.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.Invest;

namespace RalleDex.SelraTra.Invest
{
    public partial class InvestList : System.Web.UI.Page
    {
        public string Content = "";
        public string InvestType = "";
        public int NextOrderID = 0;
        public int Sum = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            InvestType = PublicFuction.CNullToStr(Request.QueryString["InvestType"]);
            string OrderID = PublicFuction.CNullToStr(Request.QueryString["OrderID"]);
            // Ascending order matters: row 0 holds the lowest OrderID and the last row the
            // highest, and the branches below rely on both ends.
            string sql = "select * from CRM_InvestOtherContent where InvestType=" + PublicFuction.CNullToInt(InvestType) + " order by OrderID asc";
            DataTable dt = new DataTable();
            ReturnCode r = COSystemLib.DataSource.Query(sql, null, dt);
            if (OrderID == "")
            {
                if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0]["OrderID"]) < 0)
                {
                    Content = PublicFuction.CNullToStr(dt.Rows[0]["Content"]);
                    // Example: rows with OrderID -1, 1, 2, 3 give Content from row -1, NextOrderID
                    // 0 and Sum 3, so the final check leaves Next visible.
                    NextOrderID = PublicFuction.CNullToInt(dt.Rows[0]["OrderID"]) + 1;
                    Sum = PublicFuction.CNullToInt(dt.Rows[dt.Rows.Count - 1]["OrderID"]);
                }
                else
                {
                    // NextOrderID is still 0 at this point, so this redirect always carries
                    // OrderID=0.
                    Response.Redirect("InvestCustomer.aspx?InvestType=" + InvestType + "&OrderID=" + NextOrderID);
                }
            }
            else
            {
                if (OrderID == "0")
                {
                    Response.Redirect("InvestCustomer.aspx?InvestType=" + InvestType + "&OrderID=" + NextOrderID);
                }
                else if (dt != null && dt.Rows.Count > 0)
                {
                    Sum = PublicFuction.CNullToInt(dt.Rows[dt.Rows.Count - 1]["OrderID"]);
                    // If no row matches, Content stays empty and NextOrderID stays 0, so the
                    // button check below changes nothing.
                    DataRow[] ds = dt.Select(" OrderID=" + OrderID);
                    if (ds.Length > 0)
                    {
                        Content = PublicFuction.CNullToStr(ds[0]["Content"]);
                        NextOrderID = PublicFuction.CNullToInt(ds[0]["OrderID"]) + 1;
                    }
                }
                else
                {
                    Content = "<div class=\"error\">参数错误！</div>";
                }
            }
            // With Sum 3, OrderID=2 gives NextOrderID 3 and shows Success. The != 0 test keeps
            // Next on an intro row numbered -1.
            if (NextOrderID >= Sum && NextOrderID != 0)
            {
                btnNext.Visible = false;
                btnSuccess.Visible = true;
            }
        }
    }
}
