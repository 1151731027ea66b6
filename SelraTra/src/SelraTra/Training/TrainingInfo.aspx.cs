/*
 * Drives the self-service training registration page: it shows which classes a member can sign up
 * for and saves sign-ups with their enrolled people and invoices. It also serves the AJAX calls
 * for one registration: listing, editing, deleting, and fetching earlier data. Page_Load reads the
 * `method` query value and either writes a JSON or HTML fragment and ends the response, or fills
 * the protected JSON strings and controls for the first render. BindReg and GetTrainingClass
 * decide whether a training is still open and build the class picker. SelreriaStudentInfo and
 * GetThirdStudyInfo add learning and exam results from a third-party platform. Parts of the flow
 * branch on the inherited values RegType and StatusType.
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
using COSystemLib.Base;
using RegisterManagerLib;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using COSystemLib.Ado;
using COSystemLib.Log;

namespace SelraTra.Training
{
    public partial class TrainingInfo : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Static, so one logger is shared by every request; GetThirdStudyInfo writes each platform
        /// response and any exception message through it.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        /// <summary>
        /// These business objects are static, so every request to this page type shares the same
        /// instances instead of creating its own.
        /// </summary>
        private static MemberRegister bllRegister = new MemberRegister();
        private static Member bllMember = new Member();
        private static SystemParamValue bllParam = new SystemParamValue();
        /// <summary>
        /// 会员基本信息JSON
        /// </summary>
        protected string MJSON = "[]";
        /// <summary>
        /// 培训课程JSON
        /// </summary>
        protected string TJSON = "[]";
        /// <summary>
        /// 报名人员JSON
        /// </summary>
        protected string NJSON = "[]";
        /// <summary>
        /// 发票选择JSON
        /// </summary>
        protected string BillJSON = "[]";

        /// <summary>
        /// 单位信息JSON
        /// </summary>
        protected string TrainJson = "[]";

        /// <summary>
        /// These three flags are copied either from the training resource row in BindReg or from
        /// the saved registration in the edit branch; they keep "0" on every other path.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string HotelDateModify = "0";
        protected string IsHotelFeeUnion = "0";

        /// <summary>
        /// Only the edit branch sets this, from the registration's Status column.
        /// </summary>
        protected string IsStatus = "0";

        /// <summary>
        /// 联系人手机
        /// </summary>
        protected string ContactMobile = "";
        /// <summary>
        /// Filled only in the edit branch; the save branch declares same-named locals and never
        /// writes these fields.
        /// </summary>
        protected string ContactName = "";

        /// <summary>
        /// Selects the branch in Page_Load: "save", "NewList", "edit", "del", "getoldinfo", or
        /// empty for the normal sign-up view.
        /// </summary>
        protected string method = "";
        /// <summary>
        /// Set to the query ID only when editing, so the page can post it back as MRegister on
        /// save.
        /// </summary>
        protected long MRegister = 0;

        /// <summary>
        ///证书寄送方式
        /// </summary>
        protected string CertificateSendType = "";

        /// <summary>
        ///证书寄送地址
        /// </summary>
        protected string CertificateAddress = "";

        /// <summary>
        ///发票寄送方式
        /// </summary>
        protected string InvoiceSendType="";

        /// <summary>
        ///发票寄送地址
        /// </summary>
        protected string InvoiceSendAddress = "";

        /// <summary>
        ///联系人
        /// </summary>
        protected string InvoiceSendPName = "";

        /// <summary>
        ///联系方式
        /// </summary>
        protected string InvoiceSendMobile = "";

        /// <summary>
        /// ID
        /// </summary>
        protected long id = 0;
        /// <summary>
        /// 发票显示
        /// </summary>
        public string invoiceState = "";

        /// <summary>
        /// A new CompanyMember is built for each page instance; nothing in this class reads it
        /// afterwards.
        /// </summary>
        public RegisterManager.CompanyMember.CompanyMember member = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// Works in three stages: it resolves the IDs, checks ownership for the calls that touch an
        /// existing registration, and computes the invoice state. On the first request (not a
        /// postback) it then dispatches on `method`. The save, NewList, del and getoldinfo branches
        /// write a response and call Response.End, so markup rendering only happens for the edit
        /// and default branches.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Both menu controls receive the same MemberServices value from the base page before
            // anything else runs, so they are set even for requests that end early.
            this.LeftMenu1.MemberServices = this.MemberServices;
            this.HfLeftMenu1.MemberServices = this.MemberServices;
            //获取当前要报名的资源ID
            id = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            // The logged-in member ID comes from the session, not the request. It is the owner in
            // the duplicate check, the integral award and the registration procedure.
            long memberID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            method = Request.QueryString["method"] == null ? "" : Request.QueryString["method"];
            // For save, the registration ID is taken from the posted MRegister field; every other
            // method uses the ID from the query string. Example: a new sign-up posts MRegister=0,
            // so regID is 0 and the ownership check below is skipped.
            long regID = method == "save" ? PublicFuction.CNullToInt64(Request.Params["MRegister"]) : id;
            // IsMyTrainingClass must confirm that regID belongs to the caller before NewList,
            // edit, del or a save of an existing registration goes on. If it does not, the request
            // gets status 9010 and stops before any data is read or changed.
            if ((method == "NewList" || method == "edit" || method == "del" || (method == "save" && regID > 0)) && !new MemberRegister().IsMyTrainingClass(regID))
            {
                Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "无权操作该报名记录" }));
                Response.End();
                return;
            }

            //发票显示状态
            if (method.Equals("edit"))
            {
                // Edit mode asks GetInvoiceShowState with the registration ID. Every other mode
                // uses GetInvoiceShowState2 with the same query ID, which in the default view is
                // the resource ID.
                invoiceState = new Meeting_MemberRegister().GetInvoiceShowState(id.ToString());
            }
            else
            {
                invoiceState = new Meeting_MemberRegister().GetInvoiceShowState2(id.ToString());
            }

            // Only first requests are dispatched; on a postback none of the branches below run.
            if (!this.Page.IsPostBack)
            {
                #region
                //数据保存
                if (method == "save")
                {
                    //保存信息
                    string ResourceID = PublicFuction.CNullToStr(Request["rid"]);//资源ID
                    //new 新增证书与发票信息
                    //证书寄送方式
                    string CertificateSendType = PublicFuction.CNullToStr(Request.Params["CertificateSendType"]);
                    //证书寄送方式地址
                    string CertificateAddress = PublicFuction.CNullToStr(Request.Params["CertificateAddress"]);
                    //发票寄送方式
                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    //发票寄送方式地址
                    string InvoiceSendAddress = PublicFuction.CNullToStr(Request.Params["InvoiceSendAddress"]);
                    //联系单位
                    string InvoiceSendPName = PublicFuction.CNullToStr(Request.Params["InvoiceSendPName"]);
                    //联系人联系方式
                    string InvoiceSendMobile = PublicFuction.CNullToStr(Request.Params["InvoiceSendMobile"]);
                    // An empty ctype marks a new registration, and only then does the
                    // duplicate-person check run; "edit" also suppresses the registration code.
                    string ctype = PublicFuction.CNullToStr(Request.Params["ctype"]);//操作类型

                    // GetRoleCode must return at least three '&'-separated parts, because the next
                    // statement reads roleid[0] to roleid[2]. When ctype is not "edit",
                    // ConfirmRoleCode turns them into a registration code with every '&' removed;
                    // in edit mode the code stays empty.
                    string[] roleid = PublicFuction.GetRoleCode("10601502").Split('&');
                    //registCode
                    string registCode = ctype != "edit" ? PublicFuction.ConfirmRoleCode("10601502", roleid[0], roleid[1], roleid[2]).Replace("&", "") : "";
                    // Gathers one '§'-terminated record per saved person, which later becomes the
                    // @MemberIDs list for the registration procedure.
                    string ht = "";//保存的报名人员ID
                    int IsEdit = PublicFuction.CNullToInt(Request.Params["IsEdit"]);//是否修改人员
                    // valList is '#'-separated: the first part is a comma list about the class and
                    // fees, and each later part is a comma list for one person with at least 23
                    // fields (indexes 0 to 22).
                    string InList = PublicFunction.unescape(Request.Params["valList"]); ;//报名列表
                    string Contactname = PublicFunction.unescape(Request.Params["ContactName"]);// 联系人姓名
                    string ContactMobile = PublicFunction.unescape(Request.Params["ContactMobile"]);// 联系人手机
                    // Passed through unchanged as @IsTemporaryStorage to the registration
                    // procedure.
                    string IsTemporaryStorage = PublicFunction.unescape(Request.Params["IsTemporaryStorage"]);// 是否暂存


                    //注册供应商人员(新加/修改)
                    string[] Rows = InList.Split('#');
                    // Header fields used below: [1] class name, [2] class ID, [3] copied into
                    // every person record, [4] amount, [5] registration fee, [6] hotel fee, [7]
                    // hotel meals fee, [8] lunch fee.
                    string[] row0 = Rows[0].Split(',');
                    // The loop starts at 1 because index 0 is the header. Each person is stored,
                    // or found as a duplicate, before the next one is handled, so a duplicate
                    // partway through leaves earlier people already saved.
                    for (int i = 1; i < Rows.Length; i++)
                    {
                        string[] Rows1 = Rows[i].Split(',');
                        // With RegType 5, fields 16 and 17 are overwritten with "0" first, so both
                        // @RegisterID and @TaxRegistBank get "0" whatever was posted.
                        if (RegType == 5)
                        {
                            Rows1[16] = "0";
                            Rows1[17] = "0";
                        }
                        ParameterList para = new ParameterList();
                        para.addParameter("@MemberName", SqlDbType.VarChar, 50, Rows1[0]);
                        para.addParameter("@Sex", SqlDbType.VarChar, 20, Rows1[1]);
                        // Field 17 feeds @RegisterID here, while the duplicate query below matches
                        // the parent record's RegisterID against field 4.
                        para.addParameter("@RegisterID", SqlDbType.VarChar, 50, Rows1[17]);
                        // RegType 9 sends field 3 as free text in @OtherJobTitle. Every other type
                        // sends it as the integer @JobTitle, so there it must be numeric.
                        if (RegType == 9)
                        {
                            para.addParameter("@OtherJobTitle", SqlDbType.VarChar, 50, Rows1[3]);
                        }
                        else
                        {
                            para.addParameter("@JobTitle", SqlDbType.Int, 8, Rows1[3]);
                        }
                        para.addParameter("@ComPanyName", SqlDbType.VarChar, 50, Rows1[4]);
                        para.addParameter("@District", SqlDbType.VarChar, 50, Rows1[6]);
                        para.addParameter("@OfficeProjectName", SqlDbType.VarChar, 50, Rows1[8]);
                        para.addParameter("@OfficeProjectAddress", SqlDbType.VarChar, 50, Rows1[9]);
                        para.addParameter("@Mobile", SqlDbType.VarChar, 20, Rows1[10]);
                        para.addParameter("@Phone", SqlDbType.VarChar, 20, Rows1[11]);

                        para.addParameter("@Email", SqlDbType.VarChar, 20, Rows1[2]);
                        // An empty years field is sent as "0" so the integer parameter always gets
                        // a number.
                        para.addParameter("@JobTitleYears", SqlDbType.Int, 8, (Rows1[18] == "" ? "0" : Rows1[18]));
                     

                        //新加的字段
                        para.addParameter("@HomeAddress", System.Data.SqlDbType.VarChar, 100, Rows1[20]);
                        para.addParameter("@TaxRegistNo", System.Data.SqlDbType.VarChar, 100, Rows1[13]);
                        para.addParameter("@EntPhone", System.Data.SqlDbType.VarChar, 100, Rows1[14]);
                        para.addParameter("@TaxRegistBankAccount", System.Data.SqlDbType.VarChar, 100, Rows1[15]);
                        para.addParameter("@TaxRegistBank", System.Data.SqlDbType.VarChar, 100, Rows1[16]);
                        para.addParameter("@ProjectName", System.Data.SqlDbType.VarChar, 5000, Rows1[19]);
                        para.addParameter("@Education", System.Data.SqlDbType.VarChar, 100, Rows1[5]);
                        para.addParameter("@PhotoIDFile", System.Data.SqlDbType.VarChar, 100, Rows1[22]);
                        // Looks for an existing member record with the same name whose parent
                        // record's RegisterID equals field 4 of the person row.
                        var strSql = "  select a.id from Register_Member a " +
                                                 "left join Register_Member b on a.FatherMemberID=b.id " +
                                                 "where a.MemberName=@QMemberName " +
                                                 "and b.RegisterID=@QRegisterID ";
                        ParameterList queryPara = new ParameterList();
                        queryPara.addParameter("@QMemberName", SqlDbType.VarChar, 100, Rows1[0]);
                        // The duplicate query has its own parameter list, so the @Q names never
                        // mix with the procedure parameters in para.
                        queryPara.addParameter("@QRegisterID", SqlDbType.VarChar, 100, Rows1[4]);
                        // 根据报名内容 添加重复性验证
                        if(RegType == 15)
                        {
                            // For RegType 15 the match is narrower: the mobile in field 10 must
                            // also agree, so two people with the same name but different phones
                            // are treated as different people.
                            strSql = "  select a.id from Register_Member a " +
                                      " left join Register_Member b on a.FatherMemberID=b.id " +
                                      " where a.Mobile=@QMobile and a.MemberName=@QMemberName " +
                                      " and b.RegisterID=@QRegisterID ";
                            queryPara.addParameter("@QMobile", SqlDbType.VarChar, 100, Rows1[10]);
                        }
                        DataTable p = new DataTable();
                        COSystemLib.DataSource.Query(strSql, queryPara, p);
                        // A name match alone does not block a sign-up. It only leads to the second
                        // query, and only for new registrations (empty ctype); edits skip the
                        // check entirely.
                        if (p.Rows.Count > 0 && ctype.Equals(""))
                        {
                            DataTable dataTable = new DataTable();
                            // Confirms that the matched person (the first ID found) is already a
                            // student of class row0[2] under a registration owned by the current
                            // session member.
                            strSql = @"
                                 Select a.id,*
                                 From Register_Member A 
	                             join Register_TrainingClassStudent A2 on a.ID=A2.MemberID
	                             join Register_MemberRegisterTrainingClass A3 on A2.MemberRegisterTrainingClassID=A3.ID	 
	                             Left Join Register_MemberRegister A4 on A3.MemberRegisterID=A4.ID
	                             Left Join Register_TrainingClass A5 on A5.ID=A3.TrainingClassID
	                             where a5.id=@QTrainingClassID and a4.MemberID =@QMemberID and a.id=@QID";
                            ParameterList checkPara = new ParameterList();
                            // The class ID comes from the header row, so all people in one request
                            // are checked against the same class.
                            checkPara.addParameter("@QTrainingClassID", SqlDbType.VarChar, 50, row0[2]);
                            checkPara.addParameter("@QMemberID", SqlDbType.VarChar, 50, memberID.ToString());
                            checkPara.addParameter("@QID", SqlDbType.VarChar, 50, p.Rows[0][0].ToString());

                            COSystemLib.DataSource.Query(strSql, checkPara, dataTable);
                            // A hit ends the whole request with status 9010 and the person's name.
                            // The registration procedure below never runs, but people saved
                            // earlier in this loop stay saved.
                            if (dataTable.Rows.Count > 0)
                            {
                                Response.Write(JsonConvert.SerializeObject(new
                                {
                                    status = 9010,
                                    msg = "人员" + Rows1[0] + "已报名"
                                }));
                                Response.End();
                                return;
                            }
                        }
                        DataTable rmd = new DataTable();
                        // Register_TrainingRegistPer adds or updates the person. The next
                        // statement reads the first cell of its first row as the saved person ID,
                        // so the procedure must return at least one row.
                        COSystemLib.DataSource.RunProc("Register_TrainingRegistPer", para, rmd);
                        // Record layout: savedId,field7,header[3],0,field21 followed by '§'.
                        // Example: two people saved as 101 and 102 give "101,…§102,…§", and the
                        // trailing '§' is trimmed before the list is sent.
                        ht += rmd.Rows[0][0] + "," + Rows1[7] + "," + row0[3] + ",0," + Rows1[21] + "§";//保存传递报名人员ID

                    }

                    // Points are awarded only for RegType 9, once per resource and member. This
                    // runs after everyone has been saved and before the registration itself is
                    // written.
                    if (RegType == 9)
                    {
                        //如果是供应商报名，发放积分
                        COSystemLib.Ado.Integral integral = new COSystemLib.Ado.Integral();
                        DataTable dt = integral.GetScoreByResourceId(ResourceID);
                        //检验积分是否已发放
                        bool integralStatus = integral.CheckIntegralStatus(ResourceID, memberID.ToString());
                        // Nothing is awarded if the resource has no score configuration row, or if
                        // CheckIntegralStatus reports that this member already received it.
                        if (dt.Rows.Count > 0 && !integralStatus)
                        {
                            // Uses the first configuration row's TypeCode, TypeValue and TypeName,
                            // recorded under the current year. The returned code is not checked.
                            ReturnCode rc = integral.AddCompanyScore(memberID.ToString(), System.DateTime.Now.Year.ToString(), dt.Rows[0]["TypeCode"].ToString(), dt.Rows[0]["TypeValue"].ToString(), dt.Rows[0]["TypeName"].ToString());
                        }
                    }
                    // The second parameter set describes the registration itself and links it to
                    // the people collected in ht.
                    ParameterList para1 = new ParameterList();
                    para1.addParameter("@TrainingClassID", SqlDbType.Int, 8, row0[2]);
                    para1.addParameter("@TrainingClassName", SqlDbType.VarChar, 100, row0[1]);
                    para1.addParameter("@MemberID", SqlDbType.Int, 8, memberID);
                    para1.addParameter("@Amount", SqlDbType.Int, 8, row0[4]);
                    para1.addParameter("@IsMeal", SqlDbType.Int, 8, 0);
                    para1.addParameter("@IsHotel", SqlDbType.Int, 8, Request.Params["IsShowHotel"]);
                    // The balance due is the registration fee plus the hotel fee, each converted
                    // with CStrToDec. For example, "100" and "50" give 150; the lunch and hotel
                    // meals fees are not added.
                    para1.addParameter("@ShouldBalance", SqlDbType.Decimal, 20, (PublicFuction.CStrToDec(row0[5]) + PublicFuction.CStrToDec(row0[6])));
                   
                    para1.addParameter("@HotelFee", SqlDbType.Decimal, 20, row0[6]);
                    para1.addParameter("@lunchFee", SqlDbType.Decimal, 20, row0[8]);
                    para1.addParameter("@RegisterFee", SqlDbType.Decimal, 20, row0[5]);//报名表报名注册费
                    para1.addParameter("@HotelMealsFee", SqlDbType.Decimal, 20, row0[7]);//报名表报名住宿费

                    //入驻时间、离开时间
                    para1.addParameter("@InDate", SqlDbType.VarChar, 20, Request.Params["InDate"]);
                    para1.addParameter("@OutDate", SqlDbType.VarChar, 20, Request.Params["OutDate"]);

                    // TrimEnd removes only the trailing '§' separators, so an empty person list is
                    // sent as an empty string.
                    para1.addParameter("@MemberIDs", SqlDbType.VarChar, 2000, ht.TrimEnd('§'));
                    //传递RegistCode，用于支付
                    para1.addParameter("@RegisterCode", SqlDbType.VarChar, 100, registCode);
                    //传备案表ID
                    para1.addParameter("@MemberRegisterID", SqlDbType.Int, 8, PublicFuction.CNullToInt(Request.Params["MRegister"]));
                    // The bank file name comes from the request unescaped, like the other list
                    // fields.
                    para1.addParameter("@BankFile", SqlDbType.VarChar, 100, PublicFunction.unescape(Request.Params["BankFile"]));

                    //新加的字段证书与发票
                    para1.addParameter("@ContactName", SqlDbType.VarChar, 100, Contactname);
                    // These are the locals declared at the top of the save branch. They hide the
                    // same-named fields, which therefore stay empty on save requests.
                    para1.addParameter("@ContactMobile", SqlDbType.VarChar, 100, ContactMobile);
                    para1.addParameter("@CertificateSendType", SqlDbType.VarChar, 100, CertificateSendType);
                    para1.addParameter("@CertificateAddress", SqlDbType.VarChar, 100, CertificateAddress);

                    para1.addParameter("@InvoiceSendType", SqlDbType.VarChar, 100, InvoiceSendType);
                    para1.addParameter("@InvoiceSendAddress", SqlDbType.VarChar, 100, InvoiceSendAddress);
                    para1.addParameter("@InvoiceSendPName", SqlDbType.VarChar, 100, InvoiceSendPName);
                    para1.addParameter("@InvoiceSendMobile", SqlDbType.VarChar, 100, InvoiceSendMobile);
                    // Sent as the unescaped text from the request; no numeric conversion is
                    // applied.
                    para1.addParameter("@IsTemporaryStorage", SqlDbType.VarChar, 100, IsTemporaryStorage);

                    DataTable dt1 = new DataTable();
                    // RegType 3 uses Register_WhTrainingRegist; every other type uses
                    // Register_TrainingRegist with the same parameters.
                    string strProc = "Register_TrainingRegist";
                    if (RegType == 3) {
                        strProc = "Register_WhTrainingRegist";
                    }
                  
                    // The return code is not inspected. Success is judged only by whether the
                    // procedure returned any rows.
                    ReturnCode objRetCode = COSystemLib.DataSource.RunProc(strProc, para1, dt1);
                    // A returned row means the registration was written; its first cell is used as
                    // the registration ID for the invoices.
                    if (dt1.Rows.Count > 0)
                    {
                        // BillList is turned into a key/value table whose numbered Invoice entries
                        // SaveInvoice reads.
                        Hashtable htInvoice = PublicFunction.Str2HashTable(Request.Params["BillList"]);
                        SaveInvoice(htInvoice, dt1.Rows[0][0].ToString());
                        Response.Write(JsonConvert.SerializeObject(new
                       {
                           status = 445
                       }));
                    }
                    else
                    {
                        // No row back from the procedure is reported as "already registered" with
                        // status 9010, and no invoices are saved.
                        Response.Write(JsonConvert.SerializeObject(new
                       {
                           status = 9010,
                           msg = "您已报名"
                       }));
                    }
                    // Ends the save response on both outcomes, so the page itself never renders
                    // after a save.
                    Response.End();
                }
                #endregion
                #region AJAX加载信息
                else if (method == "NewList")
                {
                    // Returns an HTML fragment rather than JSON; an empty string is written when
                    // SelreriaStudentInfo finds no students.
                    string retStr = "";
                    // RegType 15 gets the extended table with third-party progress columns; all
                    // other types get the plain five-column table.
                    if (RegType == 15)
                    {
                        retStr = SelreriaStudentInfo(Request.QueryString["id"]);
                    }
                    else
                    {
                        DataTable dt = new DataTable();
                        ParameterList para = new ParameterList();
                        // The query ID here is a registration ID, already checked for ownership at
                        // the top of Page_Load.
                        para.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                        ReturnCode objRetCode = COSystemLib.DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", para, dt);

                        // The table markup is built by string concatenation, and the head row
                        // names the five columns filled per student below.
                        retStr = "<table id=\"MemberList\" class=\"Grid\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">";
                        retStr += "<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>住宿标准</td></tr>";
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Name, ID card and mobile are HTML-encoded. Job and hotel cells come
                            // from the fixed maps in GetJobName and GetHotelName.
                            retStr += "<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MemberName"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CardID"])) + "</td><td>" + GetJobName(dr["JobTitle"]) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Mobile"])) + "</td><td>" + GetHotelName(dr["Is_Hotel"]) + "</td></tr>";
                        }
                        retStr += "</table>";
                    }
                    Response.Write(retStr);
                    Response.End();
                }
                #endregion
                #region 编辑状态绑定
                else if (method == "edit")
                {
                    // Loads the invoices saved for this registration and drops BillUrl and
                    // BillRstMark before serializing, so those columns never reach BillJSON.
                    DataTable bTable = new Meeting_MemberRegister().QueryInvoiceByRegID(id, 1);
                    // DataColumnCollection.Remove throws if a column is missing, so
                    // QueryInvoiceByRegID must return both of these columns.
                    bTable.Columns.Remove("BillUrl");
                    bTable.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(bTable);

                    //绑定下拉
                    BindSelect();

                    // Keeps the registration ID so a later save from the edit view posts it back
                    // as MRegister.
                    MRegister = id;
                    // The member filter is built from the session ID; the next two queries load
                    // the chosen classes and the company data in the same way.
                    DataTable dt = new Member().Query(" and A.ID=" + Session["WEBUserID"]); //获取基本信息  
                    MJSON = PublicFunction.Data3Json(dt);
                    DataTable dt2 = new TrainingClass().QueryTrainingClass(" And A.MemberRegisterID=" + id);//获取选择的课程
                    TJSON = PublicFunction.Data3Json(dt2);
                    DataTable dt3 = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"]);//获取供应商信息       
                    TrainJson = PublicFunction.Data3Json(dt3);

                    // The hotel flags, status, contact and delivery fields are taken from the
                    // saved registration, not from the resource, so edits show what was stored.
                    DataTable ddd = new MemberRegister().GetMemberRigister(id);
                    // If the registration row is missing, these fields keep their defaults ("0" or
                    // empty).
                    if (ddd != null && ddd.Rows.Count > 0)
                    {
                        IsShowHotel = PublicFuction.CNullToStr(ddd.Rows[0]["IsShowHotel"]);
                        HotelDateModify = PublicFuction.CNullToStr(ddd.Rows[0]["HotelDateModify"]);
                        IsHotelFeeUnion = PublicFuction.CNullToStr(ddd.Rows[0]["IsHotelFeeUnion"]);
                        IsStatus = PublicFuction.CNullToStr(ddd.Rows[0]["Status"]);

                        ContactName = PublicFuction.CNullToStr(ddd.Rows[0]["ContactName"]);
                        ContactMobile = PublicFuction.CNullToStr(ddd.Rows[0]["ContactMobile"]);
                        CertificateSendType = PublicFuction.CNullToStr(ddd.Rows[0]["CertificateSendType"]);
                        CertificateAddress = PublicFuction.CNullToStr(ddd.Rows[0]["CertificateAddress"]);
                        InvoiceSendType = PublicFuction.CNullToStr(ddd.Rows[0]["InvoiceSendType"]);
                        InvoiceSendAddress = PublicFuction.CNullToStr(ddd.Rows[0]["InvoiceSendAddress"]);
                        InvoiceSendMobile = PublicFuction.CNullToStr(ddd.Rows[0]["InvoiceSendMobile"]);
                        InvoiceSendPName = PublicFuction.CNullToStr(ddd.Rows[0]["InvoiceSendPName"]);
                    }
                    // The student list uses the same procedure as NewList, but here it is
                    // serialized to NJSON instead of being turned into HTML.
                    DataTable dt6 = new DataTable();
                    ParameterList para = new ParameterList();
                    para.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                    ReturnCode objRetCode = COSystemLib.DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", para, dt6);
                    NJSON = PublicFunction.Data3Json(dt6);
                }
                #endregion
                #region 删除报名
                else if (method == "del")
                {
                    // Deletes the registration whose ownership was confirmed above and writes the
                    // ReturnCode object as JSON.
                    ReturnCode rc = new MemberRegister().Delete(id);
                    Response.Write(JsonConvert.SerializeObject(rc));
                    Response.End();
                }
                #endregion

                #region 根据memberid 只获取最近一次报名
                else if (method == "getoldinfo")
                {
                    // Filtered by the session member rather than a query ID, so this branch is not
                    // among those checked by IsMyTrainingClass.
                    DataTable dt = new MemberRegister().GetOldRigister(" and a.MemberID=" + Session["WEBUserID"].ToString());
                    Response.Write(PublicFunction.Data3Json(dt));
                    Response.End();

                }
                #endregion

                else
                {
                    //绑定页面
                    if (!(id <= 0))
                    {
                        //绑定下拉
                        BindSelect();
                        // The default view needs a positive resource ID. With id ≤ 0 nothing is
                        // bound and the JSON fields stay "[]".
                        BindReg(id, memberID);
                        DataTable dt = new Member().Query(" and A.ID=" + Session["WEBUserID"]); //获取基本信息  
                        MJSON = PublicFunction.Data3Json(dt);
                        DataTable dt3 = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"]);//获取供应商信息       
                        TrainJson = PublicFunction.Data3Json(dt3);
                    }
                }
            }
        }

        /// <summary>
        /// Fills both job title selects from the same code list and renames each list's last entry
        /// to "其他".
        /// </summary>
        private void BindSelect()
        {
            //职务
            COSystemLib.BindData bind = new COSystemLib.BindData("10400501", JobTitleHidden, 7, "");
            // Assumes BindData left at least one item, because Items.Count - 1 is used as an
            // index.
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
            // Only the first select gets a preset choice, the item at index 5, so the list needs
            // at least six entries.
            JobTitleHidden.SelectedIndex = 5;
            //职务
            bind = new COSystemLib.BindData("10400501", JobTitleHidden2, 7, "");
            // The second select keeps its default selection.
            JobTitleHidden2.Items[JobTitleHidden2.Items.Count - 1].Text = "其他";
        }


        /// <summary>
        /// 绑定报名基本信息
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            // Loads the resource by ID, limited to the kind code in the filter; the ID is a long,
            // so it is concatenated as a number.
            string s = " And A.KindID='10600101' and A.ID=" + id;//会议内容
            DataTable dr = new Resource().Query(s);
            // A missing resource shows the "no trainings available or expired" message, and
            // nothing else is bound.
            if (dr == null || dr.Rows.Count <= 0)
            {
                lblMsg.Visible = true;
                lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
            }
            else
            {
                // The resource row supplies the hotel flags for the sign-up view.
                IsShowHotel = PublicFuction.CNullToStr(dr.Rows[0]["IsShowHotel"]);
                HotelDateModify = PublicFuction.CNullToStr(dr.Rows[0]["HotelDateModify"]);
                IsHotelFeeUnion = PublicFuction.CNullToStr(dr.Rows[0]["IsHotelFeeUnion"]);
                //绑定会议
                DataTable dt = null;
                // RegType 3 and 15 use WhGetByResourceID; the others use GetByResourceID. Both ask
                // only for classes with status 0.
                if (RegType == 3 || RegType == 15)
                {
                    dt = new TrainingClass().WhGetByResourceID(id, memberID, " And A.Status IN(0) ");
                }
                else
                {
                    dt = new TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                }

                TJSON = PublicFunction.Data3Json(dt);
                // The checks run in order: expired, student quota, hotel quota, already
                // registered, membership. The first one that fails sets lblMsg and stops, and each
                // looks for at least one class with the matching flag at 0.
                if (dt.Rows.Count > 0)
                {
                    //过期判断
                    DataRow[] row = dt.Select("OverDate=0");
                    // Every class has OverDate set, so the whole training counts as expired.
                    if (row == null || row.Length == 0)
                    {
                        lblMsg.Visible = true;
                        lblMsg.Text = "<span class=\"red\">当前报名的培训已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                    }
                    else
                    {
                        //人数过满判断
                        row = dt.Select("OverStudent=0");
                        // No class has a free student place.
                        if (row == null || row.Length == 0)
                        {
                            lblMsg.Visible = true;
                            lblMsg.Text = "<span class=\"red\">当前报名的培训报名人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        }
                        else
                        {
                            //住宿人数判断
                            row = dt.Select("OverHotel=0");
                            // No class has free hotel capacity.
                            if (row == null || row.Length == 0)
                            {
                                lblMsg.Visible = true;
                                lblMsg.Text = "<span class=\"red\">当前报名的培训住宿人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                            }
                            else
                            {
                                // If no class has OverReg=0, the member has already registered.
                                // This message is skipped for RegType 5, 3 and 15, which allow
                                // signing up again.
                                row = dt.Select("OverReg=0");
                                // With RegType 5, 3 or 15 the page goes on to the picker even when
                                // every class is already registered.
                                if ((row == null || row.Length == 0) && RegType !=5 && RegType != 3 && RegType != 15)
                                {
                                    lblMsg.Visible = true;
                                    lblMsg.Text = "<span class=\"red\">您已经报名，如需再增加报名人员，请在已有报名记录中添加！</span><a href='Default.aspx'>返回培训首页</a>";
                                }
                                else
                                {
                                    {

                                        //会员非会员单位是否可以报名判断
                                        int MemberType = PublicFuction.CNullToInt(dt.Rows[0]["MemberType"]);
                                        // The first class's MemberType decides the gate.
                                        // MemberType 2 is refused when StatusType is below 2, and
                                        // MemberType 1 is refused when StatusType is above 1.
                                        if (StatusType < 2 && MemberType == 2)
                                        {
                                            lblMsg.Visible = true;
                                            lblMsg.Text = "<span class=\"red\">当前报名的培训只允许会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                        }
                                        else if (StatusType > 1 && MemberType == 1)
                                        {
                                            lblMsg.Visible = true;
                                            lblMsg.Text = "<span class=\"red\">当前报名的培训只允许非会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                                        }
                                        else
                                        {
                                            // IsRadioTrainingClass "1" switches the picker from
                                            // checkboxes to radio buttons.
                                            bool Radio = dr.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                                            // A string column is added to the resource table so
                                            // the Repeater can bind the picker HTML along with the
                                            // resource fields.
                                            dr.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                                            // For RegType 3, 5 and 15 the picker leaves out only
                                            // expired or full classes. Other types also leave out
                                            // classes with OverReg set.
                                            if (RegType == 3 || RegType == 5 || RegType == 15)
                                                dr.Rows[0]["TrainingClass"] = GetTrainingClass(dt.Select(" OverDate=0 and OverStudent=0 and OverHotel=0"), Radio);
                                            else
                                                dr.Rows[0]["TrainingClass"] = GetTrainingClass(dt.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), Radio);

                                            // The Repeater is bound only when every check passes,
                                            // so lblMsg and the picker never both appear.
                                            Repeater1.DataSource = dr;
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
                    // The resource exists but has no status-0 classes.
                    lblMsg.Visible = true;
                    lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                }
            }
        }


        /// <summary>
        /// 第三方培训平台参加培训人员列表
        /// </summary>
        /// <param name="memberRegisterID"></param>
        /// <returns></returns>
        private string SelreriaStudentInfo(string memberRegisterID)
        {
            // Returns an empty string when the registration has no students, and then no table is
            // written.
            string retStr = "";
            DataTable dtLearn = new DataTable();
            // The ID is forced through CNullToInt64 before it is concatenated into the filter.
            DataTable _dt = bllMember.QueryStudentByMemberRegisterID(" and A3.MemberRegisterID =" + PublicFuction.CNullToInt64(memberRegisterID));
            if (_dt != null && _dt.Rows.Count > 0)
            {
                // The third-party group ID is read from the first student row only. Without it
                // dtLearn stays an empty table and every result cell shows "暂无".
                if (!string.IsNullOrEmpty(_dt.Rows[0]["ThirdGroupID"].ToString()))
                {
                    dtLearn = GetThirdStudyInfo(_dt.Rows[0]["ThirdGroupID"].ToString());
                }
                // Same five columns as the plain list, plus study progress, exam score and exam
                // result.
                retStr = "<table id=\"MemberList\" class=\"Grid\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">";
                retStr += "<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>住宿标准</td><td>学习进度</td><td>考试成绩</td><td>考试结果</td></tr>";
                foreach (DataRow dr in _dt.Rows)
                {
                    retStr += "<tr>";
                    retStr += "<td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MemberName"])) + "</td>";
                    retStr += "<td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CardID"])) + "</td>";
                    retStr += "<td>" + GetJobName(dr["JobTitle"]) + "</td>";
                    retStr += "<td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Mobile"])) + "</td>";
                    retStr += "<td>" + GetHotelName(dr["Is_Hotel"]) + "</td>";

                    // The platform's results are used only when the platform call returned rows.
                    if (dtLearn != null && dtLearn.Rows.Count > 0)
                    {
                        // A student is matched to a platform record only when the name, phone and
                        // ID card number are all equal; the values are placed into the Select
                        // filter string as they are.
                        DataRow[] dr2 = dtLearn.Select("RealName='"+ dr["MemberName"] + "' and Phone='"+ dr["Mobile"] + "' and IDCardNo='"+ dr["CardID"] +"'");
                        if (dr2!=null&& dr2.Length>0)
                        {
                            retStr += "<td>" + dr2[0]["StudyProgress"] + "</td>";
                            retStr += "<td>" + dr2[0]["StudyScore"] + "</td>";
                            retStr += "<td>" + dr2[0]["StudyResult"] + "</td>";
                        }
                        else 
                        {
                            // Students without a matching record get placeholder cells, so every
                            // row keeps eight columns.
                            retStr += "<td>暂无</td>";
                            retStr += "<td>暂无</td>";
                            retStr += "<td>暂无</td>";
                        }                      
                    }
                    else {
                        retStr += "<td>暂无</td>";
                        retStr += "<td>暂无</td>";
                        retStr += "<td>暂无</td>";
                    }                 
                }
                retStr += "</table>";
            }
            // The HTML is built by plain string concatenation, one row per student.
            return retStr;
        }

        /// <summary>
        /// 获取第三方培训平台学习情况
        /// </summary>
        /// <param name="groupID"></param>
        private DataTable GetThirdStudyInfo(string groupID)
        {
            // The returned table always has these eight string columns, so callers can filter on
            // them even when the call fails.
            DataTable dt = new DataTable();
            dt.Columns.Add("UserId", typeof(string));
            dt.Columns.Add("RealName", typeof(string));
            dt.Columns.Add("Phone", typeof(string));
            dt.Columns.Add("IDCardNo", typeof(string));
            dt.Columns.Add("UnitName", typeof(string));
            dt.Columns.Add("StudyProgress", typeof(string));
            dt.Columns.Add("StudyScore", typeof(string));
            dt.Columns.Add("StudyResult", typeof(string));

            #region 第三方培训平台
            // The service address and the two credentials are all read from the same parameter
            // group, under keys "1", "2" and "3".
            string serviceUrl = bllParam.getParamValue("1055400530", "1");
            // A trailing '/' on the configured address is removed before the path is added, so the
            // URL never gets a double slash.
            serviceUrl = serviceUrl.TrimEnd('/') + "/API/Selreria/Train_GetData?GroupId=" + groupID;
            string companyNo = bllParam.getParamValue("1055400530", "2");
            string secretKey = bllParam.getParamValue("1055400530", "3");
            // The company number and secret key are sent as request headers rather than in the
            // query string.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("CompanyNo", companyNo);
            header.Add("SecretKey", secretKey);
            
            try
            {
                // Any failure in the call or in parsing its JSON is caught below, so the caller
                // gets an empty or partly filled table instead of an exception.
                string ret = HttpHelper.GetHeader(serviceUrl,"", header);
                dbLog.LogMessage(string.Format("返回结果:{0}", ret));
                // The response must be a JSON object; only code "0" is treated as success, and any
                // other code leaves the table empty.
                JObject resultj = (JObject)JsonConvert.DeserializeObject(ret);
                if (resultj["code"] != null)
                {
                    if (resultj["code"].ToString() == "0")
                    {
                        // The data object is serialized to text and parsed again, and its
                        // UserItems must be an array of user objects.
                        JObject datajo = (JObject)JsonConvert.DeserializeObject(resultj["data"].ToString());
                        JArray userItems = (JArray)JsonConvert.DeserializeObject(datajo["UserItems"].ToString());
                        if (userItems != null && userItems.Count > 0)
                        {                     
                            // Each user becomes one row. Rows added before an exception stay in
                            // the returned table.
                            foreach (JObject userItem in userItems)
                            {
                                DataRow drr = dt.NewRow();
                                drr.SetField("UserId", userItem["UserId"]);
                                drr.SetField("RealName", userItem["RealName"]);
                                drr.SetField("Phone", userItem["Phone"]);
                                drr.SetField("IDCardNo", userItem["IDCardNo"]);
                                drr.SetField("UnitName", userItem["UnitName"]);
                                // A non-empty progress value gets a "%" suffix, e.g. 80 becomes
                                // "80%"; an empty value becomes "暂无".
                                drr.SetField("StudyProgress", !string.IsNullOrEmpty(userItem["StudyProgress"].ToString()) ? userItem["StudyProgress"].ToString() + "%" : "暂无");

                                JArray examItems = (JArray)JsonConvert.DeserializeObject(userItem["ExamItems"].ToString());
                                if (examItems != null && examItems.Count > 0)
                                {
                                    // The exam with the highest GetScore is used. Example: scores
                                    // 60 and 85 give "85分", and its IsPass decides the result.
                                    var maxItem = examItems.OrderByDescending(item => item["GetScore"]).FirstOrDefault();
                                    drr.SetField("StudyScore", maxItem["GetScore"] + "分");
                                    // Any IsPass value other than "0" counts as a pass.
                                    drr.SetField("StudyResult", "0".Equals(maxItem["IsPass"].ToString()) ? "不合格" : "合格");                                  
                                }
                                else
                                {
                                    drr.SetField("StudyScore", "暂无");
                                    drr.SetField("StudyResult", "暂无");
                                }

                                dt.Rows.Add(drr);
                            }                          
                        }
                    }                        
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged with its message; the method still returns the
                // table.
                dbLog.LogMessage("推送异常:" + ex.Message);               
            }
            // The table's shape is always the same, whether or not the call succeeded.
            return dt;
            #endregion
        }

        /// <summary>
        /// Builds the class picker from classes that are already filtered. It marks the first class
        /// with free places as chosen, and full classes are never pre-checked.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            StringBuilder ret = new StringBuilder();

            // An empty selection shows an expired notice instead of a table.
            if (dr.Length < 1)
            {
                ret.Append("<div class=\"red\">当前报名的培训已过期</div>");
                return ret.ToString();
            }
            else
            {
                // RegType 15 adds a registration-period column after the name, and the cells in
                // each row follow the same order.
                ret.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
                if (RegType == 15)
                {
                    ret.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>报名时间</td><th>课时</td><th>地点</td><th>收费标准</td>");
                }
                else
                {
                    ret.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>课时</td><th>地点</td><th>收费标准</td>");
                }
                
                ret.Append("</tr>");
                // NotCheck marks the current class as full: StudentCount is positive and no
                // greater than RegisterAmount. HasChecked records that a class was already
                // pre-checked.
                bool NotCheck = false;
                bool HasChecked = false;
                bool hasMachkCount = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
                for (int i = 0; i < dr.Length; i++)
                {
                    ret.Append("<tr>");
                    // Example: StudentCount 30 and RegisterAmount 30 means full; StudentCount 0
                    // means no limit, so the class is never full.
                    NotCheck = (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]));
                    //会议类型判断可以单选框还是复选框
                    if (isRadio)
                    {
                        // Full radio options are disabled except for RegType 15. The first
                        // non-full option is checked, e.g. rows full, open, open check only the
                        // second.
                        ret.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"] + "\" " + (NotCheck && RegType != 15 ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"] + "\"  value=\"" + dr[i]["ID"] + "\" " + (!(HasChecked || NotCheck) ? "checked" : "") + " /></td>");
                        // Once one option is checked, HasChecked stays true and no later option is
                        // pre-checked.
                        HasChecked = HasChecked || !NotCheck;
                    }
                    else
                    {
                        // Checkboxes are never disabled; full classes are only left unchecked, and
                        // only the first open class is pre-checked.
                        ret.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"] + "\"  name=\"CID\" id=\"C" + dr[i]["ID"] + "\" value=\"" + dr[i]["ID"] + "\"  " + (!(HasChecked || NotCheck) ? "checked" : "") + "/> </td>");
                        HasChecked = HasChecked || !NotCheck;
                    }
                    // The remark, when not blank, is added under the class name after a line
                    // break.
                    ret.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"] + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"] : "") + "</td>");
                    //报名时间
                    if (RegType == 15)
                    {
                        string beginTime = "";
                        string endTime = "";
                        // The dates are formatted only when the value is not empty, so a missing
                        // date shows as an empty side of the "至" range.
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterBeginDate"]).ToString()))
                        {
                            beginTime = PublicFuction.CNullToDate(dr[i]["RegisterBeginDate"]).ToString("yyyy-MM-dd");
                        }
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr[i]["RegisterEndDate"]).ToString()))
                        {
                            endTime = PublicFuction.CNullToDate(dr[i]["RegisterEndDate"]).ToString("yyyy-MM-dd");
                        }
                        ret.Append("<td  style='text-align:left;'>" + beginTime + "至" + endTime + "</td>");
                    }
                   
                    ret.Append("<td  style='text-align:left;'>" + (dr[i]["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyDate"].ToString()) + "</td>");
                    ret.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                    // Session members (IsMember "1"), or sessions with HasDiscountPrice "1", see
                    // DiscountPrice; everyone else sees Price. Both session keys must be present.
                    if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                    {
                        ret.Append("<td>" + dr[i]["DiscountPrice"] + "</td>");
                    }
                    else
                    {
                        ret.Append("<td>" + dr[i]["Price"] + "</td>");
                    }
                    ret.Append("</tr>");
                }
                ret.Append("</table></div>");
                return ret.ToString();
            }
        }

       
        /// <summary>
        /// 住宿
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetHotelName(object type)
        {
            // Codes 1 and 2 map to the two room types; anything else, including null, shows as not
            // staying.
            switch (PublicFuction.CNullToInt(type))
            {
                case 1: return "标准单人间";
                case 2: return "标准双人间";
                default: return "不住";
            }
        }

        /// <summary>
        /// 职务
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetJobName(object type)
        {
            // Maps job codes to display names; codes 12 and 29 give the same label, and unknown
            // codes, including null, show as "其他".
            switch (PublicFuction.CNullToInt(type))
            {
                case 1: return "总经理";
                case 2: return "副总经理";
                case 3: return "部门经理";
                case 4: return "部门副经理";
                case 5: return "管理员";
                case 6: return "区域经理";
                case 7: return "小区/项目经理";
                case 8: return "工程主管";
                case 9: return "保安/保洁/保绿主管";
                case 10: return "业务接待";
                case 11: return "基层人员";
                case 12: return "董事长";
                case 24: return "会长";
                case 25: return "副会长";
                case 26: return "秘书长";
                case 27: return "副秘书长";
                case 28: return "主任";
                case 29: return "董事长";
                default: return "其他";
            }
        }



        /// <summary>
        /// Reads invoices from consecutive keys Invoice0, Invoice1 and so on, stopping at the first
        /// missing index. Each one is added or updated through Register_Meeting_AddOrUpdInvoice
        /// against the new registration.
        /// </summary>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            int a = 0;
            // A gap stops the loop: if Invoice1 is missing, Invoice2 and later keys are never
            // read.
            while (ht["Invoice" + a] != null)
            {
                ParameterList para = new ParameterList();
                int id = 0;
                // An empty or "undefined" invoice ID is sent as 0, which marks a new invoice.
                if ((ht["Invoice" + a].ToString() != "") && (ht["Invoice" + a].ToString() != "undefined"))
                {
                    // Any other value must parse as an int, otherwise int.Parse throws and the
                    // remaining invoices are not saved.
                    id = int.Parse(ht["Invoice" + a].ToString());
                }
                para.addParameter("ID", id.ToString());
                para.addParameter("BillCompanyName", ht["BillCompanyName" + a].ToString());
                para.addParameter("BillTaxpayer", ht["BillTaxpayer" + a].ToString());
                para.addParameter("BillPeopleNum", ht["BillPeopleNum" + a].ToString());
                para.addParameter("BillMoney", ht["BillMoney" + a].ToString());
                para.addParameter("BillAddress", ht["BillAddress" + a].ToString());
                para.addParameter("BillPhone", ht["BillPhone" + a].ToString());
                para.addParameter("BillBank", ht["BillBank" + a].ToString());
                para.addParameter("BillCredit", ht["BillCredit" + a].ToString());
                para.addParameter("BillMail", ht["BillMail" + a].ToString());
                // Kind "1" is sent for every invoice saved from this page.
                para.addParameter("kind", "1");
                para.addParameter("RegisterID", RegisterID);
                COSystemLib.DataSource.RunProc("Register_Meeting_AddOrUpdInvoice", para);
                a++;
            }
        }

        /// <summary>
        /// Returns links to stored files for a file ID with the "附件：" prefix, or an empty string
        /// when the ID is not positive or has no rows.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string retStr = "";
            // The ID is converted with CNullToInt and checked before it is put into the SQL text.
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // Each link is built from the current request's host and the stored URL with
                    // its leading slashes removed, and opens in a new window.
                    retStr += "<p><a href='http://" + Request.Url.Authority + "/"+dr["URL"].ToString().TrimStart('/')+"' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                // The prefix and line break are added only when at least one file was found.
                if (retStr.Length > 0)
                    retStr = "附件：" + retStr + "<br />";
            }
            return retStr;
        }

        /// <summary>
        /// Returns a column value from the first student of the registration named by the query
        /// "id". Only PhotoIDFile is selected, so colName must be "PhotoIDFile".
        /// </summary>
        protected string GetValue(string colName)
        {
            // The query string must contain "id", because ToString is called on its value
            // directly.
            Int64 ID = PublicFuction.CNullToInt64(Request.QueryString["id"].ToString());
            // The ID passed through CNullToInt64 is concatenated as a number, and a registration
            // with no students returns no row.
            string strSQL = " select a.PhotoIDFile from Register_Member a left join Register_TrainingClassStudent a2 on a.ID=A2.MemberID left join Register_MemberRegisterTrainingClass a3 on A2.MemberRegisterTrainingClassID = A3.ID     where a3.MemberRegisterID= "+ID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            // Without a row the method returns an empty string rather than null.
            if (dt != null && dt.Rows !=null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToStr(dr[colName]);
            }
            return "";
        }
    }
}
