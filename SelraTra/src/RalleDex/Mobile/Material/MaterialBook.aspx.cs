/*
 * A mobile page that shows one material item for subscription and, below it, the current session's
 * own orders for that item. On first load it reads the ID from the request. InitData then fills
 * the detail fields, and switches to the closed panel when the item is missing or past its
 * LimitDate. CurData builds an HTML table of the orders for the session's WXID into SubList.
 */
using System;
using System.Web;
using COSystemLib.Base;
using RegisterManager;
using System.Text.RegularExpressions;

namespace RalleDex.Mobile.Material
{
    public partial class MaterialBook : System.Web.UI.Page
    {
        /// <summary>
        /// Stays 0 unless the request carries a positive numeric ID.
        /// </summary>
        public int ResourceId = 0;
        RegisterManager.CompanyMember.MaterialOrder moBll = new RegisterManager.CompanyMember.MaterialOrder();
       
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt(Request["ID"]);
                string action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;

               
                // Both methods read ResourceId, so it must be set before they are called.
                InitData();
                CurData();
            }
        }

        protected void InitData()
        {
            System.Data.DataTable dt = moBll.GetMaterialByID(ResourceId.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];

                txtTitle.InnerText = PublicFuction.CNullToStr(dr["MaterialTitle"]);
                txtUnitPrice.InnerText = PublicFuction.CNullToStr(dr["UnitPrice"]);
                txtLimitDate.InnerText = PublicFuction.CNullToDateString(dr["LimitDate"]);
                
                txtMaterialName.InnerText    = PublicFuction.CNullToStr(dr["MaterialName"]);
                // PostType 0 shows the postage as charged per copy; any other value shows it as
                // charged per order.
                txtPostType.InnerText = PublicFuction.CNullToInt(dr["PostType"])==0?"每本计算":"每笔计算";
                string mailremark = PublicFuction.CNullToStr(dr["MailRemark"]);
                Regex reg = new Regex(@"[\n\r]+");
                // Each run of CR and LF characters becomes one <br>, so a blank line ("\r\n\r\n")
                // gives a single break.
                string newMailRemark = reg.Replace(PublicFuction.CNullToStr(dr["MailRemark"]), "<br>");
                txtMailRemark.InnerHtml             = newMailRemark;
                txtContent.InnerHtml        = PublicFuction.CNullToStr(dr["Remark"]);

                DateTime dtLimit = PublicFuction.CNullToDate(dr["LimitDate"]);
                // A past LimitDate hides the order form mdiv1 and shows mdiv2 with its existing
                // text.
                if(dtLimit< DateTime.Now)
                {
                    mdiv1.Visible = false;
                    mdiv2.Visible = true;
                }
            }
            else
            {
                // A missing item gets the same panel switch, with the text replaced by a not-found
                // message.
                mdiv1.Visible = false;
                mdiv2.Visible = true;
                mdiv2.InnerText = "该资料不存在";
            } 
        }

        protected void CurData()
        {
            System.Text.StringBuilder outHTML = new System.Text.StringBuilder();
            string id = PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
            // With no WXID in the session nothing is queried, and SubList is set to an empty
            // string.
            if (id != "")
            {
                // Single quotes in the session id are doubled before it is placed in the
                // condition.
                System.Data.DataTable dt = moBll.GetMaterialInfo(" and WeChatID='" + id.Replace("'", "''") + "' and A.MaterialOrderID=" + ResourceId);

                if (dt != null && dt.Rows.Count>0)
                {
                    outHTML.Append("<div class=\"ui-form\">");
                    outHTML.Append("    <span class=\"ui-flex-1 ui-padd18 font-Btitle2\">我已订阅明细</span>");
                    outHTML.Append("    <div class=\"ui-abox\">");
                    outHTML.Append("        <table class=\"ui-dtable\">");
                    outHTML.Append("           <thead><tr><td>资料名称</td><td>订阅数量</td><td>应缴金额</td><td>订单状态</td></tr></thead>");
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        int PayStatus = PublicFuction.CNullToInt(dr["PayStatus"]);
                        int SendStatus = PublicFuction.CNullToInt(dr["SendStatus"]);
                        // The amount due is PayPrice minus DiscountPrice with two decimals: 120
                        // and 20 give "100.00".
                        string PayPrice = ((PublicFuction.CNullToDec(dr["PayPrice"])) - (PublicFuction.CNullToDec(dr["DiscountPrice"]))).ToString("f2");

                        // A click on a row passes the encrypted order ID and the raw PayStatus to
                        // the client-side _page.jump.
                        outHTML.Append("      <tr onclick=\"_page.jump('" + COSystemLib.Base.PublicFuction.Encrypt(dr["ID"].ToString()) + "'," + dr["PayStatus"] + ");\"><td>" + dr["MaterialName"] + "</td><td>" + dr["BookNum"] + "</td><td>" + PayPrice + "</td><td>" + (GetPayStatusName(PayStatus)) + "</td></tr>");

                    }
                    outHTML.Append("        </table>");
                    outHTML.Append("    </div><br />");
                    outHTML.Append("</div>");
                    
                }
            }
            SubList.Text = outHTML.ToString();
        }

        /// <summary>
        /// 1, 2 and 3 map to completed, awaiting payment and rejected; every other value, 0
        /// included, reads as pending review.
        /// </summary>
        public string GetPayStatusName(int PayStatus)
        {
            string PayStatusName = "";
            switch (PayStatus)
            {
                case 1:
                    PayStatusName = "已完成";
                    break;
                case 2:
                    PayStatusName = "待缴费";
                    break;
                case 3:
                    PayStatusName = "不通过";
                    break;
                default:
                    PayStatusName = "待审核";
                    break;
            }
            return PayStatusName;
        }
    }

}
