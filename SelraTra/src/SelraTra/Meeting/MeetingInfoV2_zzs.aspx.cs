/*
 * Drives a meeting sign-up page for the logged-in web user, and also serves as a small AJAX
 * endpoint chosen by the query-string value "method". A plain request with an ID renders the
 * sign-up form for a meeting resource. "edit" loads an existing registration into JSON strings and
 * HTML fragments for the page script. "registeredit", "del" and "DeleteInvoiceByID" write a short
 * JSON-like reply and end the response. Saving goes through TrainingClassRegisterEdit2: the posted
 * student table is parsed, SaveMember2 stores the people, CheckHotel checks rooms and totals the
 * fees, ZzsRegister writes the registration, and then SaveInvoice and SaveHotel run. The session
 * values HotelPrice and IsHotelFeeUnion are stored when the form is rendered and read back when it
 * is saved.
 */
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.JScript;
using SelraTra.Common;
using System.Data.SqlClient;
namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2_zzs : BasePage
    {
        #region 属性
        /// <summary>
        /// Client-side data blobs default to "[]", so the page script gets an empty array when a
        /// branch does not fill them. MJSON holds the user's member row. TJSON holds training-class
        /// rows. NJSON holds the students of a registration. BillJSON holds its invoices. TrainJson
        /// holds either the registration row (edit) or company info (new sign-up).
        /// </summary>
        protected string MJSON = "[]", TJSON = "[]", NJSON = "[]", BillJSON = "[]", TrainJson = "[]";
        /// <summary>
        /// Shared business-object instance used by GetHotleName, BindReg, CheckHotel and
        /// TrainingClassRegisterEdit2; other code paths create a fresh Meeting_MemberRegister per
        /// call.
        /// </summary>
        private Meeting_MemberRegister mBll = new Meeting_MemberRegister();
        /// <summary>
        /// Feature switches copied as strings from the first meeting row by BindReg or the edit
        /// branch. They keep "0" when no row was loaded, for example when the resource query
        /// returns nothing.
        /// </summary>
        protected string IsShowHotel = "0", HotelDateModify = "0", IsHotelFeeUnion = "0", IsShowMeals = "0", RegPeopleNum = "0", IsShowVisit = "0",
                        IsMeetSite = "0", IsInvoice = "0", IsWMeal = "0";
        /// <summary>
        /// Set only in the edit branch, to the cid query value; it stays 0 when a new sign-up form
        /// is rendered.
        /// </summary>
        protected long MRegister = 0;
        protected string IsStatus = "0";
        /// <summary>
        /// Query-string selector for the Page_Load branch; it is null when absent, which falls
        /// through to the form-rendering branch.
        /// </summary>
        protected string method = "";
        /// <summary>
        /// This and the following Bill* and InvoiceSendType fields are filled only in the edit
        /// branch, from the registration row, so a new sign-up form sees empty strings.
        /// </summary>
        protected string BillType = "";
        protected string BillMail = "";
        protected string BillTaxpayer = "";
        protected string BillAddress = "";
        protected string BillTele = "";
        protected string BillReciever = "";
        protected string InvoiceSendType = "";
        protected string BillCredit = "";
        protected string IsShowInvoice = "";
        /// <summary>
        /// Filled from the meeting row in both BindReg and the edit branch.
        /// </summary>
        protected string IsShowFileAttach = "";
        /// <summary>
        /// Filled only in edit, from the first training-class row of the registration.
        /// </summary>
        protected string fileAttach = "";
        /// <summary>
        /// Holds a complete &lt;select id="HotelName"&gt; element once a branch has appended the
        /// closing tag.
        /// </summary>
        protected string strHotelName = "";
        /// <summary>
        /// Holds a run of HoteDay checkbox inputs, one per day of the widened stay range.
        /// </summary>
        protected string strHotelDays = "";
        /// <summary>
        /// Word inserted into the membership-restriction messages in BindReg; it is replaced in
        /// Page_Load when RegType is 1.
        /// </summary>
        private string huiyuanmingcheng = "协办";
        /// <summary>
        /// Parameter reader used only by GetMemberTypeName.
        /// </summary>
        private COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        #endregion
        /// <summary>
        /// Runs an ownership gate first, then dispatches on "method" only when the request is not a
        /// postback. The AJAX branches write their reply and end the response.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // RegType switches the wording used in messages; it is also consulted in BindReg and
            // at save time.
            if (RegType == 1)
            {
                huiyuanmingcheng = "会员";
            }

            LeftMenu1.MemberServices = MemberServices;
            // ID identifies the meeting resource for a new sign-up. cid identifies an existing
            // registration for edit. The numeric conversion feeds the later id > 0 and regID > 0
            // checks.
            long id = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long memberID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long MRegisterID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            method = Request.QueryString["method"];
            // For registeredit the record being saved is the posted MID; otherwise it is cid. This
            // is the id whose ownership is tested next.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : MRegisterID;
            // edit always requires ownership. registeredit requires it only when MID is positive,
            // so a brand-new registration (MID 0) passes through. del and DeleteInvoiceByID make
            // their own ownership checks further on.
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !new Meeting_MemberRegister().IsMyTrainingClass(regID))
            {
                // Reply shape shared by every AJAX branch: {value:code,text:"..."}, with the text
                // run through JScript escape() and any backslash doubled so it survives inside the
                // quoted literal.
                Response.Write("{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("无权操作该记录").Replace(@"\", @"\\") + "\"}");
                // Response.End stops page processing; the explicit return keeps the code after the
                // call from running if control comes back.
                Response.End();
                return;
            }
            // Every handler sits inside this check, so the AJAX calls must arrive as first
            // requests rather than form postbacks.
            if (!Page.IsPostBack)
            {
                if (method == "DeleteInvoiceByID")
                {
                    long billID = PublicFuction.CNullToInt64(Request.Params["billID"]);
                    // The id is forced to a number by CNullToInt64 before being concatenated into
                    // the statement.
                    string sql = "delete register_invoice where id=" + billID;
                    //只删除当前会员自己报名的发票
                    ReturnCode r1 = new Meeting_MemberRegister().IsMyInvoice(billID) ? COSystemLib.DataSource.Execute(sql.ToString()) : new ReturnCode(-1, "无权操作该记录");
                    // The statement runs only if IsMyInvoice accepts the id; otherwise a -1
                    // ReturnCode is reported. Summary is written into the reply without quotes or
                    // escaping.
                    Response.Write("{value:" + r1.Code + ",Summary:" + r1.Summary + "}");
                    Response.End();
                }
                else if (method == "edit")
                {
                    // The edit branch fills the education, major and job-title dropdowns, then
                    // serializes the member, class, invoice and registration data for the page
                    // script.
                    BindSelect();
                    MRegister = MRegisterID;
                    DataTable dtMember = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dtMember);
                    // d holds the training-class rows of this registration. Its first row supplies
                    // HotelPrice, fileAttach, the fees, study dates and training dates further
                    // down.
                    DataTable d = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + MRegisterID);
                    TJSON = PublicFunction.Data3Json(d);
                    // Stored for the later save request: TrainingClassRegisterEdit2 reads it back
                    // with decimal.Parse, so an edit or sign-up render must precede the save in
                    // the same session. It is "0" when the registration has no class rows.
                    Session["HotelPrice"] = d.Rows.Count > 0 ? d.Rows[0]["HotelPrice"] : "0";
                    DataTable dt = new Meeting_MemberRegister().QueryInvoiceByRegID(MRegisterID, 0);
                    // These two invoice columns are dropped before serialization, so they never
                    // reach the client JSON.
                    dt.Columns.Remove("BillUrl");
                    dt.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(dt);
                    // This and the following d.Rows[0] reads assume the registration has at least
                    // one training-class row.
                    fileAttach = d.Rows[0]["fileAttach"].ToString();
                    LunchFee.Value = PublicFuction.CNullToDec(d.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFuction.CNullToDec(d.Rows[0]["HotelMealsPrice"]).ToString();
                    // dt is reused from here on for the registration/meeting row; its first row
                    // supplies the WarmTips text and all the feature and billing flags below.
                    dt = new Meeting_MemberRegister().GetMemberRigister(MRegisterID);
                    foreach (DataRow item in dt.Rows)
                    {
                        // Content and Title are URL-encoded in place before Data3Json, so their
                        // free text reaches the client in encoded form.
                        item["Content"] = Server.UrlEncode(item["Content"].ToString());
                        item["Title"] = Server.UrlEncode(item["Title"].ToString());
                    }
                    TrainJson = PublicFunction.Data3Json(dt);
                    //温馨提示
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(dt.Rows[0]["WarmTips"]).Replace("\n", "<br/>");

                    //酒店
                    DataTable mdt = new Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=0 and MemberRegisterID=" + MRegisterID);
                    {
                        // Copies the same flag set that BindReg reads, plus the stored billing
                        // fields and the registration Status.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            Session["IsHotelFeeUnion"] = dt.Rows[0]["IsHotelFeeUnion"];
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

                            // The stay inputs default to the class study dates, not to the widened
                            // range shown by the checkboxes.
                            InDate.Value = d.Rows[0]["StudyDate"].ToString();
                            OutDate.Value = d.Rows[0]["StudyDateEnd"].ToString();
                            string strHotleDays = "";
                            // mdt holds the registration-wide hotel rows of type 0, so a day is
                            // checked if any student of this registration booked it.
                            strHotleDays = GetHotleStr(d, mdt, strHotleDays);
                            strHotelDays = strHotleDays;
                            // Hotels present in mdt come back marked selected, whatever their
                            // ViewState.
                            string strHotle = GetHotleName(dt, mdt);
                            // GetHotleName returns the select without its closing tag, so it is
                            // appended here.
                            strHotelName = strHotle + "</select>";
                            string strTraningDate = "";
                            DateTime beginDate = PublicFuction.CStrToDate(d.Rows[0]["TrainingBeginDate"].ToString());
                            DateTime endDate = PublicFuction.CStrToDate(d.Rows[0]["TrainingEndDate"].ToString());
                            // Ticks / 24 / 60 / 60 / 10,000,000 is whole days, because one second
                            // is 10,000,000 ticks. Integer division drops partial days. With an
                            // end date two days after the begin date this gives 2, and the <= loop
                            // below lists 3 dates.
                            int trainingDay = (int)((endDate.Ticks - beginDate.Ticks) / 24 / 60 / 60 / 10000000);
                            for (int i = 0; i <= trainingDay; i++)
                            {
                                // Dates are joined with a full-width semicolon, which also follows
                                // the last date.
                                strTraningDate += beginDate.AddDays(i).ToString("yyyy-MM-dd") + "；";
                            }
                            divTrainDays.InnerHtml = strTraningDate;
                        }

                    }
                    //学员
                    DataTable dt1 = new DataTable();
                    ParameterList pList = new ParameterList();
                    // The registration id is passed as a typed Int parameter to the stored
                    // procedure that returns one row per student.
                    pList.addParameter("@MemberRegisterID", System.Data.SqlDbType.Int, 8, MRegisterID);
                    ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", pList, dt1);
                    // Two extra string columns carry per-student hotel markup into NJSON.
                    dt1.Columns.Add("HotleID");
                    dt1.Columns.Add("Hoteldays");
                    foreach (DataRow item in dt1.Rows)
                    {
                        // Unlike the registration-wide mdt above, this query narrows the hotel
                        // rows to one student through StuID, so each student gets their own
                        // checked days and selected hotel.
                        DataTable dtMM = new Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=0 and TrainingClassStudentID='" + item["StuID"] + "' and MemberRegisterID=" + MRegisterID);
                        string strHotleDays = "";
                        // The date range still comes from the registration's first class row d, so
                        // every student sees the same set of day checkboxes.
                        strHotleDays = GetHotleStr(d, dtMM, strHotleDays);
                        string strHotle = GetHotleName(dt, dtMM);
                        // Title fields are URL-encoded like Content and Title above.
                        item["ResourceTitle"] = Server.UrlEncode(item["ResourceTitle"].ToString());
                        item["TrainingClassName"] = Server.UrlEncode(item["TrainingClassName"].ToString());
                        // The hotel markup keeps its quotes, each turned into \" before
                        // serialization; the per-student select is left without a closing tag.
                        item["Hoteldays"] = strHotleDays.Replace("\"", @"\""");
                        item["HotleID"] = strHotle.Replace("\"", @"\""");
                    }
                    NJSON = PublicFunction.Data3Json(dt1);

                    // Ends the edit branch; the page then renders with the filled fields and JSON
                    // strings.
                    return;
                }
                else if (method == "registeredit") //更新会议报名信息
                {

                    // Every posted field is read through Request.Params, which also searches the
                    // query string, cookies and server variables. CNullToStr gives a string for a
                    // missing key.
                    string strBillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string strBillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string strBillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string strBillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);

                    string strTrainingClassID = PublicFuction.CNullToStr(Request.Params["INCID"]);
                    string strMemberRegisterID = PublicFuction.CNullToStr(Request.Params["MID"]);

                    string strBillList = PublicFuction.CNullToStr(Request.Params["BillList"]);
                    string strStudentID = PublicFuction.CNullToStr(Request.Params["StudentID"]);
                    string strIsHotel = PublicFuction.CNullToStr(Request.Params["IsHotel"]);
                    string strIsMeal = PublicFuction.CNullToStr(Request.Params["IsMeal"]);
                    string strIsVisit = PublicFuction.CNullToStr(Request.Params["IsVisit"]);
                    string strInDate = PublicFuction.CNullToStr(Request.Params["InDate"]);
                    string strOutDate = PublicFuction.CNullToStr(Request.Params["OutDate"]);
                    string QRCodeSaveDir = PublicFuction.CNullToStr(Request.Params["QRCodeSaveDir"]);
                    // These locals hide the LunchFee and HotelMealsFee controls of the same name
                    // for the rest of this block.
                    string LunchFee = PublicFuction.CNullToStr(Request.Params["LunchFee"]);
                    string HotelMealsFee = PublicFuction.CNullToStr(Request.Params["HotelMealsFee"]);
                    string BankValue = PublicFuction.CNullToStr(Request.Params["BankValue"]);
                    string InvoiceName = PublicFuction.CNullToStr(Request.Params["InvoiceName"]);
                    string InvoiceContent = PublicFuction.CNullToStr(Request.Params["InvoiceContent"]);
                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string Days = PublicFuction.CNullToStr(Request.Params["Days"]);
                    string HotelIDs = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    string strBillMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);
                    string strBillTele = PublicFuction.CNullToStr(Request.Params["BillTele"]);
                    string strBillReciever = PublicFuction.CNullToStr(Request.Params["BillReciever"]);
                    string strInvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string strContactName = PublicFuction.CNullToStr(Request.Params["ContactName"]);
                    string strContactPhone = PublicFuction.CNullToStr(Request.Params["ContactPhone"]);
                    string strfileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);
                    // Arguments are positional and must stay in the exact order of
                    // TrainingClassRegisterEdit2's parameter list. The billing strings in
                    // particular come in a different order from the one in which they were read
                    // above.
                    string rValue = TrainingClassRegisterEdit2(strTrainingClassID, strMemberRegisterID, strBillList, strStudentID, strIsHotel, strIsMeal, strIsVisit,
                                                    strInDate, strOutDate, QRCodeSaveDir, LunchFee, HotelMealsFee, BankValue, InvoiceName, InvoiceContent, DateList, Days,
                                    HotelIDs, strBillCredit, strBillType, strBillTaxpayer, strBillAddress, strBillMail, strBillTele, strBillReciever, strInvoiceSendType, strContactName, strContactPhone, strfileAttach);
                    // The method's JSON-like string is written verbatim as the whole response.
                    Response.Write(rValue);
                    Response.End();
                }
                else if (method == "del")//删除会议报名信息
                {

                    // DelMemberRegister makes its own ownership check before deleting.
                    string rValue = DelMemberRegister(PublicFuction.CNullToInt64(Request.Params["ID"]));
                    Response.Write(rValue);
                    Response.End();
                }
                else
                {
                    // The sign-up form is rendered only for a positive resource id; otherwise the
                    // page shows its default markup with the "[]" blobs.
                    if (id > 0)
                    {
                        BindSelect();
                        // BindReg may stop early with a message in lblMsg; the member and company
                        // data below are still serialized either way.
                        BindReg(id, memberID);
                        DataTable dt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        MJSON = PublicFunction.Data2Json(dt);
                        // On this path TrainJson carries company info looked up by the session
                        // user, not the registration row used in edit.
                        DataTable ctdt = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                        TrainJson = PublicFunction.Data3Json(ctdt);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the opening of a &lt;select id="HotelName"&gt; whose first option, value 0, means
        /// no hotel. It adds one option per active (StateID=1, type 0) hotel place of the classes
        /// listed in fdt's first TrainingClassID. A hotel found in mdt is emitted as selected
        /// whatever its ViewState; others appear only when ViewState is "1". For example, with A
        /// hidden but booked, B visible and C hidden and unbooked, the options are: no hotel, A
        /// (selected), B. The closing &lt;/select&gt; is left to the caller.
        /// </summary>
        private string GetHotleName(DataTable fdt, DataTable mdt)
        {
            string str = PublicFuction.CNullToStr(fdt.Rows[0]["TrainingClassID"]);
            // The TrainingClassID value is placed directly inside the IN list, so it must be a
            // comma-separated id list.
            DataTable dt = mBll.GetMeetDPlaces(" and TrainingClassID in (" + str + ") and StateID=1 and isnull(type,0)=0");
            string rStr = "<select id=\"HotelName\" onchange=\"HotelNameChange(1)\" ><option value=\"0\">不住宿酒店</option>";
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)//酒店
                {
                    // Only a positive HotelID is looked up in mdt; a zero or empty id skips the
                    // lookup and falls to the ViewState test.
                    if (PublicFuction.CNullToInt(dt.Rows[i]["HotelID"]) > 0 && mdt.Select("HotelID=" + dt.Rows[i]["HotelID"]).Length > 0)
                    {

                        rStr += "<option value=\"" + dt.Rows[i]["HotelID"] + "\"   selected  >" + dt.Rows[i]["HotelName"] + "</option>";
                    }
                    else if (dt.Rows[i]["ViewState"].ToString() == "1")
                    {
                        rStr += "<option value=\"" + dt.Rows[i]["HotelID"] + "\">" + dt.Rows[i]["HotelName"] + "</option>";
                    }
                }
            }
            return rStr;
        }

        /// <summary>
        /// Appends one HoteDay checkbox per day to rStr, so any prefix the caller passes is kept.
        /// The range runs from StudyDate minus the first value of parameter 10704015 to
        /// StudyDateEnd plus its second value. For example, with a one-day course and both values
        /// at 1, the range is 3 days and yields HoteDay_0 to HoteDay_2. A box is pre-checked when
        /// mdt has a row for that yyyyMMdd date.
        /// </summary>
        private static string GetHotleStr(DataTable cdt, DataTable mdt, string rStr)
        {
            //住宿时间要包含前后过渡时间 
            COSystemLib.Ado.SystemParamValue sPV = new COSystemLib.Ado.SystemParamValue();
            int isortBet = 0; int isortEnd = 0;
            // A missing or non-numeric parameter value leaves the offset at 0, so the range is not
            // widened on that side.
            int.TryParse(sPV.getParamValue("10704015", "1"), out isortBet); int.TryParse(sPV.getParamValue("10704015", "2"), out isortEnd);
            DateTime beginDate = PublicFuction.CStrToDate(cdt.Rows[0]["StudyDate"].ToString()).AddDays(-isortBet);
            DateTime endDate = PublicFuction.CStrToDate(cdt.Rows[0]["StudyDateEnd"].ToString()).AddDays(isortEnd);
            // Adding 1 makes the count inclusive of both end days; each day checkbox posts its
            // value as yyyyMMdd.
            int studyDay = (int)((endDate.Ticks - beginDate.Ticks) / 24 / 60 / 60 / 10000000) + 1;
            for (int i = 0; i < studyDay; i++)
            {
                string str1 = beginDate.AddDays(i).ToString("yyyy-MM-dd");
                string str2 = beginDate.AddDays(i).ToString("yyyyMMdd");
                // The date goes into the filter as an unquoted yyyyMMdd number compared against
                // the HotelDate column.
                if (mdt.Select("HotelDate=" + str2).Length > 0)
                {
                    rStr += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + str2 + "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + str1 + "</label> ";
                }
                else
                {
                    rStr += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + str2 + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + str1 + "</label> ";
                }
            }
            return rStr;
        }

        /// <summary>
        /// Executes the deletion for the given id and returns the escaped text "code#summary"
        /// instead of the {value,text} shape used by the other replies.
        /// </summary>
        public string DeleteInvoiceByID(long id)
        {
            string sql = "delete register_invoice where id=" + id;
            ReturnCode r1 = COSystemLib.DataSource.Execute(sql.ToString());
            return Microsoft.JScript.GlobalObject.escape(r1.Code + "#" + r1.Summary);
        }
        /// <summary>
        /// 绑定下拉框,值来自参数管理,证件类型,学历,职称
        /// </summary>
        private void BindSelect()
        {
            //绑定学历
            new COSystemLib.BindData("5", EducationHidden, 7, "6");
            // Drops the last item that BindData appended to the education list.
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);
            new COSystemLib.BindData("10400562", MajorHidden, 7, "");
            // Relabels the last major item as 其他 so that it serves as the free-text choice.
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
            JobTitleHidden.SelectedIndex = 4;
            new COSystemLib.BindData("107020", JobTitleHidden, 7, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
        }

        /// <summary>
        ///  绑定会议报名信息
        /// </summary>
        /// <param name="id">会议ID</param>
        private void BindReg(long id, long memberID)
        {
            // Loads the meeting resource row of kind 10600103 with this id; the id is a long, so
            // the concatenated filter is numeric.
            string sqlW = " And A.KindID='10600103' and A.ID=" + id;
            DataTable dt = new Resource().Query(sqlW);
            // When the resource is not found, only the message is shown; the flags keep their "0"
            // defaults and nothing is bound to the Repeater.
            if (dt == null || dt.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
            // Read back at save time, where a "0" drops the hotel fee from the total.
            Session["IsHotelFeeUnion"] = dt.Rows[0]["IsHotelFeeUnion"];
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
            // dt1 lists this resource's classes with Status 0, as seen by this member. It carries
            // the computed flags OverDate, OverReg, OverStudent and OverHotel tested below; a flag
            // value of 0 means that condition does not block sign-up.
            DataTable dt1 = new Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
            TJSON = PublicFunction.Data3Json(dt1);
            // Same session handoff as in edit: the price of the first listed class is used for the
            // whole save.
            Session["HotelPrice"] = dt1.Rows.Count > 0 ? dt1.Rows[0]["HotelPrice"] : "0";

            if (dt1.Rows.Count > 0)
            {
                // Same widening parameters as GetHotleStr, inlined here so the new-form checkboxes
                // can be rendered disabled and unchecked.
                COSystemLib.Ado.SystemParamValue sPV = new COSystemLib.Ado.SystemParamValue(); int isortBet = 0; int isortEnd = 0;
                int.TryParse(sPV.getParamValue("10704015", "1"), out isortBet); int.TryParse(sPV.getParamValue("10704015", "2"), out isortEnd);
                InDate.Value = dt1.Rows[0]["StudyDate"].ToString();
                OutDate.Value = dt1.Rows[0]["StudyDateEnd"].ToString();


                LunchFee.Value = PublicFuction.CNullToDec(dt1.Rows[0]["LunchPrice"]).ToString();
                HotelMealsFee.Value = PublicFuction.CNullToDec(dt1.Rows[0]["HotelMealsPrice"]).ToString();
                string strHotleDays = "";
                DateTime beginDate = PublicFuction.CStrToDate(dt1.Rows[0]["StudyDate"].ToString()).AddDays(-isortBet);
                DateTime endDate = PublicFuction.CStrToDate(dt1.Rows[0]["StudyDateEnd"].ToString()).AddDays(isortEnd);
                int studyDay = (int)((endDate.Ticks - beginDate.Ticks) / 24 / 60 / 60 / 10000000) + 1;
                for (int i = 0; i < studyDay; i++)
                {
                    string str1 = beginDate.AddDays(i).ToString("yyyy-MM-dd");
                    string str2 = beginDate.AddDays(i).ToString("yyyyMMdd");
                    // Unlike GetHotleStr, nothing is pre-checked and each box starts disabled.
                    strHotleDays += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + str2 + "\" type=\"checkbox\" disabled=\"disabled\" /><label for=\"HoteDay_" + i + "\">" + str1 + "</label> ";
                }
                strHotelDays = strHotleDays;
                #region 酒店店名列表
                string ID = PublicFuction.CNullToStr(dt1.Rows[0]["ID"]);
                // Only the first listed class's hotels are offered, even when dt1 holds several
                // classes.
                DataTable mdt = mBll.GetMeetDPlaces(" and TrainingClassID in (" + ID + ") and StateID=1 and isnull(type,0)=0");

                string rStr = "<select id=\"HotelName\"  onchange=\"HotelNameChange(1)\" ><option value=\"0\">不住宿酒店</option>";
                if (mdt != null && mdt.Rows.Count > 0)
                {
                    for (int i = 0; i < mdt.Rows.Count; i++)//酒店
                    {//ViewState 1显示0隐藏
                        // ViewState "1" makes a hotel visible on a new sign-up; there is no
                        // booked-hotel exception here, unlike GetHotleName.
                        if (mdt.Rows[i]["ViewState"].ToString() == "1")
                        {
                            rStr += "<option value=\"" + mdt.Rows[i]["HotelID"].ToString() + "\">" + mdt.Rows[i]["HotelName"].ToString() + "</option>";
                        }
                    }
                }
                // The select is closed here, so strHotelName is complete.
                strHotelName = rStr + "</select>";
                #endregion
                #region 培训时间列表
                string strTraningDate = "";
                DateTime beginTrainDate = PublicFuction.CStrToDate(dt1.Rows[0]["TrainingBeginDate"].ToString());
                DateTime endTrainDate = PublicFuction.CStrToDate(dt1.Rows[0]["TrainingEndDate"].ToString());
                // Same whole-day arithmetic as in edit; the list includes both the first and the
                // last training day.
                int trainingDay = (int)((endTrainDate.Ticks - beginTrainDate.Ticks) / 24 / 60 / 60 / 10000000);
                for (int i = 0; i <= trainingDay; i++)
                {
                    strTraningDate += beginTrainDate.AddDays(i).ToString("yyyy-MM-dd") + "；";
                }
                divTrainDays.InnerHtml = strTraningDate;
                #endregion
            }
            if (dt1.Rows.Count > 0)
            {
                // Each gate passes if at least one class row has the flag at 0. A failing gate
                // shows its message and returns before the Repeater is bound, so the form stays
                // hidden. The order is: expired, already registered, class full, hotel full, then
                // the membership rules.
                DataRow[] dr = dt1.Select("OverDate=0");
                if (dr == null || dr.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // RegType 3 skips the already-registered gate, matching the later class filter
                // that omits OverReg for that type.
                if (RegType != 3)
                {
                    dr = dt1.Select("OverReg=0");
                    if (dr == null || dr.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                dr = dt1.Select("OverStudent=0");
                if (dr == null || dr.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                dr = dt1.Select("OverHotel=0");
                if (dr == null || dr.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // A MemberType of 2 refuses a StatusType below 2; a MemberType of 1 refuses a
                // StatusType above 1.
                int itrainMemberT = PublicFuction.CNullToInt(dt1.Rows[0]["MemberType"]);   //培训会员类别
                // Wrapping the list in commas lets Contains match whole entries: for "3,5", a
                // StatusType of 3 matches ",3," while 35 does not match ",35,".
                string strTrainCmemberT = "," + PublicFuction.CNullToStr(dt1.Rows[0]["CMemberType"]) + ",";   //培训会员类别
                //判断StatusType是否满足培训会员类型
                if (StatusType < 2 && itrainMemberT == 2)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                else if (itrainMemberT == 2 && !strTrainCmemberT.Contains("," + StatusType + ","))//如果StatusType是普通会员则判断StatusType所属的公司是不是绑定这次会议的公司
                {
                    string isqltMemberType = "select * from register_companymember where memberid='" + Session["WEBUserID"].ToString() + "'";
                    DataTable isdtMemberType = new DataTable();
                    COSystemLib.DataSource.Query(isqltMemberType, isdtMemberType);
                    // The empty branch is the accepted case; only the else branch stops rendering.
                    if (isdtMemberType.Rows[0]["CompanyCategory"].ToString() == dt1.Rows[0]["CompanyCategory"].ToString() && ("," + dt1.Rows[0]["CCMemberType"].ToString() + ",").Contains("," + StatusType + ","))
                    {

                    }
                    else
                    {
                        lblMsg.Visible = true;
                        // The refusal names both the allowed member types and the allowed company
                        // category with its member types, using GetMemberTypeName for the type
                        // names.
                        lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + GetMemberTypeName(strTrainCmemberT) + "或者" + dt1.Rows[0]["CompanyCategory"].ToString() + "中的" + GetMemberTypeName("," + dt1.Rows[0]["CCMemberType"].ToString() + ",") + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                if (StatusType > 1 && itrainMemberT == 1)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议只允许非" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                #region 是否超住宿数  类型为0未取消酒店预订1取消住宿要求2取消部份
                dr = dt1.Select("OverHotel=0");
                if (dr == null || dr.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                #endregion
                // When IsRadioTrainingClass is "1", GetTrainingClass renders radio buttons instead
                // of checkboxes, unless the student-count mode applies.
                bool isRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1";  //是否单选

                // Adds a string column to the resource row and fills it with the class-table HTML
                // that the Repeater template shows.
                dt.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                // RegType 3 keeps classes this member already registered for, so those classes can
                // be registered again; other types see only classes with OverReg 0.
                if (RegType == 3)//管理员可以重复报名
                    dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt1.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), isRadio);
                else
                    dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt1.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);
                // The Repeater is bound to the single resource row, now carrying the TrainingClass
                // markup.
                Repeater1.DataSource = dt;
                Repeater1.DataBind();

            }
            else
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";

            }
        }
        /// <summary>
        /// Collects the names of active member-type parameters of type 105513 whose id appears in
        /// the comma-wrapped list str. Each name gets 单位 and a comma, and the last comma is
        /// trimmed. For example, ",2,3," with both ids defined gives "name2单位,name3单位"; no match
        /// gives an empty string.
        /// </summary>
        private string GetMemberTypeName(string str)//获取会员类型的名称
        {
            string rtstr = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow row in dt.Rows)
            {
                string paramid = PublicFuction.CNullToStr(row["ParamValueID"]);
                if (str.IndexOf("," + paramid + ",") >= 0)
                    rtstr += row["ParamValueName"] + "单位,";
            }
            return rtstr.TrimEnd(',');
        }
        /// <summary>
        /// Builds the class table HTML from the filtered rows. An empty set yields only the expired
        /// notice, which is why the caller's filtered Select can still be rendered.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            StringBuilder str = new StringBuilder();
            if (dr.Length < 1)
            {
                str.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return str.ToString();
            }
            str.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            str.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");
            str.Append("</tr>");

            bool b = false;
            // The mode is decided by the first row alone: if its StudentCount is positive, every
            // row is rendered as a CID radio with a capacity check. Otherwise isRadio chooses
            // radios or checkboxes.
            bool isStudent = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                str.Append("<tr>");
                if (isStudent)
                {
                    // A class is disabled once it has a positive capacity that the registered
                    // amount has reached. For example, StudentCount 30 and RegisterAmount 30
                    // disables it, while 30 and 29 leaves it open.
                    b = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"])
                            <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;
                    // Every input is named CID, carries the class id as its value and the resource
                    // id in RID, so the client can collect the chosen class ids.
                    str.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (b ? " disabled=disabled " : string.Empty) + " name=\"" + "CID" + "\" id=\"" + "C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    if (isRadio)
                    {
                        str.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"" + "CID" + "\" id=\"" + "C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    else
                    {
                        str.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"" + "CID" + "\" id=\"" + "C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                }
                // A non-blank Remark is added on a second line under the class name.
                str.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() +
                               (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                str.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"].ToString() + "-" + dr[i]["StudyDateEnd"].ToString() + "</td>");
                // An empty place becomes &nbsp; so the table cell keeps its shape.
                str.Append("<td style='text-align:left;'>" + ((dr[i]["StudyPlace"].ToString().Equals("")) ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // The discounted price is shown when either session flag equals "1". Both session
                // keys must be set, since ToString is called on each value that gets evaluated.
                if (System.Web.HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    str.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
                }
                else
                {
                    str.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }
                str.Append("</tr>");


            }
            str.Append("</table></div>");
            return str.ToString();

        }

        /// <summary>
        /// Returns links for the files with the given FileID as "附件：" followed by one paragraph
        /// link per row and a trailing &lt;br /&gt;. A non-positive id or no rows gives an empty
        /// string. Each link is an absolute http URL on the current host, built from the stored URL
        /// with its leading slashes removed.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string suburl = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, dt);

                foreach (DataRow item in dt.Rows)
                {
                    suburl += "<p><a href='http://" + Request.Url.Authority + "/" + item["URL"].ToString().TrimStart('/') + "' target='_blank'>" + item["FileName"] + "</a></p>";

                }
                if (suburl.Length > 0)
                    suburl = "附件：" + suburl + "<br />";
            }
            return suburl;
        }
        /// <summary>
        /// 报名保存
        /// </summary>
        public string TrainingClassRegisterEdit2(  //培训通知提交
                                              string INCID,
                                              string MID,
                                              string BillList,//发票列表 #分割每一行 ,分割列
                                              string StudentID,//人员表格
                                              string IsHotel,
                                              string IsMeal,//标志
                                              string IsVisit,
                                              string InDate, //住宿开始日期
                                              string OutDate, //住宿离开日期
                                              string QRCodeSaveDir,
                                              string LunchFee,//午餐费用
                                              string HotelMealsFee,//住宿费用
                                              string BankValue,//银行账户
                                              string InvoiceName,
                                              string InvoiceContent,
                                              string DateList, string Days, string hotelID
                                              , string BillCredit, string BillType, string BillTaxpayer, string BillAddress
                                              , string BillMail, string BillTele, string BillReciever, string InvoiceSendType
                                              , string ContactName, string ContactPhone, string fileAttach)
        {
            // Saves a registration for MID, where a value below 1 means a new one. It replies in
            // the {value,text} shape: 0 on success and a negative or stored-procedure code on
            // refusal. Steps run in order: validate INCID, save people, check for a duplicate,
            // check the other-class rule, check rooms and fees, call ZzsRegister, then write
            // invoices and hotel nights.
            try
            {
                int iMID = PublicFuction.CNullToInt(MID);
                string[] reValue;
                // INCID is stripped of outer commas and must then consist only of digits and
                // commas, because it is placed directly inside IN (...) lists in CheckHotel and in
                // the duplicate check. An empty string also matches the pattern.
                INCID = INCID.Trim(',');
                if (!System.Text.RegularExpressions.Regex.IsMatch(INCID, "^[0-9,]*$"))
                    return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("参数错误！").Replace(@"\", @"\\") + "\"}";
                Hashtable htStudent = new Hashtable();
                // The posted student table becomes keys numbered from 1, such as MemberName1,
                // Mobile1, ID1, Is_Hotel1, HotelName1, DateList1, IsMeal1 and IsVisit1. Every loop
                // over students stops at the first missing MemberName.
                htStudent = COSystemLib.Base.PublicFunction.Str2HashTable(StudentID);
                // After saving, StudentID becomes the comma list of saved member ids. SaveMember2
                // also writes those ids back into htStudent, which SaveHotel later relies on.
                if (htStudent.Count > 0)
                    StudentID = SaveMember2(htStudent);
                //保存报名信息
                Hashtable htRegister = new Hashtable();
                htRegister.Add("@BillAddress", BillAddress);  //发票地址
                htRegister.Add("@BillTele", BillTele);
                htRegister.Add("@BillReciever", BillReciever);
                htRegister.Add("@InvoiceSendType", InvoiceSendType);
                htRegister.Add("@TrainingClassID", INCID.Trim(','));
                htRegister.Add("@BillMail", BillMail);
                htRegister.Add("@MemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                htRegister.Add("@StudentID", StudentID);
                htRegister.Add("@PayMode", 1);
                htRegister.Add("@MemberRegisterID", MID);
                // Only a new registration gets a RegisterID. It is built from the '&'-separated
                // role code 10601501, which must have at least three parts, and the '&' characters
                // are removed from the result.
                if (iMID < 1)
                {
                    reValue = PublicFuction.GetRoleCode("10601501").Split('&');
                    htRegister.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", reValue[0], reValue[1], reValue[2]).Replace("&", ""));
                }
                htRegister.Add("@BuyBook", 2);   //是否购买培训教材 2为不   1为是
                htRegister.Add("@ReceiveBookWay", 1);//教材领取方式  1为本地领取
                htRegister.Add("@ReceiveReceiptWay", 1);//1为邮寄发票
                htRegister.Add("@IsHotel", IsHotel);
                htRegister.Add("@IsMeal", IsMeal);
                htRegister.Add("@IsVisit", IsVisit);
                htRegister.Add("@InDate", InDate);
                htRegister.Add("@OutDate", OutDate);
                htRegister.Add("@specialRequirements", "");
                htRegister.Add("@agencyId", "0");
                htRegister.Add("@billHead", "");
                htRegister.Add("@billNeed", "0");
                htRegister.Add("@billLinkMan", "");
                htRegister.Add("@billPhone", "");
                htRegister.Add("@fileAttach", fileAttach);
                htRegister.Add("@fileAttachName", fileAttach);

                htRegister.Add("@LunchFee", LunchFee);
                htRegister.Add("@HotelMealsFee", HotelMealsFee);
                htRegister.Add("@BankFile", BankValue);    //银行账号的写法 "&distinction1$zhang", "&distinction2$mima", "&distinction3$开户行"
                htRegister.Add("@InvoiceName", InvoiceName);
                htRegister.Add("@InvoiceContent", InvoiceContent);
                htRegister.Add("@InvoiceInfo", "");
                htRegister.Add("@ContactName", ContactName);
                htRegister.Add("@ContactPhone", ContactPhone);
                htRegister.Add("@DateList", DateList.TrimEnd('#'));
                htRegister.Add("@Days", PublicFuction.CNullToInt(Days));
                // The duplicate check runs before any capacity checks or writes, so a repeated
                // submission is refused without touching the data.
                int q1 = mBll.GetHasRegister(INCID, iMID.ToString(), Session["WEBUserID"].ToString());
                if (q1 > 0)//已报名，
                    return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("该会议已报名，不允许重复报名！").Replace(@"\", @"\\") + "\"}";
                // For RegType 1 and any INCID other than 20095, each student's name and mobile
                // pair is looked up among the students of training class 20096. The first match
                // stops the save with a message naming that person.
                if (INCID != "20095" && RegType == 1)
                {
                    int i1 = 1;
                    while (htStudent[("MemberName" + i1)] != null)
                    {
                        var StuName = "";
                        var Mobile = "";
                        if (htStudent[("MemberName" + i1)] != null)
                        { StuName = htStudent[("MemberName" + i1)].ToString(); }
                        if (htStudent[("Mobile" + i1)] != null)
                        { Mobile = htStudent[("Mobile" + i1)].ToString(); }
                        DataTable dtStudentClickedFlag = new DataTable();
                        string sqlStudentClickedFlag = @"
	              select m.* from Register_Meeting_TrainingClassStudent n
	              left join  Register_Meeting_MemberRegisterTrainingClass b on n.MemberRegistertrainingclassid=b.id
	             left join Register_Member m on n.MemberID=m.id
	              where b.TrainingClassID=20096 and m.Mobile=@Mobile  and m.MemberName =@MemberName";
                        ParameterList pStudent = new ParameterList();
                        pStudent.addParameter("@Mobile", Mobile);
                        pStudent.addParameter("@MemberName", StuName);
                        // This lookup is parameterized, so names and mobiles go in as values
                        // rather than as SQL text.
                        COSystemLib.DataSource.Query(sqlStudentClickedFlag, pStudent, dtStudentClickedFlag);
                        if (dtStudentClickedFlag.Rows.Count > 0)
                        {
                            return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("人员“" + StuName + "”已在微信端注册，不能重复报名，如需报名主论坛，请联系示例协会秘书处处理").Replace(@"\", @"\\") + "\"}";
                        }
                        i1++;
                    }
                }

                int i = 1;
                decimal HotelTotelFee = 0.00M;
                decimal MealTotelFee = 0.00M;
                // decimal.Parse throws on an empty or non-numeric fee. Only EvaluateException is
                // caught below, so such an exception leaves this method.
                decimal LunchFeeFloat = decimal.Parse(LunchFee);
                DataTable dtResult = new DataTable();

                // The price comes from the session value stored when the form was rendered; a
                // missing session value throws here.
                string strCheckHotel = CheckHotel(INCID, iMID, htStudent, LunchFeeFloat, decimal.Parse(Session["HotelPrice"].ToString()));

                // On success CheckHotel returns "hprice:X,mprice:Y". For "hprice:300,mprice:50",
                // splitting on ',' and then ':' yields 300 and 50. Any other return value is
                // already a finished error reply and is passed straight back.
                if (strCheckHotel.StartsWith("hprice"))
                {
                    HotelTotelFee = decimal.Parse(strCheckHotel.Split(',')[0].Split(':')[1]);
                    // When IsHotelFeeUnion is "0", the hotel fee is left out of the total, but
                    // room availability has still been checked.
                    if (Session["IsHotelFeeUnion"].ToString() == "0")
                        HotelTotelFee = 0;
                    MealTotelFee = decimal.Parse(strCheckHotel.Split(',')[1].Split(':')[1]);
                }
                else
                {
                    return strCheckHotel;

                }


                htRegister.Add("@HotelTotelFee", HotelTotelFee);//HotelMealsFee
                htRegister.Add("@MealTotelFee", MealTotelFee);//HotelMealsFee
                htRegister.Add("@HotelName", "");
                htRegister.Add("@HotelID", hotelID);
                DataTable qrdt = new DataTable();
                // qrdt receives the procedure's result row. For a new registration it carries
                // registerid and the QR fields; on failure it carries the capacity or conflict
                // details read below.
                ReturnCode rc = mBll.ZzsRegister(htRegister, out qrdt);
                if (rc.Code >= 0)//如果会议已报名分发票信息
                {
                    Hashtable htInvoice = COSystemLib.Base.PublicFunction.Str2HashTable(BillList);
                    // Invoices and hotel nights are written only after ZzsRegister, because
                    // SaveHotel's insert-select joins on the student rows the procedure creates.
                    if (iMID > 0)
                    {
                        SaveInvoice(htInvoice, iMID.ToString());
                        SaveHotel(iMID.ToString(), INCID, htStudent);
                    }
                    else//保存发票 和酒店住宿增加字段ID
                    {
                        // A new registration's id comes from the procedure's first result row, so
                        // that row must exist when the code is non-negative.
                        SaveInvoice(htInvoice, qrdt.Rows[0]["registerid"].ToString());
                        SaveHotel(qrdt.Rows[0]["registerid"].ToString(), INCID, htStudent);
                    }

                    // The service flag and the QR code are produced only for new registrations,
                    // not for edits.
                    if (iMID < 1)
                        SelraTra.Common.Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));

                    if (qrdt.Rows.Count > 0 && iMID < 1)//生成二维码
                    {
                        GenerateCode(qrdt, QRCodeSaveDir);
                    }
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("完成报名").Replace(@"\", @"\\") + "\"}";
                }
                else
                {
                    string strError = "存储过程执行异常";
                    // -9010 names the conflicting person through ErrMsg.
                    if (rc.Code == -9010)
                    {
                        strError = "操作失败。原因：" + qrdt.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }
                    // -1000 reports hotel capacity. The free places are HotelCount minus
                    // RegisterCount plus OldAmount, so this registration's previous headcount
                    // counts as free again. For example, 10 - 9 + 2 = 3 places against the
                    // requested Amount.
                    if (rc.Code == -1000)
                    {
                        int freeCount = PublicFuction.CNullToInt(qrdt.Rows[0]["HotelCount"]) -
                            PublicFuction.CNullToInt(qrdt.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(qrdt.Rows[0]["OldAmount"]);
                        if (freeCount > 0)
                        {
                            strError = "当前报名" + qrdt.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + freeCount + "个！请选择下一批！";
                        }
                        else strError = "住宿名额已满！请选择下一批！";
                    }
                    // -1001 applies the same arithmetic to the class capacity, using StudentCount
                    // instead of HotelCount.
                    if (rc.Code == -1001)
                    {
                        int freeCount = PublicFuction.CNullToInt(qrdt.Rows[0]["StudentCount"]) -
                            PublicFuction.CNullToInt(qrdt.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(qrdt.Rows[0]["OldAmount"]);
                        if (freeCount > 0)
                        {
                            strError = "当前报名" + qrdt.Rows[0]["Amount"].ToString() + "人，本批还可报名" + freeCount + "人！请选择下一批！";
                        }
                        else strError = "本批报名人数已满！请选择下一批！";
                    }
                    return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(strError).Replace(@"\", @"\\") + "\"}";
                }
            }
            catch (System.Data.EvaluateException ex)
            {
                // Only DataTable expression errors are turned into a reply with value 1; other
                // exceptions are not caught here.
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace(@"\", @"\\") + "\"}";
            }
        }
        /// <summary>
        /// For each numbered student, updates the meal, visit and hotel flags on their student row
        /// in this registration and deletes all their hotel-list rows. When Is_Hotel is not "0", it
        /// inserts one row per date in DateList. Because the delete runs first, switching a student
        /// to no hotel clears their nights, and an edit replaces the old nights rather than adding
        /// to them.
        /// </summary>
        private void SaveHotel(string regid, string TrainingClassID, Hashtable hMemberTable)
        {
            int i = 1;
            while (hMemberTable["MemberName" + i] != null)
            {
                string str = @"
                update a set IsMeal=@IsMeal,IsVisit=@IsVisit,IsHotel=@IsHotel
                from Register_Meeting_TrainingClassStudent a
                left join Register_Meeting_MemberRegisterTrainingClass b  on a.MemberRegisterTrainingClassID=b.id
                where b.MemberRegisterID=@MemberRegisterID and a.MemberID=@MemberID";
                COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
                // Is_Hotel (with underscore) supplies IsHotel, matching the key CheckHotel and
                // SaveMember2 read.
                pList.addParameter("@IsMeal", PublicFuction.CNullToStr(hMemberTable["IsMeal" + i]));
                pList.addParameter("@IsVisit", PublicFuction.CNullToStr(hMemberTable["IsVisit" + i]));
                pList.addParameter("@IsHotel", PublicFuction.CNullToStr(hMemberTable["Is_Hotel" + i]));
                pList.addParameter("@MemberRegisterID", regid);
                // ID must already be the saved member id that SaveMember2 wrote back; it selects
                // the student row through MemberID.
                pList.addParameter("@MemberID", PublicFuction.CNullToStr(hMemberTable["ID" + i]));
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(str, pList);
                // The room values are reset for each student. Is_Hotel 1 gives SingRoom 1 and
                // StandRoom 0, 2 gives StandRoom 0.5, and 3 gives StandRoom 1. Is_Hotel 0 never
                // reaches the insert.
                string sqlT = "", stds = "0", sd = "0";
                // DateList is split before the Is_Hotel test, so the key must exist for every
                // student. An empty DateList splits into one empty string, which yields one insert
                // when a hotel is chosen.
                string[] datearry = hMemberTable["DateList" + i].ToString().Split(',');

                str = @" 	delete a  from Register_Meeting_HotelList a  left join Register_Meeting_TrainingClassStudent  b on a.TrainingClassStudentID=b.id
				where b.MemberID=@MemberID and a.MemberRegisterID=@MemberRegisterID  ";
                pList = new COSystemLib.Base.ParameterList();
                pList.addParameter("@MemberID", PublicFuction.CNullToStr(hMemberTable["ID" + i]));
                pList.addParameter("@MemberRegisterID", regid);
                rc = COSystemLib.DataSource.Execute(str, pList);
                if (hMemberTable["Is_Hotel" + i].ToString() == "0")
                {
                    //ISNULL无住宿时，编辑时修改为无住宿，删除表Register_Meeting_HotelList中的相关记录，  
                    i++;
                    continue;
                }
                if (hMemberTable["Is_Hotel" + i].ToString() == "1")
                { sd = "1"; }//是否单住
                else if (hMemberTable["Is_Hotel" + i].ToString() == "2")
                { stds = "0.5"; }//是否合住
                else if (hMemberTable["Is_Hotel" + i].ToString() == "3")
                { stds = "1"; }//是否合住
                //同一人可以选择在此酒店在不同天住宿
                foreach (string strDate in datearry)
                {
                    // The insert selects from the student join, so it writes one row per matching
                    // student row of this member in this registration, with type '0'.
                    str = @"  insert into Register_Meeting_HotelList(TrainingClassID, MemberRegisterID, HotelDate, StandRoom, SingRoom, HotelID, type, TrainingClassStudentID)
                select @TrainingClassID,@MemberRegisterID,@HotelDate,@StandRoom,@SingRoom,@HotelID,'0',a.id
                from  Register_Meeting_TrainingClassStudent a
                left join Register_Meeting_MemberRegisterTrainingClass b  on a.MemberRegisterTrainingClassID=b.id
                where b.MemberRegisterID=@MemberRegisterID and a.MemberID=@MemberID";
                    pList = new COSystemLib.Base.ParameterList();
                    pList.addParameter("@TrainingClassID", TrainingClassID);
                    pList.addParameter("@MemberRegisterID", regid);
                    pList.addParameter("@HotelDate", strDate);
                    pList.addParameter("@StandRoom", stds);
                    pList.addParameter("@SingRoom", sd);
                    // HotelName holds the hotel id taken from the select option value, not a
                    // display name.
                    pList.addParameter("@HotelID", PublicFuction.CNullToStr(hMemberTable["HotelName" + i]));
                    pList.addParameter("@MemberID", PublicFuction.CNullToStr(hMemberTable["ID" + i]));
                    rc = COSystemLib.DataSource.Execute(str, pList);
                }
                i++;
            }
        }

        /// <summary>
        /// Tallies, per hotel and per date, the single rooms (Is_Hotel 1, 1 per person) and
        /// standard rooms (2 at 0.5 per person, 3 at 1 per person) the students request. It also
        /// adds dLunchFee for each student with IsMeal "1". Each tally is compared with the
        /// remaining rooms and the first shortage stops the check. Otherwise dHotelFee times each
        /// tally is added to the hotel total. For example, two students choosing Is_Hotel 2 at one
        /// hotel on one date need 1.0 standard room; with StandRoomSum 5 and StandRoom 4.5 only 0.5
        /// remains, so the check fails.
        /// </summary>
        private string CheckHotel(string INCID, int iMID, Hashtable hMemberTable, decimal dLunchFee, decimal dHotelFee)
        {
            decimal HotelTotelFee = 0.00m;
            decimal MealTotelFee = 0.00m;
            DataTable dtTemp = new DataTable();

            int i = 1;
            Dictionary<string, Dictionary<string, decimal>> HotelDictioinary = new Dictionary<string, Dictionary<string, decimal>>();
            Dictionary<string, Dictionary<string, decimal>> HotelDictioinary1 = new Dictionary<string, Dictionary<string, decimal>>();
            while (hMemberTable["MemberName" + i] != null)
            {
                // IsMeal must be present for every student, since ToString is called on it.
                if (hMemberTable["IsMeal" + i].ToString() == "1")
                {
                    MealTotelFee += dLunchFee;
                }

                var datearry = hMemberTable["DateList" + i].ToString().Split(',');
                // Is_Hotel 0, and any value outside 1 to 3, adds nothing to either tally.
                if (hMemberTable["Is_Hotel" + i].ToString() == "0")
                { }
                else if (hMemberTable["Is_Hotel" + i].ToString() == "1")
                {
                    if (!HotelDictioinary.ContainsKey(hMemberTable["HotelName" + i].ToString()))
                    {//酒店的一天双人间只可能是0或1  1表示人间间允许单住
                        HotelDictioinary.Add(hMemberTable["HotelName" + i].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (var hotelDate in datearry)
                    {
                        var hd = hotelDate;
                        if (!HotelDictioinary[hMemberTable["HotelName" + i].ToString()].ContainsKey(hd))
                        {
                            HotelDictioinary[hMemberTable["HotelName" + i].ToString()].Add(hd, 1);
                        }
                        else
                        {
                            // The dictionary is keyed first by hotel id, then by the date string
                            // taken from DateList.
                            HotelDictioinary[hMemberTable["HotelName" + i].ToString()][hd]++;
                        }
                    }

                }
                else if (hMemberTable["Is_Hotel" + i].ToString() == "2")
                {
                    if (!HotelDictioinary1.ContainsKey(hMemberTable["HotelName" + i].ToString()))
                    {//酒店的一天单人间可能是0.5间1间或和多间
                        HotelDictioinary1.Add(hMemberTable["HotelName" + i].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (var hotelDate in datearry)
                    {
                        var hd = hotelDate;
                        if (!HotelDictioinary1[hMemberTable["HotelName" + i].ToString()].ContainsKey(hd))
                        {
                            // Is_Hotel 2 adds half a standard room per person, so two students
                            // share one room.
                            HotelDictioinary1[hMemberTable["HotelName" + i].ToString()].Add(hd, 0.5m);
                        }
                        else
                        {
                            HotelDictioinary1[hMemberTable["HotelName" + i].ToString()][hd] += 0.5m;
                        }
                    }
                }
                else if (hMemberTable["Is_Hotel" + i].ToString() == "3")
                {
                    if (!HotelDictioinary1.ContainsKey(hMemberTable["HotelName" + i].ToString()))
                    {//酒店的一天单人间可能是0.5间1间或和多间
                        HotelDictioinary1.Add(hMemberTable["HotelName" + i].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (var hotelDate in datearry)
                    {
                        var hd = hotelDate;
                        if (!HotelDictioinary1[hMemberTable["HotelName" + i].ToString()].ContainsKey(hd))
                        {
                            // Is_Hotel 3 takes a whole standard room per person.
                            HotelDictioinary1[hMemberTable["HotelName" + i].ToString()].Add(hd, 1);
                        }
                        else
                        {
                            HotelDictioinary1[hMemberTable["HotelName" + i].ToString()][hd]++;
                        }
                    }
                }
                i++;
            }

            int kk = 0;
            string strMsg = "";
            string strSqlT = "";
            if (iMID > 0)
            {
                // When editing, this registration's own bookings are left out of the used counts,
                // so its existing nights do not count against it.
                strSqlT = " and b.MemberRegisterID not in ( " + iMID + ")";//报名的时候不用
            }
            // Only hotel rows tied to a student count as used.
            strSqlT += " and [TrainingClassStudentID] is not null";//没有落实会务

            foreach (KeyValuePair<string, Dictionary<string, decimal>> kv in HotelDictioinary)
            {
                // INCID has already passed the digit-and-comma check; the hotel key is turned into
                // an int before it is placed in the filter.
                DataTable h1 = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ") and isnull(a.type,0)=0 and a.HotelID=" + PublicFuction.CNullToInt(kv.Key), strSqlT);
                foreach (var kvid in kv.Value)
                {
                    // A date with no hotel row means no rooms were set up for it, which stops the
                    // check.
                    DataRow[] drArry = h1.Select("HotelDate='" + kvid.Key + "'");
                    if (drArry == null || drArry.Length == 0)
                    {
                        strMsg = "管理员还未录入酒店房间等信息！";
                        // The break leaves only the date loop; the test after that loop also stops
                        // the hotel loop.
                        break;
                    }
                    else
                    {
                        // Remaining single rooms are SingRoomSum minus SingRoom and must cover the
                        // tally for that date.
                        if (PublicFuction.CNullToDec(drArry[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drArry[0]["SingRoom"]) < kvid.Value)
                        {
                            strMsg = drArry[0]["HotelName"] + "的单人间不足，" + kvid.Key + "可选数量" + (PublicFuction.CNullToDec(drArry[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drArry[0]["SingRoom"])) + ",请重新选择！";
                            break;
                        }
                        else
                        {
                            // The fee is per room-night: a price of 300 and a tally of 0.5 add
                            // 150.
                            HotelTotelFee += (dHotelFee * kvid.Value);
                        }
                    }
                }
                if (strMsg != "")
                    break;
            }

            foreach (KeyValuePair<string, Dictionary<string, decimal>> kv in HotelDictioinary1)
            {
                DataTable h1 = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ") and isnull(a.type,0)=0 and a.HotelID=" + PublicFuction.CNullToInt(kv.Key), strSqlT);
                foreach (var kvid in kv.Value)
                {
                    DataRow[] drArry = h1.Select("HotelDate='" + kvid.Key + "'");
                    if (drArry == null || drArry.Length == 0)
                    {
                        strMsg = "管理员还未录入酒店房间等信息！";
                        break;
                    }
                    else
                    {
                        // Standard-room tallies are checked against StandRoomSum minus StandRoom
                        // in the same way as single rooms.
                        if (PublicFuction.CNullToDec(drArry[0]["StandRoomSum"]) - PublicFuction.CNullToDec(drArry[0]["StandRoom"]) < kvid.Value)
                        {
                            strMsg = drArry[0]["HotelName"] + "的双人间不足，" + kvid.Key + "可选数量" + (PublicFuction.CNullToDec(drArry[0]["StandRoomSum"]) - PublicFuction.CNullToDec(drArry[0]["StandRoom"])) + ",请重新选择！";
                            break;
                        }
                        else
                        {
                            HotelTotelFee += (dHotelFee * kvid.Value);
                        }
                    }
                }
                if (strMsg != "")
                    break;
            }

            if (strMsg != "")
            {
                // The message is escaped the same way as the other replies, and its value of -1
                // marks it as a refusal for the caller.
                return "{value:-1,text:\"人员" + (kk + 1) + Microsoft.JScript.GlobalObject.escape(strMsg).Replace("\\", "\\\\") + "\"}";
            }
            // The decimals are written with default formatting; the caller splits on ',' and ':'
            // to read them back.
            return "hprice:" + HotelTotelFee + ",mprice:" + MealTotelFee;
        }


        /// <summary>
        /// Invoice keys are numbered from 0, unlike the student keys that start at 1, and the loop
        /// stops at the first missing Invoice key. An empty or "undefined" Invoice id becomes 0, so
        /// the procedure receives ID 0; any other value must parse as an int. Every BillX key of an
        /// existing index must be present.
        /// </summary>
        private void SaveInvoice(Hashtable hMemberTable, string RegisterID)
        {
            int i = 0;
            while (hMemberTable["Invoice" + i] != null)
            {
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();

                int iiID = 0;
                if (hMemberTable["Invoice" + i].ToString() != "" && hMemberTable["Invoice" + i].ToString() != "undefined")
                {
                    iiID = int.Parse(hMemberTable["Invoice" + i].ToString());
                }
                param.addParameter("@ID", iiID.ToString());//发票ID
                param.addParameter("@BillCompanyName", hMemberTable["BillCompanyName" + i].ToString());//客户名称
                param.addParameter("@BillTaxpayer", hMemberTable["BillTaxpayer" + i].ToString());//纳税人识别号
                param.addParameter("@BillPeopleNum", "");//参会人数
                // An empty amount is sent as "0".
                param.addParameter("@BillMoney", string.IsNullOrEmpty(hMemberTable["BillMoney" + i].ToString()) ? "0" : hMemberTable["BillMoney" + i].ToString());//发票金额
                param.addParameter("@BillAddress", hMemberTable["BillAddress" + i].ToString());//发票地址
                param.addParameter("@BillPhone", hMemberTable["BillPhone" + i].ToString());//客户电话
                param.addParameter("@BillBank", hMemberTable["BillBank" + i].ToString());//开户行帐号
                param.addParameter("@BillCredit", hMemberTable["BillCredit" + i].ToString());//信用代码
                param.addParameter("@BillMail", hMemberTable["BillMail" + i].ToString());//发票邮箱
                param.addParameter("@BillType", hMemberTable["BillType" + i].ToString());//发票类型
                param.addParameter("@kind", "0");
                param.addParameter("@RegisterID", RegisterID);
                // Insert or update is left to the procedure, keyed by ID and tied to RegisterID
                // with kind 0.
                COSystemLib.DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", param);
                i++;
            }
        }

        /// <summary>
        /// Saves each numbered student as a member under the session user: MemberID comes from
        /// Session MemberID, FatherMemberID is the web user and MemberType is "2". Optional fields
        /// are copied only when the posted key exists, and RegisterID falls back to the mobile
        /// number. The method returns the comma list of ids that saved successfully and writes each
        /// id back into hMemberTable.
        /// </summary>
        private string SaveMember2(Hashtable hMemberTable)
        {
            int i = 1;
            StringBuilder pStr = new StringBuilder();
            while (hMemberTable["MemberName" + i] != null)
            {
                Hashtable htMember = new Hashtable();
                htMember.Add("MemberID", System.Web.HttpContext.Current.Session["MemberID"].ToString());
                htMember.Add("FatherMemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                htMember.Add("MemberType", "2");
                htMember.Add("ID", PublicFuction.CNullToInt(hMemberTable["ID" + i]));
                if (hMemberTable["RegisterID" + i] != null)
                    htMember.Add("RegisterID", hMemberTable["RegisterID" + i]);
                else
                    htMember.Add("RegisterID", hMemberTable["Mobile" + i]);
                if (hMemberTable["MemberName" + i] != null)
                    htMember.Add("MemberName", hMemberTable["MemberName" + i]);
                if (hMemberTable["CardID" + i] != null)
                    htMember.Add("CardID", hMemberTable["CardID" + i]);
                if (hMemberTable["Sex" + i] != null)
                    htMember.Add("Sex", hMemberTable["Sex" + i].ToString());
                if (hMemberTable["Education" + i] != null)
                    htMember.Add("Education", hMemberTable["Education" + i]);
                if (hMemberTable["BeginWorkDate" + i] != null)
                    htMember.Add("BeginWorkDate", hMemberTable["BeginWorkDate" + i]);//参加工作时间
                if (hMemberTable["JobTitle" + i] != null)
                    htMember.Add("JobTitle", hMemberTable["JobTitle" + i]);
                if (hMemberTable["OtherJobTitle" + i] != null)
                    htMember.Add("OtherJobTitle", hMemberTable["OtherJobTitle" + i]);
                if (hMemberTable["Certificate" + i] != null)
                    htMember.Add("Certificate", PublicFuction.CNullToInt(hMemberTable["Certificate" + i]));
                if (hMemberTable["JobTitleYears" + i] != null)
                    htMember.Add("JobTitleYears", hMemberTable["JobTitleYears" + i]);
                if (hMemberTable["Major" + i] != null)
                    htMember.Add("Major", hMemberTable["Major" + i]);
                if (hMemberTable["OtherMajor" + i] != null)
                    htMember.Add("OtherMajor", hMemberTable["OtherMajor" + i]);
                if (hMemberTable["WorkCompany" + i] != null)
                    htMember.Add("WorkCompany", hMemberTable["WorkCompany" + i]);
                if (hMemberTable["Address" + i] != null)
                    htMember.Add("Address", hMemberTable["Address" + i]);
                if (hMemberTable["PostCode" + i] != null)
                    htMember.Add("PostCode", hMemberTable["PostCode" + i]);
                if (hMemberTable["Email" + i] != null)
                    htMember.Add("Email", hMemberTable["Email" + i]);
                if (hMemberTable["Fax" + i] != null)
                    htMember.Add("Fax", hMemberTable["Fax" + i]);
                if (hMemberTable["Mobile" + i] != null)
                    htMember.Add("Mobile", hMemberTable["Mobile" + i]);
                if (hMemberTable["Phone" + i] != null)
                    htMember.Add("Phone", hMemberTable["Phone" + i]);
                if (hMemberTable["Is_Hotel" + i] != null)
                    htMember.Add("IsHotel", hMemberTable["Is_Hotel" + i]);
                if (hMemberTable["IsWMeal" + i] != null)
                    htMember.Add("IsWMeal", hMemberTable["IsWMeal" + i]);
                // This key uses a hyphen (MeetSite-1), unlike the other numbered keys.
                if (hMemberTable["MeetSite-" + i] != null)
                    htMember.Add("MeetSite", hMemberTable["MeetSite-" + i]);

                // The session user's record supplies the company fields for every student; it is
                // queried again on each pass of the loop.
                DataTable dt1 = new Member().Query(" And A.ID=" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                if ((dt1 != null) && (dt1.Rows.Count >= 1))
                {
                    htMember.Add("EntName", dt1.Rows[0]["MemberName"].ToString());
                    htMember.Add("QualificationLevel", dt1.Rows[0]["QualificationLevel"].ToString());

                    htMember.Add("EntPostCode", dt1.Rows[0]["PostCode"].ToString());
                    htMember.Add("EntAddress", dt1.Rows[0]["Address"].ToString());
                    htMember.Add("EntPhone", dt1.Rows[0]["Phone"].ToString());
                    htMember.Add("EntFax", dt1.Rows[0]["Fax"].ToString());
                    htMember.Add("EntEmail", dt1.Rows[0]["Email"].ToString());

                    htMember.Add("ShengFen", dt1.Rows[0]["ShengFen"].ToString());
                }
                ReturnCode rc = new ReturnCode();

                // The id is read back from htMember after AddOrEdit, collected, and copied into
                // hMemberTable so SaveHotel can find the student row. A failed save is left out of
                // the list.
                rc = new Member().AddOrEdit(htMember, PublicFuction.CNullToInt(hMemberTable["ID" + i]));
                if (rc.Code >= 0)
                {
                    pStr.Append(PublicFuction.CNullToInt(htMember["ID"]) + ",");
                    hMemberTable["ID" + i] = htMember["ID"];
                }
                i++;
            }
            // Removes the trailing comma. If no student saved, the builder is empty and Remove
            // throws.
            pStr.Remove(pStr.Length - 1, 1);
            return pStr.ToString();
        }

        /// <summary>
        ///  生成二维码
        /// </summary>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {
            //二维码只存放在网站目录之内
            if (!SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                // Writes nothing unless the target directory lies under the application's physical
                // path.
                return;
            }
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            // The file name is appended directly, so QRCodeSaveDir must end with a path separator.
            string url = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // The payload is four '#'-separated fields: register id, member name, content and
            // register date. Any '#' inside a value is changed to '$' so the fields still split,
            // and the whole string is escape()d before encoding.
            string webcontent = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#";
            webcontent += dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#";
            webcontent += dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#";
            webcontent += dt.Rows[0]["RegisterDate"].ToString();
            string req = Microsoft.JScript.GlobalObject.escape(webcontent);
            QRCodeLib.QRCodeEncoder qrcodeHelper = new QRCodeLib.QRCodeEncoder(15, 3);
            qrcodeHelper.EncodeAndSave(req, url);
        }
        /// <summary>
        /// 取消会议报名信息
        /// </summary>
        public string DelMemberRegister(long MemberRegisterID)  //取消会议报名信息
        {
            // Deletes only when IsMyTrainingClass accepts the id. It replies with value 0 on
            // success and value 1 with the ReturnCode summary otherwise, including the
            // no-permission case.
            try
            {
                ReturnCode rc = new Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
                if (rc.Code >= 0)
                {
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("删除成功").Replace(@"\", @"\\") + "\"}";
                }
                else
                    return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace(@"\", @"\\") + "\"}";
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace(@"\", @"\\") + "\"}";
            }
        }
    }
}
