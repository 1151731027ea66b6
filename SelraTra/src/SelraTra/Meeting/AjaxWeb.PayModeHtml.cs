/*
 * Builds HTML fragments for the meeting registration form and returns them as strings. These are a
 * bank transfer and invoice table with a file upload slot, an attachment list item that appears
 * only when the stored registration enables it, and a payment and invoice section whose content
 * depends on TrainingClassType. Free-text values from parameters or the data row are HTML-encoded
 * before they go into attribute values or textarea bodies, while option and radio choices are made
 * by comparing values. The page members RegType and TrainingClassType and the session's IsLocal
 * value decide which rows are shown or disabled, so they must be set before these methods run.
 * getPayModeHtml pulls in GetReceiveBookWay, GetReceiveReceiptWay and GetHotelList, and wires its
 * inputs to _trclass handlers and WdatePicker date pickers.
 */
using System;
using System.Web;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using System.Text;
using SelraTra.Common;
using SelraTra.Meeting;
using Newtonsoft.Json.Linq;
using RegisterManagerLib;
using System.Transactions;

namespace SelraTra.Meeting
{
    /// <summary>
    /// 会议相关的数据访问类
    /// </summary>
    public partial class AjaxWeb : SelraTra.Common.BasePage
    {
        #region//生成界面HTML
        /// <summary>
        /// 组装银行转账生成表格
        /// </summary>
        /// <param name="BankValue"></param>
        /// <param name="name"></param>
        /// <param name="content"></param>
        /// <param name="info"></param>
        /// <param name="IsShowFileAttach"></param>
        /// <param name="IsAddTax">是否接受囜内首次营增改讲座</param>
        /// <param name="TaxQuestion">营增改讲座中的疑问</param>
        /// <returns></returns>
        public string GetBankFileHtml(string BankValue, string name, string content, string info, string IsShowFileAttach, string IsAddTax, string TaxQuestion)
        {
            // Value "3" for IsShowFileAttach hides the whole upload row; any other value,
            // including null or empty, leaves it visible.
            string sdisplay = IsShowFileAttach == "3" ? "style='display:none;'" : "";
            // The invoice content and name row starts hidden and is revealed only for RegType 4
            // below.
            string trComtemHide = "style='display:none;'";
            string sTitle = "报名人身份证扫描件(请上传压缩包【20M以内】)";
            // RegType 4 swaps the upload title to a suit-photo request and shows the invoice row;
            // the filename hint inside the upload cell is added for the same case further down.
            if (RegType == 4)
            {
                sTitle = "报名人西装、正装照片(请上传压缩包【20M以内】)";
                trComtemHide = "";
            }
            // Checked after the RegType test, so this title wins whenever IsAddTax is "1". For
            // example, RegType 4 with IsAddTax "1" shows the tax document title but still keeps
            // the invoice row visible.
            if (IsAddTax == "1")
                sTitle = "请上传您对“营改增”问题的Word文档的压缩包(请上传压缩包【20M以内】)";
            // The invoice content select marks the option equal to content as selected; when
            // neither matches, the browser shows the first, 会议费. name, info, TaxQuestion and
            // BankValue are HTML-encoded into attribute values. The InvoiceInfo row is always
            // hidden, and the TaxQuestion row shows only when IsAddTax is "1". BankValue is both
            // the hidden BankFile value and the file path under Util.PathPrefix + "upload/". When
            // BankValue is empty, the link has no text and the delete link is hidden.
            string sbill = "<div id='divBankFile' style='margin:8px 0;'>" +
            "  <table border='1' cellspacing='0' cellpadding='0' width='98%' >" +
            "     <tr " + trComtemHide + ">" +
            "        <td style='height:25px;'>开具发票内容：<select  id=\"InvoiceContent\" style=\"width:130px;\"><option value='会议费' " + (content == "会议费" ? "selected" : "") + " >会议费</option><option value='培训费' " + (content == "培训费" ? "selected" : "") + ">培训费</option></select></td>" +
            "        <td>开具发票单位名称：<input type=\"text\"  id=\"InvoiceName\" maxlength=\"100\" style=\"width:380px;\"  value=\"" + HttpUtility.HtmlEncode(name) + "\" /></td>" +
            "     </tr>" +
            "     <tr style='display:none;'><td  style='height:25px;' colspan='2'>发票信息：<input type=\"text\"  id=\"InvoiceInfo\" maxlength=\"500\" style=\"width:680px;\"  value=\"" + HttpUtility.HtmlEncode(info) + "\" /></td></tr>" +
            "     <tr  " + (IsAddTax == "1" ? "" : "style='display:none;'") + ">" +
            "          <td style='width:250px;'>讲师将为您解答“营改增”之后的疑问：<br/>（如问题较多请上传word附件）</td>" +
            "          <td> <input type=\"text\"  id=\"TaxQuestion\" maxlength=\"2000\" style=\"width:500px;\"  value=\"" + HttpUtility.HtmlEncode(TaxQuestion) + "\" /> </td>" +
            "       </tr>" +
            "     <tr  " + sdisplay + ">" +
            "        <td  style='vertical-align: middle; width:250px;height:35px;'>" + sTitle + "</td>" +
            "        <td>" +
            "            <div id='divUp'>" +
            "             <span id='spanButtonPlaceholder3' ></span>" +
            (RegType == 4 ? "<span style='font-size:10px;color:red;margin:0 0 10px 22px;'>（照片名称要求：公司名-报名人员名称）</span>" : "") +
            "            <div class='fieldset flash' id='fsUploadProgress3'></div>" +
            "            <input id='btnCancel3' type='button' value='取消上传' onclick='swfu.cancelQueue();' disabled='disabled' class='btnCancel' style='display:none;'/>" +
            "            </div>" +
            "              <input type='hidden' id='BankFile' name='BankFile' value='" + HttpUtility.HtmlEncode(BankValue) + "'  />" +
            "            <a href='" + Util.PathPrefix + "upload/" + HttpUtility.HtmlEncode(BankValue) + "' id='linkBankFile' target='_blank'>" + (BankValue == "" ? "" : "信息压缩包") + "</a>&nbsp;&nbsp;" +
            "            <a href='javascript:void(0)' onclick='fileDel(3,this);' id='linkBankFileDel'  " + (BankValue == "" ? "style='display:none;'" : "") + "  >删除</a>" +
            "        </td>" +
            "     </tr>" +
            "   </table>" +
            " </div>";

            return sbill;
        }

        /// <summary>
        /// 附件html
        /// </summary>
        private string GetAttachHtml(string[] fileAttach, bool view, string MemberRegisterID)
        {
            // The registration ID string is converted with CNullToInt64, and the row is loaded on
            // each call to decide whether the attachment item appears at all.
            DataTable dtRegister = new Meeting_MemberRegister().GetMemberRigister(PublicFuction.CNullToInt64(MemberRegisterID));
            bool isShowFileAttach = false;
            // A null table or a table with no rows leaves isShowFileAttach false, so the method
            // returns an empty string.
            if (dtRegister != null && dtRegister.Rows != null && dtRegister.Rows.Count > 0)
            {
                // Only the first row is consulted, and only the exact text "1" enables the
                // attachment item.
                isShowFileAttach = PublicFuction.CNullToStr(dtRegister.Rows[0]["isShowFileAttach"]) == "1";
            }
            if (isShowFileAttach)
            {
                string PathPrefix = SelraTra.Common.Util.PathPrefix;
                // fileAttach must hold at least two entries. Index 0 is the stored file name, used
                // for the hidden fileMeetingInfo value and the download link under upload/. Index
                // 1 is the display text, which falls back to index 0 when empty. In view mode the
                // upload controls are hidden. The delete link shows only when a file is stored and
                // view is false; for example, fileAttach[0] = "a.zip" with view true hides it.
                return "<li id='fileAttachLi'><div class='fileAttachTitle'><span class='red'>*</span>附件：</div>" +
                    " <div class='fileAttachBody'><div " + (view ? "style='display:none;'" : "") + "><span id='spanButtonPlaceholder1' ></span>" +
                    " <div class='fieldset flash' id='fsUploadProgress1'></div>" +
                    " <input id='btnCancel1' type='button' value='取消上传' onclick='swfu.cancelQueue();' disabled='disabled' class='btnCancel' style='display:none;'/></div>" +
                    "<form id='formAttach' name='formAttach'><input type='hidden' id='fileMeetingInfo' name='fileMeetingInfo'" +
                    "datatype='LimitB' min='1' msg='请上传附件' value='" + HttpUtility.HtmlEncode(fileAttach[0]) + "'/></form><a href='" + PathPrefix + "upload/" + HttpUtility.HtmlEncode(fileAttach[0]) + "' " +
                    "id='linkfileMeetingInfo' target='_blank'>" +
                    HttpUtility.HtmlEncode(string.IsNullOrEmpty(fileAttach[1]) ? fileAttach[0] : fileAttach[1]) + "  </a><a href='#' " +
                    "onclick='return fileDel(this);' id='fileMeetingInfoDel' style='" + (!(!string.IsNullOrEmpty(fileAttach[0]) && !view) ? "display:none" : "") + "'>删除</a></div></li>";
            }
            // A registration without the flag renders nothing, so no fileAttachLi element reaches
            // the page.
            return "";
        }
        /// <summary>
        /// 代理商选择
        /// </summary>
        /// <param name="agencyId"></param>
        /// <returns></returns>
        private string GetAgencyHtml(string agencyId, string agencyIds, string agencyNames)
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }


        /// <summary>
        /// 开票信息
        /// </summary>
        /// <returns></returns>
        private string getPayModeHtml(DataRow dr, int View)
        {
            // A View of 1 adds a disabled attribute to the inputs that concatenate viewstatus, and
            // any other value leaves them editable. The hotel, meal and visit radios and the date
            // inputs do not take it.
            string viewstatus = View.ToString().Equals("1") ? " disabled=\"disabled\" " : "";
            // Only IsHotel "1" counts here, so IsHotel "2" gives display:none. This value sets
            // whether the InOutDate span starts visible in the TrainingClassType 3 branch.
            bool isHotel = dr["IsHotel"].ToString() == "1";
            string sInOutDateDisplay = isHotel ? "" : "none";

            // Items are appended one per line into a single ul, and the invoice item after the
            // switch closes the list.
            StringBuilder strReturnValue = new StringBuilder();
            strReturnValue.AppendLine("<div><ul>");
            strReturnValue.AppendLine(GetAgencyHtml(dr["agencyId"].ToString(), dr["agencyIds"].ToString(), dr["agencyNames"].ToString()));//备案代理商
            string sisBuy, isDateModify, isDisplayTax;
            // TrainingClassType picks the section. Type 1 renders textbook, payment mode and
            // receipt choices, and type 2 adds nothing. Type 3 renders hotel, meal, visit and fee
            // items plus hidden payment and special-request items. Any other value also adds
            // nothing, and the invoice block after the switch is appended in every case.
            switch (TrainingClassType)
            {
                case 1:
                    strReturnValue.AppendLine("<li><p>是否购买教材</p>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"rdBuyBook_1\" value='1' class=\"Null\"" + viewstatus + " name=\"rdBuyBook\" onclick='_trclass.ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_1\">是</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"rdBuyBook_2\" value='2' class=\"Null\"" + viewstatus + " name=\"rdBuyBook\" onclick='_trclass.ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_2\">否</label>");
                    strReturnValue.AppendLine("</li>");
                    // The receive-way item is hidden unless BuyBook is "1"; the rdBuyBook radios
                    // call _trclass.ShowReceiveWay on click.
                    sisBuy = dr["BuyBook"].ToString().Equals("1") ? "" : "style='display:none'";
                    strReturnValue.AppendLine("<li id='liReceiveBookWay'" + sisBuy + " ><p>领取教材方式</p>");
                    strReturnValue.AppendLine(GetReceiveBookWay(dr["ReceiveBookWay"].ToString(), viewstatus));
                    strReturnValue.AppendLine("</li>");
                    // Four PayMode radios are rendered, and the one matching the row's PayMode
                    // value of 1 to 4 is checked; any other value leaves none checked.
                    strReturnValue.AppendLine("<li><p>我准备采用的支付方式</p><input type=\"radio\" id=\"PayMode_1\" " + viewstatus + " class=\"Null\" name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label id=\"lblPayMode_1\"  for=\"PayMode_1\">现金</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label id=\"lblPayMode_2\"  for=\"PayMode_2\">支票</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_3\"  for=\"PayMode_3\">汇款</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_4\"  for=\"PayMode_4\">银行转账</label>");
                    strReturnValue.AppendLine(" </li>");
                    strReturnValue.AppendLine("<li><p>领取收据方式</p>");
                    strReturnValue.AppendLine(GetReceiveReceiptWay(dr["ReceiveReceiptWay"].ToString(), viewstatus));
                    strReturnValue.AppendLine("</li>");
                    break;
                case 2:
                    break;
                case 3:
                    // The dates are editable only when HotelDateModify is "1"; otherwise both date
                    // inputs get disabled='true'.
                    isDateModify = dr["HotelDateModify"].ToString() == "1" ? "" : " disabled='true' ";
                    isDisplayTax = "";
                    if (dr["IsHotelFeeUnion"].ToString() == "1" || !isHotel)
                    {
                        isDisplayTax = "style=\"display:none;\"";
                    }
                    
                    // The IsHotel radios and labels are rendered hidden, and the one matching the
                    // row's IsHotel value ("1", "2" or "0") is checked. When the session's IsLocal
                    // is "1", the 单住 and 合住 options are disabled; that session value must be
                    // present because it is read with ToString. InDate and OutDate show the stored
                    // dates as yyyy-MM-dd, and their pickers bound each other. InDate lies between
                    // the MinInDate element and OutDate, and OutDate lies between InDate and the
                    // MaxOutDate element. GetHotelList output follows in the same append.
                    strReturnValue.AppendLine("<li><p style=\"display:none\">住宿意向</p> <input style=\"display:none\" type=\"radio\" id=\"IsHotel_1\" value='1' class=\"Null\" name=\"IsHotel\" " +
                   "onclick='_trclass.ShowHotel(this)' " + (dr["IsHotel"].ToString() == "1" ? "checked=\"checked\"" : "") + "  " +
                   (HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) +
                   " ><label style=\"display:none\" for=\"IsHotel_1\" " + (HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + ">单住</label>" +

                   "<input style=\"display:none\" type=\"radio\" id=\"IsHotel_2\" value='1' class=\"Null\" name=\"IsHotel\" " +
                   "onclick='_trclass.ShowHotel(this)' " + (dr["IsHotel"].ToString() == "2" ? "checked=\"checked\"" : "") + "  " +
                   (HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) +
                   " ><label style=\"display:none\" for=\"IsHotel_2\" " + (HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + ">合住</label>" +

                   "<input style=\"display:none\" type=\"radio\" id=\"IsHotel_0\" value='0' class=\"Null\" name=\"IsHotel\" onclick='_trclass.ShowHotel(this)' " +
                   (dr["IsHotel"].ToString() == "0" ? "checked=\"checked\"" : "") + " ><label style=\"display:none\" for=\"IsHotel_0\">不住</label>" +
                   "<span id=\"InOutDate\" style=\"display:" + sInOutDateDisplay + "\"></span>" +
                   "<div id='rzrq'> <p>住宿入住日期 </p><input  " + isDateModify + " type=\"text\" id=\"InDate\"  value= \"" + PublicFuction.CNullToDate(dr["InDate"], "yyyy-MM-dd") + "\" " +
                   "class=\"DTB Wdate\" " +
                   "onFocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'OutDate\\')}',minDate:'#F{$dp.$D(\\'MinInDate\\')}'})\" " +
                   "style=\"width:90px\" onchange='_trclass.ShowHotel(this)' maxlength=\"100\" />" +
                   " 离开日期 <input type=\"text\" id=\"OutDate\" " + isDateModify + "  value= \"" + PublicFuction.CNullToDate(dr["OutDate"], "yyyy-MM-dd") + "\"  " +
                   "class=\"DTB Wdate\" " +
                    "onFocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'InDate\\')}',maxDate:'#F{$dp.$D(\\'MaxOutDate\\')}'})\" " +
                   "style=\"width:90px\"  onchange='_trclass.ShowHotel(this)' maxlength=\"100\" /></div></li>" + GetHotelList(PublicFuction.CNullToStr(dr["ResourceID"]), PublicFuction.CNullToStr(dr["TrainingClassID"]), PublicFuction.CNullToStr(dr["MeetPlaceID"])));

                  
                   // This item shows only when IsShowMeals is "1", and RegType 4 changes the
                   // question to a specific evening meal. The radio whose value equals the row's
                   // IsMeal is checked.
                   strReturnValue.AppendLine("<li" + (dr["IsShowMeals"].ToString() == "1" ? "" : " style='display:none' ") + " ><p>" + (RegType == 4 ? "是否用25日晚餐" : "是否用餐") + "</p>");
                   strReturnValue.AppendLine("<input  type=\"radio\" id='IsMeal_1'  name=\"IsMeal\" onclick='_trclass.ShowMeal(this)'  value='1' " + (dr["IsMeal"].ToString() == "1" ? "checked=\"checked\"" : "") + "><lable for='IsMeal_1'>用餐</lable>");
                   strReturnValue.AppendLine("<input  type=\"radio\" id='IsMeal_0'  name=\"IsMeal\" onclick='_trclass.ShowMeal(this)'  value='0' " + (dr["IsMeal"].ToString() == "0" ? "checked=\"checked\"" : "") + "><lable for='IsMeal_0'>不用餐</lable>");
                   strReturnValue.AppendLine("</li>");

                   // Visits follow the same pattern, driven by IsShowVisit and IsVisit, and
                   // RegType 4 again changes the label.
                   strReturnValue.AppendLine("<li" + (dr["IsShowVisit"].ToString() == "1" ? "" : " style='display:none' ") + " ><p>" + (RegType == 4 ? "是否26日参观" : "是否参观") + "</p>");
                   strReturnValue.AppendLine("<input  type=\"radio\" id='IsVisit_1'  name=\"IsVisit\" onclick='_trclass.ShowMeal(this)'  value='1' " + (dr["IsVisit"].ToString() == "1" ? "checked=\"checked\"" : "") + "><lable for='IsVisit_1'>参观</lable>");
                   strReturnValue.AppendLine("<input  type=\"radio\" id='IsVisit_0'  name=\"IsVisit\" onclick='_trclass.ShowMeal(this)'  value='0' " + (dr["IsVisit"].ToString() == "0" ? "checked=\"checked\"" : "") + "><lable for='IsVisit_0'>不参观</lable>");
                   strReturnValue.AppendLine("</li>");
                   
                    #region//住宿费用立减
                   // The hotel fee item starts hidden with a read-only amount of 0.00; nothing in
                   // this method fills in the amount or reveals the item.
                   strReturnValue.AppendLine("<li id='liFeeUnion' style='display:none'  > <p>住宿费金额</p>");
                   strReturnValue.AppendLine("<span id=\"spnFeeUnion\">");
                   strReturnValue.AppendLine("  <input type=\"text\" id=\"txtHotelFee\" readonly='true' style=\"width:60;font-size:13pt;color:Blue;\" value='0.00' />（办理住宿时由酒店统一收取，并开具发票）");
                   strReturnValue.AppendLine("</span>");
                   strReturnValue.AppendLine("</li>");
                    #endregion


                    // The payment item is hidden, but it keeps the same PayMode ids and name as
                    // branch 1. The form therefore still holds one PayMode group whose checked
                    // radio follows the row's PayMode.
                    strReturnValue.AppendLine("<li style='display:none;'><p>我准备采用的支付方式</p><input type=\"radio\" id=\"PayMode_1\" " + viewstatus + " class=\"Null\" style=\"display:none\" name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? "  checked=\"checked\" " : "") + " ><label id=\"lblPayMode_1\"  for=\"PayMode_1\" style=\"display:none\">现金</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " style=\"display:none\" ><label id=\"lblPayMode_2\"  for=\"PayMode_2\" style=\"display:none\">支票</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + " style=\"display:none\"><label id=\"lblPayMode_3\"  for=\"PayMode_3\" style=\"display:none\">汇款</label>");
                    strReturnValue.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" " + viewstatus + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_4\"  for=\"PayMode_4\">银行转账</label>");                    
                    strReturnValue.AppendLine(" </li>");

                    // Special requirements are HTML-encoded into the textarea body, inside an item
                    // that is always hidden.
                    strReturnValue.AppendLine("<li style='height:40px;display:none;'><p>特殊要求(如饮食、住宿) </p>");
                    strReturnValue.AppendLine("     <textarea  id=\"txtSpecialRequirements\" style='height:35px;width:300px;'>" + HttpUtility.HtmlEncode(dr["SpecialRequirements"].ToString()) + "</textarea>");
                    strReturnValue.AppendLine("</li>");
                    strReturnValue.AppendLine("");
                    break;
            }
            // The invoice block is appended for every TrainingClassType, and its item is always
            // hidden. A BillNeed of "1" or "0" checks the matching radio. The detail span with
            // title, address, contact and phone shows only when BillNeed is "1", so "0" or empty
            // hides it. All four text values are HTML-encoded and take the View-based disabled
            // attribute.
            strReturnValue.AppendLine("<li  style='display:none'><p>是否需要发票</p>");
            strReturnValue.AppendLine("     <span style='float:left;'>");//是否需要发票
            strReturnValue.AppendLine("         <input type=\"radio\" id=\"BillNeed_1\" " + viewstatus + " value='1' class=\"Null\" name=\"BillNeed\" onclick='_trclass.ShowBillNeed(1)' " + (dr["BillNeed"].ToString().Equals("1") ? " checked=\"true\" " : "") + " ><label for=\"BillNeed_1\" >需要</label>");
            strReturnValue.AppendLine("         <input type=\"radio\" id=\"BillNeed_0\" " + viewstatus + " value='0' class=\"Null\" name=\"BillNeed\" onclick='_trclass.ShowBillNeed(0)' " + (dr["BillNeed"].ToString().Equals("0") ? " checked=\"true\" " : "") + "><label for=\"BillNeed_0\" >不需要</label>");
            strReturnValue.AppendLine("     </span>");
            strReturnValue.AppendLine("     <span style='float:left; " + (!dr["BillNeed"].ToString().Equals("1") ? "display:none" : "") + "' id='spnBillNeed'>");//发票信息
            strReturnValue.AppendLine("         &nbsp;发票抬头<font style='color:red'>*</font><input " + viewstatus + "  type='text' id='txtBillHead' value='" + HttpUtility.HtmlEncode(dr["BillHead"].ToString()) + "' />" +
                "&nbsp;邮寄地址<font style='color:red'>*</font><input type='text' " + viewstatus + "  id='txtBillAddress' value='" + HttpUtility.HtmlEncode(dr["BillAddress"].ToString()) + "'/> <br/>"); //发票抬头、邮寄地址
            strReturnValue.AppendLine("         &nbsp;联 系 人<font style='color:red'>*</font><input " + viewstatus + "  type='text' id='txtBillLinkMan' value='" + HttpUtility.HtmlEncode(dr["BillLinkMan"].ToString()) + "' />" +
                "&nbsp;联系电话<font style='color:red'>*</font><input type='text' " + viewstatus + "  id='txtBillPhone' value='" + HttpUtility.HtmlEncode(dr["BillPhone"].ToString()) + "'/>"); //联系人、联系电话
            strReturnValue.AppendLine("     </span>");
            strReturnValue.AppendLine("</li>");
            strReturnValue.AppendLine("</ul> </div>");
            return strReturnValue.ToString();
        }
        #endregion
    }
}
