/*
 * Runs the training registration page: Page_Load reads the "method" query value and either answers
 * an AJAX-style call (save, NewList, del, getoldinfo), which writes JSON or HTML and ends the
 * response, or fills the page for editing or for a new registration. Before the save, NewList,
 * edit and del branches, the record must belong to the current user, or the page answers with
 * status 9010. Save parses a '#'- and ','-delimited payload, registers each attendee through a
 * stored procedure, checks room capacity in CheckHotel, writes the registration and then rewrites
 * its invoices in SaveInvoice. The display branches fill the protected string fields and generated
 * HTML for the markup, with BindReg using GetTrainingClass to build the class picker and gate the
 * form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManagerLib;
namespace SelraTra.Training
{
    /// <summary>
    /// 概述:培训信息
    /// </summary>
    public class TrainingInfo_norsalix : SelraTra.Common.BasePage
    {
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected HtmlForm form1;
        protected Label lblMsg;
        protected Repeater Repeater1;
        protected HtmlInputFile Photo;
        protected DropDownList Cooperate;
        protected HtmlSelect EducationHidden;
        protected HtmlSelect MajorHidden;
        protected HtmlSelect JobTitleHidden;
        protected HtmlSelect JobTitleHidden2;
        protected HtmlGenericControl divHotelName;
        protected HtmlGenericControl divHotelDays;

        /// <summary>
        /// Shared data access object for hotel places and hotel lists, used by the edit branch,
        /// BindReg and CheckHotel.
        /// </summary>
        RegisterManagerLib.Meeting_MemberRegister mBll = new Meeting_MemberRegister();
        /// <summary>
        /// These JSON fields start as "[]" so the page script receives an empty array when a branch
        /// does not fill them: MJSON holds member data, TJSON training classes, NJSON registered
        /// students, BillJSON invoices and TrainJson company info.
        /// </summary>
        protected string MJSON = "[]";
        protected string TJSON = "[]";
        protected string NJSON = "[]";
        protected string BillJSON = "[]";
        protected string TrainJson = "[]";
        /// <summary>
        /// Display switches copied as strings from the resource or registration row; they stay "0"
        /// when the row is missing.
        /// </summary>
        protected string IsShowHotel = "0";
        protected string IsShowCerMailAddr = "0";
        protected string HotelDateModify = "0";//住宿天数可修改
        protected string IsHotelFeeUnion = "0";//酒店费用合并 0不合并 1合并
        /// <summary>
        /// Holds the registration's Status column, set only in the edit branch.
        /// </summary>
        protected string IsStatus = "0";
        protected string ContactMobile = "";
        protected string ContactName = "";
        protected string CerMailAddr = "";
        /// <summary>
        /// Holds the "method" query value once Page_Load has read it.
        /// </summary>
        protected string method="";
        /// <summary>
        /// Set to the registration id in the edit branch so the form can post it back as MRegister
        /// on save.
        /// </summary>
        protected long MRegister=0;
        //证书邮寄
        protected string CertificateSendType = "";
        protected string CertificateAddress = "";
        //发票邮寄
        protected string InvoiceSendType = "";
        protected string InvoiceSendAddress = "";
        protected string InvoiceSendPName = "";
        protected string InvoiceSendMobile = "";
        //证书联系人
        protected string CerMailPName = "";
        protected string CerMailMobile = "";
        /// <summary>
        /// Empty until the resource (new registration) or the registration (edit) row supplies a
        /// value.
        /// </summary>
        protected string IsShowFileAttach = "";
        protected string IsShowInvoice = "";

        /// <summary>
        /// Filled on each load from the print map that joins the requested resource.
        /// </summary>
        protected string WarmTips = "";
        /// <summary>
        /// Appended to by GetTrainingClass with each rendered class's ResourceID; because it is a
        /// field, its contents build up across calls within one request.
        /// </summary>
        protected List<long> ids = new List<long>();

        /// <summary>
        /// Turned on when a cooperate list exists, then turned off again for sessions flagged as
        /// member or as having the discount price.
        /// </summary>
        protected bool CooperateFlag = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both left menus get the same MemberServices value from the base page.
            NorsalixLeftMenu1.MemberServices = MemberServices;
            HfLeftMenu1.MemberServices = MemberServices;
            // "ID" is the resource id in the default branch and the registration id in edit, del
            // and the ownership check.
            long resourceID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            long memID = PublicFuction.CNullToInt64(Session["WebUserID"]);

            // The left join returns the resource row even when it has no print map, so WarmTips
            // can be null; CNullToStr turns that into a string. This runs for every method, before
            // the ownership check.
            string strSql = "select b.WarmTips from WEB_Resource  a left join Register_ReportPrintMap b on a.ResourceId=b.ResourceId where a.id=" + resourceID;
            DataTable dtTips = new DataTable();
            DataSource.Query(strSql, null, dtTips);
            if (dtTips != null && dtTips.Rows.Count > 0)
            {
                this.WarmTips = PublicFuction.CNullToStr(dtTips.Rows[0]["WarmTips"]);
            }

            method = Request.QueryString["method"];
            // For save, the id under check is the posted MRegister (the registration being
            // edited); every other method checks the query ID.
            long regID = method == "save" ? PublicFuction.CNullToInt64(Request.Params["MRegister"]) : resourceID;
            // A save with MRegister of 0 or less is a new registration, so it skips the ownership
            // check; getoldinfo and the default form are never checked here.
            if ((method == "NewList" || method == "edit" || method == "del" || (method == "save" && regID > 0)) && !new MemberRegister().IsMyTrainingClass(regID))
            {
                Response.Write(JsonConvert.SerializeObject(new { status = 9010, text = "无权操作该报名记录" }));
                // Response.End stops the request; the return keeps the method from going on if
                // execution resumes.
                Response.End();
                return;
            }
            // Every branch runs only outside postbacks, so a postback of this form does nothing in
            // Page_Load.
            if (!Page.IsPostBack)
            {
                if (method == "save")
                {
                    string rid = PublicFuction.CNullToStr(Request["rid"]);
                    // These locals hide the protected fields of the same names; on save they only
                    // feed stored procedure parameters and never reach the markup.
                    string CertificateSendType = PublicFuction.CNullToStr(Request.Params["CertificateSendType"]);
                    string CertificateAddress = PublicFuction.CNullToStr(Request.Params["CertificateAddress"]);

                    string InvoiceSendType = PublicFuction.CNullToStr(Request.Params["InvoiceSendType"]);
                    string InvoiceSendAddress = PublicFuction.CNullToStr(Request.Params["InvoiceSendAddress"]);
                    string InvoiceSendPName = PublicFuction.CNullToStr(Request.Params["InvoiceSendPName"]);
                    string InvoiceSendMobile = PublicFuction.CNullToStr(Request.Params["InvoiceSendMobile"]);

                    string CerMailPName = PublicFuction.CNullToStr(Request.Params["CerMailPName"]);
                    string CerMailMobile = PublicFuction.CNullToStr(Request.Params["CerMailMobile"]);

                    string ctype = PublicFuction.CNullToStr(Request.Params["ctype"]);
                    // The role code string is split on '&' into three parts that are passed to
                    // ConfirmRoleCode; the result, with '&' removed, becomes the new registration
                    // code. An edit (ctype "edit") sends an empty code instead.
                    string[] StartArr = PublicFuction.GetRoleCode("10601502").Split(new char[] { '&' });
                    string code = (ctype != "edit") ? PublicFuction.ConfirmRoleCode("10601502", StartArr[0], StartArr[1], StartArr[2]).Replace("&", "") : "";
                    string MList = "";
                    int IsEdit = PublicFuction.CNullToInt(Request.Params["IsEdit"]);
                    // valList holds '#'-separated records: the first is the class header ct (ct[1]
                    // name, ct[2] class id, ct[3] attendee flag, ct[4] amount, ct[5] registration
                    // fee, ct[6] hotel fee, ct[7] hotel meals fee, ct[8] lunch fee), and each
                    // later record is one attendee's comma-separated fields.
                    string valList = PublicFunction.unescape(Request.Params["valList"]);
                    string ContactName = PublicFunction.unescape(Request.Params["ContactName"]);
                    string CerMailAddr = PublicFunction.unescape(Request.Params["CerMailAddr"]);
                    string ContactMobile = PublicFunction.unescape(Request.Params["ContactMobile"]);
                    string DateList = PublicFuction.CNullToStr(Request.Params["DateList"]);
                    string HotelName = PublicFuction.CNullToStr(Request.Params["HotelID"]);
                    string phoneNumbers = PublicFuction.CNullToStr(Request.Params["phoneNumbers"]);
                    string Cooperate = PublicFunction.unescape(Request.Params["Cooperate"]);
                    // Each '#' segment of DateList starts with a date before its first comma; the
                    // first and last segments give the in and out dates.
                    string[] mDate = DateList.Split('#');

                    string[] valArray = valList.Split('#');
                    string[] ct = valArray[0].Split(',');

                    ParameterList mParam = null;

                    Hashtable ht = new Hashtable();
                    // Starting at 1 skips the header record, so i numbers attendees from 1; the
                    // Hashtable keys below depend on that numbering.
                    for (int i = 1; i < valArray.Length; i++)
                    {
                        string[] t = valArray[i].Split(',');
                        mParam = new ParameterList();
                        mParam.addParameter("@MemberName", SqlDbType.VarChar, 50, t[0]);
                        mParam.addParameter("@Sex", SqlDbType.VarChar, 20, t[1]);
                        mParam.addParameter("@Email", SqlDbType.VarChar, 20, t[2]);
                        mParam.addParameter("@JobTitle", SqlDbType.Int, 8, t[3]);
                        mParam.addParameter("@OtherJobTitle", SqlDbType.VarChar, 50,t[4]);
                        mParam.addParameter("@ComPanyName", SqlDbType.VarChar, 50, t[5]);
                        mParam.addParameter("@District", SqlDbType.VarChar, 50, t[6]);
                        mParam.addParameter("@OfficeProjectName", SqlDbType.VarChar, 50, t[7]);
                        mParam.addParameter("@OfficeProjectAddress", SqlDbType.VarChar, 50, t[8]);
                        mParam.addParameter("@Mobile", SqlDbType.VarChar, 20, t[9]);
                        mParam.addParameter("@Phone", SqlDbType.VarChar, 20, t[10]);
                        // Attendee field t[11] is skipped; t[12] onward map by index, so the
                        // client must send at least 26 comma fields per attendee or the indexing
                        // throws.
                        mParam.addParameter("@TaxRegistNo", SqlDbType.VarChar, 100, t[12]);

                        mParam.addParameter("@EntPhone", SqlDbType.VarChar, 100, t[13]);
                        mParam.addParameter("@TaxRegistBankAccount", SqlDbType.VarChar, 100, t[14]);
                        mParam.addParameter("@TaxRegistBank", SqlDbType.VarChar, 100, t[15]);
                        mParam.addParameter("@RegisterID", SqlDbType.VarChar, 50, t[16]);
                        // An empty years field is sent as "0" so the Int parameter still gets a
                        // number.
                        mParam.addParameter("@JobTitleYears", SqlDbType.Int, 8, t[17] == "" ? "0" : t[17]);
                        mParam.addParameter("@HomeAddress", SqlDbType.VarChar, 100, t[18]);
                        mParam.addParameter("@Age", SqlDbType.VarChar, 100, t[20] );
                        mParam.addParameter("@Education", SqlDbType.VarChar, 100, t[21]);
                        mParam.addParameter("@Nation", SqlDbType.VarChar, 100, t[22]);
                        mParam.addParameter("@Major", SqlDbType.VarChar, 100, t[23]);
                        mParam.addParameter("@BirthDay", SqlDbType.VarChar, 100, t[24]);
                        mParam.addParameter("@Address", SqlDbType.VarChar, 100, t[25]);

                        DataTable dtMem = new DataTable();
                        // The procedure creates or finds the attendee and returns the attendee id
                        // in the first cell, which the next step reads.
                        DataSource.RunProc("Register_TrainingRegistPer", mParam, dtMem);
                        // Each attendee adds "id,t19,ct3,0,t19" plus '§' to MList; for example
                        // attendee id 57 with t[19] "1" and ct[3] "2" adds "57,1,2,0,1§". The
                        // trailing '§' is trimmed when MList is passed on.
                        MList += dtMem.Rows[0][0] + "," + t[19] + "," + ct[3] + ",0," + t[19] + "§";

                        // The score lookup uses the posted rid and the session member, and runs
                        // once per attendee; a company score for the current year is added only
                        // while CheckIntegralStatus reports false.
                        DataTable table = new COSystemLib.Ado.Integral().GetScoreByResourceId(rid);
                        bool flag = new COSystemLib.Ado.Integral().CheckIntegralStatus(rid, memID.ToString());
                        if (table.Rows.Count > 0 && !flag)
                        {
                            ReturnCode returnCode = new COSystemLib.Ado.Integral().AddCompanyScore(memID.ToString(), DateTime.Now.Year.ToString(), table.Rows[0]["TypeCode"].ToString(), table.Rows[0]["TypeValue"].ToString(), table.Rows[0]["TypeName"].ToString());
                        }

                        // Keys end in the attendee number so CheckHotel can walk them from 1 until
                        // MemberName is missing.
                        ht["MemberName" + i] = dtMem.Rows[0][0];
                        // The value is the char '0', whose ToString is "0", so CheckHotel adds no
                        // lunch fee for these attendees.
                        ht["IsMeal" + i] ='0';
                        // The same DateList is reduced to its dates for every attendee. For
                        // example "a,1#b,1#" gives "a,b,," after the loop; the first trim leaves
                        // "a,b,", and the second trim, for the empty last segment, leaves "a,b".
                        if (!string.IsNullOrEmpty(DateList))
                        {
                            string DList = "";
                            foreach (string s in DateList.Split('#'))
                            {
                                DList += s.Split(',')[0] + ",";
                            }
                            if (!string.IsNullOrEmpty(DList))
                                DList = DList.Substring(0, DList.Length - 1);
                            if (DList.Substring(DList.Length - 1, 1) == ",")
                                DList = DList.Substring(0, DList.Length - 1);
                            ht["DateList" + i] = DList;
                            // The lodging type for CheckHotel comes from attendee field t[18], the
                            // same field sent above as HomeAddress.
                            ht["Is_Hotel" + i] = t[18];
                            ht["HotelName" + i] = HotelName;
                        }
                    }

                    // Capacity is checked only when dates were posted; CheckHotel relies on the
                    // DateList keys, which exist only in that case.
                    if (!string.IsNullOrEmpty(DateList))
                    {
                        int count = 1;
                        decimal hprice = 0.00M, mprice = 0.00M;

                        decimal lunchFee=decimal.Parse(ct[8]);
                        DataTable HF = new DataTable();
                        // MRegister must be an integer string here, because int.Parse throws
                        // otherwise. The class id, hotel fee and lunch fee come from the header
                        // record.
                        string typeJson = CheckHotel(ct[2], int.Parse(Request.Params["MRegister"]), ht, lunchFee, decimal.Parse(ct[6]));
                        // A result starting with "hprice" means every requested date had enough
                        // rooms; any other result is the error message sent back with status 9010.
                        if (typeJson.StartsWith("hprice"))
                        {
                        }
                        else
                        {
                            Response.Write(JsonConvert.SerializeObject(new { status = 9010, msg = typeJson }));
                            Response.End();
                        }
                    }



                    mParam = new ParameterList();
                    mParam.addParameter("@TrainingClassID", SqlDbType.Int, 8, ct[2]);
                    mParam.addParameter("@TrainingClassName", SqlDbType.VarChar, 100, ct[1]);
                    mParam.addParameter("@MemberID", SqlDbType.Int, 8, memID);
                    mParam.addParameter("@Amount", SqlDbType.Int, 8, ct[4]);
                    mParam.addParameter("@IsMeal", SqlDbType.Int, 8, 0);
                    mParam.addParameter("@IsHotel", SqlDbType.Int, 8, Request.Params["IsShowHotel"]);
                    // The balance owed is the registration fee plus the hotel fee; for example
                    // ct[5] "1200" and ct[6] "300" give 1500.
                    mParam.addParameter("@ShouldBalance", SqlDbType.Decimal, 20, PublicFuction.CStrToDec(ct[5]) + PublicFuction.CStrToDec(ct[6]));
                    mParam.addParameter("@HotelFee", SqlDbType.Decimal, 20, ct[6]);
                    mParam.addParameter("@lunchFee", SqlDbType.Decimal, 20, ct[8]);
                    mParam.addParameter("@RegisterFee", SqlDbType.Decimal, 20, ct[5]);

                    mParam.addParameter("@HotelMealsFee", SqlDbType.Decimal, 20, ct[7]);
                    // Splitting an empty DateList yields one empty segment, so both dates become
                    // "" when no dates were posted.
                    mParam.addParameter("@InDate", SqlDbType.VarChar, 20, mDate.Length > 0 ? mDate[0].Split(',')[0] : "");
                    mParam.addParameter("@OutDate", SqlDbType.VarChar, 20, mDate.Length > 0 ? mDate[mDate.Length - 1].Split(',')[0] : "");
                    mParam.addParameter("@MemberIDs", SqlDbType.VarChar, 2000, MList.TrimEnd('§'));
                    mParam.addParameter("@RegisterCode", SqlDbType.VarChar, 100, code);
                    mParam.addParameter("@MemberRegisterID", SqlDbType.Int, 8, PublicFuction.CNullToInt(Request.Params["MRegister"]));
                    mParam.addParameter("@BankFile", SqlDbType.VarChar, 100, PublicFunction.unescape(Request.Params["BankFile"]));
                    mParam.addParameter("@ContactName", SqlDbType.VarChar, 100, ContactName);
                    mParam.addParameter("@CerMailAddr", SqlDbType.VarChar, 100, CerMailAddr);
                    mParam.addParameter("@ContactMobile", SqlDbType.VarChar, 100, ContactMobile);
                    mParam.addParameter("@HotelID", SqlDbType.VarChar, 100, HotelName);
                    mParam.addParameter("@DateList", SqlDbType.VarChar, 4000, DateList);
                    mParam.addParameter("@Cooperate", SqlDbType.VarChar, 4000, Cooperate);
                    //证书邮寄
                    mParam.addParameter("@CertificateSendType", SqlDbType.VarChar, 100, CertificateSendType);
                    mParam.addParameter("@CertificateAddress", SqlDbType.VarChar, 100, CertificateAddress);
                    //发票邮寄
                    mParam.addParameter("@InvoiceSendType", SqlDbType.VarChar, 100, InvoiceSendType);
                    mParam.addParameter("@InvoiceSendAddress", SqlDbType.VarChar, 100, InvoiceSendAddress);
                    mParam.addParameter("@InvoiceSendPName", SqlDbType.VarChar, 100, InvoiceSendPName);
                    mParam.addParameter("@InvoiceSendMobile", SqlDbType.VarChar, 100, InvoiceSendMobile);
                    //证书联系人
                    mParam.addParameter("@CerMailPName", SqlDbType.VarChar, 100, CerMailPName);
                    mParam.addParameter("@CerMailMobile", SqlDbType.VarChar, 100, CerMailMobile);

                    DataTable dtRegist = new DataTable();
                    // The procedure returns the registration id in its first cell; no rows is read
                    // as a duplicate registration.
                    ReturnCode rc = DataSource.RunProc("Register_TrainingRegist", mParam, dtRegist);

                    // BillList is turned into a Hashtable whose Invoice{n} and Bill*{n} keys
                    // SaveInvoice reads.
                    Hashtable ht2 = PublicFunction.Str2HashTable(Request.Params["BillList"]);

                    if (dtRegist.Rows.Count > 0)
                    {
                        // Invoices are rewritten only after the registration row exists, because
                        // they are keyed by its id.
                        SaveInvoice(ht2, dtRegist.Rows[0][0].ToString());

                        // Status 445 is the success code the client receives; both outcomes end
                        // the response below.
                        Response.Write(JsonConvert.SerializeObject(new { status = 445 }));
                    }
                    else
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = 9010, msg = "重复报名" }));
                    }

                    Response.End();
                }
                else if (method == "NewList")
                {
                    #region 刷新已报名的人员列表
                    string Rtext = "";
                    DataTable dtStudent = new DataTable();
                    ParameterList mStudentParam = new ParameterList();
                    // HttpRequest.QueryString lookups ignore case, so "id" reads the same value as
                    // the "ID" checked for ownership above.
                    mStudentParam.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                    ReturnCode rcStudent = DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", mStudentParam, dtStudent);
                    Rtext = "<table id=\"MemberList\" class=\"Grid\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">";
                    Rtext += "<tr class=\"head\"><td>姓名</td><td>身份证号</td><td>职务</td><td>手机</td><td>住宿标准</td></tr>";
                    foreach (DataRow dr in dtStudent.Rows)
                    {
                        // Text values from the database are HTML-encoded; the job and lodging
                        // columns come from the fixed labels of GetJobName and GetHotelName.
                        Rtext += "<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MemberName"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CardID"])) + "</td><td>" + GetJobName(dr["JobTitle"]) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Mobile"])) + "</td><td>" + GetHotelName(dr["Is_Hotel"]) + "</td></tr>";
                    }
                    Rtext += "</table>";
                    Response.Write(Rtext);
                    Response.End();

                    #endregion
                }
                else if(method == "edit")
                {
                    #region 修改时执行操作

                    //获取发票信息
                    DataTable dt1 = new Meeting_MemberRegister().QueryInvoiceByRegID(resourceID, 1);
                    // Both columns are removed before serializing, so BillJSON carries the invoice
                    // fields without them.
                    dt1.Columns.Remove("BillUrl");
                    dt1.Columns.Remove("BillRstMark");
                    BillJSON = PublicFunction.Data3Json(dt1);
                    BindSelect();
                    MRegister = resourceID;
                    //获取会员信息
                    DataTable dt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                    MJSON = PublicFunction.Data3Json(dt);


                    //获取会议报名人员信息
                    DataTable dtTrain = new TrainingClass().QueryTrainingClass(" And A.MemberRegisterID=" + resourceID);
                    TJSON = PublicFunction.Data3Json(dtTrain);

                    DataTable dt5 = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                    TrainJson = PublicFunction.Data3Json(dt5);

                    DataTable dt3 = new MemberRegister().GetMemberRigister(resourceID);

                    if (dt3 != null && dt3.Rows.Count > 0)
                    {
                        this.IsShowFileAttach = PublicFuction.CNullToStr(dt3.Rows[0]["IsShowFileAttach"]);
                        #region 酒店

                        // tid is a comma list of the registration's training class ids, placed in
                        // an IN clause to find hotel places.
                        string tid = PublicFuction.CNullToStr(dt3.Rows[0]["tid"]);
                        DataTable HD = mBll.GetMeetDPlaces(" and TrainingClassID in (" + tid + ") and StateID=1 and isnull(type,0)=1");
                        // HL holds this registration's hotel bookings; it decides both which hotel
                        // is preselected and which days are checked.
                        DataTable HL = new Meeting_MemberRegister().GetMHotelList("and isnull(type,0)=1 and MemberRegisterID=" + resourceID);
                        // Option value 0 means no hotel; it is always the first option.
                        string hotelList = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                        if (HD != null && HD.Rows.Count > 0)
                        {
                            for (int i = 0; i < HD.Rows.Count; i++)
                            {
                                // A hotel this registration already booked is listed and selected
                                // even when its ViewState is not "1"; any other hotel is listed
                                // only when ViewState is "1".
                                if (PublicFuction.CNullToInt(HD.Rows[i]["HotelID"]) > 0 && HL.Select("HotelID=" + HD.Rows[i]["HotelID"]).Length > 0)
                                {
                                    hotelList += "<option value=\"" + HD.Rows[i]["HotelID"] + "\"   selected  >" + HD.Rows[i]["HotelName"] + "</option>";
                                }
                                else if (HD.Rows[i]["ViewState"].ToString() == "1") //能显示
                                {
                                    hotelList += "<option value=\"" + HD.Rows[i]["HotelID"] + "\">" + HD.Rows[i]["HotelName"] + "</option>";
                                }
                            }
                        }
                        else
                        {
                        }
                        this.divHotelName.InnerHtml = hotelList + "</select>";

                        string strHTML = "";

                        SystemParamValue param = new SystemParamValue();
                        int in_Start0 = 0, in_End0 = 0;
                        // The system parameter gives days to allow before the start (value 1) and
                        // after the end (value 2); TryParse leaves 0 when a value cannot be
                        // parsed.
                        int.TryParse( param.getParamValue("10704015", "1"),out in_Start0);
                        int.TryParse( param.getParamValue("10704015", "2"),out in_End0);

                        DateTime in_StartDate = PublicFuction.CStrToDate(dt3.Rows[0]["TrainingBeginDate"].ToString()).AddDays(-in_Start0);
                        DateTime in_EndDate = PublicFuction.CStrToDate(dt3.Rows[0]["TrainingEndDate"].ToString()).AddDays(in_End0);
                        // The range is inclusive: a class from the 10th to the 12th with 1 day
                        // before and 1 after runs from the 9th to the 13th, so Count is 5.
                        int Count = (new TimeSpan(in_EndDate.Ticks - in_StartDate.Ticks).Days+1);
                        for (int i = 0; i < Count; i++)
                        {
                            string dtgiven = in_StartDate.AddDays(i).ToString("yyyy-MM-dd");
                            string iDays = in_StartDate.AddDays(i).ToString("yyyyMMdd");
                            // HotelDate is compared with the yyyyMMdd form, so saved bookings must
                            // use that format for their day to show as checked.
                            if (HL.Select("HotelDate=" + iDays).Length > 0)
                            {
                                strHTML += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + iDays + "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + dtgiven + "</label> ";
                            }
                            else
                            {
                                strHTML += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + iDays + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + dtgiven + "</label> ";
                            }
                            // A single break follows the third checkbox; later boxes are not
                            // wrapped again.
                            if (i == 2)
                            {
                                strHTML += "<br\\>";
                            }
                        }
                        this.divHotelDays.InnerHtml = strHTML;
                        #endregion

                        this.IsShowCerMailAddr = PublicFuction.CNullToStr(dt3.Rows[0]["IsShowCerMailAddr"]);

                        this.IsShowHotel = PublicFuction.CNullToStr(dt3.Rows[0]["IsShowHotel"]);
                        this.HotelDateModify = PublicFuction.CNullToStr(dt3.Rows[0]["HotelDateModify"]);
                        this.IsHotelFeeUnion = PublicFuction.CNullToStr(dt3.Rows[0]["IsHotelFeeUnion"]);
                        this.IsStatus = PublicFuction.CNullToStr(dt3.Rows[0]["Status"]);

                        this.ContactName = PublicFuction.CNullToStr(dt3.Rows[0]["ContactName"]);
                        this.CerMailAddr = PublicFuction.CNullToStr(dt3.Rows[0]["CerMailAddr"]);
                        this.ContactMobile = PublicFuction.CNullToStr(dt3.Rows[0]["ContactMobile"]);
                        this.CertificateSendType = PublicFuction.CNullToStr(dt3.Rows[0]["CertificateSendType"]);
                        this.CertificateAddress = PublicFuction.CNullToStr(dt3.Rows[0]["CertificateAddress"]);
                        this.InvoiceSendType = PublicFuction.CNullToStr(dt3.Rows[0]["InvoiceSendType"]);
                        this.InvoiceSendAddress = PublicFuction.CNullToStr(dt3.Rows[0]["InvoiceSendAddress"]);
                        this.InvoiceSendMobile = PublicFuction.CNullToStr(dt3.Rows[0]["InvoiceSendMobile"]);
                        this.InvoiceSendPName = PublicFuction.CNullToStr(dt3.Rows[0]["InvoiceSendPName"]);
                        this.CerMailPName = PublicFuction.CNullToStr(dt3.Rows[0]["CerMailPName"]);
                        this.CerMailMobile = PublicFuction.CNullToStr(dt3.Rows[0]["CerMailMobile"]);
                        this.IsShowInvoice = PublicFuction.CNullToStr(dt3.Rows[0]["IsShowInvoice"]);

                        string CooperateValue = PublicFuction.CNullToStr(dt3.Rows[0]["Cooperate"]);
                        string CooperateList = PublicFuction.CNullToStr(dt3.Rows[0]["CooperateList"]);
                        // The cooperate list is '$'-separated; the empty-valued placeholder goes
                        // first and the saved value is then selected, so that value must be one of
                        // the options or setting SelectedValue throws.
                        if (CooperateList.Length > 0)
                        {
                            string[] CooperateArr = CooperateList.Split(new char[] { '$' });
                            CooperateFlag = true;
                            this.Cooperate.DataSource = CooperateArr;
                            this.Cooperate.DataBind();
                            Cooperate.Items.Insert(0, new ListItem("-- 可选择合作协会 --", ""));
                            Cooperate.SelectedValue = CooperateValue;
                        }

                        // Both session keys must exist, since ToString on a missing one throws;
                        // members and discount users never see the cooperate choice.
                        if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                        {
                            CooperateFlag = false;
                        }
                    }
                    DataTable dtStudent = new DataTable();
                    ParameterList mStudentParam = new ParameterList();
                    mStudentParam.addParameter("@MemberRegisterID", SqlDbType.Int, 8, Request.QueryString["id"]);
                    ReturnCode rcStudent = DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", mStudentParam, dtStudent);

                    // NJSON gives the edit form the students already on this registration.
                    NJSON = PublicFunction.Data3Json(dtStudent);

                    #endregion
                }
                else if (method == "del")
                {
                    // The serialized ReturnCode is sent as-is; the ownership check above has
                    // already passed.
                    ReturnCode rc = new MemberRegister().Delete(resourceID);
                    Response.Write(JsonConvert.SerializeObject(rc));
                    Response.End();
                }
                else if (method == "getoldinfo")
                {
                    // Returns every earlier registration of the session member as JSON for the
                    // client to reuse.
                    DataTable dt = new MemberRegister().GetOldRigister(" and a.MemberID=" + Session["WEBUserID"].ToString());
                    Response.Write(PublicFunction.Data3Json(dt));
                    Response.End();
                }
                else
                {
                    #region 默认报名
                    // Without a positive resource id the page renders with its default fields and
                    // no form data.
                    if (resourceID > 0)
                    {
                        BindSelect();
                        this.BindReg(resourceID, memID);

                        //获取会员信息
                        DataTable dt = new Member().Query(" and A.ID=" + Session["WEBUserID"].ToString());
                        MJSON = PublicFunction.Data3Json(dt);

                        //获取单位职务信息
                        DataTable dt4 = new Member().QueryComPanyInfo(" and B.ID=" + Session["WEBUserID"].ToString());
                        TrainJson = PublicFunction.Data3Json(dt4);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Fills the hidden selects that the client copies into attendee rows. The last job title
        /// item is renamed to the "other" label, and the first list preselects index 5, so it needs
        /// at least six items. The second job list gets the same items without a preselection.
        /// </summary>
        private void BindSelect()
        {
            new COSystemLib.BindData("10400501", this.JobTitleHidden, 7, "");
            new COSystemLib.BindData("107010015", this.EducationHidden, 7, "");
            new COSystemLib.BindData("107010020", this.MajorHidden, 7, "");
            this.JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
            this.JobTitleHidden.SelectedIndex = 5;
            new COSystemLib.BindData("10400501", this.JobTitleHidden2, 7, "");
            this.JobTitleHidden2.Items[JobTitleHidden2.Items.Count - 1].Text = "其他";
        }


        /// <summary>
        /// 概述:绑定页面数据
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            // Only resources of the fixed kind code are accepted; any other id gets the "no class
            // or expired" message.
            string strSql = " And A.KindID='10600101' and A.ID=" + id;
            DataTable dt = new Resource().Query(strSql);
            if (dt == null || dt.Rows.Count <= 0)
            {
                this.lblMsg.Visible = true;
                this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                return;
            }
            else
            {
                this.IsShowFileAttach = PublicFuction.CNullToStr(dt.Rows[0]["IsShowFileAttach"]);
                this.IsShowCerMailAddr = PublicFuction.CNullToStr(dt.Rows[0]["IsShowCerMailAddr"]);
                this.IsShowHotel = PublicFuction.CNullToStr(dt.Rows[0]["IsShowHotel"]);
                this.HotelDateModify = PublicFuction.CNullToStr(dt.Rows[0]["HotelDateModify"]);
                this.IsHotelFeeUnion = PublicFuction.CNullToStr(dt.Rows[0]["IsHotelFeeUnion"]);
                this.IsShowInvoice = PublicFuction.CNullToStr(dt.Rows[0]["IsShowInvoice"]);

                string CooperateList = PublicFuction.CNullToStr(dt.Rows[0]["CooperateList"]);
                if (CooperateList.Length > 0)
                {
                    string[] CooperateArr = CooperateList.Split(new char[] { '$' });
                    CooperateFlag = true;
                    this.Cooperate.DataSource = CooperateArr;
                    this.Cooperate.DataBind();
                    Cooperate.Items.Insert(0, new ListItem("-- 可选择合作协会 --", ""));
                }

                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    CooperateFlag = false;
                }

                //判断是否已报名，
                DataTable dt_Reg = new TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                TJSON = PublicFunction.Data3Json(dt_Reg);


                if (dt_Reg.Rows.Count > 0)
                {
                    // Hotel places and bookings are looked up for the first class row only.
                    string TrainingClassIDs = PublicFuction.CNullToStr(dt_Reg.Rows[0]["ID"]);
                    DataTable HD = mBll.GetMeetDPlaces(" and TrainingClassID in (" + TrainingClassIDs + ") and StateID=1 and isnull(type,0)=1");
                    string hotelList = "<select id=\"HotelName\" ><option value=\"0\">不住宿酒店</option>";
                    if (HD != null && HD.Rows.Count > 0)
                    {
                        for (int i = 0; i < HD.Rows.Count; i++)
                        {
                            if (HD.Rows[i]["ViewState"].ToString() == "1") //能显示
                            {
                                hotelList += "<option value=\"" + HD.Rows[i]["HotelID"] + "\">" + HD.Rows[i]["HotelName"] + "</option>";
                            }
                        }
                    }
                    else
                    {
                    }
                    this.divHotelName.InnerHtml = hotelList + "</select>";


                    // HL is filtered by MemberRegisterID equal to that class id; days found there
                    // are rendered as checked.
                    DataTable HL = new Meeting_MemberRegister().GetMHotelList("and type=1 and MemberRegisterID=" + TrainingClassIDs);
                    string strHTML = "";

                    SystemParamValue param = new SystemParamValue();
                    int in_Start0 = 0, in_End0 = 0;
                    int.TryParse(param.getParamValue("10704015", "1"), out in_Start0);
                    int.TryParse(param.getParamValue("10704015", "2"), out in_End0);

                    DateTime in_StartDate = PublicFuction.CStrToDate(dt_Reg.Rows[0]["TrainingBeginDate"].ToString()).AddDays(-in_Start0);
                    DateTime in_EndDate = PublicFuction.CStrToDate(dt_Reg.Rows[0]["TrainingEndDate"].ToString()).AddDays(in_End0);
                    // Same inclusive day range as in the edit branch: the parameter days before
                    // the start through the parameter days after the end.
                    int Count = (new TimeSpan(in_EndDate.Ticks - in_StartDate.Ticks).Days + 1);

                    for (int i = 0; i < Count; i++)
                    {
                        string dtgiven = in_StartDate.AddDays(i).ToString("yyyy-MM-dd");
                        string iDays = in_StartDate.AddDays(i).ToString("yyyyMMdd");
                        if (HL.Select("HotelDate=" + iDays).Length > 0)
                        {
                            strHTML += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + iDays + "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + dtgiven + "</label> ";
                        }
                        else
                        {
                            strHTML += "<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + iDays + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + dtgiven + "</label> ";
                        }
                        if (i == 2)
                        {
                            strHTML += "<br\\>";
                        }
                    }
                    this.divHotelDays.InnerHtml = strHTML;


                    // Each gate blocks only when no class row has the flag at 0, so one open class
                    // is enough to pass; they run in this order and the first failure shows its
                    // message and stops.
                    if (dt_Reg.Select("OverDate=0").Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    if (dt_Reg.Select("OverStudent=0").Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训报名人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    if (dt_Reg.Select("OverHotel=0").Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训住宿人数已满！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    // RegType comes from the base page; type 3 may register again even when the
                    // member already has a registration.
                    if (dt_Reg.Select("OverReg=0").Length == 0 && RegType != 3)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">您已经报名，如需再增加报名人员，请在已有报名记录中添加！</span><a href='Default.aspx'>返回培训首页</a>";
                        return;
                    }
                    // With StatusType from the base page, a value below 2 blocks classes of
                    // MemberType 2 and a value above 1 blocks classes of MemberType 1; a
                    // MemberType of 0 passes both checks.
                    int itmp = PublicFuction.CNullToInt(dt_Reg.Rows[0]["MemberType"]);
                    if (this.StatusType < 2 && itmp == 2)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训只允许会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    if (this.StatusType > 1 && itmp == 1)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的培训只允许非会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    // The resource row chooses radio buttons (a single class) or checkboxes
                    // (several classes).
                    bool isRadio = dt.Rows[0]["IsRadioTrainingClass"].ToString() == "1" ? true : false;
                    dt.Columns.Add("TrainingClass", Type.GetType("System.String"));
                    // The picker HTML is stored in an added column so the repeater's template can
                    // render it from the single resource row; type 3 skips the OverReg filter, as
                    // in the gate above.
                    if (RegType == 3)
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt_Reg.Select(" OverDate=0 and OverStudent=0 and OverHotel=0"), isRadio);
                    else
                        dt.Rows[0]["TrainingClass"] = GetTrainingClass(dt_Reg.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), isRadio);

                    this.Repeater1.DataSource = dt;
                    this.Repeater1.DataBind();
                }
                else
                {
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的培训或已过期！</span><a href='Default.aspx'>返回培训首页</a>";
                }
            }

        }
        /// <summary>
        /// Renders the class picker rows and records each row's ResourceID in ids. An empty set
        /// renders only the "expired" notice.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            StringBuilder sb = new StringBuilder();
            if (dr.Length < 1)
            {
                sb.Append("<div class=\"red\">当前报名的培训已过期</div>");
                return sb.ToString();
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            sb.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>课时</td><th>地点</td><th>收费标准</td>");
            sb.Append("</tr>");
            bool finded = false;
            bool hasselected = false;
            bool multible = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0 ? true : false;
            for (int i = 0; i < dr.Length; i++)
            {
                sb.Append("<tr>");
                // A class counts as full when it has a positive StudentCount limit no greater than
                // RegisterAmount, as in 30 and 30; a limit of 0 never counts as full.
                finded = (PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"])) ? true : false;
                if (isRadio)
                {
                    // Full classes are disabled only in radio mode. The first class that is not
                    // full is checked, and hasselected then stops any later check.
                    sb.Append("<td><input type=\"radio\" RID=\""+ dr[i]["ResourceID"].ToString()+"\" " + (finded ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" " + (!hasselected && !finded ? "checked" : "") + " /></td>");
                    hasselected = hasselected || !finded;
                }
                else
                {
                    // Checkboxes are never disabled, and only the first class that is not full
                    // starts checked.
                    sb.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\"  name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\"  " + (!hasselected && !finded ? "checked" : "") + "/> </td>");
                    hasselected = hasselected || !finded;
                }
                sb.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                sb.Append("<td  style='text-align:left;'>" + (dr[i]["StudyDate"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyDate"].ToString()) + "</td>");
                sb.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");

                // Members and discount sessions see DiscountPrice; all others see Price. Both
                // session keys must exist.
                if (HttpContext.Current.Session["IsMember"].ToString().Trim().Equals("1") || Session["HasDiscountPrice"].ToString().Equals("1"))
                {
                    sb.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
                }
                else
                {
                    sb.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }

                sb.Append("</tr>");

                // ResourceID must parse as a long or Int64.Parse throws.
                ids.Add(Int64.Parse(dr[i]["ResourceID"].ToString()));
            }
            sb.Append("</table></div>");
            // Each listed ResourceID, when present in ids, appends its own fixed fee notice after
            // the table.
            if(ids.Contains(194455))
                sb.Append("<span style='float:right;color:red;'>合肥物协会员报名费：1500元</span>");
            if(ids.Contains(194503))
                sb.Append("<span style='float:right;color:red;'>山东物协会员报名费：1500元</span>");
            if(ids.Contains(194568))
                sb.Append("<span style='float:right;color:red;'>郑州物协会员报名费：1500元</span>");
            if(ids.Contains(194630))
                sb.Append("<span style='float:right;color:red;'>贵州物协会员报名费：1500元</span>");
            if (ids.Contains(194660))
                sb.Append("<span style='float:right;color:red;'>安徽物协会员报名费：1500元</span>");
            if(ids.Contains(194683))
                sb.Append("<span style='float:right;color:red;'>北京物协会员报名费：1500元</span>");
            if (ids.Contains(194708))
                sb.Append("<span style='float:right;color:red;'>黑龙江省物协会员报名费：1500元</span>");
            if(ids.Contains(194948))
                sb.Append("<span style='float:right;color:red;'>海南省物协会员报名费：1500元</span>");
            if (ids.Contains(195065))
                sb.Append("<span style='float:right;color:red;'>武汉物协会员报名费：1500元</span>");
            return sb.ToString();
        }

        /// <summary>
        /// Maps a lodging code to its label: 1 and 2 give the two room types, and any other value
        /// gives the "not staying" label.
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
        /// Maps a job title code to its label. Codes 12 and 29 share the same label, and every
        /// unlisted code, such as 13 to 23, gives "other".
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
        /// Builds room demand per hotel and date from the attendee keys filled in save, then checks
        /// it against availability. It returns "hprice:…,mprice:…" on success or an error message
        /// that does not start with "hprice".
        /// </summary>
        private string CheckHotel(string INCID, int iMID, Hashtable ht, decimal dLunchFee, decimal dHotelFee)
        {
            decimal hprice = 0.00M,mprice=0.00M;

            DataTable dt = new DataTable();
            int count = 1;
            Dictionary<string, Dictionary<string, decimal>> dicSingle = new Dictionary<string, Dictionary<string, decimal>>();
            Dictionary<string, Dictionary<string, decimal>> dicTween = new Dictionary<string, Dictionary<string, decimal>>();
            // Attendees are walked from 1 until a MemberName key is missing; each walked attendee
            // must also have DateList and Is_Hotel keys, which save sets whenever DateList is
            // non-empty.
            while (ht["MemberName" + count] != null)
            {
                if (ht["IsMeal" + count].ToString() == "1")
                {
                    mprice += dLunchFee;
                }
                string[] datelist = ht["DateList" + count].ToString().Split(',');

                // Code "0" books nothing; "1" needs one single room per night; "2" is a shared
                // twin counted as half a room; "3" is a whole twin. Any other code is ignored.
                if (ht["Is_Hotel" + count].ToString() == "0")
                {

                }
                #region
                else if (ht["Is_Hotel" + count].ToString() == "1")
                {
                    if (!dicSingle.ContainsKey(ht["HotelName" + count].ToString()))
                    {
                        dicSingle.Add(ht["HotelName" + count].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (string d in datelist)
                    {
                        string date = d;
                        if (!dicSingle[ht["HotelName" + count].ToString()].ContainsKey(date))
                        {
                            dicSingle[ht["HotelName" + count].ToString()].Add(date, 1);
                        }
                        else
                        {
                            // For example, two single-room attendees at hotel 7 on the same date
                            // make dicSingle["7"][date] equal 2.
                            dicSingle[ht["HotelName" + count].ToString()][date] = decimal.Parse(dicSingle[ht["HotelName" + count].ToString()][date].ToString())+1;
                        }
                    }
                }
                else if (ht["Is_Hotel" + count].ToString() == "2")
                {
                    if (!dicTween.ContainsKey(ht["HotelName" + count].ToString()))
                    {
                        dicTween.Add(ht["HotelName" + count].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (string d in datelist)
                    {
                        string date = d;
                        if (!dicTween[ht["HotelName" + count].ToString()].ContainsKey(date))
                        {
                            dicTween[ht["HotelName" + count].ToString()].Add(date, 0.5M);
                        }
                        else
                        {
                            // Two attendees sharing twins at one hotel on the same date add 0.5
                            // each, for one twin room.
                            dicTween[ht["HotelName" + count].ToString()][date] = decimal.Parse(dicTween[ht["HotelName" + count].ToString()][date].ToString())+0.5M;
                        }
                    }
                }
                else if (ht["Is_Hotel" + count].ToString() == "3")
                {
                    if (!dicTween.ContainsKey(ht["HotelName" + count].ToString()))
                    {
                        dicTween.Add(ht["HotelName" + count].ToString(), new Dictionary<string, decimal>());
                    }
                    foreach (string d in datelist)
                    {
                        string date = d;
                        if (!dicTween[ht["HotelName" + count].ToString()].ContainsKey(date))
                        {
                            dicTween[ht["HotelName" + count].ToString()].Add(date, 1);
                        }
                        else
                        {
                            dicTween[ht["HotelName" + count].ToString()][date] = decimal.Parse(dicTween[ht["HotelName" + count].ToString()][date].ToString())+1;
                        }
                    }
                }
                #endregion
                count++;
            }

            int i = 0;

            string strWhere = "";
            // Excluding the registration being edited stops its own existing bookings from
            // counting against availability.
            if (iMID > 0)
            {
                strWhere = " and b.MemberRegisterID not in ( " + iMID + ")";
            }
            string ReStr = "";
            foreach (KeyValuePair<string, Dictionary<string, decimal>> val in dicSingle)
            {
                // Availability is fetched per hotel for the class id; both values go through
                // CNullToInt64 before being placed in the filter.
                DataTable t = mBll.GetHotelList(" and a.TrainingClassID in (" + PublicFuction.CNullToInt64(INCID) + ") and isnull(a.type,0)=1 and a.HotelID=" + PublicFuction.CNullToInt64(val.Key), strWhere);

                foreach (KeyValuePair<string, decimal> v in val.Value)
                {
                    // HotelDate is matched with the date text from DateList.
                    DataRow[] dr2 = t.Select("HotelDate='" + v.Key + "'");
                    if (dr2 == null || dr2.Length == 0)
                    {
                        // A missing date row records the message but does not stop the loop, so
                        // later dates and hotels are still checked.
                        ReStr = "管理员还未录入酒店房间等信息！";
                    }
                    else
                    {
                        // Free singles are SingRoomSum minus SingRoom; the break ends only this
                        // hotel's dates, and a later failure overwrites the message.
                        if (PublicFuction.CNullToDec(dr2[0]["SingRoomSum"]) - PublicFuction.CNullToDec(dr2[0]["SingRoom"]) < v.Value)
                        {
                            ReStr = dr2[0]["HotelName"] + "的单人间不足，" + v.Key + "可选数量" + (PublicFuction.CNullToDec(dr2[0]["SingRoomSum"]) - PublicFuction.CNullToDec(dr2[0]["SingRoom"])) + ",请重新选择！";
                            break;
                        }
                        else
                        {
                            // The fee is the posted hotel fee times the room count, added to
                            // hprice for each date that passes.
                            hprice += dHotelFee * v.Value;
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, Dictionary<string, decimal>> val in dicTween)
            {
                DataTable t = mBll.GetHotelList(" and a.TrainingClassID in (" + PublicFuction.CNullToInt64(INCID) + ") and isnull(a.type,0)=1 and a.HotelID=" + PublicFuction.CNullToInt64(val.Key), strWhere);

                foreach (KeyValuePair<string, decimal> v in val.Value)
                {
                    DataRow[] dr2 = t.Select("HotelDate='" + v.Key + "'");
                    if (dr2 == null || dr2.Length == 0)
                    {
                        ReStr = "管理员还未录入酒店房间等信息！";
                    }

                    else
                    {
                        decimal SingRoomSum = PublicFuction.CNullToDec(dr2[0]["StandRoomSum"]);
                        // Booked twins are counted at half weight: with StandRoomSum 10 and
                        // StandRoom 6, 10 minus 3 leaves 7, so a demand of 7.5 fails.
                        decimal SingRoom = PublicFuction.CNullToDec(dr2[0]["StandRoom"]) * 0.5M;

                        if (SingRoomSum - SingRoom < v.Value)
                        {
                            ReStr = dr2[0]["HotelName"] + "的双人间不足，" + v.Key + "可选数量不足,请重新选择！";
                            break;
                        }
                        else
                        {
                            hprice += dHotelFee * v.Value;
                        }
                    }
                }
            }
            // i is never incremented, so the message prefix is built from 1.
            if (ReStr != "")
            {
                return "人员" + (i + 1).ToString() + ReStr;
            }
            // Save only checks that the result starts with "hprice", so these totals are not used
            // further.
            return "hprice:"+hprice+",mprice:"+mprice;
        }

        /// <summary>
        /// Replaces all invoice rows of a registration: one batch deletes them, then inserts one
        /// row per consecutive Invoice{n} key from 0. With no Invoice0 key only the delete runs,
        /// which clears the invoices.
        /// </summary>
        private void SaveInvoice(Hashtable ht, string RegisterID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from register_invoice where RegisterID='" + RegisterID + "';");
            int i = 0;
            ParameterList pl = new ParameterList();
            // The loop stops at the first missing index, so a gap drops every later invoice. Each
            // present index must also have all nine Bill* keys, or ToString throws.
            while (ht["Invoice" + i] != null)
            {
                int inum = 0;
                if (ht["Invoice" + i].ToString() != "" && ht["Invoice" + i].ToString() != "undefined")
                {
                    inum = int.Parse(ht["Invoice" + i].ToString());
                }
                // Parameter names carry the index so they stay unique in the single batch; kind is
                // fixed at 1, the kind the edit branch reads.
                sb.Append("insert into register_invoice( BillCompanyName, BillTaxpayer, BillMail, BillMoney, BillPeopleNum,kind, RegisterID,BillAddress,BillBank,BillPhone,BillContact)values  (@BillCompanyName" + i + ", @BillTaxpayer" + i + ",@BillMail" + i + ",@BillMoney" + i + ",@BillPeopleNum" + i + ",1," + RegisterID + ",@BillAddress" + i + ",@BillBank" + i + ",@BillPhone" + i + ",@BillContact" + i + ");");
                pl.addParameter("@BillCompanyName" + i, SqlDbType.VarChar, 200, ht["BillCompanyName" + i].ToString());
                pl.addParameter("@BillTaxpayer" + i, SqlDbType.VarChar, 200, ht["BillTaxpayer" + i].ToString());
                pl.addParameter("@BillMail" + i, SqlDbType.VarChar, 200, ht["BillMail" + i].ToString());
                pl.addParameter("@BillMoney" + i, SqlDbType.VarChar, 50, ht["BillMoney" + i].ToString());
                pl.addParameter("@BillPeopleNum" + i, SqlDbType.VarChar, 50, ht["BillPeopleNum" + i].ToString());
                pl.addParameter("@BillAddress" + i, SqlDbType.VarChar, 200, ht["BillAddress" + i].ToString());
                pl.addParameter("@BillBank" + i, SqlDbType.VarChar, 200, ht["BillBank" + i].ToString());
                pl.addParameter("@BillPhone" + i, SqlDbType.VarChar, 200, ht["BillPhone" + i].ToString());
                pl.addParameter("@BillContact" + i, SqlDbType.VarChar, 200, ht["BillContact" + i].ToString());
                i++;
            }
            // The delete and all inserts are sent in one Execute call.
            DataSource.Execute(sb.ToString(), pl);
        }

        /// <summary>
        /// Returns links for the files stored under a positive file id, with an attachment label in
        /// front, or an empty string when the id is not positive or no rows match.
        /// </summary>
        public string GetFileList(object oFile)
        {
            string Ret = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string Sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable dt = new DataTable();
                DataSource.Query(Sql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // Links use http with the current request's host and port, and the leading
                    // slash is trimmed from the stored URL so the path has a single slash.
                    Ret += "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                if (Ret.Length > 0)
                    Ret = "附件：" + Ret + "<br />";
            }
            return Ret;
        }
    }
}
