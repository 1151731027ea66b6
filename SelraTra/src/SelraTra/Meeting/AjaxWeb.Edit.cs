/*
 * Builds the HTML for the edit view of an existing meeting registration and returns it as one
 * string. When the session's MemberType is "1", it loads every person on the registration and
 * HTML-encodes their text fields. It then renders one fieldset per person, with a layout chosen by
 * TrainingClassType, followed by invoice, payment and attachment sections and the submit buttons.
 * For any other MemberType it renders only the invoice and payment sections, with submit and
 * withdraw buttons. The passed row dr supplies registration-level fields, while the per-person
 * rows come from a query keyed by MemberRegisterID; RegType, a member of the class, switches
 * optional blocks on or off throughout.
 */
using COSystemLib.Base;
using log4net;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace SelraTra.Meeting
{
    public partial class AjaxWeb
    {
        #region 修改报名

        /// <summary>
        /// IsHotel and IsMeetSite are only ever compared with "0", so any other value, including an
        /// empty string, leaves the matching section visible. strRoom is inserted as-is into the
        /// hotel block of layout 3. When RegType is 3 or 4, dr must have the BankFile, InvoiceName,
        /// InvoiceContent, InvoiceInfo, IsAddTax and TaxQuestion columns.
        /// </summary>
        private string GetRegisterEdit(string MemberRegisterID, DataRow dr, int TrainingClassType, string IsHotel, string IsShowFileAttach, string IsMeetSite, string strRoom)
        {
            // The builder collects HTML markup rather than JSON. Every branch appends to it, and
            // the method returns its contents once at the end.
            StringBuilder strJson = new StringBuilder();
            // These three strings are spliced directly into opening tags, so each is either empty
            // or a complete style attribute. For example, IsHotel "0" puts style='display:none;'
            // on the hotel div of layout 3.
            string IsProperty = IsHotel == "0" ? "style='display:none;'" : "";
            // Used only on the IsPM select of layout 3; when RegType is 4 it adds the hiding style
            // attribute to that tag.
            string PropertyAttribute = RegType == 4 ? "style='display:none;'" : "";
            // Used only on the meeting-site table row of layout 3, so IsMeetSite "0" hides the
            // whole checkbox group while its inputs remain in the form.
            string IsIAN = IsMeetSite == "0" ? "style='display:none;'" : "";
            // The person-level form is built only when the session value is exactly "1". Every
            // other value goes to the else branch, which renders no person rows at all.
            if (System.Web.HttpContext.Current.Session["MemberType"].ToString().Equals("1"))
            {

                // Each returned row is one registered person, and the loop below renders one
                // fieldset per row. An empty table therefore still produces the surrounding form,
                // just with no persons in it.
                DataTable dt = new RegisterManagerLib.Meeting_MemberRegister().QueryByMemberRegisterID(MemberRegisterID);
                // The copy must be taken before the encoding loop below. Otherwise raw would hold
                // already-encoded text and be encoded a second time, so an ampersand would reach
                // the page as &amp;amp;.
                DataTable raw = dt.Copy(); // GetMemberProperty encodes its own values
                // Encodes every writable, non-null string cell in place so the values can be
                // concatenated straight into value attributes and element text. Non-string columns
                // such as numeric IDs pass through unchanged, and DBNull cells stay DBNull, so
                // their later ToString calls yield an empty string.
                foreach (DataRow row in dt.Rows)
                    foreach (DataColumn col in dt.Columns)
                        if (col.DataType == typeof(string) && !col.ReadOnly && row[col] != DBNull.Value)
                            row[col] = System.Web.HttpUtility.HtmlEncode(row[col].ToString());
                // All four parameter lists are loaded once, before the loop and whatever the
                // layout, and are shared by every person. This one supplies the job-title options
                // in layouts 1, 3 and 4.
                DataTable dtproperty = new COSystemLib.Ado.SystemParamValue().queryParam(10400501L);
                // Supplies the education options, used only in layout 1.
                DataTable dtEducation = new COSystemLib.Ado.SystemParamValue().queryParam(5L);
                // Supplies the major options in layout 1; they go through the same GetJobTitle
                // helper as job titles.
                DataTable dtMajor = new COSystemLib.Ado.SystemParamValue().queryParam(10400562L);
                // Supplies the meeting-site checkboxes, used only in layout 3.
                DataTable dtMeetSites = new COSystemLib.Ado.SystemParamValue().queryParam(10701009L);
                // The add link hands control to client script to append another person block. The
                // form element opened here closes right after the person list, so the bank,
                // payment and attachment sections fall outside it.
                strJson.Append("<form id=myform ><div><a href=\"javascript:_trclass.memberadd()\" class=\"submit\" ><font size=2>增加</font></a><span>(点击增加按钮可以增加多个报名人员)</span></div>");

                // The company contact block reads from the first person's row, so it requires at
                // least one row; dt.Rows[0] throws IndexOutOfRangeException on an empty table.
                if (RegType == 6)
                {
                    strJson.Append("<fieldset class=\"member\"  >");
                    strJson.Append("<legend style=\"text-align: center; color: #da1905; font-size: 16px;\"><B>公司信息</B></legend>");
                    strJson.Append("<div class=\"form\">");
                    strJson.Append("<TABLE border=\"0\" cellSpacing=\"1\" cellPadding=\"0\" width=\"100%\">");
                    strJson.Append("<tr><td width=\"45%\"><P>公司联系人 </P><input type=\"text\"  name=\"ContactName\" id=\"ContactName\"  maxlength=\"20\" class=\"LPT\"  value=\"" + dt.Rows[0]["ConnectPerson"].ToString() + "\"  min=\"1\" msg=\"请输入公司联系人\" style=\"width:150px;\"  /><span class=\"red\">*</span></td>");
                    strJson.Append("<td width=\"45%\"><P>联系人手机 </P><input type=\"text\"  name=\"ContactMobile\" id=\"ContactMobile\"  maxlength=\"20\" class=\"LPT\"  value=\"" + dt.Rows[0]["ConnectPhone"].ToString() + "\"  min=\"1\" msg=\"请输入联系人手机\" style=\"width:150px;\"  /><span class=\"red\">*</span></td></tr>");
                    strJson.Append("</TABLE></div></fieldset>");
                }
                // Exposes the layout value to client script under the id TrainingClassType.
                strJson.Append("<input type=\"hidden\" id=\"TrainingClassType\" value=\"" + TrainingClassType + "\" />");
                // MemberList is the container that all person fieldsets are written into, and the
                // add link's script works alongside it.
                strJson.Append("<div class=\"textcenter\"><div class=\"title\">报名人员</div><div id=\"MemberList\">");
                // Attachments are fetched before the loop but used only afterwards, by
                // GetAttachHtml.
                var arrFileAttach = GetFileAttach(MemberRegisterID);
                // The index i is positional. Element ids use each row's ID column, while the
                // meeting-site checkbox names in layout 3 use i+1.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // TrainingClassType picks one of four layouts. Any other value matches no
                    // case, so every person is skipped and MemberList stays empty, while the rest
                    // of the page still renders.
                    switch (TrainingClassType)
                    {
                        // Layout 1 marks every field required except fax. The hidden hidID input
                        // carries the row ID under a shared name, so it is posted alongside each
                        // person's other fields.
                        case 1:
                            // An empty BeginWorkDate preselects the current year and month.
                            // Otherwise the value is parsed with DateTime.Parse, so a non-empty
                            // value that does not parse throws FormatException. Each "other" span
                            // for Major and JobTitle shows when the stored value converts to 0 or
                            // less and is hidden for a positive ID. The onchange handler addresses
                            // the select and its span by their ID-suffixed ids.
                            strJson.Append("<fieldset class=\"member\" name=\"member\" id=\"member" + dt.Rows[i]["ID"].ToString() + "\"><legend style=\"font-size:16px;text-align:center;color:#da1905;\"><b>人员</b></legend><div class=\"form\" id=\"member\" ><table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> \r\n<tr><td ><input type=\"hidden\" name=\"hidID\" value=" + dt.Rows[i]["ID"].ToString() + " id=\"hidID" + dt.Rows[i]["ID"].ToString() + "\"/><p>姓名</p><input type=\"text\" name=\"MemberName\" id=\"MemberName" + dt.Rows[i]["ID"].ToString() + "\" class=\"IPT\" style=\"width=65px;\" maxlength=\"20\" value=\"" + dt.Rows[i]["MemberName"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入姓名\" /><span class=\"red\">*</span></td> \r\n<td ><p>身份证</p><input type=\"text\" name=\"RegisterID\" id=\"RegisterID" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"18\" onblur=\"ID_Chk(" + dt.Rows[i]["ID"].ToString() + ");\" style=\"width:125px;\" class=\"LPT\" value=\"" + dt.Rows[i]["CardID"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入身份证\" /><span class=\"red\">*</span></td> \r\n<td ><p>学历</p><select  name=\"Education\" id=\"Education" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" style=\"width:70px\" class=\"SPT\">" +
                                GetEducation(dtEducation, dt.Rows[i]["Education"].ToString()) + "</select><span class=\"red\">*</span></td>  \r\n<td ><p>从业时间</p><select name=\"WorkDateYear\" id=\"WorkDateYear" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" style=\"width: 65px;\">" +
                                GetYear(dt.Rows[i]["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Now.Year : DateTime.Parse(dt.Rows[i]["BeginWorkDate"].ToString()).Year) + "</select><select name=\"WorkDateMonth\" id=\"WorkDateMonth" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" style=\"width: 55px;\">" +
                                GetMonth(dt.Rows[i]["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Now.Month : DateTime.Parse(dt.Rows[i]["BeginWorkDate"].ToString()).Month) + " </select><span class=\"red\">*</span></td></tr> " +
                                "\r\n<tr><td colspan=\"2\"><p>专业</p><select name=\"Major\"  id=\"Major" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" style=\"width:118px;\" class=\"SPT\" onchange=\"_reg.chg('#Major" + dt.Rows[i]["ID"].ToString() + "','#OtherMajorSpan" + dt.Rows[i]["ID"].ToString() + "')\">" + GetJobTitle(dtMajor, dt.Rows[i]["Major"].ToString()) + " </select><span id=\"OtherMajorSpan" + dt.Rows[i]["ID"].ToString() + "\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(dt.Rows[i]["Major"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input class=\"IPT\" type=\"text\" name=\"OtherMajor\" id=\"OtherMajor" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"50\" style=\"width:125px;\"  value=\"" + dt.Rows[i]["OtherMajor"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入专业名称\" /></span><span class=\"red\">*</span> </td> " +
                                "\r\n<td colspan=\"2\"> <p>职务</p> <select  name=\"JobTitle\" id=\"JobTitle" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle" + dt.Rows[i]["ID"].ToString() + "','#OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "')\">" + GetJobTitle(dtproperty, dt.Rows[i]["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "\"  style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(dt.Rows[i]["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\" ><label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle" + dt.Rows[i]["ID"].ToString() + "\" value =\"" + dt.Rows[i]["OtherJobTitle"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  /></span><span class=\"red\">*</span> </td> " +
                                "\r\n </tr> <tr> \r\n <td colspan=\"2\"> <p> 工作单位</p> <input type=\"text\"  name=\"WorkCompany\" id=\"WorkCompany" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["WorkCompany"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入工作单位\" /><span class=\"red\">*</span>  </td> " +
                                "\r\n   <td colspan=\"2\"> <p> 联系地址</p> <input type=\"text\"  name=\"Address\" id=\"Address" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["Address"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span> </td> " +
                                "\r\n </tr> <tr> \r\n   <td style=\"width: 22%\"><p>邮编</p> <input type=\"text\"  name=\"PostCode\" id=\"PostCode" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"6\" \" style=\"width:65px;\" class=\"IPT\"  value=\"" + dt.Rows[i]["PostCode"].ToString() + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> </td>  \r\n   <td style=\"width: 28%\"> <p>固定电话</p> <input type=\"text\"  name=\"Phone\" id=\"Phone" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" style=\"width:125px;\" class=\"IPT\"  value=\"" + dt.Rows[i]["Phone"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入固定电话\" /><span class=\"red\">*</span>  </td>  \r\n   <td style=\"width: 25%\"><p> 传真</p> <input type=\"text\"  name=\"Fax\" id=\"Fax" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" class=\"IPT\"  value=\"" + dt.Rows[i]["Fax"].ToString() + "\" /></td> " +
                                "\r\n   <td style=\"width: 25%\"><p>手机</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" class=\"IPT\"  value=\"" + dt.Rows[i]["Mobile"].ToString() + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入手机\" /><span class=\"red\">*</span> </td> \r\n </tr><tr>  \r\n   <td colspan=\"3\"><p>电子邮件</p><input type=\"text\"  name=\"Email\" id=\"Email" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["Email"].ToString() + "\" datatype=\"Email\" min=\"1\" msg=\"请输入Email\" /><span class=\"alt\">如:someone@mail.example</span><span class=\"red\">*</span> </td>  \r\n   <td><a href=\"javascript:_member.del(" + dt.Rows[i]["ID"].ToString() + ")\"><b>删除</b></a></td> \r\n </tr> </table> </div></fieldset>");
                            break;
                        case 2:
                            // Layout 2 is a short form with name, ID card, company, phone, mobile
                            // and email. Only the name and mobile carry the required marker and
                            // validation attributes.
                            strJson.Append("<fieldset class=\"member\" name=\"member\" id=\"member" + dt.Rows[i]["ID"].ToString() + "\"><legend style=\"font-size:16px;text-align:center;color:#da1905;\"><b>人员</b></legend><div class=\"form\" id=\"member\" ><table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> \r\n<tr><td ><input type=\"hidden\" name=\"hidID\" value=" + dt.Rows[i]["ID"].ToString() + " id=\"hidID" + dt.Rows[i]["ID"].ToString() + "\"/><p>姓名</p><input type=\"text\" name=\"MemberName\" id=\"MemberName" + dt.Rows[i]["ID"].ToString() + "\" class=\"IPT\" style=\"width=65px;\" maxlength=\"20\" value=\"" + dt.Rows[i]["MemberName"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入姓名\" /><span class=\"red\">*</span></td> \r\n<td ><p>身份证</p><input type=\"text\" name=\"RegisterID\" id=\"RegisterID" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"18\" onblur=\"ID_Chk(" + dt.Rows[i]["ID"].ToString() + ");\" style=\"width:125px;\" class=\"LPT\" value=\"" + dt.Rows[i]["CardID"].ToString() + "\" /></td> \r\n </tr> <tr> \r\n <td > <p> 工作单位</p> <input type=\"text\"  name=\"WorkCompany\" id=\"WorkCompany" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["WorkCompany"].ToString() + "\"  />  </td> \r\n   <td > <p>固定电话</p> <input type=\"text\"  name=\"Phone\" id=\"Phone" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" style=\"width:125px;\" class=\"IPT\"  value=\"" + dt.Rows[i]["Phone"].ToString() + "\"  />  </td>  \r\n </tr><tr>  \r\n   <td ><p>手机</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" class=\"IPT\"  value=\"" + dt.Rows[i]["Mobile"].ToString() + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入手机\" /><span class=\"red\">*</span> </td> \r\n   <td ><p>电子邮件</p><input type=\"text\"  name=\"Email\" id=\"Email" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["Email"].ToString() + "\"  /><span class=\"alt\">如:someone@mail.example</span></td>  \r\n </tr> <tr> \r\n<td></td>   <td><p></p><a href=\"javascript:_member.del(" + dt.Rows[i]["ID"].ToString() + ")\"><b>删除</b></a></td> \r\n </tr> </table> </div></fieldset>");
                            break;
                        // In layout 3, the Sex select preselects only on an exact text match. The
                        // Is_Hotel options are 1, 2 and 0 always, 3 only when RegType is 4, and 5
                        // only when RegType is 3. A stored value with no matching option leaves
                        // the browser's default first option selected.
                        case 3:
                            // The checkbox markup is rebuilt from scratch for each person, so one
                            // person's checked state never carries over to the next.
                            var MeetSitesHtml = "";
                            // One checkbox is written per meeting-site parameter row, in the order
                            // of dtMeetSites.
                            foreach (DataRow drr in dtMeetSites.Rows)
                            {
                                // The checked test looks for the site ID wrapped in commas, so
                                // MeetSite2 must begin and end with a comma. For ",3,7," sites 3
                                // and 7 are checked, while "3,7" checks neither. The name
                                // MeetSite-(i+1) groups the boxes by position, so every box of the
                                // second person is named MeetSite-2.
                                MeetSitesHtml += "<input type=\"checkbox\" id=\"MeetSite-" + (i + 1) + drr["ParamValueID"] + "\" name=\"MeetSite-" + (i + 1) + "\" value=\"" + drr["ParamValueID"] + "\" " + (dt.Rows[i]["MeetSite2"].ToString().IndexOf("," + drr["ParamValueID"] + ",") >= 0 ? "checked" : "") + "  /><label for=\"MeetSite-" + (i + 1) + drr["ParamValueID"] + "\">" + drr["ParamValueName"] + "&nbsp; </label>";
                            }

                            // strRoom sits inside the hotel div and is hidden with it. The
                            // RegisterID and phone inputs sit in a hidden div but are still
                            // posted. The phone is split on hyphens: "0571-123" fills area "0571"
                            // and number "123", a value with no hyphen leaves the area empty and
                            // puts everything in number, and any third part is dropped. When
                            // RegType is 6, a visible CardID field is added next to the hidden
                            // RegisterID, which holds the same value.
                            strJson.Append("<fieldset class=\"member\" name=\"member\" id=\"member" + dt.Rows[i]["ID"].ToString() + "\"><legend style=\"font-size:16px;text-align:center;color:#da1905;\"><b>人员</b></legend><div class=\"form\" id=\"member\" ><table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> \r\n<tr><td width=\"45%\"><input type=\"hidden\" name=\"hidID\" value=" + dt.Rows[i]["ID"].ToString() + " id=\"hidID" + dt.Rows[i]["ID"].ToString() + "\"/><p>人员姓名</p><input type=\"text\" name=\"MemberName\" id=\"MemberName" + dt.Rows[i]["ID"].ToString() + "\" class=\"IPT\" style=\"width=150px;\" maxlength=\"20\" value=\"" + dt.Rows[i]["MemberName"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入姓名\" /><span class=\"red\">*</span></td> \r\n<td width=\"55%\"><p>人员性别</p><select  name=\"Sex\" id=\"Sex" + dt.Rows[i]["ID"].ToString() + "\" style=\"width=155px;\"><option value='男' " + (dt.Rows[i]["Sex"].ToString() == "男" ? " selected='true' " : "") + ">男</option><option value='女'  " + (dt.Rows[i]["Sex"].ToString() == "女" ? " selected='true' " : "") + ">女</option></select></td> \r\n </tr> <tr> \r\n <td ><p>手机号码</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" class=\"IPT\"  value=\"" + dt.Rows[i]["Mobile"].ToString() + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入手机\" style=\"width=150px;\" /><span class=\"red\">*</span> </td> \r\n<td > <p>人员职务</p> <select  name=\"JobTitle\" id=\"JobTitle" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle" + dt.Rows[i]["ID"].ToString() + "','#OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "')\" style=\"width=155px;\">" + GetJobTitle(dtproperty, dt.Rows[i]["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(dt.Rows[i]["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle" + dt.Rows[i]["ID"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  value =\"" + dt.Rows[i]["OtherJobTitle"].ToString() + "\"  /></span><span class=\"red\">*</span></td> \r\n </tr><tr>  \r\n   <td ><p> 工作单位</p> <input type=\"text\"  name=\"WorkCompany\" id=\"WorkCompany" + dt.Rows[i]["ID"].ToString() + "\"  value=\"" + dt.Rows[i]["WorkCompany"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入工作单位\" /><span class=\"red\">*</span></td> \r\n   <td ><p>电子邮件</p><input type=\"text\"  name=\"Email\" id=\"Email" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["Email"].ToString() + "\"  style=\"width=150px;\" /><span class=\"alt\">如:someone@mail.example</span> </td>  \r\n </tr> <tr> \r\n   <td><div " + IsProperty + "><p>住宿意向</p><select  name=\"Is_Hotel\" id=\"Is_Hotel" + dt.Rows[i]["ID"].ToString() + "\" style=\"width=150px;\"><option value='1'  " + (dt.Rows[i]["Is_Hotel"].ToString() == "1" ? " selected='true' " : "") + ">单住</option><option value='2' " + (dt.Rows[i]["Is_Hotel"].ToString() == "2" ? " selected='true' " : "") + ">合住</option>"
                                + (RegType == 4 ? ("<option value='3' " + (dt.Rows[i]["Is_Hotel"].ToString() == "3" ? " selected='true' " : "") + ">标间（单）</option>") : "") + (RegType == 3 ? ("<option value='5'  " + (dt.Rows[i]["Is_Hotel"].ToString() == "5" ? " selected='true' " : "") + ">统一分配</option>") : "") + "<option value='0' " + (dt.Rows[i]["Is_Hotel"].ToString() == "0" ? " selected='true' " : "") + ">不住</option></select> <span class=\"red\">*</span>" + strRoom + "</div> </td> " +
                                "\r\n   <td ><select " + PropertyAttribute + " name='IsPM' id=\"IsPM" + dt.Rows[i]["ID"].ToString() + "\" style=\"width=155px;display:none;\"><option value='-1'>--请选择--</option><option value='0'" + (dt.Rows[i]["IsPM"].ToString() == "0" ? " selected='true' " : "") + ">否</option><option value='1'" + (dt.Rows[i]["IsPM"].ToString() == "1" ? " selected='true' " : "") + ">是</option><select>  <div style='display:none;'><p>身份证</p><input type=\"text\" name=\"RegisterID\" id=\"RegisterID" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"18\" onblur=\"ID_Chk(" + dt.Rows[i]["ID"].ToString() + ");\" style=\"width:125px;\" class=\"LPT\" value=\"" + dt.Rows[i]["CardID"].ToString() + "\"  /> <p>固定电话</p> <input type=\"text\"  name=\"PhoneArea\" id=\"PhoneArea" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"4\" style=\"width:45px;\" class=\"IPT\"  value=\"" + (dt.Rows[i]["Phone"].ToString().Split('-').Length <= 1 ? string.Empty : dt.Rows[i]["Phone"].ToString().Split('-')[0]) + "\"  /> - <input type=\"text\"  name=\"Phone\" id=\"Phone" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" style=\"width:125px;\" class=\"IPT\"  value=\"" + (dt.Rows[i]["Phone"].ToString().Split('-').Length <= 1 ? dt.Rows[i]["Phone"].ToString() : dt.Rows[i]["Phone"].ToString().Split('-')[1]) + "\"  /> </div> &nbsp;&nbsp;&nbsp;<a href=\"javascript:_member.del(" + dt.Rows[i]["ID"].ToString() + ")\"><b>删除人员</b></a></td>  \r\n </tr> <tr " + IsIAN + " >    <td  colspan=\"2\"><div ><p>参会场次</p>" + MeetSitesHtml + "</div></td > </tr>" + (RegType == 6 ? ("<tr><td><p>身份证号</p><input type=\"text\"  name=\"CardID\" id=\"CardID" + dt.Rows[i]["ID"].ToString() + "\" value=\"" + dt.Rows[i]["CardID"].ToString() + "\" maxlength=\"25\" class=\"IPT\"  datatype=\"IdCard\"  msg=\"请输入正确的身份证号\"  style=\"width:150px;\"/><span class=\"red\">*</span></td><td></td></tr>") : "") + " </table> </div></fieldset>");
                            break;
                        // Layout 4 is written line by line with AppendLine, which adds newlines to
                        // the markup but does not change how it renders.
                        case 4:
                            strJson.AppendLine("<fieldset class=\"member\" name=\"member\" id=\"member" + dt.Rows[i]["ID"].ToString() + "\">");
                            strJson.AppendLine("     <legend style=\"font-size:16px;text-align:center;color:#da1905;\"><b>人员</b></legend>");
                            strJson.AppendLine("     <div class=\"form\" id=\"member\" >");
                            strJson.AppendLine("         <table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> ");
                            strJson.AppendLine("             <tr>");
                            strJson.AppendLine("                 <td colspan='2'>");
                            // raw.Rows[i] lines up with dt.Rows[i] because Copy keeps the row
                            // order. The unencoded row goes to GetMemberProperty together with the
                            // person's ID and false.
                            strJson.AppendLine(GetMemberProperty(raw.Rows[i], dt.Rows[i]["ID"].ToString(), false));
                            strJson.AppendLine("                 </td>");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("             <tr>");
                            strJson.AppendLine("                 <td ><p>身份证</p><input type=\"text\" name=\"RegisterID\" id=\"RegisterID" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"18\" onblur=\"ID_Chk(" + dt.Rows[i]["ID"].ToString() + ");\" style=\"width:125px;\" class=\"LPT\" value=\"" + dt.Rows[i]["CardID"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入身份证\" /><span class=\"red\">*</span></td>");
                            // The hidden hidID and the name field share the second cell, so the
                            // row ID is posted under the same hidID name as in the other layouts.
                            strJson.AppendLine("                 <td ><input type=\"hidden\" name=\"hidID\" value=" + dt.Rows[i]["ID"].ToString() + " id=\"hidID" + dt.Rows[i]["ID"].ToString() + "\"/><p>姓名</p><input type=\"text\" name=\"MemberName\" id=\"MemberName" + dt.Rows[i]["ID"].ToString() + "\" class=\"IPT\" style=\"width=65px;\" maxlength=\"20\" value=\"" + dt.Rows[i]["MemberName"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入姓名\" /><span class=\"red\">*</span></td> ");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("             <tr>");
                            strJson.AppendLine("                 <td ><p>工作单位</p> <input type=\"text\"  name=\"WorkCompany\" id=\"WorkCompany" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["WorkCompany"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入工作单位\" /><span class=\"red\">*</span>  </td>");
                            // The "other" job-title span follows the same rule as in layout 1: it
                            // shows for a stored value of 0 or less.
                            strJson.AppendLine("                 <td ><p>职务</p> <select  name=\"JobTitle\" id=\"JobTitle" + dt.Rows[i]["ID"].ToString() + "\" runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle" + dt.Rows[i]["ID"].ToString() + "','#OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "')\">" + GetJobTitle(dtproperty, dt.Rows[i]["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan" + dt.Rows[i]["ID"].ToString() + "\"  style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(dt.Rows[i]["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\"><label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle" + dt.Rows[i]["ID"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  value =\"" + dt.Rows[i]["OtherJobTitle"].ToString() + "\"  /></span><span class=\"red\">*</span> </td>");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("             <tr>");
                            // The phone is split as in layout 3, but here both the area and the
                            // number inputs are visible and required.
                            strJson.AppendLine("                 <td ><p>固定电话</p> <input type=\"text\"  name=\"PhoneArea\" id=\"PhoneArea" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"4\" style=\"width:45px;\" class=\"IPT\"  value=\"" + (dt.Rows[i]["Phone"].ToString().Split('-').Length <= 1 ? string.Empty : dt.Rows[i]["Phone"].ToString().Split('-')[0]) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入所在区号\" /> - <input type=\"text\"  name=\"Phone\" id=\"Phone" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" style=\"width:125px;\" class=\"IPT\"  value=\"" + (dt.Rows[i]["Phone"].ToString().Split('-').Length <= 1 ? dt.Rows[i]["Phone"].ToString() : dt.Rows[i]["Phone"].ToString().Split('-')[1]) + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入固定电话\" /><span class=\"red\">*</span>  </td>");
                            strJson.AppendLine("                 <td ><p>手机</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"20\" class=\"IPT\"  value=\"" + dt.Rows[i]["Mobile"].ToString() + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入手机\" /><span class=\"red\">*</span> </td> ");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("             <tr>");
                            // JobTitleYears must pass the Number check. Unlike the other fields,
                            // its id and the EntOrganizationCode id are fixed strings with no
                            // person ID suffix.
                            strJson.AppendLine("                 <td> <p>在职年限</p><input type=\"text\"  name='JobTitleYears' id='JobTitleYears' value='" + dt.Rows[i]["JobTitleYears"].ToString() + "' datatype=\"Number\" min=\"0\" msg=\"在职年限必须为数字\"  /><span class=\"red\">*</span></td>");
                            strJson.AppendLine("                 <td> <p style='width:80px;'>单位组织机构代码证号</p><input type=\"text\"  name='EntOrganizationCode' id='EntOrganizationCode' value='" + dt.Rows[i]["EntOrganizationCode"].ToString() + "' datatype=\"LimitB\" min=\"1\" msg=\"请输入单位组织机构代码证号\"  /><span class=\"red\">*</span></td>");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("             <tr>");
                            strJson.AppendLine("                 <td ><p>电子邮件</p><input type=\"text\"  name=\"Email\" id=\"Email" + dt.Rows[i]["ID"].ToString() + "\" maxlength=\"100\" class=\"LPT\"  value=\"" + dt.Rows[i]["Email"].ToString() + "\" datatype=\"Email\" min=\"1\" msg=\"请输入Email\" /><span class=\"alt\">如:someone@mail.example</span><span class=\"red\">*</span> </td>  ");
                            // The delete link passes the person's row ID to client script,
                            // matching the ID used in this fieldset's id.
                            strJson.AppendLine("                 <td><p></p><a href=\"javascript:_member.del(" + dt.Rows[i]["ID"].ToString() + ")\"><b>删除</b></a></td>");
                            strJson.AppendLine("             </tr>");
                            strJson.AppendLine("         </table>");
                            strJson.AppendLine("     </div>");
                            strJson.AppendLine("</fieldset>");
                            break;
                    }
                }
                // Closes MemberList, the textcenter div and the form, in that order.
                strJson.Append("</div></div></form>");
                // The bank and invoice block appears only when RegType is 3 or 4. Each dr field
                // goes through CNullToStr before it is passed on.
                if (RegType == 3 || RegType == 4)
                {
                    // The visibility of the file attachment depends on IsShowFileAttach, which is
                    // passed straight through.
                    strJson.Append("<div>" + GetBankFileHtml(PublicFuction.CNullToStr(dr["BankFile"]), PublicFuction.CNullToStr(dr["InvoiceName"]), PublicFuction.CNullToStr(dr["InvoiceContent"]), PublicFuction.CNullToStr(dr["InvoiceInfo"]), IsShowFileAttach, PublicFuction.CNullToStr(dr["IsAddTax"]), PublicFuction.CNullToStr(dr["TaxQuestion"])) + "</div>");
                }
                // The payment section is rendered from dr with 0 as its second argument, for every
                // RegType.
                strJson.Append(getPayModeHtml(dr, 0));
                // Renders the attachments fetched before the loop, with false and the registration
                // ID.
                strJson.Append(GetAttachHtml(arrFileAttach, false, MemberRegisterID));
                // An empty placeholder with the id membercount is left for client script.
                strJson.Append("<div id=\"membercount\"></div>");
                // MemberRegisterID is written into the onclick as a bare, unquoted JavaScript
                // argument, so the call only parses when the ID is number-like.
                strJson.Append("<div class=\"operation\" id=\"trsubmit\" ><input type=\"button\" class=\"submit\" onclick=\"_trclass.registersavedo(" + MemberRegisterID + ")\" value=\"提交修改\" /> <input type=\"button\" class=\"submit\" onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }
            else
            {
                // In this branch no person rows are queried. Only the same bank and payment
                // sections are built from dr.
                if (RegType == 3 || RegType == 4)
                {
                    strJson.Append("<div>" + GetBankFileHtml(PublicFuction.CNullToStr(dr["BankFile"]), PublicFuction.CNullToStr(dr["InvoiceName"]), PublicFuction.CNullToStr(dr["InvoiceContent"]), PublicFuction.CNullToStr(dr["InvoiceInfo"]), IsShowFileAttach, PublicFuction.CNullToStr(dr["IsAddTax"]), PublicFuction.CNullToStr(dr["TaxQuestion"])) + "</div>");
                }
                // The same payment call as the member branch, so both views show identical payment
                // markup.
                strJson.Append(getPayModeHtml(dr, 0));
                // Unlike the member branch, this button row adds a withdraw button that calls
                // _trclass.del with the same registration ID.
                strJson.Append("<div class=\"operation\"><input type=\"button\"  class=\"submit\" onclick=\"_trclass.registersavedo(" + MemberRegisterID + ")\" value=\"提交修改\" /> <input type=\"button\" class=\"submit\" onclick=\"_trclass.del(" + MemberRegisterID + ")\" title=\"删除\" value=\"撤消报名\" /> <input class=\"submit\" type=\"button\" onclick=\"_window.hide()\" value=\"返回\" /></div>");
            }
            // Both branches end here with whatever markup they appended.
            return strJson.ToString();
        }

        #endregion
    }
}
