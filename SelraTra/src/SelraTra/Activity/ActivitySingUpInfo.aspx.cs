/*
 * Runs a member's sign-up page for activities and meetings, branching on the query parameter
 * "method". The branches delete one invoice, load an existing registration for editing, save a
 * registration, delete a registration, or by default render the sign-up form for the resource ID
 * in the query. The load paths fill the protected JSON and flag fields that the markup reads, and
 * BindReg runs the eligibility checks before the training-class table is bound. The save path goes
 * through SaveMember2 for students, checks hotel capacity, calls TorvevioRegister, then saves
 * invoices with SaveInvoice and, for new registrations only, writes a QR image with GenerateCode.
 * The AJAX branches write a JavaScript-object string and end the response.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using QRCodeLib;
using COSystemLib.Ado;
using RegisterManagerLib;
using NPOI.SS.Formula;
using Microsoft.JScript;
using COSystemLib.Base;
using System.Text;
using SelraTra.Common;
#endregion

namespace SelraTra.Activity
{

  

    public partial class ActivitySingUpInfo : BasePage
    {
        /// <summary>
        /// JSON payloads for the markup start as "[]", so the page still gets a valid empty array
        /// when the branch that runs does not fill them.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected  string BillJSON = "[]";
        protected string TrainJson="[]";
        /// <summary>
        /// Feature flags are kept as strings copied straight from the activity or registration row.
        /// They stay "0" (or empty, for the later ones) when no row is loaded.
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
        /// Holds the registration being edited and is set to cid only in the "edit" branch, so it
        /// is 0 on every other path.
        /// </summary>
        protected long MRegister = 0;
        protected string IsStatus = "0";
        /// <summary>
        /// Taken from the query string in Page_Load and used to pick the branch. A null value falls
        /// through to the default rendering branch.
        /// </summary>
        protected string method = "";
        /// <summary>
        /// Invoice-related values are filled only in the "edit" branch. The "registeredit" branch
        /// declares locals with the same names, so it never touches these fields.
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
        protected string IsShowFileAttach = "";
        protected string fileAttach = "";
        /// <summary>
        /// Label inserted into the member-type rejection messages in BindReg. Page_Load replaces it
        /// when RegType is 1.
        /// </summary>
        private string huiyuanmingcheng = "协办";
        /// <summary>
        /// pBll is used only by GetMemberTypeName. mBll is shared by the ownership checks, the
        /// duplicate check, the hotel queries and the registration save.
        /// </summary>
        private SystemParamValue pBll = new SystemParamValue();
        RegisterManagerLib.Meeting_MemberRegister mBll = new RegisterManagerLib.Meeting_MemberRegister();

        /// <summary>
        /// Checks ownership first, then on a non-postback request dispatches on method. The AJAX
        /// branches write their own response and call Response.End, so no page markup follows them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {


            if (RegType == 1)
                huiyuanmingcheng = "会员";
            LeftMenu1.MemberServices = MemberServices;
            // RID is used only by the default branch. MemberID comes from the session, not from
            // the request.
            long RID = PublicFuction.CNullToInt64(base.Request.QueryString["ID"]);
            long MemberID = PublicFuction.CNullToInt64(base.Session["WebUserID"]);
            long cid = PublicFuction.CNullToInt64(base.Request.QueryString["cid"]);
            this.method = base.Request.QueryString["method"];
            // "registeredit" takes the registration ID from the MID parameter, while other methods
            // use cid. For example, method=edit&cid=42 gives editID 42, and registeredit with
            // MID=0 gives 0.
            long editID = this.method == "registeredit" ? PublicFuction.CNullToInt64(Request.Params["MID"]) : cid;
            // The check runs before the postback test, so it covers every request. A registeredit
            // with editID 0 (a new registration) skips it, and "del" is checked later inside
            // DelMemberRegister.
            if ((this.method == "edit" || (this.method == "registeredit" && editID > 0)) && !mBll.IsMyTrainingClass(editID))
            {
                // Backslashes produced by escape are doubled so they survive inside the quoted
                // text of the object literal the client evaluates. This same pattern is used for
                // every JSON-like reply in this page.
                Response.Write("{value:-1,text:\"" + GlobalObject.escape("无权操作该记录").Replace("\\", "\\\\") + "\"}");
                Response.End();
                return;
            }
            // Every branch, including the AJAX operations, runs only on the first request and not
            // on postbacks.
            if (!Page.IsPostBack)
            {
                if (this.method == "DeleteInvoiceByID")
                {
                    // The delete runs only when IsMyInvoice confirms the invoice belongs to the
                    // current member. Otherwise a -1 code with a denial message is written.
                    long billID = PublicFuction.CNullToInt64(Request.Params["billID"]);
                    string strSql = "delete register_invoice where id="+billID;
                    //只删除当前会员自己报名的发票
                    ReturnCode rc = mBll.IsMyInvoice(billID) ? DataSource.Execute(strSql.ToString()) : new ReturnCode(-1, "无权操作该记录");
                    Response.Write("{value:" + rc.Code + ",Summary:" + rc.Summary + "}");
                    Response.End();
                }
                else if (this.method == "edit")
                {
                    // Dropdowns are bound before any data is loaded, so the client script can
                    // select values from JSON against populated lists.
                    this.BindSelect();
                    MRegister = cid;

                    // Row for the logged-in member, taken from the session WEBUserID.
                    DataTable dt = new RegisterManagerLib.Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dt);
                    // Training classes attached to registration cid. The first row also supplies
                    // fileAttach, fees and dates below, so at least one row is required.
                    DataTable mt = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + cid);

                    TJSON = PublicFunction.Data3Json(mt);

                    DataTable dtt = new Meeting_MemberRegister().QueryInvoiceByRegID(cid, 0);
                    // These two columns are dropped so they are not serialized into BillJSON for
                    // the page.
                    dtt.Columns.Remove("BillUrl");
                    dtt.Columns.Remove("BillRstMark");

                    BillJSON = PublicFunction.Data3Json(dtt);
                    fileAttach = mt.Rows[0]["fileAttach"].ToString();
                    LunchFee.Value=PublicFuction.CNullToDec(mt.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value=PublicFuction.CNullToDec(mt.Rows[0]["HotelMealsPrice"]).ToString();
                    // Registration summary row. It feeds TrainJson, the warm tips and all the
                    // flags below.
                    DataTable dp = new Meeting_MemberRegister().GetMemberRigister(cid);
                    this.TrainJson = PublicFunction.Data3Json(dp);

                    // Reads dp.Rows[0] before the null and row-count check that follows, so an
                    // empty dp fails here.
                    this.divWarmTips.InnerHtml = PublicFuction.CNullToStr(dp.Rows[0]["WarmTips"]).Replace("\n", "<br/>");

                    if (dp != null && dp.Rows.Count > 0)
                    {
                        IsShowFileAttach = PublicFuction.CNullToStr(dp.Rows[0]["IsShowFileAttach"]);
                        BillType = PublicFuction.CNullToStr(dp.Rows[0]["BillType"]);
                        BillTaxpayer = PublicFuction.CNullToStr(dp.Rows[0]["BillTaxpayer"]);
                        BillAddress = PublicFuction.CNullToStr(dp.Rows[0]["BillAddress"]);
                        BillCredit = PublicFuction.CNullToStr(dp.Rows[0]["BillCredit"]);
                        BillTele = PublicFuction.CNullToStr(dp.Rows[0]["BillTele"]);
                        BillReciever = PublicFuction.CNullToStr(dp.Rows[0]["BillReciever"]);
                        InvoiceSendType = PublicFuction.CNullToStr(dp.Rows[0]["InvoiceSendType"]);
                        IsShowHotel = PublicFuction.CNullToStr(dp.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(dp.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(dp.Rows[0]["IsHotelFeeUnion"]);
                        IsShowMeals = PublicFuction.CNullToStr(dp.Rows[0]["IsShowMeals"]);
                        RegPeopleNum = PublicFuction.CNullToStr(dp.Rows[0]["RegPeopleNum"]);
                        IsShowInvoice = PublicFuction.CNullToStr(dp.Rows[0]["IsShowInvoice"]);
                        IsShowVisit = PublicFuction.CNullToStr(dp.Rows[0]["IsShowVisit"]);
                        IsMeetSite = PublicFuction.CNullToStr(dp.Rows[0]["IsMeetSite"]);
                        IsInvoice = PublicFuction.CNullToStr(dp.Rows[0]["IsInvoice"]);
                        IsWMeal = PublicFuction.CNullToStr(dp.Rows[0]["IsWMeal"]);
                        IsStatus = PublicFuction.CNullToStr(dp.Rows[0]["Status"]);
                        // InDate and OutDate here are the page's server controls, because this
                        // branch has no local variables with those names.
                        InDate.Value = mt.Rows[0]["StudyDate"].ToString();
                        OutDate.Value = mt.Rows[0]["StudyDateEnd"].ToString();

                        //计算会议时间的默认值
                        string meetDaysHtml = "";
                        DateTime meetStartDay, meetEndDay;
                        meetStartDay = PublicFuction.CStrToDate(mt.Rows[0]["TrainingBeginDate"].ToString());
                        meetEndDay = PublicFuction.CStrToDate(mt.Rows[0]["TrainingEndDate"].ToString());
                        // iCount is the whole-day difference, and the loop includes both ends.
                        // With begin day D and end day D+2, iCount is 2, and three dates are
                        // written, each followed by a full-width semicolon.
                        int iCount = (new TimeSpan(meetEndDay.Ticks - meetStartDay.Ticks)).Days;

                        for (int i = 0; i <= iCount; i++)
                        {
                            meetDaysHtml = meetDaysHtml + meetStartDay.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }

                        divTrainDays.InnerHtml = meetDaysHtml;
                    }
                    // Students already attached to the registration are loaded by stored procedure
                    // into NJSON for the edit form.
                    DataTable student = new DataTable();
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@MemberRegisterID", SqlDbType.Int, 8, cid);
                    DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", pList, student);

                    NJSON = PublicFunction.Data3Json(student);
                }
                else if (this.method == "registeredit")
                {
                    // Locals shadow the page fields and controls of the same names, such as InDate
                    // and BillType, so only the values passed to the save method come from the
                    // request.
                    string BillCredit = PublicFuction.CNullToStr(Request.Params["BillCredit"]);
                    string BillType = PublicFuction.CNullToStr(Request.Params["BillType"]);
                    string BillTaxpayer = PublicFuction.CNullToStr(Request.Params["BillTaxpayer"]);
                    string BillAddress = PublicFuction.CNullToStr(Request.Params["BillAddress"]);
                    string classID = PublicFuction.CNullToStr(Request.Params["INCID"]);
                    string regID = PublicFuction.CNullToStr(Request.Params["MID"]);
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
                    string BankValue= PublicFuction.CNullToStr(Request.Params["BankValue"]);
                    string InvoiceName= PublicFuction.CNullToStr(Request.Params["InvoiceName"]);
                    string InvoiceContent= PublicFuction.CNullToStr(Request.Params["InvoiceContent"]);

                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string Days = PublicFuction.CNullToStr(Request.Params["Days"]);

                    string hotelID = PublicFuction.CNullToStr(Request.Params["HotelID"]);

                    string BillMail = PublicFuction.CNullToStr(Request.Params["BillMail"]);

                    string BillTele = PublicFuction.CNullToStr(Request.Params["BillTele"]);
                    string BillReciever = PublicFuction.CNullToStr(Request.Params["BillReciever"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string ContactName = PublicFuction.CNullToStr(Request.Params["ContactName"]);
                    string ContactPhone = PublicFuction.CNullToStr(Request.Params["ContactPhone"]);
                    string fileAttach = PublicFuction.CNullToStr(Request.Params["fileAttach"]);

                    // classID goes into INCID and regID into MID. The returned status string is
                    // written as the whole response.
                    string ret = TrainingClassRegisterEdit2(classID, regID, BillList, StudentID, IsHotel, IsMeal, IsVisit, InDate, OutDate, QRCodeSaveDir, LunchFee, HotelMealsFee, BankValue, InvoiceName, InvoiceContent, DateList, Days, hotelID, BillCredit, BillType, BillTaxpayer, BillAddress, BillMail, BillTele, BillReciever, InvoiceSendType, ContactName, ContactPhone, fileAttach);
                    Response.Write(ret);
                    Response.End();
                }
                else if (this.method == "del")
                {
                    // Ownership for deletion is checked inside DelMemberRegister, not by the gate
                    // at the top of Page_Load.
                    long ID = PublicFuction.CNullToInt64(Request.Params["ID"]);
                    string ret = DelMemberRegister(ID);
                    Response.Write(ret);
                    Response.End();
                }
                else
                {
                    // Without a positive resource ID, nothing is bound and the page renders with
                    // its default empty values.
                    if (RID > 0)
                    {
                        BindSelect();
                        BindReg(RID, MemberID);
                        // MJSON uses Data2Json here, while TJSON and TrainJson use Data3Json. In
                        // this branch TrainJson carries the member's company info rather than a
                        // registration.
                        DataTable mt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        MJSON = PublicFunction.Data2Json(mt);

                        DataTable dtcom = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());

                        TrainJson = PublicFunction.Data3Json(dtcom);
                    }

                }
            }
        }
        /// <summary>
        /// 删除发票
        /// </summary>
        /// <param name="id"></param>
        public string DeleteInvoiceByID(long id)
        {
            string strSql = "delete register_invoice where id="+ id;
            ReturnCode rc= DataSource.Execute(strSql.ToString());
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }
        /// <summary>
        /// Fills the three hidden dropdowns from parameter lists. It drops the last Education item
        /// and renames the last Major and JobTitle items to "其他", so each list must be non-empty
        /// after binding.
        /// </summary>
        private void BindSelect()
        {
            BindData b = new BindData("5", EducationHidden, 7, "6");
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);
            b = new BindData("10400562", MajorHidden, 7, "");
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
            JobTitleHidden.SelectedIndex = 4;
            b = new BindData("10400501", JobTitleHidden, 7, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
        }


        /// <summary>
        /// Loads the resource, then runs a chain of checks that each stop at the first failure with
        /// a message in lblMsg. Only when every check passes does it add the TrainingClass HTML
        /// column and bind Repeater1.
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            string strSql = " And A.KindID='10600130' and A.ID=" + id;
            DataTable dt = new RegisterManagerLib.Resource().Query(strSql);
            if (dt == null || dt.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的活动或已过期！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
            }
            else
            {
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
                // Only classes with Status 0 are returned. Each row carries Over* columns that the
                // checks below test.
                DataTable tr = new Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                TJSON = PublicFunction.Data3Json(tr);
                // Dates, fees and the day list come from the first open class.
                if (tr.Rows.Count > 0)
                {
                    InDate.Value = tr.Rows[0]["StudyDate"].ToString();
                    OutDate.Value = tr.Rows[0]["StudyDateEnd"].ToString();
                    LunchFee.Value = PublicFuction.CNullToDec(tr.Rows[0]["LunchPrice"]).ToString();
                    HotelMealsFee.Value = PublicFuction.CNullToDec(tr.Rows[0]["HotelMealsPrice"]).ToString();

                //计算会议时间的默认值
                string meetDaysHtml = "";
                   
                    DateTime meetStartDay, meetEndDay;

                        meetStartDay = PublicFuction.CStrToDate(tr.Rows[0]["TrainingBeginDate"].ToString());
                        meetEndDay = PublicFuction.CStrToDate(tr.Rows[0]["TrainingEndDate"].ToString());
                        int iCount = (new TimeSpan(meetEndDay.Ticks - meetStartDay.Ticks)).Days;

                        for (int i = 0; i <= iCount; i++)
                        {
                            meetDaysHtml = meetDaysHtml + meetStartDay.AddDays(i).ToString("yyyy-MM-dd") + "；";
                        }
                        


                    divTrainDays.InnerHtml = meetDaysHtml;
                } 
                
                // Checks run in a fixed order: expired (OverDate), already registered (OverReg,
                // skipped when RegType is 3), full (OverStudent), hotel full (OverHotel), then
                // member type. A single class row with the column at 0 is enough to pass each
                // check.
                if (tr.Rows.Count > 0)
                {
                    DataRow[] dr2 = tr.Select("OverDate=0");
                    if (dr2 == null || dr2.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的活动已过期！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                    }
                    else
                    {
                        // Only RegType 3 lets a member who has already registered see the form
                        // again.
                        if (RegType != 3)
                        {
                            dr2 = tr.Select("OverReg=0");
                            if (dr2 == null || dr2.Length == 0)
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在我的会议报名中添加！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                                return;
                            }
                        }

                        dr2 = tr.Select("OverStudent=0");
                        if (dr2 == null || dr2.Length == 0)
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">当前报名的活动报名人数已满！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                        }
                        else
                        {
                            dr2 = tr.Select("OverHotel=0");
                            if (dr2 == null || dr2.Length == 0)
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                            }
                            else
                            {
                                // CMemberType is wrapped in commas so Contains matches whole IDs.
                                // For example, "2,3" becomes ",2,3,", which matches StatusType 3
                                // as ",3," but would not match 13.
                                int iMemberType = PublicFuction.CNullToInt(tr.Rows[0]["MemberType"]);
                                string strMemberType = "," + PublicFuction.CNullToStr(tr.Rows[0]["CMemberType"]) + ",";
                                // For MemberType 2, a StatusType below 2 is rejected outright. For
                                // MemberType 1, a StatusType above 1 is rejected further down.
                                if (StatusType < 2 && iMemberType == 2)
                                {
                                    lblMsg.Visible = true;
                                    lblMsg.Text = "<span class=\"red\">当前报名的活动只允许" + huiyuanmingcheng + "单位参加！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                                }
                                else
                                {
                                    if (iMemberType == 2 && !strMemberType.Contains("," + StatusType + ","))
                                    {
                                        // This is the fallback when StatusType is not in
                                        // CMemberType. The member's CompanyCategory must equal the
                                        // class's, and StatusType must appear in CCMemberType. It
                                        // reads ComCatCheck.Rows[0], so the member needs a company
                                        // row.
                                        string ComCatSql = "select * from register_companymember where memberid='" + Session["WEBUserID"].ToString() + "'";                                        
                                        DataTable ComCatCheck = new DataTable();
                                        DataSource.Query(ComCatSql, null, ComCatCheck);
                                        if (ComCatCheck.Rows[0]["CompanyCategory"].ToString() == tr.Rows[0]["CompanyCategory"].ToString() && (("," + tr.Rows[0]["CCMemberType"].ToString() + ",").Contains("," + StatusType + ",")))
                                        {

                                        }
                                        else
                                        {
                                            lblMsg.Visible = true;
                                            // The message lists both allowed groups via
                                            // GetMemberTypeName. This link points to Default.aspx,
                                            // unlike the other messages.
                                            lblMsg.Text = "<span class=\"red\">当前报名的活动只允许" + GetMemberTypeName(strMemberType) + "或者" + tr.Rows[0]["CompanyCategory"].ToString() + "中的" + GetMemberTypeName("," + tr.Rows[0]["CCMemberType"].ToString() + ",") + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                            return;
                                        }
                                    }
                                    if (StatusType > 1 && iMemberType == 1)
                                    {
                                        lblMsg.Visible = true;
                                        lblMsg.Text = "<span class=\"red\">当前报名的活动只允许非" + huiyuanmingcheng + "单位参加！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                                    }
                                    else
                                    {
                                        // The OverHotel test is repeated after the member-type
                                        // checks, with the same result as the earlier one.
                                        dr2 = tr.Select("OverHotel=0");
                                        if (dr2 == null || dr2.Length == 0)
                                        {
                                            lblMsg.Visible = true;
                                            lblMsg.Text = "<span class=\"red\">当前报名的活动住宿人数已满！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                                        }
                                        else
                                        {
                                            // When IsRadioTrainingClass is "1", the class list
                                            // uses radio buttons, so only one class can be chosen.
                                            bool b = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                                            // The column is added so the repeater template can
                                            // emit the generated class table from the resource
                                            // row.
                                            dt.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                                            // RegType 3 leaves OverReg out of the filter, matching
                                            // the skipped check above.
                                            if (RegType == 3)
                                                dt.Rows[0]["TrainingClass"] = GetTrainingClass(tr.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), b);

                                            else

                                                dt.Rows[0]["TrainingClass"] = GetTrainingClass(tr.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), b);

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
                    lblMsg.Text = "<span class=\"red\">当前主题没有可报名的活动或已过期！</span><a href='MyActivitySingUpDefault.aspx'>返回会议首页</a>";
                }
            }
        }

        /// <summary>
        /// Expects str wrapped in commas. For str ",2,3," with active parameter IDs 1, 2 and 3, the
        /// names for 2 and 3 are appended, each with "单位,", and the trailing comma is trimmed.
        /// </summary>
        private string GetMemberTypeName(string str)
        {
            string ret = "";
            DataTable dt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow dr in dt.Rows)
            {
                string strID = PublicFuction.CNullToStr(dr["ParamValueID"]);
                if (str.IndexOf("," + strID + ",") >= 0)
                    ret += dr["ParamValueName"] + "单位,";
            }
            return ret.TrimEnd(',');
        }

        /// <summary>
        /// Builds the class-selection table as raw HTML. An empty row array returns only an
        /// "expired" notice.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            StringBuilder str = new StringBuilder();
            if (dr.Length < 1)
            {
                str.Append("<div class=\"red\">当前报名的活动已过期</div>");
                return str.ToString();
            }

            str.Append("<div class=\"textcenter\"><table class=\"gridlist\">");

            // RegType 15 adds a registration-period column, and the row loop adds the matching
            // cell under the same condition.
            if (RegType == 15)
            {
                str.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>报名时间</td><th>活动时间</td><th >活动地点</td><th style='width:60px'>收费标准</td>");
            }
            else
            {
                str.Append("<tr class=\"head\"><th style='width:60px'>报名</td><th style='width:60px'>报名内容</td><th>活动时间</td><th >活动地点</td><th style='width:60px'>收费标准</td>");
            }
            str.Append("</tr>");

            bool flag = false;
            // Whether there is a student cap is decided from the first row alone. When it is set,
            // every row becomes a radio button, whatever isRadio says.
            bool isStudent = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                str.Append("<tr>");
                if (isStudent)
                {
                    // A class is disabled when its cap is positive and already reached. For
                    // example, StudentCount 30 with RegisterAmount 30 disables it, while
                    // StudentCount 0 never does.
                    flag = (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"])) ? true : false;
                    str.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (flag ? " disabled=disabled " : string.Empty) +
                        " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    //RID：KindID=10600130
                    //CID：KindID=10600152

                    if (isRadio)
                        str.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    else
                        str.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                }
                // The remark goes on a new line under the class name only when it is not blank
                // after trimming.
                str.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                if (RegType == 15)
                {
                    string strbegindate = "";
                    string strenddate = "";
                    // Each registration date is formatted only when present. A missing side leaves
                    // that half of the "begin-end" text blank.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterBeginDate"]).ToString()))
                    {
                        strbegindate = PublicFuction.CNullToDate(dr[i]["RegisterBeginDate"]).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterEndDate"]).ToString()))
                    {
                        strenddate = PublicFuction.CNullToDate(dr[i]["RegisterEndDate"]).ToString("yyyy-MM-dd");
                    }
                    str.Append("<td  style='text-align:left;'>" + strbegindate + "-" + strenddate + "</td>");
                }
                str.Append("<td  style='text-align:left;'>" + dr[i]["StudyDate"].ToString() + "-" + dr[i]["StudyDateEnd"].ToString() + "</td>");
                str.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // The discount price is shown when session IsMember is "1" or HasDiscountPrice is
                // "1". HasDiscountPrice is read only when IsMember is not "1".
                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1")
                    || Session["HasDiscountPrice"].ToString().Equals("1"))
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
        /// Takes a System_File ID and returns the matching files as links prefixed by "附件：". It
        /// returns an empty string when the ID is not positive or no file row exists.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string str = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable rs2 = new DataTable();
                DataSource.Query(sql, null, rs2);
                string strRootURL = RegType == 9 ? new RegisterManager.Welfare.WelfareManage().GetWebRootUrl() : "http://" + new RegisterManager.Welfare.WelfareManage().GetWebRootUrl();
                foreach (DataRow dr in rs2.Rows)
                {
                    // The leading '/' of the stored URL is trimmed so joining with "/" gives a
                    // single slash.
                    str += "<p><a href='" + strRootURL + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (str.Length > 0)
                    str = "附件：" + str + "<br />";
            }
            return str;
        }

        /// <summary>
        /// Saves a new or edited registration and returns a JavaScript-object string. value 0 means
        /// success, -1 means a duplicate or missing hotel capacity, other negatives are
        /// stored-procedure codes, and 1 means an EvaluateException. MID below 1 means a new
        /// registration.
        /// </summary>
        public string TrainingClassRegisterEdit2(string INCID, string MID, string BillList, string StudentID, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir,string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName,string InvoiceContent,string DateList,string Days, string hotelID,string BillCredit,string BillType,string BillTaxpayer,string BillAddress,string BillMail,string BillTele, string BillReciever, string InvoiceSendType, string ContactName, string ContactPhone,string fileAttach)
        {
            try
            {
                int _MemberRegisterID = PublicFuction.CNullToInt(MID);

                // INCID is a comma list of class IDs. Outer commas are removed so splitting gives
                // no empty pieces at the ends.
                INCID = INCID.Trim(',');
                // When the student data parses to any entries, SaveMember2 saves them and
                // StudentID is replaced by the comma list it returns. Otherwise the raw string is
                // passed to the save.
                Hashtable htStudent = PublicFunction.Str2HashTable(StudentID);
                if (htStudent.Count > 0)
                    StudentID = SaveMember2(htStudent);
                Hashtable ht = new Hashtable();
                ht.Add("@BillAddress", BillAddress);
                ht.Add("@BillTele", BillTele);
                ht.Add("@BillReciever", BillReciever);
                ht.Add("@InvoiceSendType", InvoiceSendType);
                ht.Add("@TrainingClassID", INCID.Trim(','));
                ht.Add("@BillMail", BillMail);
                ht.Add("@MemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                ht.Add("@StudentID", StudentID); //必须是要登录客户的关联ID才行              

                ht.Add("@PayMode", (int)PublicWeb.Status.PayMode.Pay);//付费
                ht.Add("@MemberRegisterID", MID);

                // Only a new registration gets a generated RegisterID. When editing, the parameter
                // is left out of the table.
                if (_MemberRegisterID < 1)
                {
                    string[] strCodes = PublicFuction.GetRoleCode("10601501").Split('&');
                    ht.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", strCodes[0], strCodes[1], strCodes[2]).Replace("&", ""));
                }


                // Book, receipt and legacy billing parameters are filled with fixed values rather
                // than from the request.
                ht.Add("@BuyBook", (int)PublicWeb.Status.BuyBook.NotBuy);//资料
                ht.Add("@ReceiveBookWay", (int)PublicWeb.Status.ReceiveBookWay.SelfExtract);
                ht.Add("@ReceiveReceiptWay", (int)PublicWeb.Status.ReceiveReceiptWay.SelfExtract);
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
                // DateList entries are separated by '#', each as "date,standardCount,singleCount",
                // matching the split below. The trailing '#' is removed here and again there.
                ht.Add("@DateList", DateList.TrimEnd('#'));
                ht.Add("@Days",PublicFuction.CNullToInt(Days));

                // Runs before the hotel check, so a duplicate is reported even when rooms are also
                // short. The current registration ID is passed along with the classes.
                int hasRegister = mBll.GetHasRegister(INCID, _MemberRegisterID.ToString(), HttpContext.Current.Session["WEBUserID"].ToString());
                if (hasRegister > 0)
                    return "{value:-1,text:\"" + GlobalObject.escape("该会议已报名，不允许重复报名！").Replace("\\", "\\\\") + "\"}";

                // The IN list is rebuilt from the numeric conversion of each piece, so it holds
                // only numbers.
                string classIDs = string.Join(",", INCID.Split(',').Select(x => PublicFuction.CNullToInt64(x).ToString()).ToArray());
                long hotelNo = PublicFuction.CNullToInt64(hotelID);
                DataTable dtHotel = mBll.GetMeetDatePlaces(" and TrainingClassID in (" + classIDs + ") and HotelID=" + hotelNo);
                string hname = "";
                if (dtHotel.Rows.Count > 0)
                {
                    hname = dtHotel.Rows[0]["HotelName"].ToString();
                }
                // Capacity is checked only when the chosen hotel is configured for these classes.
                // Otherwise the save goes ahead with an empty hotel name.
                if (dtHotel != null && dtHotel.Rows.Count > 0)
                {
                    string tjmemberRegisterID = "";
                    if (_MemberRegisterID > 0)
                    {
                        // When editing, rooms already held by this registration are excluded from
                        // the booked counts, so it is not counted against itself.
                        tjmemberRegisterID = " and b.MemberRegisterID not in ( " + _MemberRegisterID + ")";

                    }
                    DataTable dtHotelList = mBll.GetHotelList(" and a.TrainingClassID in (" + classIDs + ") and isnull(a.type,0)=0 and a.HotelID=" + hotelNo, tjmemberRegisterID);
                    string err = "";
                    var datelist= DateList.Replace("'", "").TrimEnd('#').Split('#');
                    for (int i = 0; i < datelist.Length; i++)
                    {
                        var arrTime = datelist[i].Split(',');
                        // A date with no configured row records a message but does not stop the
                        // loop. A later shortage replaces that message and breaks.
                        DataRow[] drTrHotelDate = dtHotelList.Select("HotelDate='" + arrTime[0] + "'");
                        if (drTrHotelDate == null || drTrHotelDate.Length == 0)
                        {
                            err = "管理员还未录入酒店房间等信息！";
                        }
                        else
                        {
                            // Free standard capacity is StandRoomSum×2 minus StandRoom, compared
                            // with part 1, and free singles are SingRoomSum minus SingRoom,
                            // compared with part 2. For example, 10×2−15 gives 5 against a request
                            // of 6. The both-short test comes first so its message wins. Each
                            // entry needs three parts with numeric counts, or the parse throws
                            // outside the caught exception type.
                            if (PublicFuction.CNullToDec(drTrHotelDate[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drTrHotelDate[0]["StandRoom"]) < decimal.Parse(arrTime[1]) && PublicFuction.CNullToDec(drTrHotelDate[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drTrHotelDate[0]["SingRoom"]) < decimal.Parse(arrTime[2]))
                            {
                                err = "该酒店房间已预定完,请选择其它酒店或者不住宿！";
                                break;
                            }
                            if (PublicFuction.CNullToDec(drTrHotelDate[0]["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(drTrHotelDate[0]["StandRoom"]) < decimal.Parse(arrTime[1]))
                            {
                                err = "该酒店标间已预定完！";
                                break;
                            }
                            if (PublicFuction.CNullToDec(drTrHotelDate[0]["SingRoomSum"]) - PublicFuction.CNullToDec(drTrHotelDate[0]["SingRoom"]) < decimal.Parse(arrTime[2]))
                            {
                                err = "该酒店单间已预定完！";
                                break;
                            }

                        }
                    }
                    if (err != "")
                    {
                        return "{value:-1,text:\"" + GlobalObject.escape(err).Replace("\\", "\\\\") + "\"}";
                    }
                }

                // Added only after every check passes. HotelID is sent as the raw request string.
                ht.Add("@HotelName", hname);
                ht.Add("@HotelID", hotelID);

                DataTable dtS = new DataTable();
                // dtS returns the stored procedure's row. It supplies the new registerid, QR data
                // and the capacity numbers used in the error messages.
                ReturnCode rc = mBll.TorvevioRegister(ht, out dtS);
                Hashtable htBill = PublicFunction.Str2HashTable(BillList);
                if (rc.Code >= 0)
                {
                    if (_MemberRegisterID > 0)
                    {
                        // Invoices attach to the existing registration when editing, and to the
                        // new registerid from dtS otherwise, which requires a returned row.
                        SaveInvoice(htBill, _MemberRegisterID.ToString());
                    }
                    else
                    {
                        SaveInvoice(htBill, dtS.Rows[0]["registerid"].ToString());
                    }

                    // The member's activity service flag and the QR code are produced only for new
                    // registrations.
                    if (_MemberRegisterID < 1)
                        Util.SetService((int)PublicWeb.Status.ServiceType.Activity, PublicFuction.CNullToInt(WEBUserID));

                    if (dtS.Rows.Count > 0 && _MemberRegisterID < 1)
                    {
                        GenerateCode(dtS, QRCodeSaveDir);
                    }

                    return "{value:0,text:\"" + GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    string result = "存储过程执行异常";
                    // -9010 names the duplicate from ErrMsg. Any code without its own case keeps
                    // the generic message.
                    if (rc.Code == -9010)
                        result = "操作失败。原因：" + dtS.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    if (rc.Code == -1000)
                    {
                        // Remaining places equal capacity minus registered plus this
                        // registration's old amount. For example, HotelCount 50, RegisterCount 48
                        // and OldAmount 2 give 4, reported against the requested Amount.
                        long sycount = PublicFuction.CNullToInt(dtS.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtS.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtS.Rows[0]["OldAmount"]);
                        if (sycount > 0)
                            result = "当前报名" + dtS.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + sycount + "个！请选择下一批！";
                        else
                            result = "住宿名额已满！请选择下一批！";
                    }
                    if (rc.Code == -1001)
                    {
                        // This is the same arithmetic as for the hotel, but based on the class's
                        // StudentCount cap.
                        long sycount = PublicFuction.CNullToInt(dtS.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtS.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtS.Rows[0]["OldAmount"]);
                        if (sycount > 0)
                            result = "当前报名" + dtS.Rows[0]["Amount"].ToString() + "人，本批还可报名" + sycount + "人！请选择下一批！";
                        else
                            result = "本批报名人数已满！请选择下一批！";
                    }
                    return "{value:" + rc.Code + ",text:\"" + GlobalObject.escape(result).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }



        /// <summary>
        /// Walks Invoice0, Invoice1 and so on until a key is missing. A blank or "undefined" ID
        /// becomes 0, and otherwise the parsed ID is passed so the procedure can update that row.
        /// Every Bill*i key must exist for each index.
        /// </summary>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                ParameterList pListInvoice = new ParameterList();
                int iid = 0;
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    iid = int.Parse(ht["Invoice" + i].ToString());
                }
                pListInvoice.addParameter("@ID", iid.ToString());
                pListInvoice.addParameter("@BillCompanyName", ht["BillCompanyName" + i].ToString());
                pListInvoice.addParameter("@BillTaxpayer", ht["BillTaxpayer" + i].ToString());
                pListInvoice.addParameter("@BillPeopleNum", ht["BillPeopleNum" + i].ToString());
                pListInvoice.addParameter("@BillMoney", ht["BillMoney" + i].ToString());
                pListInvoice.addParameter("@BillAddress", ht["BillAddress" + i].ToString());
                pListInvoice.addParameter("@BillPhone", ht["BillPhone" + i].ToString());
                pListInvoice.addParameter("@BillBank", ht["BillBank" + i].ToString());
                pListInvoice.addParameter("@BillMail", ht["BillMail" + i].ToString());

                pListInvoice.addParameter("@kind", "0");
                pListInvoice.addParameter("@RegisterID", RegisterID);
                
                DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", pListInvoice);
                i++;
            }
        }

        /// <summary>
        /// Walks students from index 1 (invoices start at 0) while MemberName{i} exists. Each
        /// student is saved through Member.AddOrEdit and the saved IDs are returned as a comma
        /// list.
        /// </summary>
        private string SaveMember2(Hashtable ht)
        {
            int i = 1;
            StringBuilder studentstr = new StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                Hashtable htS = new Hashtable();
                htS.Add("MemberID", HttpContext.Current.Session["MemberID"].ToString());//MemberID为现在登录用户的MemberID
                htS.Add("FatherMemberID", HttpContext.Current.Session["WEBUserID"].ToString());//FatherMemberID要查看登录用户关联的ID
                htS.Add("MemberType", "2");//个人类型
                htS.Add("ID", PublicFuction.CNullToInt(ht["ID" + i]));
                // When no RegisterID{i} is posted, the student's Mobile{i} is used as RegisterID.
                if (ht["RegisterID" + i] != null)
                    htS.Add("RegisterID", ht["RegisterID" + i]);
                else
                    htS.Add("RegisterID", ht["Mobile" + i]);
                if (ht["MemberName" + i] != null)
                    htS.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null)
                    htS.Add("CardID", ht["CardID" + i]);
                if (ht["Sex" + i] != null)
                    htS.Add("Sex", ht["Sex" + i].ToString());
                if (ht["Education" + i] != null)
                    htS.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null)
                    htS.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null)
                    htS.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null)
                    htS.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                if (ht["Certificate" + i] != null)
                    htS.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null)
                    htS.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null)
                    htS.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null)
                    htS.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null)
                    htS.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null)
                    htS.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null)
                    htS.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null)
                    htS.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null)
                    htS.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null)
                    htS.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null)
                    htS.Add("Phone", ht["Phone" + i]);
                if (ht["Is_Hotel" + i] != null)
                    htS.Add("IsHotel", ht["Is_Hotel" + i]);
                if (ht["IsWMeal" + i] != null)
                    htS.Add("IsWMeal", ht["IsWMeal" + i]);
                // The posted key for the meeting site uses a hyphen, "MeetSite-" + i, unlike the
                // other keys.
                if (ht["MeetSite-" + i] != null)
                    htS.Add("MeetSite", ht["MeetSite-" + i]);
                if (ht["PhotoIDFile" + i] != null)
                    htS.Add("PhotoIDFile", ht["PhotoIDFile" + i]);

                // Enterprise fields are copied from the logged-in member into every student, and
                // this query runs once per student.
                DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"].ToString());
                if (dt != null && dt.Rows.Count >= 1)
                {
                    htS.Add("EntName", dt.Rows[0]["MemberName"].ToString());
                    htS.Add("QualificationLevel", dt.Rows[0]["QualificationLevel"].ToString());
                    htS.Add("EntPostCode", dt.Rows[0]["PostCode"].ToString());
                    htS.Add("EntAddress", dt.Rows[0]["Address"].ToString());
                    htS.Add("EntPhone", dt.Rows[0]["Phone"].ToString());
                    htS.Add("EntFax", dt.Rows[0]["Fax"].ToString());
                    htS.Add("EntEmail", dt.Rows[0]["Email"].ToString());
                    htS.Add("ShengFen", dt.Rows[0]["ShengFen"].ToString());
                }
                ReturnCode rc = new ReturnCode();
                rc = new RegisterManagerLib.Member().AddOrEdit(htS, PublicFuction.CNullToInt(ht["ID" + i]));
                if (rc.Code >= 0)
                {
                    // Appends whatever htS holds under ID after the save. A failed save adds
                    // nothing to the list.
                    studentstr.Append(PublicFuction.CNullToInt(htS["ID"]) + ",");
                }
                i++;
            }
            // Needs at least one successful save. If none succeeds, the builder is empty and
            // Remove throws.
            studentstr.Remove(studentstr.Length - 1, 1);
            return studentstr.ToString();
        }
        /// <summary>
        /// Builds the QR image for a newly saved registration from the first dtS row. The image
        /// file is QRCodeSaveDir plus QRCodeImageName.
        /// </summary>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {

            string fileName = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // If either the directory or the file path resolves outside the application root, the
            // method returns without writing an image or reporting it.
            if (!IsUnderAppRoot(QRCodeSaveDir) || !IsUnderAppRoot(fileName))
            {
                return;
            }

            //生成图片
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            // '#' is the field separator, so any '#' inside RegisterID, MemberName or Content is
            // changed to '$' first. RegisterDate is appended as is.
            string content = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"];

            string escapeContent = GlobalObject.escape(content);
            //生成二维码
            QRCodeEncoder encoder = new QRCodeEncoder(QRCodeVersion.Version15, QRCodeErrorCorrect.Error_H);
            // The escaped text is encoded at version 15 with the highest error-correction level
            // and saved straight to fileName.
            encoder.EncodeAndSave(escapeContent, fileName);
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath and given a trailing separator, so the prefix
        /// match compares whole directory names, ignoring case. For example, root C:\app\ does not
        /// match C:\app2\x\.
        /// </summary>
        private bool IsUnderAppRoot(string path)
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            string root = Path.GetFullPath(Request.PhysicalApplicationPath);
            if (!root.EndsWith(sep))
                root += sep;
            string full = Path.GetFullPath(path);
            if (!full.EndsWith(sep))
                full += sep;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        //删除报名
        public string DelMemberRegister(long MemberRegisterID)
        {
            try
            {
                ReturnCode rc = new Meeting_MemberRegister().IsMyTrainingClass(MemberRegisterID) ? new Meeting_MemberRegister().Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");

                if (rc.Code >= 0)
                {
                    return "{value:0,text:\"" + GlobalObject.escape("删除成功").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }

            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
      
        /// <summary>
        /// Returns a column from the first student row of the registration in query cid, or an
        /// empty string when there is none. Only PhotoIDFile is selected, so colName must name that
        /// column.
        /// </summary>
        protected string GetValue(string colName)
        {
            long MemberRegisterID = PublicFuction.CNullToInt64(Request.QueryString["cid"]);
            string sql = @"  select a.PhotoIDFile from Register_Member a left join Register_Meeting_TrainingClassStudent b on a.ID=b.MemberID where b.MemberRegisterTrainingClassID in(select ID From  Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN("+ MemberRegisterID+ ") ) ";
            DataTable dt2 = new DataTable();
            DataSource.Query(sql, null, dt2);
            if (dt2!=null&&dt2.Rows!=null&&dt2.Rows.Count>0)
            {
                DataRow dr2 = dt2.Rows[0];
                return PublicFuction.CNullToStr(dr2[colName]);
            }
            return "";
        }
    }

}
