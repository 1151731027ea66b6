/*
 * Runs a meeting sign-up page for the logged-in member, choosing its work from the "method" query
 * value. "edit" reloads one saved registration, with its hotel days, hotel list and training days,
 * into the protected strings and server controls the markup reads. "registeredit" and "del" read
 * request values, save or delete a registration, and write a short {value,text} reply before
 * ending the response. Any other method with a positive ID goes through BindReg and builds a
 * new-registration form. Before "edit" and "registeredit" run, IsMyTrainingClass checks that the
 * registration belongs to the caller, and "del" runs the same check inside DelMemberRegister.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;
using SelraTra.Common;
using System.IO;
using Aspose.Words;
using QRCodeLib;

namespace SelraTra.Meeting
{
    public partial class ZzsMeetingInfo : BasePage
    {
        /// <summary>
        /// MJSON, TJSON, NJSON and TrainJson start as "[]" so the page always emits a valid empty
        /// array when a branch does not fill them.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string TrainJson = "[]";

        /// <summary>
        /// These display flags come from the resource or registration row as strings, so "0" is the
        /// value the page sees when no row was loaded.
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
        /// Set to the registration id only in the "edit" branch and stays 0 for a new sign-up.
        /// </summary>
        protected long MRegister = 0;
        protected string IsStatus = "0";
        /// <summary>
        /// Holds the raw query value so both Page_Load branching and the markup can read it; it is
        /// null when the query has no "method".
        /// </summary>
        protected string method = "";

        protected string BillType = "";
        protected string BillTaxpayer = "";
        protected string BillAddress = "";
        protected string BillCredit = "";

        protected string fileAttach = "";
        protected string IsShowFileAttach = "";

        /// <summary>
        /// One shared business object reused by Page_Load, BindReg and the registration methods.
        /// Several other calls create their own Meeting_MemberRegister instead.
        /// </summary>
        private Meeting_MemberRegister mBll = new Meeting_MemberRegister();
        private SystemParamValue pBll = new SystemParamValue();

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            // CNullToInt64 turns a missing ID, cid or session user into a number, so these values
            // can be compared with 0 even when absent.
            long IdLong = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long memberLong = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long cidLong = PublicFuction.CNullToInt64(Request.QueryString["cid"]);

            method = Request.QueryString["method"];
            // A save names its registration in the MID parameter, while "edit" names it in cid, so
            // the ownership test below gets the id from the right place.
            long regID = method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : cidLong;
            // A "registeredit" with MID 0 is a brand-new registration and skips the ownership
            // test, because there is nothing to own yet. "del" is checked later in
            // DelMemberRegister.
            if ((method == "edit" || (method == "registeredit" && regID > 0)) && !mBll.IsMyTrainingClass(regID))
            {
                // Replies share one shape: a value code and text passed through JScript escape,
                // with any backslash doubled so it survives inside the quoted string.
                Response.Write("{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("无权操作该记录").Replace(@"\", @"\\") + "\"}");
                // Response.End stops the page here, so no form markup follows the error reply.
                Response.End();
                return;
            }
            if (!Page.IsPostBack)
            {
                // Edit mode fills the same form as a new sign-up, but from the saved registration
                // (cid) rather than from a resource ID.
                if (method == "edit")
                {
                    this.BindSelect();
                    // Lets the markup know which registration it is editing.
                    MRegister = cidLong;
                    DataTable dtM = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    this.MJSON = PublicFunction.Data3Json(dtM);
                    DataTable regDT = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + cidLong);
                    this.TJSON = PublicFunction.Data3Json(regDT);

                    // The attachment and fee fields are read from the first class row of the
                    // registration.
                    this.fileAttach = regDT.Rows[0]["fileAttach"].ToString();
                    this.LunchFee.Value = PublicFuction.CNullToDec(regDT.Rows[0]["LunchPrice"]).ToString();
                    this.HotelMealsFee.Value = PublicFuction.CNullToDec(regDT.Rows[0]["HotelMealsPrice"]).ToString();

                    // This row carries the resource-level display flags, invoice details and warm
                    // tips used below. Line breaks in the tips become <br/> for the HTML div.
                    DataTable dt = new Meeting_MemberRegister().GetMemberRigister(cidLong);
                    this.TrainJson = PublicFunction.Data3Json(dt);
                    divWarmTips.InnerHtml = PublicFuction.CNullToStr(dt.Rows[0]["WarmTips"]).Replace("\n", "<br/>");
                    
                    // Hotel nights already booked by this registration, used to pre-check day
                    // boxes and preselect the hotel.
                    DataTable dtMHotel = new Meeting_MemberRegister().GetMHotelList(" and MemberRegisterID=" + cidLong);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        this.IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);

                        this.BillType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
                        this.BillTaxpayer = PublicFuction.CNullToStr(dt.Rows[0]["BillTaxpayer"]);
                        this.BillAddress = PublicFuction.CNullToStr(dt.Rows[0]["BillAddress"]);
                        this.BillCredit = PublicFuction.CNullToStr(dt.Rows[0]["BillCredit"]);

                        this.IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                        this.HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                        this.IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);

                        this.IsShowMeals = PublicFuction.CNullToStr(dt.Rows[0]["IsShowMeals"]);
                        this.IsShowVisit = PublicFuction.CNullToStr(dt.Rows[0]["IsShowVisit"]);
                        this.IsMeetSite = PublicFuction.CNullToStr(dt.Rows[0]["IsMeetSite"]);
                        this.IsInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsInvoice"]);
                        this.IsWMeal = PublicFuction.CNullToStr(dt.Rows[0]["IsWMeal"]);
                        this.IsStatus = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);

                        InDate.Value = regDT.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = regDT.Rows[0]["StudyDateEnd"].ToString();
                        string CheckDays = "";
                        //开始 结束日期
                        int preDay = 0;
                        int lastDay = 0;
                        int.TryParse(new SystemParamValue().getParamValue("10704015", "1"), out preDay);
                        int.TryParse(new SystemParamValue().getParamValue("10704015", "2"), out lastDay);
                        // The offered stay window runs from preDay days before StudyDate to
                        // lastDay days after StudyDateEnd, both turned into date-only strings.
                        string StrDate = PublicFuction.CStrToDate(regDT.Rows[0]["StudyDate"].ToString()).AddDays(-preDay).ToString("yyyy-MM-dd");
                        string EndDate = PublicFuction.CStrToDate(regDT.Rows[0]["StudyDateEnd"].ToString()).AddDays(lastDay).ToString("yyyy-MM-dd");
                        TimeSpan tStart = new TimeSpan(DateTime.Parse(EndDate).Ticks - DateTime.Parse(StrDate).Ticks);
                        // Worked example: with preDay 1 and lastDay 1 and a study period spanning
                        // 2 days, EndDate minus StrDate is 4 days, so countDay is 5 and the loop
                        // below renders boxes for offsets 0 through 5.
                        int countDay = tStart.Days + 1;
                        for (int i = 0; i <= countDay; i++)
                        {
                            string day = DateTime.Parse(StrDate).AddDays(i).ToString("yyyy-MM-dd");
                            // The box shows yyyy-MM-dd but submits yyyyMMdd, the same form
                            // HotelDate is matched against in dtMHotel.
                            string dayValue = DateTime.Parse(StrDate).AddDays(i).ToString("yyyyMMdd");
                            // A day is pre-checked when this registration already has a hotel row
                            // for that HotelDate.
                            if (dtMHotel.Select("HotelDate=" + dayValue).Length > 0)
                            {
                                // Each box gets an id HoteDay_i so its label can point at it, and
                                // every box shares the name HoteDay so the client can collect all
                                // of them.
                                CheckDays += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dayValue + "\" type=\"checkbox\" " + " checked/><label for=\"HoteDay_" + i + "\">" + day + "</label> ";
                            }
                            else
                            {
                                CheckDays += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dayValue + "\" type=\"checkbox\" " + " /><label for=\"HoteDay_" + i + "\">" + day + "</label> ";
                            }

                        }
                        divHotelDays.InnerHtml = CheckDays;

                        string did = PublicFuction.CNullToStr(dt.Rows[0]["TrainingClassID"]);
                        // Lists the hotels linked to the registration's training class with
                        // StateID 1. The first option, value 0, stands for not staying in a hotel.
                        DataTable tblHotelName = mBll.GetMeetDPlaces(" and TrainingClassID in (" + did + ") and StateID=1 ");
                        string HotelValue = "<select id=\"HotelName\"><option value=\"0\">不住宿酒店</option>";
                        if (tblHotelName != null && tblHotelName.Rows.Count > 0)
                        {
                            for (int i = 0; i < tblHotelName.Rows.Count; i++)
                            {
                                // A hotel is marked selected when its HotelID appears among this
                                // registration's booked hotel rows. Rows with no positive HotelID
                                // are never preselected.
                                if (PublicFuction.CNullToInt(tblHotelName.Rows[i]["HotelID"]) > 0 && dtMHotel.Select("HotelID=" + tblHotelName.Rows[i]["HotelID"]).Length > 0)
                                {
                                    HotelValue += "<option value=\"" + tblHotelName.Rows[i]["HotelID"] + "\"   selected  >" + tblHotelName.Rows[i]["HotelName"] + "</option>";
                                }
                                else
                                {
                                    HotelValue += "<option value=\"" + tblHotelName.Rows[i]["HotelID"] + "\">" + tblHotelName.Rows[i]["HotelName"] + "</option>";
                                }
                            }
                        }

                        divHotelName.InnerHtml = HotelValue + "</select>";
                        string Days = "";
                        // The training days list runs from TrainingBeginDate to TrainingEndDate
                        // inclusive. For example, a 2-day gap gives DaysInt 2 and three dates,
                        // each followed by a full-width semicolon.
                        DateTime dtStar = PublicFuction.CStrToDate(regDT.Rows[0]["TrainingBeginDate"].ToString());
                        DateTime dtEnd = PublicFuction.CStrToDate(regDT.Rows[0]["TrainingEndDate"].ToString());
                        int DaysInt = new TimeSpan(dtEnd.Ticks - dtStar.Ticks).Days;

                        for (int i = 0; i <= DaysInt; i++)
                        {
                            Days += dtStar.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }
                        divTrainDays.InnerHtml = Days;
                    }


                    // Loads the participants of this registration through a stored procedure and
                    // hands them to the page as NJSON.
                    DataTable NT = new DataTable();
                    ParameterList NPL = new ParameterList();
                    NPL.addParameter("@MemberRegisterID", SqlDbType.Int, 8, cidLong);
                    ReturnCode NRC = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", NPL, NT);
                    this.NJSON = PublicFunction.Data3Json(NT);
                }
                //* 修改
                else if (method == "registeredit")
                {
                    // Request.Params merges query string, form, cookies and server variables, so
                    // each value can arrive by GET or POST. CNullToStr turns a missing value into
                    // a string.
                    string vBillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string vBillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string vBillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string vBillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);

                    string vTrainingClassID = PublicFuction.CNullToStr(Request.Params["INCID"]);
                    string vMID = PublicFuction.CNullToStr(Request.Params["MID"]);
                    string vStudentID = PublicFuction.CNullToStr(Request.Params["StudentID"]);
                    string vIsHotel = PublicFuction.CNullToStr(Request.Params["IsHotel"]);
                    string vIsMeal = PublicFuction.CNullToStr(Request.Params["IsMeal"]);
                    string vIsVisit = PublicFuction.CNullToStr(Request.Params["IsVisit"]);
                    string vInDate = PublicFuction.CNullToStr(Request.Params["InDate"]);
                    string vOutDate = PublicFuction.CNullToStr(Request.Params["OutDate"]);
                    string vQRCodeSaveDir = PublicFuction.CNullToStr(Request.Params["QRCodeSaveDir"]);
                    string vLunchFee = PublicFuction.CNullToStr(Request.Params["LunchFee"]);
                    string vHotelMealsFee = PublicFuction.CNullToStr(Request.Params["HotelMealsFee"]);

                    string vBankValue = PublicFuction.CNullToStr(Request.Params["BankValue"]);
                    string vInvoiceName = PublicFuction.CNullToStr(Request.Params["InvoiceName"]);
                    string vInvoiceContent = PublicFuction.CNullToStr(Request.Params["InvoiceContent"]);
                    string vDateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string vDays = PublicFuction.CNullToStr(Request.Params["Days"]);
                    string vHotelID = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    string vfileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);

                    // All the work happens in TrainingClassRegisterEdit2. Its {value,text} string
                    // is the whole response.
                    string strResult = TrainingClassRegisterEdit2(vTrainingClassID, vMID, vStudentID, vIsHotel, vIsMeal,
                        vIsVisit, vInDate, vOutDate, vQRCodeSaveDir, vLunchFee, vHotelMealsFee,
                        vBankValue, vInvoiceName, vInvoiceContent, vDateList, vDays, vHotelID,
                        vBillCredit, vBillType, vBillTaxpayer, vBillAddress, vfileAttach
                        );

                    Response.Write(strResult);
                    Response.End();
                }
                else if (method == "del")
                {

                    // Deletion checks ownership again inside DelMemberRegister, since "del" is not
                    // covered by the test at the top of Page_Load.
                    string strResult = DelMemberRegister(PublicFuction.CNullToInt64(Request.Params["ID"]));
                    Response.Write(strResult);
                    Response.End();

                }
                else
                {
                    // With no "method" and no positive ID nothing is loaded, and the page renders
                    // with its default field values.
                    if (IdLong > 0)
                    {
                        this.BindSelect();
                        // BindReg checks whether this member may sign up for the resource and
                        // shows lblMsg when they may not.
                        this.BindReg(IdLong, memberLong);
                        
                        DataTable dtM = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        // The member row goes out through Data2Json here, while the edit branch
                        // uses Data3Json for the same data.
                        this.MJSON = PublicFunction.Data2Json(dtM);


                        // Company details for the logged-in member, passed to the page as
                        // TrainJson.
                        DataTable dt = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());

                        this.TrainJson = PublicFunction.Data3Json(dt);
                    }

                }
            }
        }
        /// <summary>
        /// Fills the hidden education, major and job-title lists from parameter groups through
        /// BindData, then adjusts their last entries. The order matters: each adjustment touches
        /// the list just filled.
        /// </summary>
        private void BindSelect()
        {
            BindData bd5 = new BindData("5", this.EducationHidden, 7, "6");
            // Drops the last education item that BindData added.
            this.EducationHidden.Items.RemoveAt(this.EducationHidden.Items.Count - 1);
            BindData bd4 = new BindData("10400562", this.MajorHidden, 7, "");
            // Renames the last major and job-title entries to "其他" (other).
            this.MajorHidden.Items[this.MajorHidden.Items.Count - 1].Text = "其他";
            this.JobTitleHidden.SelectedIndex = 4;
            BindData bd = new BindData("107020", this.JobTitleHidden, 7, "");
            this.JobTitleHidden.Items[this.JobTitleHidden.Items.Count - 1].Text = "其他";
        }
        /// <summary>
        /// Builds the new-registration form for resource id and member memberID. First it shows the
        /// resource's flags and tips. Then, from the class list, it fills the date, hotel and fee
        /// controls. Last, it runs a series of checks, each of which shows lblMsg and returns as
        /// soon as it fails.
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            // Only resources of kind 10600103 with this ID qualify. If none matches, the page
            // shows the "no meeting or expired" message and nothing else is bound.
            string strWhere1 = " And A.KindID='10600103' and A.ID=" + id;
            DataTable dt = new Resource().Query(strWhere1);

            if (dt == null || dt.Rows.Count <= 0)
            {
                this.lblMsg.Visible = true;
                this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
           
            IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
            HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
            IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
            IsShowMeals = PublicFuction.CNullToStr(dt.Rows[0]["IsShowMeals"]);
            IsShowVisit = PublicFuction.CNullToStr(dt.Rows[0]["IsShowVisit"]);
            IsMeetSite = PublicFuction.CNullToStr(dt.Rows[0]["IsMeetSite"]);
            IsInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsInvoice"]);
            IsWMeal = PublicFuction.CNullToStr(dt.Rows[0]["IsWMeal"]);
            divWarmTips.InnerHtml = PublicFuction.CNullToStr(dt.Rows[0]["WarmTips"]).Replace("\n", "<br/>");
            // Only classes with Status 0 are offered. The member id is passed too, so the Over*
            // columns used below come back from this query.
            DataTable tblClass = new Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
            this.TJSON = PublicFunction.Data3Json(tblClass);
            if (tblClass.Rows.Count > 0)
            {
                // The form's dates and fees come from the first class row even when several
                // classes are listed.
                InDate.Value = tblClass.Rows[0]["StudyDate"].ToString();
                OutDate.Value = tblClass.Rows[0]["StudyDateEnd"].ToString();
                LunchFee.Value = PublicFuction.CNullToDec(tblClass.Rows[0]["LunchPrice"]).ToString();
                HotelMealsFee.Value = PublicFuction.CNullToDec(tblClass.Rows[0]["HotelMealsPrice"]).ToString();
                //住宿天数
                string CheckDays = "";
                //开始 结束日期
                int preDay = 0;
                int lastDay = 0;
                // Same stay window as edit mode (preDay before StudyDate, lastDay after
                // StudyDateEnd), but every day box is disabled and none is pre-checked, since
                // nothing is booked yet.
                int.TryParse(new SystemParamValue().getParamValue("10704015", "1"), out preDay);
                int.TryParse(new SystemParamValue().getParamValue("10704015", "2"), out lastDay);
                string StrDate = PublicFuction.CStrToDate(tblClass.Rows[0]["StudyDate"].ToString()).AddDays(-preDay).ToString("yyyy-MM-dd");
                string EndDate = PublicFuction.CStrToDate(tblClass.Rows[0]["StudyDateEnd"].ToString()).AddDays(lastDay).ToString("yyyy-MM-dd");

                TimeSpan tStart = new TimeSpan(DateTime.Parse(EndDate).Ticks - DateTime.Parse(StrDate).Ticks);
                int countDay = tStart.Days + 1;
                for (int i = 0; i <= countDay; i++)
                {
                    string day = DateTime.Parse(StrDate).AddDays(i).ToString("yyyy-MM-dd");
                    string dayValue = DateTime.Parse(StrDate).AddDays(i).ToString("yyyyMMdd");
                    CheckDays += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + dayValue + "\" type=\"checkbox\" disabled=\"disabled\" /><label for=\"HoteDay_" + i + "\">" + day + "</label> ";
                }
                divHotelDays.InnerHtml = CheckDays;

                // The hotel list here is limited to the first class's ID, and no option is
                // preselected.
                string did = PublicFuction.CNullToStr(tblClass.Rows[0]["ID"]);
                DataTable tblHotelName = mBll.GetMeetDPlaces(" and TrainingClassID in (" + did + ") and StateID=1 ");
                string HotelValue = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                if (tblHotelName != null && tblHotelName.Rows.Count > 0)
                {
                    for (int i = 0; i < tblHotelName.Rows.Count; i++)
                    {
                        HotelValue += "<option value=\"" + tblHotelName.Rows[i]["HotelID"] + "\">" + tblHotelName.Rows[i]["HotelName"] + "</option>";
                    }
                }

                divHotelName.InnerHtml = HotelValue + "</select>";
                string Days = "";
                DateTime dtStar = PublicFuction.CStrToDate(tblClass.Rows[0]["TrainingBeginDate"].ToString());
                DateTime dtEnd = PublicFuction.CStrToDate(tblClass.Rows[0]["TrainingEndDate"].ToString());
                int DaysInt = new TimeSpan(dtEnd.Ticks - dtStar.Ticks).Days;
                
                for (int i = 0; i <= DaysInt; i++)
                {
                    Days += dtStar.AddDays(i).ToString("yyyy-MM-dd") + "；";
                }
                divTrainDays.InnerHtml = Days;
            }
            // The checks run in a fixed order: expired, already registered, student quota, hotel
            // quota, member type. The first check where no class row has its Over flag at 0
            // decides the message shown.
            if (tblClass.Rows.Count > 0)
            {
                DataRow[] dr = tblClass.Select("OverDate=0");
                if (dr == null || dr.Length == 0)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // RegType 3 skips the already-registered check, so such users can sign up again.
                if (RegType != 3)
                {
                    dr = tblClass.Select("OverReg=0");
                    if (dr == null || dr.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在已有记录中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                }

                dr = tblClass.Select("OverStudent=0");
                if (dr == null || dr.Length == 0)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";//由于当前报名的会议报名人数已满！
                    return;
                }

                dr = tblClass.Select("OverHotel=0");
                if (dr == null || dr.Length == 0)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";//由于当前报名的会议住宿人数已满！
                    return;
                }
                
                int memberType = PublicFuction.CNullToInt(tblClass.Rows[0]["MemberType"]);//限制会员类型 0全部，1非协办单位，2协办单位
                // Commas are wrapped around the list so Contains matches whole codes. With
                // CMemberType "2,3", a StatusType of 3 finds ",3,", while 13 looks for ",13," and
                // does not match.
                string memebrTypeCon = "," + PublicFuction.CNullToStr(tblClass.Rows[0]["CMemberType"]) + ",";

                // StatusType below 2 counts as not a co-organizer, so a meeting limited to
                // co-organizers (memberType 2) turns them away. Higher StatusType values must also
                // appear in CMemberType.
                if (this.StatusType < 2 && memberType == 2)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许协办单位参加！</span><a href='Default.aspx'>返回会议首页</a>";//由于当前报名的会议只允许协办单位参加！
                    return;
                }

                if (memberType == 2 && !memebrTypeCon.Contains("," + this.StatusType.ToString() + ","))
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + GetMemberTypeName(memebrTypeCon) + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
                // A meeting limited to non-co-organizers (memberType 1) turns away anyone whose
                // StatusType is above 1.
                if (this.StatusType > 1 && memberType == 1)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许非协办单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }

                dr = tblClass.Select("OverHotel=0");
                if (dr == null || dr.Length == 0)
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";//由于当前报名的会议住宿人数已满！
                    return;
                }


                // IsRadioTrainingClass on the resource row decides between single choice (radio)
                // and multiple choice (checkbox) when the student rule below does not force
                // radios.
                bool isRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1" ? true : false;
                // The class table is stored as HTML in a new column of the resource row, so
                // Repeater1 can show it next to the resource fields.
                dt.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                // The offered classes must pass every Over flag. RegType 3 leaves out OverReg,
                // matching the check skipped earlier.
                if(RegType!=3)
                    dt.Rows[0]["TrainingClass"] = this.GetTrainingClass(tblClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"),isRadio);
                else
                    dt.Rows[0]["TrainingClass"] = this.GetTrainingClass(tblClass.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), isRadio);
                
                Repeater1.DataSource = dt;
                Repeater1.DataBind();
            }
            else
            {
                this.lblMsg.Visible = true;
                this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
            }
        }
        /// <summary>
        /// 获取限制参会单位类型描述
        /// </summary>
        /// <param name="str">会议限制参会类型代码</param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Turns a comma-wrapped code list into readable names. It walks the active parameters
            // of type 105513 and adds "name单位" for each code found in str. For example, ",2,3,"
            // with codes 2 and 3 named A and B gives "A单位,B单位". Codes with no parameter row are
            // left out.
            string tempT = "";
            DataTable dtM = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow item in dtM.Rows)
            {
                string paramcode = PublicFuction.CNullToStr(item["ParamValueID"]);
                if (str.IndexOf("," + paramcode + ",") >= 0)
                    tempT += item["ParamValueName"] + "单位,";
            }
            // Drops the trailing comma left by the loop. If nothing matched, the result is an
            // empty string.
            return tempT.TrimEnd(',');
        }
        /// <summary>
        /// Renders the selectable classes as an HTML table, one row per DataRow. Each input has the
        /// name CID and the class ID as its value, and an RID attribute carries the row's
        /// ResourceID for the client script.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr,bool isRadio)
        {
            StringBuilder strTable = new StringBuilder();
            // An empty selection shows only the "expired" notice, not an empty table.
            if (dr.Length < 1)
            {
                strTable.Append("<div class=\"red\">当前报名的会议已过期</div>");
            }
            else
            {
                strTable.Append("<div class=\"textcenter\"><table class=\"gridlist\">");

                strTable.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>报到时间</td><th>地点</td><th>收费标准</td>");
                strTable.Append("</tr>");
                bool isEnabled = false;
                // Only the first row's StudentCount decides whether the table uses the
                // student-count layout. When it is positive, every row becomes a radio button,
                // whatever isRadio says.
                bool isStudent = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0 ? true : false;
                for (int i = 0; i < dr.Length; i++)
                {
                    strTable.Append("<tr>");
                    if (isStudent)
                    {
                        // A class is disabled when its StudentCount is positive and no more than
                        // RegisterAmount. For example, StudentCount 30 with RegisterAmount 30
                        // disables it, while 30 with 29 leaves it selectable.
                        isEnabled = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;
                        strTable.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (isEnabled ? " disabled=disabled " : string.Empty)
                               + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                    }
                    else 
                    {
                        if (isRadio)
                            strTable.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                        else
                            strTable.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    // The remark goes on a new line under the class name only when it is not blank
                    // after trimming. Empty date and place cells get &nbsp; so the table cell
                    // still renders.
                    strTable.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                    strTable.Append("<td  style='text-align:left;'>" + (dr[i]["TrainingEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr[i]["TrainingEndDateContent"].ToString()) + "</td>");
                    strTable.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                    // Members, and sessions flagged HasDiscountPrice "1", see DiscountPrice.
                    // Everyone else sees Price. Both session values are read as strings.
                    if (Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                    {
                        strTable.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");

                    }
                    else
                    {
                        strTable.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                    }
                    strTable.Append("</tr>");
                }
                strTable.Append("</table></div>");
            }
            return strTable.ToString();
        }
        /// <summary>
        /// Returns HTML links for the attachment whose FileID is oFile. It returns an empty string
        /// when oFile is not a positive number or no file row exists, so callers can print the
        /// result directly.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string FileText="";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string strCmd = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strCmd, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // Each link is absolute: http, the host and port of the current request, then
                    // the stored URL with any leading slashes removed.
                    FileText += "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                // The "附件：" (attachment) prefix is added only when at least one link was built.
                if(FileText.Length>0)
                    FileText = "附件：" + FileText + "<br />";
            }
            return FileText;
        }
        /// <summary>
        /// 新会议报名
        /// </summary>
        /// <param name="INCID">会议ID逗号分隔</param>
        /// <param name="MID">MemberRegister：会议报名编号</param>
        /// <param name="StudentID">参会人员信息JSON数据</param>
        /// <param name="IsHotel">是否住宿</param>
        /// <param name="IsMeal">是否会议午餐</param>
        /// <param name="IsVisit">是否观摩</param>
        /// <param name="InDate">入住时间</param>
        /// <param name="OutDate">离店时间</param>
        /// <param name="BankValue">开户行银行/账号</param>
        /// <param name="InvoiceName">发票名称</param>
        /// <param name="InvoiceContent">备注</param>
        /// <param name="DateList">酒店入住日期#分隔</param>
        /// <param name="Days">酒店入住日期数</param>
        /// <returns>
        /// 返回{value:0,text:"完成报名"}；value==0：成功；value==-111：存储过程执行异常;其他存储过程异常
        /// </returns>
        public string TrainingClassRegisterEdit2(string INCID, string MID, string StudentID, string IsHotel, string IsMeal, string IsVisit,
            string InDate, string OutDate, string QRCodeSaveDir, string LunchFee,string HotelMealsFee,
            string BankValue, string InvoiceName, string InvoiceContent,
            string DateList, string Days, string hotelID,
            string BillCredit, string BillType, string BillTaxpayer, string BillAddress, string fileAttach
            )
        {
            // Flow: normalise the class and hotel ids, save the participants, and build the
            // stored-procedure parameters. Then refuse duplicates, check hotel room capacity for
            // the requested nights, call ZzsRegister, and translate its return code into a
            // {value,text} reply.
            try
            {
                int IntMid = PublicFuction.CNullToInt(MID);

                //会议ID
                INCID = INCID.Trim(new char[]{','});
                // ToIdList keeps only numeric parts. For example, "12, x,7" becomes "12,7", and
                // that cleaned list is placed into the class-id filters below.
                INCID = ToIdList(INCID);
                // A missing or non-numeric hotel id becomes "0", meaning no hotel.
                hotelID = PublicFuction.CNullToInt(hotelID).ToString();
                
                // 参会人
                Hashtable ht = PublicFunction.Str2HashTable(StudentID);
                if (ht.Count > 0)
                    StudentID = SaveMember2(ht);
                Hashtable htm = new Hashtable();
                htm.Add("@BillCredit", BillCredit);
                htm.Add("@BillType", BillType);
                htm.Add("@BillTaxpayer", BillTaxpayer);
                htm.Add("@BillAddress", BillAddress);
                htm.Add("@TrainingClassID", INCID.Trim(new char[] { ',' }));
                htm.Add("@MemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                htm.Add("@StudentID", StudentID);
                htm.Add("@PayMode", 1);//付款方式（1.当场支付；2.银行汇款；3.邮局汇款；4.单位开票,回款后120天内支持开票；5.免费参会）
                htm.Add("@MemberRegisterID", MID);
                // Only a new registration (MID below 1) gets a fresh @RegisterID from the
                // role-code helper for 10601501, with "&" separators removed. Edits keep their
                // existing number.
                if (IntMid < 1)
                {
                    string[] aRoleCode = COSystemLib.Base.PublicFuction.GetRoleCode("10601501").Split('&');
                    htm.Add("@RegisterID", COSystemLib.Base.PublicFuction.ConfirmRoleCode("10601501", aRoleCode[0], aRoleCode[1], aRoleCode[2]).Replace("&", ""));
                }
                htm.Add("@BuyBook", 2);
                htm.Add("@ReceiveBookWay", 1);
                htm.Add("@ReceiveReceiptWay", 1);
                htm.Add("@IsHotel", IsHotel);
                htm.Add("@IsMeal", IsMeal);
                htm.Add("@IsVisit", IsVisit);
                htm.Add("@InDate", InDate);
                htm.Add("@OutDate", OutDate);
                htm.Add("@specialRequirements", "");
                htm.Add("@agencyId", "0");
                htm.Add("@billHead", "");
                htm.Add("@billNeed", "0");
                htm.Add("@billLinkMan", "");
                htm.Add("@billPhone", "");

              htm.Add("@fileAttach", fileAttach);
              htm.Add("@fileAttachName", fileAttach);

                htm.Add("@LunchFee", LunchFee);
                htm.Add("@HotelMealsFee", HotelMealsFee);
                htm.Add("@BankFile", BankValue);
                htm.Add("@InvoiceName", InvoiceName);
                htm.Add("@InvoiceContent", InvoiceContent);
                htm.Add("@InvoiceInfo", "");
                // DateList is sent with its trailing "#" trimmed, and Days is sent as a number (0
                // when missing).
                htm.Add("@DateList", DateList.TrimEnd(new char[] { '#' }));
                htm.Add("@Days", PublicFuction.CNullToInt(Days));
                // A positive count means the caller already has a registration for these classes,
                // apart from the one being edited, so the request stops before anything else runs.
                int aa = mBll.GetHasRegister(INCID, IntMid.ToString(), HttpContext.Current.Session["WEBUserID"].ToString());
                if (aa > 0)
                {
                    return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("该会议已报名，不允许重复报名！").Replace(@"\", @"\\") + "\"}";
                }

                string HotelValue = "";
                string HotelID = "0";
                // The room check runs only when the selected hotel has date rows for these
                // classes. Otherwise HotelName stays empty and HotelID stays "0".
                DataTable dtDate = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + INCID + ") and HotelID=" + hotelID);
                if (dtDate != null && dtDate.Rows.Count > 0)
                {
                    //投入住人数和已经预定的人数减去自己
                    string strWhere = "";
                    if (IntMid > 0)
                    {
                        // When editing, this registration's own bookings are left out of the
                        // counts, so re-saving does not compete with itself.
                        strWhere = " and b.MemberRegisterID not in ( " + IntMid + ") and a.HotelID=" + hotelID;
                    }
                    DataTable dtHotel = mBll.GetHotelList(" and a.TrainingClassID in (" + INCID + ")", strWhere);

                    string oldHotelName = "";
                    string oldHotelID = "";
                    string msgHotelN = "";
                    string[][] htList = new string[50][];
                    // DateList holds entries separated by "#", each
                    // "date,doubleCount,singleCount", with quotes removed. htList has 50 slots,
                    // and the unused ones stay null.
                    string[] aLstDate = DateList.Replace("'", "").TrimEnd('#').Split('#');
                    for (var i = 0; i < aLstDate.Length; i++)
                    {
                        htList[i] = aLstDate[i].Split(',');
                    }
                    bool isContinue = false;
                    // With a positive hotel id, only that hotel's date rows count for the date
                    // check after the loop. Select("") returns every row.
                    DataRow[] drDate = dtHotel.Select(hotelID != null && PublicFuction.CNullToInt(hotelID) > 0 ? "HotelID=" + hotelID : "");

                    foreach (DataRow dr in dtHotel.Rows)
                    {
                        if (isContinue) break;
                        string tempHotelName = PublicFuction.CNullToStr(dr["HotelName"]);
                        string tempHotelID = PublicFuction.CNullToStr(dr["HotelID"]);
                        string tempHotelDate = PublicFuction.CNullToStr(dr["HotelDate"]);
                        // Free places for each hotel date. A double room holds two people, so 10
                        // double rooms with 15 people booked leave 5 places, and 4 single rooms
                        // with 4 booked leave 0.
                        decimal tGR = PublicFuction.CNullToDec(dr["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(dr["StandRoom"]);
                        decimal tGDR = PublicFuction.CNullToDec(dr["SingRoomSum"]) - PublicFuction.CNullToDec(dr["SingRoom"]);
                        int tint = 0;

                        foreach (string[] HRQ in htList)
                        {
                            // Only requested entries whose date equals this hotel row's HotelDate
                            // are compared.
                            if (HRQ != null && tempHotelDate == HRQ[0])
                            {
                                //宾馆日期存在
                                if (tGR >= PublicFuction.CNullToDec(HRQ[1]) && tGDR >= PublicFuction.CNullToDec(HRQ[2]))
                                {
                                    // When every request fits, the first hotel that fits is
                                    // remembered. Meeting a different hotel that also fits, while
                                    // the remembered one has no message, ends the scan through
                                    // isContinue.
                                    if (oldHotelName != tempHotelName && oldHotelName != "" && oldHotelID != "-1" && msgHotelN == "")
                                    {
                                        //第一次是空  第二次是之前的酒店类型
                                        isContinue = true;
                                    }
                                    else
                                    {
                                        if (oldHotelName != tempHotelName)//判断是 会议1的A类酒店 会议2有两个相同的A类酒店  会继续判断  
                                        {
                                            oldHotelName = tempHotelName;
                                            oldHotelID = tempHotelID;
                                            msgHotelN = "";
                                        }
                                    }
                                }
                                else if (tGDR < PublicFuction.CNullToDec(HRQ[2]))
                                {
                                    oldHotelName = tempHotelName;
                                    oldHotelID = "-1";
                                    msgHotelN = "该酒店标准单人间已预定完，请选择标准双人间(单)或标准双人间(合)！";

                                }
                                else if (tGR < PublicFuction.CNullToDec(HRQ[1]) && tGDR > PublicFuction.CNullToDec(HRQ[2]))
                                {
                                    oldHotelName = tempHotelName;
                                    oldHotelID = "-1";
                                    msgHotelN = "该酒店标准双人间已预定完，请选择标准单人间！";

                                }
                                else if (tGR < PublicFuction.CNullToDec(HRQ[1]))
                                {
                                    oldHotelName = tempHotelName;
                                    oldHotelID = "-1";
                                    msgHotelN = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                                }

                            }
                            // tint counts the htList slots scanned for the current row. When all
                            // 50 have been scanned, the same stop rule as above is applied.
                            tint++;
                            if (tint >= 50 && oldHotelName != tempHotelName && oldHotelName != "" && oldHotelID != "-1" && msgHotelN == "")
                            {
                                isContinue = true;
                            }
                        }
                    }

                    // A hotel is chosen only if the scan ended on one without a shortage mark.
                    // Otherwise the last shortage message, if any, becomes the reply.
                    if (oldHotelID != "" && oldHotelID != "-1")
                    {
                        HotelValue = oldHotelName;
                        HotelID = oldHotelID;
                    }
                    else
                    {
                        if (msgHotelN != "")
                        {
                            return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape(msgHotelN).Replace(@"\", @"\\") + "\"}";
                        }
                    }
                    //上面并未做判断 选择的酒店类型会议不存在的情况
                    foreach (string[] HRQ in htList)
                    {
                        if (HRQ != null && HRQ[0] != "")
                        {
                            string tempDate = HRQ[0];
                            bool isExist = false;
                            //宾馆日期存在
                            foreach (DataRow dr in drDate)
                            {
                                if (tempDate == PublicFuction.CNullToStr(dr["HotelDate"])) isExist = true;
                            }
                            if (!isExist)
                                return "{value:-1,text:\"" + Microsoft.JScript.GlobalObject.escape("管理员还未录入酒店房间等信息！").Replace(@"\", @"\\") + "\"}";
                        }
                    }
                }
                htm.Add("@HotelName", HotelValue);
                htm.Add("@HotelID", HotelID);
                
                DataTable dtResult = new DataTable();
                // ZzsRegister returns the code and a result table. On success the table carries
                // the fields used for the QR code, and on failure it carries the figures used for
                // the messages below.
                ReturnCode rc = mBll.ZzsRegister(htm, out dtResult);
                // Only new registrations update the member's service count.
                if(IntMid<1)
                    SelraTra.Common.Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));//更新个人所报各类型服务次数
                if (rc.Code >= 0)//存储过程返回成功
                {
                    // A QR code is made only for a new registration that returned a row. Edits
                    // keep their existing image.
                    if (dtResult.Rows.Count > 0 && IntMid < 1)
                    {
                        GenerateCode(dtResult, QRCodeSaveDir);
                    }
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("完成报名").Replace(@"\", @"\\") + "\"}";
                }

                //存储过程返回不成功                
                string strErr = "存储过程执行异常";
                if (rc.Code == -9010)//学员已经报名
                {
                    // ErrMsg in the first result row names who is already registered.
                    strErr = "操作失败。原因：" + dtResult.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                }
                if (rc.Code == -1000)//拥挤超出住宿定额
                {
                    // Remaining hotel places are HotelCount minus RegisterCount plus OldAmount.
                    // For example, 30 − 30 + 2 gives 2, which produces the "only N places"
                    // message. Zero or less produces the "full" message.
                    int hotelValue = PublicFuction.CNullToInt(dtResult.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtResult.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtResult.Rows[0]["OldAmount"]);
                    if (hotelValue > 0)
                    {
                        strErr = "当前报名" + dtResult.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + hotelValue + "个！请选择下一批！";//当前报名2人，住宿名额只有1个！
                    }
                    else
                        strErr = "住宿名额已满！请选择下一批！";
                }
                if (rc.Code == -1001)//已经超出报名人数定额
                {
                    // Same calculation for the participant quota, using StudentCount instead of
                    // HotelCount.
                    int studentValue = PublicFuction.CNullToInt(dtResult.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtResult.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtResult.Rows[0]["OldAmount"]);
                    if (studentValue > 0)
                    {
                        strErr = "当前报名" + dtResult.Rows[0]["Amount"].ToString() + "人，本批还可报名" + studentValue + "人！请选择下一批！";
                    }
                    else
                        strErr = "本批报名人数已满！请选择下一批！";
                }
                // Codes with no specific message keep the generic "存储过程执行异常" (stored procedure
                // error) text, and the stored-procedure code is returned as value.
                return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(strErr).Replace(@"\", @"\\") + "\"}";
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace(@"\", @"\\") + "\"}";
            }
        }
        /// <summary>
        /// Splits on commas, trims each part, keeps those that parse as a long, and rejoins them
        /// with commas in their original order. An input with no numbers gives "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }
        /// <summary>
        /// Saves each numbered participant in ht (MemberName1, MemberName2, …) through
        /// Member.AddOrEdit. It stops at the first index with no MemberName and returns the ids of
        /// the successful saves, joined by commas.
        /// </summary>
        private string SaveMember2(Hashtable ht)
        {
            int ia = 1;
            StringBuilder sbs = new StringBuilder();
            while (ht["MemberName" + ia] != null)//20130515更改为会议报名页面所有字段可用
            {
            Hashtable htTemp = new Hashtable();
            // Each participant is attached to the session's MemberID and, as father, to the
            // logged-in web user, with MemberType "2".
            htTemp.Add("MemberID", HttpContext.Current.Session["MemberID"].ToString());
            htTemp.Add("FatherMemberID",  HttpContext.Current.Session["WEBUserID"].ToString());
            
            htTemp.Add("MemberType", "2");
            htTemp.Add("ID", PublicFuction.CNullToInt(ht["ID" + ia]));
            // RegisterID falls back to the participant's mobile number when none was sent.
            if (ht["RegisterID" + ia] != null)
                htTemp.Add("RegisterID", ht["RegisterID" + ia]);
            else
                htTemp.Add("RegisterID", ht["Mobile" + ia]);
            
            if (ht["MemberName" + ia] != null) htTemp.Add("MemberName", ht["MemberName" + ia]);
            if (ht["CardID" + ia] != null) htTemp.Add("CardID", ht["CardID" + ia]);
            if (ht["Sex" + ia] != null) htTemp.Add("Sex", ht["Sex" + ia].ToString());
            if (ht["Education" + ia] != null) htTemp.Add("Education", ht["Education" + ia]);
            if (ht["BeginWorkDate" + ia] != null) htTemp.Add("BeginWorkDate", ht["BeginWorkDate" + ia]);
            
            if (ht["JobTitle" + ia] != null) htTemp.Add("JobTitle", ht["JobTitle" + ia]);
            if (ht["OtherJobTitle" + ia] != null) htTemp.Add("OtherJobTitle", ht["OtherJobTitle" + ia]);
            if (ht["Certificate" + ia] != null) htTemp.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + ia]));
            if (ht["JobTitleYears" + ia] != null) htTemp.Add("JobTitleYears", ht["JobTitleYears" + ia]);
            if (ht["Major" + ia] != null) htTemp.Add("Major", ht["Major" + ia]);
            if (ht["OtherMajor" + ia] != null) htTemp.Add("OtherMajor", ht["OtherMajor" + ia]);
            
            if (ht["WorkCompany" + ia] != null) htTemp.Add("WorkCompany", ht["WorkCompany" + ia]);
            if (ht["Address" + ia] != null) htTemp.Add("Address", ht["Address" + ia]);
            if (ht["PostCode" + ia] != null) htTemp.Add("PostCode", ht["PostCode" + ia]);
            if (ht["Email" + ia] != null)  htTemp.Add("Email", ht["Email" + ia]);
            if (ht["Fax" + ia] != null) htTemp.Add("Fax", ht["Fax" + ia]);
            if (ht["Mobile" + ia] != null)  htTemp.Add("Mobile", ht["Mobile" + ia]);
            if (ht["Phone" + ia] != null)  htTemp.Add("Phone", ht["Phone" + ia]);
            if (ht["Is_Hotel" + ia] != null) htTemp.Add("IsHotel", ht["Is_Hotel" + ia]);
            if (ht["IsWMeal" + ia] != null) htTemp.Add("IsWMeal", ht["IsWMeal" + ia]);
            // The meet-site key is written with a hyphen before the index, as in MeetSite-1,
            // unlike the other keys.
            if (ht["MeetSite-" + ia] != null) htTemp.Add("MeetSite", ht["MeetSite-" + ia]);
           
            
            // Company fields are copied from the logged-in web user's member row for each
            // participant. If that row is missing, they are left out.
            DataTable dtTemp = new Member().Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"].ToString());
            if (dtTemp != null && dtTemp.Rows.Count >= 1)
            {
                htTemp.Add("EntName", dtTemp.Rows[0]["MemberName"].ToString());
                htTemp.Add("QualificationLevel", dtTemp.Rows[0]["QualificationLevel"].ToString());
                htTemp.Add("EntPostCode", dtTemp.Rows[0]["PostCode"].ToString());
                htTemp.Add("EntAddress", dtTemp.Rows[0]["Address"].ToString());
                htTemp.Add("EntPhone", dtTemp.Rows[0]["Phone"].ToString());
                htTemp.Add("EntFax", dtTemp.Rows[0]["Fax"].ToString());
                htTemp.Add("EntEmail", dtTemp.Rows[0]["Email"].ToString());
                htTemp.Add("ShengFen", dtTemp.Rows[0]["ShengFen"].ToString());
            }
            
            ReturnCode rc = new ReturnCode();
            // AddOrEdit receives the submitted ID, so a participant with an existing ID is
            // updated. Only calls that return a code of 0 or more add an id to the result.
            rc = new Member().AddOrEdit(htTemp, PublicFuction.CNullToInt(ht["ID" + ia]));//更新
            if (rc.Code >= 0)
            {
                sbs.Append(PublicFuction.CNullToInt(htTemp["ID"]) + ",");
            }
            ia++;
            }
            // Removes the trailing comma. If no participant was saved, the result stays empty.
            if (sbs.Length > 0)
                sbs.Remove(sbs.Length - 1, 1);
            return sbs.ToString();
        }


        /// <summary>
        /// Writes a QR image for the new registration from the first result row. The directory
        /// comes from the request, so it is used only when it lies under the site's physical path,
        /// and the method returns quietly otherwise.
        /// </summary>
        private void GenerateCode(DataTable dt,string QRCodeSaveDir)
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
            // The image name is appended directly to the directory, so the directory value must
            // end with a path separator.
            string FileName = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // The payload is RegisterID#MemberName#Content#RegisterDate. Any "#" inside the first
            // three fields becomes "$", so "#" only ever separates fields.
            string content = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") +"#"
                            + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"].ToString();

            // The payload is escaped before encoding, so readers of the code must unescape it to
            // get the fields back.
            string contentEscape = Microsoft.JScript.GlobalObject.escape(content);
            QRCodeEncoder enOBJ = new QRCodeEncoder(15, 3);
            enOBJ.EncodeAndSave(contentEscape, FileName);
            return;
        }
        /// <summary>
        /// Deletes a registration only after IsMyTrainingClass confirms the caller owns it.
        /// Otherwise a ReturnCode of -1 is built, so a refused delete and a failed delete both
        /// reply value 1 with rc.Summary.
        /// </summary>
        public string DelMemberRegister(long MemberRegisterID)
        {
            try
            {
                ReturnCode rc = new Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");//删除报名注册信息
                if (rc.Code >= 0)
                {
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("删除成功").Replace(@"\", @"\\") + "\"}";
                }
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace(@"\", @"\\") + "\"}";
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace(@"\", @"\\") + "\"}";
            }
        }
    }
}
