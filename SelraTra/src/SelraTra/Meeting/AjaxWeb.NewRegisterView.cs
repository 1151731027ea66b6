/*
 * Builds the HTML dialog, returned to an AJAX call, that lists everyone registered under one
 * registration record: name, ID number, job title, mobile, sign-in state and lodging choice. For
 * RegType values 1, 4, 5 and 14, each row also gets a link to a printable page. A QR code image of
 * that link is generated on disk the first time it is needed and reused afterwards. The session's
 * MemberType chooses between two near-identical layouts: "1" puts a show-QR button beside each
 * image, and any other value shows the image alone. RegType decides the page suffix, the QR column
 * and which hints appear.
 */
using System;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Configuration;
using System.Data;
using Aspose.Words;
using System.IO;
using System.Web;
using COSystemLib;
using System.Drawing.Imaging;
using ThoughtWorks.QRCode.Codec;
using COSystemLib.Ado;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using AjaxPro;

namespace SelraTra.Meeting
{
    public partial class AjaxWeb : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Exposed to client script through AjaxPro with read/write session access.
        /// MemberRegisterID keys the member query and is also embedded in every link and image file
        /// name built below.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetNewRegisterView(string MemberRegisterID)
        {

            // Suffix placed between MemberRegisterPrint and .aspx in each link. This default stays
            // unless RegType overrides it or the system parameter below clears it.
            string sTypeNew = "Norsalix";
            if (RegType == 4)
            {
                sTypeNew = "Zzs";//中企峰会报名人员页面
            }
            else if (RegType == 14)
            {
                sTypeNew = "Gy";//工业4.0物流与供应链大会
            }
            else
            {
                // For other RegType values, a system parameter decides the suffix. If its first
                // row has ParamValue "0", the suffix becomes empty and links point to
                // MemberRegisterPrint.aspx. With no rows or any other value, the default is kept.
                DataTable ZZStable = new SystemParamValue().selectParam(" and  ParamTypeID='10704020'");
                if (ZZStable.Rows.Count > 0 && ZZStable.Rows[0]["ParamValue"].ToString() == "0")
                {
                    sTypeNew = "";
                }
            }
            string[] sPhotoFileNameWord = GetFileAttach(MemberRegisterID);

            StringBuilder sb = new StringBuilder();

            // ToString is called on the session value directly, so MemberType must already be in
            // the session. "1" selects the layout with a show-QR button per row, and every other
            // value selects the plain-image layout in the else branch.
            if (System.Web.HttpContext.Current.Session["MemberType"].ToString().Equals("1"))
            {
                sb.Append("<div class=\"textcenter\"><div class=\"title\">报名人员</div><table class=\"Grid\" id=\"MemberList\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
                sb.Append("<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>是否签到</td><td>住宿标准</td>");
                sb.Append("<td>链接地址</td>");
                // The QR column header is added only for RegType 1, 4 and 14. RegType 5 still gets
                // print links but no QR header.
                if ((RegType == 1 || RegType == 4 || RegType == 14))
                {
                    sb.Append("<td>微信扫一扫（收藏或转发）</td>");
                }
                sb.Append("</tr>");

                // One row per registered person. Its ID goes into the link and image name, and its
                // Status gates which link cells are written.
                DataTable sTable = new RegisterManagerLib.Meeting_MemberRegister().QueryByMemberRegisterID(MemberRegisterID);

                DataTable pDtHy = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);
                for (int i = 0; i < sTable.Rows.Count; i++)
                {
                    sb.Append("<tr>");
                    // Free-text values pass through HtmlEncode so characters such as < or & appear
                    // as text instead of being read as markup.
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["MemberName"].ToString()) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["CardID"].ToString()) + "</td>");
                    // When JobTitle is "0", OtherJobTitle is shown. Otherwise the title name is
                    // shown, read from JobTitleNameZzs for RegType 4 and from JobTitleName for
                    // every other type.
                    if (RegType == 4)
                        sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["JobTitle"].ToString().Equals("0") ? sTable.Rows[i]["OtherJobTitle"].ToString() : sTable.Rows[i]["JobTitleNameZzs"].ToString()) + "</td>");
                    else
                        sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["JobTitle"].ToString().Equals("0") ? sTable.Rows[i]["OtherJobTitle"].ToString() : sTable.Rows[i]["JobTitleName"].ToString()) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["Mobile"].ToString()) + "</td>");
                    string sSignStr = "<span style='color:red;'>未签到</span>";
                    // Only an IsSign value of "1" shows the signed-in label; anything else keeps
                    // the red not-signed text.
                    if (PublicFuction.CNullToStr(sTable.Rows[i]["IsSign"]) == "1")
                        sSignStr = "<span>已签到</span>";
                    sb.Append("<td>" + sSignStr + "</td>");
                    // Is_Hotel codes 1, 2, 3 and 5 map to the four lodging labels. Any other
                    // value, including empty, shows the not-staying label.
                    sb.Append("<td>" + (sTable.Rows[i]["Is_Hotel"].ToString() == "1" ? "单住" : sTable.Rows[i]["Is_Hotel"].ToString() == "2" ? "合住" : sTable.Rows[i]["Is_Hotel"].ToString() == "3" ? "标间（单）" : (sTable.Rows[i]["Is_Hotel"].ToString() == "5" ? "统一分配" : "不住")) + "</td>");

                    // Link, QR image and their cells are produced only for RegType 1, 4, 5 and 14.
                    // For other types the row ends after the lodging cell.
                    if ((RegType == 1 || RegType == 5 || RegType == 4 || RegType == 14))
                    {
                        // Example: with suffix Zzs, MemberRegisterID 12 and row ID 7, the link is
                        // the configured SystemAddress followed by
                        // /officemanagement/meetingregister/MemberRegisterPrintZzs.aspx?id=12&MemberID=7.
                        string sUrl = ConfigurationManager.AppSettings["SystemAddress"] + "/officemanagement/meetingregister/MemberRegisterPrint" + sTypeNew + ".aspx?id=" + MemberRegisterID + "&MemberID=" + sTable.Rows[i]["ID"];
                        // RegType 14 already set the suffix to Gy above, so this rebuild names the
                        // same Gy page.
                        if (RegType == 14)
                        {
                            sUrl = ConfigurationManager.AppSettings["SystemAddress"] + "/officemanagement/meetingregister/MemberRegisterPrintGy.aspx?id=" + MemberRegisterID + "&MemberID=" + sTable.Rows[i]["ID"];
                        }
                        // The file name ties one image to one registration and one person, for
                        // example 12_7.jpg. This lets the existence check below reuse it across
                        // calls.
                        string Imgfilename = MemberRegisterID + "_" + sTable.Rows[i]["ID"] + ".jpg";
                        StringBuilder pQc = new StringBuilder();

                        // Images live under the application's physical root in
                        // SelraTra/Meeting/QCodeImg; the folder is created on first use.
                        string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg");
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        // An existing file is never regenerated. If the link for the same two IDs
                        // changes, the old image stays until the file is deleted.
                        if (!System.IO.File.Exists(Path.Combine(path, Imgfilename)))
                        {

                            CreateSaveQRCode(sUrl, Path.Combine(path, Imgfilename));

                        }
                        // int.Parse throws on an empty or non-numeric Status, which ends the whole
                        // call with an exception. Only Status 2 or 3 writes the print-link cell;
                        // other statuses add no link or QR cells.
                        int ReportState = int.Parse(sTable.Rows[i]["Status"].ToString());
                        if (ReportState == 2 || ReportState == 3)
                        {
                            sb.Append("<td><a target='_blank'  href='" + sUrl + "'>打印报到通知书</a></td>");

                            // QR cell rule: RegType 1 shows it at Status 2 or 3, RegType 4 and 14
                            // only at Status 3, and RegType 5 never.
                            if ((RegType == 1 || (RegType == 4 && ReportState == 3) || (RegType == 14 && ReportState == 3)))
                            {
                                // The button and the image carry the same member attribute holding
                                // the row ID, and the button passes that ID to _trclass.ShowQC on
                                // the client.
                                sb.Append(@"<td > <input name='ShowQC'  style=' margin: auto;display:block;' type='button' member='" + sTable.Rows[i]["ID"] + "' value='显示二维码' onclick='_trclass.ShowQC(" + sTable.Rows[i]["ID"] + @")' /> 
                                    <img name='QCimg' member='" + sTable.Rows[i]["ID"] + @"'   alt='' width='120' height='120' src='QCodeImg/" + Imgfilename + @"' /></td>");
                            }
                        }
                    }
                }
                sb.Append("</table>");
                sb.Append("</div>");
                sb.Append("  <span style='color:red;'>友情提醒：</span >");
                sb.Append("<div >1. 点击【打印报到通知书】，查看报到通知书内容。</div>");
                // The QR hint is shown for every RegType except 5, even for types that never
                // output QR cells.
                if (!(RegType == 5))
                    sb.Append("<div >2. 点击 【显示二维码】，通过微信扫描屏幕显示的二维码，收藏报到通知书或转发给报名人员收藏。</div>");
                // The return button closes the client dialog through _window.hide().
                sb.Append("<div class=\"operation\"><input type=\"button\" class='submit' onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }
            else
            {

                // Same table and columns as the MemberType "1" branch. The only difference is that
                // the QR cell holds just the image, without a show-QR button.
                sb.Append("<div class=\"textcenter\"><div class=\"title\">报名人员</div><table class=\"Grid\" id=\"MemberList\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
                sb.Append("<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>是否签到</td><td>住宿标准</td>");
                sb.Append("<td>链接地址</td>");
                if ((RegType == 1 || RegType == 4 || RegType == 14))
                {
                    sb.Append("<td>微信扫一扫（收藏或转发）</td>");
                }
                sb.Append("</tr>");

                DataTable sTable = new RegisterManagerLib.Meeting_MemberRegister().QueryByMemberRegisterID(MemberRegisterID);

                DataTable pDtHy = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);
                for (int i = 0; i < sTable.Rows.Count; i++)
                {
                    sb.Append("<tr>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["MemberName"].ToString()) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["CardID"].ToString()) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["JobTitle"].ToString().Equals("0") ? sTable.Rows[i]["OtherJobTitle"].ToString() : sTable.Rows[i]["JobTitleName"].ToString()) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(sTable.Rows[i]["Mobile"].ToString()) + "</td>");
                    string sSignStr = "<span style='color:red;'>未签到</span>";
                    if (PublicFuction.CNullToStr(sTable.Rows[i]["IsSign"]) == "1")
                        sSignStr = "<span>已签到</span>";
                    sb.Append("<td>" + sSignStr + "</td>");
                    sb.Append("<td>" + (sTable.Rows[i]["Is_Hotel"].ToString() == "1" ? "单住" : sTable.Rows[i]["Is_Hotel"].ToString() == "2" ? "合住" : sTable.Rows[i]["Is_Hotel"].ToString() == "3" ? "标间（单）" : (sTable.Rows[i]["Is_Hotel"].ToString() == "5" ? "统一分配" : "不住")) + "</td>");

                    if ((RegType == 1 || RegType == 5 || RegType == 4 || RegType == 14))
                    {
                        string sUrl = ConfigurationManager.AppSettings["SystemAddress"] + "/officemanagement/meetingregister/MemberRegisterPrint" + sTypeNew + ".aspx?id=" + MemberRegisterID + "&MemberID=" + sTable.Rows[i]["ID"];
                        if (RegType == 14)
                        {
                            sUrl = ConfigurationManager.AppSettings["SystemAddress"] + "/officemanagement/meetingregister/MemberRegisterPrintGy.aspx?id=" + MemberRegisterID + "&MemberID=" + sTable.Rows[i]["ID"];
                        }
                        string Imgfilename = MemberRegisterID + "_" + sTable.Rows[i]["ID"] + ".jpg";
                        StringBuilder pQc = new StringBuilder();

                        string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg");
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        if (!System.IO.File.Exists(Path.Combine(path, Imgfilename)))
                        {

                            CreateSaveQRCode(sUrl, Path.Combine(path, Imgfilename));

                        }
                        int ReportState = int.Parse(sTable.Rows[i]["Status"].ToString());
                        if (ReportState == 2 || ReportState == 3)
                        {
                            sb.Append("<td><a target='_blank' href='" + sUrl + "'> 打印报到通知书</a></td>");
                            if ((RegType == 1 || (RegType == 4 && ReportState == 3) || (RegType == 14 && ReportState == 3)))
                            {
                                // Image shown directly, with no toggle button or member attribute.
                                sb.Append(@"<td><img alt='' width='120' height='120' src='QCodeImg/" + Imgfilename + @"' /></td>");
                            }
                        }
                    }
                }

                sb.Append("</tr>");
                sb.Append("</table>");
                sb.Append("</div>");
                sb.Append("  <span style='color:red;'>友情提醒：</span >");
                sb.Append("<div >1. 点击【打印报到通知书】，查看报到通知书内容。</div>");
                // Same RegType 5 exclusion as in the other layout.
                if (!(RegType == 5))
                    sb.Append("<div >2. 点击 【显示二维码】，通过微信扫描屏幕显示的二维码，收藏报到通知书或转发给报名人员收藏。</div>");
                sb.Append("<div class=\"operation\"><input type=\"button\" class='submit' onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }

            // An empty member list still yields the header row, the hints and the return button.
            return sb.ToString();
        }
        int TrainingClassType = 1;

    }
}
