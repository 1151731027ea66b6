/*
 * Shows one material listing and the current WeChat user's own orders for it, on a mobile page.
 * Page_Load runs only on the first request: it takes the listing ID from the query string and
 * checks the session for a WeChat openid. If there is none, it sends the visitor to the
 * authorization page and stops. Otherwise InitData fills the listing details and CurData renders
 * the order table. Both methods read the ResourceId field that Page_Load sets.
 */
using System;
using System.Data;
using System.Text;
using System.Web.Security;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;

namespace RalleDex.Mobile.Material
{
    public partial class MaterialPhoneBookNorsalix : System.Web.UI.Page
    {
        /// <summary>
        /// Stays 0 unless the ID query parameter converts to a positive number; InitData and
        /// CurData both filter by it.
        /// </summary>
        public int ResourceId = 0;
        private MaterialOrder moBll = new MaterialOrder();//订单
        private Member mbBll = new Member();//单位
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the whole load, so the details and the order list are filled only
            // once per visit.
            if (!this.Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt(Request["ID"]);
                string ActionType = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                //获取微信号（PhoneAppid授权登录后保存在session里）
                string wxopenid = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                // The escaped current URL goes in purl, so the authorization page can send the
                // user back here once WXID is in the session.
                if (wxopenid == null || wxopenid == "")
                {
                    //从微信公众号打开
                    string url = "" + System.Configuration.ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/PhoneAppid.aspx?purl=" + PublicFunction.escape(Request.Url.ToString());
                    //获取该公众号的授权登录的openid
                    Response.Redirect(url);
                    // Redirect normally ends the response; the return also keeps InitData and
                    // CurData from running without an openid.
                    return;
                }
                InitData();
                CurData();
            }
        }

        /// <summary>
        /// Only the first row returned for ResourceId is used. If no row comes back, the page shows
        /// the not-found text instead of the details.
        /// </summary>
        protected void InitData()
        {
            DataTable dt = moBll.GetMaterialByID(ResourceId.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                //专业信息
                {
                    txtTitle.InnerText = PublicFuction.CNullToStr(dr["MaterialTitle"]);
                    txtUnitPrice.InnerText = PublicFuction.CNullToStr(dr["UnitPrice"]);
                    txtLimitDate.InnerText = PublicFuction.CNullToDateString(dr["LimitDate"]);
                    txtMaterialName.InnerText = PublicFuction.CNullToStr(dr["MaterialName"]);
                    // PostType 0 shows the per-book label; any other value, including a null
                    // converted to 0 by CNullToInt only if it yields 0, shows the per-order label.
                    txtPostType.InnerText = PublicFuction.CNullToInt(dr["PostType"]) == 0 ? "每本计算" : "每笔计算";
                    string txt = PublicFuction.CNullToStr(dr["MailRemark"]);
                    // Each run of CR/LF characters becomes a single break, so "a\r\n\r\nb" is
                    // shown as "a<br>b".
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[\n\r]+");
                    string txt1 = r.Replace(PublicFuction.CNullToStr(dr["MailRemark"]), "<br>");
                    txtMailRemark.InnerHtml = txt1;
                    txtContent.InnerHtml = PublicFuction.CNullToStr(dr["Remark"]);
                    DateTime datLimit = PublicFuction.CNullToDate(dr["LimitDate"]);
                    // Once the limit date has passed, mdiv1 is hidden and mdiv2 is shown.
                    if (datLimit < DateTime.Now)
                    {
                        mdiv1.Visible = false;
                        mdiv2.Visible = true;
                    }
                }

            }
            else
            {
                mdiv1.Visible = false;
                mdiv2.Visible = true;
                mdiv2.InnerText = "该资料不存在";
            }

        }
        /// <summary>
        /// Reads WXID from the session again and lists only this user's orders for ResourceId. With
        /// no openid or no orders, SubList is set to an empty string.
        /// </summary>
        protected void CurData()
        {
            StringBuilder sbHtml = new StringBuilder();
            string wxopenid = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
            if (wxopenid != "")
            {
                //获取当前订阅用户
                DataTable dt = moBll.GetMaterialInfo(" and WeChatID='" + wxopenid.Replace("'", "''") + "' and A.MaterialOrderID=" + ResourceId);
                // Single quotes in the openid are doubled before it is placed in the filter
                // string.
                if (dt != null && dt.Rows.Count > 0)
                {
                    
                        sbHtml.Append("<div class=\"ui-form\">");
                        sbHtml.Append("    <span class=\"ui-flex-1 ui-padd18 font-Btitle2\">我已订阅明细</span>");
                        sbHtml.Append("    <div class=\"ui-abox\">");
                        sbHtml.Append("        <table class=\"ui-dtable\">");
                        sbHtml.Append("           <thead><tr><td>资料名称</td><td>订阅数量</td><td>应缴金额</td><td>订单状态</td></tr></thead>");
                        foreach (DataRow item in dt.Rows)
                        {
                            int PayStatus = PublicFuction.CNullToInt(item["PayStatus"]);
                            int SendStatus = PublicFuction.CNullToInt(item["SendStatus"]);
                            // The amount due is PayPrice minus DiscountPrice with two decimals,
                            // e.g. 100 - 15.5 gives "84.50".
                            string PayPrice = (PublicFuction.CNullToDec(item["PayPrice"]) - PublicFuction.CNullToDec(item["DiscountPrice"])).ToString("f2");
                            // Clicking a row passes the encrypted order ID and the raw PayStatus
                            // to the client-side _page.jump.
                            sbHtml.Append("      <tr onclick=\"_page.jump('" + PublicFuction.Encrypt(item["ID"].ToString()) + "'," + item["PayStatus"] + ");\"><td>" + item["MaterialName"] + "</td><td>" + item["BookNum"] + "</td><td>" + PayPrice + "</td><td>" + GetPayStatusName(PayStatus) + "</td></tr>");
                        }
                        sbHtml.Append("        </table>");
                        sbHtml.Append("    </div><br />");
                        sbHtml.Append("</div>");
                    

                }
            }
            SubList.Text = sbHtml.ToString();
        }
        /// <summary>
        /// Maps 1, 2 and 3 to their labels. Every other value, including 0, gets the pending-review
        /// label.
        /// </summary>
        public string GetPayStatusName(int PayStatus)
        {
            string txt = "";
            switch (PayStatus)
            {
                case 1:
                    txt = "已完成";
                    break;
                case 2:
                    txt = "待缴费";
                    break;
                case 3:
                    txt = "不通过";
                    break;
                default:
                    txt = "待审核";
                    break;
            }
            return txt;
        }
    }
}
