/*
 * Serves one meeting registration page and, depending on the "method" query value, either renders
 * HTML or answers an AJAX-style call with a small JSON-like string and ends the response.
 * Page_Load first checks ownership for edit and registeredit. On the first request it then chooses
 * one action: delete an invoice, load an existing registration for editing, save a registration,
 * delete a registration, or, when only an ID is given, build a fresh registration form through
 * BindReg. The render paths fill the protected string fields and server-side HTML blocks (hotel
 * days with meal checkboxes, hotel select, training dates) that the markup reads. The save path
 * runs TrainingClassRegisterEdit2, which stores attendees with SaveMember2, checks hotel room
 * availability, writes the registration with ZzsRegister, and then calls SaveInvoice and, for new
 * registrations only, GenerateCode.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Ado;
using RegisterManagerLib;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

using RalleDex.SelraTra.UserControl;

namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2_Norsalix : Common.BasePage
    {
        /// <summary>
        /// Shared business object for the hotel, duplicate-registration and ZzsRegister calls;
        /// several other spots create a fresh Meeting_MemberRegister for one call instead.
        /// </summary>
        private Meeting_MemberRegister mBll = new Meeting_MemberRegister();
        /// <summary>
        /// JSON strings written into the markup; they stay "[]" unless the edit branch or the ID
        /// branch fills them. MJSON gets the member row, TJSON the training class rows, NJSON the
        /// students from the stored procedure, BillJSON the invoices, and TrainJson either the
        /// registration row or the company info.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        protected string TrainJson = "[]";
        /// <summary>
        /// Display switches copied as strings from the registration row in the edit branch or from
        /// the resource row in BindReg, and left at "0" when neither runs. IsShowMeals also decides
        /// on the server whether meal checkboxes are generated.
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
        /// Set to the cid value only in the edit branch, so it stays 0 on every other path.
        /// </summary>
        protected long MRegister = 0;
        /// <summary>
        /// Filled from the Status column of the registration row in the edit branch only.
        /// </summary>
        protected string IsStatus = "0";
        /// <summary>
        /// Raw "method" query value; when absent it is null, and the final else branch handles the
        /// request.
        /// </summary>
        protected string method = "";

        /// <summary>
        /// Invoice defaults filled only by the edit branch. The registeredit branch declares locals
        /// with the same names, so these fields are not touched while saving.
        /// </summary>
        protected string BillType = "";
        /// <summary>
        /// BillMail is never assigned in the code shown here, so the markup always receives the
        /// empty default for it.
        /// </summary>
        protected string BillMail = "";
        protected string BillTaxpayer = "";
        protected string BillAddress = "";
        protected string BillTele = "";
        protected string BillReciever = "";
        protected string InvoiceSendType = "";
        protected string BillCredit = "";

        /// <summary>
        /// Unlike the other switches these default to an empty string rather than "0", which
        /// matters for any markup comparison against "0".
        /// </summary>
        protected string IsShowInvoice = "";        
        protected string IsShowFileAttach = "";
        /// <summary>
        /// Attachment value copied from the first training class row when editing; the save path
        /// receives its own value from the request instead.
        /// </summary>
        protected string fileAttach = "";
        /// <summary>
        /// Label inserted into the "only X units may attend" message in BindReg; it is "协办" unless
        /// RegType is 1, when it becomes "会员".
        /// </summary>
        private string huiyuanmingcheng = "协办";
        protected void Page_Load(object sender, EventArgs e)
        {
            // RegType decides which left-menu control receives MemberServices. Only RegType 1
            // changes the label, and any RegType other than 1 or 10 leaves both menus untouched.
            if (RegType == 1)
            {
                huiyuanmingcheng = "会员";
                NorsalixLeftMenu.MemberServices = MemberServices;
            }
            else if (RegType == 10)
            {
                HfLeftMenu.MemberServices = MemberServices;
            }
            // The ID from the query string is used only by the final else branch, where a value of
            // 0 or less skips all binding.
            long id = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            // The session user id is passed to BindReg; the member queries elsewhere in this
            // method read Session["WEBUserID"] directly.
            long memberID = PublicFuction.CNullToInt64(Session["WebUserID"]);

            long mregID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            method = Request.QueryString["method"];
            // For registeredit the registration id comes from MID in Request.Params (form or
            // query); every other method uses cid. For example, method=edit&cid=42 gives regID 42.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : mregID;
            // Ownership gate that runs before the IsPostBack test. It always applies to edit, but
            // to registeredit only when regID > 0, so a new registration with MID 0 passes. On
            // failure the page writes a -1 reply and stops.
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !new Meeting_MemberRegister().IsMyTrainingClass(regID))
            {
                // Error text goes through JScript escape and then has backslashes doubled, so the
                // client must unescape it. Every reply built this way in the page follows the same
                // shape.
                Response.Write("{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("无权操作该记录").Replace("\\", "\\\\") + "\"}");
                Response.End();
                return;
            }
            // All dispatching happens on the first request only; a postback runs nothing past the
            // ownership check.
            if (!Page.IsPostBack)
            {

                if (method == "DeleteInvoiceByID")
                {
                    // The invoice id comes from billID in Request.Params, and IsMyInvoice receives
                    // it converted to long.
                    string InvoiceId = PublicFuction.CNullToStr(Request.Params["billID"]);
                    ParameterList parms = new ParameterList();
                    parms.addParameter("@ID", InvoiceId);
                    // The delete runs with @ID as a parameter, and only when IsMyInvoice confirms
                    // the invoice belongs to the current member; otherwise a -1 ReturnCode is
                    // produced without touching the table.
                    string sqlStr = "delete register_invoice where id=@ID";
                    //只删除当前会员自己报名的发票
                    ReturnCode RC = new Meeting_MemberRegister().IsMyInvoice(PublicFuction.CNullToInt64(InvoiceId)) ? DataSource.Execute(sqlStr.ToString(), parms) : new ReturnCode(-1, "无权操作该记录");
                    // This reply uses quoted keys "value" and "Summary" rather than the unquoted
                    // value/text pair that the other actions return, so the client handler for
                    // this call reads different fields.
                    Response.Write("{\"value\":" + RC.Code + ",\"Summary\":\"" + RC.Summary + "\"}");
                    Response.End();
                }
                else if (method == "edit")//修改
                {
                    // Dropdowns are filled before the data so the page can select the stored
                    // values on the client.
                    BindSelect();
                    MRegister = mregID;
                    // The member row is read for the session user; Session["WEBUserID"] must be
                    // set because ToString is called on it.
                    string MemberSql = " and A.ID=" + Session["WEBUserID"].ToString();
                    DataTable MemberDT = new Member().Query(MemberSql);
                    MJSON = PublicFunction.Data3Json(MemberDT);                    

                    // Training class rows for this registration. Later lines read CDT.Rows[0]
                    // directly, so the registration is expected to have at least one class row.
                    DataTable CDT = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + mregID);
                    TJSON = PublicFunction.Data3Json(CDT);

                    DataTable InvoiceDT = new Meeting_MemberRegister().QueryInvoiceByRegID(mregID, 0);
                    // BillUrl and BillRstMark are dropped from the invoice table before
                    // serialization, so those columns never reach the page JSON.
                    InvoiceDT.Columns.Remove("BillUrl");
                    InvoiceDT.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(InvoiceDT);

                    // Attachment and the two fee fields are taken from the first class row;
                    // CNullToDec turns the prices into decimals before they go into the hidden
                    // inputs.
                    fileAttach = CDT.Rows[0]["fileAttach"].ToString();

                    LunchFee.Value = PublicFuction.CNullToDec(CDT.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFuction.CNullToDec(CDT.Rows[0]["HotelMealsPrice"]).ToString();

                    // Registration detail row; its warm tips have newlines turned into <br/> so
                    // they render as line breaks inside the div.
                    DataTable dt = new Meeting_MemberRegister().GetMemberRigister(mregID);
                    TrainJson = PublicFunction.Data3Json(dt);
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(dt.Rows[0]["WarmTips"]).Replace("\n", "<br/>");

                    // dt2 holds this registration's hotel bookings of type 0, one row per
                    // HotelDate. It drives which days, meals and hotel appear pre-selected below.
                    DataTable dt2 = new Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=0 and MemberRegisterID=" + mregID);
                    // Copies the registration's display switches and invoice defaults into the
                    // fields that the markup reads.
                    if (dt != null && dt.Rows.Count > 0)
                    {                        
                        IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);

                        BillType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
                        BillTaxpayer = PublicFuction.CNullToStr(dt.Rows[0]["BillTaxpayer"]);
                        BillAddress = PublicFuction.CNullToStr(dt.Rows[0]["BillAddress"]);
                        BillCredit = PublicFuction.CNullToStr(dt.Rows[0]["BillCredit"]);
                        BillTele = PublicFuction.CNullToStr(dt.Rows[0]["BillTele"]);
                        BillReciever = PublicFuction.CNullToStr(dt.Rows[0]["BillReciever"]);
                        InvoiceSendType = PublicFuction.CNullToStr(dt.Rows[0]["InvoiceSendType"]);

                        IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                        IsShowMeals = PublicFuction.CNullToStr(dt.Rows[0]["IsShowMeals"]);
                        RegPeopleNum = PublicFuction.CNullToStr(dt.Rows[0]["RegPeopleNum"]);
                        IsShowInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsShowInvoice"]);
                        IsShowVisit = PublicFuction.CNullToStr(dt.Rows[0]["IsShowVisit"]);
                        IsMeetSite = PublicFuction.CNullToStr(dt.Rows[0]["IsMeetSite"]);
                        IsInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsInvoice"]);
                        IsWMeal = PublicFuction.CNullToStr(dt.Rows[0]["IsWMeal"]);                        
                        IsStatus = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);

                        // Hidden date inputs take the meeting's study start and end dates as
                        // stored.
                        InDate.Value = CDT.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = CDT.Rows[0]["StudyDateEnd"].ToString();

                        string hotelDays = "";
                        SystemParamValue bllParam = new SystemParamValue();
                        int startday = 0, endday = 0;
                        // Two values of system parameter "10704015" (items "1" and "2") give how
                        // many days before the start and after the end the lodging window extends.
                        // When TryParse fails it leaves 0, so the window then matches the study
                        // dates.
                        int.TryParse(bllParam.getParamValue("10704015", "1"), out startday);
                        int.TryParse(bllParam.getParamValue("10704015", "2"), out endday);
                        // Example: a meeting from day D to D+2 with startday 1 and endday 1 gives
                        // a lodging window from D-1 to D+3.
                        DateTime sdate = PublicFuction.CStrToDate(CDT.Rows[0]["StudyDate"].ToString()).AddDays(-startday); //会议开始时间提前住宿
                        DateTime edate = PublicFuction.CStrToDate(CDT.Rows[0]["StudyDateEnd"].ToString()).AddDays(endday);   //会议结束时间提后住宿

                        // Inclusive day count; with the example window D-1 to D+3 the tick
                        // difference is 4 days, so DayCounts is 5 and the loop emits five day
                        // checkboxes.
                        int DayCounts = (new TimeSpan(edate.Ticks - sdate.Ticks)).Days + 1;

                        //查询会议
                        
                        string sqlStr = @"select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + CDT.Rows[0]["TrainingClassID"] + " and OrderID =1  ";
                        // mtDP holds the meeting's date-place rows with OrderID 1 for this class;
                        // their HasBreakfast, HasLunch and HasDinner flags decide which meal
                        // checkboxes exist on each day.
                        DataTable mtDP=new DataTable();
                        DataSource.Query(sqlStr, null, mtDP);

                        for (int i = 0; i < DayCounts; i++)
                        {
                            // The display form labels the checkbox, and the yyyyMMdd form is both
                            // the checkbox value and the unquoted HotelDate filter used in the
                            // DataTable Select calls.
                            string currdate = sdate.AddDays(i).ToString("yyyy-MM-dd");
                            string currdateNum = sdate.AddDays(i).ToString("yyyyMMdd");

                            bool hasBreakfast = false;
                            bool hasLunch = false;
                            bool hasDinner = false;

                            // Days that already have a booking row in dt2 are rendered as editable
                            // and may be pre-checked; days without one fall to the else branch.
                            if (dt2.Select("HotelDate=" + currdateNum).Length > 0)
                            {
                                if(mtDP.Select("HotelDate=" + currdateNum).Length > 0)
                                {
                                    hasBreakfast = mtDP.Select("HotelDate=" + currdateNum)[0]["HasBreakfast"].ToString() == "1";
                                    hasLunch = mtDP.Select("HotelDate=" + currdateNum)[0]["HasLunch"].ToString() == "1";
                                    hasDinner = mtDP.Select("HotelDate=" + currdateNum)[0]["HasDinner"].ToString() == "1";
                                }

                                // The day box is checked unless RegType is 5 and both StandRoom
                                // and SingRoom read "0.00" for that day. The test compares
                                // strings, so it depends on the decimals formatting with exactly
                                // two places.
                                hotelDays += "&nbsp;&nbsp;<label for=\"HoteDay_" + i + "\">" + currdate + "</label><input onclick=\"CheckDate(" + i + ")\" id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + currdateNum + "\" type=\"checkbox\" " + (!(RegType == 5 && dt2.Select("HotelDate="+currdateNum)[0]["StandRoom"].ToString() == "0.00" && dt2.Select("HotelDate=" + currdateNum)[0]["SingRoom"].ToString() == "0.00") ? "checked" : "") + " /> ";

                                // Meal checkboxes appear only for RegType 5 when the meeting shows
                                // meals.
                                if (RegType == 5 && IsShowMeals == "1")
                                {
                                    // i + 2 > startday is the same as i >= startday - 1, and i <
                                    // DayCounts - endday drops the last endday days. With startday
                                    // 1, endday 1 and DayCounts 5, days 0 to 3 get meal boxes;
                                    // with startday 3, only from day 2 onward.
                                    if (i + 2 > startday && i < DayCounts - endday)
                                    {
                                        // A meal box exists only when the meeting serves that meal
                                        // on that day, and it is pre-checked from the booking
                                        // row's own flag for that meal.
                                        if (hasBreakfast) {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasBreakfast_" + i + "\">参加早餐</label><input id=\"HasBreakfast_" + i + "\" name=\"HasBreakfast\" value=\"" + currdateNum + "\" type=\"checkbox\"  " + (dt2.Select("HotelDate=" + currdateNum)[0]["HasBreakfast"].ToString() == "1" ? "checked" : "") + " /> ";
                                        }

                                        if (hasLunch)
                                        {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasLunch_" + i + "\">参加午餐</label><input id=\"HasLunch_" + i + "\" name=\"HasLunch\" value=\"" + currdateNum + "\" type=\"checkbox\" " + (dt2.Select("HotelDate=" + currdateNum)[0]["HasLunch"].ToString() == "1" ? "checked" : "") + " /> ";
                                        }

                                        if (hasDinner)
                                        {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasDinner_" + i + "\">参加晚餐</label><input id=\"HasDinner_" + i + "\" name=\"HasDinner\" value=\"" + currdateNum + "\" type=\"checkbox\"  " + (dt2.Select("HotelDate=" + currdateNum)[0]["HasDinner"].ToString() == "1" ? "checked" : "") + "/> ";
                                        }
                                    }
                                    
                                    // Each day's group ends with a line break whenever meals are
                                    // shown, even if no meal box was added for that day.
                                    hotelDays += "<br/> ";
                                }
                            }
                            else
                            {
                                // An unbooked day gets an unchecked day box. Its meal boxes are
                                // still generated from the meeting flags but rendered disabled
                                // until the client enables them.
                                if (mtDP.Select("HotelDate=" + currdateNum).Length > 0)
                                {
                                    hasBreakfast = mtDP.Select("HotelDate=" + currdateNum)[0]["HasBreakfast"].ToString() == "1";
                                    hasLunch = mtDP.Select("HotelDate=" + currdateNum)[0]["HasLunch"].ToString() == "1";
                                    hasDinner = mtDP.Select("HotelDate=" + currdateNum)[0]["HasDinner"].ToString() == "1";
                                }

                                hotelDays += "&nbsp;&nbsp;<label for=\"HoteDay_" + i + "\">" + currdate + "</label><input onclick=\"CheckDate(" + i + ")\" id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + currdateNum + "\" type=\"checkbox\"  /> ";

                                if (RegType == 5 && IsShowMeals == "1")
                                {
                                    if (i + 2 > startday && i < DayCounts - endday)
                                    {
                                        if (hasBreakfast)
                                        {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasBreakfast_" + i + "\">参加早餐</label><input id=\"HasBreakfast_" + i + "\" name=\"HasBreakfast\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }

                                        if (hasLunch)
                                        {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasLunch_" + i + "\">参加午餐</label><input id=\"HasLunch_" + i + "\" name=\"HasLunch\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }

                                        if (hasDinner)
                                        {
                                            hotelDays += "&nbsp;&nbsp;<label for=\"HasDinner_" + i + "\">参加晚餐</label><input id=\"HasDinner_" + i + "\" name=\"HasDinner\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }
                                    }

                                    hotelDays += "<br/> ";
                                }
                            }

                            // After the third day (index 2) the literal text <br\> is appended, in
                            // addition to any meal line break.
                            if (i == 2)
                            {
                                hotelDays += "<br\\>";
                            }
                        }

                        // The assembled HTML replaces the div content as a whole; the values come
                        // from the database and are inserted without encoding.
                        divHotelDays.InnerHtml = hotelDays;

                        //查询当前会议是否有住宿区域
                        string sqlWhere = PublicFuction.CNullToStr(dt.Rows[0]["TrainingClassID"]);
                        // The hotel list for the registration's training class is limited to rows
                        // with StateID 1 and type 0.
                        DataTable hotelDT = mBll.GetMeetDPlaces(" and TrainingClassID in (" + sqlWhere + ") and StateID=1 and isnull(type,0)=0");

                        // Option 0 means no hotel. In the edit form the select calls
                        // HotelNameChange on the client when it changes.
                        string hotelLi = "<select id=\"HotelName\" onchange='HotelNameChange()' ><option value=\"0\">不住宿酒店</option>";
                        if (hotelDT != null && hotelDT.Rows.Count > 0)
                        {
                            for (int i = 0; i < hotelDT.Rows.Count; i++)
                            {
                                // A hotel the registration already booked in dt2 is listed and
                                // selected even when its ViewState is not "1"; any other hotel is
                                // listed only when ViewState is "1".
                                if (PublicFuction.CNullToInt(hotelDT.Rows[i]["HotelID"]) > 0 && dt2.Select("HotelID=" + hotelDT.Rows[i]["HotelID"]).Length>0)
                                {
                                    hotelLi += "<option value=\"" + hotelDT.Rows[i]["HotelID"] + "\"   selected  >" + hotelDT.Rows[i]["HotelName"] + "</option>";
                                }
                                else if (hotelDT.Rows[i]["ViewState"].ToString() == "1")
                                {
                                    hotelLi += "<option value=\"" + hotelDT.Rows[i]["HotelID"] + "\">" + hotelDT.Rows[i]["HotelName"] + "</option>";
                                }
                            }
                        }
                        divHotelName.InnerHtml = hotelLi + "</select>";

                        // Training dates are listed inclusively, each followed by a full-width
                        // semicolon. For example, begin D and end D+2 give tDayCounts 2 and three
                        // dates.
                        string trainingDates = "";
                        DateTime tStartTime = PublicFuction.CStrToDate(CDT.Rows[0]["TrainingBeginDate"].ToString());
                        DateTime tEndTime = PublicFuction.CStrToDate(CDT.Rows[0]["TrainingEndDate"].ToString());
                        int tDayCounts = (new TimeSpan(tEndTime.Ticks - tStartTime.Ticks)).Days;
                        for (int i = 0; i <= tDayCounts; i++)
                        {
                            trainingDates += tStartTime.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }

                        divTrainDays.InnerHtml = trainingDates;
                    }

                    // Students of this registration come from a stored procedure keyed by
                    // MemberRegisterID and are serialized into NJSON.
                    DataTable FTDT = new DataTable();
                    ParameterList parms = new ParameterList();
                    parms.addParameter("@MemberRegisterID", SqlDbType.Int, 8, mregID);
                    ReturnCode RC = DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", parms, FTDT);

                    NJSON = PublicFunction.Data3Json(FTDT);

                }
                else if (method == "registeredit")//保存
                {
                    // Save action: every form value is read from Request.Params into locals that
                    // shadow the same-named fields, passed to TrainingClassRegisterEdit2, and its
                    // reply is written before the response ends.
                    string BillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string BillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string BillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string BillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);
                    string INCID = PublicFuction.CNullToStr(Request.Params["INCID"]);
                    string MID = PublicFuction.CNullToStr(Request.Params["MID"]);
                    // StudentID and BillList arrive as serialized strings that
                    // TrainingClassRegisterEdit2 parses with Str2HashTable into indexed keys such
                    // as MemberName1 or Invoice0.
                    string StudentID = PublicFuction.CNullToStr(Request.Params["StudentID"]);//Student_ID格式“，”分隔
                    string BillList = PublicFuction.CNullToStr(Request.Params["BillList"]);//发票JSON 串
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

                    string BillMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);
                    string BillTele = PublicFuction.CNullToStr(Request.Params["BillTele"]);
                    string BillReciever = PublicFuction.CNullToStr(Request.Params["BillReciever"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);

                    string ContactName= PublicFuction.CNullToStr(Request.Params["ContactName"]);
                    string ContactPhone = PublicFuction.CNullToStr(Request.Params["ContactPhone"]);

                    string fileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);
                    string phoneNumbers = PublicFuction.CNullToStr(Request.Params["PhoneNumbers"]);
                    // The arguments are all strings and are matched by position, so their order
                    // must follow the method's parameter list exactly.
                    string Msg = TrainingClassRegisterEdit2(INCID, MID, BillList, StudentID, IsHotel, IsMeal, IsVisit, InDate, OutDate, QRCodeSaveDir, LunchFee, HotelMealsFee, BankValue, InvoiceName, InvoiceContent,DateList,Days, hotelID, BillCredit, BillType, BillTaxpayer, BillAddress, BillMail, BillTele, BillReciever, InvoiceSendType, ContactName, ContactPhone, fileAttach);
                    Response.Write(Msg);
                    Response.End();
                }
                else if (method == "del")
                {
                    // Delete action: the ownership check happens inside DelMemberRegister rather
                    // than in the gate above, which does not cover "del".
                    string Msg = DelMemberRegister(PublicFuction.CNullToInt64(Request.Params["ID"]));
                    Response.Write(Msg);
                    Response.End();
                }
                else
                {
                    // Default path: with an ID greater than 0 the new-registration form is bound;
                    // without one, nothing is bound and all fields keep their defaults.
                    if (id > 0)
                    {
                        BindSelect();
                        BindReg(id, memberID);
                        string MemberSql = " and A.ID=" + Session["WEBUserID"].ToString();
                        
                        DataTable MemberDT = new Member().Query(MemberSql);
                        // The member row is serialized with Data2Json here, whereas every other
                        // JSON field uses Data3Json.
                        MJSON = PublicFunction.Data2Json(MemberDT);
                        // On this path TrainJson carries the company info of the session user
                        // instead of a registration row.
                        DataTable cmRT = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());


                        TrainJson = PublicFunction.Data3Json(cmRT);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes an invoice by its numeric id and returns the escaped "Code#Summary" text.
        /// Because id is a long, only a number can reach the SQL string.
        /// </summary>
        public string DeleteInvoiceByID(long id)
        {
            string sqlStr = "delete register_invoice where id=" + id;
            ReturnCode RC = DataSource.Execute(sqlStr.ToString(), null);
            return Microsoft.JScript.GlobalObject.escape(RC.Code + "#" + RC.Summary);
        }

        #region 数据绑定和工具方法

        /// <summary>
        /// 绑定所需的下拉列表信息
        /// </summary>
        private void BindSelect()
        {
            //学历
            new BindData("5", EducationHidden, 7, "6");
            // After the education list is bound, its last item is removed from the dropdown.
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);
            //专业
            new BindData("10400562", MajorHidden, 7, "");
            // The last major item is relabelled "其他" after binding.
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
            
            //职称
            JobTitleHidden.SelectedIndex = 4;
            new BindData("10400501", JobTitleHidden, 7, "");
        }
        /// <summary>
        /// 绑定会员报名业务信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="memberID"></param>
        private void BindReg(long id, long memberID)
        {
            // BindReg starts from the resource with kind '10600103' and the given ID. If there is
            // no such row, it shows the "no meeting available" message and binds nothing.
            string ResourceWhere = " And A.KindID='10600103' and A.ID=" + id;
            DataTable ResourceDT = new Resource().Query(ResourceWhere);
            if (ResourceDT == null || ResourceDT.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }

            // The display switches come from the resource row, not from any registration, because
            // nothing has been registered yet.
            IsShowFileAttach = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsShowFileAttach"]);
            IsShowHotel = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsShowHotel"]);
            HotelDateModify = PublicFuction.CNullToStr(ResourceDT.Rows[0]["HotelDateModify"]);
            IsHotelFeeUnion = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsHotelFeeUnion"]);
            IsShowInvoice = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsShowInvoice"]);
            IsShowMeals = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsShowMeals"]);
            RegPeopleNum = PublicFuction.CNullToStr(ResourceDT.Rows[0]["RegPeopleNum"]);
            IsShowVisit = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsShowVisit"]);
            IsMeetSite = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsMeetSite"]);
            IsInvoice = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsInvoice"]);
            IsWMeal = PublicFuction.CNullToStr(ResourceDT.Rows[0]["IsWMeal"]);

            // Warm tips get the same newline-to-<br/> conversion as in the edit branch.
            divWarmTips.InnerHtml = PublicFuction.CNullToStr(ResourceDT.Rows[0]["WarmTips"]).Replace("\n","<br/>");

            // Classes under this resource for the member with Status 0; their OverDate, OverReg,
            // OverStudent and OverHotel columns drive the gates below.
            DataTable CDT = new Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
            TJSON = PublicFunction.Data3Json(CDT);

            // The lodging window and hotel list are built from the first class only, using the
            // same window arithmetic as the edit branch.
            if (CDT.Rows.Count > 0)
            {
                InDate.Value = CDT.Rows[0]["StudyDate"].ToString();
                OutDate.Value = CDT.Rows[0]["StudyDateEnd"].ToString();

                LunchFee.Value = PublicFuction.CNullToDec(CDT.Rows[0]["LunchPrice"]).ToString();
                HotelMealsFee.Value = PublicFuction.CNullToDec(CDT.Rows[0]["HotelMealsPrice"]).ToString();

                string hotelDays = "";
                SystemParamValue bllParam = new SystemParamValue();
                int startday = 0,endday=0;
                int.TryParse(bllParam.getParamValue("10704015", "1"), out startday);
                int.TryParse(bllParam.getParamValue("10704015", "2"), out endday);
                DateTime sdate = PublicFuction.CStrToDate(CDT.Rows[0]["StudyDate"].ToString()).AddDays(-startday);    //会议开始时间提前住宿
                DateTime edate = PublicFuction.CStrToDate(CDT.Rows[0]["StudyDateEnd"].ToString()).AddDays(endday); ;   //会议结束时间提后住宿

                int DayCounts = (new TimeSpan(edate.Ticks - sdate.Ticks)).Days+1;

                //查询会议
                string sqlStr = @"select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + CDT.Rows[0]["TrainingClassID"] + " and OrderID =1  ";
                DataTable mtDP = new DataTable();
                DataSource.Query(sqlStr, null, mtDP);

                for (int i = 0; i < DayCounts; i++) {
                    string currdate = sdate.AddDays(i).ToString("yyyy-MM-dd");
                    string currdateNum = sdate.AddDays(i).ToString("yyyyMMdd");

                    bool hasBreakfast = false;
                    bool hasLunch = false;
                    bool hasDinner = false;
                    
                    if (mtDP.Select("HotelDate=" + currdateNum).Length > 0)
                    {
                        hasBreakfast = mtDP.Select("HotelDate=" + currdateNum)[0]["HasBreakfast"].ToString() == "1";
                        hasLunch = mtDP.Select("HotelDate=" + currdateNum)[0]["HasLunch"].ToString() == "1";
                        hasDinner = mtDP.Select("HotelDate=" + currdateNum)[0]["HasDinner"].ToString() == "1";
                    }

                    // In the new form every day box is rendered disabled and unchecked; nothing is
                    // pre-selected because no booking exists yet.
                    hotelDays += "&nbsp;&nbsp;<label for=\"HoteDay_" + i + "\">" + currdate + "</label><input onclick=\"CheckDate(" + i + ")\"  id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                    
                    if (RegType == 5 && IsShowMeals == "1")
                    {
                        // Same window rule as in the edit branch: the first startday - 1 and last
                        // endday days get no meal boxes.
                        if (i + 2 > startday && i < DayCounts - endday)
                        {
                            if (hasBreakfast)
                            {
                                hotelDays += "&nbsp;&nbsp;<label for=\"HasBreakfast_" + i + "\">参加早餐</label><input  id=\"HasBreakfast_" + i + "\" name=\"HasBreakfast\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }

                            if (hasLunch)
                            {
                                hotelDays += "&nbsp;&nbsp;<label for=\"HasLunch_" + i + "\">参加午餐</label><input id=\"HasLunch_" + i + "\" name=\"HasLunch\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }

                            if (hasDinner)
                            {
                                hotelDays += "&nbsp;&nbsp;<label for=\"HasDinner_" + i + "\">参加晚餐</label><input id=\"HasDinner_" + i + "\" name=\"HasDinner\" value=\"" + currdateNum + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }
                        }
                        
                        hotelDays += "<br/> ";
                    }
                }

                divHotelDays.InnerHtml = hotelDays;
                                
                //查询当前会议是否有住宿区域
                string sqlWhere = CDT.Rows[0]["ID"].ToString();
                // Hotels here are looked up by the first class's ID column, while the edit branch
                // uses the registration's TrainingClassID.
                DataTable hotelDT = mBll.GetMeetDPlaces(" and TrainingClassID in (" + sqlWhere + ") and StateID=1 and isnull(type,0)=0");

                // This select has no onchange handler, and it lists only hotels whose ViewState is
                // "1".
                string hotelLi = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                if (hotelDT != null && hotelDT.Rows.Count > 0)
                {
                    for (int i = 0; i < hotelDT.Rows.Count; i++)
                    {
                        if (hotelDT.Rows[i]["ViewState"].ToString() == "1")
                        {
                            hotelLi += "<option value=\"" + hotelDT.Rows[i]["HotelID"] + "\">" + hotelDT.Rows[i]["HotelName"] + "</option>";
                        }
                    }
                }
                divHotelName.InnerHtml = hotelLi + "</select>";

                string trainingDates = "";
                DateTime tStartTime = PublicFuction.CStrToDate(CDT.Rows[0]["TrainingBeginDate"].ToString());
                DateTime tEndTime = PublicFuction.CStrToDate(CDT.Rows[0]["TrainingEndDate"].ToString());
                int tDayCounts = (new TimeSpan(tEndTime.Ticks - tStartTime.Ticks)).Days;
                for (int i = 0; i <= tDayCounts; i++)
                {
                    trainingDates += tStartTime.AddDays(i).ToString("yyyy-MM-dd") + "；";
                }

                divTrainDays.InnerHtml = trainingDates;
            }

            // Each gate that fails shows a message and returns before the Repeater is bound. A
            // gate passes when at least one class row has the flag at 0, not when every row does.
            if (CDT.Rows.Count > 0)
            {
                DataRow[] drs = CDT.Select("OverDate=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                // RegType 3 skips the "already registered" gate, and at the end its class list
                // also keeps rows where OverReg is set.
                if (RegType != 3)
                {
                    drs = CDT.Select("OverReg=0");
                    if (drs == null || drs.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                drs = CDT.Select("OverStudent=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                drs = CDT.Select("OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                // Two fixed meeting titles that, together with a member name containing "协会", skip
                // all membership-type checks below.
                string[] flagTitle =
        {
                   "第七届物业管理创新发展论坛（分会场）",
                   "第七届物业管理创新发展论坛（主会场）"               
        };
                string CurrTitle = PublicFuction.CNullToStr(CDT.Rows[0]["Title"]);
                // Session["MemberName"] must be set, because ToString is called on it directly.
                bool isCurrSuper = System.Web.HttpContext.Current.Session["MemberName"].ToString().Contains("协会");


                // The eligibility checks run unless both conditions hold; with only one of them
                // the checks still run, though the first check also accepts either one alone.
                if (!(flagTitle.Contains(CurrTitle) && isCurrSuper))
                {
                    int MemberType = PublicFuction.CNullToInt(CDT.Rows[0]["MemberType"]);
                    // The class's allowed type list is wrapped in commas so Contains matches whole
                    // codes. For example, "1,13" becomes ",1,13,", which matches ",13," for
                    // StatusType 13 but not ",3," for StatusType 3.
                    string CMType = "," + PublicFuction.CNullToStr(CDT.Rows[0]["CMemberType"]) + ",";

                    // For a class with MemberType 2, a StatusType below 2 is rejected unless the
                    // title is one of the fixed ones or the name contains "协会".
                    if (StatusType < 2 && MemberType == 2 && !(flagTitle.Contains(CurrTitle) || isCurrSuper))
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + huiyuanmingcheng + "单位参加！</span><a href='NorsalixMeetingDefault.aspx'>返回会议首页</a>";
                        return;
                    }
                    // The user's StatusType must appear in the class's CMemberType list; otherwise
                    // the page stops with the eligibility message.
                    if (!CMType.Contains("," + StatusType.ToString() + ","))
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "您不符合当前报名会议的报名条件！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }

                    //会员单位单位法定代表人/协会会员单位主要负责人
                    if (MemberType == 2 && !CMType.Contains("," + StatusType.ToString() + ","))
                    {
                        if (CMType.Split(',').Contains("12") && CMType.Split(',').Length == 3)
                        {
                            Resource bllResource = new Resource();
                            if (!bllResource.IsOrNotMemberRepresentative(Session["WEBUserID"].ToString()))
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "您不符合当前报名会议的报名条件！</span><a href='Default.aspx'>返回会议首页</a>";
                                return;
                            }
                        }
                    }
                    else if (!(CDT.Rows[0]["RegisterType"].ToString().Equals("不增加")) && !CDT.Rows[0]["RegisterType"].ToString().Equals(""))
                    {
                        //查对应会员权限
                        string IsAuthSql = "select * from register_companymember where memberid='" + Session["WEBUserID"].ToString() + "'";
                        // Reads the register_companymember row for the session user and requires
                        // its RegisterType to equal the class's, unless the class's RegisterType
                        // is "不增加" or empty. The code reads Rows[0], so it expects that row to
                        // exist.
                        DataTable IsAuthdt = new DataTable();
                        DataSource.Query(IsAuthSql, null, IsAuthdt);
                        if (IsAuthdt.Rows[0]["RegisterType"].ToString() != CDT.Rows[0]["RegisterType"].ToString())
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">您不符合当前报名会议的报名条件！</span><a href='Default.aspx'>返回会议首页</a>";
                            return;
                        }
                    }

                    // A class with MemberType 1 rejects any StatusType above 1; for example,
                    // StatusType 2 with MemberType 1 is refused.
                    if (StatusType > 1 && MemberType == 1)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">您不符合当前报名会议的报名条件！！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }

                //查询住宿人数
                drs = CDT.Select("OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                // When the class lists ZwhName values, the page's ZwhName must equal one of the
                // comma-separated entries exactly; an empty list means there is no restriction.
                if (PublicFuction.CNullToStr(CDT.Rows[0]["ZwhName"]).Equals("") == false)
                {
                    string[] MemberRights = CDT.Rows[0]["ZwhName"].ToString().Split(',');

                    if (MemberRights.Contains(this.ZwhName) == false)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">您不符合当前报名会议的报名条件！！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }

                // A TrainingClass column is added to the resource row and filled with the HTML
                // class picker from GetTrainingClass, which the Repeater then renders.
                bool isRadio = ResourceDT.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                ResourceDT.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                // Only classes that are not expired, full or short of lodging are offered; every
                // RegType except 3 also needs OverReg at 0.
                if (RegType == 3)
                    ResourceDT.Rows[0]["TrainingClass"] = GetTrainingClass(CDT.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), isRadio);
                else
                    ResourceDT.Rows[0]["TrainingClass"] = GetTrainingClass(CDT.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);

                Repeater1.DataSource = ResourceDT;
                Repeater1.DataBind();
            }
            else
            {
                // Reached when the resource exists but has no class with Status 0.
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
        }


        /// <summary>
        /// Parameter lookup object used only by GetMemberTypeName.
        /// </summary>
        SystemParamValue pBll = new SystemParamValue();
        /// <summary>
        /// 会员code 转  中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Expects str wrapped in commas, like ",1,3,". For each row of parameter type '105513'
            // with ParamFlag 1 whose code appears in str, it appends the name plus "单位,". For
            // example, ",2," with codes 1 → A and 2 → B yields "B单位"; with no match it returns an
            // empty string.
            string str2 = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow row in dt.Rows)
            {
                string code = PublicFuction.CNullToStr(row["ParamValueID"]);
                if (str.IndexOf(("," + code + ",")) >= 0)
                {
                    str2 = str2 + row["ParamValueName"] + "单位,";
                }
            }
            return str2.TrimEnd(',');
        }

        /// <summary>
        /// 获取会议项目
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="isRadio"></param>
        /// <returns></returns>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            // Builds the class-selection table as HTML; each row gives an input named CID whose
            // value is the class ID.
            StringBuilder retstr = new StringBuilder();
            // An empty selection renders only the expired notice, with no table.
            if (dr.Length < 1)
            {
                retstr.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return retstr.ToString();
            }
            retstr.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            retstr.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");
            retstr.Append("</tr>");

            bool exitsFlag = false; //标识是否有不符合报名条件的会议因为已满无法报名
            // The mode is decided by the first row's StudentCount. If it is above 0, every row
            // becomes a radio button, disabled when StudentCount > 0 and StudentCount <=
            // RegisterAmount. For example, 50 and 50 disables the row, while 50 and 49 leaves it
            // enabled.
            bool hasCid = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                retstr.Append("<tr>");
                if (hasCid)
                {
                    exitsFlag = (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]));
                    // The RID attribute carries the ResourceID, and the element id is "C" plus the
                    // class ID, for the client script.
                    retstr.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (exitsFlag?" disabled=disabled ":string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    // Without a student limit, isRadio from the resource decides between single
                    // choice (radio) and multiple choice (checkbox).
                    if (isRadio)
                    {
                        retstr.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    else
                    {
                        retstr.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }                    
                }
                // A non-blank remark is added on a new line below the class name.
                retstr.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                retstr.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"].ToString() + "-" + dr[i]["StudyDateEnd"].ToString() + "</td>");
                retstr.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");

                // The discount price is shown when the session's IsMember is "1" or
                // HasDiscountPrice is "1". HasDiscountPrice is read only when IsMember is not "1".
                if ((System.Web.HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1")))
                {
                    retstr.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
                }
                else
                {
                    retstr.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }
                retstr.Append("</tr>");

            }
            retstr.Append("</table></div>");
            return retstr.ToString();
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        /// <param name="oFile"></param>
        /// <returns></returns>
        public string GetFileList(object oFile)
        {
            // Returns one link per System_File row with the given file id, prefixed by "附件：". It
            // returns an empty string when oFile converts to 0 or less, or when no rows match.
            string FileList = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sqlStr = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                DataSource.Query(sqlStr, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    FileList = FileList + "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (FileList.Length > 0)
                    FileList = "附件：" + FileList + "<br />";
            }
            return FileList;
        }
        /// <summary>
        /// 保存报名会议
        /// </summary>
        /// <param name="INCID"></param>
        /// <param name="MID"></param>
        /// <param name="BillList"></param>
        /// <param name="StudentID"></param>
        /// <param name="IsHotel"></param>
        /// <param name="IsMeal"></param>
        /// <param name="IsVisit"></param>
        /// <param name="InDate"></param>
        /// <param name="OutDate"></param>
        /// <param name="QRCodeSaveDir"></param>
        /// <param name="LunchFee"></param>
        /// <param name="HotelMealsFee"></param>
        /// <param name="BankValue"></param>
        /// <param name="InvoiceName"></param>
        /// <param name="InvoiceContent"></param>
        /// <param name="DateList"></param>
        /// <param name="Days"></param>
        /// <param name="hotelID"></param>
        /// <returns></returns>
        public string TrainingClassRegisterEdit2(string INCID, string MID, string BillList, string StudentID, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir, string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName, string InvoiceContent, string DateList, string Days, string hotelID, string BillCredit, string BillType, string BillTaxpayer, string BillAddress, string BillMail, string BillTele, string BillReciever, string InvoiceSendType, string ContactName, string ContactPhone, string fileAttach)
        {
            // Save flow: store the attendees, build the registration parameters, refuse
            // duplicates, check hotel room availability per date, write the registration, then
            // save the invoices and, for a new registration, set the service and create a QR code.
            try
            {

                // A value of 0 or less here means a new registration; a positive value means an
                // existing registration is being edited.
                int mRegID = PublicFuction.CNullToInt(MID);//报名表ID
                string currIncID = INCID;//会议标识
                // Leading and trailing commas are trimmed from the class id list; for example,
                // ",12,15," becomes "12,15".
                INCID = currIncID.Trim(',');
                // When the attendee string yields any keys, SaveMember2 stores the attendees and
                // StudentID is replaced by the comma list of saved IDs it returns.
                Hashtable ht = PublicFunction.Str2HashTable(StudentID);//学员信息
                if (ht.Count > 0)
                    StudentID = SaveMember2(ht);
                //发票信息
                Hashtable htInvoice = new Hashtable();
                htInvoice.Add("@BillAddress", BillAddress);
                htInvoice.Add("@BillTele", BillTele);
                htInvoice.Add("@BillReciever", BillReciever);
                htInvoice.Add("@InvoiceSendType", InvoiceSendType);
                htInvoice.Add("@TrainingClassID", INCID);
                htInvoice.Add("@BillMail", BillMail);

                //基本信息
                htInvoice.Add("@MemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());

                htInvoice.Add("@StudentID", StudentID);
                htInvoice.Add("@PayMode", 1);//支付方式
                htInvoice.Add("@MemberRegisterID", MID);
                // Only new registrations get a RegisterID, built from INCID followed by the code
                // from ConfirmRoleCode with every '&' removed. GetRoleCode must return at least
                // three '&'-separated parts.
                if (mRegID < 1)
                {
                    string[] AreaNumber = PublicFuction.GetRoleCode("10601501").Split('&');
                    htInvoice.Add("@RegisterID", INCID + PublicFuction.ConfirmRoleCode("10601501", AreaNumber[0], AreaNumber[1], AreaNumber[2]).Replace("&", ""));
                }
                // Fixed values for book purchase, delivery ways, payment mode and agency are sent
                // with every registration.
                htInvoice.Add("@BuyBook", 2);
                htInvoice.Add("@ReceiveBookWay", 1);
                htInvoice.Add("@ReceiveReceiptWay", 1);
                htInvoice.Add("@IsHotel", IsHotel);
                htInvoice.Add("@IsMeal", IsMeal);
                htInvoice.Add("@IsVisit", IsVisit);
                htInvoice.Add("@InDate", InDate);
                htInvoice.Add("@OutDate", OutDate);
                htInvoice.Add("@specialRequirements", "");
                htInvoice.Add("@agencyId", "0");

                // The older bill fields are sent as fixed empty values or "0"; the invoice details
                // are saved separately by SaveInvoice.
                htInvoice.Add("@billHead", "");
                htInvoice.Add("@billNeed", "0");
                htInvoice.Add("@billLinkMan", "");
                htInvoice.Add("@billPhone", "");

                htInvoice.Add("@fileAttach", fileAttach);
                // The same attachment value is sent both as the attachment and as its name.
                htInvoice.Add("@fileAttachName", fileAttach);

                htInvoice.Add("@LunchFee", LunchFee);
                htInvoice.Add("@HotelMealsFee", HotelMealsFee);
                htInvoice.Add("@BankFile", BankValue);

                htInvoice.Add("@InvoiceName", InvoiceName);
                htInvoice.Add("@InvoiceContent", InvoiceContent);
                htInvoice.Add("@InvoiceInfo", "");
                htInvoice.Add("@ContactName", ContactName);
                htInvoice.Add("@ContactPhone", ContactPhone);

                // The trailing '#' is trimmed from DateList, and Days is converted to an int
                // before it is stored.
                htInvoice.Add("@DateList", DateList.TrimEnd('#'));
                htInvoice.Add("@Days", PublicFuction.CNullToInt(Days));

                //根据 名称 会议 查询是否已重复报名
                int hasRegID = mBll.GetHasRegister(INCID, mRegID.ToString(), System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                if (hasRegID > 0) {
                    return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("该会议已报名，不允许重复报名！").Replace("\\", "\\\\") + "\"}";

                }

                //查询会议设置的酒店信息
                string safeIncID = ToIdList(INCID);
                long safeHotelID = PublicFuction.CNullToInt64(hotelID);
                DataTable hotelpreInfo = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + safeIncID + ") and HotelID=" + safeHotelID);
                string hotelname = "";
                // The hotel name is taken from the first matching configuration row and stays
                // empty when the chosen hotel is not configured for these classes, for example
                // hotel 0.
                if (hotelpreInfo.Rows.Count > 0)
                {
                    hotelname = hotelpreInfo.Rows[0]["HotelName"].ToString();
                }
                // Room availability is checked only when the chosen hotel is configured for the
                // class.
                if (hotelpreInfo != null && hotelpreInfo.Rows.Count > 0)
                {
                    //区分修改，不包括自己当前的预定
                    string queryStr = "";
                    // When editing, this registration's own bookings are left out of the count so
                    // they are not charged against availability a second time.
                    if (mRegID > 0)
                    {
                        queryStr = " and b.MemberRegisterID not in ( " + mRegID + ")";
                    }
                    DataTable dt = mBll.GetHotelList(" and a.TrainingClassID in (" + safeIncID + ") and isnull(a.type,0)=0 and a.HotelID=" + safeHotelID, queryStr);

                    // DateList holds '#'-separated entries of "date,standard rooms,single rooms",
                    // with quotes removed. For example, "'D1',1,0#'D2',0,1" gives two entries.
                    // decimal.Parse throws on non-numeric counts, and since only EvaluateException
                    // is caught, that error leaves the method.
                    string[] DateList_Arr = DateList.Replace("'", "").TrimEnd('#').Split('#');
                    string msg = "";
                    for (int i = 0; i < DateList_Arr.Length; i++)
                    {
                        string[] ArrayDateList = DateList_Arr[i].Split(',');
                        // Booking totals for the chosen hotel are matched on the date text of each
                        // entry.
                        DataRow[] mydr = dt.Select("HotelDate='" + ArrayDateList[0] + "'");
                        //没有预定值
                        if (mydr == null || mydr.Length == 0)
                        {
                            // A date without totals sets the message but the loop continues;
                            // unless a later date overwrites it with a capacity message, the save
                            // then fails with this text.
                            msg = "管理员还未录入酒店房间等信息！";
                        }
                        else
                        {
                            //先减 后加     
                            if (PublicFuction.CNullToDec(mydr[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(mydr[0]["StandRoom"]) < decimal.Parse(ArrayDateList[1]) &&
                                            PublicFuction.CNullToDec(mydr[0]["SingRoomSum"]) - PublicFuction.CNullToDec(mydr[0]["SingRoom"]) < decimal.Parse(ArrayDateList[2]))
                            {
                                msg = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                                break;
                            }
                            if (PublicFuction.CNullToDec(mydr[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(mydr[0]["StandRoom"]) < decimal.Parse(ArrayDateList[1]))
                            {
                                msg = "该酒店标间已预定完！";
                                break;
                            }
                            if (PublicFuction.CNullToDec(mydr[0]["SingRoomSum"]) - PublicFuction.CNullToDec(mydr[0]["SingRoom"]) < decimal.Parse(ArrayDateList[2]))
                            {
                                msg = "该酒店单间已预定完！";
                                break; ;
                            }
                        }
                    }
                    //没有预定到
                    if (msg != "")
                    {
                        return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape(msg).Replace("\\", "\\\\") + "\"}";
                    }
                }
                // Both hotel values are added after the checks; the id is stored as the raw string
                // the client sent.
                htInvoice.Add("@HotelName", hotelname);
                htInvoice.Add("@HotelID", hotelID);
                

                //报名并发票

                DataTable dtReg = new DataTable();
                // Writes or updates the registration; dtReg returns the new registerid, the QR
                // fields or the numbers used in the error messages.
                ReturnCode RC = mBll.ZzsRegister(htInvoice, out dtReg);

                // The invoice list is parsed before the result is checked, although it is used
                // only on success.
                Hashtable htBillList = PublicFunction.Str2HashTable(BillList);

                if (RC.Code >= 0)
                {
                    // Invoices are attached to the edited registration's id, or to the registerid
                    // from the first dtReg row for a new one.
                    if (mRegID > 0)
                    {
                        SaveInvoice(htBillList, mRegID.ToString());
                    }
                    else
                    {
                        SaveInvoice(htBillList, dtReg.Rows[0]["registerid"].ToString());
                    }      //发票信息

                    // The member service is updated only for a new registration.
                    if (mRegID < 1)
                        SelraTra.Common.Util.SetService(1, PublicFuction.CNullToInt(this.WEBUserID));

                    //generate two_dimensions_code
                    if (dtReg.Rows.Count > 0 && mRegID<1)
                    {
                        GenerateCode(dtReg, QRCodeSaveDir);
                    }
                    return "{value:" + 0 + ",text:\"" + Microsoft.JScript.GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    string errMsg = "存储过程执行异常";
                    // Codes -9010 (already registered), -1000 (lodging full) and -1001 (attendees
                    // full) get specific messages; any other negative code reports a stored
                    // procedure failure.
                    if (RC.Code == -9010)
                    {
                        errMsg = "操作失败。原因：" + dtReg.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }

                    if (RC.Code == -1000)
                    {
                        //住宿人数已满
                        int LastHotelCount = PublicFuction.CNullToInt(dtReg.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtReg.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtReg.Rows[0]["OldAmount"]);
                        if (LastHotelCount > 0)
                        {
                            errMsg = "当前报名" + dtReg.Rows[0]["Amount"] + "人，住宿名额只有" + LastHotelCount + "个！请选择下一批！";
                        }
                        else
                            errMsg = "住宿名额已满！请选择下一批！";
                    }
                    if (RC.Code == -1001)
                    {
                        //报名人数已满
                        int LastStudentCount = PublicFuction.CNullToInt(dtReg.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtReg.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtReg.Rows[0]["OldAmount"]);
                        if (LastStudentCount > 0)
                        {
                            errMsg = "当前报名" + dtReg.Rows[0]["Amount"] + "人，本批还可报名" + LastStudentCount + "人！请选择下一批！";
                        }
                        else
                            errMsg = "本批报名人数已满！请选择下一批！";
                    }
                    return "{value:" + RC.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(errMsg).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException Exc)
            {
                // Only EvaluateException, which DataTable.Select raises for bad filter
                // expressions, becomes a value 1 reply; other exceptions leave the method.
                return "{value:" + 1 + ",text:\"" + Microsoft.JScript.GlobalObject.escape(Exc.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        /// <summary>
        /// 只保留逗号分隔串中的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Keeps each comma-separated part that parses as a long, in its normalized form. For
            // example, " 12, x ,015" becomes "12,15", and null becomes an empty string.
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }


        /// <summary>
        /// 报名增加发票信息
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="RegisterID"></param>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            // Walks Invoice0, Invoice1 and so on until an index key is missing, and runs the
            // add-or-update procedure once per invoice. The other fields for each index must
            // exist, because ToString is called on them directly.
            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                ParameterList parm = new ParameterList();
                int ID = 0;
                // A blank or "undefined" id is sent as 0; any other value must be an integer or
                // int.Parse throws.
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    ID = int.Parse(ht["Invoice" + i].ToString());
                }
                parm.addParameter("@ID", ID.ToString());
                parm.addParameter("@BillCompanyName", ht["BillCompanyName" + i].ToString());
                parm.addParameter("@BillTaxpayer", ht["BillTaxpayer" + i].ToString());
                parm.addParameter("@BillPeopleNum", ht["BillPeopleNum" + i].ToString());
                // An empty amount is sent as "0".
                parm.addParameter("@BillMoney", ht["BillMoney" + i].ToString() == "" ? "0" : ht["BillMoney" + i].ToString());
                parm.addParameter("@BillAddress", ht["BillAddress" + i].ToString());
                parm.addParameter("@BillPhone", ht["BillPhone" + i].ToString());
                parm.addParameter("@BillBank", ht["BillBank" + i].ToString());
                parm.addParameter("@BillMail", ht["BillMail" + i].ToString());
                parm.addParameter("@kind", "0");
                parm.addParameter("@RegisterID", RegisterID);
                parm.addParameter("@BillContact", ht["BillContact" + i].ToString());
                DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", parm);
                i++;
            }

        }
        /// <summary>
        /// 保存学员注册信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        private string SaveMember2(Hashtable ht)
        {
            // Attendees are numbered from 1 by MemberName keys, and the loop stops at the first
            // missing index. Each one is stored as a member of type "2" under the session's
            // MemberID, with FatherMemberID set to the session user.
            int i = 1;
            StringBuilder sbm = new StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                Hashtable htm = new Hashtable();
                htm.Add("MemberID", System.Web.HttpContext.Current.Session["MemberID"].ToString());  //协会
                htm.Add("FatherMemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());  //单位
                htm.Add("MemberType", "2");  //个人会员
                htm.Add("IsGuest", "0");
                // The ID is the attendee's existing id, or 0 when absent; the same value is passed
                // to AddOrEdit.
                htm.Add("ID", PublicFuction.CNullToInt(ht["ID" + i]));

                // When RegisterID is not supplied, the mobile number is used as the attendee's
                // RegisterID.
                if (ht["RegisterID" + i] != null) htm.Add("RegisterID", ht["RegisterID" + i]); else htm.Add("RegisterID", ht["Mobile" + i]);
                if (ht["MemberName" + i] != null) htm.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null) htm.Add("CardID", ht["CardID" + i]);
                if (ht["Sex" + i] != null) htm.Add("Sex", ht["Sex" + i].ToString());
                if (ht["Education" + i] != null) htm.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null) htm.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null) htm.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null) htm.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                if (ht["Certificate" + i] != null) htm.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null) htm.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null) htm.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null) htm.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null) htm.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null) htm.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null) htm.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null) htm.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null) htm.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null) htm.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null) htm.Add("Phone", ht["Phone" + i]);

                // Lodging, meal and site choices use the keys "Is_Hotel", "IsWMeal" and
                // "MeetSite-" followed by the index.
                if (ht["Is_Hotel" + i] != null) htm.Add("IsHotel", ht["Is_Hotel" + i]);
                if (ht["IsWMeal" + i] != null) htm.Add("IsWMeal", ht["IsWMeal" + i]);
                if (ht["MeetSite-" + i] != null) htm.Add("MeetSite", ht["MeetSite-" + i]);

                // Company details are copied from the session user's member row; the query runs
                // once per attendee and adds nothing if no row is found.
                DataTable MemberDT = new Member().Query(" And A.ID=" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString()); //根据单位查信息
                if (MemberDT != null && MemberDT.Rows.Count >= 1)
                {
                    htm.Add("EntName", MemberDT.Rows[0]["MemberName"].ToString());
                    htm.Add("QualificationLevel", MemberDT.Rows[0]["QualificationLevel"].ToString());
                    htm.Add("EntPostCode", MemberDT.Rows[0]["PostCode"].ToString());
                    htm.Add("EntAddress", MemberDT.Rows[0]["Address"].ToString());
                    htm.Add("EntPhone", MemberDT.Rows[0]["Phone"].ToString());
                    htm.Add("EntFax", MemberDT.Rows[0]["Fax"].ToString());
                    htm.Add("EntEmail", MemberDT.Rows[0]["Email"].ToString());
                    htm.Add("ShengFen", MemberDT.Rows[0]["ShengFen"].ToString());
                }
                ReturnCode RC1 = new ReturnCode();
                RC1 = new Member().AddOrEdit(htm, PublicFuction.CNullToInt(ht["ID" + i]));
                // Only attendees whose AddOrEdit call returned a non-negative code have their ID
                // appended to the list.
                if (RC1.Code >= 0)
                {
                    sbm.Append(PublicFuction.CNullToInt(htm["ID"]) + ",");
                }
                i++;
            }
            // Drops the trailing comma from the ID list.
            sbm.Remove(sbm.Length - 1, 1);
            return sbm.ToString();

        }
        /// <summary>
        /// 生成报名用二维码
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="QRCodeSaveDir"></param>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {
            //二维码只存放在网站目录之内
            if (!SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                return;
            }
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            // The file name is appended directly, so QRCodeSaveDir must end with a directory
            // separator.
            string codeSaveFullPathAndName = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // The payload joins RegisterID, MemberName, Content and RegisterDate with '#', turning
            // any '#' inside the first three into '$' so that '#' stays a delimiter. The result is
            // then escaped before encoding.
            string qrCode = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"].ToString();
            qrCode = Microsoft.JScript.GlobalObject.escape(qrCode);
            QRCodeLib.QRCodeEncoder qrCodeEncoder = new QRCodeLib.QRCodeEncoder(15, 3);
            qrCodeEncoder.EncodeAndSave(qrCode, codeSaveFullPathAndName);
        }
        /// <summary>
        /// 删除会员注册信息
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <returns></returns>
        public string DelMemberRegister(long MemberRegisterID)
        {
            // Deletion runs only when IsMyTrainingClass confirms ownership. Success replies with
            // value 0; failure, including "无权操作该记录", replies with value 1 and the summary text.
            try
            {
                ReturnCode RC = new Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
                if (RC.Code >=0 )
                {
                    return "{value:" + 0 + ",text:\"" + Microsoft.JScript.GlobalObject.escape("删除成功").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    return "{value:" + 1 + ",text:\"" + Microsoft.JScript.GlobalObject.escape(RC.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException Exc)
            {
                return "{value:" + 1 + ",text:\"" + Microsoft.JScript.GlobalObject.escape(Exc.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
        #endregion
    }
}
