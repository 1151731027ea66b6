/*
 * Lists the current member's material orders and answers a lightweight status query on the same
 * URL. Both left menus get the member services from BasePage on every load. On the first request,
 * method=getstatus writes a bare status value and ends the response. Any other method binds the
 * order repeater. GetCZString and GetPayStatusName build per-row HTML for that repeater.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;

namespace SelraTra.Material
{
    public partial class Default : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // This is assigned before the IsPostBack check, so the menus receive the member
            // services on postbacks as well.
            LeftMenu1.MemberServices = base.MemberServices;
            NorsalixLeftMenu1.MemberServices = base.MemberServices;
            if (!IsPostBack)
            {
                string Method = PublicFuction.CNullToStr(Request["method"]);
                switch (Method) { 
                    case "getstatus":
                        // Request["id"] searches query string, form, cookies and server variables
                        // in turn, not only the URL.
                        GetStatus(Request["id"]);
                        break;
                    default:
                        this.Bind();
                        break;
                }
            }
        }


        private void Bind()
        {
            MaterialOrder order = new MaterialOrder();
            int recordCount = 0;
            // Rows are limited to orders whose B.MemberID equals this user's WEBUserID, newest
            // CreateDate first. recordCount is returned but not used.
            DataTable dt = order.GetOrderBookByQuery(99, 0, " and B.MemberID in(" + WEBUserID + ")", " B.CreateDate desc", out recordCount);
            rptOrderBook.DataSource = dt;
            rptOrderBook.DataBind();

        }

        /// <summary>
        /// The view link is always produced. The pay link is added only when pay status is "2" and
        /// transport way is "3", compared as strings after ToString, so both arguments must be
        /// non-null.
        /// </summary>
        public string GetCZString(Object OID, Object OMID, Object OPayStatus, Object OTransWay)
        {
            string Op = "<a href=\"#\" onclick=\"open_window('" + OID + "','" + OMID + "');return false;\">查看</a>";
            if (OPayStatus.ToString() == "2" && OTransWay.ToString()=="3")
            {
                // The anchor id "zf" plus the order id gives each pay link a distinct id per row.
                Op += "&nbsp;<a id=\"zf" + OID + "\" href=\"#\" onclick=\"ZFwindow('" + OID + "','" + OMID + "');return false;\">支付</a>";
            }
            return Op;
        }
        /// <summary>
        /// Maps pay status 1, 2 and 3 to their own labels. Anything else, including values that
        /// fail conversion, falls to the final label. Each label is wrapped in a span with id "sp"
        /// plus the order id.
        /// </summary>
        public string GetPayStatusName(Object OID, Object OPayStatus)
        {
            int PayStatus = PublicFuction.CNullToInt(OPayStatus);
            if (PayStatus == 1)
            {
                return "<span id=\"sp" + OID + "\">已完成<span>";
            }else if (PayStatus == 2)
            {
                return "<span id=\"sp" + OID + "\">待缴费<span>";
            }else if (PayStatus == 3)
            {
                return "<span id=\"sp" + OID + "\">不通过<span>";
            }else
            {
                return "<span id=\"sp" + OID + "\">待审核<span>";
            }
        }

        /// <summary>
        /// Status stays "0" when no order row is found. Clearing the response first drops any page
        /// output already buffered, and Response.End stops the page so only the status text is
        /// sent.
        /// </summary>
        public void GetStatus(Object oid)
        {
            string Status = "0";
            MaterialOrder orders = new MaterialOrder();
            DataTable dt = orders.GetMaterialOrderBook(PublicFuction.CNullToStr(oid));
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                Status = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);
            }
            Response.Clear();
            Response.Write(Status);
            Response.End();
        }
    }
}
