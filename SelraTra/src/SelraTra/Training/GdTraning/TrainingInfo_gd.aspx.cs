/*
 * Serves one training-registration page that works both as a rendered form and as a set of request
 * handlers chosen by the "method" query value. Page_Load first applies an ownership check to the
 * methods that act on an existing record, then handles only first (non-postback) requests. save
 * parses a delimited roster, stores each person, checks room capacity through CheckHotel, writes
 * the registration and then its invoices through SaveInvoice, and ends with a JSON status.
 * NewList, del and getoldinfo also write straight to the response and end it. edit and the default
 * view fill the protected JSON strings and the hotel and date markup the page reads, using
 * BindSelect, BindReg and GetTrainingClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using Newtonsoft.Json;
using COSystemLib.Ado;

namespace SelraTra.Training.GdTraning
{
    public partial class TrainingInfo_gd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Shared by BindReg, the edit branch and CheckHotel to load hotel place lists and per-date
        /// hotel availability.
        /// </summary>
        Meeting_MemberRegister mBll = new Meeting_MemberRegister();
        /// <summary>
        /// The JSON fields start as "[]" so the page still receives an empty array when no branch
        /// fills them, for example on a postback or when no ID is given.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        protected string TrainJson = "[]";

        /// <summary>
        /// Display flags kept as the strings "0"/"1" copied from the registration or resource row;
        /// they stay "0" unless the edit branch or BindReg finds a row.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string IsShowCerMailAddr = "0";
        protected string HotelDateModify = "0";
        protected string IsHotelFeeUnion = "0";
        protected string IsStatus = "0";
        protected string ContactMobile = "";
        protected string ContactName = "";
        protected string CerMailAddr = "";
        /// <summary>
        /// Holds the raw "method" query value; when it is absent none of the named branches match
        /// and the default view runs.
        /// </summary>
        protected string method = "";
        /// <summary>
        /// Set only by the edit branch, to the registration ID being edited.
        /// </summary>
        protected long MRegister = 0;
        /// <summary>
        /// Delivery fields are filled only by the edit branch; the save branch declares locals with
        /// the same names, so saving never changes these fields.
        /// </summary>
        protected string CertificateSendType = "";
        protected string CertificateAddress = "";
        protected string InvoiceSendType = "";
        protected string InvoiceSendAddress = "";
        protected string InvoiceSendPName = "";
        protected string InvoiceSendMobile = "";
        protected string CerMailPName = "";
        protected string CerMailMobile = "";
        /// <summary>
        /// Starts as an empty string rather than "0", unlike the other flags.
        /// </summary>
        protected string IsShowFileAttach = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            // The query ID is read as a resource ID by the default view but as a registration ID
            // by edit, del and NewList.
            long ResourceID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long MemberID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            method = Request.QueryString["method"];
            // For save, the record to check is the posted MRegister, not the query ID; a save with
            // regID 0 is a new registration and skips the ownership check below.
            long regID = method == "save" ? PublicFuction.CNullToInt64(Request.Params["MRegister"]) : ResourceID;
            // Only methods that touch an existing registration are checked; getoldinfo and the
            // default view are not gated here, and the check relies entirely on IsMyTrainingClass
            // for regID.
            if ((method == "NewList" || method == "edit" || method == "del" || (method == "save" && regID > 0)) && !new RegisterManagerLib.MemberRegister().IsMyTrainingClass(regID))
            {
                // 9010 is the error status this page also uses for failed saves; the text reports
                // that the caller may not operate on this registration record.
                Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "无权操作该报名记录" }));
                Response.End();
                // The return keeps the rest of Page_Load from running after the response has been
                // ended.
                return;
            }
            // A postback skips every branch and the page just renders with its current field
            // values.
            if (!Page.IsPostBack)
            {
                if (method == "save")
                {
                    // These locals shadow the fields of the same names, so the values go only into
                    // the stored-procedure parameters.
                    string CertificateSendType = PublicFuction.CNullToStr(Request.Params["CertificateSendType"]);
                    string CertificateAddress = PublicFuction.CNullToStr(Request.Params["CertificateAddress"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string InvoiceSendAddress = PublicFuction.CNullToStr(Request.Params["InvoiceSendAddress"]);
                    string InvoiceSendPName = PublicFuction.CNullToStr(Request.Params["InvoiceSendPName"]);
                    string InvoiceSendMobile = PublicFuction.CNullToStr(Request.Params["InvoiceSendMobile"]);
                    string CerMailPName = PublicFuction.CNullToStr(Request.Params["CerMailPName"]);
                    string CerMailMobile = PublicFuction.CNullToStr(Request.Params["CerMailMobile"]);
                    string ctype = PublicFuction.CNullToStr(Request.Params["ctype"]);
                    // The role-code string must split on '&' into at least three parts, because
                    // all three are passed on the next line.
                    string[] ConfirmCode = PublicFuction.GetRoleCode("10601502").Split('&');
                    // Only a new registration (ctype other than "edit") gets a confirmation code,
                    // with any '&' removed; an edit sends an empty code.
                    string strConfirmCode = ctype != "edit" ? PublicFuction.ConfirmRoleCode("10601502", ConfirmCode[0], ConfirmCode[1], ConfirmCode[2]).Replace("&", "") : "";
                    string strMemberIDs = "";
                    int iIsEdit = PublicFuction.CNullToInt(Request.Params["IsEdit"]);
                    // valList holds '#'-separated segments: segment 0 is the registration-level
                    // comma list, each later segment is one person's comma list.
                    string valList = PublicFunction.unescape(Request.Params["valList"]);
                    string ContactName = PublicFunction.unescape(Request.Params["ContactName"]);
                    string CerMailAddr = PublicFunction.unescape(Request.Params["CerMailAddr"]);
                    string ContactMobile = PublicFunction.unescape(Request.Params["ContactMobile"]);
                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string HotelID = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    // Without a '#' the person loop does not run and strMemberIDs stays empty.
                    string[] arrList = valList.Split('#');
                    // Registration fields by position: 1 class name, 2 class ID, 3 copied into
                    // each person entry, 4 amount, 5 register fee, 6 hotel fee, 7 hotel meals fee,
                    // 8 lunch fee.
                    string[] arr = arrList[0].Split(',');
                    // Collects each person's hotel choices under keys such as "Is_Hotel1" and
                    // "HotelName1", the 1-based shape CheckHotel walks.
                    var ht = new System.Collections.Hashtable();
                    // Starting at 1 skips the registration segment and makes the key suffix match
                    // CheckHotel's 1-based index.
                    for (int i = 1; i < arrList.Length; i++)
                    {
                        // A person segment must hold at least 25 comma fields, since positions up
                        // to 24 are read; position 10 is never read.
                        string[] arrN = arrList[i].Split(',');
                        COSystemLib.Base.ParameterList plN = new COSystemLib.Base.ParameterList();
                        plN.addParameter("@MemberName", System.Data.SqlDbType.VarChar, 50, arrN[0]);
                        plN.addParameter("@Sex", System.Data.SqlDbType.VarChar, 20, arrN[1]);
                        plN.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 50, arrN[15]);
                        // JobTitle is sent as an Int parameter, so this field must be numeric
                        // text.
                        plN.addParameter("@JobTitle", System.Data.SqlDbType.Int, 8, arrN[3]);
                        plN.addParameter("@ComPanyName", System.Data.SqlDbType.VarChar, 50, arrN[4]);
                        plN.addParameter("@District", System.Data.SqlDbType.VarChar, 50, arrN[5]);
                        plN.addParameter("@OfficeProjectName", System.Data.SqlDbType.VarChar, 50, arrN[6]);
                        plN.addParameter("@OfficeProjectAddress", System.Data.SqlDbType.VarChar, 50, arrN[7]);
                        plN.addParameter("@Mobile", System.Data.SqlDbType.VarChar, 20, arrN[8]);
                        plN.addParameter("@Phone", System.Data.SqlDbType.VarChar, 20, arrN[9]);
                        plN.addParameter("@Email", System.Data.SqlDbType.VarChar, 20, arrN[2]);
                        // An empty years field becomes "0" so the Int parameter still receives a
                        // number.
                        plN.addParameter("@JobTitleYears", System.Data.SqlDbType.Int, 8, arrN[16]=="" ? "0":arrN[16]);
                        plN.addParameter("@HomeAddress", System.Data.SqlDbType.VarChar, 100, arrN[17]);
                        plN.addParameter("@TaxRegistNo", System.Data.SqlDbType.VarChar, 100, arrN[11]);
                        plN.addParameter("@EntPhone", System.Data.SqlDbType.VarChar, 100, arrN[12]);
                        plN.addParameter("@TaxRegistBankAccount", System.Data.SqlDbType.VarChar, 100, arrN[13]);
                        plN.addParameter("@TaxRegistBank", System.Data.SqlDbType.VarChar, 100, arrN[14]);
                        plN.addParameter("@Age", System.Data.SqlDbType.VarChar, 100, arrN[19]);
                        //学历
                        plN.addParameter("@Education", System.Data.SqlDbType.VarChar, 100, arrN[20]);
                        //民族
                        plN.addParameter("@Nation", System.Data.SqlDbType.VarChar, 100, arrN[21]);
                        //专业
                        plN.addParameter("@Major", System.Data.SqlDbType.VarChar, 100, arrN[22]);
                        //出生日期
                        plN.addParameter("@BirthDay", System.Data.SqlDbType.VarChar, 100, arrN[23]);
                        //联系地址
                        plN.addParameter("@Address", System.Data.SqlDbType.VarChar, 100, arrN[24]);
                        DataTable dtN = new DataTable();
                        // The procedure must return at least one row; its first cell is taken as
                        // the stored person's ID.
                        COSystemLib.DataSource.RunProc("Register_TrainingRegistPer", plN, dtN);
                        // Each person adds "personID,roomChoice,arr[3],0,roomChoice§"; for person
                        // 57, room choice 1 and arr[3] = 8 this gives "57,1,8,0,1§", and the last
                        // '§' is trimmed when the parameter is built.
                        strMemberIDs += dtN.Rows[0][0] + "," + arrN[18] + "," + arr[3] + ",0," + arrN[18] + "§";
                        // The "MemberName" key actually holds the returned person ID; CheckHotel
                        // stops at the first index where this key is missing.
                        ht["MemberName" + i] = dtN.Rows[0][0];
                        // IsMeal is stored as the char '0', so CheckHotel's comparison with "1"
                        // adds no meal fee for people added here.
                        ht["IsMeal" + i] = '0';
                        // Hotel keys are only set when DateList is posted, and CheckHotel only
                        // runs in that same case, so it never meets a missing DateList key.
                        if (!string.IsNullOrEmpty(DateList))
                        {
                            string DateTimeList = "";
                            foreach (string item in DateList.Split('#'))
                            {
                                // Each '#'-separated item loses its last four characters, so a
                                // 12-character item keeps its first 8; an item shorter than four
                                // characters makes Substring throw.
                                DateTimeList += item.Substring(0, item.Length - 4) + ",";
                            }
                            if (!string.IsNullOrEmpty(DateTimeList))
                            {
                                // Drops the trailing comma, leaving a comma-separated list that
                                // CheckHotel splits again.
                                DateTimeList = DateTimeList.Substring(0, DateTimeList.Length - 1);
                            }
                            ht["DateList" + i] = DateTimeList;
                            // arrN[18] is the person's room choice code; CheckHotel treats "1" as
                            // single room, "2" as a half share of a twin room, "3" as a whole twin
                            // room, and "0" as no room.
                            ht["Is_Hotel" + i] = arrN[18];
                            ht["HotelName" + i] = HotelID;
                        }
                    }
                    // Room capacity is checked only when stay dates were posted.
                    if (!string.IsNullOrEmpty(DateList))
                    {
                        int i = 1;
                        decimal HotelFee = 0.00M, MealFee = 0.00M;
                        decimal LunchFee = decimal.Parse(arr[8]);
                        DataTable dtHotelList = new DataTable();
                        // Needs MRegister posted as an integer (0 for a new registration), since
                        // int.Parse throws otherwise; arr[2] is the class ID and arr[6] the
                        // per-room fee.
                        string checkresult = CheckHotel(arr[2], int.Parse(Request.Params["MRegister"]), ht, LunchFee, decimal.Parse(arr[6]));
                        // A string starting with "hprice" means every hotel date had enough rooms;
                        // the computed prices are not used further.
                        if (checkresult.StartsWith("hprice"))
                        {

                        }
                        else
                        {
                            // Any other result is the capacity message; the response ends here so
                            // the registration procedure below does not run.
                            Response.Write(JsonConvert.SerializeObject(new { status = (int)9010, message = checkresult }));
                            Response.End();
                        }
                    }
                    COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                    pl.addParameter("@TrainingClassID", System.Data.SqlDbType.Int, 8, arr[2]);
                    pl.addParameter("@TrainingClassName", System.Data.SqlDbType.VarChar, 100, arr[1]);
                    pl.addParameter("@MemberID", System.Data.SqlDbType.Int, 8, MemberID);
                    pl.addParameter("@Amount", System.Data.SqlDbType.Int, 8, arr[4]);
                    // IsMeal is always stored as 0 for this page.
                    pl.addParameter("@IsMeal", System.Data.SqlDbType.Int, 8, 0);
                    pl.addParameter("@IsHotel", System.Data.SqlDbType.Int, 8, Request.Params["IsShowHotel"]);
                    // ShouldBalance is register fee plus hotel fee, for example 800 + 300 = 1100;
                    // lunch and hotel-meal fees are not added.
                    pl.addParameter("@ShouldBalance", System.Data.SqlDbType.Decimal, 20, PublicFuction.CStrToDec(arr[5]) + PublicFuction.CStrToDec(arr[6]));
                    pl.addParameter("@HotelFee", System.Data.SqlDbType.Decimal, 20, arr[6]);
                    pl.addParameter("@lunchFee", System.Data.SqlDbType.Decimal, 20, arr[8]);
                    pl.addParameter("@RegisterFee", System.Data.SqlDbType.Decimal, 20, arr[5]);
                    pl.addParameter("@HotelMealsFee", System.Data.SqlDbType.Decimal, 20, arr[7]);
                    pl.addParameter("@InDate", System.Data.SqlDbType.VarChar, 20, Request.Params["InDate"] == null ? "" : Request.Params["InDate"]);
                    pl.addParameter("@OutDate", System.Data.SqlDbType.VarChar, 20, Request.Params["OutDate"] == null ? "" : Request.Params["OutDate"]);
                    pl.addParameter("@MemberIDs", System.Data.SqlDbType.VarChar, 2000, strMemberIDs.TrimEnd('§'));
                    pl.addParameter("@RegisterCode", System.Data.SqlDbType.VarChar, 100, strConfirmCode);
                    // 0 here means a new registration; a positive value is the record already
                    // checked for ownership above.
                    pl.addParameter("@MemberRegisterID", System.Data.SqlDbType.Int, 8, PublicFuction.CNullToInt(Request.Params["MRegister"]));
                    pl.addParameter("@BankFile", System.Data.SqlDbType.VarChar, 100, PublicFunction.unescape(Request.Params["BankFile"]));
                    pl.addParameter("@ContactName", System.Data.SqlDbType.VarChar, 100, ContactName);
                    pl.addParameter("@CerMailAddr", System.Data.SqlDbType.VarChar, 100, CerMailAddr);
                    pl.addParameter("@ContactMobile", System.Data.SqlDbType.VarChar, 100, ContactMobile);
                    pl.addParameter("@HotelID", System.Data.SqlDbType.VarChar, 100, HotelID);
                    pl.addParameter("@DateList", System.Data.SqlDbType.VarChar, 4000, DateList);
                    pl.addParameter("@CertificateSendType", System.Data.SqlDbType.VarChar, 100, CertificateSendType);
                    pl.addParameter("@CertificateAddress", System.Data.SqlDbType.VarChar, 100, CertificateAddress);
                    pl.addParameter("@InvoiceSendType", System.Data.SqlDbType.VarChar, 100, InvoiceSendType);
                    pl.addParameter("@InvoiceSendAddress", System.Data.SqlDbType.VarChar, 100, InvoiceSendAddress);
                    pl.addParameter("@InvoiceSendPName", System.Data.SqlDbType.VarChar, 100, InvoiceSendPName);
                    pl.addParameter("@InvoiceSendMobile", System.Data.SqlDbType.VarChar, 100, InvoiceSendMobile);
                    pl.addParameter("@CerMailPName", System.Data.SqlDbType.VarChar, 100, CerMailPName);
                    pl.addParameter("@CerMailMobile", System.Data.SqlDbType.VarChar, 100, CerMailMobile);
                    DataTable dt = new DataTable();
                    // An empty result table is reported below as a duplicate registration.
                    COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingRegist", pl, dt);
                    // BillList is turned into a hashtable whose keys carry a 0-based index, such
                    // as "Invoice0" and "BillMoney0", which SaveInvoice walks.
                    var BillList = PublicFunction.Str2HashTable(Request.Params["BillList"]);
                    if (dt.Rows.Count > 0)
                    {
                        // The first cell of the result is the registration ID that the invoices
                        // are linked to.
                        SaveInvoice(BillList, dt.Rows[0][0].ToString());

                        // 445 is written only after the registration returned a row and the
                        // invoices were saved.
                        Response.Write(JsonConvert.SerializeObject(new { status = (int)445 }));
                    }
                    else
                        Response.Write(JsonConvert.SerializeObject(new { status = (int)9010, message = "重复报名" }));

                    Response.End();
                }
                else if (method == "NewList")
                {
                    // Builds a plain HTML table of the people on a registration; text columns are
                    // HTML-encoded, while job and room codes go through GetJobName and
                    // GetHotelName.
                    string strTr = "";
                    DataTable dt = new DataTable();
                    COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                    // Request.QueryString lookups ignore case, so "id" here is the same value as
                    // the "ID" that was ownership-checked.
                    pl.addParameter("@MemberRegisterID", System.Data.SqlDbType.Int, 8, Request.QueryString["id"]);
                    COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", pl, dt);

                    strTr = "<table id=\"MemberList\" class=\"Grid\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">";
                    strTr = strTr + "<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>住宿标准</td></tr>";
                    foreach (DataRow dr in dt.Rows)
                    {
                        strTr = strTr + "<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MemberName"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CardID"])) + "</td><td>" + GetJobName(dr["JobTitle"])
                            + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Mobile"])) + "</td><td>" + GetHotelName(dr["Is_Hotel"]) + "</td></tr>";

                    }
                    strTr = strTr + "</table>";
                    Response.Write(strTr);
                    Response.End();
                }
                else if (method == "edit")
                {
                    // Invoices of kind 1 for this registration; BillUrl and BillRstMark are
                    // removed before serializing, and Remove throws if either column is missing.
                    DataTable dt = new RegisterManagerLib.Meeting_MemberRegister().QueryInvoiceByRegID(ResourceID, 1);
                    dt.Columns.Remove("BillUrl");
                    dt.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(dt);

                    BindSelect();
                    // Carries the registration ID to the page so it can be sent back later as
                    // MRegister.
                    MRegister = ResourceID;

                    // The filter is built from the session user ID, so the session value must
                    // exist or ToString throws.
                    dt = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dt);
                    dt = new RegisterManagerLib.TrainingClass().QueryTrainingClass(" And A.MemberRegisterID=" + ResourceID);
                    TJSON = PublicFunction.Data3Json(dt);
                    dt = new RegisterManagerLib.Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                    TrainJson = PublicFunction.Data3Json(dt);
                    // The registration row drives the flags, delivery fields and the hotel and
                    // date pickers below.
                    dt = new RegisterManagerLib.MemberRegister().GetMemberRigister(ResourceID);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);
                        // tid is placed inside an IN list, so it may hold one class ID or several
                        // separated by commas.
                        string tid = PublicFuction.CNullToStr(dt.Rows[0]["tid"]);
                        DataTable dtHotelList = mBll.GetMeetDPlaces(" and TrainingClassID in (" + tid + ") and StateID=1 and isnull(type,0)=1");
                        // Hotel rows already booked under this registration, used to preselect the
                        // hotel and the stay days.
                        DataTable dtOldHotelList = new RegisterManagerLib.Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=1 and MemberRegisterID=" + ResourceID);
                        // Option value 0 stands for not staying at a hotel.
                        string strList = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                        if (dtHotelList != null && dtHotelList.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtHotelList.Rows.Count; i++)
                            {
                                // A hotel already booked is always listed and selected; other
                                // hotels are listed only when ViewState is "1".
                                if (PublicFuction.CNullToInt(dtHotelList.Rows[i]["HotelID"]) > 0 && dtOldHotelList.Select("HotelID=" + dtHotelList.Rows[i]["HotelID"]).Length > 0)
                                    strList += "<option value=\"" + dtHotelList.Rows[i]["HotelID"] + "\"   selected  >" + dtHotelList.Rows[i]["HotelName"] + "</option>";
                                else if (dtHotelList.Rows[i]["ViewState"].ToString() == "1")
                                    strList += "<option value=\"" + dtHotelList.Rows[i]["HotelID"] + "\">" + dtHotelList.Rows[i]["HotelName"] + "</option>";
                            }
                        }
                        else { }
                        divHotelName.InnerHtml = strList + "</select>";


                        //绑定住宿日期
                        string strDate = "";
                        SystemParamValue sp = new SystemParamValue();
                        int before = 0;
                        int after = 0;
                        // Both offsets come from system parameter 10704015 (items 1 and 2); a
                        // value that does not parse leaves the offset at 0.
                        int.TryParse(sp.getParamValue("10704015", "1"), out before);
                        int.TryParse(sp.getParamValue("10704015", "2"), out after);
                        DateTime ddt = PublicFuction.CStrToDate(dt.Rows[0]["TrainingBeginDate"].ToString()).AddDays(-before);
                        DateTime ddtE = PublicFuction.CStrToDate(dt.Rows[0]["TrainingEndDate"].ToString()).AddDays(after);
                        // The +1 keeps both ends: a three-day class with before = 1 and after = 1
                        // gives 5 checkboxes; if the end falls before the start, no checkbox is
                        // made.
                        int days = (ddtE - ddt).Days + 1;
                        for (int i = 0; i < days; i++)
                        {
                            string strDateShow = ddt.AddDays(i).ToString("yyyy-MM-dd");
                            string strValShow = ddt.AddDays(i).ToString("yyyyMMdd");
                            // The checkbox value uses the yyyyMMdd form so it can be matched
                            // against HotelDate in the booked rows; a match is rendered checked.
                            if (dtOldHotelList.Select("HotelDate=" + strValShow).Length > 0)
                            {
                                strDate += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + strValShow +
                                    "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + strDateShow + "</label> ";
                            }
                            else
                            {
                                strDate += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + strValShow + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + strDateShow + "</label> ";
                            }
                            // Only the first three boxes get a break after them; the rest follow
                            // on one line.
                            if (i == 2)
                            {
                                strDate += "<br\\>";
                            }
                        }
                        divHotelDays.InnerHtml = strDate;
                        // Flags and delivery fields are copied as strings for the page to read.
                        IsShowCerMailAddr = PublicFuction.CNullToStr(dt.Rows[0]["IsShowCerMailAddr"]);
                        IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                        IsStatus = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);
                        ContactName = PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]);
                        CerMailAddr = PublicFuction.CNullToStr(dt.Rows[0]["CerMailAddr"]);
                        ContactMobile = PublicFuction.CNullToStr(dt.Rows[0]["ContactMobile"]);

                        CertificateSendType = PublicFuction.CNullToStr(dt.Rows[0]["CertificateSendType"]);
                        CertificateAddress = PublicFuction.CNullToStr(dt.Rows[0]["CertificateAddress"]);
                        InvoiceSendType = PublicFuction.CNullToStr(dt.Rows[0]["InvoiceSendType"]);
                        InvoiceSendAddress = PublicFuction.CNullToStr(dt.Rows[0]["InvoiceSendAddress"]);
                        InvoiceSendMobile = PublicFuction.CNullToStr(dt.Rows[0]["InvoiceSendMobile"]);
                        InvoiceSendPName = PublicFuction.CNullToStr(dt.Rows[0]["InvoiceSendPName"]);
                        CerMailPName = PublicFuction.CNullToStr(dt.Rows[0]["CerMailPName"]);
                        CerMailMobile = PublicFuction.CNullToStr(dt.Rows[0]["CerMailMobile"]);
                    }
                    dt = new DataTable();
                    COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                    pl.addParameter("@MemberRegisterID", System.Data.SqlDbType.Int, 8, Request.QueryString["id"]);
                    COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", pl, dt);
                    // NJSON carries the people already on this registration, loaded by the same
                    // procedure NewList uses.
                    NJSON = PublicFunction.Data3Json(dt);
                }
                else if (method == "del")
                {
                    COSystemLib.Base.ReturnCode rc = new RegisterManagerLib.MemberRegister().Delete(ResourceID);
                    // The whole ReturnCode from Delete is serialized as the response body.
                    Response.Write(JsonConvert.SerializeObject(rc));
                    Response.End();
                }
                else if (method == "getoldinfo")
                {
                    // Returns the member's earlier registrations as JSON, filtered by the session
                    // user ID.
                    DataTable dt = new RegisterManagerLib.MemberRegister().GetOldRigister(" and a.MemberID=" + Session["WEBUserID"].ToString());
                    Response.Write(PublicFunction.Data3Json(dt));
                    Response.End();
                }
                else
                {
                    // The default view needs a positive resource ID; otherwise the page renders
                    // with its default field values.
                    if (ResourceID > 0)
                    {
                        BindSelect();
                        BindReg(ResourceID, MemberID);
                        DataTable dt = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        MJSON = PublicFunction.Data3Json(dt);
                        dt = new RegisterManagerLib.Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                        TrainJson = PublicFunction.Data3Json(dt);
                    }
                }
            }


        }

        /// <summary>
        /// Fills the hidden selects from code lists; the last JobTitle entry is relabelled "其他"
        /// ("other"), and selecting index 5 needs at least six entries.
        /// </summary>
        private void BindSelect()
        {
            new COSystemLib.BindData("10400501", JobTitleHidden, 7, "");
            new COSystemLib.BindData("107010015", EducationHidden, 7, "");

            new COSystemLib.BindData("107010020", MajorHidden, 7, ""); //专业

            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
            JobTitleHidden.SelectedIndex = 5;
            new COSystemLib.BindData("10400501", JobTitleHidden2, 7, "");
            JobTitleHidden2.Items[JobTitleHidden2.Items.Count - 1].Text = "其他";
        }

        /// <summary>
        /// 绑定报名情况
        /// </summary>
        /// <param name="id"></param>
        /// <param name="memberID"></param>
        private void BindReg(long id, long memberID)
        {
            // The ID is looked up as a resource row of kind 10600101; with no row, only the
            // "nothing to register" message is shown.
            string strWhere = " And A.KindID='10600101' and A.ID=" + id;
            DataTable dt = new RegisterManagerLib.Resource().Query(strWhere);
            if (dt != null && dt.Rows.Count > 0)
            {
                IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);
                IsShowCerMailAddr = PublicFuction.CNullToStr(dt.Rows[0]["IsShowCerMailAddr"]);
                IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                // Classes under the resource that have Status 0, looked up with the member ID;
                // their JSON goes to the page whether or not any exist.
                DataTable dtClass = new TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                TJSON = PublicFunction.Data3Json(dtClass);
                if (dtClass.Rows.Count > 0)
                {
                    // Only the first class's ID is used to load hotels and the booked-hotel rows,
                    // even when several classes are listed.
                    string strChildID = PublicFuction.CNullToStr(dtClass.Rows[0]["ID"]);
                    DataTable dtHotelList = mBll.GetMeetDPlaces(" and TrainingClassID in (" + strChildID + ") and StateID=1 and isnull(type,0)=1");
                    string strList = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                    if (dtHotelList != null && dtHotelList.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtHotelList.Rows.Count; i++)
                        {
                            // Unlike the edit branch, nothing is preselected; only hotels with
                            // ViewState "1" are offered.
                            if (dtHotelList.Rows[i]["ViewState"].ToString() == "1")
                                strList += "<option value=\"" + dtHotelList.Rows[i]["HotelID"] + "\">" + dtHotelList.Rows[i]["HotelName"] + "</option>";
                        }
                    }
                    else { }
                    divHotelName.InnerHtml = strList + "</select>";

                    DataTable dtOldHotelList = new RegisterManagerLib.Meeting_MemberRegister().GetMHotelList("and type=1 and MemberRegisterID=" + strChildID);
                    //绑定住宿日期
                    string strDate = "";
                    SystemParamValue sp = new SystemParamValue();
                    int before = 0;
                    int after = 0;
                    int.TryParse(sp.getParamValue("10704015", "1"), out before);
                    int.TryParse(sp.getParamValue("10704015", "2"), out after);
                    DateTime ddt = PublicFuction.CStrToDate(dtClass.Rows[0]["TrainingBeginDate"].ToString()).AddDays(-before);
                    DateTime ddtE = PublicFuction.CStrToDate(dtClass.Rows[0]["TrainingEndDate"].ToString()).AddDays(after);
                    int days = (ddtE - ddt).Days + 1;
                    for (int i = 0; i < days; i++)
                    {
                        string strDateShow = ddt.AddDays(i).ToString("yyyy-MM-dd");
                        string strValShow = ddt.AddDays(i).ToString("yyyyMMdd");
                        if (dtOldHotelList.Select("HotelDate=" + strValShow).Length > 0)
                        {
                            strDate += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + strValShow +
                                "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + strDateShow + "</label> ";
                        }
                        else
                        {
                            strDate += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + strValShow + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + strDateShow + "</label> ";
                        }
                        if (i == 2)
                        {
                            strDate += "<br\\>";
                        }
                    }
                    divHotelDays.InnerHtml = strDate;

                    // Each flag column is checked in turn: expired, student limit reached, hotel
                    // limit reached, already registered; the first check that no row passes shows
                    // its message and returns before Repeater1 is bound.
                    DataRow[] C1 = dtClass.Select("OverDate=0");
                    DataRow[] C2 = dtClass.Select("OverStudent=0");
                    DataRow[] C3 = dtClass.Select("OverHotel=0");
                    DataRow[] C4 = dtClass.Select("OverReg=0");
                    if (C1 == null || C1.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的培训已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    else if (C2 == null || C2.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的培训报名人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    else if (C3 == null || C3.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的培训住宿人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    else if ((C4 == null || C4.Length == 0) && RegType != 3)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">您已经报名，如需再增加报名人员，请在已有报名记录中添加！</span><a href='../Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    else
                    {
                        // MemberType 2 needs StatusType of at least 2 and MemberType 1 needs
                        // StatusType of at most 1; any other MemberType passes both checks.
                        int iChildMemberType = PublicFuction.CNullToInt(dtClass.Rows[0]["MemberType"]);
                        if (StatusType < 2 && iChildMemberType == 2)
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">当前报名的培训只允许会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                            return;
                        }
                        else if (StatusType > 1 && iChildMemberType == 1)
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">当前报名的培训只允许非会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                            return;
                        }
                    }

                    // IsRadioTrainingClass "1" makes the class list single-choice radios instead
                    // of checkboxes.
                    bool isRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                    // An extra text column carries the rendered class table into the Repeater row.
                    dt.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                    if (RegType == 3)
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(dtClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0"), isRadio);
                    else
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(dtClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);

                    this.Repeater1.DataSource = dt;
                    this.Repeater1.DataBind();
                }
                else
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                }
            }
            else
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
            }
        }

        /// <summary>
        /// Renders the selectable classes as a table; an empty array returns only the expired
        /// message.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            if (dr.Length < 1)
            {
                sb1.Append("<div class=\"red\">当前报名的培训已过期</div>");
                return sb1.ToString();
            }
            sb1.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            sb1.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>课时</td><th>地点</td><th>收费标准</td>");
            sb1.Append("</tr>");
            bool IsOverStudentsiCnt = false;
            bool bHadSelCnt = false;
            // StudentCount of 0 means the class has no student limit.
            bool bHaveStudentNum = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0 ? true : false;
            for (int i = 0; i < dr.Length; i++)
            {
                sb1.Append("<tr>");
                // A class is full when it has a limit and the limit is at most RegisterAmount; for
                // example a limit of 30 with 30 registered is full.
                IsOverStudentsiCnt = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;

                if (isRadio)
                {
                    // With radios, full classes are disabled, and the first class that is not full
                    // is pre-checked; the input's value is the class ID and RID holds its resource
                    // ID.
                    sb1.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (IsOverStudentsiCnt ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" " + (!bHadSelCnt && !IsOverStudentsiCnt ? "checked" : "") + " /></td>");
                    bHadSelCnt = !IsOverStudentsiCnt ? true : bHadSelCnt;
                }
                else
                {
                    // Checkboxes are never disabled, but only the first class that is not full
                    // starts checked, just as with radios.
                    sb1.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\"  name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\"  " + (!bHadSelCnt && !IsOverStudentsiCnt ? "checked" : "") + "/> </td>");
                    bHadSelCnt = !IsOverStudentsiCnt ? true : bHadSelCnt;
                }

                sb1.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + ((!dr[i]["Remark"].ToString().Trim().Equals("")) ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                sb1.Append("<td  style='text-align:left;'>" + (dr[i]["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyDate"].ToString()) + "</td>");
                sb1.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // Discounted prices show when the session marks the user as a member or as having
                // discount pricing; both session values must be present, or ToString throws.
                if (System.Web.HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1")
                            || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    sb1.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
                }
                else
                {
                    sb1.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }
                sb1.Append("</tr>");
            }
            sb1.Append("</table></div>");
            return sb1.ToString();
        }

        /// <summary>
        /// Maps room choice codes: 1 single room, 2 twin room, anything else (including null) "not
        /// staying".
        /// </summary>
        public string GetHotelName(object type)
        {
            switch (PublicFuction.CNullToInt(type))
            {
                case 1:
                    return "标准单人间";
                case 2:
                    return "标准双人间";
                default:
                    return "不住";
            }

        }
        /// <summary>
        /// Maps job title codes to display names; codes 12 and 29 both give the same title, and any
        /// unlisted code gives "其他" ("other").
        /// </summary>
        public string GetJobName(object type)
        {
            switch (PublicFuction.CNullToInt(type))
            {
                case 1:
                    return "总经理";
                case 2:
                    return "副总经理";
                case 3:
                    return "部门经理";
                case 4:
                    return "部门副经理";
                case 5:
                    return "管理员";
                case 6:
                    return "区域经理";
                case 7:
                    return "小区/项目经理";
                case 8:
                    return "工程主管";
                case 9:
                    return "保安/保洁/保绿主管";
                case 10:
                    return "业务接待";
                case 11:
                    return "基层人员";
                case 12:
                    return "董事长";
                case 24:
                    return "会长";
                case 25:
                    return "副会长";
                case 26:
                    return "秘书长";
                case 27:
                    return "副秘书长";
                case 28:
                    return "主任";
                case 29:
                    return "董事长";
                default:
                    return "其他";
            }

        }


        /// <summary>
        /// Checks that the chosen hotels have enough free rooms on every chosen date, and sums the
        /// fee per room-night. People are grouped by hotel and date: choice 1 counts one single
        /// room, choice 2 counts half a twin room, and choice 3 counts a whole twin room. For
        /// example, three people choosing 2 for the same hotel and date need 1.5 twin rooms, which
        /// fails when only 1 is free.
        /// </summary>
        private string CheckHotel(string INCID, int iMID, System.Collections.Hashtable ht, decimal dLunchFee, decimal dHotelFee)
        {
            decimal HotelFee = 0.00M, MealFee = 0.00M;

            DataTable dt = new DataTable();
            int i = 1;
            Dictionary<string, Dictionary<string, decimal>> dic = new Dictionary<string, Dictionary<string, decimal>>();
            Dictionary<string, Dictionary<string, decimal>> dic1 = new Dictionary<string, Dictionary<string, decimal>>();

            // Walks indexes 1, 2, ... until "MemberName" is missing; every index present must also
            // carry DateList, Is_Hotel and HotelName, or ToString on null throws.
            while (ht["MemberName" + i] != null)
            {
                // Only a stored "1" adds the lunch fee to MealFee.
                if (ht["IsMeal" + i].ToString() == "1")
                {
                    MealFee += dLunchFee;
                }
                string[] arr1 = ht["DateList" + i].ToString().Split(',');
                // Choice "0" and any code not listed below book nothing.
                if (ht["Is_Hotel" + i].ToString() == "0")
                {
                }
                else if (ht["Is_Hotel" + i].ToString() == "1")
                {
                    if (!dic.ContainsKey(ht["HotelName" + i].ToString()))
                    {
                        dic.Add(ht["HotelName" + i].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (string strarr in arr1)
                    {
                        string sss = strarr;
                        if (!dic[ht["HotelName" + i].ToString()].ContainsKey(sss))
                        {
                            // The first person on a date starts the single-room count at 1; each
                            // later one adds 1.
                            dic[ht["HotelName" + i].ToString()].Add(sss, 1);
                        }
                        else
                        {
                            dic[ht["HotelName" + i].ToString()][sss]++;
                        }
                    }
                }
                else if (ht["Is_Hotel" + i].ToString() == "2")
                {
                    if (!dic1.ContainsKey(ht["HotelName" + i].ToString()))
                    {
                        dic1.Add(ht["HotelName" + i].ToString(), new Dictionary<string, decimal>());

                    }
                    foreach (string strarr in arr1)
                    {
                        string sss = strarr;
                        if (!dic1[ht["HotelName" + i].ToString()].ContainsKey(sss))
                        {
                            // Two people choosing a shared twin room on the same date add up to
                            // one room, 0.5 each.
                            dic1[ht["HotelName" + i].ToString()].Add(sss, 0.50M);
                        }
                        else
                        {
                            dic1[ht["HotelName" + i].ToString()][sss] = decimal.Parse(dic1[ht["HotelName" + i].ToString()][sss].ToString()) + 0.50M;
                        }
                    }
                }
                else if (ht["Is_Hotel" + i].ToString() == "3")
                {
                    if (!dic1.ContainsKey(ht["HotelName" + i].ToString()))
                    {
                        dic1.Add(ht["HotelName" + i].ToString(), new Dictionary<string, decimal>());

                    }
                    foreach (string strarr in arr1)
                    {
                        string sss = strarr;
                        if (!dic1[ht["HotelName" + i].ToString()].ContainsKey(sss))
                        {
                            dic1[ht["HotelName" + i].ToString()].Add(sss, 1);
                        }
                        else
                        {
                            dic1[ht["HotelName" + i].ToString()][sss]++;
                        }
                    }
                }
                i++;
            }
            i = 0;
            string RegWhere = "";
            if (iMID > 0)
            {
                // Rows belonging to this registration are excluded from the used counts, so a new
                // registration (iMID 0) adds no filter.
                RegWhere = " and b.MemberRegisterID not in ( " + iMID + ")";
            }
            string strMsg = "";
            foreach (KeyValuePair<string, Dictionary<string, decimal>> kr in dic)
            {

                // The class ID and the hotel key are converted to Int64 before being placed in the
                // filter, and rows are limited to type 1.
                DataTable dtList = mBll.GetHotelList(" and a.TrainingClassID in (" + PublicFuction.CNullToInt64(INCID) + ") and isnull(a.type,0)=1 and a.HotelID=" + PublicFuction.CNullToInt64(kr.Key), RegWhere);
                foreach (KeyValuePair<string, decimal> kr1 in kr.Value)
                {
                    // The stay date is matched as text against HotelDate; no row for a date means
                    // no rooms were entered for it.
                    DataRow[] C1 = dtList.Select("HotelDate='" + kr1.Key + "'");
                    if (C1 == null || C1.Length == 0)
                    {
                        strMsg = "管理员还未录入酒店房间等信息！";
                        // break leaves only this hotel's date loop; the other hotels are still
                        // checked, and the last message set is the one returned.
                        break;
                    }
                    else
                    {
                        // Free single rooms are SingRoomSum minus SingRoom; for example 10 - 8 = 2
                        // free, so a request for 3 fails with that count in the message.
                        if ((PublicFuction.CNullToDec(C1[0]["SingRoomSum"]) - PublicFuction.CNullToDec(C1[0]["SingRoom"])) < kr1.Value)
                        {
                            strMsg = C1[0]["HotelName"] + "的单人间不足，" + kr1.Key + "可选数量" + (PublicFuction.CNullToDec(C1[0]["SingRoomSum"]) - PublicFuction.CNullToDec(C1[0]["SingRoom"])) + ",请重新选择！";
                            break;
                        }
                        // Adds the per-room fee times the rooms needed, so 1.5 twin rooms at 200
                        // add 300.
                        HotelFee += dHotelFee * kr1.Value;
                    }

                }
            }

            foreach (KeyValuePair<string, Dictionary<string, decimal>> kr in dic1)
            {
                DataTable dtList = mBll.GetHotelList(" and a.TrainingClassID in (" + PublicFuction.CNullToInt64(INCID) + ") and isnull(a.type,0)=1 and a.HotelID=" + PublicFuction.CNullToInt64(kr.Key), RegWhere);
                foreach (KeyValuePair<string, decimal> kr1 in kr.Value)
                {
                    DataRow[] C1 = dtList.Select("HotelDate='" + kr1.Key + "'");
                    if (C1 == null || C1.Length == 0)
                    {
                        strMsg = "管理员还未录入酒店房间等信息！";
                        break;
                    }
                    else
                    {
                        // Twin rooms are checked the same way using StandRoomSum minus StandRoom.
                        if ((PublicFuction.CNullToDec(C1[0]["StandRoomSum"]) - PublicFuction.CNullToDec(C1[0]["StandRoom"])) < kr1.Value)
                        {
                            strMsg = C1[0]["HotelName"] + "的双人间不足，" + kr1.Key + "可选数量" + (PublicFuction.CNullToDec(C1[0]["StandRoomSum"]) - PublicFuction.CNullToDec(C1[0]["StandRoom"])) + ",请重新选择！";
                            break;
                        }
                        HotelFee += dHotelFee * kr1.Value;
                    }

                }

            }
            // On success the result reads like "hprice:600,mprice:0", which Page_Load recognises
            // by its "hprice" prefix.
            if (strMsg != "")
            {
                return "人员" + (i + 1).ToString() + strMsg;
            }
            else
                return "hprice:" + HotelFee + ",mprice:" + MealFee;
        }


        /// <summary>
        /// Walks "Invoice0", "Invoice1", ... until the key is missing, saving one invoice per index
        /// through an add-or-update procedure with kind 1, the same kind the edit branch loads
        /// back.
        /// </summary>
        private void SaveInvoice(System.Collections.Hashtable ht, string RegisterID)
        {

            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                int id = 0;
                // An empty or "undefined" ID is sent as 0; any other value must parse as an
                // integer or int.Parse throws.
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    id = int.Parse(ht["Invoice" + i].ToString());
                }
                pl.addParameter("ID", id.ToString());
                // Every index must also carry the five Bill keys, since ToString is called on each
                // value.
                pl.addParameter("BillCompanyName", ht["BillCompanyName" + i].ToString());
                pl.addParameter("BillTaxpayer", ht["BillTaxpayer" + i].ToString());
                pl.addParameter("BillPeopleNum", ht["BillPeopleNum" + i].ToString());
                pl.addParameter("BillMoney", ht["BillMoney" + i].ToString());
                pl.addParameter("BillMail", ht["BillMail" + i].ToString());
                pl.addParameter("kind", "1");
                pl.addParameter("RegisterID", RegisterID);
                COSystemLib.DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", pl);
                i++;
            }
        }
        /// <summary>
        /// Builds "附件：" ("attachment") followed by one link per file row for the given file ID; a
        /// non-positive ID or no rows returns an empty string.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string sList = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // Links are built from the current host with the http scheme, and the stored
                    // URL's leading slashes are trimmed so exactly one '/' separates the host and
                    // the path.
                    sList += "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (sList.Length > 0) sList = "附件：" + sList + "<br />";
            }
            return sList;

        }


    }
}
