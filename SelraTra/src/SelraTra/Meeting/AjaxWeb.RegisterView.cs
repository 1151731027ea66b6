/*
 * Builds the HTML fragments for an online registration preview: a member table, a block of
 * payment, book, hotel, meal and invoice options, and option lists for select controls.
 * GetRegisterView is the entry point and calls getNewPayModeHtml with View fixed at 1, so the
 * inputs that take the disabled string render read-only. For member type "1" it also renders one
 * table row per registered member and counts the members staying at the hotel. getNewPayModeHtml
 * branches on TrainingClassType and pulls its radio groups from GetReceiveBookWay,
 * GetReceiveReceiptWay and GetHotelList, each of which queries data on every call. Stored codes
 * are read as column text and compared with fixed strings such as "1" or "0" to decide which
 * option is checked or shown.
 */
using System;
using System.Text;
using System.Data;
using System.Web.UI.HtmlControls;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using SelraTra.Common;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;

namespace SelraTra.Meeting
{
    public partial class AjaxWeb : BasePage
    {
        #region 在线注册

        /// <summary>
        /// 生成支付的HTML
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="View"></param>
        /// <param name="sum">已经入住酒店的个数</param>
        /// <param name="IsShowHotel"></param>
        /// <returns></returns>
        private string getNewPayModeHtml(DataRow dr, int View, int sum, string IsShowHotel)
        {
            // View 1 yields a disabled attribute that is concatenated into most inputs below,
            // including the payment, book, receipt and invoice fields. Any other View value leaves
            // them editable. GetRegisterView always passes 1.
            string disabled = View.ToString().Equals("1") ? " disabled=\"disabled\" " : "";
            // IsHotel is true only for the exact text "1". A stored "2" (shared room) therefore
            // counts as false here, which hides the InOutDate span in the hotel branch.
            bool IsHotel = dr["IsHotel"].ToString() == "1";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<div><ul>");
            // The agency block comes first for every TrainingClassType, ahead of the type-specific
            // items and the invoice block.
            sb.AppendLine(GetAgencyHtml(dr["agencyId"].ToString(), dr["agencyIds"].ToString(), dr["agencyNames"].ToString()));
            // Case 1 renders book, payment and receipt choices, and case 2 renders nothing. Case 3
            // renders hotel, meal, visit and a hidden payment group. Any other value adds nothing,
            // leaving only the agency and invoice blocks.
            switch (TrainingClassType)
            {
                case 1:
                    //申请买书
                    sb.AppendLine("<li><p>是否购买教材</p>");
                    // The radio values are 1 for yes and 2 for no, and one is checked when BuyBook
                    // matches. The onclick handler lets client script show or hide the receive-way
                    // item.
                    sb.AppendLine("<input type=\"radio\" id=\"rdBuyBook_1\" value='1' class=\"Null\"" + disabled + " name=\"rdBuyBook\" onclick='_trclass.ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_1\">是</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"rdBuyBook_2\" value='2' class=\"Null\"" + disabled + " name=\"rdBuyBook\" onclick='_trclass.ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_2\">否</label>");
                    sb.AppendLine("</li>");
                    // The receive-way item starts hidden unless BuyBook is "1", so a row with
                    // BuyBook "2" or empty shows no receive-way choices until the client toggles
                    // it.
                    string styleValue = dr["BuyBook"].ToString().Equals("1") ? "" : "style='display:none'";
                    sb.AppendLine("<li id='liReceiveBookWay'" + styleValue + " ><p>领取教材方式</p>");
                    sb.AppendLine(this.GetReceiveBookWay(dr["ReceiveBookWay"].ToString(), disabled));
                    sb.AppendLine("</li>");
                    // These payment radios carry no value attribute, so they are told apart only
                    // by their ids PayMode_1 to PayMode_4. The matching PayMode code 1, 2, 3 or 4
                    // decides which one is checked.
                    sb.AppendLine("<li><p>我准备采用的支付方式</p><input type=\"radio\" id=\"PayMode_1\" " + disabled + " class=\"Null\" name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label id=\"lblPayMode_1\"  for=\"PayMode_1\">现金</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label id=\"lblPayMode_2\"  for=\"PayMode_2\">支票</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_3\"  for=\"PayMode_3\">汇款</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_4\"  for=\"PayMode_4\">银行转账</label>");
                    sb.AppendLine(" </li>");
                    sb.AppendLine("<li><p>领取收据方式</p>");
                    sb.AppendLine(this.GetReceiveReceiptWay(dr["ReceiveReceiptWay"].ToString(), disabled));
                    sb.AppendLine("</li>");
                    break;
                case 2:
                    break;
                case 3:
                    //申请酒店
                    string disabledHotel = dr["HotelDateModify"].ToString() == "1" ? "" : " disabled='true' ";

                    string display = "";
                    if (dr["IsHotelFeeUnion"].ToString() == "1" || !IsHotel)//是否酒店统一费用
                    {
                        display = "style=\"display:none;\"";
                    }
                    // The stay-type radios and labels are hidden but still carry the stored
                    // choice. When Session IsLocal is "1", single and shared are disabled but "not
                    // staying" is not. The date div is shown only when sum > 0 and IsShowHotel is
                    // not "0". For example, sum 2 with IsShowHotel "1" shows it, while sum 0 hides
                    // it. The date pickers bound InDate by OutDate and an element with id
                    // MinInDate, and OutDate by InDate and MaxOutDate. Dates are written as
                    // yyyy-MM-dd, and the hotel list item is appended after this item.
                    sb.AppendLine("<li><p style=\"display:none\">住宿意向</p> <input style=\"display:none\" type=\"radio\" id=\"IsHotel_1\" value='1' class=\"Null\" name=\"IsHotel\" onclick='_trclass.ShowHotel(this)' " + (dr["IsHotel"].ToString() == "1" ? "checked=\"checked\"" : "") + "  " + (Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + " ><label style=\"display:none\" for=\"IsHotel_1\" " + (Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + ">单住</label><input style=\"display:none\" type=\"radio\" id=\"IsHotel_2\" value='1' class=\"Null\" name=\"IsHotel\" onclick='_trclass.ShowHotel(this)' " + (dr["IsHotel"].ToString() == "2" ? "checked=\"checked\"" : "") + "  " + (Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + " ><label style=\"display:none\" for=\"IsHotel_2\" " + (Session["IsLocal"].ToString().Equals("1") ? " disabled=disabled " : string.Empty) + ">合住</label><input style=\"display:none\" type=\"radio\" id=\"IsHotel_0\" value='0' class=\"Null\" name=\"IsHotel\" onclick='_trclass.ShowHotel(this)' " + (dr["IsHotel"].ToString() == "0" ? "checked=\"checked\"" : "") + " ><label style=\"display:none\" for=\"IsHotel_0\">不住</label><span id=\"InOutDate\" style=\"display:" + (!IsHotel ? "none" : "") + "\"></span><div id='rzrq' " + ((sum > 0 && IsShowHotel != "0" ? "" : "style=\"display:none;\"")) + "> <p>住宿入住日期 </p><input  " + disabledHotel + " type=\"text\" id=\"InDate\"  value= \"" + PublicFuction.CNullToDate(dr["InDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\" onFocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'OutDate\\')}',minDate:'#F{$dp.$D(\\'MinInDate\\')}'})\" style=\"width:90px\" onchange='_trclass.ShowHotel(this)' maxlength=\"100\" /> 离开日期 <input type=\"text\" id=\"OutDate\" " + disabledHotel + "  value= \"" + PublicFuction.CNullToDate(dr["OutDate"], "yyyy-MM-dd") + "\"  class=\"DTB Wdate\" onFocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'InDate\\')}',maxDate:'#F{$dp.$D(\\'MaxOutDate\\')}'})\" style=\"width:90px\"  onchange='_trclass.ShowHotel(this)' maxlength=\"100\" /></div></li>" + this.GetHotelList(PublicFuction.CNullToStr(dr["ResourceID"]), PublicFuction.CNullToStr(dr["TrainingClassID"]), PublicFuction.CNullToStr(dr["MeetPlaceID"])));
                    //申请用餐

                    sb.AppendLine("<li" + (dr["IsShowMeals"].ToString() == "1" ? "" : " style='display:none' ") + " ><p>" + (RegType == 4 ? "是否用25日晚餐" : "是否用餐") + "</p>");
                    // Only the radio that matches the stored value is rendered, so the preview
                    // shows the choice without the alternative. If IsMeal is neither "1" nor "0",
                    // for example empty, the item has a heading but no radio.
                    if (dr["IsMeal"].ToString() == "1")
                        sb.AppendLine("<input  type=\"radio\" id='IsMeal_1'  name=\"IsMeal\" onclick='_trclass.ShowMeal(this)'  value='1' " + (dr["IsMeal"].ToString() == "1" ? "checked=\"checked\"" : "") + "><lable for='IsMeal_1'>用餐</lable>");
                    if (dr["IsMeal"].ToString() == "0")
                        sb.AppendLine("<input  type=\"radio\" id='IsMeal_0'  name=\"IsMeal\" onclick='_trclass.ShowMeal(this)'  value='0' " + (dr["IsMeal"].ToString() == "0" ? "checked=\"checked\"" : "") + "><lable for='IsMeal_0'>不用餐</lable>");
                    sb.AppendLine("</li>");

                    // Visits follow the same pattern as meals. The item is visible only when
                    // IsShowVisit is "1", the heading text changes for RegType 4, and only the
                    // radio that matches IsVisit is emitted.
                    sb.AppendLine("<li" + (dr["IsShowVisit"].ToString() == "1" ? "" : " style='display:none' ") + " ><p>" + (RegType == 4 ? "是否26日参观" : "是否参观") + "</p>");
                    if (dr["IsVisit"].ToString() == "1")
                        sb.AppendLine("<input  type=\"radio\" id='IsVisit_1'  name=\"IsVisit\" onclick='_trclass.ShowMeal(this)'  value='1' " + (dr["IsVisit"].ToString() == "1" ? "checked=\"checked\"" : "") + "><lable for='IsVisit_1'>参观</lable>");
                    if (dr["IsVisit"].ToString() == "0")
                        sb.AppendLine("<input  type=\"radio\" id='IsVisit_0'  name=\"IsVisit\" onclick='_trclass.ShowMeal(this)'  value='0' " + (dr["IsVisit"].ToString() == "0" ? "checked=\"checked\"" : "") + "><lable for='IsVisit_0'>不参观</lable>");
                    sb.AppendLine("</li>");
                    //住宿费金额
                    sb.AppendLine("<li id='liFeeUnion' style='display:none'  > <p>住宿费金额</p>");
                    sb.AppendLine("<span id=\"spnFeeUnion\">");
                    sb.AppendLine("  <input type=\"text\" id=\"txtHotelFee\" readonly='true' style=\"width:60;font-size:13pt;color:Blue;\" value='0.00' />（办理住宿时由酒店统一收取，并开具发票）");
                    sb.AppendLine("</span>");
                    sb.AppendLine("</li>");

                    // In the hotel branch the whole payment item is hidden. Options 1 to 3 are
                    // also hidden individually, while option 4 relies only on the hidden li. The
                    // ids match those of case 1, so client code addressing PayMode_n finds either
                    // set.
                    sb.AppendLine("<li style='display:none;'><p>我准备采用的支付方式</p><input type=\"radio\" id=\"PayMode_1\" " + disabled + " class=\"Null\" style=\"display:none\" name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? "  checked=\"checked\" " : "") + " ><label id=\"lblPayMode_1\"  for=\"PayMode_1\" style=\"display:none\">现金</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " style=\"display:none\" ><label id=\"lblPayMode_2\"  for=\"PayMode_2\" style=\"display:none\">支票</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + " style=\"display:none\"><label id=\"lblPayMode_3\"  for=\"PayMode_3\" style=\"display:none\">汇款</label>");
                    sb.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" " + disabled + " name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label id=\"lblPayMode_4\"  for=\"PayMode_4\">银行转账</label>");
                    sb.AppendLine(" </li>");
                    sb.AppendLine("<li style='height:40px;display:none;'><p>特殊要求(如饮食、住宿) </p>");
                    // The stored text is HTML-encoded before it goes into the hidden textarea, so
                    // markup in SpecialRequirements appears as literal text.
                    sb.AppendLine("     <textarea  id=\"txtSpecialRequirements\" style='height:35px;width:300px;'>" + System.Web.HttpUtility.HtmlEncode(dr["SpecialRequirements"].ToString()) + "</textarea>");
                    sb.AppendLine("</li>");
                    sb.AppendLine("");
                    break;
            }
            // The invoice block is emitted for every TrainingClassType but sits in a hidden li.
            sb.AppendLine("<li  style='display:none'><p>是否需要发票</p>");
            sb.AppendLine("     <span style='float:left;'>");
            sb.AppendLine("         <input type=\"radio\" id=\"BillNeed_1\" " + disabled + " value='1' class=\"Null\" name=\"BillNeed\" onclick='_trclass.ShowBillNeed(1)' " + (dr["BillNeed"].ToString().Equals("1") ? " checked=\"true\" " : "") + " ><label for=\"BillNeed_1\" >需要</label>");
            sb.AppendLine("         <input type=\"radio\" id=\"BillNeed_0\" " + disabled + " value='0' class=\"Null\" name=\"BillNeed\" onclick='_trclass.ShowBillNeed(0)' " + (dr["BillNeed"].ToString().Equals("0") ? " checked=\"true\" " : "") + "><label for=\"BillNeed_0\" >不需要</label>");
            sb.AppendLine("     </span>");
            // The details span is visible only when BillNeed is "1". The radios call ShowBillNeed
            // with 1 or 0 so that client script can toggle it.
            sb.AppendLine("     <span style='float:left; " + (!dr["BillNeed"].ToString().Equals("1") ? "display:none" : "") + "' id='spnBillNeed'>");
            // Invoice values are HTML-encoded before they are placed inside single-quoted value
            // attributes.
            sb.AppendLine("         &nbsp;发票抬头<font style='color:red'>*</font><input " + disabled + "  type='text' id='txtBillHead' value='" + System.Web.HttpUtility.HtmlEncode(dr["BillHead"].ToString()) + "' />&nbsp;邮寄地址<font style='color:red'>*</font><input type='text' " + disabled + "  id='txtBillAddress' value='" + System.Web.HttpUtility.HtmlEncode(dr["BillAddress"].ToString()) + "'/> <br/>");
            sb.AppendLine("         &nbsp;联 系 人<font style='color:red'>*</font><input " + disabled + "  type='text' id='txtBillLinkMan' value='" + System.Web.HttpUtility.HtmlEncode(dr["BillLinkMan"].ToString()) + "' />&nbsp;联系电话<font style='color:red'>*</font><input type='text' " + disabled + "  id='txtBillPhone' value='" + System.Web.HttpUtility.HtmlEncode(dr["BillPhone"].ToString()) + "'/>");
            sb.AppendLine("     </span>");
            sb.AppendLine("</li>");
            sb.AppendLine("</ul> </div>");
            return sb.ToString();
        }
        /// <summary>
        /// 获取酒店选择
        /// </summary>
        /// <returns></returns>
        private string GetHotelList(string ResourceID, string TrainingClassID, String MeetPlaceID)
        {
            // The method returns an empty string when the query yields null or no rows, so the
            // caller appends no hotel item at all.
            string stemp = "";
            Meeting_TrainingClass mMtc = new Meeting_TrainingClass();
            DataTable dt = mMtc.GetMeetHotel(ResourceID, TrainingClassID);
            if (dt != null && dt.Rows.Count > 0)
            {
                stemp += "<li><p>酒店意向</p>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A hotel is pre-checked when its ID text equals MeetPlaceID. With no match,
                    // none is checked.
                    string ts = PublicFuction.CNullToStr(dt.Rows[i]["ID"]) == MeetPlaceID ? " checked" : "";
                    // Radio ids use the row index, MeetPlace_0, MeetPlace_1 and so on, while the
                    // submitted value is the hotel ID. All radios share the name MeetPlaceID, so
                    // only one can be chosen.
                    stemp += "<input  type=\"radio\" id=\"MeetPlace_" + i + "\"  name=\"MeetPlaceID\"  value=\"" + dt.Rows[i]["ID"] + "\" " + ts + " ><span for=\"MeetPlace_" + i + "\">" + dt.Rows[i]["HotelName"] + "</span>";
                }
                stemp += "</li>";
            }
            return stemp;
        }

        private string GetReceiveBookWay(string checkValue, string disabled)
        {
            StringBuilder sb = new StringBuilder();
            SystemParamValue mSpv = new SystemParamValue();
            // The options come from the parameter group passed to queryParam, with one radio per
            // row in query order.
            DataTable dt = mSpv.queryParam(10601501);
            string strChecked;
            foreach (DataRow dr in dt.Rows)
            {
                // The radio whose ParamValueID equals checkValue is checked. An empty or unknown
                // checkValue leaves none checked.
                strChecked = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                // ParamValueID supplies both the id suffix and the submitted value, and all radios
                // share the name rdReceiveBookWay.
                sb.AppendLine("<input type=\"radio\" id=\"rdReceiveBookWay_" + dr["ParamValueID"].ToString() + "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"rdReceiveBookWay\" " + strChecked + " >");
                sb.AppendLine("<label for=\"rdReceiveBookWay_" + dr["ParamValueID"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
            }
            return sb.ToString();
        }

        private string GetReceiveReceiptWay(string checkValue, string disabled)
        {
            StringBuilder sb = new StringBuilder();
            SystemParamValue mSpv = new SystemParamValue();
            // This method mirrors GetReceiveBookWay but queries a different parameter group and
            // uses the rdReceiveReceiptWay name and id prefix.
            DataTable dt = mSpv.queryParam(10601502);
            string strChecked;
            foreach (DataRow dr in dt.Rows)
            {
                // As in GetReceiveBookWay, a radio is checked only on an exact text match with
                // checkValue.
                strChecked = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sb.AppendLine("<input type=\"radio\" id=\"rdReceiveReceiptWay_" + dr["ParamValueID"].ToString() + "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"rdReceiveReceiptWay\" " + strChecked + " >");
                sb.AppendLine("<label for=\"rdReceiveReceiptWay_" + dr["ParamValueID"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
            }
            return sb.ToString();
        }


        /// <summary>
        /// 生成预览页面
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetRegisterView(string MemberRegisterID, DataRow dr, string IsShowHotel)
        {
            // IsMeetSite defaults to "0" when the row's table lacks that column, so rows without
            // it still render, minus the session column.
            string IsMeetSite = "0";
            if (dr.Table.Columns.Contains("IsMeetSite")) IsMeetSite = PublicFuction.CNullToStr(dr["IsMeetSite"]);


            // The attachment list is fetched before branching, but only the member-type "1" branch
            // renders it.
            string[] strAttachFile = GetFileAttach(MemberRegisterID);//外部报名附件文件
            StringBuilder sb = new StringBuilder();

            // For member type "1", the method renders the member table, the option block with the
            // counted sum, the attachments and a back button. Every other member type gets only
            // the option block with sum 0, which keeps the hotel date div hidden, plus the back
            // button.
            if (Session["MemberType"].ToString().Equals("1"))
            {

                sb.Append("<div class=\"textcenter\"><div class=\"title\">报名人员</div><table class=\"Grid\" id=\"MemberList\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
                // The session header cell is added under the same IsMeetSite test as the row cell,
                // so column counts stay aligned.
                sb.Append("<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>其他电话</td><td>住宿标准</td>" + (IsMeetSite == "1" ? "<td>会议场次</td>" : "") + "</tr>");
                Meeting_MemberRegister mMem = new Meeting_MemberRegister();
                DataTable dt = mMem.QueryByMemberRegisterID(MemberRegisterID);
                SystemParamValue mSpv = new SystemParamValue();
                DataTable dtjobtitle = mSpv.queryParam(10400501);
                // sum counts members whose Is_Hotel is "1" or "2". For example, members with 1, 3
                // and 0 give sum 1. Codes 3 and 5 are displayed but not counted, and sum then
                // drives the visibility of the hotel date div.
                int sum = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("<tr>");
                    sb.Append("<td>" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["MemberName"].ToString()) + "</td>");
                    sb.Append("<td>" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["CardID"].ToString()) + "</td>");
                    // A JobTitle of "0" means the free-text OtherJobTitle is shown, otherwise
                    // JobTitleName. This matches the "0" option that GetJobTitle appends.
                    sb.Append("<td>" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["JobTitle"].ToString().Equals("0") ? dt.Rows[i]["OtherJobTitle"].ToString() : dt.Rows[i]["JobTitleName"].ToString()) + "</td>");
                    sb.Append("<td>" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["Mobile"].ToString()) + "</td>");
                    sb.Append("<td>" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["Phone"].ToString()) + "</td>");
                    // The code mapping is 1 single, 2 shared, 3 standard single, 5 assigned. Any
                    // other value, including empty or 4, displays as not staying.
                    sb.Append("<td>" + (dt.Rows[i]["Is_Hotel"].ToString() == "1" ? "单住" : dt.Rows[i]["Is_Hotel"].ToString() == "2" ? "合住" : dt.Rows[i]["Is_Hotel"].ToString() == "3" ? "标间（单）" : dt.Rows[i]["Is_Hotel"].ToString() == "5" ? "统一分配" : "不住") + "</td>");
                    sb.Append(IsMeetSite == "1" ? "<td>" + GetMeetSiteStr(dt.Rows[i]["MeetSite2"]) + "</td>" : "");//参会场次
                    sb.Append("</tr>");
                    if (dt.Rows[i]["Is_Hotel"].ToString() == "1" || dt.Rows[i]["Is_Hotel"].ToString() == "2")
                        sum++;
                }
                sb.Append("</table>");
                sb.Append("</div>");
                // This empty div is a placeholder with id membercount and receives no content
                // here.
                sb.Append("<div id=\"membercount\"></div>");

                /**
                 * 下部 单选 
                 */


                sb.Append(getNewPayModeHtml(dr, 1, sum, IsShowHotel));

                //报名附件
                sb.Append(GetAttachHtml(strAttachFile, true, MemberRegisterID));
                //保存按钮
                sb.Append("<div class=\"operation\"><input type=\"button\" class='submit' onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }
            else
            {
                //支付方式
                sb.Append(getNewPayModeHtml(dr, 1, 0, IsShowHotel));
                //保存按钮
                sb.Append("<div class=\"operation\"><input type=\"button\" class='submit' onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }
            // Both branches return the accumulated markup, which the caller presumably shows in a
            // window closed by the _window.hide() button.
            return sb.ToString();
        }
        /// <summary>
        /// 获取场次
        /// </summary>
        /// <param name="oMeetSite"></param>
        /// <returns></returns>
        private string GetMeetSiteStr(object oMeetSite)
        {
            // A null value becomes a string through CNullToStr before matching.
            string strMeetSite = PublicFuction.CNullToStr(oMeetSite);
            string stemp = "";
            /*
1：主论坛 2:展会 3:分论坛
[会议DIY]是否展会[会议DIY]涉及场次-IsMeetSite-2
[会议DIY]参会场次-MeetSite-3*/

            if (RegType == 4)
            {
                // Codes are matched as ",n,", so the stored string must wrap every code in commas.
                // For example, ",1,3," gives three labels joined as "...;...;" in code order,
                // while "1,3" matches nothing. The output keeps a trailing semicolon and is empty
                // when no code matches.
                if (strMeetSite.Contains(",1,")) stemp += "展商;";
                if (strMeetSite.Contains(",2,")) stemp += "分论坛;";
                if (strMeetSite.Contains(",3,")) stemp += "观众;";
            }
            else
            {
                // The same codes 1 to 3 map to different labels when RegType is not 4.
                if (strMeetSite.Contains(",1,")) stemp += "主论坛;";
                if (strMeetSite.Contains(",2,")) stemp += "展会;";
                if (strMeetSite.Contains(",3,")) stemp += "分论坛;";
            }


            return stemp;
        }

        /// <summary>
        /// 获取职位
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="SID"></param>
        /// <returns></returns>
        private string GetJobTitle(DataTable dt, string SID)
        {
            // One option is built per row, and an option is selected when its ParamValueID equals
            // SID.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<option value=\"" + dt.Rows[i]["ParamValueID"].ToString() + "\" " + (SID.Equals(dt.Rows[i]["ParamValueID"].ToString()) ? "selected" : "") + ">" + dt.Rows[i]["ParamValueName"].ToString() + "</option>");
            }
            // The "other" option with value 0 is always appended last and is selected when SID is
            // "0". It pairs with the JobTitle "0" case in the member table.
            sb.Append("<option value=\"0\" " + (SID.Equals("0") ? "selected" : "") + ">其他</option>");
            return sb.ToString();
        }

        private string GetEducation(DataTable dt, string SID)
        {
            // This builds the same per-row options as GetJobTitle but without an extra "other"
            // entry, so an SID with no matching row selects nothing.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<option value=\"" + dt.Rows[i]["ParamValueID"].ToString() + "\" " + (SID.Equals(dt.Rows[i]["ParamValueID"].ToString()) ? "selected" : "") + ">" + dt.Rows[i]["ParamValueName"].ToString() + "</option>");
            }
            return sb.ToString();
        }
        private string GetYear(int iYear)
        {
            StringBuilder sb = new StringBuilder();

            // The range runs from 60 years before the server's current year up to that year
            // inclusive, giving 61 options in ascending order. For a current year Y, the options
            // are Y-60 to Y.
            int iNowYear = DateTime.Now.Year;
            int idYear = iNowYear - 60;
            while (idYear <= iNowYear)
            {
                // A year is selected only when it equals iYear exactly. A year outside the range,
                // or 0, leaves the browser's default first option.
                sb.Append("<option value=\"" + idYear + "\" " + (idYear == iYear ? " selected " : "") + ">" + idYear + "年</option>");
                idYear++;
            }
            return sb.ToString();
        }

        private string GetMonth(int iMonth)
        {
            StringBuilder sb = new StringBuilder();

            // Months 1 to 12 are emitted, and an iMonth outside that range selects none.
            for (int i = 1; i <= 12; i++)
            {
                sb.Append("<option value=\"" + i + "\" " + (i == iMonth ? " selected " : "") + ">" + i + "月</option>");
            }
            return sb.ToString();
        }

        private string GetCertificate(string checkVal)
        {
            StringBuilder sb = new StringBuilder();

            TrainingClass mCla = new TrainingClass();
            // Certificate options take their value from the ParamValue column, unlike the other
            // lists here, which use ParamValueID.
            DataTable dt = mCla.GetCertificate();
            foreach (DataRow dr in dt.Rows)
            {
                sb.AppendLine("<option value=\"" + dr["ParamValue"].ToString() + "\" " + (dr["ParamValue"].ToString() == checkVal ? " selected='true' " : "") + ">" + dr["ParamValueName"].ToString() + "</option>");
            }
            // The placeholder option comes last and is selected when checkVal parses to zero or
            // less. Int32.Parse throws on an empty or non-numeric checkVal, so callers must pass
            // an integer string.
            sb.AppendLine("<option value=\"\" " + (System.Int32.Parse(checkVal) <= 0 ? "  selected='true' " : "") + ">--请选择--</option>");

            return sb.ToString();
        }
        #endregion
    }
}
