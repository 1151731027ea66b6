/*
 * Builds the shipment detail view for one or more express records. The page reads an escaped id
 * from the query string and, when no back-office session exists, narrows it to the logged-in
 * member's own records before fetching rows from ExpressRecord. Each row is rendered as its own
 * HTML table into the MailDetailList literal. The registration type decides which query and which
 * column names are used. An empty result yields a single "no shipping information" table, while an
 * empty id leaves the literal untouched.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;

namespace SelraTra.Material
{
    public partial class MailDetail : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The left menu is given the page's member services on every request, whether or not
            // any records are later found.
            LeftMenu1.MemberServices = base.MemberServices;
            ExpressRecord record = new ExpressRecord();
            StringBuilder contentBuilder = new StringBuilder();
            // The raw query value is unescaped first, so the record queries receive the decoded
            // form of what the link carried.
            string id = PublicFunction.unescape(Request.QueryString["id"]);
            // The replacement value, not the query value, is what the emptiness check below tests,
            // so a member whose lookup returns null or empty gets no output at all.
            if (Session["UserID"] == null) id = record.GetMemberExpressIDs(id, WEBUserID);    //会员只看寄给自己的邮件，后台登录不限
            // With an empty id nothing is appended and MailDetailList.Text is never assigned, so
            // the literal keeps whatever the markup gave it.
            if (!string.IsNullOrEmpty(id))
            {
                // Registration type 4 uses a separate query whose rows name the carrier in
                // ExpressName and the shipping date in SendDate, while every other type uses
                // ExpressCompany and ExpressDate. The rest of the two layouts is the same, so a
                // change to one table usually needs the same change in the other branch.
                if (base.RegType == 4)
                {
                    /*制证所新页面*/
                    DataTable dt = record.GetExRecordDetailZzs(id);
                    // Null tables, null row collections and zero rows all fall through to the
                    // single placeholder table in the else branch.
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        // One table is built per row, and the heading number is i + 1, so the
                        // first shipment is shown as 发货详情1 and the third as 发货详情3.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            contentBuilder.Append("<table class=\"gridlist\" style=\"width: 750px;\">");
                            contentBuilder.Append("    <tr><td colspan=\"4\" style=\"text-align:center;font-weight:bold;\">发货详情" + (i + 1) + "</td></tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td style=\"width:90px;\">发货单号</td>");
                            // Field values are concatenated into the markup as their ToString
                            // text, so a DBNull column shows as an empty cell rather than
                            // throwing.
                            contentBuilder.Append("        <td><span name=\"spanNo\">" + dr["ExpressNo"] + "</span></td>");
                            contentBuilder.Append("        <td style=\"width:80px;\">物流公司</td>");
                            contentBuilder.Append("        <td><span name=\"spanExpressCompany\">" + dr["ExpressName"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>发货内容</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanTitle\">" + dr["Title"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>发货人或单位</td>");
                            contentBuilder.Append("        <td><span name=\"spanSendName\">" + dr["SendName"] + "</span></td>");
                            contentBuilder.Append("        <td>发货时间</td>");
                            // Date columns are passed through PublicFuction.CNullToDateString
                            // rather than concatenated directly, so their display format comes
                            // from that helper.
                            contentBuilder.Append("        <td><span name=\"spanExpressDate\">" + PublicFuction.CNullToDateString(dr["SendDate"]) + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>收货人或单位</td>");
                            contentBuilder.Append("        <td><span name=\"spanAcceptName\">" + dr["AcceptName"] + "</span></td>");
                            contentBuilder.Append("        <td>创建时间</td>");
                            contentBuilder.Append("        <td><span name=\"spanCreateDate\">" + PublicFuction.CNullToDateString(dr["CreateDate"]) + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>邮寄地址</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanAcceptAddress\">" + dr["AcceptAddress"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>备注信息</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanContent\">" + dr["Content"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("</table>");
                        }
                    }
                    else
                    {
                        // The placeholder reuses the same 750px gridlist table, so the empty state
                        // sits in the same layout as real results.
                        contentBuilder.Append("<table class=\"gridlist\" style=\"width: 750px;\">");
                        contentBuilder.Append("    <tr><td colspan=\"4\" style=\"text-align:center;font-weight:bold;\">无发货信息</td></tr>");
                        contentBuilder.Append("</table>");
                    }
                    // Text is assigned only after the whole builder is complete, replacing any
                    // earlier content of the literal.
                    this.MailDetailList.Text = contentBuilder.ToString();
                }
                else
                {
                    // Other registration types read from GetExpressRecordDetail, and apart from
                    // two column names the rows are rendered identically to the type-4 branch.
                    DataTable dt = record.GetExpressRecordDetail(id);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            contentBuilder.Append("<table class=\"gridlist\" style=\"width: 750px;\">");
                            contentBuilder.Append("    <tr><td colspan=\"4\" style=\"text-align:center;font-weight:bold;\">发货详情" + (i + 1) + "</td></tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td style=\"width:90px;\">发货单号</td>");
                            contentBuilder.Append("        <td><span name=\"spanNo\">" + dr["ExpressNo"] + "</span></td>");
                            contentBuilder.Append("        <td style=\"width:80px;\">物流公司</td>");
                            // This branch reads the carrier from ExpressCompany, where the type-4
                            // branch uses ExpressName for the same cell.
                            contentBuilder.Append("        <td><span name=\"spanExpressCompany\">" + dr["ExpressCompany"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>发货内容</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanTitle\">" + dr["Title"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>发货人或单位</td>");
                            contentBuilder.Append("        <td><span name=\"spanSendName\">" + dr["SendName"] + "</span></td>");
                            contentBuilder.Append("        <td>发货时间</td>");
                            // The shipping date here comes from ExpressDate, where the type-4
                            // branch reads SendDate for the same cell.
                            contentBuilder.Append("        <td><span name=\"spanExpressDate\">" + PublicFuction.CNullToDateString(dr["ExpressDate"]) + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>收货人或单位</td>");
                            contentBuilder.Append("        <td><span name=\"spanAcceptName\">" + dr["AcceptName"] + "</span></td>");
                            contentBuilder.Append("        <td>创建时间</td>");
                            contentBuilder.Append("        <td><span name=\"spanCreateDate\">" + PublicFuction.CNullToDateString(dr["CreateDate"]) + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>邮寄地址</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanAcceptAddress\">" + dr["AcceptAddress"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("    <tr>");
                            contentBuilder.Append("        <td>备注信息</td>");
                            contentBuilder.Append("        <td colspan=\"3\"><span name=\"spanContent\">" + dr["Content"] + "</span></td>");
                            contentBuilder.Append("    </tr>");
                            contentBuilder.Append("</table>");
                        }
                    }
                    else
                    {
                        contentBuilder.Append("<table class=\"gridlist\" style=\"width: 750px;\">");
                        contentBuilder.Append("    <tr><td colspan=\"4\" style=\"text-align:center;font-weight:bold;\">无发货信息</td></tr>");
                        contentBuilder.Append("</table>");
                    }
                    this.MailDetailList.Text = contentBuilder.ToString();
                }
            }

        }
    }
}
