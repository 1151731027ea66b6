/*
 * Builds the HTML registration forms for four registration modes as strings, filling each field
 * from one member's DataRow. Each method turns a disable flag into an attribute fragment and
 * appends markup line by line to a StringBuilder. It fills selects from lookup tables through
 * helpers such as GetJobTitle, HTML-encodes the member values it places into value attributes, and
 * returns the whole form. The third and fourth methods also read the RegType member or call
 * GetMemberProperty, so the fields that appear depend on state outside the DataRow.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraTra.Common;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SelraTra.Meeting
{
    public partial class AjaxWeb
    {
        #region 获取报名的Html块
        /// <summary>
        /// 报名方式一
        /// </summary>
        /// <param name="dtEducation">学历</param>
        /// <param name="dtJobTitle">职务</param>
        private string GetHtmlTrainingClassType1(DataRow Member, DataTable dtJobTitle, DataTable dtEducation, DataTable dtMajor, bool disable)
        {
            // When disable is true, this fragment is spliced into each editable control so the
            // form renders read-only; otherwise a single space keeps the attribute list well
            // formed. The name input is always disabled regardless of this flag.
            string DisableStr = disable == true ? " disabled=\"disabled\" " : " ";
            StringBuilder strreg = new StringBuilder();

            // The form, fieldset and table layout here is the same as in GetHtmlTrainingClassType3
            // and GetHtmlTrainingClassType4; only the rows inside the table differ between the
            // methods.
            strreg.AppendLine("<form id=myform >");
            strreg.AppendLine("     <div class=\"textcenter\">");
            strreg.AppendLine("         <fieldset class=\"member\" name=\"member\" >");
            strreg.AppendLine("             <legend style=\"text-align:center;color:#da1905;\">");
            strreg.AppendLine("                 <span style=\"padding-left:5px;font-size:12px;\"><b>报名信息</b></span>");
            strreg.AppendLine("             </legend>");
            strreg.AppendLine("             <div class=\"form\" id=\"member\" style='height:100%;' >");
            strreg.AppendLine("                 <table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\">");
            strreg.AppendLine("                     <tr>");
            // GetEducation receives the lookup table and the member's current education value, and
            // its output is placed directly between the select tags, so it has to yield option
            // markup with the current value selected.
            strreg.AppendLine("                         <td ><p>学历</p><select  name=\"Education\" " + DisableStr + " id=\"Education\" runat=\"server\" style=\"width:70px\" class=\"SPT\">" + GetEducation(dtEducation, Member["Education"].ToString()) + "</select><span class=\"red\">*</span></td>");
            // An empty BeginWorkDate, including DBNull, whose ToString is empty, falls back to the
            // current year and month. Otherwise DateTime.Parse reads the value, so "2010-03-15"
            // preselects year 2010 and month 3, and text that cannot be parsed throws
            // FormatException before any markup is returned.
            strreg.AppendLine("                         <td ><p>从业时间</p><select name=\"WorkDateYear\" " + DisableStr + " id=\"WorkDateYear\" runat=\"server\" style=\"width: 65px;\">" + GetYear(Member["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Now.Year : DateTime.Parse(Member["BeginWorkDate"].ToString()).Year) + "</select><select name=\"WorkDateMonth\" id=\"WorkDateMonth\" " + DisableStr + " runat=\"server\" style=\"width: 55px;\">" + this.GetMonth(Member["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Now.Month : DateTime.Parse(Member["BeginWorkDate"].ToString()).Month) + " </select><span class=\"red\">*</span></td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            strreg.AppendLine("                         <td >");
            // The member name is shown for display only: the input is always disabled and has no
            // name attribute, so it is not posted with the form.
            strreg.AppendLine("                                <p>姓名</p> <input type=\"text\"  value='" + HttpUtility.HtmlEncode(Member["MemberName"].ToString()) + "' disabled='true' class=\"IPT\" />");
            strreg.AppendLine("                         </td>");
            strreg.AppendLine("                         <td >");
            // The "please specify" span is visible only when CNullToInt of the stored JobTitle is
            // zero or less, and it is hidden for any positive value. The onchange call passes both
            // selectors to the client-side _reg.chg handler so the span can follow later changes
            // to the select.
            strreg.AppendLine("                                 <p>职务</p> <select  name=\"JobTitle\" id=\"JobTitle\" " + DisableStr + " runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\">" + (GetJobTitle(dtJobTitle, Member["JobTitle"].ToString())) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(Member["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" " + DisableStr + " type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + HttpUtility.HtmlEncode(Member["OtherJobTitle"].ToString()) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  /></span><span class=\"red\">*</span>");
            strreg.AppendLine("                         </td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            // The datatype, min and msg attributes carry per-field rule names and messages as
            // plain attributes in the markup; nothing in this method checks the values on the
            // server.
            strreg.AppendLine("                         <td ><p>联系地址</p> <input type=\"text\" " + DisableStr + "  name=\"Address\" id=\"Address\" maxlength=\"100\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Address"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span> </td>");
            strreg.AppendLine("                         <td ><p>邮编</p> <input type=\"text\"  name=\"PostCode\" " + DisableStr + " id=\"PostCode\" maxlength=\"6\" \" style=\"width:65px;\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode(Member["PostCode"].ToString()) + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> </td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");

            // The stored fax is split on '-': "010-12345678" gives area "010" and number
            // "12345678". A value with no dash leaves the area empty and puts the whole value in
            // the number box. With more than one dash, only the first two pieces are used.
            strreg.AppendLine("                         <td><p>传真</p> <input type=\"text\"  name=\"FaxArea\" " + DisableStr + " id=\"FaxArea\" maxlength=\"4\" style=\"width:32px;\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Fax"].ToString().Split('-').Length <= 1 ? "" : Member["Fax"].ToString().Split('-')[0]) + "\"  /> -<input type=\"text\"  name=\"Fax\" " + DisableStr + " id=\"Fax\" maxlength=\"20\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode( Member["Fax"].ToString().Split('-').Length <= 1 ? Member["Fax"].ToString() : Member["Fax"].ToString().Split('-')[1] ) + "\" /></td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                 </table>");
            strreg.AppendLine("             </div>");
            strreg.AppendLine("         </fieldset>");
            strreg.AppendLine("     </div>");
            strreg.AppendLine("</form>");
            strreg.AppendLine("");
            // The returned string is a complete form element with the fixed id myform.
            return strreg.ToString();
        }

        /// <summary>
        /// 报名方式二
        /// </summary>
        /// <param name="dtJobTitle">职务</param>
        private string GetHtmlTrainingClassType2(DataRow Member, DataTable dtJobTitle, bool disable)
        {
            // Unlike the other methods, this fragment has no leading space, so it relies on the
            // markup around each insertion point for separation.
            string DisableStr = disable == true ? "disabled=\"disabled\" " : "";
            StringBuilder strreg = new StringBuilder();
            strreg.AppendLine("<form id=myform >");
            strreg.AppendLine("     <ul>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p>姓名</p>");
            // The name comes from Session["MemberName"] instead of the Member row, so this method
            // needs that session entry to be set, not only the DataRow.
            strreg.AppendLine("             <input type=\"text\"  value='" + HttpUtility.HtmlEncode(Session["MemberName"].ToString()) + "' disabled='true' class=\"LPT\" />");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p>职务</p>");
            // The job-title select and its "please specify" span follow the same rule as in the
            // other modes: the span is shown when CNullToInt of JobTitle is zero or less.
            strreg.AppendLine("             <select  name=\"JobTitle\" id=\"JobTitle\"" + DisableStr + " class=\"LPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\">" + (GetJobTitle(dtJobTitle, Member["JobTitle"].ToString())) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(Member["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + HttpUtility.HtmlEncode(Member["OtherJobTitle"].ToString()) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  /></span><span class=\"red\">*</span>");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p>固定电话</p>");
            // This list layout is the only mode with a landline Phone field. It has no fax fields
            // and no table, and the fields are laid out as list items.
            strreg.AppendLine("             <input type=\"text\"  name=\"Phone\" id=\"Phone\""+DisableStr +" maxlength=\"20\"  class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Phone"].ToString()) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入固定电话\" /><span class=\"red\">*</span>");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p>手机</p>");
            strreg.AppendLine("             <input type=\"text\"  name=\"Mobile\" id=\"Mobile\""+DisableStr +" maxlength=\"100\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Mobile"].ToString()) + "\"  datatype=\"Mobile\" min=\"1\" msg=\"请输入手机号码\" /><span class=\"red\">*</span>");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p> 联系地址</p>");
            strreg.AppendLine("             <input type=\"text\"  name=\"Address\" id=\"Address\""+DisableStr +" maxlength=\"100\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Address"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span>");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("         <li>");
            strreg.AppendLine("             <p> 邮编</p>");
            strreg.AppendLine("             <input type=\"text\"  name=\"PostCode\" id=\"PostCode\""+DisableStr +" maxlength=\"6\" \" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["PostCode"].ToString()) + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> ");
            strreg.AppendLine("         </li>");
            strreg.AppendLine("     </ul>");
            strreg.AppendLine("</form>");

            // The form carries no education, work-date or address-split fields, so the code that
            // reads the posted form has to accept a smaller set of fields in this mode.
            return strreg.ToString();
        }

        /// <summary>
        /// 报名方式三
        /// </summary>
        /// <param name="dtEducation">学历</param>
        /// <param name="dtJobTitle">职务</param>
        private string GetHtmlTrainingClassType3(DataRow Member, DataTable dtJobTitle, DataTable dtEducation, DataTable dtMajor, bool disable,string IsHotel,string IsMeetSite,string strRoom)
        {
            // Besides the usual inputs, this mode takes two visibility switches and a room
            // fragment. IsHotel and IsMeetSite hide their sections only when they equal exactly
            // "0", and any other value, including null, shows them.
            string DisableStr = disable == true ? " disabled=\"disabled\" " : " ";
            // The hotel style is applied to the div that wraps the lodging select, so hiding it
            // also hides strRoom, which is placed inside that div.
            string HotelStyle = (IsHotel == "0" ? "style='display:none;'" : "");
            // This style goes on the whole meeting-site table row, so hiding it removes the row
            // label and every checkbox built below.
            string IsMeetSiteStyle = (IsMeetSite == "0" ? "style='display:none;'" : "");
            string IsMeetSiteCtrl = "";
            // The meeting-site choices are read from the system parameter store with a fixed
            // parameter id, and one checkbox is made for each returned row.
            DataTable dt = new SystemParamValue().queryParam(10701009);
            foreach (DataRow dr in dt.Rows)
            {
                // All checkboxes share the name "MeetSite-1", so the checked values are posted
                // together under one name. Each id is "MeetSite-1" followed by ParamValueID, so id
                // 3 becomes "MeetSite-13". A box is checked when Member["MeetSite"] contains
                // ",id,", so the stored list must be wrapped in commas: ",3,7," checks 3 and 7,
                // but "3,7" checks neither.
                IsMeetSiteCtrl += "<input type=\"checkbox\" id=\"MeetSite-" + "1" + dr["ParamValueID"] + "\" name=\"MeetSite-" + "1" + "\" value=\"" + dr["ParamValueID"] + "\"  " + (Member["MeetSite"].ToString().IndexOf("," + dr["ParamValueID"] + ",") >= 0 ? "checked" : "") + "   /><label for=\"MeetSite-" + "1" + dr["ParamValueID"] + "\">" + dr["ParamValueName"] + "&nbsp; </label>";
            }
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.AppendLine("<form id=myform >");
            sbHtml.AppendLine("     <div class=\"textcenter\">");
            sbHtml.AppendLine("         <fieldset class=\"member\" name=\"member\" >");
            sbHtml.AppendLine("             <legend style=\"text-align:center;color:#da1905;\">");
            sbHtml.AppendLine("                 <span style=\"padding-left:5px;font-size:12px;\"><b>报名信息</b></span>");
            sbHtml.AppendLine("             </legend>");
            sbHtml.AppendLine("             <div class=\"form\" id=\"member\" style='height:100%;' >");
            sbHtml.AppendLine("                 <table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\">");
            sbHtml.AppendLine("                     <tr>");
            sbHtml.AppendLine("                         <td  width=\"45%\">");
            // The name input here works like the one in GetHtmlTrainingClassType1: it is always
            // disabled and has no name attribute, so it is not posted.
            sbHtml.AppendLine("                                <p>人员姓名</p> <input type=\"text\"  value='" + HttpUtility.HtmlEncode(Member["MemberName"].ToString()) + "' disabled='true' class=\"IPT\" style=\"width:150px;\" />");
            sbHtml.AppendLine("                         </td>");
            sbHtml.AppendLine("                         <td  width=\"55%\">");
            sbHtml.AppendLine("                                 <p>人员职务</p> <select  name=\"JobTitle\" id=\"JobTitle\" " + DisableStr + " runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\" style=\"width:155px;\">" + GetJobTitle(dtJobTitle, Member["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(Member["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" " + DisableStr + " type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + HttpUtility.HtmlEncode(Member["OtherJobTitle"].ToString()) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  /></span><span class=\"red\">*</span>");
            sbHtml.AppendLine("                         </td>");
            sbHtml.AppendLine("                     </tr>");

            // RegType 6 adds a row for mobile and ID card number, and it also adds the work-unit
            // row near the end, so this mode collects the most personal fields.
            if (this.RegType == 6)
            {
                sbHtml.AppendLine("                     <tr>");
                sbHtml.AppendLine("                     <td ><p> 手机号码</p><input type=\"text\" " + DisableStr + "   name=\"Mobile\" id=\"Mobile\"  maxlength=\"11\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Mobile"].ToString()) + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入正确的手机\" style=\"width:150px;\"  /><span class=\"red\">*</span></td>");
                sbHtml.AppendLine("                     <td ><p> 身份证号</p><input type=\"text\" " + DisableStr + "   name=\"CardID\" id=\"CardID\"  maxlength=\"26\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["CardID"].ToString()) + "\" datatype=\"IdCard\" min=\"1\" msg=\"请输入正确的身份证号\" style=\"width:150px;\"  /><span class=\"red\">*</span></td>");
                sbHtml.AppendLine("                     </tr>");
            }
            sbHtml.AppendLine("                     <tr>");
            // For RegType 3 the first cell of this row holds a mobile input in place of the fax
            // pair. Its maxlength of 11 is fixed, while the format rule is left to the datatype
            // attribute.
            if (this.RegType == 3) sbHtml.AppendLine("                         <td><p>手机号码</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile\" maxlength=\"11\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Mobile"].ToString()) + "\"  datatype=\"Mobile\"  min=\"1\" msg=\"请输入手机\" style=\"width:150px;\"  /> <span class=\"red\">*</span> </td>");
            else
            {
                // The fax is split on '-' the same way as in GetHtmlTrainingClassType1, so a value
                // with no dash appears whole in the number box and the area box is empty.
                sbHtml.AppendLine("                         <td><p>传真号码</p> <input type=\"text\"  name=\"FaxArea\" " + DisableStr + " id=\"FaxArea\" maxlength=\"4\" style=\"width:32px;\" class=\"IPT\"  value=\"" +  HttpUtility.HtmlEncode(Member["Fax"].ToString().Split('-').Length <= 1 ? "" : Member["Fax"].ToString().Split('-')[0])  + "\" /> -<input type=\"text\"  name=\"Fax\" " + DisableStr + " id=\"Fax\" maxlength=\"20\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode( Member["Fax"].ToString().Split('-').Length <= 1 ? Member["Fax"].ToString() : Member["Fax"].ToString().Split('-')[1] )  + "\"/></td>");
            }
            // The lodging options depend on RegType. Options 1, 2 and 0 are always present, option
            // 3 appears only for RegType 4, and option 5 only for RegType 3. The stored Is_Hotel
            // value is compared as a string, so a stored "5" under RegType 4 matches no option.
            // strRoom is inserted as-is after the select.
            sbHtml.AppendLine("                         <td><div " + HotelStyle + "><p>住宿意向 </p><select  name=\"Is_Hotel\" id=\"Is_Hotel\" style=\"width:155px;\"><option value='1'  " + (Member["Is_Hotel"].ToString()=="1"?" selected='true' ":"") + ">单住</option><option value='2' " + (Member["Is_Hotel"].ToString() == "2" ? " selected='true' " : "") + ">合住</option>" + (this.RegType == 4 ? "<option value='3' " + (Member["Is_Hotel"].ToString() == "3" ? " selected='true' " : "") + ">标间（单）</option>" : "") + (this.RegType == 3 ? "<option value='5'  " + (Member["Is_Hotel"].ToString() == "5" ? " selected='true' " : "") + ">统一分配</option>" : "") + "<option value='0' " + (Member["Is_Hotel"].ToString() == "0" ? " selected='true' " : "") + ">不住</option></select><span class=\"red\">*</span>" + strRoom + "</div> </td>");
            sbHtml.AppendLine("                     </tr>");
            sbHtml.AppendLine("                     <tr>");
            sbHtml.AppendLine("                         <td ><p>联系地址</p> <input type=\"text\" " + DisableStr + "  name=\"Address\" id=\"Address\" maxlength=\"100\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Address"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span> </td>");
            sbHtml.AppendLine("                         <td ><p>邮政编码</p> <input type=\"text\"  name=\"PostCode\" " + DisableStr + " id=\"PostCode\" maxlength=\"6\" \" style=\"width:150px;\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode(Member["PostCode"].ToString()) + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\"  style=\"width:150px;\"/><span class=\"red\">*</span> </td>");
            sbHtml.AppendLine("                     </tr>");
            // The row's style attribute comes from IsMeetSite, so it is empty when the section is
            // shown and display:none when it is hidden.
            sbHtml.AppendLine("                     <tr " + IsMeetSiteStyle + ">");
            sbHtml.AppendLine("                         <td colspan=\"2\"><p>参会场次</p>" + IsMeetSiteCtrl + "</td>");
            sbHtml.AppendLine("                     </tr>");



            // The work-unit input has min and msg attributes but no datatype attribute, unlike the
            // other required fields built here.
            if (this.RegType == 6)
            {
                sbHtml.AppendLine("                     <tr>");
                sbHtml.AppendLine("                     <td  colspan=\"2\"><p> 工作单位</p><input type=\"text\" " + DisableStr + "   name=\"EntName\" id=\"EntName\"  maxlength=\"50\" class=\"LPT\"  value=\"" + HttpUtility.HtmlEncode(Member["EntName"].ToString()) + "\"  min=\"1\" msg=\"请输入工作单位\" style=\"width:506px;\"  /><span class=\"red\">*</span></td>");
                sbHtml.AppendLine("                     </tr>");
            }
            sbHtml.AppendLine("                 </table>");
            sbHtml.AppendLine("             </div>");
            sbHtml.AppendLine("         </fieldset>");
            sbHtml.AppendLine("     </div>");
            sbHtml.AppendLine("</form>");
            sbHtml.AppendLine("");
            return sbHtml.ToString();
        }
        /// <summary>
        /// 报名方式四
        /// </summary>
        /// <param name="dtEducation">学历</param>
        /// <param name="dtJobTitle">职务</param>
        private string GetHtmlTrainingClassType4(DataRow Member, DataTable dtJobTitle, DataTable dtEducation, DataTable dtMajor, bool disable)
        {
            // The disable fragment here reaches most editable controls. Markup produced by
            // GetMemberProperty gets the flag through its own parameter instead.
            string DisableStr = disable == true ? " disabled=\"disabled\" " : " ";
            StringBuilder strreg = new StringBuilder();

            strreg.AppendLine("<form id=myform >");
            strreg.AppendLine("     <div class=\"textcenter\">");
            strreg.AppendLine("         <fieldset class=\"member\" name=\"member\" >");
            strreg.AppendLine("             <legend style=\"text-align:center;color:#da1905;\">");
            strreg.AppendLine("                 <span style=\"padding-left:5px;font-size:12px;\"><b>报名信息</b></span>");
            strreg.AppendLine("             </legend>");
            strreg.AppendLine("             <div class=\"form\" id=\"member\" style='height:100%;' >");
            strreg.AppendLine("                 <table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\">");
            strreg.AppendLine("                     <tr>");
            strreg.AppendLine("                         <td colspan='2'>");
            // The first row holds whatever GetMemberProperty builds for this member, placed across
            // both columns. It receives an empty string and the same disable flag.
            strreg.AppendLine(this.GetMemberProperty(Member, "",disable));
            strreg.AppendLine("                         </td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            // The major select reuses GetJobTitle with the major table and the member's Major
            // value. Its "please specify" span follows the same rule as the job-title span: it is
            // shown when CNullToInt of Major is zero or less.
            strreg.AppendLine("                         <td ><p>专业</p><select name=\"Major\"  id=\"Major\" " + DisableStr + " style=\"width:118px;\" class=\"SPT\" onchange=\"_reg.chg('#Major','#OtherMajorSpan')\">" + GetJobTitle(dtMajor, Member["Major"].ToString()) + " </select><span id=\"OtherMajorSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(Member["Major"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input class=\"IPT\" type=\"text\" name=\"OtherMajor\" id=\"OtherMajor\" maxlength=\"50\" style=\"width:125px;\"  value=\"" + HttpUtility.HtmlEncode(Member["OtherMajor"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入专业名称\"  /></span><span class=\"red\">*</span> </td>");
            strreg.AppendLine("                         <td ><p>职务</p><select name=\"JobTitle\" id=\"JobTitle\" " + DisableStr + "  class=\"SPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\">" + GetJobTitle(dtJobTitle, Member["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(Member["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + HttpUtility.HtmlEncode(Member["OtherJobTitle"].ToString()) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"   /></span><span class=\"red\">*</span> </td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            // Years in the current post are checked by the Number datatype with min 0, while the
            // organization code field only has to be non-empty by its attributes.
            strreg.AppendLine("                         <td> <p>在职年限</p><input type=\"text\"  name='JobTitleYears' id='JobTitleYears' " + DisableStr + " value='" + HttpUtility.HtmlEncode(Member["JobTitleYears"].ToString()) + "' datatype=\"Number\" min=\"0\" msg=\"在职年限必须为数字\"  /><span class=\"red\">*</span></td>");
            strreg.AppendLine("                         <td> <p style='width:80px;'>单位组织机构代码证号</p><input type=\"text\"  name='EntOrganizationCode' id='EntOrganizationCode' " + DisableStr + " value='" + HttpUtility.HtmlEncode(Member["EntOrganizationCode"].ToString()) + "' datatype=\"LimitB\" min=\"1\" msg=\"请输入单位组织机构代码证号\"  /><span class=\"red\">*</span></td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            strreg.AppendLine("                         <td colspan='2'> <p>联系地址</p> <input type=\"text\"  name=\"Address\" id=\"Address\" " + DisableStr + " maxlength=\"100\" class=\"LPT\" style='width:50%'  value=\"" + HttpUtility.HtmlEncode(Member["Address"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span> </td>");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                     <tr>");
            strreg.AppendLine("                         <td ><p>邮编</p> <input type=\"text\"  name=\"PostCode\" id=\"PostCode\" " + DisableStr + " maxlength=\"6\" \" style=\"width:65px;\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode(Member["PostCode"].ToString()) + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> </td>");
            // The fax split matches the other modes: "021-5550000" fills the area with "021" and
            // the number with "5550000". Here the area uses string.Empty as the empty value, and
            // the number input is written without the disable fragment.
            strreg.AppendLine("                         <td ><p>传真</p><input type=\"text\"  name=\"FaxArea\" id=\"FaxArea\" " + DisableStr + " maxlength=\"4\" class=\"IPT\" style=\"width:32px;\"   value=\"" + HttpUtility.HtmlEncode(Member["Fax"].ToString().Split('-').Length <= 1 ? string.Empty : Member["Fax"].ToString().Split('-')[0]) + "\"  /> - <input type=\"text\"  name=\"Fax\" id=\"Fax\" maxlength=\"20\" class=\"IPT\"  value=\"" + HttpUtility.HtmlEncode(Member["Fax"].ToString().Split('-').Length <= 1 ? Member["Fax"].ToString() : Member["Fax"].ToString().Split('-')[1])+"\"/></td> ");
            strreg.AppendLine("                     </tr>");
            strreg.AppendLine("                 </table>");
            strreg.AppendLine("             </div>");
            strreg.AppendLine("         </fieldset>");
            strreg.AppendLine("     </div>");
            strreg.AppendLine("</form>");
            strreg.AppendLine("");
            return strreg.ToString();
        }
        #endregion
    }
}
