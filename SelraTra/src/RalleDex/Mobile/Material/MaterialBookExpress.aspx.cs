/*
 * Renders the detail view for one or more shipment records as HTML and puts it in the ExpressList
 * control. Page_Load reads a record-type flag and a list of record IDs from the request. It
 * narrows the IDs by WeChat identity for sessions that came through WeChat or have no logged-in
 * user. It then fetches one DataTable from ExpressRecord and emits one form block per row. CType
 * "2" reads a separate detail table with its own column names, and any other value uses the
 * general express-record detail.
 */
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookExpress : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ExpressRecord ord = new ExpressRecord();
            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
            // Both values are unescaped before use, and IDS is handed whole to the data layer as
            // the ID list, so its format is the one GetWeChatExpressIDs and the detail queries
            // accept.
            string CType = PublicFunction.unescape(Request["CType"]);
            string IDS = PublicFunction.unescape(Request["IDS"]);
            string wxid = PublicFuction.CNullToStr(Session["WXID"]);
            // The filter runs when a WeChat ID is present, and also when no UserID is in session
            // at all, in which case it runs with an empty wxid. Only a session with a UserID and
            // no WeChat ID sees the IDS list unchanged.
            if (wxid != "" || Session["UserID"] == null)//微信用户（PhoneAppid登录）只看本人的快递，后台登录不限
                IDS = ord.GetWeChatExpressIDs(IDS, wxid);
            // If the filtered list is empty, no query runs and ExpressList keeps whatever text the
            // markup gave it.
            if (!string.IsNullOrEmpty(IDS))
            {
                // This branch reads the carrier from ExpressName and the send time from SendDate,
                // while the else branch reads ExpressCompany and ExpressDate. Otherwise both
                // branches build the same layout, so a layout change in one usually has to be
                // repeated in the other.
                if(CType=="2")//资质
                {
                    System.Data.DataTable dt = ord.GetExRecordDetailZzs(IDS);
                    // A null or empty table renders nothing, but ExpressList is still assigned
                    // below.
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            System.Data.DataRow dr = dt.Rows[i];
                            strBuild.Append("<div class=\"ui-form\">");
                            // Only the first block (i == 0) gets the back button calling
                            // history.go(-1), and later blocks get a blank ui-bnull span in its
                            // place. Titles count from 1, so three rows give headings for
                            // shipments 1, 2 and 3.
                            strBuild.Append("    <div class=\"ui-ctitle\">" + (i == 0 ? "<span class=\"ui-back\" onclick=\"history.go(-1);\"></span>" : "<span class=\"ui-bnull\">&nbsp;</span>") + "<span class=\"ui-btitle\">快递" + (i + 1) + "的详细信息</span></div>");
                            strBuild.Append("        <div class=\"ui-abox\">");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发货单号:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span class=\"SPANBlue\">" + dr["ExpressNo"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">物流公司:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + dr["ExpressName"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发 货 人:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + dr["SendName"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发货时间:</label></div>");
                            // CNullToDateString turns the SendDate column into display text, and
                            // the general branch treats ExpressDate the same way.
                            strBuild.Append("                <div class=\"form-content\"><span>" + PublicFuction.CNullToDateString(dr["SendDate"]) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">收 货 人:</label></div>");
                            // Receiver, address and remark pass through HttpUtility.HtmlEncode, so
                            // characters such as < and & in those fields show as text.
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["AcceptName"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">邮寄地址:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["AcceptAddress"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            // In this branch the remark section alone has a minimum height of
                            // 80px, and the general branch's remark section has no such style.
                            strBuild.Append("            <section class=\"section3\" style=\"min-height:80px;\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">备注信息:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["Content"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("        </div>");
                            strBuild.Append("</div>");
                        }
                    }
                }
                else{
                    // Rows for the general express records, whose carrier and date columns are
                    // ExpressCompany and ExpressDate.
                    System.Data.DataTable dt = ord.GetExpressRecordDetail(IDS);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            System.Data.DataRow dr = dt.Rows[i];
                            strBuild.Append("<div class=\"ui-form\">");
                            strBuild.Append("    <div class=\"ui-ctitle\">" + (i == 0 ? "<span class=\"ui-back\" onclick=\"history.go(-1);\"></span>" : "<span class=\"ui-bnull\">&nbsp;</span>") + "<span class=\"ui-btitle\">快递" + (i + 1) + "的详细信息</span></div>");
                            strBuild.Append("        <div class=\"ui-abox\">");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发货单号:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span class=\"SPANBlue\">" + dr["ExpressNo"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">物流公司:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + dr["ExpressCompany"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发 货 人:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + dr["SendName"] + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">发货时间:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + PublicFuction.CNullToDateString(dr["ExpressDate"]) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">收 货 人:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["AcceptName"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">邮寄地址:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["AcceptAddress"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("            <section class=\"section3\">");
                            strBuild.Append("                <div class=\"form-label\"><label for=\"oldpwd\">备注信息:</label></div>");
                            strBuild.Append("                <div class=\"form-content\"><span>" + HttpUtility.HtmlEncode(Convert.ToString(dr["Content"])) + "</span></div>");
                            strBuild.Append("            </section>");
                            strBuild.Append("        </div>");
                            strBuild.Append("</div>");
                        }
                    }
                }

                // This runs whenever IDS was non-empty, so an empty result set assigns an empty
                // string and clears any default text in ExpressList.
                ExpressList.Text = strBuild.ToString();
            }
        }
    }
}
