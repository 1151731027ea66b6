/*
 * Renders a mobile detail page for one material listing and the signed-in WeChat user's
 * subscription orders for it. On first load, Page_Load reads the ID into ResourceId and makes sure
 * the session holds a WXID. It then calls InitData to fill the detail fields and CurData to build
 * the order table. Both methods depend on ResourceId and the session WXID being set beforehand.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManager.CompanyMember;
using System.Text.RegularExpressions;  
using COSystemLib;
using RegisterManagerLib; 
using COSystemLib.Ado;

namespace RalleDex.Mobile.Material
{
    public class MaterialPhoneBook : System.Web.UI.Page
    {
        protected HtmlGenericControl txtTitle;
        protected HtmlGenericControl txtMaterialName;
        protected HtmlGenericControl txtUnitPrice;
        protected HtmlGenericControl txtPostage;
        protected HtmlGenericControl txtPostType;
        protected HtmlGenericControl txtLimitDate;
        protected HtmlGenericControl txtMailRemark;
        protected HtmlGenericControl mdiv1;
        protected HtmlGenericControl mdiv2;
        protected HtmlGenericControl txtContent;
        protected Literal SubList;

        /// <summary>
        /// Stays 0 unless the ID query value parses to a positive number, so a missing or bad ID
        /// makes InitData take its not-found branch.
        /// </summary>
        public int ResourceId = 0;
        private MaterialOrder moBll = new MaterialOrder();
        private RegisterManagerLib.Member mbBll = new RegisterManagerLib.Member();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt64(Request["ID"]) > 0)
                ResourceId = COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]);

                String Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                
                //openid由PhoneAppid授权登录后保存在session里，待生成书单时从session获取，进行保存
                String wxid = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);

                // A user without a WXID in the session is sent to the authorization page, with the
                // current URL escaped as purl so they can return. Response.Redirect with one
                // argument ends the response, so the data loading below does not run.
                if (wxid == null || wxid == "")
                {
                    string ourl = ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/PhoneAppid.aspx?purl=" + COSystemLib.Base.PublicFunction.escape(Request.Url.ToString());
                    Response.Redirect(ourl);
                }
                
                InitData();
                CurData();
            }
        }
        /// <summary>
        /// 显示资料数据
        /// </summary>
        protected void InitData()
        {
        // Only the first returned row is used; an empty or null table shows the not-found message
        // instead.
        DataTable dt = moBll.GetMaterialByID(ResourceId.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                txtTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["MaterialTitle"]);
                txtUnitPrice.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["UnitPrice"]);
                txtLimitDate.InnerText = COSystemLib.Base.PublicFuction.CNullToDateString(dr["LimitDate"]);
                txtMaterialName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["MaterialName"]);
                // A PostType of 0 means postage is calculated per copy; any other value means it
                // is calculated per order.
                txtPostType.InnerText = COSystemLib.Base.PublicFuction.CNullToInt(dr["PostType"]) == 0 ? "每本计算" : "每笔计算";
                string strtest = COSystemLib.Base.PublicFuction.CNullToStr(dr["MailRemark"]);
                Regex regex = new Regex(@"[\n\r]+");
                // Each run of CR/LF characters becomes a single <br>, so "a\r\n\r\nb" renders as
                // "a<br>b". The result is then assigned as HTML rather than text.
                string temp = regex.Replace(COSystemLib.Base.PublicFuction.CNullToStr(dr["MailRemark"]), @"<br>");
                txtMailRemark.InnerHtml=temp;
                txtContent.InnerHtml = COSystemLib.Base.PublicFuction.CNullToStr(dr["Remark"]);
                DateTime LimitDate = COSystemLib.Base.PublicFuction.CNullToDate(dr["LimitDate"]);
                // Once the limit date has passed, the page hides the first panel and shows the
                // second one. This is the same swap as when the material is missing, but the
                // second panel's text is left unchanged.
                if (LimitDate < DateTime.Now)
                {
                    mdiv1.Visible = false;
                    mdiv2.Visible = true;
                }
             
            }
            else
            {
                mdiv1.Visible = false;
                mdiv2.Visible = true;
                mdiv2.InnerText = "该资料不存在";
              
            }
        }

        protected void CurData()
        {
            StringBuilder strhtml = new StringBuilder();
            // With an empty WXID no query runs, and SubList is set to an empty string.
            String wxid = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
            if (wxid != "")
            {
               // Single quotes in the WeChat ID are doubled, so the value stays one SQL string
               // literal inside the filter. The filter is appended to the query built by
               // GetMaterialInfo.
               DataTable dt = moBll.GetMaterialInfo(" and WeChatID='" + wxid.Replace("'", "''") + "' and A.MaterialOrderID=" + ResourceId);
               if (dt != null && dt.Rows.Count > 0)
               {
                 strhtml.Append("<div class=\"ui-form\">");
                    strhtml.Append("    <span class=\"ui-flex-1 ui-padd18 font-Btitle2\">我已订阅明细</span>");

                    strhtml.Append("    <div class=\"ui-abox\">");
                    strhtml.Append("        <table class=\"ui-dtable\">");

                    strhtml.Append("           <thead><tr><td>资料名称</td><td>订阅数量</td><td>应缴金额</td><td>订单状态</td></tr></thead>");
                  foreach (DataRow dr in dt.Rows)
                  {
                      int PayStatus = COSystemLib.Base.PublicFuction.CNullToInt(dr["PayStatus"]);
                      int SendStatus = COSystemLib.Base.PublicFuction.CNullToInt(dr["SendStatus"]);
                      // The amount due is PayPrice minus DiscountPrice, formatted with two
                      // decimals. For example, 30 and 5 give "25.00".
                      string AcPrice = (COSystemLib.Base.PublicFuction.CNullToDec(dr["PayPrice"]) - COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountPrice"])).ToString("f2");
                      // Clicking a row calls _page.jump with the encrypted order ID and the raw
                      // PayStatus. The other cells are written into the HTML without encoding.
                      strhtml.Append("      <tr onclick=\"_page.jump('" + COSystemLib.Base.PublicFuction.Encrypt(dr["ID"].ToString()) + "'," + dr["PayStatus"] + ");\"><td>" + dr["MaterialName"] + "</td><td>" + dr["BookNum"] + "</td><td>" + AcPrice + "</td><td>" + GetPayStatusName(PayStatus) + "</td></tr>");
                  }
                    strhtml.Append("        </table>");
                    strhtml.Append("    </div><br />");

                   
                    strhtml.Append("</div>");
                }
            }
            SubList.Text = strhtml.ToString();
        }

        /**
         * 获得支付状态名
         */

        public string GetPayStatusName(int PayStatus)
        {
            string str = "";
            // 1 is completed, 2 is awaiting payment, and 3 is rejected. Any other value, including
            // 0, shows as pending review.
            switch (PayStatus)
            {
                case 1:
                    str = "已完成";
                    break;
                case 2:
                    str = "待缴费";
                    break;
                case 3:
                    str = "不通过";
                    break;
                default:
                    str = "待审核";
                    break;
            }
            return str;
        }

        
    }
}
