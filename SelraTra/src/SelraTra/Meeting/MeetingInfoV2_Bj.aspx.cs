/*
 * Drives the meeting registration page, where the query-string "method" picks the work. Three
 * methods are data calls that write an object-literal reply and end the response: saving a
 * registration ("registeredit"), deleting one ("del") and deleting an invoice
 * ("DeleteInvoiceByID"). "edit" reloads an existing registration into JSON strings, flags and HTML
 * fragments. With no method and a positive ID, BindReg checks whether the member may register and
 * renders the class choices. Saving runs TrainingClassRegisterEdit2, which stores representatives
 * through SaveMember2, checks duplicates and hotel capacity, calls the register procedure, then
 * SaveInvoice, the service counter and GenerateCode.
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
using COSystemLib;
using RegisterManagerLib;
using COSystemLib.Base;
using System.IO;
using Microsoft.JScript;
using System.Text;
using SelraTra.Common;

namespace SelraTra.Meeting
{
    public partial class MeetingInfoV2_Bj : BasePage
    {
        /// <summary>
        /// These start as empty JSON array text and keep it on any path that does not fill them.
        /// MJSON gets member data, TJSON training class rows, NJSON representatives and BillJSON
        /// invoices.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        
        /// <summary>
        /// Holds the registration row on the edit path, or the company information on the
        /// new-registration path.
        /// </summary>
        protected string TrainJson = "[]";
        /// <summary>
        /// Display flags default to "0". They are copied as strings from the registration row in
        /// edit, or from the resource row in BindReg.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string HotelDateModify = "0";
        protected string IsHotelFeeUnion = "0";
        protected string IsShowMeals = "0";
        protected string IsShowVisit = "0";
        protected string IsMeetSite = "0";
        protected string IsInvoice = "0";
        protected string IsWMeal = "0";
        /// <summary>
        /// Set to the cid value on the edit path only.
        /// </summary>
        protected long MRegister = 0; //会议报名ID
        protected string IsStatus = "0";
/// <summary>
/// Raw "method" query-string value. Every branch of Page_Load compares against it.
/// </summary>
protected string method ="";
        /// <summary>
        /// Invoice header values, filled from the registration row on the edit path.
        /// </summary>
        protected  string BillType ="";
        protected  string BillMail ="";
        protected  string BillTaxpayer ="";
        protected  string BillAddress ="";
        protected  string BillCredit ="";

        /// <summary>
        /// The flag comes from the registration or resource row. fileAttach comes from the training
        /// class row on the edit path.
        /// </summary>
        protected string IsShowFileAttach = "";
        protected string fileAttach = "";

        /// <summary>
        /// Default wording, replaced when RegType is 1 or 6. BindReg inserts it into the
        /// member-type refusal messages.
        /// </summary>
        private string huiyuanmingcheng = "协办";
        
        /// <summary>
        /// Shared instance used for place and hotel lookups, the duplicate check and the register
        /// call. Other calls in this class create their own Meeting_MemberRegister instances.
        /// </summary>
        RegisterManagerLib.Meeting_MemberRegister mBll = new RegisterManagerLib.Meeting_MemberRegister();
        public RegisterManager.CompanyMember.CompanyMember member = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Read only by GetMemberTypeName to load member-type names.
        /// </summary>
        COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// Reads the request and takes exactly one action branch. The ownership check runs first,
        /// outside the postback test.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Switches the wording used in later refusal messages before any branch renders text.
            if( RegType ==1 || RegType ==6) {
                huiyuanmingcheng = "会员";
            }
            
            LeftMenu1.MemberServices = MemberServices;
            // Resource (meeting) ID from the "ID" query value. Only a positive value reaches the
            // new-registration branch at the end.
            long ResourceID = COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]);

            long MemberID = COSystemLib.Base.PublicFuction.CNullToInt64(Session["WebUserID"]);
            // Registration ID from "cid". It is used by edit and by the ownership check when
            // method is not registeredit.
            long ID = COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            method = Request.QueryString["method"];
            // For registeredit the registration ID comes from the MID request value, which may be
            // form or query. Otherwise it is cid. A registeredit with MID 0 is a new registration
            // and skips the ownership check below.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : ID;
            // Editing, or saving over an existing registration, is allowed only when
            // IsMyTrainingClass accepts regID. Otherwise a -1 reply is written and the response
            // ends before any branch runs.
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !new RegisterManagerLib.Meeting_MemberRegister().IsMyTrainingClass(regID))
            {
                // Replies are object literals whose text is passed through escape. Backslashes are
                // then doubled so they stay literal inside the quoted string.
                Response.Write("{value:-1,text:\"" + GlobalObject.escape("无权操作该记录").Replace("\\", "\\\\") + "\"}");
                Response.End();
                return;
            }
            // Every branch below runs only on a non-postback request.
            if (!Page.IsPostBack)
            {
                // Deletes one invoice row. The delete runs only when IsMyInvoice accepts the
                // billID; otherwise a -1 code is returned. The reply carries the code and summary.
                if (method == "DeleteInvoiceByID")
                {
                    long billId = PublicFuction.CNullToInt64(Request.Params["billID"]);

                    // The statement text is built before the ownership test but executed only when
                    // IsMyInvoice is true.
                    string strSQL = "delete register_invoice where id=" + billId;
                    //只删除当前会员自己报名的发票
                    ReturnCode er = new RegisterManagerLib.Meeting_MemberRegister().IsMyInvoice(billId) ? DataSource.Execute(strSQL.ToString(), null) : new ReturnCode(-1, "无权操作该记录");
                    Response.Write("{value:" + er.Code + ",Summary:" + er.Summary + "}");
                    Response.End();
                }
                else if (method == "edit")
                {
                    // Loads an existing registration. The list controls are bound first, then the
                    // member, the class rows, the invoices and the registration itself are turned
                    // into JSON.
                    BindSelect();
                    MRegister = ID;
                    DataTable DdataSourceM = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = COSystemLib.Base.PublicFunction.Data3Json(DdataSourceM);

                    // The first row of this class query supplies fileAttach, the meal prices and
                    // the study and training dates used further down.
                    DataTable DdataSource = new RegisterManagerLib.Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + ID);
                    TJSON = COSystemLib.Base.PublicFunction.Data3Json(DdataSource);
                    //查找会议发票信息
                    DataTable dtbillInfo = new RegisterManagerLib.Meeting_MemberRegister().QueryInvoiceByRegID(ID, 0);
                    BillJSON = COSystemLib.Base.PublicFunction.Data3Json(dtbillInfo);
                    fileAttach = DdataSource.Rows[0]["fileAttach"].ToString();
                    LunchFee.Value = COSystemLib.Base.PublicFuction.CNullToDec(DdataSource.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = COSystemLib.Base.PublicFuction.CNullToDec(DdataSource.Rows[0]["HotelMealsPrice"]).ToString();
                    // The registration row carries the display flags, invoice header, warm tips
                    // and TrainingClassID read below.
                    DataTable qDdataSource = new RegisterManagerLib.Meeting_MemberRegister().GetMemberRigister(ID);
                    TrainJson = COSystemLib.Base.PublicFunction.Data3Json(qDdataSource);
                    // Newlines in the tips become HTML line breaks so the text keeps its layout
                    // inside the div.
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(qDdataSource.Rows[0]["WarmTips"]).Replace("\n","<br/>");
                    // Hotel nights already booked for this registration. They are used below to
                    // pre-check day boxes and preselect the hotel.
                    DataTable HotelDT = new RegisterManagerLib.Meeting_MemberRegister().GetMHotelList(" and MemberRegisterID=" + ID);
                    if (qDdataSource != null && qDdataSource.Rows.Count > 0)
                    {
                        IsShowFileAttach = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsShowFileAttach"]);
                        BillType = PublicFuction.CNullToStr(qDdataSource.Rows[0]["BillType"]);
                        BillTaxpayer = PublicFuction.CNullToStr(qDdataSource.Rows[0]["BillTaxpayer"]);
                        BillAddress = PublicFuction.CNullToStr(qDdataSource.Rows[0]["BillAddress"]);
                        BillCredit = PublicFuction.CNullToStr(qDdataSource.Rows[0]["BillCredit"]);
                        IsShowHotel = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(qDdataSource.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsHotelFeeUnion"]);
                        IsShowMeals = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsShowMeals"]);
                        IsShowVisit = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsShowVisit"]);
                        IsMeetSite = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsMeetSite"]);
                        IsInvoice = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsInvoice"]);
                        IsWMeal = PublicFuction.CNullToStr(qDdataSource.Rows[0]["IsWMeal"]);
                        IsStatus = PublicFuction.CNullToStr(qDdataSource.Rows[0]["Status"]);
                        // The date controls receive the study dates as stored text. The same text
                        // is parsed below to build the night list.
                        InDate.Value = DdataSource.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = DdataSource.Rows[0]["StudyDateEnd"].ToString();
                        string str = "";
                        // Night range covers two days before the start through two days after the
                        // end. Example: start day D and end D+3 give outdate D+5, a difference of
                        // 5 days and Days = 6. The loop then runs i = -2..6, nine boxes from D-2
                        // to D+6. TimeSpan.Days drops any part day.
                        DateTime indate = PublicFuction.CStrToDate(DdataSource.Rows[0]["StudyDate"].ToString());
                        DateTime outdate = PublicFuction.CStrToDate(DdataSource.Rows[0]["StudyDateEnd"].ToString()).AddDays(2);
                        int Days = new TimeSpan(outdate.Ticks - indate.Ticks).Days + 1;

                        for (int i = -2; i <= Days; i++)
                        {
                            string dd = indate.AddDays(i).ToString("yyyy-MM-dd");
                            string dd1 = indate.AddDays(i).ToString("yyyyMMdd");
                            // The yyyyMMdd value goes into the filter unquoted, so it is compared
                            // as a number against HotelDate. A match marks the box checked.
                            if (HotelDT.Select("HotelDate=" + dd1).Length > 0)
                            {
                                str += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dd1 + "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + dd + "</label> ";
                            }
                            else
                            {
                                str += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dd1 + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + dd + "</label> ";
                            }
                            // Inserts a break after the box for i = 2, the fifth box, so the first
                            // row covers the days up to the study start plus two.
                            if (i == 2)
                            {
                                str += "<br\\>";
                            }
                        }
                        divHotelDays.InnerHtml = str;
                        //绑定酒店地点
                        string TrainingClassID = PublicFuction.CNullToStr(qDdataSource.Rows[0]["TrainingClassID"]);

                        // Places for the class limited to StateID 1 and a null or zero type.
                        DataTable newdDataSource = mBll.GetMeetDPlaces(" and TrainingClassID in (" + TrainingClassID + ") and StateID=1 and isnull(type,0)=0 ");

                        // The option with value 0 stands for no hotel. Only this edit version
                        // calls HotelNameChange on change.
                        string sHotelName = "<select id=\"HotelName\" onchange='HotelNameChange()' ><option value=\"0\">不住宿酒店</option>";
                        if (newdDataSource != null && newdDataSource.Rows.Count > 0)
                        {
                            for (int i = 0; i < newdDataSource.Rows.Count; i++)
                            {
                                // A hotel this registration already uses is shown and selected
                                // whatever its ViewState. Others are listed only when ViewState is
                                // "1", so a booked hidden hotel still appears.
                                if (PublicFuction.CNullToInt(newdDataSource.Rows[i]["HotelID"]) > 0 && HotelDT.Select("HotelID=" + newdDataSource.Rows[i]["HotelID"]).Length > 0)
                                {
                                    sHotelName += "<option value=\"" + newdDataSource.Rows[i]["HotelID"] + "\"   selected  >" + newdDataSource.Rows[i]["HotelName"] + "</option>";
                                }
                                else
                                {
                                    if (newdDataSource.Rows[i]["ViewState"].ToString() == "1")
                                    {
                                        sHotelName += "<option value=\"" + newdDataSource.Rows[i]["HotelID"] + "\">" + newdDataSource.Rows[i]["HotelName"] + "</option>";
                                    }
                                }
                            }
                        }
                        else
                        {
                        }
                        divHotelName.InnerHtml = sHotelName + "</select>";
                        //绑定就餐时间
                        string mealsTime = "";
                        // Meal dates run from TrainingBeginDate through TrainingEndDate inclusive,
                        // each followed by a full-width semicolon. Example: begin D and end D+2
                        // give menddays 2 and three dates.
                        DateTime Mbegindate = PublicFuction.CStrToDate(DdataSource.Rows[0]["TrainingBeginDate"].ToString());
                        DateTime Menddate = PublicFuction.CStrToDate(DdataSource.Rows[0]["TrainingEndDate"].ToString());
                        int menddays = new TimeSpan(Menddate.Ticks - Mbegindate.Ticks).Days;
                        for (int i = 0; i <= menddays; i++)
                        {
                            mealsTime += Mbegindate.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }
                        divTrainDays.InnerHtml = mealsTime;

                    }
                    // Representatives of this registration come from a stored procedure into
                    // dtStudent, then NJSON. The return code is not inspected.
                    DataTable dtStudent = new DataTable();
                    ParameterList parameters = new ParameterList();
                    parameters.addParameter("@MemberRegisterID", System.Data.SqlDbType.Int, 8, ID);
                    ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", parameters, dtStudent);
                    NJSON = COSystemLib.Base.PublicFunction.Data3Json(dtStudent);
                }
                else if (method == "registeredit")
                {
                    // These locals share names with the page fields and controls (BillCredit,
                    // InDate, LunchFee and others), so inside this block they hide them. The
                    // fields keep their defaults.
                    string BillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string BillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string BillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string BillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);
                    string TCID = PublicFuction.CNullToStr(Request.Params["INCID"]);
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
                    string BillMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);
                    string fileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);
                    // Arguments are positional and must follow the parameter order of
                    // TrainingClassRegisterEdit2 exactly. Swapping two strings would store values
                    // in the wrong columns.
                    string str = TrainingClassRegisterEdit2(TCID, MID, BillList, StudentID, IsHotel, IsMeal, IsVisit, InDate, OutDate, QRCodeSaveDir, LunchFee, HotelMealsFee,
                        BankValue, InvoiceName, InvoiceContent, DateList, Days, hotelID, BillCredit, BillType, BillTaxpayer, BillAddress,BillMail, fileAttach);

                    // The save result is the whole response. Ending here keeps the page markup out
                    // of the reply.
                    Response.Write(str);
                    Response.End();
                    
                }
                else if (method == "del")
                {
                    // Deletion goes through DelMemberRegister, which does its own ownership check,
                    // because "del" is not covered by the check above.
                    string str = DelMemberRegister(PublicFuction.CNullToInt64(Request.Params["ID"]));
                    Response.Write(str);
                    Response.End();
                }
                else if (ResourceID > 0)
                {
                    // New registration for a resource. BindSelect and BindReg run first, then
                    // member and company data become JSON. MJSON uses Data2Json here where edit
                    // uses Data3Json.
                    BindSelect();
                    BindReg(ResourceID, MemberID);
                    DataTable DdataSource = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = COSystemLib.Base.PublicFunction.Data2Json(DdataSource);
                    DataTable dtCompany = new RegisterManagerLib.Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                    TrainJson = COSystemLib.Base.PublicFunction.Data3Json(dtCompany);
                }
            }
        }



        //删除发票信息（编辑时候调用）
        public string DeleteInvoiceByID(long id)
        {
            // Executes the delete directly and returns code and summary joined by '#' and escaped.
            // This is a different reply shape from the Page_Load invoice branch.
            string strSQL = "delete register_invoice where id=" + id;
            ReturnCode er = DataSource.Execute(strSQL.ToString(), null);
            return GlobalObject.escape(er.Code + "#" + er.Summary);
        }

        private void BindSelect()
        {
            // Each BindData constructor is called for its effect on the given list; the d1..d3
            // instances are not used afterward. The last Education item is then dropped, which
            // throws if the list is empty.
            BindData d1 = new BindData("5",EducationHidden,7,"6");
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count-1);

            BindData d2 = new BindData("10400562",MajorHidden,7,"");
            // Relabels the last bound item. This throws when binding leaves the list empty.
            MajorHidden.Items[MajorHidden.Items.Count-1].Text="其他";

            // Selection is set before d3 binds the job title list.
            JobTitleHidden.SelectedIndex = 4;
            BindData d3 = new BindData("10400501", JobTitleHidden, 7,"");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";

        }
        private void BindReg(long id, long memberID)
        {
            //查询最新的会议
            string sqlCondition = " And A.KindID='10600103' and A.ID=" + id;
            // Loads the resource only when it belongs to the given kind and ID. No row means
            // nothing can be registered, and the flags stay "0".
            DataTable DdataSource = new RegisterManagerLib.Resource().Query(sqlCondition);
            if (DdataSource == null || DdataSource.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
            // Same flags as the edit path, but read from the resource row instead of a
            // registration.
            IsShowFileAttach = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsShowFileAttach"]);
            IsShowHotel = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsShowHotel"]);
            HotelDateModify = PublicFuction.CNullToStr(DdataSource.Rows[0]["HotelDateModify"]);
            IsHotelFeeUnion = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsHotelFeeUnion"]);
            IsShowMeals = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsShowMeals"]);
            IsShowVisit = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsShowVisit"]);
            IsMeetSite = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsMeetSite"]);
            IsInvoice = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsInvoice"]);
            IsWMeal = PublicFuction.CNullToStr(DdataSource.Rows[0]["IsWMeal"]);
            divWarmTips.InnerHtml = PublicFuction.CNullToStr(DdataSource.Rows[0]["WarmTips"]).Replace("\n", "<br/>");
            // Classes of this resource with status 0, for this member. They drive TJSON, the date
            // blocks and the eligibility checks.
            DataTable rcDataSource = new RegisterManagerLib.Meeting_TrainingClass().GetByResourceID(id,memberID, " And A.Status IN(0) ");
            
            // TJSON is filled even when no class is found, giving an empty array.
            TJSON = COSystemLib.Base.PublicFunction.Data3Json(rcDataSource);

            // Builds the same night boxes, hotel list and meal dates as the edit path, from the
            // first class row. Here every box is disabled and unchecked, and no hotel is
            // preselected.
            if (rcDataSource.Rows.Count > 0)
            {
                InDate.Value = rcDataSource.Rows[0]["StudyDate"].ToString();
                OutDate.Value = rcDataSource.Rows[0]["StudyDateEnd"].ToString();
                LunchFee.Value = PublicFuction.CNullToDec(rcDataSource.Rows[0]["LunchPrice"]).ToString();
                HotelMealsFee.Value = PublicFuction.CNullToDec(rcDataSource.Rows[0]["HotelMealsPrice"]).ToString();
                string str = "";

                DateTime indate = PublicFuction.CStrToDate(rcDataSource.Rows[0]["StudyDate"].ToString());
                DateTime outdate = PublicFuction.CStrToDate(rcDataSource.Rows[0]["StudyDateEnd"].ToString()).AddDays(2);
                // Same arithmetic as the edit path: start D and end D+3 give Days = 6 and nine
                // boxes from D-2 to D+6.
                int Days = new TimeSpan(outdate.Ticks - indate.Ticks).Days+1;
               
                for (int i = -2; i <= Days; i++)
                {
                    string dd = indate.AddDays(i).ToString("yyyy-MM-dd");
                    string dd1 = indate.AddDays(i).ToString("yyyyMMdd");
                    str += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dd1 + "\" type=\"checkbox\" disabled=\"disabled\" /><label for=\"HoteDay_" + i + "\">" + dd + "</label> ";

                }
                divHotelDays.InnerHtml = str;
                // The first class row's ID alone selects the places, unlike edit, which uses the
                // registration's TrainingClassID text.
                string TrainingClassID = PublicFuction.CNullToStr(rcDataSource.Rows[0]["ID"]);

                DataTable newdDataSource = mBll.GetMeetDPlaces(" and TrainingClassID in (" + TrainingClassID + ") and StateID=1  and isnull(type,0)=0");

                string sHotelName = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                if (newdDataSource != null && newdDataSource.Rows.Count > 0)
                {
                    for (int i = 0; i < newdDataSource.Rows.Count; i++)
                    {
                        // Only places with ViewState "1" are offered, since there is no existing
                        // booking to keep.
                        if (newdDataSource.Rows[i]["ViewState"].ToString() == "1")
                        {
                            sHotelName += "<option value=\"" + newdDataSource.Rows[i]["HotelID"] + "\">" + newdDataSource.Rows[i]["HotelName"] + "</option>";
                        }
                    }
                }
                else
                {
                }
                divHotelName.InnerHtml = sHotelName + "</select>";
                //就餐时间
                string mealsTime = "";
                DateTime Mbegindate = PublicFuction.CStrToDate(rcDataSource.Rows[0]["TrainingBeginDate"].ToString());
                DateTime Menddate = PublicFuction.CStrToDate(rcDataSource.Rows[0]["TrainingEndDate"].ToString());
                int menddays = new TimeSpan(Menddate.Ticks - Mbegindate.Ticks).Days;
                for (int i = 0; i <= menddays; i++)
                {
                    mealsTime += Mbegindate.AddDays(i).ToString("yyyy-MM-dd") + "；";
                }
                divTrainDays.InnerHtml = mealsTime;
            }

            // The checks run in order: date, prior registration (skipped for RegType 3), student
            // count, hotel count, then member type. Each needs at least one row with the flag at
            // zero, not necessarily the same row. The first failure shows a message and returns,
            // so Repeater1 is never bound.
            if (rcDataSource.Rows.Count > 0)
            {
                // DataTable.Select returns an empty array when nothing matches, so the Length test
                // is what decides.
                DataRow[] drs = rcDataSource.Select("OverDate=0");
                if (drs==null || drs.Length==0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                if (RegType != 3)//非商务会员继续判断是否已报名
                {
                    drs = rcDataSource.Select("OverReg=0");
                    if (drs == null || drs.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }
                drs = rcDataSource.Select("OverStudent=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                drs = rcDataSource.Select("OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // The first class row alone sets the member-type rule. CMemberType is wrapped in
                // commas so that ",3," matches only the whole item 3. For example, "3,5" becomes
                // ",3,5," and does not match 13.
                int MemberType = PublicFuction.CNullToInt(rcDataSource.Rows[0]["MemberType"]);
                //约定上级单位 salesmemberID
                string CMemberType = ","+PublicFuction.CNullToStr(rcDataSource.Rows[0]["CMemberType"])+",";
                // With MemberType 2, a StatusType below 2 is refused outright. Otherwise
                // StatusType must appear in the list. Example: list "2,4" and StatusType 3 is
                // refused, and the message names types 2 and 4. With MemberType 1, any StatusType
                // above 1 is refused.
                if(StatusType<2 && MemberType == 2) {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，只允许"+huiyuanmingcheng+"单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                if (MemberType == 2 && CMemberType.Contains("," + StatusType.ToString() + ","))
                {
                    //允许组织机构代码单位参加
                }
                else if (MemberType == 2)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，只允许"+GetMemberTypeName(CMemberType)+"参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                if (StatusType>1 && MemberType == 1)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，只允许非"+huiyuanmingcheng+"单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                drs = rcDataSource.Select("OverHotel=0");
                if (drs == null || drs.Length == 0)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前报名的会议，住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // The resource decides whether the choice table uses radios or checkboxes. The
                // table is stored as a new string column so the Repeater can bind it like any
                // other field.
                bool isRadio = (DdataSource.Rows[0]["IsRadioTrainingClass"].ToString() == "1");
                DdataSource.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                // RegType 3 keeps classes the member already registered for, matching the OverReg
                // check skipped above.
                if (RegType == 3)
                    DdataSource.Rows[0]["TrainingClass"] = GetTrainingClass(rcDataSource.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), isRadio);
                else
                    DdataSource.Rows[0]["TrainingClass"] = GetTrainingClass(rcDataSource.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);
                Repeater1.DataSource = DdataSource;
                Repeater1.DataBind();
            }
            else
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
            }
        }
        /// <summary>
        /// 获取指定会员类型Str
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Loads the member-type parameters with ParamFlag 1. It appends the name of each whose
            // ID appears comma-wrapped in str, adding a suffix and a comma to each, and trims the
            // last comma. With no match the result is empty.
            string memberTypeName = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow dr in dt.Rows)
            {
                string s = PublicFuction.CNullToStr(dr["ParamValueID"]);
                if(str.IndexOf(","+s+",")>=0)
                    memberTypeName += dr["ParamValueName"] + "单位,";
            }

            return memberTypeName.TrimEnd(',');
        }
        //行业人员用
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            // Builds the HTML table of selectable classes; every input uses the name CID, the
            // class ID as value and the resource ID in an RID attribute. No rows gives a single
            // message div instead.
            StringBuilder sb = new StringBuilder();
            if (dr.Length < 1)
            {
                sb.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return sb.ToString();
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            sb.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>会议时间</td><th >会议地点</td><th style='width:60px'>收费标准</td>");
            sb.Append("</tr>");
            bool OverStudent = false;
            //统一处理new
            bool isMultiplerRadio = !(PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0);
            for (int i = 0; i < dr.Length; i++)
            {
                sb.Append("<tr>");

                // 个人

                if (!isMultiplerRadio)
                {
                    // Example: StudentCount 30 and RegisterAmount 30 disable the radio, while
                    // RegisterAmount 29 leaves it enabled. A later row with StudentCount 0 is
                    // never disabled.
                    OverStudent = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"])) ? true : false;
                    sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (OverStudent ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    if (isRadio)
                    {
                        sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    else
                    {
                        sb.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");

                    }
                }

                // The remark is shown under the class name only when it is not blank after
                // trimming.
                sb.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                sb.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"].ToString() + "-" + dr[i]["StudyDateEnd"].ToString() + "</td>");
                sb.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // The discount price is shown when the session marks the user as a member or as
                // having a discount price. Otherwise the list price is shown.
                if (System.Web.HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1")||Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    sb.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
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

        public string GetFileList(object oFile)
        {
            string strFileList = "";
            // Only a positive file ID queries System_File. Each row becomes a link on the current
            // host, with leading slashes trimmed from URL to avoid a double slash.
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string strSQL = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable Records = new DataTable();
                DataSource.Query(strSQL, null, Records);
                foreach (DataRow dr in Records.Rows)
                {
                    strFileList += "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                // The label prefix is added only when at least one link was built, so an empty
                // result stays empty.
                if (strFileList.Length > 0)
                    strFileList = "附件：" + strFileList + "<br />";
            }
            return strFileList;
        }

        public string TrainingClassRegisterEdit2(string INCID, string MID, string BillList, string StudentID
            , string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir, string LunchFee, string HotelMealsFee
            , string BankValue, string InvoiceName, string InvoiceContent,
            string DateList, string Days, string hotelID, string BillCredit, string BillType, string BillTaxpayer, string BillAddress, string BillMail,string fileAttach)
        {
            // Saves a new registration or updates an existing one and returns an object-literal
            // reply. Representatives are saved first, then the duplicate check, the hotel capacity
            // check, the register procedure, invoices, the counter and the QR code. A positive MID
            // means an update.
            try
            {
                // iMID below 1 marks a new registration. It controls RegisterID generation, the
                // capacity exclusion, the invoice target, the counter and QR creation.
                int iMID = PublicFuction.CNullToInt(MID);//Meeting_MemberRegisterID
                
                //会议ID
                INCID = ToIdList(INCID.Trim(','));
                //保存报名代表
                Hashtable stuID = PublicFunction.Str2HashTable(StudentID);
                // When the student data is not empty, StudentID becomes the comma list of IDs from
                // SaveMember2. Otherwise the raw request value is passed on.
                if (stuID.Count > 0) StudentID = SaveMember2(stuID);
                string[] arrMemberType;
                Hashtable htParams = new Hashtable();
                htParams.Add("@TrainingClassID", INCID.Trim(','));
                htParams.Add("@BillMail", BillMail);
                htParams.Add("@MemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());//学员代表的
                htParams.Add("@StudentID", StudentID);
                htParams.Add("@PayMode", 1);
                htParams.Add("@MemberRegisterID", MID);
                // Only a new registration gets a RegisterID. It is built from the three
                // '&'-separated parts of the role code, with '&' stripped from the confirmed code.
                if (iMID < 1)//新报名时生成报名编号
                {
                    arrMemberType = PublicFuction.GetRoleCode("10601501").Split('&');
                    htParams.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", arrMemberType[0], arrMemberType[1], arrMemberType[2]).Replace("&", ""));
                }

                // Fixed values for the book, delivery and invoice-header fields, which this page
                // never collects.
                htParams.Add("@BuyBook", 2);
                htParams.Add("@ReceiveBookWay", 1);
                htParams.Add("@ReceiveReceiptWay", 1);
                htParams.Add("@IsHotel", IsHotel);
                htParams.Add("@IsMeal", IsMeal);
                htParams.Add("@IsVisit", IsVisit);
                htParams.Add("@InDate", InDate);
                htParams.Add("@OutDate", OutDate);

                htParams.Add("@specialRequirements", "");
                htParams.Add("@agencyId", "0");
                htParams.Add("@billHead", "");
                htParams.Add("@billNeed", "0");
                htParams.Add("@billLinkMan", "");
                htParams.Add("@billPhone", "");
                htParams.Add("@fileAttach", fileAttach);
                htParams.Add("@fileAttachName", fileAttach);
                htParams.Add("@LunchFee", LunchFee);
                htParams.Add("@HotelMealsFee", HotelMealsFee);

                htParams.Add("@BankFile", BankValue);
                htParams.Add("@InvoiceName", InvoiceName);
                htParams.Add("@InvoiceContent", InvoiceContent);
                htParams.Add("@InvoiceInfo", "");
                // The trailing '#' is removed so the procedure gets the same day entries as the
                // capacity loop below.
                htParams.Add("@DateList", DateList.TrimEnd('#'));
                htParams.Add("@Days", COSystemLib.Base.PublicFuction.CNullToInt(Days));
                //check
                int HasRegister = mBll.GetHasRegister(INCID, iMID.ToString(), System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                if(HasRegister>0)
                    return   "{value:-1,text:\"" + GlobalObject.escape("该会议已报名，不允许重复报名！").Replace("\\", "\\\\") + "\"}";
                string Err = "";
                // Place rows for the chosen hotel among the selected classes. With no match, the
                // capacity check is skipped and the hotel name stays empty.
                DataTable MeetDate = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + INCID + ") and HotelID=" + PublicFuction.CNullToInt64(hotelID));
                string strHotelName = "";
                if(MeetDate.Rows.Count > 0)
                {
                    strHotelName = MeetDate.Rows[0]["HotelName"].ToString();
                }
                if (MeetDate != null && MeetDate.Rows.Count > 0)
                {
                    string OldMID = "";
                    
                    if (iMID > 0)
                    {
                        // An update leaves its own registration out of the booked counts, so its
                        // existing rooms are not counted against it.
                        OldMID = " and b.MemberRegisterID not in ( " + iMID + ")";
                    }
                    DataTable HotelDT = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ") and a.HotelID=" + PublicFuction.CNullToInt64(hotelID), OldMID);
                    // Each '#'-separated entry reads date,standard,single. Quotes are stripped
                    // first. The date must match a HotelDate row; the second and third numbers are
                    // compared against standard and single room availability.
                    string[] ArrDate = DateList.Replace("'","").TrimEnd('#').Split('#');
                    string HotelIDs = "";
                    for (int i = 0; i < ArrDate.Length; i++)
                    {
                        string[] Arrstr = ArrDate[i].Split(',');
                        DataRow[] drs = HotelDT.Select("HotelDate='" + Arrstr[0] + "'");
                        if (drs == null || drs.Length == 0)
                        {
                            // A date with no hotel row sets a message and continues. A later
                            // shortage may replace it, and any message left aborts the save.
                            HotelIDs = "管理员还未录入酒店房间等信息！";
                            continue;
                        }
                        // Standard capacity is StandRoomSum * 2 - StandRoom, two places per room.
                        // Single capacity is SingRoomSum - SingRoom. Example: 10 standard rooms
                        // with 17 taken leave 3, so a request of 4 fails. When both fall short,
                        // the combined message wins, and the first shortage ends the loop.
                        if ((PublicFuction.CNullToDec(drs[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drs[0]["StandRoom"])) < Decimal.Parse(Arrstr[1]) && PublicFuction.CNullToDec(drs[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drs[0]["SingRoom"]) < Decimal.Parse(Arrstr[2]))
                        {
                            HotelIDs = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                            break;
                        }
                        if ((PublicFuction.CNullToDec(drs[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drs[0]["StandRoom"])) < Decimal.Parse(Arrstr[1]) )
                        {
                            HotelIDs = "该酒店标间已预定完！";
                            break;
                        }
                        if (PublicFuction.CNullToDec(drs[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drs[0]["SingRoom"]) < Decimal.Parse(Arrstr[2]))
                        {
                            HotelIDs = "该酒店单间已预定完！";
                            break;
                        }
                    }
                    //错误信息
                    if (HotelIDs != "")
                    {
                        return "{value:-1,text:\"" + GlobalObject.escape(HotelIDs).Replace("\\", "\\\\") + "\"}";
                    }
                    
                }
                // The hotel name comes from the first matching place row. It stays empty when
                // there was none or the list was empty.
                htParams.Add("@HotelName", strHotelName);
                htParams.Add("@HotelID", hotelID);
                DataTable Dt = new DataTable();
                // The procedure returns a code and a table. A code of 0 or above is success, and
                // the table then holds registerid and the QR fields.
                ReturnCode rc = mBll.ZzsRegister(htParams, out Dt);
                if (rc.Code >= 0)
                {
                    // Invoices go to the existing registration ID on update, or to the registerid
                    // returned in Dt for a new one.
                    Hashtable htInvoice = PublicFunction.Str2HashTable(BillList);
                    if(iMID>0)
                    {
                        SaveInvoice(htInvoice,iMID.ToString());
                    }
                    else
                    {
                        SaveInvoice(htInvoice, Dt.Rows[0]["registerid"].ToString());
                    }
                    //报名缴费成功后报名数增1
                    if (iMID < 1  ) //非更新报名才增加报名量
                        SelraTra.Common.Util.SetService(1, COSystemLib.Base.PublicFuction.CNullToInt(WEBUserID));

                    //生成二维码
                    if (Dt.Rows.Count > 0 && iMID < 1)
                    {
                        this.GenerateCode(Dt, QRCodeSaveDir);
                    }

                    return "{value:0,text:\"" + GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                // Failure codes map to messages. -9010 names who is already registered. -1000 and
                // -1001 report remaining hotel or student places. Any other code gets the generic
                // text, and the reply carries rc.Code.
                Err = "存储过程执行异常";
                if (rc.Code == -9010)
                {
                    Err = "操作失败。原因："+Dt.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                }
                if (rc.Code == -1000)
                {
                    // Remaining places are capacity minus registered plus this registration's old
                    // amount. Example: HotelCount 50, RegisterCount 48 and OldAmount 2 give 4.
                    int num = PublicFuction.CNullToInt(Dt.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(Dt.Rows[0]["RegisterCount"])
                        +PublicFuction.CNullToInt(Dt.Rows[0]["OldAmount"]);
                    if (num > 0)
                    {
                        Err = "当前报名" + Dt.Rows[0]["Amount"].ToString() + "人，" + "住宿名额只有" + num + "个！请选择下一批！";
                    }
                    else
                        Err = "住宿名额已满！请选择下一批！";
                }
                if (rc.Code == -1001)
                {
                    int num = PublicFuction.CNullToInt(Dt.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(Dt.Rows[0]["RegisterCount"])
                        +PublicFuction.CNullToInt(Dt.Rows[0]["OldAmount"]);
                    if (num > 0)
                    {
                        Err = "当前报名" + Dt.Rows[0]["Amount"].ToString() + "人，" + "本批还可报名" + num + "人！请选择下一批！";
                    }
                    else
                        Err = "本批报名人数已满！请选择下一批！";
                }

                return "{value:" + rc.Code + ",text:\"" + GlobalObject.escape(Err).Replace("\\", "\\\\") + "\"}";
            }
            catch (EvaluateException e)
            {
                // Only EvaluateException, which DataTable.Select raises for a filter it cannot
                // evaluate, becomes a reply. Other exceptions leave the method.
                return "{value:1,text:\"" + GlobalObject.escape(e.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        /// <summary>
        /// 将逗号分隔的ID串规范为数字列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Trims and converts each comma part to a number, then rejoins them. Example: "12, 7"
            // becomes "12,7". Null gives an empty string.
            if (ids == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                sb.Append(PublicFuction.CNullToInt64(part.Trim())).Append(',');
            }
            return sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// 保存发票信息
        /// </summary>
        /// <param name="ht"></param>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            // Reads Invoice0, Invoice1 and onward until a key is missing, so a gap in the
            // numbering ends the loop. An empty or "undefined" ID becomes 0. Any other non-numeric
            // ID makes int.Parse throw. A missing companion field throws on ToString.
            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                ParameterList parameter = new ParameterList();
                int invoiceID = 0;
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    invoiceID = int.Parse(ht["Invoice" + i].ToString());
                }
                parameter.addParameter("@ID", invoiceID.ToString());
                parameter.addParameter("@BillCompanyName", ht["BillCompanyName" + i].ToString());
                parameter.addParameter("@BillTaxpayer", ht["BillTaxpayer" + i].ToString());//纳税人记别号
                parameter.addParameter("@BillPeopleNum", ht["BillPeopleNum" + i].ToString());//数量
                parameter.addParameter("@BillMoney", ht["BillMoney" + i].ToString());//金额
                parameter.addParameter("@BillMail", ht["BillMail" + i].ToString());

                // Every invoice is stored with kind "0" against the RegisterID passed in.
                parameter.addParameter("@kind", "0");
                parameter.addParameter("@RegisterID", RegisterID);

                DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", parameter);
                i++;
            }
        }

        private string SaveMember2(Hashtable ht)
        {
            // Numbering starts at 1 here, unlike SaveInvoice, and stops at the first missing
            // MemberName key. Each representative is stored under the session MemberID with the
            // logged-in user as FatherMemberID.
            int i = 1;
            StringBuilder idlist = new StringBuilder();

            while (ht["MemberName" + i] != null)
            {
                Hashtable htday = new Hashtable();

                htday.Add("MemberID", System.Web.HttpContext.Current.Session["MemberID"].ToString());
                htday.Add("FatherMemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                htday.Add("MemberType", "2");
                htday.Add("ID", PublicFuction.CNullToInt(ht["ID" + i])); //代表ID
                // With no RegisterID for this index, the mobile number is used in its place.
                if (ht["RegisterID" + i] != null)
                    htday.Add("RegisterID", ht["RegisterID" + i]);
                else
                    htday.Add("RegisterID", ht["Mobile" + i]);
                if (ht["MemberName" + i] != null)
                    htday.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null)
                    htday.Add("CardID", ht["CardID" + i]);
                if (ht["Sex" + i] != null)
                    htday.Add("Sex", ht["Sex" + i].ToString());
                if (ht["Education" + i] != null)
                    htday.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null)
                    htday.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null)
                    htday.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null)
                    htday.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                if (ht["Certificate" + i] != null)
                    htday.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null)
                    htday.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null)
                    htday.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null)
                    htday.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null)
                    htday.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null)
                    htday.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null)
                    htday.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null)
                    htday.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null)
                    htday.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null)
                    htday.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null)
                    htday.Add("Phone", ht["Phone" + i]);
                if (ht["Is_Hotel" + i] != null)
                    htday.Add("IsHotel", ht["Is_Hotel" + i]);

                if (ht["IsWMeal" + i] != null)
                    htday.Add("IsWMeal", ht["IsWMeal" + i]);

                // The site key is written with a hyphen, so the client must post "MeetSite-" plus
                // the index.
                if (ht["MeetSite-" + i] != null)
                    htday.Add("MeetSite", ht["MeetSite-" + i]);
                // Company details of the logged-in member are read again for every representative
                // and copied into the Ent fields.
                DataTable dtDefRegInfo = new RegisterManagerLib.Member().Query(" And A.ID=" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                if (dtDefRegInfo != null && dtDefRegInfo.Rows.Count >= 1)
                {
                    htday.Add("EntName", dtDefRegInfo.Rows[0]["MemberName"].ToString());
                    htday.Add("QualificationLevel", dtDefRegInfo.Rows[0]["QualificationLevel"].ToString());
                    htday.Add("EntPostCode", dtDefRegInfo.Rows[0]["PostCode"].ToString());
                    htday.Add("EntAddress", dtDefRegInfo.Rows[0]["Address"].ToString());
                    htday.Add("EntPhone", dtDefRegInfo.Rows[0]["Phone"].ToString());
                    htday.Add("EntFax", dtDefRegInfo.Rows[0]["Fax"].ToString());
                    htday.Add("EntEmail", dtDefRegInfo.Rows[0]["Email"].ToString());
                    htday.Add("ShengFen", dtDefRegInfo.Rows[0]["ShengFen"].ToString());
                }
                ReturnCode rc = new ReturnCode();

                // After a successful save, the ID value held in htday is appended to the list.
                // Failed rows are left out silently.
                rc = new RegisterManagerLib.Member().AddOrEdit(htday, PublicFuction.CNullToInt(ht["ID" + i]));
                if (rc.Code >= 0)
                {
                    idlist.Append(PublicFuction.CNullToInt(htday["ID"]) + ",");
                }
                i++;
            }
            // Drops the trailing comma. With no successful row the builder is empty and Remove(-1,
            // 1) throws.
            idlist.Remove(idlist.Length - 1, 1);
            return idlist.ToString();
        }

        /// <summary>
        /// 生成二维码的函数
        /// </summary>
        /// <param name="dt">从数据库返回来的会员资料组</param>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {
            //二维码只存放在网站目录之内
            if (!SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                // No image is written when the target directory lies outside the application path.
                return;
            }
            //如果目录不存在的话则创建目录
            if (!Directory.Exists(QRCodeSaveDir))
            {
                // Only the first row of dt is encoded. The path is QRCodeSaveDir plus
                // QRCodeImageName by plain concatenation, so the directory text needs its trailing
                // separator. The payload joins RegisterID, MemberName, Content and RegisterDate
                // with '#', after '#' in the first three is replaced by '$', and is escaped before
                // encoding.
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            //实例化编码控件
            QRCodeLib.QRCodeEncoder QRCodeEncoder = new QRCodeLib.QRCodeEncoder(15, 3);

            //添加图像存储目录
            string strQRCodeSavePath = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();

            //将#换成$主要是防止将要存储的字符串当中有#号的出现，如果出现的话会导致出现解析错误以为是分隔符
            string strValue = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"].ToString();
            //编码要存储的字符串
            string EscapeString = GlobalObject.escape(strValue);
            //保存二维码
            QRCodeEncoder.EncodeAndSave(EscapeString, strQRCodeSavePath);
        }

        public string DelMemberRegister(long MemberRegisterID)
        {
            // Deletes only when IsMyTrainingClass accepts the ID. Success replies value 0. Any
            // failure, including the refusal code, replies value 1 with the summary text.
            try
            {
                ReturnCode rc = new RegisterManagerLib.Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new RegisterManagerLib.Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
                if (rc.Code >= 0)
                {
                    return "{value:0,text:\"" + GlobalObject.escape("删除成功").Replace("\\", "\\\\") + "\"}";
                }
                return "{value:1,text:\"" + GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
            }
            catch (EvaluateException e)
            {
                return "{value:1,text:\"" + GlobalObject.escape(e.Message).Replace("\\", "\\\\") + "\"}";
            }
        }








    }
}
