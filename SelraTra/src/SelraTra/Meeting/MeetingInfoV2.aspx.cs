/*
 * Serves a meeting and training-class registration page, either as a normal page or as a command
 * endpoint, depending on the "method" query value. Page_Load first checks that the caller owns the
 * registration for the "edit" and "registeredit" commands. On the first request it then deletes an
 * invoice, deletes a registration, saves a registration, loads an existing registration for
 * editing, or prepares a new registration from a resource ID. Command branches write a
 * brace-delimited reply and end the response. Page branches fill the protected string fields and
 * server controls that the markup reads. Saving goes through TrainingClassRegisterEdit2, which
 * stores attendees with SaveMember2, checks for duplicates and free hotel rooms, and calls
 * ZzsRegister. It then saves invoices and, for a new registration, writes a QR code image.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.JScript;
using System.IO;
using QRCodeLib;
using System.Text;
using RegisterManagerLib;
using System.Data.SqlClient;
using RegisterManager.Welfare;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using SelraTra.Common;

namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2 : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Shared business object. The hotel, place, duplicate-check and registration calls in
        /// BindReg and TrainingClassRegisterEdit2 all go through this one instance.
        /// </summary>
        RegisterManagerLib.Meeting_MemberRegister mBll = new Meeting_MemberRegister();

        /// <summary>
        /// Each JSON holder starts as "[]", so the markup gets an empty array when the branch that
        /// fills it does not run. The edit branch fills all five. The new-registration branch fills
        /// only MJSON, TJSON and TrainJson.
        /// </summary>
        protected String MJSON = "[]";
        protected String TJSON = "[]";
        protected String NJSON = "[]";
        protected String BillJSON = "[]";
        protected String TrainJson = "[]";

        /// <summary>
        /// Display switches copied as raw strings from the meeting row, in the edit branch or in
        /// BindReg. They stay "0" when neither runs, for example on a postback.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string HotelDateModify = "0";
        protected string IsHotelFeeUnion = "0";

        protected string IsShowMeals = "0";

        protected string RegPeopleNum = "0";
        protected string IsShowVisit = "0";
        protected string IsMeetSite = "0";

        protected string IsInvoice = "0";
        protected string IsWMeal = "0";
        /// <summary>
        /// Registration being edited. It is set from the "cid" query value only in the edit branch
        /// and is used as the key for every lookup there.
        /// </summary>
        protected long MRegister = 0;
        protected string IsStatus = "0";

        /// <summary>
        /// Null when the query has no "method". No command branch then matches, and only the ID
        /// &gt; 0 branch can run.
        /// </summary>
        protected string method = "";

        /// <summary>
        /// Invoice defaults for the edit form. They are filled only from the registration row in
        /// the edit branch, so they stay empty on the new-registration page.
        /// </summary>
        protected string BillType = "";
        protected string BillMail = "";
        protected string BillTaxpayer = "";
        protected string BillAddress = "";
        protected string BillTele = "";
        protected string BillReciever = "";
        protected string InvoiceSendType = "";

        protected string BillCredit = "";
        /// <summary>
        /// 当前会议是否展示订单明细
        /// </summary>
        protected string IsShowInvoice = "";

        /// <summary>
        /// "1"-style flag from the meeting or registration row. It is set in the edit branch and in
        /// BindReg.
        /// </summary>
        protected string IsShowFileAttach = "";

        protected string fileAttach = "";

        /// <summary>
        /// Label inserted into the membership-restriction messages in BindReg. Page_Load swaps in a
        /// different label when RegType is 1.
        /// </summary>
        private string huiyuanmingcheng = "协办";

        protected string FileList = "";
        protected long NewFileID = 0;

        /// <summary>
        /// Each request is either refused, answered as a command, or rendered. The ownership check
        /// runs before the postback test, so it also covers postbacks. Every branch below is
        /// reached only when the request is not a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // RegType comes from the base page. Besides the label, it also changes meal display (5
            // or 9), the eligibility checks (3), the class table columns (15) and file link
            // prefixes (9).
            if (RegType == 1)
            {
                huiyuanmingcheng = "会员";
            }

            LeftMenu1.MemberServices = MemberServices;

            // CNullToInt64 turns a missing or empty query value into a number. "ID" selects the
            // new-registration view and "cid" names the registration to edit.
            long ID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long WebMemberID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long CID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);

            method = Request.QueryString["method"];

            // For "registeredit", the registration comes from the posted MID; otherwise it comes
            // from "cid". A new registration posts MID 0, so the check is skipped and no owned
            // record is needed. For example, MID=0 goes straight to saving, while MID=57 must
            // belong to the current user.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : CID;
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !new Meeting_MemberRegister().IsMyTrainingClass(regID))
            {
                // Refusal reply in the same format as the other commands. Backslashes in the
                // escaped text are doubled so they survive inside the quoted value. Response.End
                // stops the page, and the return keeps the rest of Page_Load from running.
                Response.Write("{value:-1,text:\"" + GlobalObject.escape("无权操作该记录").Replace("\\", "\\\\") + "\"}");
                Response.End();
                return;
            }
            if (!Page.IsPostBack)
            {
                // Invoice delete command. The parameterized delete runs only when IsMyInvoice
                // accepts the posted ID. Otherwise a -1 code is built locally, and the reply
                // carries that code and its summary.
                if (method == "DeleteInvoiceByID")
                {
                    String BillID = PublicFuction.CNullToStr(Request.Params["billID"]);
                    string str_Sql = "delete register_invoice where id=@ID";
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@ID", BillID);

                    //只删除当前会员自己报名的发票
                    ReturnCode rc = new Meeting_MemberRegister().IsMyInvoice(PublicFuction.CNullToInt64(BillID)) ? COSystemLib.DataSource.Execute(str_Sql.ToString(), pList) : new ReturnCode(-1, "无权操作该记录");
                    Response.Write("{value:" + rc.Code + ",Summary:" + rc.Summary + "}");
                    Response.End();
                }
                else if (method == "edit")
                {
                    // Edit view. BindSelect fills the hidden option lists used by the attendee
                    // form. The rest loads the registration, its classes, invoices, hotel bookings
                    // and meal options.
                    BindSelect();
                    MRegister = CID;
                    Member BllMember = new Member();
                    // Current web user's member row, taken from the session. Session["WEBUserID"]
                    // must be set, because ToString is called on it directly.
                    DataTable dtM = BllMember.Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dtM);
                    Meeting_MemberRegister M = new Meeting_MemberRegister();
                    // Classes of this registration. The first row is used unchecked for the lunch
                    // and hotel-meal prices, the study dates, the training dates and the class ID
                    // for the meal-place query.
                    DataTable dt = M.QueryTrainingClass(" And A.MemberRegisterID=" + MRegister);
                    TJSON = PublicFunction.Data3Json(dt);

                    DataTable dtr = M.QueryInvoiceByRegID(MRegister, 0);
                    // These two columns are removed before serializing, so they never reach
                    // BillJSON in the page. This also assumes both columns exist in the result.
                    dtr.Columns.Remove("BillUrl");
                    dtr.Columns.Remove("BillRstMark");

                    BillJSON = PublicFunction.Data3Json(dtr);

                    LunchFee.Value = PublicFunction.CNullToDec(dt.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFunction.CNullToDec(dt.Rows[0]["HotelMealsPrice"]).ToString();

                    // Registration-level row. Its first row supplies the warm tips and all the
                    // display switches and invoice defaults below.
                    DataTable dttrain = M.GetMemberRigister(MRegister);
                    TrainJson = PublicFunction.Data3Json(dttrain);

                    // Stored newlines become <br/> so multi-line tips keep their breaks in HTML.
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(dttrain.Rows[0]["WarmTips"]).Replace("\n", "<br/>");

                    // Hotel bookings already held by this registration, restricted to type 0. They
                    // are matched by HotelDate to pre-check days and meals, and by HotelID to
                    // preselect the hotel.
                    DataTable dtHotelPart = M.GetMHotelList("and isnull(type,0)=0 and MemberRegisterID=" + MRegister);

                    if (dttrain != null && dttrain.Rows.Count > 0)
                    {
                        IsShowFileAttach = PublicFuction.CNullToStr(dttrain.Rows[0]["IsShowFileAttach"]);
                        BillType = PublicFuction.CNullToStr(dttrain.Rows[0]["BillType"]);
                        BillTaxpayer = PublicFuction.CNullToStr(dttrain.Rows[0]["BillTaxpayer"]);
                        BillAddress = PublicFuction.CNullToStr(dttrain.Rows[0]["BillAddress"]);
                        BillCredit = PublicFuction.CNullToStr(dttrain.Rows[0]["BillCredit"]);

                        BillTele = PublicFuction.CNullToStr(dttrain.Rows[0]["BillTele"]);
                        BillReciever = PublicFuction.CNullToStr(dttrain.Rows[0]["BillReciever"]);
                        InvoiceSendType = PublicFuction.CNullToStr(dttrain.Rows[0]["InvoiceSendType"]);


                        IsShowHotel = PublicFuction.CNullToStr(dttrain.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(dttrain.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(dttrain.Rows[0]["IsHotelFeeUnion"]);
                        IsShowMeals = PublicFuction.CNullToStr(dttrain.Rows[0]["IsShowMeals"]);
                        RegPeopleNum = PublicFuction.CNullToStr(dttrain.Rows[0]["RegPeopleNum"]);
                        IsShowInvoice = PublicFuction.CNullToStr(dttrain.Rows[0]["IsShowInvoice"]);
                        IsShowVisit = PublicFuction.CNullToStr(dttrain.Rows[0]["IsShowVisit"]);
                        IsMeetSite = PublicFuction.CNullToStr(dttrain.Rows[0]["IsMeetSite"]);
                        IsInvoice = PublicFuction.CNullToStr(dttrain.Rows[0]["IsInvoice"]);
                        IsWMeal = PublicFuction.CNullToStr(dttrain.Rows[0]["IsWMeal"]);
                        IsStatus = PublicFuction.CNullToStr(dttrain.Rows[0]["Status"]);

                        // Hidden fields start from the class study dates. The client can then
                        // change them within the day window built below.
                        InDate.Value = dt.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = dt.Rows[0]["StudyDateEnd"].ToString();

                        string meetDates = "";
                        SystemParamValue spBll = new SystemParamValue();
                        int beforeDays = 0;
                        int afterDays = 0;
                        // Days added before the study start and after the study end. Both come
                        // from system parameters and fall back to 0 when a value does not parse,
                        // because TryParse sets the out value to 0 on failure.
                        int.TryParse(spBll.getParamValue("10704015", "1"), out beforeDays);
                        int.TryParse(spBll.getParamValue("10704015", "2"), out afterDays);

                        // Window of offered hotel nights, counted inclusively. For example, a
                        // study from day D to D+2 with beforeDays 1 and afterDays 1 gives begin
                        // D-1 and end D+3. That is a 4-day difference, so daySpan is 5.
                        DateTime begin = PublicFuction.CStrToDate(dt.Rows[0]["StudyDate"].ToString()).AddDays(-beforeDays);
                        DateTime end = PublicFuction.CStrToDate(dt.Rows[0]["StudyDateEnd"].ToString()).AddDays(afterDays);
                        int daySpan = new TimeSpan(end.Ticks - begin.Ticks).Days + 1;

                        // Per-date meal offers for the first place (OrderID 1) of this class. A
                        // date with no row here offers no meal checkboxes.
                        string strSqlMeetDPlaceds = @"select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + dt.Rows[0]["TrainingClassID"] + @" and OrderID =1  ";

                        DataTable dtMeetDPlaceds = new DataTable();
                        COSystemLib.DataSource.Query(strSqlMeetDPlaceds, null, dtMeetDPlaceds);

                        for (int i = 0; i < daySpan; i++)
                        {
                            // The dashed form is only shown to the user. The compact yyyyMMdd form
                            // is the checkbox value and the key matched against HotelDate in both
                            // tables.
                            string hotelDate = begin.AddDays(i).ToString("yyyy-MM-dd");
                            string hotelDate2 = begin.AddDays(i).ToString("yyyyMMdd");

                            bool hasBreakFastThis = false;
                            bool hasLunchThis = false;
                            bool hasDinnerThis = false;

                            // This day is already booked. The day box is checked, except for
                            // RegType 5 or 9 when both room counts of that booking read "0.00".
                            // Meal boxes start checked from the booking's own meal flags.
                            if (dtHotelPart.Select("HotelDate=" + hotelDate2).Length > 0)
                            {
                                if (dtMeetDPlaceds.Select("HotelDate=" + hotelDate2).Length > 0)
                                {
                                    hasBreakFastThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasBreakfast"].ToString() == "1" ? true : false;
                                    hasLunchThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasLunch"].ToString() == "1" ? true : false;
                                    hasDinnerThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasDinner"].ToString() == "1" ? true : false;
                                }

                                meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HoteDay_" + i + @""">" + hotelDate + @"</label><input onclick=""CheckDate(" + i + @")"" id=""HoteDay_" + i + @""" name=""HoteDay"" value=""" + hotelDate2 + @""" type=""checkbox"" " + (((RegType == 5 || RegType == 9) && dtHotelPart.Select("HotelDate=" + hotelDate2)[0]["StandRoom"].ToString() == "0.00" && dtHotelPart.Select("HotelDate=" + hotelDate2)[0]["SingRoom"].ToString() == "0.00") ? "" : "checked") + @" /> ";

                                if ((RegType == 5 || RegType == 9) && IsShowMeals == "1")
                                {
                                    // Meals are shown from the day before the study start through
                                    // the study end. With beforeDays 1, afterDays 1 and daySpan 5,
                                    // the condition holds for i = 0..3. It fails at i = 4, the
                                    // extra night after the study end. With beforeDays 3, meals
                                    // start at i = 2.
                                    if ((i + 2) > beforeDays && i < daySpan - afterDays)
                                    {
                                        if (hasBreakFastThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasBreakfast_" + i + @""">参加早餐</label><input id=""HasBreakfast_" + i + @""" name=""HasBreakfast"" value=""" + hotelDate2 + @""" type=""checkbox""  " + (dtHotelPart.Select("HotelDate=" + hotelDate2)[0]["HasBreakfast"].ToString() == "1" ? "checked" : "") + @" /> ";
                                        }

                                        if (hasLunchThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasLunch_" + i + @""">参加午餐</label><input id=""HasLunch_" + i + @""" name=""HasLunch"" value=""" + hotelDate2 + @""" type=""checkbox"" " + (dtHotelPart.Select("HotelDate=" + hotelDate2)[0]["HasLunch"].ToString() == "1" ? "checked" : "") + @" /> ";
                                        }

                                        if (hasDinnerThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasDinner_" + i + @""">参加晚餐</label><input id=""HasDinner_" + i + @""" name=""HasDinner"" value=""" + hotelDate2 + @""" type=""checkbox""  " + (dtHotelPart.Select("HotelDate=" + hotelDate2)[0]["HasDinner"].ToString() == "1" ? "checked" : "") + @"/> ";
                                        }	
                                    }
                                    // Each day gets its own line only when meals are shown.
                                    // Otherwise the day boxes run on in one line.
                                    meetDates += "<br/> ";
                                }

                            }
                            else
                            {
                                // This day is not booked yet. The day box is unchecked and each
                                // offered meal box is rendered disabled. The CheckDate(i) handler
                                // is attached to the day box.
                                if (dtMeetDPlaceds.Select("HotelDate=" + hotelDate2).Length > 0)
                                {
                                    hasBreakFastThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasBreakfast"].ToString() == "1" ? true : false;
                                    hasLunchThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasLunch"].ToString() == "1" ? true : false;
                                    hasDinnerThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasDinner"].ToString() == "1" ? true : false;
                                }

                                meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HoteDay_" + i + @""">" + hotelDate + @"</label><input onclick=""CheckDate(" + i + @")"" id=""HoteDay_" + i + @""" name=""HoteDay"" value=""" + hotelDate2 + @""" type=""checkbox""  /> ";

                                if ((RegType == 5 || RegType == 9) && IsShowMeals == "1")
                                {
                                    if ((i + 2) > beforeDays && i < daySpan - afterDays)
                                    {
                                        if (hasBreakFastThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasBreakfast_" + i + @""">参加早餐</label><input id=""HasBreakfast_" + i + @""" name=""HasBreakfast"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                        }

                                        if (hasLunchThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasLunch_" + i + @""">参加午餐</label><input id=""HasLunch_" + i + @""" name=""HasLunch"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                        }

                                        if (hasDinnerThis == true)
                                        {
                                            meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasDinner_" + i + @""">参加晚餐</label><input id=""HasDinner_" + i + @""" name=""HasDinner"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                        }
                                    }
                                    meetDates += "<br/> ";
                                }

                            }
                            // Adds one extra break after the third day's entry, i = 2, regardless
                            // of whether meals are shown.
                            if (i == 2)
                            {
                                meetDates += @"<br\>";
                            }

                        }
                        divHotelDays.InnerHtml = meetDates;

                        string trainingClass = PublicFuction.CNullToStr(dttrain.Rows[0]["TrainingClassID"]);

                        // Active places (StateID 1, type 0) of the registration's class. They
                        // become the hotel choices.
                        DataTable dtPlace = mBll.GetMeetDPlaces(" and TrainingClassID in (" + trainingClass + ") and StateID=1 and isnull(type,0)=0");

                        // Option "0" stands for no hotel and is the first entry. In the edit view,
                        // HotelNameChange runs when the choice changes.
                        string hotelNames = "<select id=\"HotelName\" onchange='HotelNameChange()' ><option value=\"0\">不住宿酒店</option>";

                        if (dtPlace != null && dtPlace.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtPlace.Rows.Count; i++)
                            {
                                // A hotel the registration already booked is listed and marked
                                // selected even if it is hidden. Other hotels are listed only when
                                // their ViewState is "1".
                                if (PublicFuction.CNullToInt(dtPlace.Rows[i]["HotelID"]) > 0 && dtHotelPart.Select("HotelID=" + dtPlace.Rows[i]["HotelID"]).Length > 0)
                                {
                                    hotelNames += "<option value=\"" + dtPlace.Rows[i]["HotelID"] + "\"   selected  >" + dtPlace.Rows[i]["HotelName"] + "</option>";
                                }
                                else if (dtPlace.Rows[i]["ViewState"].ToString() == "1")
                                {
                                    hotelNames += "<option value=\"" + dtPlace.Rows[i]["HotelID"] + "\">" + dtPlace.Rows[i]["HotelName"] + "</option>";
                                }
                            }
                        }

                        divHotelName.InnerHtml = hotelNames + "</select>";

                        string trainDays = "";
                       DateTime trainingBeginDate= PublicFuction.CStrToDate(  dt.Rows[0]["TrainingBeginDate"].ToString());
                      DateTime trainingEndDate= PublicFuction.CStrToDate(  dt.Rows[0]["TrainingEndDate"].ToString());

                      // The span is not increased by one, but the loop runs to <=, so both end
                      // dates are listed. For example, begin D and end D+2 give a span of 2 and
                      // three dates, each followed by a full-width semicolon.
                      int trainingDaySpan = new TimeSpan(trainingEndDate.Ticks - trainingBeginDate.Ticks).Days ;
                      for (int i = 0; i <= trainingDaySpan; i++)
                      {
                          trainDays +=trainingBeginDate.AddDays(i).ToString("yyyy-MM-dd")+"；";
                      }

                      divTrainDays.InnerHtml = trainDays;
                    }


                    DataTable Ndt = new DataTable();
                    ParameterList pa = new ParameterList();
                    // Attendees of this registration come from the stored procedure and become
                    // NJSON. The return code is not examined.
                    pa.addParameter("@MemberRegisterID", SqlDbType.Int, 8, MRegister);
                    ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", pa, Ndt);
                    NJSON = PublicFunction.Data3Json(Ndt);
                }
                else if (method == "registeredit")
                {
                    // Save command. Every posted field is read into a local, and several locals
                    // share the names of page fields or controls. The page fields therefore keep
                    // their defaults, and everything is passed explicitly to
                    // TrainingClassRegisterEdit2.
                    string classList = PublicFuction.CNullToStr(Request.Params["resourceId"]);
                    string BillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string BillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string BillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string BillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);

                    string INCID = PublicFuction.CNullToStr(Request.Params["INCID"]);
                    string MID = PublicFuction.CNullToStr(Request.Params["MID"]);
                    string StudentID = PublicFuction.CNullToStr(Request.Params["StudentID"]);
                    string BillList = PublicFuction.CNullToStr(Request.Params["BillList"]);
                    string IsHotel = PublicFuction.CNullToStr(Request.Params["IsHotel"]);
                    string IsMeal = PublicFuction.CNullToStr(Request.Params["IsMeal"]);
                    string IsVisit = PublicFuction.CNullToStr(Request.Params["IsVisit"]);
                    string InDate = PublicFuction.CNullToStr(Request.Params["InDate"]);
                    string OutDate = PublicFuction.CNullToStr(Request.Params["OutDate"]);
                    string QRCodeSaveDir = PublicFuction.CNullToStr(Request.Params["QRCodeSaveDir"]);
                    string LunchFee = PublicFuction.CNullToStr(Request.Params["LunchFee"]);
                    string HotelMealsFee = PublicFuction.CNullToStr(Request.Params["HotelMealsFee"]);
                    string BankValue = PublicFuction.CNullToStr(Request.Params["BankValue"]);
                    string InvoiceName = PublicFuction.CNullToStr(Request.Params["InvoiceName"]);
                    string InvoiceContent = PublicFuction.CNullToStr(Request.Params["InvoiceContent"]);
                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string Days = PublicFuction.CNullToStr(Request.Params["Days"]);
                    string hotelID = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    string billMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);
                    string BillTele = PublicFuction.CNullToStr(Request.Params["BillTele"]);
                    string BillReciever = PublicFuction.CNullToStr(Request.Params["BillReciever"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string ContactName = PublicFuction.CNullToStr(Request.Params["ContactName"]);
                    string ContactPhone = PublicFuction.CNullToStr(Request.Params["ContactPhone"]);
                    string fileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);

                    string rd = TrainingClassRegisterEdit2(INCID, MID, BillList, StudentID, IsHotel, IsMeal, IsVisit, InDate, OutDate,
                        QRCodeSaveDir, LunchFee, HotelMealsFee, BankValue, InvoiceName, InvoiceContent, DateList, Days, hotelID,
                        BillCredit,BillType,BillTaxpayer,BillAddress,billMail,BillTele,BillReciever,InvoiceSendType,ContactName,ContactPhone,fileAttach);
                    Response.Write(rd);
                    Response.End();
                }
                else if (method == "del")	//人员列表删除
                {
                    // Registration delete command. DelMemberRegister runs its own ownership check
                    // on the posted ID.
                    long MRID = PublicFuction.CNullToInt64(Request.Params["ID"]);
                    string rd = DelMemberRegister(MRID);
                    Response.Write(rd);
                    Response.End();
                }
                else if (ID > 0)
                {
                    // New registration view for resource ID. BindReg fills the flags, the date and
                    // hotel HTML, the eligibility message or the class table. Member data goes out
                    // as MJSON and company data as TrainJson.
                    BindSelect();
                    BindReg(ID, WebMemberID);
                    Member BllMember = new Member();
                    DataTable dtM = BllMember.Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data2Json(dtM);
                    DataTable ndt = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                    TrainJson = PublicFunction.Data3Json(ndt);

                }
            }
        }

        /// <summary>
        /// Deletes the invoice row with the given ID. It returns the result code and summary joined
        /// by '#', in JavaScript-escaped form.
        /// </summary>
        public string DeleteInvoiceByID(long id)
        {
            string str_SQL = "delete register_invoice where id=" + id;

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(str_SQL, null);
            return Microsoft.JScript.GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }

        /// <summary>
        /// Fills the three hidden option lists through BindData. After binding, it drops the last
        /// education entry and relabels the last major and job-title entries. Each list must have
        /// at least one item after binding, or the index-based edits throw.
        /// </summary>
        private void BindSelect()
        {
            new BindData("5", EducationHidden, 7, "6");
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);//去掉其他选项
            new BindData("10400562", MajorHidden, 7, "");
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
            JobTitleHidden.SelectedIndex = 4;
            new BindData("10400501", JobTitleHidden, 7, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
        }

        /// <summary>
        /// Builds the new-registration view. It loads the resource row and the status-0 classes
        /// offered to this member. It renders the hotel day list and hotel dropdown read-only. It
        /// then runs the eligibility checks in order: expiry, prior registration, seat count, hotel
        /// count and member type. Only when all pass does it bind Repeater1 with the class table;
        /// otherwise lblMsg shows the first failing reason.
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            string strSQL = " And A.KindID='10600103' and A.ID=" + id;
            DataTable dt = new Resource().Query(strSQL);
            if (dt == null || dt.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
            }
            else
            {
                // Same switches as in the edit branch, but taken from the resource row here,
                // because no registration exists yet.
                IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);
                IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                IsShowInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsShowInvoice"]);
                IsShowMeals = PublicFuction.CNullToStr(dt.Rows[0]["IsShowMeals"]);
                RegPeopleNum = PublicFuction.CNullToStr(dt.Rows[0]["RegPeopleNum"]);
                IsShowVisit = PublicFuction.CNullToStr(dt.Rows[0]["IsShowVisit"]);
                IsMeetSite = PublicFuction.CNullToStr(dt.Rows[0]["IsMeetSite"]);
                IsInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsInvoice"]);
                IsWMeal = PublicFuction.CNullToStr(dt.Rows[0]["IsWMeal"]);
                divWarmTips.InnerHtml = PublicFuction.CNullToStr(dt.Rows[0]["WarmTips"]).Replace("\n", "<br/>");

                Meeting_TrainingClass bll = new Meeting_TrainingClass();
                // Only classes with Status 0 are included. Their Over* columns drive the
                // eligibility checks below.
                DataTable dt1 = bll.GetByResourceID(id, memberID, " And A.Status IN(0) ");
                TJSON = PublicFunction.Data3Json(dt1);

                if (dt1.Rows.Count > 0)
                {
                    InDate.Value = dt1.Rows[0]["StudyDate"].ToString();
                    OutDate.Value = dt1.Rows[0]["StudyDateEnd"].ToString();
                    LunchFee.Value = PublicFuction.CNullToDec(dt1.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFuction.CNullToDec(dt1.Rows[0]["HotelMealsPrice"]).ToString();

                    /*住宿日期部分 start */
                    string meetDates = "";
                    SystemParamValue spBll = new SystemParamValue();
                    int beforeDays = 0;
                    int afterDays = 0;
                    int.TryParse(spBll.getParamValue("10704015", "1"), out beforeDays);
                    int.TryParse(spBll.getParamValue("10704015", "2"), out afterDays);

                    // Same window as in the edit branch, with the same parameters. For example,
                    // beforeDays 2 and afterDays 0 over a one-day study give daySpan 3.
                    DateTime trainingDateBegin = PublicFuction.CStrToDate(dt1.Rows[0]["StudyDate"].ToString()).AddDays(-beforeDays);
                    DateTime trainingDateEnd = PublicFuction.CStrToDate(dt1.Rows[0]["StudyDateEnd"].ToString()).AddDays(afterDays);
                    int daySpan = new TimeSpan(trainingDateEnd.Ticks - trainingDateBegin.Ticks).Days + 1;

                    string strSqlMeetDPlaceds = @"select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + dt1.Rows[0]["TrainingClassID"] + @" and OrderID =1  ";

                    DataTable dtMeetDPlaceds = new DataTable();
                    COSystemLib.DataSource.Query(strSqlMeetDPlaceds, null, dtMeetDPlaceds);

                    for (int i = 0; i < daySpan; i++)
                    {

                        string hotelDate = trainingDateBegin.AddDays(i).ToString("yyyy-MM-dd");
                        string hotelDate2 = trainingDateBegin.AddDays(i).ToString("yyyyMMdd");

                        bool hasBreakFastThis = false;
                        bool hasLunchThis = false;
                        bool hasDinnerThis = false;

                        if (dtMeetDPlaceds.Select("HotelDate=" + hotelDate2).Length > 0)
                        {
                            hasBreakFastThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasBreakfast"].ToString() == "1" ? true : false;
                            hasLunchThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasLunch"].ToString() == "1" ? true : false;
                            hasDinnerThis = dtMeetDPlaceds.Select("HotelDate=" + hotelDate2)[0]["HasDinner"].ToString() == "1" ? true : false;
                        }

                        // All day and meal boxes are disabled in this view, and none are
                        // pre-checked, because no bookings exist yet.
                        meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HoteDay_" + i + @""">" + hotelDate + @"</label><input onclick=""CheckDate(" + i + @")""  id=""HoteDay_" + i + @""" name=""HoteDay"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";


                        if ((RegType == 5||RegType==9) && IsShowMeals == "1")
                        {
                            if ((i + 2) > beforeDays && i < daySpan - afterDays)
                            {
                                if (hasBreakFastThis == true)
                                {
                                    meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasBreakfast_" + i + @""">参加早餐</label><input  id=""HasBreakfast_" + i + @""" name=""HasBreakfast"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                }

                                if (hasLunchThis == true)
                                {
                                    meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasLunch_" + i + @""">参加午餐</label><input id=""HasLunch_" + i + @""" name=""HasLunch"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                }

                                if (hasDinnerThis == true)
                                {
                                    meetDates = meetDates + @"&nbsp;&nbsp;<label for=""HasDinner_" + i + @""">参加晚餐</label><input id=""HasDinner_" + i + @""" name=""HasDinner"" value=""" + hotelDate2 + @""" type=""checkbox"" disabled=""disabled"" /> ";
                                }
                            }
                            meetDates += "<br/> ";
                        }


                    }
                    divHotelDays.InnerHtml = meetDates;

                    //取得会议地点----------------------------
                    string trainingClass = PublicFuction.CNullToStr(dt1.Rows[0]["ID"]);

                    DataTable dtPlace = mBll.GetMeetDPlaces(" and TrainingClassID in (" + trainingClass + ") and StateID=1 and isnull(type,0)=0");

                    // Unlike the edit view, this dropdown has no change handler and lists only
                    // hotels with ViewState "1".
                    string hotelNames = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";

                    if (dtPlace != null && dtPlace.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtPlace.Rows.Count; i++)
                        {
                            if (dtPlace.Rows[i]["ViewState"].ToString() == "1")
                            {
                                hotelNames += "<option value=\"" + dtPlace.Rows[i]["HotelID"] + "\">" + dtPlace.Rows[i]["HotelName"] + "</option>";
                            }
                        }
                    }

                    divHotelName.InnerHtml = hotelNames + "</select>";

                    string trainDays = "";
                    DateTime trainingBeginDate = PublicFuction.CStrToDate(dt1.Rows[0]["TrainingBeginDate"].ToString());
                    DateTime trainingEndDate = PublicFuction.CStrToDate(dt1.Rows[0]["TrainingEndDate"].ToString());
                    int trainingDaySpan = new TimeSpan(trainingEndDate.Ticks - trainingBeginDate.Ticks).Days;
                    for (int i = 0; i <= trainingDaySpan; i++)
                    {
                        trainDays += trainingBeginDate.AddDays(i).ToString("yyyy-MM-dd") + "；";
                    }

                    divTrainDays.InnerHtml = trainDays;
                }


                DataRow[] drs = dt1.Select("OverDate=0");

                if (dt1.Rows.Count > 0)
                {
                    drs = dt1.Select("OverDate=0");//判断是否过期
                    // At least one offered class must have OverDate 0. Otherwise every class is
                    // treated as expired.
                    if (drs == null || drs.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    }
                    else
                    {
                        // RegType 3 skips the already-registered check. The class filter at the
                        // end drops OverReg for that type to match.
                        if (RegType != 3)
                        {
                            drs = dt1.Select("OverReg=0");//判断会员是否已报名
                            if (drs == null || drs.Length == 0)
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                                // Returns early, so none of the later checks or the table binding
                                // run for a member who has already registered.
                                return;
                            }
                        }
                        drs = dt1.Select("OverStudent=0");//判断报名人数
                        if (drs == null || drs.Length == 0)
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                        }
                        else
                        {
                            drs = dt1.Select("OverHotel=0");//判断住宿人数
                            if (drs == null || drs.Length == 0)
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                            }
                            else
                            {
                                // MemberType 2 requires StatusType 2 or higher; MemberType 1
                                // requires 1 or lower. The type list is wrapped in commas so
                                // Contains matches whole items. For example, ",12,3," does not
                                // contain ",2,", so StatusType 2 is not accepted by the list
                                // "12,3".
                                int MemberType = PublicFuction.CNullToInt(dt1.Rows[0]["MemberType"]);
                                string CompanyCategoryMemberType = "," + PublicFuction.CNullToStr(dt1.Rows[0]["CMemberType"]) + ",";
                                if (StatusType < 2 && MemberType == 2)
                                {
                                    lblMsg.Visible = true;
                                    lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                }
                                else
                                {
                                    //非会员单位判断是是否属于可报名的单位类型
                                    if (MemberType == 2 && !CompanyCategoryMemberType.Contains("," + StatusType.ToString() + ","))
                                    {
                                        //判断当前单位是否有隶属关系，父单位是否可以报名
                                        string strSQL1 = @"select * from register_companymember where memberid='" + Session["WEBUserID"].ToString() + "'";
                                        DataTable dtUnit = new DataTable();
                                        COSystemLib.DataSource.Query(strSQL1, null, dtUnit);
                                        if (dtUnit.Rows[0]["CompanyCategory"].ToString() == dt1.Rows[0]["CompanyCategory"].ToString() && ("," + dt1.Rows[0]["CCMemberType"].ToString() + ",").Contains("," + StatusType.ToString() + ",")) { }
                                        else
                                        {
                                            lblMsg.Visible = true;
                                            // The rejection names both accepted routes: the types
                                            // in CMemberType, or the types in CCMemberType within
                                            // that company category.
                                            lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + GetMemberTypeName(CompanyCategoryMemberType) + "或者" + dt1.Rows[0]["CompanyCategory"].ToString() + "中的" + GetMemberTypeName("," + dt1.Rows[0]["CCMemberType"].ToString() + ",") + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                            return;
                                        }
                                    }

                                    if (StatusType > 1 && (MemberType == 1))
                                    {
                                        lblMsg.Visible = true;
                                        lblMsg.Text = "<span class=\"red\">当前报名的会议只允许非" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                    }
                                    else
                                    {
                                        drs = dt1.Select("OverHotel=0");//判断住宿人数
                                        if (drs == null || drs.Length == 0)
                                        {
                                            lblMsg.Visible = true;
                                            lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                                        }
                                        else
                                        {

                                            // IsRadioTrainingClass "1" means a single class may be
                                            // chosen, rendered as radios; otherwise checkboxes
                                            // allow several.
                                            bool IsRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1" ? true : false;

                                            // The generated class table is stored in an added
                                            // TrainingClass column of the single resource row, and
                                            // Repeater1 renders that row. The filter keeps only
                                            // classes that pass every Over* check; RegType 3 does
                                            // not filter on OverReg.
                                            dt.Columns.Add("TrainingClass", Type.GetType("System.String"));
                                            if (RegType == 3)
                                                dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt1.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), IsRadio);
                                            else
                                                dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt1.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), IsRadio);

                                            Repeater1.DataSource = dt;
                                            Repeater1.DataBind();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                }
            }
        }

        private SystemParamValue pBll = new SystemParamValue();
        /// <summary>
        /// Maps a comma-wrapped ID list to display names. For example, ",2,3," with parameters 2→A
        /// and 3→B gives "A单位,B单位", and the trailing comma is trimmed. It returns an empty string
        /// when no parameter ID appears. Callers must wrap the list in commas so whole items are
        /// matched.
        /// </summary>
        private string GetMemberTypeName(string str)
        {
            string strReturn = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow dr in dt.Rows)
            {
                string value = PublicFuction.CNullToStr(dr["ParamValueID"]);
                if (str.IndexOf("," + value + ",") >= 0)
                    strReturn += dr["ParamValueName"] + "单位,";
            }
            return strReturn.TrimEnd(',');
        }
        /// <summary>
        /// Renders the selectable class table from rows that have already passed eligibility. An
        /// empty array gives only the expired notice. Every input is named CID, carries the class
        /// ID as its value and the resource ID in RID, so the client can send the chosen classes.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool IsRadio)
        {
            StringBuilder sb = new StringBuilder();
            if (dr.Length < 1)
            {
                sb.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return sb.ToString();
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            // RegType 15 adds a registration-period column. The header and the row cells below
            // must stay in step.
            if (RegType == 15)
            {
                sb.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>报名时间</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");
            }
            else
            {
                sb.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");
            }
            sb.Append("</tr>");

            bool flag = false;
            // The first row alone decides the input style for all rows. If it has a positive
            // StudentCount, every row is a radio, and IsRadio is ignored.
            bool hasStudentCount = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                sb.Append("<tr>");
                if (hasStudentCount)
                {
                    // A class is disabled when it has a seat limit that is already reached. For
                    // example, StudentCount 30 with RegisterAmount 30 is disabled, while 29 stays
                    // enabled. StudentCount 0 never disables a class.
                    flag = (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"])) ? true : false;
                    sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (flag ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    if (IsRadio)
                    {
                        sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    else
                    {
                        sb.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                }

                // A non-blank remark is shown on a second line under the class name.
                sb.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                if (RegType == 15)
                {
                    string str_begindata = "";
                    string str_enddata = "";
                    // Each registration date is formatted only when present, so a missing start
                    // shows as "-end", and a missing end as "start-".
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterBeginDate"]).ToString()))
                    {
                        str_begindata = PublicFuction.CNullToDate(dr[i]["RegisterBeginDate"]).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterEndDate"]).ToString()))
                    {
                        str_enddata = PublicFuction.CNullToDate(dr[i]["RegisterEndDate"]).ToString("yyyy-MM-dd");
                    }
                    sb.Append("<td  style='text-align:left;'>" + str_begindata + "-" + str_enddata + "</td>");
                }

                sb.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"].ToString() + "-" + dr[i]["StudyDateEnd"].ToString() + "</td>");
                sb.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");

                // The discounted price is shown when the session marks the user as a member or as
                // having discount pricing. Both session values must exist, because ToString is
                // called on them directly.
                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    sb.Append("<td>" + dr[i]["DiscountPrice"].ToString()+  "</td>");
                }
                else
                {
                    sb.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table></div>");
            return sb.ToString();
        }

        public string GetFileList(Object oFile)
        {
            string strFile = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string strSQL = @"select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strSQL, null, dt);
                
                string webRootUrl = RegType == 9 ? new WelfareManage().GetWebRootUrl() : "http://" + new WelfareManage().GetWebRootUrl();
                foreach (DataRow dr in dt.Rows)
                {
                    strFile += "<p><a href='" + webRootUrl + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (strFile.Length > 0) strFile = "附件：" + strFile + "<br />";
            }
            return strFile;
        }
        /// <summary>
        /// Saves a new registration when MID is below 1, or updates an existing one. Steps:
        /// normalize class IDs, store attendees, build the ZzsRegister parameters, refuse
        /// duplicates, check the chosen hotel's free rooms per date, then register. On success it
        /// stores invoices and, for a new registration, sets the service and writes the QR code.
        /// Every outcome is a {value,text} reply: 0 done, 1 expression error, -1 refused, and other
        /// negatives as returned by ZzsRegister.
        /// </summary>
        public string TrainingClassRegisterEdit2(string INCID, string MID, string BillList, string StudentID, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir, string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName, string InvoiceContent, string DateList, string Days, string hotelID, string BillCredit, string BillType, string BillTaxpayer, string BillAddress, string BillMail, string BillTele, string BillReciever, string InvoiceSendType, string ContactName, string ContactPhone, string fileAttach)
        {
            try
            {
                int MemberRegisterID = PublicFuction.CNullToInt(MID);
                INCID = INCID.Trim(',');
                // After this, INCID holds only comma-joined integers, which are placed directly
                // into the "in (...)" lists below.
                INCID = ToIdList(INCID);
                Hashtable htTC = PublicFunction.Str2HashTable(StudentID);
                // StudentID arrives as posted attendee fields. When any are present, it is
                // replaced by the comma-joined IDs returned by SaveMember2.
                if (htTC.Count > 0) StudentID = SaveMember2(htTC);
                Hashtable ht = new Hashtable();
                ht.Add("@BillAddress", BillAddress);
                ht.Add("@BillTele", BillTele);
                ht.Add("@BillReciever", BillReciever);
                ht.Add("@InvoiceSendType", InvoiceSendType);
                ht.Add("@TrainingClassID", INCID.Trim(','));
                ht.Add("@BillMail", BillMail);
                ht.Add("@MemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                ht.Add("@StudentID", StudentID);
                ht.Add("@PayMode", 1); //类型 银行汇款
                ht.Add("@MemberRegisterID", MID);
                if (MemberRegisterID < 1)
                {
                    // A new registration number is generated only for new registrations.
                    // GetRoleCode must yield at least three '&'-separated parts, and '&' is
                    // removed from the confirmed code.
                    string[] roleCode = PublicFuction.GetRoleCode("10601501").Split('&');
                    ht.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", roleCode[0], roleCode[1], roleCode[2]).Replace("&", ""));
                }
                ht.Add("@BuyBook", 2);
                ht.Add("@ReceiveBookWay", 1);
                ht.Add("@ReceiveReceiptWay", 1);
                ht.Add("@IsHotel", IsHotel);
                ht.Add("@IsMeal", IsMeal);
                ht.Add("@IsVisit", IsVisit);
                ht.Add("@InDate", InDate);
                ht.Add("@OutDate", OutDate);
                ht.Add("@specialRequirements", "");
                ht.Add("@agencyId", "0");
                ht.Add("@billHead", "");
                ht.Add("@billNeed", "0");
                ht.Add("@billLinkMan", "");
                ht.Add("@billPhone", "");
                ht.Add("@fileAttach", fileAttach);
                ht.Add("@fileAttachName", fileAttach);
                ht.Add("@LunchFee", LunchFee);
                ht.Add("@HotelMealsFee", HotelMealsFee);
                ht.Add("@BankFile", BankValue);
                ht.Add("@InvoiceName", InvoiceName);
                ht.Add("@InvoiceContent", InvoiceContent);
                ht.Add("@InvoiceInfo", "");
                ht.Add("@ContactName", ContactName);
                ht.Add("@ContactPhone", ContactPhone);
                // The trailing '#' is dropped here, and the same list is parsed below for the room
                // check.
                ht.Add("@DateList", DateList.TrimEnd('#'));
                ht.Add("@Days", PublicFuction.CNullToInt(Days));

                #region 判断是否重复提交
                // Counts existing registrations of these classes by this user, excluding
                // MemberRegisterID. Any count above zero refuses the save before anything is
                // written.
                int regCount = mBll.GetHasRegister(INCID, MemberRegisterID.ToString(), HttpContext.Current.Session["WEBUserID"].ToString());
                if (regCount > 0) return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("该会议已报名，不允许重复报名！").Replace(@"\", @"\\") + "\"}";
                #endregion

                #region 变更会议取住宿地点
                string hotelName = "";
                string memoCount = "0";
                string planID = "";
                // The hotel name comes from the first place row of the chosen hotel. It stays
                // empty when no place row matches, and in that case the room check below is
                // skipped.
                DataTable dtSql = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + INCID + ") and HotelID=" + PublicFuction.CNullToInt(hotelID));
                string firstHotel = "";
                if (dtSql.Rows.Count > 0)
                {
                    hotelName = dtSql.Rows[0]["HotelName"].ToString();
                }

                if (dtSql != null && dtSql.Rows.Count > 0)
                {
                    string modifyName = "";
                    if (MemberRegisterID > 0)//意味着是修改操作，检测的时候过滤自己选的
                    {
                        // When editing, this registration's own bookings are excluded, so the
                        // places it already holds count as free for it.
                        modifyName = " and b.MemberRegisterID not in ( " + MemberRegisterID + ")";
                    }
                    DataTable MTHPDtl = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ") and isnull(a.type,0)=0 and a.HotelID=" + PublicFuction.CNullToInt(hotelID), modifyName);
                    string strReturn = "";
                    string roomScore = "";
                    string[][] arrChecked = new string[50][];
                    // DateList entries are separated by '#', and each holds
                    // "HotelDate,standardCount,singleCount". Single quotes are removed before
                    // splitting. Each entry must have three fields with numeric counts for
                    // decimal.Parse to succeed.
                    string[] arrCheckedHotel = DateList.Replace("'", "").TrimEnd('#').Split('#');
                    string error = "";
                    for (int i = 0; i < arrCheckedHotel.Length; i++)
                    {
                        string[] arrCheckedHotelDateLine = arrCheckedHotel[i].Split(',');
                        DataRow[] tmpRows = MTHPDtl.Select("HotelDate='" + arrCheckedHotelDateLine[0] + "'");
                        if (tmpRows == null || tmpRows.Length == 0)
                        {
                            // A date without room data sets the message but does not stop the
                            // loop. A later full-room result can still replace it and break.
                            error = "管理员还未录入酒店房间等信息！";
                        }
                        else
                        {
                            // Free standard places are StandRoomSum × 2 − StandRoom; free single
                            // rooms are SingRoomSum − SingRoom. For example, StandRoomSum 10 and
                            // StandRoom 17 leave 3, so a request of 4 fails. If singles also fall
                            // short, the combined message is used.
                            if ((PublicFuction.CNullToDec(tmpRows[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(tmpRows[0]["StandRoom"])) < decimal.Parse(arrCheckedHotelDateLine[1]) && (PublicFuction.CNullToDec(tmpRows[0]["SingRoomSum"]) - PublicFuction.CNullToDec(tmpRows[0]["SingRoom"])) < decimal.Parse(arrCheckedHotelDateLine[2]))
                            {
                                error = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                                break;
                            }
                            else if ((PublicFuction.CNullToDec(tmpRows[0]["StandRoomSum"])*2-PublicFuction.CNullToDec(tmpRows[0]["StandRoom"]))< decimal.Parse(arrCheckedHotelDateLine[1]))
                            {
                                error = "该酒店标间已预定完！";
                                break;
                            }
                            else if(PublicFuction.CNullToDec(tmpRows[0]["SingRoomSum"])-PublicFuction.CNullToDec(tmpRows[0]["SingRoom"])<decimal.Parse(arrCheckedHotelDateLine[2]))
                            {
                                error = "该酒店单间已预定完！";
                                break;
                            }
                        }
                    }
                    if (error != "")
                    {
                        return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape(error).Replace(@"\", @"\\") + "\"}";
                    }
                }


                ht.Add("@HotelName", hotelName);
                ht.Add("@HotelID", hotelID);
                #endregion

                ReturnCode rc = new ReturnCode();
                DataTable dt = new DataTable();

                // Writes the registration. dt returns either the new registration's data
                // (registerid, QR fields) or the figures for a capacity error.
                rc = mBll.ZzsRegister(ht, out dt);

                Hashtable htInvoice = PublicFunction.Str2HashTable(BillList);

                if (rc.Code >= 0)
                {
                    if (MemberRegisterID > 0)
                    {
                        SaveInvoice(htInvoice, MemberRegisterID.ToString());
                    }
                    else
                    {
                        // A new registration's invoices are stored under the registerid returned
                        // in dt's first row.
                        SaveInvoice(htInvoice, dt.Rows[0]["registerid"].ToString());
                    }
                    if (MemberRegisterID < 1) Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));
                    if (dt.Rows.Count > 0 && MemberRegisterID < 1)
                    {
                        // The QR code is written only for new registrations, from dt's first row.
                        GenerateCode(dt, QRCodeSaveDir);
                    }
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("完成报名").Replace(@"\", @"\\") + "\"}";
                }
               

                    string result = "存储过程执行异常";
                    if (rc.Code == -9010)
                    {
                        // -9010 means a duplicate registration, and ErrMsg names what was already
                        // registered.
                        result = "操作失败。原因：" + dt.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }
                    if (rc.Code == -1000)
                    {
                        // Remaining hotel places are HotelCount − RegisterCount + OldAmount. For
                        // example, 20 − 18 + 2 = 4, so a request of 5 is told only 4 places
                        // remain. With 0 or fewer, the class is reported full.
                        int bookCNum = PublicFuction.CNullToInt(dt.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dt.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dt.Rows[0]["OldAmount"]);
                        if (bookCNum > 0)
                            result = "当前报名" + dt.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + bookCNum + "个！请选择下一批！";
                        else
                            result = "住宿名额已满！请选择下一批！";
                    }
                    if (rc.Code == -1001)
                    {
                        // Same calculation for attendee seats, using StudentCount instead of
                        // HotelCount.
                        int learnerCNum = PublicFuction.CNullToInt(dt.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dt.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dt.Rows[0]["OldAmount"]);
                        if (learnerCNum > 0)
                            result = "当前报名" + dt.Rows[0]["Amount"].ToString() + "人，本批还可报名" + learnerCNum + "人！请选择下一批！";
                        else
                            result = "本批报名人数已满！请选择下一批！";
                    }
                    // Codes other than those above keep the generic message but still return their
                    // own value.
                    return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(result).Replace(@"\", @"\\") + "\"}";
                

            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace(@"\", @"\\") + "\"}";
            }
        }
        /// <summary>
        /// Rebuilds a comma list keeping only non-blank parts, each converted with CNullToInt64.
        /// For example, "12,,7" becomes "12,7".
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                if (part.Trim() == "") continue;
                if (sb.Length > 0) sb.Append(',');
                sb.Append(PublicFuction.CNullToInt64(part.Trim()));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Saves invoices posted as Invoice0, Invoice1, … with matching Bill* keys. It stops at the
        /// first missing InvoiceN. An empty or "undefined" ID is sent as 0. Every Bill* key for an
        /// index must be present, because ToString is called on each value. The procedure's return
        /// code is not checked.
        /// </summary>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            int index = 0;
            while (ht["Invoice" + index] != null)
            {
                ParameterList pList = new ParameterList();
                int ParamValue = 0;
                if (ht["Invoice" + index].ToString() != "" && ht["Invoice" + index].ToString() != "undefined")
                {
                    ParamValue = int.Parse(ht["Invoice" + index].ToString());
                }
                pList.addParameter("@ID", ParamValue.ToString());
                pList.addParameter("@BillCompanyName", ht["BillCompanyName" + index].ToString());
                pList.addParameter("@BillTaxpayer", ht["BillTaxpayer" + index].ToString());
                pList.addParameter("@BillPeopleNum", ht["BillPeopleNum" + index].ToString());
                pList.addParameter("@BillMoney", ht["BillMoney" + index].ToString());
                pList.addParameter("@BillAddress", ht["BillAddress" + index].ToString());
                pList.addParameter("@BillPhone", ht["BillPhone" + index].ToString());
                pList.addParameter("@BillBank", ht["BillBank" + index].ToString());
                pList.addParameter("@BillMail", ht["BillMail" + index].ToString());
                pList.addParameter("@kind", "0");
                pList.addParameter("@RegisterID", RegisterID);
                COSystemLib.DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", pList);
                index++;
            }
        }
        /// <summary>
        /// Saves the posted attendees, numbered from 1 up to the first missing MemberNameN. Each
        /// attendee is stored under the current session member, with the company details of the web
        /// user added. IDs of successful saves are returned comma-joined. At least one save must
        /// succeed, because removing the trailing comma from an empty builder throws.
        /// </summary>
        private string SaveMember2(System.Collections.Hashtable ht)
        {
            int i = 1;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                System.Collections.Hashtable htMember = new System.Collections.Hashtable();
                htMember.Add("MemberID", HttpContext.Current.Session["MemberID"].ToString());
                htMember.Add("FatherMemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                htMember.Add("MemberType", "2");
                htMember.Add("ID", PublicFuction.CNullToInt(ht["ID" + i]));
                // Without a posted RegisterID, the attendee's mobile number is used in its place.
                if (ht["RegisterID" + i] != null) htMember.Add("RegisterID", ht["RegisterID" + i]); else htMember.Add("RegisterID", ht["Mobile" + i]);
                if (ht["MemberName" + i] != null) htMember.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null && !string.IsNullOrWhiteSpace(ht["CardID" + i].ToString())) htMember.Add("CardID", ht["CardID" + i]);
                if (ht["Sex" + i] != null) htMember.Add("Sex", ht["Sex" + i].ToString());
                if (ht["Education" + i] != null) htMember.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null) htMember.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null) htMember.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null) htMember.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                if (ht["Certificate" + i] != null) htMember.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null) htMember.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null) htMember.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null) htMember.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null) htMember.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null) htMember.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null) htMember.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null) htMember.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null) htMember.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null) htMember.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null) htMember.Add("Phone", ht["Phone" + i]);
                if (ht["Is_Hotel" + i] != null) htMember.Add("IsHotel", ht["Is_Hotel" + i]);
                if (ht["IsWMeal" + i] != null) htMember.Add("IsWMeal", ht["IsWMeal" + i]);
                // This key is read with a hyphen before the index, unlike every other field.
                if (ht["MeetSite-" + i] != null) htMember.Add("MeetSite", ht["MeetSite-" + i]);

                //证件电子版
                if (ht["PhotoIDFile" + i] != null) htMember.Add("PhotoIDFile", ht["PhotoIDFile" + i]);

                // The company row is queried again for each attendee, and its fields are copied
                // into that attendee's record.
                DataTable MDT = new Member().Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"].ToString());
                if (MDT != null && MDT.Rows.Count >= 1)
                {
                    htMember.Add("EntName", MDT.Rows[0]["MemberName"].ToString());
                    htMember.Add("QualificationLevel", MDT.Rows[0]["QualificationLevel"].ToString());
                    htMember.Add("EntPostCode", MDT.Rows[0]["PostCode"].ToString());
                    htMember.Add("EntAddress", MDT.Rows[0]["Address"].ToString());
                    htMember.Add("EntPhone", MDT.Rows[0]["Phone"].ToString());
                    htMember.Add("EntFax", MDT.Rows[0]["Fax"].ToString());
                    htMember.Add("EntEmail", MDT.Rows[0]["Email"].ToString());
                    htMember.Add("ShengFen", MDT.Rows[0]["ShengFen"].ToString());
                }

                ReturnCode rc = new ReturnCode();
                rc = new Member().AddOrEditNew(htMember, PublicFuction.CNullToInt(ht["ID" + i]));
                if (rc.Code >= 0)
                {
                    // Appends whatever htMember["ID"] holds after AddOrEditNew returns.
                    sb.Append(PublicFuction.CNullToInt(htMember["ID"]) + ",");
                }
                i++;
            }
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Reads one column from the first class row of the "cid" registration. It runs a new query
        /// on each call and returns "" when there is no row.
        /// </summary>
        protected string GetValue(string colName)
        {
            long ID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            Meeting_MemberRegister bll = new Meeting_MemberRegister();
            DataTable dt = bll.QueryTrainingClass(" And A.MemberRegisterID=" + ID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToStr(dr[colName]);
            }
            else return "";
        }

        /// <summary>
        /// Returns the named column from the first attendee row of the "cid" registration. Only
        /// PhotoIDFile is selected, so any other name fails. "cid" must be present, because
        /// ToString is called on it directly.
        /// </summary>
        protected string GetValue2(string colName)
        {
            long ID = PublicFuction.CNullToInt64(Request.QueryString["cid"].ToString());
            string strSQL = @"  select a.PhotoIDFile from Register_Member a left join Register_Meeting_TrainingClassStudent b on a.ID=b.MemberID where b.MemberRegisterTrainingClassID in(select ID From  Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN(" + ID + ") ) ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToStr(dr[colName]);
            }
            else return "";
        }
        /// <summary>
        /// 生成单个二维码,DataTable 行数大于 0
        /// </summary>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)//生成注册码的路径
        {
            //二维码只存放在网站目录之内
            if (!SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                return;
            }
            // Creates the directory on first use. QRCodeSaveDir must end with a path separator,
            // because the file name is appended directly.
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            string savePath = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();//二维码存储的物理文件
            // The payload fields are joined with '#', and any '#' inside a field becomes '$', so
            // the separators stay unambiguous. The joined text is then escaped before encoding.
            string qrcodeInfo = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#"
                   + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#"
                   + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#"
                   + dt.Rows[0]["RegisterDate"].ToString();
            string str = Microsoft.JScript.GlobalObject.escape(qrcodeInfo);

            QRCodeEncoder enc = new QRCodeEncoder(15, 3);//版本15，错误等级3
            enc.EncodeAndSave(str, savePath);
        }
		/// <summary>
		/// Deletes the registration only when IsMyTrainingClass accepts it. Success replies value
		/// 0. Any failure, including the -1 refusal, replies value 1 with the summary. Expression
		/// errors are reported the same way.
		/// </summary>
		public string DelMemberRegister( long MemberRegisterID)
		{
			try
			{
				ReturnCode rc = new Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
				if (rc.Code >= 0)
				{
					return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("删除成功").Replace(@"\", @"\\") + "\"}";
				}
				else
				{
					return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace(@"\", @"\\") + "\"}";
				}
			}
			catch(EvaluateException e)
			{
				return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(e.Message).Replace(@"\", @"\\") + "\"}";
			}
        }
    }
}
