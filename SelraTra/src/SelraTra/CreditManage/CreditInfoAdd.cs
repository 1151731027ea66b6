/*
 * Code-behind of the credit basic-information form, which also answers AJAX requests chosen by the
 * method query value. OnInit enforces login according to jumptype: "web" means the back-office
 * UserID, anything else the member WEBUserID, and postFile requests are exempt. Page_Load decodes
 * the query values and fills developId and the activity id from each other. It then either serves
 * save, postFile, getCity, GetCompanyMember or GetOldInfo by writing a response and ending it, or
 * loads the record that the GetValue helpers read while the page renders. The isGet, isGet2, row
 * and row2 fields carry that loaded state from Page_Load to the helpers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using RegisterManagerLib;

using System.Data;

using System.Web.UI.WebControls;

using System.Linq;

using System.Drawing.Imaging;

using COSystemLib.Base;


using RegisterManager;
using System.Data.OleDb;

using RegisterManager.Activity;
using RegisterManager.CompanyMember;

namespace SelraTra.CreditManage
{
    /// 
    ///CreditInfoAdd 的摘要说明
    /// 
    public class CreditInfoAdd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Evaluated on every read, so it reflects whatever developId Page_Load has settled on.
        /// </summary>
        protected string status
        {
            get { return GetDevelopStatus(); }
        }

        /// <summary>
        /// Each read runs the Register_Member query in GetCompanyName.
        /// </summary>
        protected string companyName
        {
            get { return GetCompanyName(); }
        }

        protected HtmlForm form1;
        protected HtmlInputHidden hidResourceId;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;

        private RegisterManager.Activity.CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        private RegisterManager.CompanyMember.CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// isGet2 means row2 holds a record read in the GetOldInfo branch, and isGet3 means row3
        /// holds member data. The two are set against each other in those branches.
        /// </summary>
        private bool isGet2=false;
        private bool isGet3 = false;
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// True once row has been loaded from an existing or previous record. GetValue, GetDecCalue
        /// and GetDateValue read row only in that case.
        /// </summary>
        private bool isGet;
        protected DataTable RegisterTypeDt = null;
        /// <summary>
        /// Receives the rendered HTML of the ConstructionQuality drop-down, built at the end of
        /// Page_Load.
        /// </summary>
        protected string ConstructionTable = ""; //施工质量检查交和内业资料审查建议

        protected string resourceID = "";        

        protected bool isAdmin = false;

        protected string jumptype = "";

        //判断进入类型
        protected string isback;

        /// <summary>
        /// Empty unless the query in Page_Load finds a matching record.
        /// </summary>
        protected string LastYearCapital = "";

        #region 其它
        //资源相关
        protected RegisterManagerLib.Resource resource;
        protected string id = string.Empty;//资源指南主编号
        protected string developId = "";
        protected string UserID = string.Empty;
        protected string Type = string.Empty;
        protected string viewType = string.Empty;//查看类型
        protected string origin = string.Empty;//数据来源类型
        protected string[] RoleID;//用户权限

        #endregion




        /// <summary>
        /// For every method except postFile, this decides how a missing login is handled. A member
        /// request without WEBUserID goes through base.OnInit. A jumptype=web request without the
        /// back-office UserID receives JSON code 444 and the response ends. base.OnInit runs only
        /// in the first of these cases.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            //从用户工作台传过来的（jumptype），以本会话的后台登录进入；地址中的用户Id不作为登录身份写入SESSION
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }



            isback = Request.QueryString["isback"];
            // A missing isback becomes "" so that later string comparisons never see null.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;


            #region 本页面ajax请求，不需要判断是否登录。 新办申请暂存保存同时生成附件特殊处理
            if (method != "postFile")
            {
                if (jumptype != "web")
                {
                    //未获取WEBUserId
                    if (Session["WEBUserID"] == null)
                    {
                        base.OnInit(e);
                    }
                }
                else
                {
                    if (Session["UserID"] == null)
                    {
                        Response.Clear();
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                        Response.End();
                    }
                }
            }
            #endregion
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The identity comes from the session key that matches jumptype and is copied to the
            // UserID field for the rest of the request.
            string userid = string.Empty;
            if (jumptype == "web")
            {
                userid = Session["UserID"].ToString();
            }
            else
            {
                userid = Session["WEBUserID"].ToString();
            }
            //保存全局ID
            UserID = userid;

            resource = new RegisterManagerLib.Resource();
            RegisterManager.Activity.WebResourceActivity wra = new RegisterManager.Activity.WebResourceActivity();

            string method = Request.QueryString["method"];
            resourceID = PublicFuction.CNullToStr(Request["resourceID"]);
            // developId, type, viewType and origin arrive Base64-encoded in the query string and
            // are decoded as UTF-8.
            developId = RalleDex.SelraTra.Common.HelpFunction.DecodeBase64("utf-8", Request.QueryString["developId"]);
            Type = RalleDex.SelraTra.Common.HelpFunction.DecodeBase64("utf-8", Request.QueryString["type"]);
            viewType = RalleDex.SelraTra.Common.HelpFunction.DecodeBase64("utf-8", Request.QueryString["viewType"]);
            origin = RalleDex.SelraTra.Common.HelpFunction.DecodeBase64("utf-8", Request.QueryString["origin"]);
            // After this line resourceID is never empty, so the final dispatch branch runs
            // whenever no earlier branch matched.
            if (string.IsNullOrEmpty(resourceID))
                resourceID = "0";


            id = Request.QueryString["id"];

            //如果开发主体ID为空，id不为空，则根据id去查询
            if (string.IsNullOrEmpty(developId) && !string.IsNullOrEmpty(id))
            {
                DataTable dtDeveloper = developBll.GetByWebResourceActivityID(id);
                if (dtDeveloper.Rows.Count > 0)
                    developId = PublicFuction.CNullToStr(dtDeveloper.Rows[0]["ID"]);
            }
            //如果开发主体ID不为空，id为空，则根据开发主体ID去查询活动ID
            if (!string.IsNullOrEmpty(developId) && string.IsNullOrEmpty(id))
            {
                DataTable dtactivity = developBll.GetByDevelopId(developId);
                if (dtactivity.Rows.Count > 0)
                    id = PublicFuction.CNullToStr(dtactivity.Rows[0]["WebResourceActivityID"]);
            }


            //是否是工程技术研究中心的年报
            string IsProject = Request.QueryString["IsProject"];

          


            // The roles are loaded before the dispatch because the save branch tests them for "1".
            RoleID = new CompanyDeveloperInfo().GetRoleID(userid); //取用户权限
            //查询上一年度的年工程业绩总金额

            //开发主体中的创建日期在活动日期的前两年，活动日期按提交日期规定


            string sql1 = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = @MemberID    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";

            // Takes YearCapital from this member's most recent status-5 record whose developer row
            // was created two years before the current year; run in year Y, it matches rows
            // created in Y-2. Only the first row, ordered by activity CreateDate descending, is
            // used.
            ParameterList plCapital = new ParameterList();
            plCapital.addParameter("@MemberID", System.Data.SqlDbType.VarChar, 50, userid);

            DataTable dt1 = new DataTable();
            COSystemLib.DataSource.Query(sql1, plCapital, dt1);

            if (dt1.Rows.Count > 0)
            {
                //兑空无法返回字符串
                LastYearCapital = dt1.Rows[0][0].ToString();
            }

            #region 暂存保存

            // Saves the posted form as basic information. When no activity id is known yet and the
            // member already has an activity for this resource, the branch returns code 445 and
            // ends instead of saving.
            if (method == "save")
            {
                SelraTra.Common.Util.SetService(2, PublicFuction.CNullToInt(WEBUserID));

                Response.Clear();

                #region 保存暂存的同时生产附件的时候有可能把文件清空
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceID))
                    {
                        resourceID = Request.Form["resourceID"];
                    }
                    DataTable actDt = wra.GetWebResourceActivity(userid, resourceID);
                    if (actDt != null && actDt.Rows != null && actDt.Rows.Count > 0)
                    {
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(
                            new { code = 445, id = id }));
                        Response.End();
                    }
                }
                #endregion


                // developId is passed by ref, so the id of a newly created record comes back here
                // and is used for the log, the score procedure and the JSON reply.
                ReturnCode rc = developBll.SaveBasicInfoForZjCredit(Request.Form, ref developId, userid);
                developBll.AddDevelopOperateLogs(userid, developId, Type, "操作基础信息。");
                 //当是技术人员并且是用全国高导库业绩时用基础数据的业绩总分给全国高导库业绩总分赋值
                 if ((RoleID).Contains("1") && !Type.Equals(""))
                 {
                     ParameterList pl = new ParameterList();
                     pl.addParameter("@DevelopId", System.Data.SqlDbType.VarChar, 20,developId);

                     COSystemLib.DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", pl);
                 }
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = rc.Code, id = developId }));
                Response.End();
            }
            #endregion

            #region 上传文件
            else if (method == "postFile")
            {
                #region 读取文件

                //企业介绍信息
                HttpPostedFile file = Request.Files["fileCompanyInfo"];
                //企业内控情况附件
                HttpPostedFile file_VerifyFile = Request.Files["fileSatisfied"];
                //银行信用附件
                HttpPostedFile Bank_file = Request.Files["fileBank"];
                //带中文企业logo
                HttpPostedFile Logo_file = Request.Files["fileLogo"];
                #endregion

                #region 获取后缀名
                //名称
                string fileName1 = Request.Form["fileName1"];


                // All four extensions come from the single fileName1 form field, so each uploaded
                // file is checked and saved with that same extension. For example, fileName1
                // "docx" together with a logo file fails the logo check.
                string str1 = (file != null) ? fileName1 : "";
                string str2 = (file_VerifyFile != null) ? fileName1 : "";
                string str3 = (Bank_file != null) ? fileName1 : "";
                string str4 = (Logo_file != null) ? fileName1 : "";


                #endregion
                bool checkExtend = true;//文件类型检查判断
                Response.Clear();
                #region 文件类型检查 （1.后缀名，2.文件大小）
                //附件文件夹类型
                if (str1 != "" && (str1 != "doc" && str1 != "docx"))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    checkExtend = false;
                }
                //附件文件夹类型
                else if (str4 != "" && (str4 != "jpg" && str4 != "jpeg"))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    checkExtend = false;
                }
                //内控情况、银行信用附件类型
                else if (!SelraTra.Common.Util.IsSafeUploadExt(str2) || !SelraTra.Common.Util.IsSafeUploadExt(str3))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    checkExtend = false;
                }
                else
                {
                    //上传附件限制大小
                    int IMG_MAX_LENGTH = 1024 * 1024 * 10;//10M
                    // The limit is 10 × 1024 × 1024 = 10485760 bytes per file, applied to each
                    // file that was posted.
                    if ((file != null && file.ContentLength > IMG_MAX_LENGTH)
                        || (file_VerifyFile != null && file_VerifyFile.ContentLength > IMG_MAX_LENGTH)
                        || (Bank_file != null && Bank_file.ContentLength > IMG_MAX_LENGTH)
                        || (Logo_file != null && Logo_file.ContentLength > IMG_MAX_LENGTH)
                        )
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        checkExtend = false;
                    }
                }

                #endregion
                try
                {
                    if (checkExtend)
                    {


                        //时间
                        string filePrefix = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        //企业介绍信息
                        string fileToUpload = "";
                        //内控情况
                        string fileSatisfied = "";
                        //银行信用
                        string fileBank = "";
                        //带中文名称企业logo
                        string fileLogo = "";

                        //实际上传
                        if (str1 != "")
                        {
                            fileToUpload = filePrefix + "_1." + str1;
                            file.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fileToUpload);
                        }
                        //内控情况
                        if (str2 != "")
                        {
                            fileSatisfied = filePrefix + "_2." + str2;
                            file_VerifyFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fileSatisfied);
                        }
                        //银行信用
                        if (str3 != "")
                        {
                            fileBank = filePrefix + "_3." + str3;
                            Bank_file.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fileBank);
                        }
                        //带中文企业logo
                        if (str4 != "")
                        {
                            fileLogo = filePrefix + "_4." + str4;
                            Logo_file.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fileLogo);
                        }

                        // The reply is object-literal text with unquoted keys and single-quoted
                        // values. A field whose file was not posted is returned as an empty
                        // string.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + fileToUpload + "',fileSatisfied:'"
                            + fileSatisfied + "',BankFile:'" + fileBank + "',LogoFile:'" + fileLogo + "' }");
                    }
                }
                catch (Exception)
                {
                    // Any exception while saving produces this message. Response.End sits outside
                    // the try, so the response ends either way.
                    Response.Write(GetUTF8FileName("{code:-1,message:'文件上传失败！'}"));
                }

                Response.End();
            }

            #endregion
            else if (!string.IsNullOrEmpty(id))
            {
                // Loads an existing record by activity id for editing. This branch comes before
                // the getCity, GetCompanyMember and GetOldInfo branches, so those requests are
                // answered only when id is empty.
                isGet = true;

                DataTable dtData = developBll.GetByResourceId(id);

                if (dtData != null && dtData.Rows != null && dtData.Rows.Count > 0)
                {
                    row = dtData.Rows[0];

                    //如果user不为空走自己相关的  ，否则走省属单位
                    if (userid != null && Session["UserID"] == null)
                    {

                        // A member session, one without a back-office UserID, may only open
                        // records it created; any other record triggers an alert and a redirect to
                        // TrainingReg that ends the response. A back-office session skips this
                        // test and sets isAdmin.
                        if (PublicFuction.CNullToStr(row["CreateUserID"]) != userid)
                        {
                            // A root application path of "/" becomes "" so the redirect URL does
                            // not begin with a double slash.
                            string path1 = Request.ApplicationPath == "/" ? "" :
                                Request.ApplicationPath;

                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + path1 + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            isAdmin = true;
                        }
                    }

                    hidID.Value = row["ID"].ToString();
                }
            }
            else if (method == "getCity")
            {
                // Returns one <option> per city found for the posted province name, with AreaCode
                // as the value and AreaName as the text; no rows give an empty reply.
                string pName = Request.Form["pName"];
                DataTable dtData = developBll.GetNewCitys(pName);
                StringBuilder sb = new StringBuilder("");
                if (dtData != null && dtData.Rows != null)
                {
                    foreach (DataRow dr in dtData.Rows)
                    {
                        sb.AppendFormat("<option value='{0}'>{1}</option>"
                            , dr["AreaCode"], dr["AreaName"]);
                    }
                }
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }
            else if (method == "GetCompanyMember")
            {

                //获取WebUserId
                string webUserId = "0";
                // The member id defaults to "0" when there is no session id, and WEBUserID takes
                // priority over UserID.
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }

                DataTable dt = cmBll.GetCompanyMember(webUserId);

                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    // Renaming the column before serializing makes the client see the mobile
                    // number under MobilePhone.
                    dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                   

                    row3 = dt.Rows[0];
                    StringBuilder sb = new StringBuilder("");
                    // Serializes the first row as name§value pairs joined by ∮, for example
                    // "CompanyName§A∮MobilePhone§B", with the trailing ∮ trimmed. CreateDate is
                    // reformatted as yyyy-MM-dd.
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (dt.Columns[i].ColumnName == "CreateDate")
                        {
                            sb.AppendFormat(dt.Columns[i].ColumnName + "§" + DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                        }
                        else
                            sb.Append(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                    }
                    Response.Clear();
                    Response.Write(sb.ToString().TrimEnd('∮'));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write("");
                    Response.End();
                }
            }
            else if (method == "GetOldInfo")
            {
                //获取WebUserId
                string webUserId = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }

                DataTable dt = cmBll.GetCompanyMember(webUserId);

                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
             

                    row3 = dt.Rows[0];


                    // Looks up the latest status-5 developer record carrying the member's company
                    // name. If one is found, the reply is "1" followed by its fields; otherwise it
                    // is "2" followed by the member's own fields. Both replies send IsApplyGood as
                    // 0.
                    string sql = "select top 1 * from Register_CompanyDeveloperInfo B " +
	                                 "left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID" +
	                                 " where C.status=5 and  B.CompanyName = @CompanyName order by C.CreateDate desc";

                    ParameterList plOld = new ParameterList();
                    plOld.addParameter("@CompanyName", System.Data.SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(row3["CompanyName"]));

                    DataTable dtOld = new DataTable();
                    COSystemLib.DataSource.Query(sql, plOld, dtOld);

                    // The DataSet only wraps dtOld, and the checks below read it as Tables[0].
                    DataSet ds = new DataSet();
                    ds.Tables.Add(dtOld);

                    if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {

                        isGet2 = true;
                        isGet3 = false;
                        row2 = ds.Tables[0].Rows[0];

                        StringBuilder sb = new StringBuilder("");
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            if (ds.Tables[0].Columns[i].ColumnName == "CreateDate")
                            {
                                sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + DateTime.Parse(ds.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (ds.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                            {
                                sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§0" + "∮");
                            }
                            else
                                sb.Append(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");

                        }

                        Response.Clear();
                        Response.Write("1"+sb.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder("");
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == "CreateDate")
                            {
                                sb.AppendFormat(dt.Columns[i].ColumnName + "§" + DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (dt.Columns[i].ColumnName == "IsApplyGood")
                            {
                                sb.AppendFormat(dt.Columns[i].ColumnName + "§0" + "∮");
                            }
                            else
                                sb.Append(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write("2" + sb.ToString().TrimEnd('∮'));
                        Response.End();
                    }

                }
                else  
                {
                    Response.Clear();
                    Response.Write("");
                    Response.End();
                }
            }
            else if (!string.IsNullOrEmpty(resourceID))
            {
                //查询是否已有开发主体信息
                DataTable TempDt = new WebResourceActivity().GetWebResourceActivity(userid, resourceID);

                // With no activity id, an existing activity of this member for the resource is
                // loaded into row for editing. Without one, row is prefilled from the member's
                // most recent activity with status 2 or higher.
                if (TempDt != null && TempDt.Rows != null && TempDt.Rows.Count > 0)
                {
                    DataRow TempRow = TempDt.Rows[0];

                    //取基础数据
                    DataTable dtData = developBll.GetByResourceId(PublicFuction.CNullToStr(TempRow["ID"]));

                    if (dtData != null && dtData.Rows != null && dtData.Rows.Count > 0)
                    {
                        DataRow TempRow2 = dtData.Rows[0];
                        //复制数据到当前row
                        isGet = true;
                        row = TempRow2;
                        // Only the existing-record case sets hidID; a row prefilled from an older
                        // activity leaves hidID unset.
                        hidID.Value = row["ID"].ToString();
                    }
                }
                else
                {
                    //获取WebUserId
                    string webUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }

                    string sql = "select top 1 * from Register_CompanyDeveloperInfo B " +
	                                 "left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID" +
	                                 " where C.status>=2 and  C.MemberID = @MemberID order by C.CreateDate desc";

                    ParameterList plMember = new ParameterList();
                    plMember.addParameter("@MemberID", System.Data.SqlDbType.VarChar, 50, webUserId);

                    DataTable dt = new DataTable();

                    COSystemLib.DataSource.Query(sql, plMember, dt);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        isGet = true;

                        row = dt.Rows[0];
                    }
                }

                // For a new form, the hidden fields receive the member's company name and member
                // type from the member record.
                if (string.IsNullOrEmpty(id))
                {
                    //获取WebUserId
                    string webUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }

                    DataTable dt = cmBll.GetCompanyMember(webUserId);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        //公司名称
                        this.hidCompanyName.Value = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);

                        this.hidMemberType.Value = PublicFuction.CNullToStr(dt.Rows[0]["MemberType"]);//会员类型
                    }
                }
            }


            RegisterTypeDt = new COSystemLib.Ado.SystemParamValue().GetParamValueName("1055400501");

            //质量合格情况下拉
            System.Web.UI.WebControls.DropDownList ConstructionQualityDrop = new System.Web.UI.WebControls.DropDownList();
            ConstructionQualityDrop.ID = "ConstructionQuality";
            ConstructionQualityDrop.Attributes.Add("name", "ConstructionQuality");
            // The selected value comes from GetValue, so the drop-down reflects whatever row was
            // loaded above. It is rendered to HTML text and stored in ConstructionTable.
            new COSystemLib.BindData("10400568", ConstructionQualityDrop, 7, GetValue("ConstructionQuality"));

            System.IO.StringWriter TempSw1 = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter TempTextWriter1 = new System.Web.UI.HtmlTextWriter(TempSw1);
            ConstructionQualityDrop.RenderControl(TempTextWriter1);
            ConstructionTable = TempSw1.ToString();





            // 资源的主编号
            hidResourceId.Value = resourceID;
        }

        //资源的资源模板是否可以保存
        private bool CanSave
        {
            get
            {
                // A back-office user needs Modify permission on authorization 107515. A member may
                // save only while the row status is not 2, 3 or 5 and a WEBUserID exists; that
                // path reads row, so a record must have been loaded.
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization authPermission = new COSystemLib.Base.Authorization("107515");
                    return authPermission.Modify;
                }
                else
                {
                    string sts = PublicFuction.CNullToStr(row["status"]);
                    return (sts != "2" && sts != "3" && sts != "5" && Session["WEBUserID"] != null);
                }
            }
        }

        #region 文件名字中有中文转换问题
        /// <summary>
        /// 文件名兼容中文
        /// </summary>
        /// <param name="fileName"> </param>
        private string GetUTF8FileName(string fileName)
        {
            // Takes the text's bytes in the system default encoding, converts them from UTF-8 to
            // the default encoding and reads them back with the default encoding; ASCII-only text
            // comes back unchanged. Any exception returns the input as it was.
            try
            {
                //转码
                byte[] temp = Encoding.Convert(Encoding.UTF8, Encoding.Default, Encoding.Default.GetBytes(fileName));
                System.IO.Stream stream = new MemoryStream(temp);
                StreamReader sr = new StreamReader(stream, Encoding.Default);
                //fileName可能是前台写的 echo json ,里面包含中文（显示乱码），此时应当转码
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception)
            {

            }
            return fileName;
        }
        #endregion



        protected string GetDateValue(string colName)
        {
            // Returns the row's date as text, or "1995-01-01" when no row is loaded or the column
            // is empty.
            if (isGet)
            {
                if (row != null)
                {
                    string str = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(str))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }

            return "1995-01-01";
        }

        protected string GetDecCalue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    // The decimal is formatted with "G0"; with no row loaded the result is an
                    // empty string.
                    return PublicFuction.CNullToDec(row[colName]).ToString("G0");
                }
            }
            return "";
        }

        protected string GetValue(string colName)
        {
            // Reads from row when isGet is set. Otherwise it reads from row2 when isGet2 is set
            // and the column exists. In every other case it returns an empty string.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string value = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {

                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                     }
                }
                return value;
            }

            return "";
        }

        //获取值（可能的默认值）
        protected string GetValue(string colName, int type)
        {
            // type 1 defaults to "0", type 2 to "0.00" and any other type to "". From row, only a
            // non-empty value replaces the default; for example, an empty column with type 2 gives
            // "0.00". A row2 value is returned even when it is empty.
            string defautValue = "";
            if (type == 1)
            {
                defautValue = "0";
            }
            else if (type == 2)
            {
                defautValue = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {

                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            return PublicFuction.CNullToStr(row2[colName]);
                    }
                }
               
            
            }

            return defautValue;
        }
         /// <summary>
        /// 获取企业名称
        /// </summary>
        /// <returns></returns>
        public string GetCompanyName() 
        {
            // Uses the back-office UserID when present, otherwise WEBUserID, and returns that
            // member's RegisterID, or an empty string when no member row is found.
            string _userid = Session["UserID"] == null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();

            if (!_userid.Equals(""))
            {
                //通过会员ID查找CompanyID
                string sql = "select RegisterID from Register_Member where ID=@ID";

                ParameterList plMember = new ParameterList();
                plMember.addParameter("@ID", System.Data.SqlDbType.VarChar, 50, _userid);

                DataTable _dt = new DataTable();
                COSystemLib.DataSource.Query(sql, plMember, _dt);
                if (_dt.Rows.Count > 0)
                {
                    return _dt.Rows[0][0].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取开发主体的状态
        /// </summary>
        /// <returns></returns>
        public string GetDevelopStatus() 
        {
            // With an empty developId no lookup is made and an empty string is returned.
            if (!developId.Equals(""))
            {
                return developBll.GetDevelopStatus(developId); // 退回打回的修改
            }
            else
            {
                return string.Empty; 
            }
        }
    }
}
