/*
 * Serves the AJAX endpoints of the meeting registration page. OnInit and Page_Load read the posted
 * "method" value: "postFile" skips the base initialisation and goes to UploadFile, and "NewList"
 * runs getGetNewRegisterView. Every load then registers AjaxWeb, Register and Login with AjaxPro
 * so client script can call their AjaxMethod members. getMemberRegister first checks that the
 * registration belongs to the session's member and merges the meeting's display flags into the
 * row. It then builds an escaped HTML fragment: fee table with totals, room-availability message,
 * a representative section picked by TrainingClassType, an edit or view form, tips and hidden
 * inputs for client script. Most steps depend on session values (WEBUserID, IsMember, MemberType,
 * IsLocal, HasDiscountPrice).
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.JScript;
using SelraTra.Common;
using AjaxPro;


namespace SelraTra.Meeting
{
    public partial class AjaxWeb : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

         /// <summary>
         /// Base initialisation is skipped only when the posted form field "method" is exactly
         /// "postFile"; when the field is absent it is null, so base.OnInit still runs.
         /// </summary>
         protected override void OnInit(EventArgs e)
        {
            string method = Request.Form["method"];
            if (method != "postFile")
                base.OnInit(e);
        }

        /// <summary>
        /// "postFile" is read from Request.Form only, while "NewList" uses the Request indexer,
        /// which also looks at the query string, so a GET with ?method=NewList matches too. The two
        /// checks are independent ifs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Form["method"];
            if (method == "postFile")
                UploadFile();
            if (Request["method"] == "NewList")
            {
                getGetNewRegisterView();
            }

            // These registrations run on every load, including after an upload or a NewList view,
            // so the AjaxPro client proxies for all three types stay available.
            Utility.RegisterTypeForAjax(typeof(AjaxWeb));
            Utility.RegisterTypeForAjax(typeof(Register));
            Utility.RegisterTypeForAjax(typeof(Login));
        }


        /// <summary>
        /// 获取培训班内容页面
        /// </summary>
        /// <param name="MemberRegisterID">报名ID</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string getMemberRegister(string MemberRegisterID)
        {
            // The filter combines the requested ID with the session's WEBUserID, so a row comes
            // back only when the registration belongs to the logged-in member. The session value
            // must be set, and the ID is forced to an int before it is concatenated.
            Meeting_MemberRegister cls = new RegisterManagerLib.Meeting_MemberRegister();
            DataTable dt = cls.Query(" And A.ID=" + PublicFuction.CNullToInt(MemberRegisterID).ToString() + " And A.MemberID=" + HttpContext.Current.Session["WEBUserID"].ToString() + " \n");
            // This second lookup supplies meeting-level flags. It converts the same ID with
            // CNullToInt64, not CNullToInt.
            DataTable dtIsHotelFeeUnion = new Meeting_MemberRegister().GetMemberRigister(PublicFuction.CNullToInt64(MemberRegisterID));

            // These defaults apply when the flag lookup returns no row: show flags default to "1",
            // attachment, tax and site flags to "0", and agency fields to empty.
            string IsHotelFeeUnion = "1";
            string IsShowHotel = "1";
            string HotelDateModify = "1";
            string agencyIds = "";
            string agencyNames = "";
            string IsShowVisit = "1";
            string IsShowMeals = "1";
            string IsShowFileAttach = "0";
            string IsAddTax = "0";//2016-1-19增加
            string IsMeetSite2 = "0";
            if (dtIsHotelFeeUnion.Rows.Count > 0)
            {
                IsHotelFeeUnion = dtIsHotelFeeUnion.Rows[0]["IsHotelFeeUnion"].ToString();
                IsShowHotel = dtIsHotelFeeUnion.Rows[0]["IsShowHotel"].ToString();
                HotelDateModify = dtIsHotelFeeUnion.Rows[0]["HotelDateModify"].ToString();
                agencyIds = dtIsHotelFeeUnion.Rows[0]["agencyIds"].ToString();
                agencyNames = dtIsHotelFeeUnion.Rows[0]["agencyNames"].ToString();
                IsShowVisit = dtIsHotelFeeUnion.Rows[0]["IsShowVisit"].ToString();
                IsShowMeals = dtIsHotelFeeUnion.Rows[0]["IsShowMeals"].ToString();
                IsShowFileAttach = dtIsHotelFeeUnion.Rows[0]["IsShowFileAttach"].ToString();
                IsAddTax = dtIsHotelFeeUnion.Rows[0]["IsAddTax"].ToString();//2016-1-19增加
                // The IsMeetSite column is carried under the name IsMeetSite2 from here on, both
                // as a local and as the column added below.
                IsMeetSite2 = dtIsHotelFeeUnion.Rows[0]["IsMeetSite"].ToString();
            }
            
            // An empty result produces a parenthesised object literal with code -1 and an
            // unescaped message. The success path returns escaped HTML instead, so the caller must
            // tell them apart by content.
            if (dt.Rows.Count <= 0)
                return "({code:-1,summary:\"" + GlobalObject.unescape("您没有权限访问此ID的报名！") + "\"})";
            else
            {
                // The new columns are filled only in row 0. IsShowHotel is not added as a column;
                // it is passed separately to the helpers further down.
                dt.Columns.Add("IsHotelFeeUnion");
                dt.Columns.Add("HotelDateModify");
                dt.Columns.Add("agencyIds");
                dt.Columns.Add("agencyNames");
                dt.Columns.Add("IsShowVisit");
                dt.Columns.Add("IsShowMeals");
                dt.Columns.Add("IsShowFileAttach");
                dt.Columns.Add("IsAddTax");//2016-1-19增加
                dt.Columns.Add("IsMeetSite2");

                dt.Rows[0]["IsHotelFeeUnion"] = IsHotelFeeUnion;
                dt.Rows[0]["HotelDateModify"] = HotelDateModify;
                dt.Rows[0]["agencyIds"] = agencyIds;
                dt.Rows[0]["agencyNames"] = agencyNames;
                dt.Rows[0]["IsShowVisit"] = IsShowVisit;
                dt.Rows[0]["IsShowMeals"] = IsShowMeals;
                dt.Rows[0]["IsShowFileAttach"] = IsShowFileAttach;
                dt.Rows[0]["IsAddTax"] = IsAddTax;//2016-1-19增加
                dt.Rows[0]["IsMeetSite2"] = IsMeetSite2;

                // Editing is offered when the trimmed Status is "1" or "4". Any other status,
                // including "3", leads to the read-only view at the end.
                string CanEdit = (dt.Rows.Count > 0 && (dt.Rows[0]["Status"].ToString().Trim().Equals("1") || dt.Rows[0]["Status"].ToString().Trim().Equals("4"))) ? "1" : "0";//控制修改功能是否显示  1-于正确报名 4-于已经提交修改请求
                Boolean isLock = dt.Rows.Count > 0 && dt.Rows[0]["Status"].ToString().Trim().Equals("3");//是否锁定修改功能
                StringBuilder html = new StringBuilder();
                // TrainingClassType comes from the first training row, or 0 when there are none.
                // The later switches and the helper choice depend on it; for example, 0 produces
                // the single generic fee column.
                DataTable training = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID IN( " + PublicFuction.CNullToInt64(MemberRegisterID).ToString() + ")");
                TrainingClassType = training.Rows.Count > 0 ? PublicFuction.CNullToInt(training.Rows[0]["TrainingClassType"]) : 0;

                string islocal = dt.Rows.Count > 0 ? (PublicFuction.CNullToStr(dt.Rows[0]["IsHotel"]) == "1" ? "0" : "1") : HttpContext.Current.Session["IsLocal"].ToString();
              
                //训练班
                html.Append("<div class=\"textcenter\" ><input type=hidden id=\"hidIsMember\" value=\"" + HttpContext.Current.Session["IsMember"] + "\"/><table class=\"Grid\" id=\"training\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
                // The 报名人数 column appears only when MemberType is "1". The footer's colspan widens
                // from 3 to 4 in the same case so the totals stay aligned.
                html.Append("<tr class=\"head\"><td>序<input id='hidIsHotelFeeUnion' type='hidden' value='" + IsHotelFeeUnion + "'/></td><td>报名内容</td><td>报到时间</td><td style='display:none'>上课时间</td><td>地点</td>" + (HttpContext.Current.Session["MemberType"].ToString().Trim().Equals("1") ? "<td>报名人数</td>" : ""));
                // Type 3 splits the fee into five columns, one of them hidden. Every other type
                // shows a single payable-amount column.
                switch (TrainingClassType)
                {
                    case 3:
                        html.Append("<td>报名费</td>");
                        html.Append("<td>住宿费</td>");
                        html.Append("<td>人员餐费</td>");
                        html.Append("<td style='display:none;'>费用合计</td>");
                        html.Append("<td>减免费</td>");
                        break;
                    default:
                        html.Append("<td>应缴费用</td>");
                        break;
                }
                html.Append("</tr>");
                // The all* totals accumulate across rows. HotelPrice, LunchPrice and
                // HotelMealsPrice are overwritten on each pass, so the footer carries the last
                // row's unit prices.
                decimal allPrice = 0;
                decimal allBalance = 0;
                decimal allRegisterFee = 0;
                decimal allHotelFee = 0;
                decimal allLunchFee = 0;
                decimal allDisPrice = 0;

                decimal HotelPrice = 0;
                decimal LunchPrice = 0;
                decimal HotelMealsPrice = 0;
                decimal HotelStandPrice = 0;   //标准间(会议住宿费)
                decimal RowPrice = 0;

                for (int i = 0; i < training.Rows.Count; i++)
                {
                    DataRow dr = training.Rows[i];
                    html.Append("<tr>");
                    html.Append("<td>" + (i + 1) + "</td>");
                    html.Append("<td>" + dr["TrainingClassName"].ToString() + "</td>");
                    html.Append("<td>" + (dr["TrainingEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr["TrainingEndDateContent"].ToString()) + "</td>");
                    html.Append("<td  style='display:none' >" + (dr["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr["StudyDate"].ToString()) + "</td>");//上课日期
                    html.Append("<td>" + (dr["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr["StudyPlace"].ToString()) + "</td>");
                    html.Append(HttpContext.Current.Session["MemberType"].ToString().Trim().Equals("1") ? "<td>" + dr["Amount"].ToString() + "</td>" : "");
                    // Members, and sessions with HasDiscountPrice "1", get DiscountPrice. Example:
                    // IsMember "0", HasDiscountPrice "1", DiscountPrice 800, Price 1000 gives 800.
                    RowPrice = HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1") ? PublicFuction.CNullToDec(dr["DiscountPrice"]) : PublicFuction.CNullToDec(dr["Price"]);//此值计算会员价和非会员价格
                    switch (TrainingClassType)
                    {
                        case 3:
                            string PriceType = HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1") ? dr["DiscountPrice"].ToString() : dr["Price"].ToString();
                            string DisPrice = "0.00";

                            // The reduction stays "0.00" unless RegType is 4 and the session is a
                            // member. In that case the row's DiscountPrice is shown as the
                            // reduction.
                            if (RegType == 4)
                            {
                                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1"))
                                    DisPrice = dr["DiscountPrice"].ToString();
                            }
                            // The displayed text is RegisterFee. The applicable price and the
                            // reduction ride along as Price and DisPrice attributes on the same
                            // cell.
                            html.Append("<td Price=\"" + PriceType + "\" DisPrice=\"" + DisPrice + "\"  >" + PublicFuction.CNullToDec(dr["RegisterFee"]) + "</td>");//报名费
                            html.Append("<td HotelPrice=\"" + dr["HotelPrice"].ToString() + "\" LunchPrice=\"" + dr["LunchPrice"].ToString() + "\"  HotelMealsPrice=\"" + dr["HotelMealsPrice"].ToString() + "\">" + dr["HotelFee"].ToString() + "</td>");//住宿费
                            // The meal column shows LunchFee when session IsLocal is "1" and
                            // HotelMealsFee otherwise. The meal total further down uses the same
                            // choice.
                            html.Append("<td HotelPrice=\"" + dr["HotelPrice"].ToString() + "\" LunchPrice=\"" + dr["LunchPrice"].ToString() + "\"  HotelMealsPrice=\"" + dr["HotelMealsPrice"].ToString() + "\">" + (HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? dr["LunchFee"].ToString() : dr["HotelMealsFee"].ToString()) + "</td>");//人员餐费
                            html.Append("<td style='display:none'>" + dr["ShouldBalance"].ToString() + "</td>");
                            html.Append("<td>" + DisPrice + "</td>"); //会议返点减免费
                            break;
                        default:
                            html.Append("<td>" + dr["ShouldBalance"].ToString() + "</td>");
                            break;
                    }
                    html.Append("</tr>");

                    // The same member/discount rule as RowPrice decides the price. Example: two
                    // rows with RegisterFee 500 and 300 end with allRegisterFee 800.
                    allPrice += (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1")) ? PublicFuction.CNullToDec(dr["DiscountPrice"]) : PublicFuction.CNullToDec(dr["Price"]);
                    allBalance += PublicFuction.CNullToDec(dr["ShouldBalance"]);
                    allRegisterFee += PublicFuction.CNullToDec(dr["RegisterFee"]);
                    HotelPrice = PublicFuction.CNullToDec(dr["HotelPrice"]);
                    LunchPrice = PublicFuction.CNullToDec(dr["LunchPrice"]);
                    HotelMealsPrice = PublicFuction.CNullToDec(dr["HotelMealsPrice"]);
                    allHotelFee += PublicFuction.CNullToDec(dr["HotelFee"]);
                    allLunchFee += HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? PublicFuction.CNullToDec(dr["LunchFee"]) : PublicFuction.CNullToDec(dr["HotelMealsFee"]);
                    HotelStandPrice += HttpContext.Current.Session["IsLocal"].ToString().Equals("1") ? 0 : PublicFuction.CNullToDec(dr["HotelFee"]);
                    // allDisPrice grows under the same RegType 4 member condition as the per-row
                    // DisPrice, so the footer total matches the reduction cells.
                    if (RegType == 4)
                    {
                        if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1"))
                            allDisPrice += PublicFuction.CNullToDec(dr["DiscountPrice"]);
                    }
                }

                html.Append("<tr class=\"bottom\">");
                html.Append("<td>&nbsp;</td>");
                html.Append("<td colspan=\"" + (HttpContext.Current.Session["MemberType"].ToString().Trim().Equals("1") ? "4" : "3") + "\">合计</td>");
                switch (TrainingClassType)
                {
                    case 3:
                        // In the type 3 footer, the first cell's text is allRegisterFee while its
                        // Price attribute holds allPrice, the summed member or non-member prices.
                        html.Append("<td Price=\"" + allPrice.ToString() + "\">" + allRegisterFee.ToString() + "</td>");//报名费总计
                        html.Append("<td Price=\"" + allHotelFee.ToString() + "\">" + allHotelFee.ToString() + "</td>");//住宿费总计
                        html.Append("<td Price=\"" + allLunchFee.ToString() + "\">" + allLunchFee.ToString() + "</td>");//人员餐费总计
                        html.Append("<td style='display:none' Price=\"" + allPrice.ToString() + "\" HotelPrice=\"" + HotelPrice.ToString() + "\" LunchPrice=\"" + LunchPrice.ToString() + "\" HotelMealsPrice=\"" + HotelMealsPrice.ToString() + "\"   >" + allBalance.ToString() + "</td>");//费用合计总计
                        html.Append("<td>" + allDisPrice.ToString() + "</td>");//会议返点减免优惠总金额
                        break;
                    default:
                        html.Append("<td Price=\"" + allPrice.ToString() + "\">" + allBalance.ToString() + "</td>");//报名总金额
                        break;
                }
                html.Append("</tr>");
                html.Append("</table></div>");
                //会议住宿剩余信息
                int StandRoomSup = 0;//标准情剩余数
                int SingRoomSup = 0;//单人情剩余数
                int StandSup = 0;//标准情剩余数
                int SingSup = 0;//单人情剩余数
                string sHotelMsg = "";
              
                if (training.Rows.Count > 0)
                {
                    // Only the first training row's TrainingClassID is used for the hotel lookup.
                    DataTable dtHotel = new Meeting_MemberRegister().GetSupMeetHotel(PublicFuction.CNullToStr(training.Rows[0]["TrainingClassID"]), MemberRegisterID);
                    foreach (DataRow drHotel in dtHotel.Rows)
                    {
                        StandRoomSup += PublicFuction.CNullToInt(drHotel["StandRoomSup"]);
                        SingRoomSup += PublicFuction.CNullToInt(drHotel["SingRoomSup"]);
                        StandSup += PublicFuction.CNullToInt(drHotel["StandSup"]);
                        SingSup += PublicFuction.CNullToInt(drHotel["SingSup"]);

                    }
                    if (dtHotel != null && dtHotel.Rows.Count > 0)
                    {
                        // Availability is judged per room kind by summing the two counters.
                        // Example: standard 0+0 and single 2+0 gives 标间已爆满. When both kinds have
                        // at least 1, or there are no hotel rows, the message stays empty.
                        if (StandRoomSup + StandSup < 1 && SingRoomSup + SingSup < 1)
                            sHotelMsg = "<span class=\"red\">住宿已爆满</span>";
                        else if (StandRoomSup + StandSup < 1 && SingRoomSup + SingSup >= 1)
                            sHotelMsg = "<span class=\"red\">标间已爆满</span>";
                        else if (StandRoomSup + StandSup >= 1 && SingRoomSup + SingSup < 1)
                            sHotelMsg = "<span class=\"red\">单间已爆满</span>";
                    }
                }
                // When MemberType is "1", no representative section is appended.
                if (HttpContext.Current.Session["MemberType"].ToString().Equals("1"))
                {
                    //非会员，可不填代表信息
                }
                else
                {
                    //获取代表类型的默认值
                    DataTable dt1 = new Meeting_MemberRegister().QueryByMemberRegisterID(MemberRegisterID);
                    // The defaults come from the stored registration when one exists. Otherwise
                    // the row from Member().GetMember() is used.
                    DataRow edit = null;
                    if (dt1.Rows.Count > 0)
                    {
                        edit = dt1.Rows[0];
                    }
                    else
                    {
                        edit = new Member().GetMember();
                    }

                    // The helper is chosen by TrainingClassType. Type 3 alone also receives
                    // IsShowHotel, IsMeetSite2 and the room message. The final argument is true
                    // when editing is not allowed.
                    if (TrainingClassType == 2)
                    {
                        DataTable param10400501 = new SystemParamValue().queryParam(10400501);
                        html.AppendLine(GetHtmlTrainingClassType2(edit, param10400501, CanEdit == "0"));
                    }
                    else if (TrainingClassType == 3) {
                        DataTable param10400501 = new SystemParamValue().queryParam(10400501);
                        DataTable param5 = new SystemParamValue().queryParam(5);
                        DataTable param10400562 = new SystemParamValue().queryParam(10400562);
                        html.AppendLine(GetHtmlTrainingClassType3(edit, param10400501, param5, param10400562, CanEdit == "0", IsShowHotel, IsMeetSite2, sHotelMsg));
                    }
                    else if (TrainingClassType == 4)
                    {
                        DataTable param10400501 = new SystemParamValue().queryParam(10400501);
                        DataTable param5 = new SystemParamValue().queryParam(5);
                        DataTable param10400562 = new SystemParamValue().queryParam(10400562);
                        html.AppendLine(GetHtmlTrainingClassType4(edit, param10400501, param5, param10400562, CanEdit == "0"));
                    }
                    else
                    {
                        DataTable param10400501 = new SystemParamValue().queryParam(10400501);
                        DataTable param5 = new SystemParamValue().queryParam(5);
                        DataTable param10400562 = new SystemParamValue().queryParam(10400562);
                        html.AppendLine(GetHtmlTrainingClassType1(edit, param10400501, param5, param10400562, CanEdit == "0"));
                    }
                }

                // CanEdit picks between the editable form, which gets the flags and room message,
                // and the read-only view.
                if (CanEdit == "1")
                {
                    html.Append(GetRegisterEdit(MemberRegisterID, dt.Rows[0], TrainingClassType, IsShowHotel, IsShowFileAttach, IsMeetSite2, sHotelMsg));
                }
                else
                {
                    html.Append(GetRegisterView(MemberRegisterID, dt.Rows[0], IsShowHotel));
                }
                string WarmTips = "";
                string PayModeShow = "11110000";
                // Tips are looked up by the first training row's ResourceID. With no training rows
                // an empty table is used, so WarmTips and PayModeShow both end up "", replacing
                // the "11110000" default.
                DataTable dtWarmTips = training.Rows.Count > 0 ? new MemberRegister().GetReportPrintMap(" and B.ID=" + training.Rows[0]["ResourceID"]) : new DataTable(); //会议地点id
                WarmTips = dtWarmTips.Rows.Count > 0 ? dtWarmTips.Rows[0]["WarmTips"].ToString() : "";
                
                PayModeShow = dtWarmTips.Rows.Count > 0 ? dtWarmTips.Rows[0]["PayModeShow"].ToString() : "";

                html.AppendLine("温馨提示：<br/>");
                // Newlines in the tips become <br/> so that line breaks show in the HTML.
                html.AppendLine("<div>" + WarmTips.Replace("\n", "<br/>") + "</div>");

                //2014-10-09 住宿天数，用餐天数计算
                if (training.Rows.Count > 0)
                {
                    // An empty formatted string is treated as a missing date, which skips the day
                    // counts and triggers the fallbacks for the date limits below.
                    string StudyBeginDate = PublicFuction.CNullToDate(training.Rows[0]["TrainingBeginDate"], "yyyy-MM-dd"); //学习时间
                    string StudyEndDate = PublicFuction.CNullToDate(training.Rows[0]["TrainingEndDate"], "yyyy-MM-dd");
                    int LunchDays = 0;
                    int HotelDays = 0;
                    if (!StudyBeginDate.Equals(string.Empty) && !StudyEndDate.Equals(string.Empty))
                    {
                        System.TimeSpan ts = default(System.TimeSpan);
                        ts = PublicFuction.CNullToDate(StudyEndDate) - PublicFuction.CNullToDate(StudyBeginDate);
                        // Example: an end date two days after the begin date gives ts.Days 2, so
                        // LunchDays is 3 and HotelDays is 5.
                        LunchDays = ts.Days + 1;
                        HotelDays = ts.Days + 3;
                    }
                    // The hidden inputs are appended only when there is at least one training row,
                    // so the client gets no date limits or flags otherwise.
                    html.Append("<input type=hidden id=\"hidIsShowFileAttach\" value=\"" + IsShowFileAttach + "\"/>");
                    html.Append("<input type=hidden id=\"hidIsShowHotel\" value=\"" + IsShowHotel + "\"/>");
                    html.Append("<input type=hidden id=\"StudyBeginDate\" value=\"" + StudyBeginDate + "\"/>");
                    html.Append("<input type=hidden id=\"StudyEndDate\" value=\"" + StudyEndDate + "\"/>");
                    html.Append("<input type=hidden id=\"hidRegType\" value=\"" + Common.Util.RegType + "\"/>");
                    // Check-in may start two days before the study begin date, or today when the
                    // begin date is missing. Check-out may run to two days after the end date, or
                    // one year from now.
                    html.Append("<input type=hidden id=\"MinInDate\" value=\"" + (StudyBeginDate.Equals(string.Empty) ? DateTime.Now.ToString("yyyy-MM-dd") : PublicFuction.CNullToDate(StudyBeginDate).AddDays(-2).ToString("yyyy-MM-dd")) + "\"/>");
                    html.Append("<input type=hidden id=\"MaxOutDate\" value=\"" + (StudyEndDate.Equals(string.Empty) ? DateTime.Now.AddYears(1).ToString("yyyy-MM-dd") : PublicFuction.CNullToDate(StudyEndDate).AddDays(2).ToString("yyyy-MM-dd")) + "\"/>");
                    html.Append("<input type=hidden id=\"HotelDays\" value=\"" + HotelDays + "\"/>");
                    html.Append("<input type=hidden id=\"LunchDays\" value=\"" + LunchDays + "\"/>");
                    html.Append("<input type=hidden id=\"hidWarmTips\" value=\"" + WarmTips + "\"/>");
                    html.Append("<input type=hidden id=\"hidPayModeShow\" value=\"" + PayModeShow + "\"/>");//2015-11-20增加需求（在线支付、银企直连、银行转账、对公支付RGB 0,255,255）

                    html.Append("<input type=hidden id=\"hidIsAddTax\" value=\"" + IsAddTax + "\"/>");//2016-1-19
                    html.Append("<input type=hidden id=\"hidIsMeetSite\" value=\"" + IsMeetSite2 + "\"/>");//2016-5-25
                    // The four room counters are joined by commas in the order StandRoomSup,
                    // SingRoomSup, StandSup, SingSup, for example "3,0,1,2".
                    html.Append("<input type=hidden id=\"hidRoomSup\" value=\"" + StandRoomSup + "," + SingRoomSup + "," + StandSup + "," + SingSup + "\"/>");//2016-5-27
                }
                // The whole fragment is escaped, so the client has to unescape it before inserting
                // it into the page.
                return GlobalObject.escape(html.ToString());
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetReceiveReceiptWayRadioList()
        {
            // Returns the fragment built by GetReceiveReceiptWay("1", "") with the same escape
            // encoding as getMemberRegister, so the client decodes it the same way.
            return GlobalObject.escape(GetReceiveReceiptWay("1", ""));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetReceiveBookWayRadioList()
        {
            // Same pattern as the receipt list, using GetReceiveBookWay("1", "") instead.
            return GlobalObject.escape(GetReceiveBookWay("1", ""));
        }

        /// <summary>
        /// 获取附件信息
        /// </summary>
        /// <param name="MemberRegisterID">报名ID</param>
        /// <returns></returns>
        private string[] GetFileAttach(string MemberRegisterID)
        {
            DataTable dtIsHotelFeeUnion = new Meeting_MemberRegister().GetMemberRigister(PublicFuction.CNullToInt64(MemberRegisterID));

            string IsHotelFeeUnion = "";
            string IsShowHotel = "";
            if (dtIsHotelFeeUnion != null && dtIsHotelFeeUnion.Rows != null && dtIsHotelFeeUnion.Rows.Count > 0)
            {
                IsHotelFeeUnion = PublicFuction.CNullToStr(dtIsHotelFeeUnion.Rows[0]["fileAttach"]);
                IsShowHotel = PublicFuction.CNullToStr(dtIsHotelFeeUnion.Rows[0]["fileAttachName"]);
            }
            string[] result = new string[] { "", "" };
            result[0] = IsHotelFeeUnion;
            result[1] = IsShowHotel;
            return result;

        }
    }
}
