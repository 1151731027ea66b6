/*
 * Runs a training-registration page for the logged-in company, choosing its work on first load
 * from the "method" query value. "save" parses a delimited list of people and registers each one
 * through a stored procedure. It then creates the registration and its invoices and writes a JSON
 * status. "NewList", "edit", "del" and "getoldinfo" serve, prefill, delete or list registrations,
 * and the default case binds the selectable classes through BindReg. The protected string fields
 * carry values from Page_Load into the rendered page, and every script-facing branch ends the
 * response with Response.End so that nothing else is rendered.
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
using System.Text;
using RegisterManagerLib;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using COSystemLib;
/// <summary>
/// 继续教育详细报名
/// </summary>
namespace SelraTra.Training
{
    /// <summary>
    /// Serves both the normal page render and script requests to the same address, told apart only
    /// by the "method" query value.
    /// </summary>
    public class TrainingInfo_cd : SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlForm form1;
        protected Label lblMsg;
        protected Repeater Repeater1;
        protected HtmlInputFile Photo;
        protected HtmlSelect JobTitleHidden;
        protected HtmlSelect JobTitleHidden2;

        /// <summary>
        /// These JSON strings default to "[]" so page script gets an empty array whenever a branch
        /// does not fill them.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        protected string TrainJson = "[]";
        /// <summary>
        /// Flag and contact strings keep "0" or "" unless the edit branch (from the registration
        /// row) or BindReg (from the resource row) overwrites them.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string HotelDateModify = "0";
        protected string IsHotelFeeUnion = "0";
        protected string IsStatus = "0";
        protected string ContactMobile = "";
        protected string ContactName = "";
        protected string method = "";
        /// <summary>
        /// Set only in the edit branch, to the registration being edited; it stays 0 for a new
        /// registration.
        /// </summary>
        protected long MRegister = 0;
        protected string CertificateSendType = "";
        protected string CertificateAddress = "";
        protected string InvoiceSendType = "";
        protected string InvoiceSendAddress = "";
        protected string InvoiceSendPName = "";
        protected string InvoiceSendMobile = "";
        protected long id = 0;
        /// <summary>
        /// Inside the save loop a local string array named member hides this field.
        /// </summary>
        public CompanyMember member = new CompanyMember();
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            // The ID query value is the resource ID in the default branch, but the registration ID
            // in the edit, NewList and del branches.
            id = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            // The session user is the company; cid becomes the CompanyID in the duplicate check
            // and the MemberID of the registration.
            long cid = PublicFuction.CNullToInt64(Session["WebUserID"]);
            method = Request.QueryString["method"] == null ? "" : Request.QueryString["method"];
            // All branches run only on the first request, so a postback does nothing in Page_Load.
            if (!Page.IsPostBack)
            {
                if (method == "save")
                {
                    string rid = PublicFuction.CNullToStr(Request["rid"]);
                    // These locals share names with the page fields, so values posted to save go
                    // only into the procedure parameters and never into the rendered fields.
                    string CertificateSendType = PublicFuction.CNullToStr(Request.Params["CertificateSendType"]);
                    string CertificateAddress = PublicFuction.CNullToStr(Request.Params["CertificateAddress"]);
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string InvoiceSendAddress = PublicFuction.CNullToStr(Request.Params["InvoiceSendAddress"]);
                    string InvoiceSendPName = PublicFuction.CNullToStr(Request.Params["InvoiceSendPName"]);
                    string InvoiceSendMobile = PublicFuction.CNullToStr(Request.Params["InvoiceSendMobile"]);
                    string ctype = PublicFuction.CNullToStr(Request.Params["ctype"]);
                    // A positive MRegister means an existing registration is being changed, so
                    // ownership is checked first; 0 skips the check.
                    if (PublicFuction.CNullToInt(Request.Params["MRegister"]) > 0 && !new MemberRegister().IsMyTrainingClass(PublicFuction.CNullToInt(Request.Params["MRegister"])))
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "无权操作该报名记录" }));
                        Response.End();
                        return;
                    }
                    
                    // The role-code string must split on '&' into at least three parts, because
                    // indexes 0 to 2 are read. Only non-edit saves get a confirm code; an edit
                    // passes an empty RegisterCode.
                    string[] jobamount = PublicFuction.GetRoleCode("10601502").Split('&');
                    string mRegisterConfirm = ctype != "edit" ? PublicFuction.ConfirmRoleCode("10601502", jobamount[0], jobamount[1], jobamount[2]).Replace("&", "") : "";
                    
                    string memberids = "";
                    int isEdit = PublicFuction.CNullToInt(Request.Params["IsEdit"]); //0 新增 1修改
                    // valList is split on '#' into records. The first record is class data (tr)
                    // and each later record is one person, split on commas; the person fields go
                    // up to index 20, so each person record needs at least 21 fields.
                    string valList = PublicFunction.unescape(Request.Params["valList"]);
                    string ContactName = PublicFunction.unescape(Request.Params["ContactName"]);
                    string ContactMobile = PublicFunction.unescape(Request.Params["ContactMobile"]);
                    // For example, with "h,Name,12,5,2,300,200,0,0#p1#p2", tr[2] is class ID 12
                    // and the loop runs for the two person records.
                    String[] list = valList.Split('#');
                    String[] tr = list[0].Split(',');        //获取单位信息
                    for (int i = 1; i < list.Length; i++)   //获取人员信息
                    {
                        //RegisterID 4,JobTitleYears 17,HomeAddress 19,ProjectName 18,TaxRegistNo 12,EntPhone 13,TaxRegisterBankAccount 14,TaxRegistBanner 15
                        string[] member = list[i].Split(',');
                        // With RegType 5, both the bank field (index 15) and the RegisterID field
                        // (index 16) are forced to "0" before any parameter reads them.
                        if (RegType == 5)
                            member[15] = member[16] = "0";
                        COSystemLib.Base.ParameterList PageParam = new COSystemLib.Base.ParameterList();
                        PageParam.addParameter("@MemberName", SqlDbType.VarChar, 50, member[0]);
                        PageParam.addParameter("@Sex", SqlDbType.VarChar, 20, member[1]);
                        // The code reads RegisterID from index 16, not from the position listed in
                        // the note above.
                        PageParam.addParameter("@RegisterID", SqlDbType.VarChar, 50, member[16]);
                        // RegType 9 sends member[3] as free text in OtherJobTitle. Every other
                        // type sends it to the Int JobTitle parameter, so it must then be numeric.
                        if (RegType == 9)
                        PageParam.addParameter("@OtherJobTitle", SqlDbType.VarChar, 50, member[3]);
                        else
                            PageParam.addParameter("@JobTitle", SqlDbType.Int, 8, member[3]);
                        PageParam.addParameter("@ComPanyName", SqlDbType.VarChar, 50, member[4]);
                        PageParam.addParameter("@District", SqlDbType.VarChar, 50, member[5]);
                        PageParam.addParameter("@OfficeProjectName", SqlDbType.VarChar, 50, member[7]);
                        PageParam.addParameter("@OfficeProjectAddress", SqlDbType.VarChar, 50, member[8]);
                        
                        
                        PageParam.addParameter("@Mobile", SqlDbType.VarChar, 20, member[9]);
                        PageParam.addParameter("@Phone", SqlDbType.VarChar, 20, member[10]);
                        PageParam.addParameter("@Email", SqlDbType.VarChar, 20, member[2]);

                        // An empty years field is sent as "0" so the Int parameter still receives
                        // a number.
                        PageParam.addParameter("@JobTitleYears", SqlDbType.Int, 8, member[17] == "" ? "0" : member[17]);
                        PageParam.addParameter("@HomeAddress", SqlDbType.VarChar, 100, member[19]);


                        PageParam.addParameter("@TaxRegistNo", SqlDbType.VarChar, 100, member[12]);
                        PageParam.addParameter("@EntPhone", SqlDbType.VarChar, 100, member[13]);
                        PageParam.addParameter("@TaxRegistBankAccount", SqlDbType.VarChar, 100, member[14]);
                        PageParam.addParameter("@TaxRegistBank", SqlDbType.VarChar, 100, member[15]);
                        PageParam.addParameter("@ProjectName", SqlDbType.VarChar, 100, member[18]);
                        
                        // Finds an existing person with the same name whose parent record (through
                        // FatherMemberID) has a RegisterID equal to member[4].
                        COSystemLib.Base.ParameterList queryParam = new COSystemLib.Base.ParameterList();
                        queryParam.addParameter("@MemberName", SqlDbType.VarChar, 50, member[0]);
                        queryParam.addParameter("@CompanyRegisterID", SqlDbType.VarChar, 50, member[4]);
                        string p_sql = "  select a.id from Register_Member a \r\n  \r\n  left join Register_Member b on a.FatherMemberID=b.id\r\n\r\n  where a.MemberName=@MemberName and b.RegisterID=@CompanyRegisterID";

                        DataTable memberT = new DataTable();
                        DataSource.Query(p_sql, queryParam, memberT);
                        
                        // The duplicate check runs only when that person exists and ctype is
                        // empty; any other ctype, such as "edit", skips it. Only the first
                        // matching person ID is used.
                        if (memberT.Rows.Count > 0 && ctype.Equals(""))
                        {
                            //重复判断
                            DataTable chkT = new DataTable();
                            COSystemLib.Base.ParameterList chkParam = new COSystemLib.Base.ParameterList();
                            chkParam.addParameter("@TrainingClassID", SqlDbType.Int, 8, tr[2]);
                            chkParam.addParameter("@CompanyID", SqlDbType.Int, 8, cid.ToString());
                            chkParam.addParameter("@MemberID", SqlDbType.Int, 8, memberT.Rows[0][0].ToString());
                            // Looks for that person among the students of class tr[2] under
                            // registrations owned by cid. Any row stops the whole save with status
                            // 9010 and the person's name. People earlier in the list have already
                            // passed through Register_TrainingRegistPer by then.
                            p_sql = @"
                                 Select a.id,*
                                 From Register_Member A 
	                             join Register_TrainingClassStudent A2 on a.ID=A2.MemberID
	                             join Register_MemberRegisterTrainingClass A3 on A2.MemberRegisterTrainingClassID=A3.ID	 
	                             Left Join Register_MemberRegister A4 on A3.MemberRegisterID=A4.ID
	                             Left Join Register_TrainingClass A5 on A5.ID=A3.TrainingClassID
	                             where a5.id=@TrainingClassID and a4.MemberID =@CompanyID and a.id=@MemberID";

                            DataSource.Query(p_sql, chkParam, chkT);
                            if (chkT.Rows.Count > 0) {
                                Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "人员" + member[0] + "已报名" }));
                                Response.End();
                                return;
                            }
                        }
                        
                        DataTable memT = new DataTable();

                        // The procedure's first cell is the person ID. Each person adds
                        // "ID,member[6],tr[3],0,member[20]§"; for example, ID 88 with "1", "5" and
                        // "2" adds "88,1,5,0,2§", and the last § is trimmed when the list is
                        // passed on.
                        DataSource.RunProc("Register_TrainingRegistPer", PageParam, memT);
                        memberids += memT.Rows[0][0] + "," + member[6] + "," + tr[3] + ",0," + member[20] + "§";
                    }
                    // Company points are awarded only when the resource rid has a score row and
                    // CheckIntegralStatus reports false for this company. The award uses the first
                    // row's TypeCode, TypeValue and TypeName for the current year.
                    var isP = new COSystemLib.Ado.Integral().GetScoreByResourceId(rid);
                    var isB = new COSystemLib.Ado.Integral().CheckIntegralStatus(rid, cid.ToString());
                    if (isP.Rows.Count > 0&&!isB)
                    {
                        COSystemLib.Base.ReturnCode code = new COSystemLib.Ado.Integral().AddCompanyScore(cid.ToString(), DateTime.Now.Year.ToString(), isP.Rows[0]["TypeCode"].ToString(), isP.Rows[0]["TypeValue"].ToString(), isP.Rows[0]["TypeName"].ToString());

                    }


                    COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
                    pList.addParameter("@TrainingClassID", SqlDbType.Int, 8, tr[2]);
                    pList.addParameter("@TrainingClassName", SqlDbType.VarChar, 100, tr[1]);
                    pList.addParameter("@MemberID", SqlDbType.Int, 8, cid.ToString());
                    pList.addParameter("@Amount", SqlDbType.Int, 8, tr[4]);
                    pList.addParameter("@IsMeal", SqlDbType.Int, 8, 0);
                    pList.addParameter("@IsHotel", SqlDbType.Int, 8, Request.Params["IsShowHotel"]);
                    // ShouldBalance is register fee plus hotel fee, for example 300 + 200 = 500;
                    // the lunch fee and hotel meals fee are passed separately and are not added
                    // in.
                    pList.addParameter("@ShouldBalance", SqlDbType.Decimal, 20, PublicFuction.CStrToDec(tr[5]) + PublicFuction.CStrToDec(tr[6]));
                    pList.addParameter("@HotelFee", SqlDbType.Decimal, 20, tr[6]);//住宿费
                    pList.addParameter("@lunchFee", SqlDbType.Decimal, 20, tr[8]);
                    pList.addParameter("@RegisterFee", SqlDbType.Decimal, 20, tr[5]);//报名费
                    pList.addParameter("@HotelMealsFee", SqlDbType.Decimal, 20, tr[7]);
                    pList.addParameter("@InDate", SqlDbType.VarChar, 20, Request.Params["InDate"]);
                    pList.addParameter("@OutDate", SqlDbType.VarChar, 20, Request.Params["OutDate"]);
                    pList.addParameter("@MemberIDs", SqlDbType.VarChar, 2000, memberids.TrimEnd('§'));
                    pList.addParameter("@RegisterCode", SqlDbType.VarChar, 100, mRegisterConfirm);

                    // Passes the same MRegister value that the ownership check above used.
                    pList.addParameter("@MemberRegisterID", SqlDbType.Int, 8, PublicFuction.CNullToInt(Request.Params["MRegister"]));
                    pList.addParameter("@BankFile", SqlDbType.VarChar, 100, PublicFunction.unescape(Request.Params["BankFile"]));
                    pList.addParameter("@ContactName", SqlDbType.VarChar, 100, ContactName);
                    pList.addParameter("@ContactMobile", SqlDbType.VarChar, 100, ContactMobile);

                    pList.addParameter("@CertificateSendType", SqlDbType.VarChar, 100, CertificateSendType);
                    pList.addParameter("@CertificateAddress", SqlDbType.VarChar, 100, CertificateAddress);
                    pList.addParameter("@InvoiceSendType", SqlDbType.VarChar, 100, InvoiceSendType);
                    pList.addParameter("@InvoiceSendAddress", SqlDbType.VarChar, 100, InvoiceSendAddress);
                    pList.addParameter("@InvoiceSendPName", SqlDbType.VarChar, 100, InvoiceSendPName);
                    pList.addParameter("@InvoiceSendMobile", SqlDbType.VarChar, 100, InvoiceSendMobile);

                    DataTable dt = new DataTable();
                    string procName = "Register_TrainingRegist";
                    // A returned row means the registration was written: its first cell is the
                    // registration ID that the invoices are tied to, and status 445 is sent. No
                    // row produces the 9010 "already registered" reply.
                    COSystemLib.Base.ReturnCode returnCode = DataSource.RunProc(procName, pList, dt);

                    if (dt.Rows.Count > 0)
                    {
                        // BillList becomes a table keyed Invoice0, BillCompanyName0, Invoice1 and
                        // so on, which SaveInvoice walks by index.
                        Hashtable ht = PublicFunction.Str2HashTable(Request.Params["BillList"]);
                        SaveInvoice(ht, dt.Rows[0][0].ToString());
                        Response.Write(JsonConvert.SerializeObject(new { status = 445 }));
                    }
                    else
                    {

                        Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "您已报名" }));
                    }
                    // Ends the response so that only the JSON reaches the caller.
                    Response.End();
                }
                else if (method == "NewList")
                {
                    string rtr = "";
                   

                    // A registration the company does not own gets an empty response.
                    if (!new MemberRegister().IsMyTrainingClass(id))
                    {
                        Response.End();
                        return;
                    }
                    DataTable oldT = new DataTable();
                    COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();

                    // This reads "id" rather than the parsed field; ASP.NET query string keys are
                    // case-insensitive, so it is the same value as "ID".
                    list.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                    DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", list, oldT);


                    rtr = "<table id=\"MemberList\" class=\"Grid\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">";
                    rtr += "<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>住宿标准</td></tr>";
                    foreach (DataRow dr in oldT.Rows)
                    {
                        // Free-text columns are HTML-encoded, while job and hotel go through
                        // GetJobName and GetHotelName, which return only fixed labels.
                        rtr += "<tr><td>" + HttpUtility.HtmlEncode(dr["MemberName"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(dr["CardID"].ToString()) + "</td><td>" + GetJobName(dr["JobTitle"]) + "</td><td>" + HttpUtility.HtmlEncode(dr["Mobile"].ToString()) + "</td><td>" + GetHotelName(dr["Is_Hotel"]) + "</td></tr>";
                    }
                    rtr += "</table>";
                    Response.Write(rtr);
                    Response.End();
                }
                else if (method == "edit")
                {
                    if (!new MemberRegister().IsMyTrainingClass(id))
                    {
                        Response.End();
                        return;
                    }
                    // Loads kind-1 invoices for this registration and drops the BillUrl and
                    // BillRstMark columns before serializing, so those columns never reach the
                    // page.
                    DataTable tab = new Meeting_MemberRegister().QueryInvoiceByRegID(id, 1);
                    tab.Columns.Remove("BillUrl");
                    tab.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(tab);

                    BindSelect();
                    MRegister = id;
                    // Company member data and company info are both looked up by the session user
                    // ID.
                    DataTable mt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(mt);
                    DataTable dt = new TrainingClass().QueryTrainingClass(" And A.MemberRegisterID=" + id);
                    TJSON = PublicFunction.Data3Json(dt);

                    DataTable tt = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                    TrainJson = PublicFunction.Data3Json(tt);

                    // When the registration row exists, it supplies hotel flags, status, contact
                    // and delivery fields. Without it those fields keep their defaults.
                    DataTable htel = new MemberRegister().GetMemberRigister(id);
                    if (htel != null && htel.Rows.Count > 0)
                    {
                        this.IsShowHotel = PublicFuction.CNullToStr(htel.Rows[0]["IsShowHotel"]);
                        this.HotelDateModify = PublicFuction.CNullToStr(htel.Rows[0]["HotelDateModify"]);
                        this.IsHotelFeeUnion = PublicFuction.CNullToStr(htel.Rows[0]["IsHotelFeeUnion"]);
                        this.IsStatus = PublicFuction.CNullToStr(htel.Rows[0]["Status"]);
                        this.ContactName = PublicFuction.CNullToStr(htel.Rows[0]["ContactName"]);
                        this.ContactMobile = PublicFuction.CNullToStr(htel.Rows[0]["ContactMobile"]);

                        this.CertificateSendType = PublicFuction.CNullToStr(htel.Rows[0]["CertificateSendType"]);
                        this.CertificateAddress = PublicFuction.CNullToStr(htel.Rows[0]["CertificateAddress"]);
                        this.InvoiceSendType = PublicFuction.CNullToStr(htel.Rows[0]["InvoiceSendType"]);
                        this.InvoiceSendAddress = PublicFuction.CNullToStr(htel.Rows[0]["InvoiceSendAddress"]);
                        this.InvoiceSendMobile = PublicFuction.CNullToStr(htel.Rows[0]["InvoiceSendMobile"]);
                        this.InvoiceSendPName = PublicFuction.CNullToStr(htel.Rows[0]["InvoiceSendPName"]);


                    }
                    DataTable oldT = new DataTable();

                    COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();
                    list.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                    DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", list, oldT);
                    NJSON = PublicFunction.Data3Json(oldT);

                }
                else if (method == "del")
                {
                    // Deletion requires ownership. The library's return code is serialized as is
                    // for the caller.
                    if (!new MemberRegister().IsMyTrainingClass(id))
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "无权操作该报名记录" }));
                        Response.End();
                        return;
                    }
                    COSystemLib.Base.ReturnCode returnCode = new MemberRegister().Delete(id);
                    Response.Write(JsonConvert.SerializeObject(returnCode));
                    Response.End();
                }
                else if (method == "getoldinfo")
                {
                    // Earlier registrations are filtered by the session user's ID and returned as
                    // JSON.
                    DataTable dtOldInfo = new MemberRegister().GetOldRigister(" and a.MemberID=" + Session["WEBUserID"].ToString());
                    Response.Write(PublicFunction.Data3Json(dtOldInfo));
                    Response.End();
                }
                else
                {
                    // The default render binds anything only for a positive ID; otherwise every
                    // page field keeps its default.
                    if (id > 0)
                    {
                        BindSelect();

                        BindReg(id, cid);

                        DataTable mt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        MJSON = PublicFunction.Data3Json(mt);

                        DataTable tt = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                        TrainJson = PublicFunction.Data3Json(tt);
                    }
                }
            }
        }
        private void BindSelect()
        {
            // Fills each job-title select from the same code list and renames the last item to the
            // "other" label, which assumes at least one item. Only the first select gets index 5
            // preselected.
            new COSystemLib.BindData("10400501", JobTitleHidden, COSystemLib.CodeType.None, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
            JobTitleHidden.SelectedIndex = 5;

            new COSystemLib.BindData("10400501", JobTitleHidden2, COSystemLib.CodeType.None, "");
            JobTitleHidden2.Items[JobTitleHidden2.Items.Count - 1].Text = "其他";
        }
        /// <summary>
        /// Loads the resource, which must match the resource kind in the condition, then its open
        /// classes, and shows the first failing notice through lblMsg. A failing notice returns
        /// before Repeater1 is bound.
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            string condition = " And A.KindID='10600101' and A.ID=" + id;
            DataTable dt = new Resource().Query(condition);
            if (dt == null || dt.Rows.Count < 1)
            {
                this.lblMsg.Visible = true;
                this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                return;
            }
            else
            {
                this.IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                this.HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                this.IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                DataTable td = null;
                // RegType 3 uses the WhGetByResourceID query; every other type uses
                // GetByResourceID, both limited to status 0.
                if (RegType == 3)
                {
                    td = new TrainingClass().WhGetByResourceID(id, memberID, " And A.Status IN(0) ");
                }
                else
                {
                    td = new TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                }
                TJSON = PublicFunction.Data3Json(td);
                if (td.Rows.Count > 0)
                {
                    // Each check passes if at least one class has the flag at 0; a notice appears
                    // only when every class fails it. The checks run in order: date, student
                    // count, hotel count, then existing registration.
                    DataRow[] dr = td.Select("OverDate=0");
                    if (dr == null || dr.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    dr = td.Select("OverStudent=0");
                    if (dr == null || dr.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训报名人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    dr = td.Select("OverHotel=0");
                    if (dr == null || dr.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训住宿人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    dr = td.Select("OverReg=0");
                    // The existing-registration check is skipped for RegType 5 and 3.
                    if ((dr == null || dr.Length == 0) && RegType != 5 && RegType != 3)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">您已经报名，如需再增加报名人员，请在已有报名记录中添加！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }

                    // MemberType comes from the first class row only. Type 2 rejects StatusType 0
                    // or 1, and type 1 rejects StatusType 2 and above.
                    int memberType = PublicFuction.CNullToInt(td.Rows[0]["MemberType"]);
                    if (StatusType < 2 && memberType == 2)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训只允许会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    if (StatusType > 1 && memberType == 1)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训只允许非会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }

                    // A value of "1" renders radio buttons (one class); anything else renders
                    // checkboxes.
                    bool isRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1";

                    // The class table HTML is stored in a new column on the single resource row,
                    // and the repeater binds that row.
                    dt.Columns.Add("TrainingClass", Type.GetType("System.String"));
                    // For RegType 3 and 5 the class list also includes classes the company has
                    // already registered for (OverReg not required).
                    if (RegType == 3 || RegType == 5)
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(td.Select(" OverDate=0 and OverStudent=0 and OverHotel=0"), isRadio);
                   else
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(td.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);

                    this.Repeater1.DataSource = dt;
                    this.Repeater1.DataBind();
                }
                else
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                    return;
                }

            }
        }
        /// <summary>
        /// An empty row array produces only the expired notice with no table.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            StringBuilder str = new StringBuilder();
            if (dr.Length < 1)
            {
                str.Append("<div class=\"red\">当前报名的培训已过期</div>");
                return str.ToString();
            }
            str.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            str.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>课时</td><th>地点</td><th>收费标准</td>");
            str.Append("</tr>");
            bool isChecked = false;
            bool isForbiddenInput = false;
            bool hasStu = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                str.Append("<tr>");
                // A class is blocked when StudentCount is above 0 and at most RegisterAmount: for
                // example, 2 and 5 is blocked, while 0 students is open.
                isForbiddenInput = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;

                if (isRadio)
                {
                    // Blocked radios are disabled. Only the first open class is checked, and
                    // isChecked latches after it; with blocked, open, open, only the second is
                    // checked.
                    str.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (isForbiddenInput ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" " + ((!isChecked && !isForbiddenInput) ? "checked" : "") + " /></td>");
                    isChecked = isChecked || !isForbiddenInput;
                }
                else
                {
                    // Checkboxes are never disabled but follow the same rule of checking only the
                    // first open class.
                    str.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\"  name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\"  " + ((!isChecked && !isForbiddenInput) ? "checked" : "") + "/> </td>");
                    isChecked = isChecked || !isForbiddenInput;
                }

                str.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                str.Append("<td  style='text-align:left;'>" + (dr[i]["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyDate"].ToString()) + "</td>");
                str.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");

                // Shows DiscountPrice when the session's IsMember or HasDiscountPrice is "1",
                // otherwise Price. Both session values must be present, because ToString is called
                // on them.
                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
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
        /// Maps 1 to the single-room label and 2 to the double-room label. Any other value,
        /// including what CNullToInt returns for null, gives the "not staying" label.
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
        /// Maps codes 1 to 12 and 24 to 29 to job labels, with 12 and 29 giving the same label.
        /// Every other code falls back to "other".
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
        /// Walks indexes 0, 1, 2 and so on until the key "Invoice"+i is missing, so the indexes
        /// must be consecutive. Each present index needs every Bill* key as well, because ToString
        /// is called on each. An empty or "undefined" Invoice value becomes ID 0; any other value
        /// must parse as an int.
        /// </summary>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            int i = 0;
            while (ht["Invoice" + i] != null)
            {
                COSystemLib.Base.ParameterList PageParam = new COSystemLib.Base.ParameterList();
                int voiceID = 0;
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    voiceID = int.Parse(ht["Invoice" + i].ToString());
                }
                PageParam.addParameter("ID", voiceID.ToString());
                PageParam.addParameter("BillCompanyName", ht["BillCompanyName" + i].ToString());
                PageParam.addParameter("BillTaxpayer", ht["BillTaxpayer" + i].ToString());
                PageParam.addParameter("BillPeopleNum", ht["BillPeopleNum" + i].ToString());
                PageParam.addParameter("BillMoney", ht["BillMoney" + i].ToString());
                PageParam.addParameter("BillAddress", ht["BillAddress" + i].ToString());
                PageParam.addParameter("BillPhone", ht["BillPhone" + i].ToString());
                PageParam.addParameter("BillBank", ht["BillBank" + i].ToString());
                PageParam.addParameter("BillCredit", ht["BillCredit" + i].ToString());
                PageParam.addParameter("BillMail", ht["BillMail" + i].ToString());
                PageParam.addParameter("kind", "1");
                PageParam.addParameter("RegisterID", RegisterID);
                string procName = "Register_Meeting_AddOrUpdInvoice";
                COSystemLib.DataSource.RunProc(procName, PageParam);
                i++;
            }
        }
        /// <summary>
        /// Only a positive file ID is looked up. Each System_File row becomes a link built from the
        /// current request host and the URL with its leading slashes removed, and the attachment
        /// label and line break are added only when at least one row exists.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string retStr = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    retStr += "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (retStr.Length > 0) retStr = "附件：" + retStr + "<br />";
            }
            return retStr;
        }
    }
}
