/*
 * Serves a meeting-registration page that either renders a form or answers a script request,
 * depending on the "method" query value. For a meeting topic ID it renders a new-registration
 * form, and for an existing registration it renders a pre-filled edit form. The form paths fill
 * the protected string fields and the HTML of server controls that the markup reads. For
 * "registeredit", "del" and "DeleteInvoiceByID" it writes a JSON-like string and ends the
 * response. Saving runs in this order: SaveMember2 stores attendees, hotel capacity is checked,
 * the registration procedure runs, then SaveInvoice and GenerateCode. BindReg tests eligibility in
 * a fixed order and stops at the first failure by showing lblMsg.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using Microsoft.JScript;
using System.IO;
using System.Web;
using System.Text;
using System.Collections;

namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2_wh : SelraTra.Common.BasePage
    {

        #region 全局变量
        /// <summary>
        /// Shared Meeting_MemberRegister instance used by the edit branch, BindReg and
        /// TrainingClassRegisterEdit2 for meeting places, hotel lists, the duplicate check and the
        /// registration call. Other members create a fresh Meeting_MemberRegister for each call
        /// instead of reusing this one.
        /// </summary>
        private RegisterManagerLib.Meeting_MemberRegister mBll = new RegisterManagerLib.Meeting_MemberRegister();

        /// <summary>
        /// JSON payloads read by the page markup. They default to "[]" so the script side still
        /// receives an empty array on paths that never fill them, such as the default branch when
        /// ID is 0.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        protected string TrainJson = "[]";
        /// <summary>
        /// Switches copied as raw strings from the meeting's data row, either by the edit branch or
        /// by BindReg. They keep "0" when neither runs, for example when the topic lookup in
        /// BindReg returns no row.
        /// </summary>
        protected string IsShowHotel = "0";  //住宿
        protected string HotelDateModify = "0"; //住宿时间可否修改
        protected string IsHotelFeeUnion = "0"; //住宿费用是否统一设置
        protected string IsShowMeals = "0";  //用餐选项
        protected string RegPeopleNum = "0"; //报名会议人数上限
        protected string IsShowVisit = "0";  //参观选项
        protected string IsMeetSite = "0";   //同意承诺书
        protected string IsInvoice = "0";  //开票要求
        protected string IsWMeal = "0"; //冷链物流课程
        /// <summary>
        /// Set only in the edit branch, to the cid query value of the registration being edited.
        /// Other paths leave it at 0.
        /// </summary>
        protected long MRegister = 0;  //会议报名ID
        protected string IsStatus = "0";//报名人身份，1是非会员（成员单位派出人员），2是普通报名
        /// <summary>
        /// Raw "method" query value. When the key is absent it stays null, every comparison in
        /// Page_Load fails, and control falls through to the default form branch.
        /// </summary>
        protected string method = "";
        /// <summary>
        /// Invoice fields filled only by the edit branch from the registration row. The
        /// registeredit branch declares locals with the same names, so posted values go to
        /// TrainingClassRegisterEdit2 and never into these fields.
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
        /// Unlike the other switches these start as empty strings, not "0", so the markup receives
        /// "" when neither the edit branch nor BindReg assigns them.
        /// </summary>
        protected string IsShowInvoice = "";
        protected string IsShowFileAttach = "";
        /// <summary>
        /// Filled only in the edit branch from the first training-class row of the registration.
        /// </summary>
        protected string fileAttach = "";
        /// <summary>
        /// Default label inserted into the member-type refusal messages in BindReg. Page_Load
        /// overwrites it when RegType is 1, before any branch runs.
        /// </summary>
        string huiyuanmingcheng = "协办";
        #endregion
        /// <summary>
        /// Used only by GetMemberTypeName to read the list of member-type parameter values.
        /// </summary>
        COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// Deletes one register_invoice row by numeric id and reports the outcome as Code and
        /// Summary joined by '#', passed through JScript escape. For example, code 0 with summary
        /// "ok" becomes the escaped form of "0#ok".
        /// </summary>
        public string DeleteInvoiceByID(long id)
        {
            string strSql = "delete register_invoice where id=" + id;
            ReturnCode resultCode = DataSource.Execute(strSql.ToString(), null);
            return GlobalObject.escape(resultCode.Code + "#" + resultCode.Summary);
        }
        #region 页面加载
        /// <summary>
        /// Runs on every request. It sets the label text and the menu, reads the IDs, applies the
        /// ownership gate, and only then dispatches on "method" inside the first-load block. The
        /// response-writing branches end the response, so the page is never rendered for them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (RegType == 1)
            {
                huiyuanmingcheng = "会员";
            }
            LeftMenu1.MemberServices = MemberServices;
            // ID is the meeting topic for the new-registration form. cid is the existing
            // registration used by the edit branch. Both are converted with CNullToInt64 before
            // use.
            long ID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long WebUserID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long CID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            method = Request.QueryString["method"];
            // For registeredit the ID to check is the posted MID, which is 0 for a new
            // registration. For every other method cid is used. A new save therefore skips the
            // ownership test, while an edit of an existing registration goes through it.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : CID;
            // Ownership gate. It runs before the IsPostBack test, so it also applies on postbacks.
            // A failing edit or registeredit gets a value -1 reply and the response stops here.
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !new RegisterManagerLib.Meeting_MemberRegister().IsMyTrainingClass(regID))
            {
                // Reply shape shared with TrainingClassRegisterEdit2: value is a number, and text
                // is JScript-escaped with backslashes doubled so it can sit inside a quoted script
                // string.
                Response.Write("{value:-1,text:\"" + GlobalObject.escape("无权操作该记录").Replace("\\", "\\\\") + "\"}");
                Response.End();
                return;
            }
            // Every branch below runs only on the first request to the page. A postback does
            // nothing after the gate above.
            if (!Page.IsPostBack)
            {
                // Invoice delete requested by script. The billID is bound as a parameter, and
                // IsMyInvoice must pass first; otherwise a -1 ReturnCode is built without touching
                // the database.
                if (method == "DeleteInvoiceByID")
                {
                    string id = PublicFuction.CNullToStr(Request.Params["billID"]);
                    string sql = "delete register_invoice where id=@id";
                    ParameterList parameterList = new ParameterList();
                    parameterList.addParameter("@id", id);
                    //只删除当前会员自己报名的发票
                    ReturnCode resultCode = new RegisterManagerLib.Meeting_MemberRegister().IsMyInvoice(PublicFuction.CNullToInt64(id)) ? DataSource.Execute(sql.ToString(), parameterList) : new ReturnCode(-1, "无权操作该记录");
                    // This reply uses a Summary key and writes the summary text as is, unlike the
                    // escaped and quoted text key used by the other replies.
                    Response.Write("{value:" + resultCode.Code + ",Summary:" + resultCode.Summary + "}");
                    Response.End();
                }
                else if (method == "edit")
                {
                    BindSelect();
                    MRegister = CID;
                    // Needs a logged-in session. Calling ToString on a missing WEBUserID entry
                    // throws before any data is read.
                    DataTable dtMember = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dtMember);

                    DataTable dtTraining = new RegisterManagerLib.Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + CID);
                    TJSON = PublicFunction.Data3Json(dtTraining);
                    //发票信息
                    DataTable dtBill = new RegisterManagerLib.Meeting_MemberRegister().QueryInvoiceByRegID(CID, 0);
                    // These two columns are dropped so they are not serialized into BillJSON.
                    // Columns.Remove throws if the query ever returns a table without them.
                    dtBill.Columns.Remove("BillUrl");
                    dtBill.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(dtBill);

                    // Assumes the registration has at least one training-class row. An empty table
                    // throws IndexOutOfRangeException here.
                    fileAttach = dtTraining.Rows[0]["fileAttach"].ToString();
                    LunchFee.Value = PublicFuction.CNullToDec(dtTraining.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFuction.CNullToDec(dtTraining.Rows[0]["HotelMealsPrice"]).ToString();
                    //餐饮住宿参观内容
                    DataTable dtMemberRegister = new RegisterManagerLib.Meeting_MemberRegister().GetMemberRigister(CID);
                    TrainJson = PublicFunction.Data3Json(dtMemberRegister);
                    // Stored newlines become <br/> so the tips keep their line breaks inside the
                    // HTML div.
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["WarmTips"]).Replace("\n", "<br/>");
                    //住宿日期
                    DataTable dtHotelList = new RegisterManagerLib.Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=0 and MemberRegisterID=" + CID);
                    //登记的住宿内容
                    if (dtMemberRegister != null && dtMemberRegister.Rows.Count > 0)
                    {
                        IsShowFileAttach = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsShowFileAttach"]);
                        BillType = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillType"]);
                        BillTaxpayer = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillTaxpayer"]);
                        BillAddress = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillAddress"]);
                        BillCredit = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillCredit"]);
                        BillTele = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillTele"]);
                        BillReciever = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["BillReciever"]);
                        InvoiceSendType = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["InvoiceSendType"]);

                        //是否统一设置住宿费用
                        IsShowHotel = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsHotelFeeUnion"]);
                        IsShowMeals = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsShowMeals"]);
                        RegPeopleNum = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["RegPeopleNum"]);
                        IsShowInvoice = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsShowInvoice"]);
                        IsShowVisit = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsShowVisit"]);
                        IsMeetSite = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsMeetSite"]);
                        IsInvoice = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsInvoice"]);
                        IsWMeal = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["IsWMeal"]);
                        IsStatus = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["Status"]);
                        InDate.Value = dtTraining.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = dtTraining.Rows[0]["StudyDateEnd"].ToString();
                        string strHotelDays = "";
                        COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
                        int cRegisterHDays = 0, cRegisterEDD = 0;
                        // Two values of the same parameter widen the bookable window: the first
                        // moves the start back that many days, the second moves the end forward.
                        // TryParse leaves 0 when a value is missing or not numeric.
                        int.TryParse(systemParamValue.getParamValue("10704015", "1"), out cRegisterHDays);
                        int.TryParse(systemParamValue.getParamValue("10704015", "2"), out cRegisterEDD);
                        DateTime iDate = PublicFuction.CStrToDate(dtTraining.Rows[0]["StudyDate"].ToString()).AddDays(-cRegisterHDays);
                        DateTime oDate = PublicFuction.CStrToDate(dtTraining.Rows[0]["StudyDateEnd"].ToString()).AddDays(cRegisterEDD);
                        // Counts every calendar day in the widened window. For example, a study
                        // spanning three days with both values at 1 gives a window from one day
                        // before to one day after, and 4 whole days between the ends plus 1 gives
                        // 5 days.
                        int allDays = new TimeSpan(oDate.Ticks - iDate.Ticks).Days + 1;
                        // Date rows of this training class with OrderID 1. They say which meals
                        // are offered on each HotelDate and drive the meal checkboxes.
                        string strSql = @" select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + dtTraining.Rows[0]["TrainingClassID"] + @" and OrderID =1  ";
                        DataTable dtMeetDataPlaces = new DataTable();
                        DataSource.Query(strSql, null, dtMeetDataPlaces);
                        // One pass per window day. The index j is embedded in element ids such as
                        // HoteDay_j and HasLunch_j, and passed to the client CheckDate function,
                        // so client script can address each day's controls.
                        for (int j = 0; j < allDays; j++)
                        {
                            string sDateDay = iDate.AddDays(j).ToString("yyyy-MM-dd");
                            // The compact yyyyMMdd form is both the checkbox value and the Select
                            // filter, where it is compared unquoted against HotelDate.
                            string sDateDay2 = iDate.AddDays(j).ToString("yyyyMMdd");
                            bool HasBreakfast = false, HasLunch = false, HasDinner = false;
                            // Day already booked in this registration. Its checkbox is checked,
                            // and its meal boxes are enabled and checked according to the saved
                            // row.
                            if (dtHotelList.Select("HotelDate=" + sDateDay2).Length > 0)
                            {
                                if (dtMeetDataPlaces.Select("HotelDate=" + sDateDay2).Length > 0)
                                {
                                    HasBreakfast = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasBreakfast"].ToString() == "1";
                                    HasLunch = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasLunch"].ToString() == "1";
                                    HasDinner = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasDinner"].ToString() == "1";
                                }

                                // The day is left unchecked only when RegType is 5 and both
                                // StandRoom and SingRoom of the saved row read exactly "0.00", so
                                // this test depends on the values formatting with two decimals.
                                strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HoteDay_" + j + "\">" + sDateDay + "</label><input onclick=\"CheckDate(" + j + ")\" id=\"HoteDay_" + j + "\" name=\"HoteDay\" value=\"" + sDateDay2 + "\" type=\"checkbox\" " + (RegType == 5 && (dtHotelList.Select("HotelDate=" + sDateDay2)[0]["StandRoom"].ToString() == "0.00") && dtHotelList.Select("HotelDate=" + sDateDay2)[0]["SingRoom"].ToString() == "0.00" ? "" : "checked") + " /> ";
                                if (RegType == 5 && IsShowMeals == "1")
                                {
                                    // The meal window is narrower than the hotel window. j + 2 >
                                    // cRegisterHDays means j >= cRegisterHDays - 1, i.e. from the
                                    // day before study start. j < allDays - cRegisterEDD stops at
                                    // study end. With 5 days and both values 1, meals show for j =
                                    // 0..3.
                                    if (j + 2 > cRegisterHDays && j < allDays - cRegisterEDD)
                                    {
                                        if (HasBreakfast)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasBreakfast_" + j + "\">参加早餐</label><input id=\"HasBreakfast_" + j + "\" name=\"HasBreakfast\" value=\"" + sDateDay2 + "\" type=\"checkbox\"  " + (dtHotelList.Select("HotelDate=" + sDateDay2)[0]["HasBreakfast"].ToString() == "1" ? "checked" : "") + " /> ";
                                        }
                                        if (HasLunch)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasLunch_" + j + "\">参加午餐</label><input id=\"HasLunch_" + j + "\" name=\"HasLunch\" value=\"" + sDateDay2 + "\" type=\"checkbox\" " + (dtHotelList.Select("HotelDate=" + sDateDay2)[0]["HasLunch"].ToString() == "1" ? "checked" : "") + " /> ";
                                        }
                                        if (HasDinner)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasDinner_" + j + "\">参加晚餐</label><input id=\"HasDinner_" + j + "\" name=\"HasDinner\" value=\"" + sDateDay2 + "\" type=\"checkbox\"  " + (dtHotelList.Select("HotelDate=" + sDateDay2)[0]["HasDinner"].ToString() == "1" ? "checked" : "") + "/> ";
                                        }
                                    }
                                    // A line break follows each day only while meal boxes are
                                    // being shown. Otherwise the day checkboxes run on one line.
                                    strHotelDays += "<br/> ";
                                }
                            }
                            else
                            {
                                if (dtMeetDataPlaces.Select("HotelDate=" + sDateDay2).Length > 0)
                                {
                                    HasBreakfast = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasBreakfast"].ToString() == "1";
                                    HasLunch = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasLunch"].ToString() == "1";
                                    HasDinner = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasDinner"].ToString() == "1";
                                }
                                strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HoteDay_" + j + "\">" + sDateDay + "</label><input onclick=\"CheckDate(" + j + ")\" id=\"HoteDay_" + j + "\" name=\"HoteDay\" value=\"" + sDateDay2 + "\" type=\"checkbox\"  /> ";
                                if (RegType == 5 && IsShowMeals == "1")
                                {
                                    if (j + 2 > cRegisterHDays && j < allDays - cRegisterEDD)
                                    {
                                        if (HasBreakfast)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasBreakfast_" + j + "\">参加早餐</label><input id=\"HasBreakfast_" + j + "\" name=\"HasBreakfast\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }
                                        if (HasLunch)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasLunch_" + j + "\">参加午餐</label><input id=\"HasLunch_" + j + "\" name=\"HasLunch\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }
                                        if (HasDinner)
                                        {
                                            strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasDinner_" + j + "\">参加晚餐</label><input id=\"HasDinner_" + j + "\" name=\"HasDinner\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                                        }
                                    }
                                    strHotelDays += "<br/> ";
                                }
                            }
                            // An extra break string is appended once, after the day with index 2.
                            if (j == 2)
                            {
                                strHotelDays += "<br\\>";
                            }

                        }
                        divHotelDays.InnerHtml = strHotelDays;
                        string TrainingClassID = PublicFuction.CNullToStr(dtMemberRegister.Rows[0]["TrainingClassID"]);
                        // Active places (StateID 1, type 0) of this training class. The class ID
                        // string goes straight into the IN list.
                        DataTable dtPlaces = mBll.GetMeetDPlaces(" and TrainingClassID in (" + TrainingClassID + ") and StateID=1 and isnull(type,0)=0");
                        // Option value "0" stands for no hotel. HotelNameChange is a client
                        // handler that runs when the choice changes.
                        string strHotelNames = "<select id=\"HotelName\" onchange='HotelNameChange()' ><option value=\"0\">不住宿酒店</option>";
                        if (dtPlaces != null && dtPlaces.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtPlaces.Rows.Count; j++)
                            {

                                // A place already booked in this registration is listed and
                                // selected even when its ViewState is not "1". Other places are
                                // listed only when ViewState is "1".
                                if (PublicFuction.CNullToInt(dtPlaces.Rows[j]["HotelID"]) > 0 && dtHotelList.Select("HotelID=" + dtPlaces.Rows[j]["HotelID"]).Length > 0)
                                {
                                    strHotelNames = strHotelNames + "<option value=\"" + dtPlaces.Rows[j]["HotelID"] + "\"   selected  >" + dtPlaces.Rows[j]["HotelName"] + "</option>";
                                }
                                else if (dtPlaces.Rows[j]["ViewState"].ToString() == "1")
                                {
                                    strHotelNames = strHotelNames + "<option value=\"" + dtPlaces.Rows[j]["HotelID"] + "\">" + dtPlaces.Rows[j]["HotelName"] + "</option>";
                                }
                            }
                        }
                        divHotelName.InnerHtml = strHotelNames + "</select>";
                        string strTrainDays = "";
                        DateTime TD1 = PublicFuction.CStrToDate(dtTraining.Rows[0]["TrainingBeginDate"].ToString());
                        DateTime TD2 = PublicFuction.CStrToDate(dtTraining.Rows[0]["TrainingEndDate"].ToString());
                        // Whole days between the training begin and end dates. The loop includes
                        // both ends, so a span of two days lists three dates, each followed by a
                        // full-width semicolon.
                        int TCount = new TimeSpan(TD2.Ticks - TD1.Ticks).Days;
                        for (int i = 0; i <= TCount; i++)
                        {
                            strTrainDays = strTrainDays + TD1.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }
                        divTrainDays.InnerHtml = strTrainDays;
                    }

                    // Attendees of the registration are loaded through a stored procedure. Its
                    // ReturnCode is not inspected, and whatever rows come back are serialized into
                    // NJSON.
                    DataTable dtStudent = new DataTable();
                    ParameterList lv_parameterList = new ParameterList();
                    lv_parameterList.addParameter("@MemberRegisterID", SqlDbType.Int, 8, CID);
                    ReturnCode result = DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", lv_parameterList, dtStudent);

                    NJSON = PublicFunction.Data3Json(dtStudent);
                }
                else if (method == "registeredit")
                {
                    string resourceId = PublicFuction.CNullToStr(Request.Params["resourceId"]);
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
                    string BankValue = PublicFuction.CNullToStr(Request.Params["BankValue"]); //开户行+账号
                    string InvoiceName = PublicFuction.CNullToStr(Request.Params["InvoiceName"]);
                    string InvoiceContent = PublicFuction.CNullToStr(Request.Params["InvoiceContent"]);
                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string Days = PublicFuction.CNullToStr(Request.Params["Days"]);
                    string HotelID = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    string BillMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);
                    string BillTele = PublicFuction.CNullToStr(Request.Params["BillTele"]);
                    string BillReciever = PublicFuction.CNullToStr(Request.Params["BillReciever"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string ContactName = PublicFuction.CNullToStr(Request.Params["ContactName"]);
                    string ContactPhone = PublicFuction.CNullToStr(Request.Params["ContactPhone"]);
                    string fileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);
                    // All 29 arguments are strings and are matched by position, so the order must
                    // follow the method signature exactly. A swapped pair still compiles and saves
                    // the wrong values.
                    string strJSON = TrainingClassRegisterEdit2(INCID, MID, BillList, StudentID, IsHotel, IsMeal, IsVisit, InDate, OutDate, QRCodeSaveDir, LunchFee, HotelMealsFee, BankValue, InvoiceName, InvoiceContent, DateList, Days, HotelID, BillCredit, BillType, BillTaxpayer, BillAddress, BillMail, BillTele, BillReciever, InvoiceSendType, ContactName, ContactPhone, fileAttach);
                    Response.Write(strJSON);
                    Response.End();
                }
                else if (method == "del")
                {
                    string strJSON = DelMemberRegister(PublicFuction.CNullToInt64(Request.Params["ID"]));
                    Response.Write(strJSON);
                    Response.End();
                }
                else
                {
                    // New-registration form, shown only for a positive topic ID. With ID 0 the
                    // page renders with the default field values.
                    if (ID > 0)
                    {
                        BindSelect();
                        BindReg(ID, WebUserID);
                        DataTable dtMember = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        // This path serializes the member with Data2Json, while the edit branch
                        // uses Data3Json for the same query. TrainJson here holds company info
                        // rather than the registration row.
                        MJSON = PublicFunction.Data2Json(dtMember);
                        DataTable dt = new RegisterManagerLib.Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                        TrainJson = PublicFunction.Data3Json(dt);
                    }
                }
            }
        }
        #endregion
        #region 绑定下拉框
        /// <summary>
        /// Fills the three hidden list controls. Each line after a BindData construction assumes
        /// the control holds items, since it removes or relabels the last one and would throw on an
        /// empty list.
        /// </summary>
        private void BindSelect()
        {
            BindData educationlist = new BindData("5", EducationHidden, 7, "6");
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);
            BindData majorType = new BindData("10400562", MajorHidden, 7, "");
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";

            // The selected index is assigned before the job-title list is bound, and the binding
            // that follows must leave it valid.
            JobTitleHidden.SelectedIndex = 4;
            BindData jobTitleType = new BindData("10400501", JobTitleHidden, 7, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
        }
        #endregion
        /// <summary>
        /// 绑定报名
        /// </summary>
        #region 绑定报名
        private void BindReg(long id, long memberID)
        {

            // Looks up the topic resource of the fixed kind. The long id is concatenated into the
            // filter. Flags are copied from it before any eligibility check, so the markup sees
            // them even when a check later refuses.
            string _sqlWhere = " And A.KindID='10600103' and A.ID=" + id;

            DataTable dtchk = new RegisterManagerLib.Resource().Query(_sqlWhere);
            // Without a matching topic the message is shown and nothing else is bound. TJSON and
            // the switches keep their defaults.
            if (dtchk == null || dtchk.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
            IsShowFileAttach = PublicFuction.CNullToStr(dtchk.Rows[0]["IsShowFileAttach"]);
            IsShowHotel = PublicFuction.CNullToStr(dtchk.Rows[0]["IsShowHotel"]);
            HotelDateModify = PublicFuction.CNullToStr(dtchk.Rows[0]["HotelDateModify"]);
            IsHotelFeeUnion = PublicFuction.CNullToStr(dtchk.Rows[0]["IsHotelFeeUnion"]);
            IsShowInvoice = PublicFuction.CNullToStr(dtchk.Rows[0]["IsShowInvoice"]);
            IsShowMeals = PublicFuction.CNullToStr(dtchk.Rows[0]["IsShowMeals"]);
            RegPeopleNum = PublicFuction.CNullToStr(dtchk.Rows[0]["RegPeopleNum"]);
            IsShowVisit = PublicFuction.CNullToStr(dtchk.Rows[0]["IsShowVisit"]);
            IsMeetSite = PublicFuction.CNullToStr(dtchk.Rows[0]["IsMeetSite"]);
            IsInvoice = PublicFuction.CNullToStr(dtchk.Rows[0]["IsInvoice"]);
            IsWMeal = PublicFuction.CNullToStr(dtchk.Rows[0]["IsWMeal"]);
            divWarmTips.InnerHtml = PublicFuction.CNullToStr(dtchk.Rows[0]["WarmTips"]).Replace("\n", "<br/>");
            // Training classes of the topic for this member, limited to Status 0. The first row
            // supplies the dates, prices and class ID used below.
            DataTable dtTrainingClass = new RegisterManagerLib.Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
            TJSON = PublicFunction.Data3Json(dtTrainingClass);
            if (dtTrainingClass.Rows.Count > 0)
            {
                InDate.Value = dtTrainingClass.Rows[0]["StudyDate"].ToString();
                OutDate.Value = dtTrainingClass.Rows[0]["StudyDateEnd"].ToString();
                LunchFee.Value = PublicFuction.CNullToDec(dtTrainingClass.Rows[0]["LunchPrice"]).ToString();
                HotelMealsFee.Value = PublicFuction.CNullToDec(dtTrainingClass.Rows[0]["HotelMealsPrice"]).ToString();
                string strHotelDays = "";
                COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
                int cRegisterHDays = 0, cRegisterEDD = 0;
                int.TryParse(systemParamValue.getParamValue("10704015", "1"), out cRegisterHDays);
                int.TryParse(systemParamValue.getParamValue("10704015", "2"), out cRegisterEDD);
                // Same widened-window calculation as the edit branch, with the same two parameter
                // values and the same meaning of allDays.
                DateTime iDate = PublicFuction.CStrToDate(dtTrainingClass.Rows[0]["StudyDate"].ToString()).AddDays(-cRegisterHDays);
                DateTime oDate = PublicFuction.CStrToDate(dtTrainingClass.Rows[0]["StudyDateEnd"].ToString()).AddDays(cRegisterEDD);
                int allDays = new TimeSpan(oDate.Ticks - iDate.Ticks).Days + 1;
                string strSql = @" select * from Register_Resource_MeetDatePlaces 
                                         where 1=1  and isnull(type,0)=0 and TrainingClassID=" + dtTrainingClass.Rows[0]["TrainingClassID"] + @" and OrderID =1  ";
                DataTable dtMeetDataPlaces = new DataTable();
                DataSource.Query(strSql, null, dtMeetDataPlaces);
                for (int j = 0; j < allDays; j++)
                {
                    string sDateDay = iDate.AddDays(j).ToString("yyyy-MM-dd");
                    string sDateDay2 = iDate.AddDays(j).ToString("yyyyMMdd");
                    bool HasBreakfast = false, HasLunch = false, HasDinner = false;
                    // Unlike the edit branch, this path checks the date table and the Select
                    // result for null before reading meal flags.
                    if (dtMeetDataPlaces != null && dtMeetDataPlaces.Select("HotelDate=" + sDateDay2) != null && dtMeetDataPlaces.Select("HotelDate=" + sDateDay2).Length > 0)
                    {
                        HasBreakfast = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasBreakfast"].ToString() == "1";
                        HasLunch = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasLunch"].ToString() == "1";
                        HasDinner = dtMeetDataPlaces.Select("HotelDate=" + sDateDay2)[0]["HasDinner"].ToString() == "1";
                    }
                    // In the new form every day checkbox is rendered disabled and unchecked, as
                    // are the meal boxes, so client script must enable them.
                    strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HoteDay_" + j + "\">" + sDateDay + "</label><input onclick=\"CheckDate(" + j + ")\"  id=\"HoteDay_" + j + "\" name=\"HoteDay\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                    if (RegType == 5 && IsShowMeals == "1")
                    {
                        if (j + 2 > cRegisterHDays && j < allDays - cRegisterEDD)
                        {
                            if (HasBreakfast)
                            {
                                strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasBreakfast_" + j + "\">参加早餐</label><input  id=\"HasBreakfast_" + j + "\" name=\"HasBreakfast\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }
                            if (HasLunch)
                            {
                                strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasLunch_" + j + "\">参加午餐</label><input id=\"HasLunch_" + j + "\" name=\"HasLunch\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }
                            if (HasDinner)
                            {
                                strHotelDays = strHotelDays + "&nbsp;&nbsp;<label for=\"HasDinner_" + j + "\">参加晚餐</label><input id=\"HasDinner_" + j + "\" name=\"HasDinner\" value=\"" + sDateDay2 + "\" type=\"checkbox\" disabled=\"disabled\" /> ";
                            }
                        }
                        strHotelDays += "<br/> ";
                    }
                }
                divHotelDays.InnerHtml = strHotelDays;
                // Here the class ID comes from the ID column of the training-class row, while the
                // edit branch reads TrainingClassID from the registration row.
                string TrainingClassID = PublicFuction.CNullToStr(dtTrainingClass.Rows[0]["ID"]);
                DataTable dtPlaces = mBll.GetMeetDPlaces(" and TrainingClassID in (" + TrainingClassID + ") and StateID=1 and isnull(type,0)=0");
                // This select has no change handler and lists only places whose ViewState is "1",
                // since nothing is booked yet.
                string strHotelNames = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                if (dtPlaces != null && dtPlaces.Rows.Count > 0)
                {
                    for (int j = 0; j < dtPlaces.Rows.Count; j++)
                    {
                        if (dtPlaces.Rows[j]["ViewState"].ToString() == "1")
                        {
                            strHotelNames = strHotelNames + "<option value=\"" + dtPlaces.Rows[j]["HotelID"] + "\">" + dtPlaces.Rows[j]["HotelName"] + "</option>";
                        }
                    }
                }
                divHotelName.InnerHtml = strHotelNames + "</select>";
                string strTrainDays = "";
                DateTime TD1 = PublicFuction.CStrToDate(dtTrainingClass.Rows[0]["TrainingBeginDate"].ToString());
                DateTime TD2 = PublicFuction.CStrToDate(dtTrainingClass.Rows[0]["TrainingEndDate"].ToString());
                int TCount = new TimeSpan(TD2.Ticks - TD1.Ticks).Days;
                for (int i = 0; i <= TCount; i++)
                {
                    strTrainDays = strTrainDays + TD1.AddDays(i).ToString("yyyy-MM-dd") + "；";
                }
                divTrainDays.InnerHtml = strTrainDays;
            }
            // Eligibility checks run in this order: not expired, not already registered (skipped
            // when RegType is 3), student quota, hotel quota, member type. Each passes when at
            // least one class row has the flag at 0.
            if (dtTrainingClass.Rows.Count > 0)
            {
                DataRow[] drs = dtTrainingClass.Select(" OverDate=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                if (RegType != 3)
                {
                    drs = dtTrainingClass.Select(" OverReg=0 ");
                    if (drs == null || drs.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                drs = dtTrainingClass.Select(" OverStudent=0 ");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                drs = dtTrainingClass.Select(" OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // MemberType 2 refuses StatusType below 2. MemberType 1 refuses StatusType above
                // 1. For MemberType 2 the status must also be in CMemberType, or else match the
                // company category and appear in CCMemberType.
                int MemberType = PublicFuction.CNullToInt(dtTrainingClass.Rows[0]["MemberType"]);
                // The list is wrapped in commas so that matching ",2," cannot hit part of a longer
                // ID. For example, ",3,12," does not contain ",2,".
                string cMemberType = "," + PublicFuction.CNullToStr(dtTrainingClass.Rows[0]["CMemberType"]) + ",";
                if (StatusType < 2 && MemberType == 2)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                if (2 == MemberType && !cMemberType.Contains("," + StatusType.ToString() + ","))//增加会员类型判断
                {
                    // Company row of the session user. Rows[0] needs that row to exist, or the
                    // lookup throws.
                    string strSql = "select * from register_companymember where memberid='" + Session["WEBUserID"].ToString() + "'";
                    DataTable dtC = new DataTable();
                    DataSource.Query(strSql, null, dtC);

                    // The empty block is the accepting case: same company category and status
                    // listed in CCMemberType. Only the else branch shows the refusal built from
                    // both lists.
                    if (dtC.Rows[0]["CompanyCategory"].ToString() == dtTrainingClass.Rows[0]["CompanyCategory"].ToString() && ("," + dtTrainingClass.Rows[0]["CCMemberType"].ToString() + ",").Contains("," + StatusType.ToString() + ","))
                    {

                    }
                    else
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + GetMemberTypeName(cMemberType) + "或者" + dtTrainingClass.Rows[0]["CompanyCategory"].ToString() + "中的" + GetMemberTypeName("," + dtTrainingClass.Rows[0]["CCMemberType"].ToString() + ",") + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                if (StatusType > 1 && MemberType == 1)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议只允许非" + huiyuanmingcheng + "单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                drs = dtTrainingClass.Select(" OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // The class table is attached as an HTML column on the topic row, and Repeater1
                // renders it. RegType 3 builds it without the OverReg filter, matching the skipped
                // check above.
                bool IsRadio = dtchk.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                dtchk.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                //报名加考试必须报名和年会不一样
                if (RegType == 3)
                    dtchk.Rows[0]["TrainingClass"] = GetTrainingClass(dtTrainingClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), IsRadio);
                else
                    dtchk.Rows[0]["TrainingClass"] = GetTrainingClass(dtTrainingClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), IsRadio); Repeater1.DataSource = dtchk;
                // DataSource is assigned at the end of the previous line, after the if/else, so
                // the repeater is bound in both cases.
                Repeater1.DataBind();
            }
            else
            {
                // No class with Status 0 for this topic and member.
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
        }
        private string GetMemberTypeName(string str)
        {
            // Builds display names from member-type parameter rows with ParamFlag 1 whose ID
            // occurs comma-wrapped in str, so the caller must pass a comma-wrapped list. For
            // example, ",3,4," with names A and B gives "A单位,B单位". With no match it returns "".
            string memberTypeName = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow dr in dt.Rows)
            {
                string id = PublicFuction.CNullToStr(dr["ParamValueID"]);
                if (str.IndexOf("," + id + ",") >= 0)
                    memberTypeName += dr["ParamValueName"] + "单位,";
            }
            return memberTypeName.TrimEnd(',');
        }
        /// <summary>
        /// 绑定课程信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            // Builds the class table shown in the repeater. An empty row array yields only the
            // expired notice.
            StringBuilder sb = new StringBuilder();
            if (dr.Length < 1)
            {
                sb.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return sb.ToString();
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            sb.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");

            sb.Append("</tr>");
            bool rule = false;
            // Whether the first row has a positive StudentCount decides the input type for every
            // row: radio buttons with quota checks, or radio or checkbox chosen by isRadio.
            bool studetnCount = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                sb.Append("<tr>");

                if (studetnCount)
                {
                    // A row is disabled when its StudentCount is positive and RegisterAmount has
                    // reached it. For example, StudentCount 50 with RegisterAmount 50 is disabled,
                    // 49 stays enabled, and StudentCount 0 stays enabled.
                    rule = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;
                    // Every input shares the name CID with the class ID as its value. RID carries
                    // the resource ID for client script.
                    sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"] + "\" " + ((rule ? " disabled=disabled " : string.Empty)) + " name=\"CID\" id=\"C" + dr[i]["ID"] + "\"  value=\"" + dr[i]["ID"] + "\" /></td>");
                }
                else
                {
                    if (isRadio)
                    {
                        sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"] + "\" name=\"CID\" id=\"C" + dr[i]["ID"] + "\" value=\"" + dr[i]["ID"] + "\" /> </td>");
                    }
                    else
                    {
                        sb.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"] + "\" name=\"CID\" id=\"C" + dr[i]["ID"] + "\" value=\"" + dr[i]["ID"] + "\" /> </td>");
                    }
                }
                // A non-blank Remark is appended below the class name after a <br>.
                sb.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                sb.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"] + "-" + dr[i]["StudyDateEnd"] + "</td>");
                sb.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // The discount price is shown when the IsMember session value trims to "1".
                // Otherwise HasDiscountPrice is read and must be "1". ToString on a missing
                // session entry throws.
                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    sb.Append("<td>" + dr[i]["DiscountPrice"] + "</td>"); //折扣价格
                }
                else
                {
                    sb.Append("<td>" + dr[i]["Price"] + "</td>"); //会议费
                }

                sb.Append("</tr>");
            }
            sb.Append("</table></div>");
            return sb.ToString();
        }
        /// <summary>
        /// 通过bid获取附件
        /// </summary>
        /// <param name="oFile"></param>
        /// <returns></returns>
        public string GetFileList(object oFile)
        {
            // Returns "" for a non-positive file ID or when no rows match. Otherwise it returns
            // links built from the current host and each file's URL with leading slashes trimmed,
            // prefixed by 附件：.
            string AFile = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string strSql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dtOFile = new DataTable();
                DataSource.Query(strSql, null, dtOFile);
                foreach (DataRow dr in dtOFile.Rows)
                {
                    AFile = AFile + "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (AFile.Length > 0) AFile = "附件：" + AFile + "<br />";
            }
            return AFile;
        }
        #endregion
        #region 会议报名
        /// <summary>
        /// 报名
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
        /// <param name="BillCredit"></param>
        /// <param name="BillType"></param>
        /// <param name="BillTaxpayer"></param>
        /// <param name="BillAddress"></param>
        /// <returns></returns>
        public string TrainingClassRegisterEdit2(string INCID, string MID, string BillList, string StudentID, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir, string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName, string InvoiceContent, string DateList, string Days, string hotelID, string BillCredit, string BillType, string BillTaxpayer, string BillAddress, string BillMail, string BillTele, string BillReciever, string InvoiceSendType, string ContactName, string ContactPhone, string fileAttach)
        {
            // Saves a registration. It normalizes the IDs, stores the attendees, rejects
            // duplicates and room shortfalls, runs ZzsRegister, then saves invoices and, for a new
            // registration, sets the service flag and writes a QR code.
            try
            {
                int MemberRegisterID = PublicFuction.CNullToInt(MID);
                INCID = INCID.Trim(',');
                // Rebuilds the class ID list from its numeric parts before it is placed in IN
                // clauses. For example, ",12,,34," becomes "12,34".
                INCID = string.Join(",", Array.ConvertAll(INCID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => PublicFuction.CNullToInt64(s).ToString()));
                // The hotel ID becomes integer text because it is concatenated into the place and
                // hotel filters.
                hotelID = PublicFuction.CNullToInt(hotelID).ToString();
                //报名成员保存
                Hashtable htTraineeArr = PublicFunction.Str2HashTable(StudentID);
                if (htTraineeArr.Count > 0)
                {
                    StudentID = SaveMember2(htTraineeArr);
                }

                Hashtable htTrainingCalss = new Hashtable();
                htTrainingCalss.Add("@BillAddress", BillAddress);
                htTrainingCalss.Add("@BillTele", BillTele);
                htTrainingCalss.Add("@BillReciever", BillReciever);
                htTrainingCalss.Add("@InvoiceSendType", InvoiceSendType);
                htTrainingCalss.Add("@TrainingClassID", INCID.Trim(','));
                htTrainingCalss.Add("@BillMail", BillMail);
                htTrainingCalss.Add("@MemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                htTrainingCalss.Add("@StudentID", StudentID);
                htTrainingCalss.Add("@PayMode", 1);
                htTrainingCalss.Add("@MemberRegisterID", MID);
                // Only a new registration (MID below 1) gets a generated RegisterID. GetRoleCode
                // must return at least three '&'-separated parts, and any '&' is stripped from the
                // confirmed code.
                if (MemberRegisterID < 1)
                {
                    string[] aRoleCode = PublicFuction.GetRoleCode("10601501").Split('&');
                    htTrainingCalss.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", aRoleCode[0], aRoleCode[1], aRoleCode[2]).Replace("&", ""));
                }
                // Fixed values sent on every save, whatever the form posted.
                htTrainingCalss.Add("@BuyBook", 2);
                htTrainingCalss.Add("@ReceiveBookWay", 1);
                htTrainingCalss.Add("@ReceiveReceiptWay", 1);
                htTrainingCalss.Add("@IsHotel", IsHotel);
                htTrainingCalss.Add("@IsMeal", IsMeal);
                htTrainingCalss.Add("@IsVisit", IsVisit);
                htTrainingCalss.Add("@InDate", InDate);
                htTrainingCalss.Add("@OutDate", OutDate);
                htTrainingCalss.Add("@specialRequirements", "");
                htTrainingCalss.Add("@agencyId", "0");
                htTrainingCalss.Add("@billHead", "");
                htTrainingCalss.Add("@billNeed", "0");
                htTrainingCalss.Add("@billLinkMan", "");
                htTrainingCalss.Add("@billPhone", "");
                htTrainingCalss.Add("@fileAttach", fileAttach);

                htTrainingCalss.Add("@fileAttachName", fileAttach);
                htTrainingCalss.Add("@LunchFee", LunchFee);
                htTrainingCalss.Add("@HotelMealsFee", HotelMealsFee);
                htTrainingCalss.Add("@BankFile", BankValue);
                htTrainingCalss.Add("@InvoiceName", InvoiceName);
                htTrainingCalss.Add("@InvoiceContent", InvoiceContent);
                htTrainingCalss.Add("@InvoiceInfo", "");
                htTrainingCalss.Add("@ContactName", ContactName);
                htTrainingCalss.Add("@ContactPhone", ContactPhone);
                htTrainingCalss.Add("@DateList", DateList.TrimEnd('#'));
                htTrainingCalss.Add("@Days", PublicFuction.CNullToInt(Days));
                // The duplicate check runs before any capacity work. It passes the current MID so
                // the check can tell an edit from a new registration.
                int isregister = mBll.GetHasRegister(INCID, MemberRegisterID.ToString(), HttpContext.Current.Session["WEBUserID"].ToString());
                if (isregister > 0)
                    return "{value:-1,text:\"" + GlobalObject.escape("该会议已报名，不允许重复报名！").Replace("\\", "\\\\") + "\"}";
                DataTable dtp = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + INCID + ") and HotelID=" + hotelID);
                string placeHotelName = "";
                // The hotel name comes from the first place row. It stays "" when the hotel ID
                // matches no place, and in that case the capacity loop is skipped too.
                if (dtp.Rows.Count > 0)
                {
                    placeHotelName = dtp.Rows[0]["HotelName"].ToString();
                }
                if (dtp != null && dtp.Rows.Count > 0)
                {
                    string strtran = "";
                    if (MemberRegisterID > 0)
                    {
                        // When editing, the registration's own bookings are excluded from the
                        // booked totals so it is not counted against itself.
                        strtran = " and b.MemberRegisterID not in ( " + MemberRegisterID + ")";
                    }
                    DataTable dtHotel = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ") and isnull(a.type,0)=0 and a.HotelID=" + hotelID, strtran);

                    // DateList holds '#'-separated entries of the form date,standard,single, with
                    // quotes stripped. Standard capacity is StandRoomSum times 2 minus StandRoom.
                    // For example, 10 and 18 leave 2, so asking for 3 fails.
                    string[] dayssss = DateList.Replace("'", "").TrimEnd('#').Split('#');
                    string error = "";
                    //判整个长天够不够
                    for (int j = 0; j < dayssss.Length; j++)
                    {
                        string dayLine = dayssss[j];
                        string[] info = dayLine.Split(',');
                        DataRow[] drDays = dtHotel.Select("HotelDate='" + info[0] + "'");
                        // A missing date sets the message without breaking, so later days are
                        // still checked. A later shortage can replace the message, but a later
                        // good day does not clear it.
                        if (drDays == null || drDays.Length == 0)
                        {
                            error = "管理员还未录入酒店房间等信息！";
                        }
                        else
                        {
                            // decimal.Parse throws FormatException on a non-numeric count. That is
                            // not an EvaluateException, so it passes through the catch below.
                            if (PublicFuction.CNullToDec(drDays[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drDays[0]["StandRoom"]) < decimal.Parse(info[1]) && PublicFuction.CNullToDec(drDays[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drDays[0]["SingRoom"]) < decimal.Parse(info[2]))
                            {
                                error = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                                break;
                            }
                            else if (PublicFuction.CNullToDec(drDays[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drDays[0]["StandRoom"]) < decimal.Parse(info[1]))
                            {
                                error = "该酒店标间已预定完！";
                                break;
                            }
                            else if (PublicFuction.CNullToDec(drDays[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drDays[0]["SingRoom"]) < decimal.Parse(info[2]))
                            {
                                error = "该酒店单间已预定完！";
                                break;
                            }

                        }
                    }
                    if (error != "")
                    {
                        return "{value:-1,text:\"" + GlobalObject.escape(error).Replace("\\", "\\\\") + "\"}";
                    }
                }
                // Added after the checks, and also when no place matched, in which case the name
                // is "".
                htTrainingCalss.Add("@HotelName", placeHotelName);
                htTrainingCalss.Add("@HotelID", hotelID);
                //执行存储过程
                DataTable dtResult = new DataTable();
                // Runs the registration procedure. Its code selects the reply, and dtResult
                // carries the new registerid, the QR data or the quota figures.
                ReturnCode lv_resultCode = mBll.ZzsRegister(htTrainingCalss, out dtResult);
                Hashtable htBills = PublicFunction.Str2HashTable(BillList);
                if (lv_resultCode.Code >= 0)
                {
                    // Invoices are saved against the existing MID or against the registerid
                    // returned for a new registration. The latter requires dtResult to have a row.
                    if (MemberRegisterID > 0)
                    {
                        SaveInvoice(htBills, MemberRegisterID.ToString());
                    }
                    else
                    {
                        SaveInvoice(htBills, dtResult.Rows[0]["registerid"].ToString());
                    }
                    // The service call and the QR code apply only to new registrations.
                    if (MemberRegisterID < 1)
                        Common.Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));
                    //生成二维码
                    if (dtResult.Rows.Count > 0 && MemberRegisterID < 1)
                    {
                        GenerateCode(dtResult, QRCodeSaveDir);
                    }
                    return "{value:0,text:\"" + GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    // Negative codes map to messages: -9010 is a duplicate named by ErrMsg, -1000
                    // is the hotel quota, and -1001 is the student quota. Any other negative code
                    // gets the generic text.
                    string strResult = "存储过程执行异常";
                    if (lv_resultCode.Code == -9010)
                    {
                        strResult = "操作失败。原因：" + dtResult.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }
                    if (lv_resultCode.Code == -1000)
                    {
                        // Remaining places are HotelCount minus RegisterCount plus OldAmount. For
                        // example, 30 - 28 + 2 gives 4, and the message reports Amount requested
                        // against 4 available.
                        int ResAmount = PublicFuction.CNullToInt(dtResult.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtResult.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtResult.Rows[0]["OldAmount"]);
                        if (ResAmount > 0)
                            strResult = "当前报名" + dtResult.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + ResAmount + "个！请选择下一批！";
                        else
                            strResult = "住宿名额已满！请选择下一批！";
                    }
                    if (lv_resultCode.Code == -1001)
                    {
                        int ResAmount = PublicFuction.CNullToInt(dtResult.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtResult.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtResult.Rows[0]["OldAmount"]);
                        if (ResAmount > 0)
                            strResult = "当前报名" + dtResult.Rows[0]["Amount"].ToString() + "人，本批还可报名" + ResAmount + "人！请选择下一批！";
                        else
                            strResult = "本批报名人数已满！请选择下一批！";
                    }
                    return "{value:" + lv_resultCode.Code + ",text:\"" + GlobalObject.escape(strResult).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                // Only EvaluateException is caught and turned into a value 1 reply. Other
                // exceptions leave the method.
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }

        }
        #endregion

        #region 保存发票信息 保存成员信息
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            // Invoices are keyed Invoice0, Invoice1 and so on. The loop stops at the first missing
            // index, and each present index must also carry every Bill* key, or ToString throws.
            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                ParameterList parameterList = new ParameterList();
                int ID = 0;
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    // Blank or "undefined" IDs are sent as 0. Any other non-numeric text makes
                    // int.Parse throw.
                    ID = int.Parse(ht["Invoice" + i].ToString());
                }
                parameterList.addParameter("@ID", ID.ToString());
                parameterList.addParameter("@BillCompanyName", ht["BillCompanyName" + i].ToString());
                parameterList.addParameter("@BillTaxpayer", ht["BillTaxpayer" + i].ToString());
                parameterList.addParameter("@BillPeopleNum", ht["BillPeopleNum" + i].ToString());
                parameterList.addParameter("@BillMoney", ht["BillMoney" + i].ToString());
                parameterList.addParameter("@BillAddress", ht["BillAddress" + i].ToString());
                parameterList.addParameter("@BillPhone", ht["BillPhone" + i].ToString());
                parameterList.addParameter("@BillBank", ht["BillBank" + i].ToString());
                parameterList.addParameter("@BillMail", ht["BillMail" + i].ToString());
                parameterList.addParameter("@kind", "0");
                parameterList.addParameter("@RegisterID", RegisterID);
                DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", parameterList);
                i++;
            }
        }
        #endregion
        #region 保存会议成员信息
        /// <summary>
        /// 保存会议成员信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        private string SaveMember2(Hashtable ht)
        {
            // Attendees are keyed from 1 (MemberName1, MemberName2, …). The loop stops at the
            // first missing name. Each is saved with the session user as FatherMemberID, and the
            // IDs of successful saves are joined with commas.
            int i = 1;
            StringBuilder sr = new StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                Hashtable htMember = new Hashtable();
                htMember.Add("MemberID", HttpContext.Current.Session["MemberID"].ToString());
                htMember.Add("FatherMemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                htMember.Add("MemberType", "2");
                htMember.Add("ID", PublicFuction.CNullToInt(ht["ID" + i]));
                // When no RegisterID is posted, the mobile number is used in its place.
                if (ht["RegisterID" + i] != null) htMember.Add("RegisterID", ht["RegisterID" + i]); else htMember.Add("RegisterID", ht["Mobile" + i]);
                if (ht["MemberName" + i] != null) htMember.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null) htMember.Add("CardID", ht["CardID" + i]);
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
                // This key uses a hyphen before the index, unlike every other key here.
                if (ht["MeetSite-" + i] != null) htMember.Add("MeetSite", ht["MeetSite-" + i]);
                // The company fields are read again on each pass from the session user's member
                // row and copied onto every attendee.
                DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"].ToString());
                if (dt != null && dt.Rows.Count >= 1)
                {
                    htMember.Add("EntName", dt.Rows[0]["MemberName"].ToString());
                    htMember.Add("QualificationLevel", dt.Rows[0]["QualificationLevel"].ToString());
                    htMember.Add("EntPostCode", dt.Rows[0]["PostCode"].ToString());
                    htMember.Add("EntAddress", dt.Rows[0]["Address"].ToString());
                    htMember.Add("EntPhone", dt.Rows[0]["Phone"].ToString());
                    htMember.Add("EntFax", dt.Rows[0]["Fax"].ToString());
                    htMember.Add("EntEmail", dt.Rows[0]["Email"].ToString());
                    htMember.Add("ShengFen", dt.Rows[0]["ShengFen"].ToString());
                }

                ReturnCode resultCode = new ReturnCode();
                resultCode = new RegisterManagerLib.Member().AddOrEdit(htMember, PublicFuction.CNullToInt(ht["ID" + i]));
                if (resultCode.Code >= 0)
                {
                    // Appends the ID held in htMember after AddOrEdit returns. Failed saves are
                    // skipped without any message.
                    sr.Append(PublicFuction.CNullToInt(htMember["ID"]) + ",");
                }
                i++;
            }
            // Removes the trailing comma. This needs at least one successful save, because an
            // empty builder makes Remove throw ArgumentOutOfRangeException.
            sr.Remove(sr.Length - 1, 1);
            return sr.ToString();
        }
        #endregion
        #region 生成二维码 传入主题的ID 根据主题的ID获取报名成功的会议报名 判断主题下的会议
        /// <summary>
        /// 生成二维码 传入主题的ID 根据主题的ID获取报名成功的会议报名 判断主题下的会议
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="QRCodeSaveDir"></param>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {
            //二维码只存放在网站目录之内
            if (!SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                // A directory outside the application path is skipped silently, and the
                // registration still reports success.
                return;
            }
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            // The file name is appended directly, so QRCodeSaveDir has to end with a path
            // separator.
            string FilePath = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // Encodes RegisterID, MemberName, Content and RegisterDate joined by '#'. A '#' inside
            // the first three becomes '$', so the delimiters stay unambiguous. The joined text is
            // JScript-escaped before encoding.
            string Data = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"].ToString();
            string strDataEN = GlobalObject.escape(Data);
            QRCodeLib.QRCodeEncoder encoder = new QRCodeLib.QRCodeEncoder(15, 3);
            encoder.EncodeAndSave(strDataEN, FilePath);
        }
        #endregion
        #region 删除会议报名
        /// <summary>
        /// 删除会议报名
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <returns></returns>
        public string DelMemberRegister(long MemberRegisterID)
        {
            try
            {
                // Deletes only when IsMyTrainingClass confirms ownership. A refused or failed
                // delete is reported as value 1 with its summary, and success as value 0.
                ReturnCode lv_resultCode = new RegisterManagerLib.Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new RegisterManagerLib.Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
                if (lv_resultCode.Code >= 0)
                {
                    return "{value:0,text:\"" + GlobalObject.escape("删除成功").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + GlobalObject.escape(lv_resultCode.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                // As in the save path, only EvaluateException is turned into a reply.
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
        #endregion
    }
}
