/*
 * Builds, for an AjaxPro call, the HTML fragment that lists a registrant's chosen training classes
 * in a fee table and then adds a sign-up form. getTrainingClass cleans the comma-separated id
 * list, queries the classes, and uses the first row's TrainingClassType to pick both the fee
 * columns and the form variant. Session values such as IsMember, HasDiscountPrice, IsLocal and
 * MemberType decide which price is shown and whether a team or an individual form follows. Hidden
 * inputs pass dates, day counts, room vacancies, meeting sites and display flags to the client
 * script, and the markup is escaped before it is returned.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;
using AjaxPro;
using System.Web.SessionState;
using COSystemLib;


namespace SelraTra.Meeting
{
    public partial class AjaxWeb : SelraTra.Common.BasePage
    {
        /// <summary>
        /// 显示报名内容
        /// TrainingClassID 报名ID集合
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string getTrainingClass(string TrainingClassID)
        {
            // Only EvaluateException is caught below; any other exception, such as a missing
            // session key whose ToString is called, leaves the method and reaches the AjaxPro
            // caller.
            try
            {
                // Each comma-separated entry is converted to an integer and re-joined, so the IN
                // list holds only converted numbers. For example, "5, 7" becomes "5,7".
                string[] ID_list = TrainingClassID.Split(',');
                string strTrainId = string.Empty;
                for (int i = 0; i < ID_list.Length; i++)
                {
                    // An entry whose conversion throws is dropped silently, and the loop goes on
                    // with the remaining entries.
                    try
                    {
                        // No comma is added after the last entry, so the joined list has no
                        // trailing separator.
                        if (i == ID_list.Length - 1)
                        {
                            strTrainId += PublicFuction.CStrToInt(ID_list[i]).ToString();
                        }
                        else
                        {
                            strTrainId = strTrainId + PublicFuction.CStrToInt(ID_list[i]).ToString() + ",";
                        }
                    }
                    catch { }
                }
                // When nothing survived conversion, "-1" is returned and no query is run.
                if (strTrainId.Length < 1)
                {
                    return "-1";
                }
                // The cleaned id list is appended to the query as an extra IN filter on A.ID.
                DataTable dt = new Meeting_TrainingClass().Query(" And A.ID IN(" + strTrainId + ")");
                decimal decprice = 0;
                decimal hotelPrice = 0;
                decimal hotelMealsPrice = 0;
                // The type is read from the first row only. Every row, the header, the totals row
                // and the form below all follow that single value, and 0 selects the default
                // layout when no rows exist.
                int TrainingClassType = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["TrainingClassType"]) : 0;
                string DateBegin = "";
                string DateEnd = "";
                string WarmTips = "";
                string PayModeShow = "11110000";
                // Number of room nights charged per class. It is derived from the study dates
                // below and stays 0 when no class row is found.
                int UseRoomNum = 0;
                // Number of meal days charged per class, derived alongside UseRoomNum.
                int UseLunchNum = 0;
                StringBuilder sb = new StringBuilder();
                // The type is also stored in a hidden input so the client script can find it by
                // the id ID_TrainingClassType.
                sb.Append(@"<div class=""textcenter"" ><input type=hidden id=""ID_TrainingClassType"" value=""TrainingClassType_" + TrainingClassType + @"""/><table class=""Grid"" id=""training"" cellpadding=""0"" cellspacing=""0"" border=""0"">");
                sb.Append(@"<tr class=""head""><td>序</td><td>报名内容</td><td>报到时间</td><td style='display:none'>上课时间</td><td>地点</td>");
                // Type 3 gets separate columns for fee, lodging, meals, a hidden total and
                // discount. Every other type gets a single fee column.
                switch (TrainingClassType)
                {
                    case 3:
                        sb.Append("<td>报名费</td>");
                        #region 如果是会议
                        sb.Append("<td>住宿费</td>");
                        sb.Append("<td>人员餐费</td>");
                        sb.Append("<td style='display:none'>费用合计</td>");
                        sb.Append("<td>减免费</td>");
                        #endregion
                        break;
                    default:
                        sb.Append("<td>费用</td>");
                        break;
                }
                
                sb.Append("</tr>");
                // With no rows, the dates stay empty, both day counts stay 0, and the defaults for
                // WarmTips and PayModeShow are kept.
                if (dt.Rows.Count > 0)
                {
                    // The check-in window starts one day before the first row's StudyDate and ends
                    // one day after its StudyDateEnd, formatted as yyyy-MM-dd.
                    DateBegin = PublicFuction.CNullToDate(PublicFuction.CNullToDate(dt.Rows[0]["StudyDate"]).AddDays(-1), "yyyy-MM-dd");
                    DateEnd = PublicFuction.CNullToDate(PublicFuction.CNullToDate(dt.Rows[0]["StudyDateEnd"]).AddDays(1), "yyyy-MM-dd");
                    // Day counts are set only when both formatted dates are non-empty.
                    if (!DateBegin.Equals(string.Empty) && !DateEnd.Equals(string.Empty))
                    {
                        TimeSpan m_MinTime = new TimeSpan();
                        m_MinTime = PublicFuction.CNullToDate(DateEnd) - PublicFuction.CNullToDate(DateBegin);
                        // The span already covers one extra day on each side. For example, if
                        // StudyDate and StudyDateEnd fall on the same day, the span is 2 days, so
                        // UseRoomNum is 5 and UseLunchNum is 3.
                        UseRoomNum = m_MinTime.Days + 3;
                        UseLunchNum = m_MinTime.Days + 1;
                    }
                    // The print settings are looked up by the first row's ResourceID. WarmTips and
                    // PayModeShow keep their defaults when no match is found.
                    DataTable tip = new MemberRegister().GetReportPrintMap(" and B.ID=" + dt.Rows[0]["ResourceID"]);
                    if (tip.Rows.Count > 0)
                    {
                        WarmTips = tip.Rows[0]["WarmTips"].ToString();
                        PayModeShow = tip.Rows[0]["PayModeShow"].ToString();
                    }
                }
                decimal rowPrice = 0;
                decimal rowHotelPrice = 0;
                decimal decPriceLunch = 0;
                decimal rowLunchPrice = 0;
                decimal discountPrice = 0;
                // Inside this loop decprice, hotelPrice, hotelMealsPrice and discountPrice add up
                // across rows, while rowPrice and the unit prices are overwritten, so after the
                // loop they hold the last row's values.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    sb.Append("<tr>");
                    sb.Append(@"<td>" + (i + 1) + @"</td>");
                    sb.Append("<td>" + dr["TrainingClassName"].ToString() + "</td>");
                    // Empty text fields are replaced by a non-breaking space so the table cells do
                    // not collapse.
                    sb.Append("<td>" + (dr["TrainingEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr["TrainingEndDateContent"].ToString()) + "</td>");
                    sb.Append("<td style='display:none'>" + (dr["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr["StudyDate"].ToString()) + "</td>");
                    sb.Append("<td>" + (dr["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr["StudyPlace"].ToString()) + "</td>");
                    decimal rowTotal = 0;
                    switch (TrainingClassType)
                    {
                        case 3:
                            #region 会议模式
                            string decDiscount = "0.00";
                            // Either session flag set to "1" switches the fee to DiscountPrice.
                            // The Price attribute then carries the same value that is shown in the
                            // cell.
                            if (Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                            {
                                // DisPrice stays "0.00" unless RegType is 4 and the user is a
                                // member. Only in that case is the discount price also counted in
                                // the discount column.
                                if (SelraTra.Common.Util.RegType == 4 && Session["IsMember"].ToString().Trim().Equals("1"))
                                    decDiscount = dr["DiscountPrice"].ToString();
                                sb.Append(@"<td Price=""" + dr["DiscountPrice"].ToString() + @""" DisPrice=""" + decDiscount + @""">" + dr["DiscountPrice"].ToString() + @"</td>");
                                decprice += PublicFuction.CNullToDec(dr["DiscountPrice"].ToString());
                                rowTotal += PublicFuction.CNullToDec(dr["DiscountPrice"].ToString());
                                rowPrice = PublicFuction.CNullToDec(dr["DiscountPrice"].ToString());
                            }
                            else
                            {
                                sb.Append(@"<td Price=""" + dr["Price"].ToString() + @""" DisPrice=""" + decDiscount + @""">" + dr["Price"].ToString() + @"</td>");
                                decprice += PublicFuction.CNullToDec(dr["Price"].ToString());
                                rowTotal += PublicFuction.CNullToDec(dr["Price"].ToString());
                                rowPrice = PublicFuction.CNullToDec(dr["Price"].ToString());
                            }
                            // Per-unit lodging, lunch and hotel-meal prices for this row. They are
                            // written as attributes on each cost cell so client script can
                            // recompute amounts.
                            rowHotelPrice = PublicFuction.CNullToDec(dr["HotelPrice"].ToString());
                            rowLunchPrice = PublicFuction.CNullToDec(dr["LunchPrice"].ToString());
                            decPriceLunch = PublicFuction.CNullToDec(dr["HotelMealsPrice"].ToString());

                            // Local registrants are charged lunch price times lunch days in the
                            // lodging column instead of hotel price times room nights. For
                            // example, a lunch price of 50 over 3 days shows 150. Either amount is
                            // added to hotelPrice.
                            if (Session["IsLocal"].ToString().Equals("1"))
                            {
                                sb.Append(@"<td HotelPrice=""" + rowHotelPrice.ToString() + @"""  LunchPrice=""" + rowLunchPrice.ToString() + @""" HotelMealsPrice=""" + decPriceLunch + @""">" + (rowLunchPrice * UseLunchNum).ToString() + @"</td>");
                                rowTotal += rowLunchPrice * UseLunchNum;
                                hotelPrice += rowLunchPrice * UseLunchNum;
                            }
                            else
                            {
                                sb.Append(@"<td HotelPrice=""" + rowHotelPrice.ToString() + @"""  LunchPrice=""" + rowLunchPrice.ToString() + @""" HotelMealsPrice=""" + decPriceLunch + @""">" + (rowHotelPrice * UseRoomNum).ToString() + @"</td>");
                                rowTotal += rowHotelPrice * UseRoomNum;
                                hotelPrice += rowHotelPrice * UseRoomNum;
                            }
                            // The meals column is always hotel-meal price times room nights,
                            // whatever IsLocal is.
                            sb.Append(@"<td  HotelPrice=""" + rowHotelPrice.ToString() + @"""  LunchPrice=""" + rowLunchPrice.ToString() + @""" HotelMealsPrice=""" + decPriceLunch + @""">" + (decPriceLunch * UseRoomNum).ToString() + @"</td>");

                            rowTotal += decPriceLunch * UseRoomNum;
                            hotelMealsPrice += decPriceLunch * UseRoomNum;
                            // discountPrice is a running sum, so each row's discount cell shows
                            // the total so far rather than that row's own amount. For example, two
                            // rows with 100 each show 100 and then 200.
                            discountPrice += PublicFuction.CNullToDec(decDiscount);
                            // The hidden per-row total is rounded to two decimal places before
                            // display.
                            sb.Append("<td style='display:none' > " + Math.Round(rowTotal, 2).ToString() + "</td>");
                            sb.Append("<td>" + discountPrice.ToString() + "</td>");
                            #endregion
                            break;
                        default:
                            // Outside type 3 only the fee counts; lodging, meals and discounts are
                            // not shown or summed.
                            if (Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                            {
                                sb.Append("<td>" + dr["DiscountPrice"].ToString() + "</td>");
                                decprice += PublicFuction.CNullToDec(dr["DiscountPrice"].ToString());
                            }
                            else
                            {
                                sb.Append("<td>" + dr["Price"].ToString() + "</td>");
                                decprice += PublicFuction.CNullToDec(dr["Price"].ToString());
                            }
                            break;
                    }

                    sb.Append("</tr>");
                }
                //合计
                sb.Append(@"<tr class=""bottom"">");
                sb.Append(@"<td>&nbsp;</td>");
                sb.Append(@"<td colspan=""3"">合计</td>");
                switch (TrainingClassType)
                {
                    case 3:
                        #region 会议计算
                        // The fee cell in the totals row shows rowPrice, which is the last row's
                        // fee, while the lodging and meals cells show sums across all rows.
                        sb.Append("<td>" + rowPrice.ToString() + "</td>");
                        sb.Append("<td>" + hotelPrice.ToString() + "</td>");
                        sb.Append("<td>" + hotelMealsPrice.ToString() + "</td>");
                        // The hidden total cell carries the last row's unit prices as attributes,
                        // and its text is rowPrice plus the summed lodging amount.
                        sb.Append("<td style='display:none' Price=\"" + rowPrice.ToString() + "\" HotelPrice=\"" + rowHotelPrice.ToString() + "\"  HotelMealsPrice=\"" + decPriceLunch + "\"  LunchPrice=\"" + rowLunchPrice.ToString() + "\">" + (rowPrice + hotelPrice).ToString() + "</td>");
                        sb.Append("<td>" + discountPrice.ToString() + "</td>");
                        #endregion
                        break;
                    default:
                        // The default totals cell shows the sum of all row fees, both as its text
                        // and in its Price attribute.
                        sb.Append("<td Price=\"" + decprice.ToString() + "\">" + decprice.ToString() + "</td>");
                        break;
                }
                sb.Append(@"</tr>");
                sb.Append(@"</table></div>");

                #region 显示是否计算邮费，酒店或者会场
                // Display switches are read from the first settings row for the chosen classes.
                // When none is found the defaults apply: hotel choice shown, file attachment, tax
                // and meeting-site choice hidden.
                DataTable dtSet = new Meeting_MemberRegister().GetRegister_ReportPrintMap(strTrainId);
                string isShowFileAttach = "0";
                string isShowHotel = "1";
                string IsAddTax = "0";
                string IsMeetSite = "0";
                if (dtSet != null && dtSet.Rows != null && dtSet.Rows.Count > 0)
                {
                    isShowFileAttach = PublicFuction.CNullToStr(dtSet.Rows[0]["isShowFileAttach"]);
                    isShowHotel = PublicFuction.CNullToStr(dtSet.Rows[0]["IsShowHotel"]);
                    IsAddTax = PublicFuction.CNullToStr(dtSet.Rows[0]["IsAddTax"]);
                    IsMeetSite = PublicFuction.CNullToStr(dtSet.Rows[0]["IsMeetSite"]);
                }
                // The flag value is part of the element id, giving isShowFileAttach0 or
                // isShowFileAttach1, so the script can test for the element's presence as well as
                // read hidIsShowFileAttach.
                sb.Append("<input type=hidden id=\"isShowFileAttach" + isShowFileAttach + "\"/>");
                sb.Append("<input type=hidden id=\"hidIsShowFileAttach\" value=\"" + isShowFileAttach + "\" />");
                sb.Append("<input type=hidden id=\"hidRegType\" value=\"" + SelraTra.Common.Util.RegType + "\"/>");
                sb.Append("<input type=hidden id=\"hidIsMember\" value=\"" + Session["IsMember"] + "\"/>");
                sb.Append("<input type=hidden id=\"hidIsShowHotel\" value=\"" + isShowHotel + "\"/>");
                sb.Append("<input type=hidden id=\"StudyBeginDate\" value=\"" + DateBegin + "\"/>");
                sb.Append("<input type=hidden id=\"StudyEndDate\" value=\"" + DateEnd + "\"/>");
                // The earliest allowed check-in is two days before DateBegin, which is three days
                // before StudyDate. Without dates it falls back to today.
                sb.Append("<input type=hidden id=\"MinInDate\" value=\"" + (!DateBegin.Equals(string.Empty) ? PublicFuction.CNullToDate(DateBegin).AddDays(-2).ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd")) + "\"/>");
                // The latest allowed check-out is two days after DateEnd. Without dates it falls
                // back to one year from today.
                sb.Append("<input type=hidden id=\"MaxOutDate\" value=\"" + (!DateEnd.Equals(string.Empty) ? PublicFuction.CNullToDate(DateEnd).AddDays(2).ToString("yyyy-MM-dd") : DateTime.Now.AddYears(1).ToString("yyyy-MM-dd")) + "\"/>");
                sb.Append("<input type=hidden id=\"HotelDays\" value=\"" + UseRoomNum + "\"/>");
                sb.Append("<input type=hidden id=\"LunchDays\" value=\"" + UseLunchNum + "\"/>");
                sb.Append("<input type=hidden id=\"hidWarmTips\" value=\"" + WarmTips + "\"/>");
                sb.Append("<input type=hidden id=\"hidPayModeShow\" value=\"" + PayModeShow + "\"/>");
                sb.Append("<input type=hidden id=\"hidIsAddTax\" value=\"" + IsAddTax + "\"/>");
                sb.Append("<input type=hidden id=\"hidIsMeetSite\" value=\"" + IsMeetSite + "\"/>");
                #endregion

                #region 住宿资源名额
                // Remaining room counts are summed over every hotel row returned for these
                // classes.
                DataTable dtSup = new Meeting_MemberRegister().GetSupMeetHotel(strTrainId, "");
                string strRoomMsg = "";
                int iStandRoomSup = 0;//标准房
                int iSingRoomSup = 0;
                int iStandSup = 0;
                int iSingSup = 0;
                foreach (DataRow dr in dtSup.Rows)
                {
                    iStandRoomSup += PublicFuction.CNullToInt(dr["StandRoomSup"]);//剩余标间
                    iSingRoomSup += PublicFuction.CNullToInt(dr["SingRoomSup"]);
                    iStandSup += PublicFuction.CNullToInt(dr["StandSup"]);//剩余标准间
                    iSingSup += PublicFuction.CNullToInt(dr["SingSup"]);
                }
                if (dtSup != null && dtSup.Rows.Count > 0)
                {
                    // hidRoomSup lists four numbers in a fixed order: StandRoomSup, SingRoomSup,
                    // StandSup, SingSup. Client code that splits it depends on this order.
                    sb.Append(@"<input type=hidden id=""hidRoomSup"" value=""" + iStandRoomSup + "," + iSingRoomSup + "," + iStandSup + "," + iSingSup + @"""/>");
                    // Standard capacity is StandRoomSup plus StandSup, and single capacity is
                    // SingRoomSup plus SingSup. A full-house warning is chosen when either pool
                    // drops below 1, and no message is set when both still have space.
                    if ((iStandRoomSup + iStandSup) < 1 && (iSingRoomSup + iSingSup) < 1)
                        strRoomMsg = "<span class=\"red\">住宿已爆满</span>";
                    else if ((iStandRoomSup + iStandSup) < 1 && (iSingRoomSup + iSingSup) >= 1)
                        strRoomMsg = "<span class=\"red\">标间已爆满</span>";
                    else if ((iStandRoomSup + iStandSup) >= 1 && (iSingRoomSup + iSingSup) < 1)
                        strRoomMsg = "<span class=\"red\">单间已爆满</span>";
                }
                else
                {
                    // With no hotel rows, an empty hidRoomSup is written and no warning is shown.
                    sb.Append(@"<input type=hidden id=""hidRoomSup"" value=""""/>");
                }
                #endregion

                #region 会场名称
                string strMeetSite = "";
                // Meeting sites are sent as "id=name" pairs joined by commas, with the final comma
                // trimmed. For example, two sites give "1=A,2=B".
                DataTable dtMeetSite = new SystemParamValue().queryParam(10701009);//会议场次
                foreach (DataRow dr in dtMeetSite.Rows)
                {
                    strMeetSite += dr["ParamValueID"] + "=" + dr["ParamValueName"] + ",";
                }
                sb.Append("<input type=hidden id=\"hidMeetSiteList\" value=\"" + strMeetSite.TrimEnd(',') + "\"/>");
                #endregion

                int RegType = SelraTra.Common.Util.RegType;
                // These style fragments hide the lodging selector or the meeting-site row when the
                // matching flag is "0".
                string strdisInfoRoom = isShowHotel == "0" ? "style='display:none;'" : "";//不用选择住宿
                string strdisInfoMeet = IsMeetSite == "0" ? "style='display:none;'" : "";//不用选择会场
                // MemberType "1" renders the team form, "2" renders the individual form prefilled
                // from the member record, and any other value adds no form at all.
                if (Session["MemberType"].ToString().Equals("1"))//团体报名
                {
                    // The team form starts with an empty MemberList that is filled on the client
                    // through _trclass.memberadd().
                    sb.Append("<form id=myform ><div style=\"padding-left:5px;\"><a href=\"javascript:_trclass.memberadd()\" class=\"submit\" ><font size=2>增加</font></a><span>(点击增加按钮可以增加多个报名人员)</span></div>");
                    // RegType 6 adds a company contact block, prefilled from the ContactName and
                    // ContactMobile session values.
                    if (RegType == 6)
                    {
                        sb.Append("<fieldset class=\"member\"  >");
                        sb.Append("<legend style=\"text-align: center; color: #da1905; font-size: 16px;\"><B>公司信息</B></legend>");
                        sb.Append("<div class=\"form\">");
                        //公司联系人是新加的一个信息
                        sb.Append("<TABLE border=\"0\" cellSpacing=\"1\" cellPadding=\"0\" width=\"100%\">");
                        sb.Append("<tr><td width=\"45%\"><P>公司联系人 </P><input type=\"text\"  name=\"ContactName\" id=\"ContactName\"  maxlength=\"20\" class=\"LPT\"  value=\"" + PublicFuction.CNullToStr(Session["ContactName"]) + "\"  min=\"1\" msg=\"请输入公司联系人\" style=\"width:150px;\"  /><span class=\"red\">*</span></td>");
                        sb.Append("<td width=\"45%\"><P>联系人手机 </P><input type=\"text\"  name=\"ContactMobile\" id=\"ContactMobile\"  maxlength=\"20\" class=\"LPT\"  value=\"" + PublicFuction.CNullToStr(Session["ContactMobile"]) + "\"  min=\"1\" msg=\"请输入联系人手机\" style=\"width:150px;\"  /><span class=\"red\">*</span></td></tr>");
                        sb.Append("</TABLE></div></fieldset>");
                    }
                    sb.Append(@"<div class=""textcenter""><div class=""title"">报名人员</div><div id=""MemberList""></div>");
                    // This hidden input holds the bare type number, unlike ID_TrainingClassType
                    // above, which prefixes it with "TrainingClassType_".
                    sb.Append(@"<input type=""hidden"" id=""TrainingClassType"" value=""" + TrainingClassType + @""" />");
                    sb.Append(@"</div></form>");
                }
                else if (Session["MemberType"].ToString().Equals("2"))//个人报名
                {
                    #region 个人报名时使用的继续报名
                    // The individual form needs the member record and three parameter lists: job
                    // titles, education levels and majors.
                    DataRow drMemberInfo = new Member().GetMember();//获取个人信息
                    DataTable dtSysJobTitle = new SystemParamValue().queryParam(10400501);
                    DataTable dtSysEducation = new COSystemLib.Ado.SystemParamValue().queryParam(5);
                    DataTable dtSysMajor = new COSystemLib.Ado.SystemParamValue().queryParam(10400562);//专业信息

                    #region 继续报名时绑定数据
                    switch (TrainingClassType)
                    {
                        case 2:
                            // Types 2 and 4 build their form markup in their own helpers,
                            // GetHtmlTrainingClassType2 and GetHtmlTrainingClassType4.
                            sb.Append(GetHtmlTrainingClassType2(drMemberInfo, dtSysJobTitle, false));//个人报名时使用的继续报名2
                            break;
                        case 3:
                            #region 继续报名4
                            // strMeetSite was already written to hidMeetSiteList, so it is reused
                            // here for checkbox markup. Every checkbox is named "MeetSite-1", and
                            // its id is that prefix followed by ParamValueID. For example,
                            // ParamValueID 7 gives the id "MeetSite-17".
                            strMeetSite = "";
                            foreach (DataRow dr in dtMeetSite.Rows)
                            {
                                strMeetSite += "<input type=\"checkbox\" id=\"MeetSite-" + 1 + dr["ParamValueID"] +
                                                        "\" name=\"MeetSite-" + 1 + "\" value=\"" + dr["ParamValueID"] + "\"  /><label for=\"MeetSite-" + 1 + dr["ParamValueID"] +
                                                        "\">" + dr["ParamValueName"] + "&nbsp; </label>";
                            }
                            // The name field is disabled and taken from the session. The "please
                            // specify" span for the job title is visible only when the stored
                            // JobTitle converts to a value of 0 or less.
                            sb.Append("<form id=myform ><div class=\"textcenter\"><fieldset class=\"member\" name=\"member\" ><legend style=\"text-align:center;color:#da1905;\"><span style=\"padding-left:5px;font-size:12px;\"><b>报名信息</b></span></legend><div class=\"form\" id=\"member\" style='height:100%;'><table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> \r\n<tr>\r\n"
                                + "<td  width=\"45%\"><p>人员姓名</p> <input type=\"text\"  value='" + Session["MemberName"].ToString() + "' disabled='true' class=\"IPT\" style=\"width:150px;\" /></td> \r\n"
                                + "<td  width=\"55%\"> <p>人员职务</p> <select  name=\"JobTitle\" id=\"JobTitle\" runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\" style=\"width:155px;\">" + GetJobTitle(dtSysJobTitle, drMemberInfo["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(drMemberInfo["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\">"
                                + "<label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + drMemberInfo["OtherJobTitle"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"   /></span><span class=\"red\">*</span> </td> \r\n </tr>  \r\n");
                            // RegType 6 adds a row for a mobile number and an ID card number, both
                            // marked as required.
                            sb.Append(RegType == 6 ? @"<tr><td ><p> 手机号码</p><input type=""text""  name=""Mobile"" id=""Mobile""  maxlength=""11"" class=""LPT""  value=""" + drMemberInfo["Mobile"].ToString() + @""" datatype=""Mobile"" min=""1"" msg=""请输入正确的手机"" style=""width:150px;""  /><span class=""red"">*</span></td><td ><p> 身份证号</p><input type=""text""  name=""CardID"" id=""CardID""  maxlength=""26"" class=""LPT""  value=""" + drMemberInfo["CardID"].ToString() + @""" datatype=""IdCard"" min=""1"" msg=""请输入正确的身份证号"" style=""width:150px;""  /><span class=""red"">*</span></td></tr>" : "");
                            sb.Append("<tr>");
                            // For RegType other than 3, the stored fax is split on '-' into an
                            // area code and a number. For example, "010-1234" fills "010" and
                            // "1234", and a value without '-' goes wholly into Fax. RegType 3 asks
                            // for a mobile number instead.
                            if (RegType != 3)
                            {
                                sb.Append(" <td ><p> 传真号码</p><input type=\"text\"  name=\"FaxArea\" id=\"FaxArea\" maxlength=\"4\" class=\"IPT\" style=\"width:32px;\"   value=\"" + ((drMemberInfo["Fax"].ToString().Split('-').Length > 1) ? drMemberInfo["Fax"].ToString().Split('-')[0] : string.Empty) + "\" /> - <input type=\"text\"  name=\"Fax\" id=\"Fax\" maxlength=\"20\" class=\"IPT\"  value=\"" + ((drMemberInfo["Fax"].ToString().Split('-').Length > 1) ? drMemberInfo["Fax"].ToString().Split('-')[1] : drMemberInfo["Fax"].ToString()) + "\"  /></td> \r\n");
                            }
                            else
                                sb.Append("<td ><p> 手机号码</p><input type=\"text\"  name=\"Mobile\" id=\"Mobile\"  maxlength=\"11\" class=\"LPT\"  value=\"" + drMemberInfo["Mobile"].ToString() + "\" datatype=\"Mobile\" min=\"1\" msg=\"请输入正确的手机\" style=\"width:150px;\"  /><span class=\"red\">*</span></td> \r\n");

                            // The lodging options depend on RegType: 4 adds option 3, and 3 adds
                            // option 5. The vacancy warning from above appears next to the
                            // selector.
                            sb.Append("   <td><div " + strdisInfoRoom + "><p>住宿意向 </p><select  name=\"Is_Hotel\" id=\"Is_Hotel\" style=\"width:155px;\"><option value='1' >单住</option><option value='2'>合住</option>" +
                                    (RegType == 4 ? "<option value='3'>标间（单）</option>" : "") + (RegType == 3 ? "<option value='5' >统一分配</option>" : "") + "<option value='0' >不住</option></select><span class=\"red\">*</span>" + strRoomMsg + "</div> </td> \r\n </tr> <tr> \r\n"
                                + "   <td> <p> 联系地址</p> <input type=\"text\"  name=\"Address\" id=\"Address\" maxlength=\"100\" class=\"LPT\"  value=\"" + drMemberInfo["Address"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\"  /><span class=\"red\">*</span> </td> \r\n"
                                + "   <td ><p>邮政编码</p> <input type=\"text\"  name=\"PostCode\" id=\"PostCode\" maxlength=\"6\" \" style=\"width:150px;\" class=\"IPT\"  value=\"" + drMemberInfo["PostCode"].ToString() + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> </td>  \r\n"
                                + " </tr> <tr " + strdisInfoMeet + " >    <td colspan=\"2\" ><p>参会场次</p>" + strMeetSite + "</td > </tr>" + (RegType == 6 ? "<tr><td colspan=\"2\" ><p> 工作单位</p><input type=\"text\"  name=\"EntName\" id=\"EntName\"  maxlength=\"50\" class=\"LPT\"  value=\"" + drMemberInfo["EntName"].ToString() + "\"  min=\"1\" msg=\"请输入工作单位\" style=\"width:506px;\"  /><span class=\"red\">*</span></td></tr>" : "") + " </table> </div></fieldset></div></form>");
                            break;
                        #endregion
                        case 4:
                            sb.AppendLine(GetHtmlTrainingClassType4(drMemberInfo, dtSysJobTitle, dtSysEducation, dtSysMajor, false));
                            break;
                        default:
                            // The default form preselects the work-start year and month from
                            // BeginWorkDate through DateTime.Parse, and uses the current year and
                            // month when that field is empty.
                            sb.Append("<form id=myform ><div class=\"textcenter\"><fieldset class=\"member\" name=\"member\" ><legend style=\"text-align:center;color:#da1905;\"><span style=\"padding-left:5px;font-size:12px;\"><b>报名信息</b></span></legend><div class=\"form\" id=\"member\" style='height:100%' ><table width=\"100%\" cellpadding=\"0\" cellspacing=\"1\" border=\"0\"> \r\n"
                                + "<td width=\"50%\"><p>学历</p><select  name=\"Education\" id=\"Education\" runat=\"server\" style=\"width:70px\" class=\"SPT\">" + GetEducation(dtSysEducation, drMemberInfo["Education"].ToString()) + "</select><span class=\"red\">*</span></td>  \r\n"
                                + "<td width=\"50%\"><p>从业时间</p><select name=\"WorkDateYear\" id=\"WorkDateYear\" runat=\"server\" style=\"width: 65px;\">" + GetYear(!drMemberInfo["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Parse(drMemberInfo["BeginWorkDate"].ToString()).Year : DateTime.Now.Year) + "</select><select name=\"WorkDateMonth\" id=\"WorkDateMonth\" runat=\"server\" style=\"width: 55px;\">" + GetMonth(!drMemberInfo["BeginWorkDate"].ToString().Equals(string.Empty) ? DateTime.Parse(drMemberInfo["BeginWorkDate"].ToString()).Month : DateTime.Now.Month) + " </select><span class=\"red\">*</span></td></tr> \r\n"
                                + "<tr><td ><p>专业</p><select name=\"Major\"  id=\"Major\" runat=\"server\" style=\"width:118px;\" class=\"SPT\" onchange=\"_reg.chg('#Major','#OtherMajorSpan')\">" + GetJobTitle(dtSysMajor, drMemberInfo["Major"].ToString()) + " </select><span id=\"OtherMajorSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(drMemberInfo["Major"]) <= 0 ? string.Empty : "display:none;") + "\">"
                                + "<label>请说明</label><input class=\"IPT\" type=\"text\" name=\"OtherMajor\" id=\"OtherMajor\" maxlength=\"50\" style=\"width:125px;\"  value=\"" + drMemberInfo["OtherMajor"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入专业名称\"  /></span><span class=\"red\">*</span> </td> \r\n"
                                + "<td > <p>职务</p> <select  name=\"JobTitle\" id=\"JobTitle\" runat=\"server\" class=\"SPT\" onchange=\"_reg.chg('#JobTitle','#OtherJobTitleSpan')\">" + GetJobTitle(dtSysJobTitle, drMemberInfo["JobTitle"].ToString()) + " </select><span id=\"OtherJobTitleSpan\" style=\"margin-left: 5px;" + (PublicFuction.CNullToInt(drMemberInfo["JobTitle"]) <= 0 ? string.Empty : "display:none;") + "\">"
                                + "<label>请说明</label><input  class=\"IPT\" type=\"text\" name=\"OtherJobTitle\" id=\"OtherJobTitle\" value =\"" + drMemberInfo["OtherJobTitle"].ToString() + "\" datatype=\"LimitB\" min=\"1\" msg=\"请输入职务名称\"  /></span><span class=\"red\">*</span> </td> \r\n"
                                + " </tr> <tr> \r\n"
                                + "   <td colspan=\"2\"> <p> 联系地址2</p> <input type=\"text\"  name=\"Address\" id=\"Address\" maxlength=\"100\" class=\"LPT\"  value=\"" + drMemberInfo["Address"].ToString() + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入联系地址\" /><span class=\"red\">*</span> </td> \r\n"
                                + " </tr> <tr> \r\n"
                                + "   <td ><p>邮编</p> <input type=\"text\"  name=\"PostCode\" id=\"PostCode\" maxlength=\"6\" \" style=\"width:65px;\" class=\"IPT\"  value=\"" + drMemberInfo["PostCode"].ToString() + "\" datatype=\"Zip\" min=\"1\" msg=\"请输入邮编\" /><span class=\"red\">*</span> </td>  \r\n"
                                + "   <td ><p> 传真</p> <input type=\"text\"  name=\"Fax\" id=\"Fax\" maxlength=\"20\" class=\"IPT\"  value=\"" + drMemberInfo["Fax"].ToString() + "\" /></td> \r\n"
                                + " </tr> </table> </div></fieldset></div></form>");
                            break;
                    }
                    #endregion


                    #endregion
                }
                // The whole fragment is passed through JScript escape, so the client has to
                // unescape it before inserting it into the page.
                return Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            catch (EvaluateException ex)
            {
                // An EvaluateException is returned as an object-like string with value 1 and the
                // escaped message. Backslashes are doubled so the text survives inside a quoted
                // script string.
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
    }
}
