/*
 * Drives the add, edit and view form for a development-info record and also serves several AJAX
 * actions selected by the "method" query value. OnInit loads the member-type table, reads jumptype
 * and isback, and for "save" and "getCity" ends with JSON code 444 when no WEBUserID is in
 * session. Page_Load computes LastYearCapital, then branches on method, id or resourceID; most
 * AJAX branches write a reply and end the response. Paths that do not end build the
 * ConstructionQuality dropdown HTML. The loaded record sits in `row` or `row2`, and the isGet and
 * isGet2 flags decide which one the GetValue helpers read when the markup renders.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using RegisterManager.CompanyMember;
using Newtonsoft.Json;
using System.Data;
using System.Text;
using RegisterManager.Activity;
using COSystemLib.Base;
using SelraTra.Common;
using System.Web.UI.WebControls;

namespace SelraTra.SyriTo
{
    public class DevelopInfoAdd : BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        /// <summary>
        /// The record being edited or viewed, set by the id or resourceID branches together with
        /// isGet.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Set only in the GetOldInfo branch, from the latest approved record with the same company
        /// name.
        /// </summary>
        protected DataRow row2;
        protected DataRow row3 = null;//BASE 公司信息
        private COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// When true, the GetValue helpers read only `row`, even if no row was found and `row` is
        /// null.
        /// </summary>
        private bool isGet;
        /// <summary>
        /// Lets GetValue fall back to `row2` when `row` was not loaded.
        /// </summary>
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected DataTable proTable = null;
        protected string ConstructionTable = "";
        /// <summary>
        /// Stays true unless the id branch replaces it with CanSave.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Normalised to "" in OnInit when absent, so the markup never sees null.
        /// </summary>
        protected string isback;
        protected RegisterManagerLib.Resource resource;
        protected DataTable memberRankDt;
        /// <summary>
        /// YearCapital of the user's newest status-5 record created two calendar years before the
        /// current one, or "" when none exists.
        /// </summary>
        protected string LastYearCapital = "";
        private COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        protected string jumptype = "";
        protected string RealMemberType
        {
            get {
                // Request["jumptype"] also searches form, cookie and server values, unlike the
                // QueryString test. Without jumptype, Session["WEBUserID"] must be set or ToString
                // throws.
                return developBll.GetMemberType(string.IsNullOrEmpty(Request.QueryString["jumptype"]) ? Session["WEBUserID"].ToString() : Request["id"], Request["jumptype"]);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Loaded before any method check, so every request, including uploads, pays for this
            // lookup.
            memberRankDt = pBll.developGetMemberType();
            string method = Request.QueryString["method"];
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            isback = Request.QueryString["isback"];
            isback = string.IsNullOrEmpty(isback) ? "" : isback;
            // "postFile" skips every session check here. "save" and "getCity" need WEBUserID and
            // otherwise end with code 444. Any other request calls base.OnInit only when
            // Session["UserID"] is null.
            if (method != "postFile")
            {
                if (method != "save" && method != "getCity")
                {
                    if (Session["UserID"] == null)
                    {
                        base.OnInit(e);
                    }
                }
                else
                {
                    if (Session["WEBUserID"] == null)
                    {
                        Response.Clear();
                        Response.Write(JsonConvert.SerializeObject(new { code = 444, msg = -1}));
                        Response.End();
                    }
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                LeftMenu1.MemberServices = this.MemberServices;
                resource = new RegisterManagerLib.Resource();

                string method = Request.QueryString["method"];
                string resourceID = Request.QueryString["resourceID"];
                string id = Request.QueryString["id"];
                string WEBUserID = string.Empty;
                ///批量导入IsProject=2
                string IsProject = Request.QueryString["IsProject"];
                ///会员申报
                if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
                    jumptype = Request.QueryString["jumptype"];
                // With jumptype "web" the id comes from Session["UserID"], which must be present
                // or ToString throws. Otherwise a missing WEBUserID becomes the string from
                // CNullToStr.
                if (jumptype == "web")
                {
                    WEBUserID = Session["UserID"].ToString();
                }
                else
                {
                    WEBUserID = PublicFuction.CNullToStr(Session["WEBUserID"]);
                }

                // The user id is inserted as the integer from CNullToInt. The year test compares
                // the four-digit year text of B.CreateDate with the current year minus 2: if the
                // server year is Y, only records created in Y-2 with status 5 qualify.
                string strSql = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = " + PublicFuction.CNullToInt(WEBUserID) + @"    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";
                DataTable dtLastYear = new DataTable();
                COSystemLib.DataSource.Query(strSql, null, dtLastYear);
                // Rows are sorted by activity CreateDate descending, so row 0 is the newest match.
                if (dtLastYear.Rows.Count > 0)
                {
                    LastYearCapital = dtLastYear.Rows[0][0].ToString();
                }

                if (method == "save")
                {
                    // This passes the page's WEBUserID member, not the local WEBUserID chosen from
                    // the session above.
                    Common.Util.SetService(2, PublicFuction.CNullToInt(this.WEBUserID));
                    Response.Clear();
                    WebResourceActivity webBll = new WebResourceActivity();
                    // For a new record, resourceID falls back to the posted form value. An
                    // existing activity for the same user and resource stops the save with code
                    // 445, which blocks a second submission for one resource.
                    if (string.IsNullOrEmpty(id))//新增
                    {
                        if (string.IsNullOrEmpty(resourceID))
                        {
                            resourceID = Request.Form["resourceID"];
                        }
                        DataTable dt = webBll.GetWebResourceActivity(WEBUserID, resourceID);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            Response.Write(JsonConvert.SerializeObject(new { code = 445, msg = id }));
                            Response.End();
                        }
                    }
                    else
                    {
                        // A member session without an admin UserID may only save a record whose
                        // CreateUserID equals its WEBUserID. Otherwise the reply is code -1 and
                        // Save never runs. A lookup with no rows lets the save through.
                        DataTable own = developBll.GetByResourceId(id);
                        if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                        {
                            Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = id }));
                            Response.End();
                        }
                    }

                    string CompanyInfo = Request.Form["CompanyInfo"];

                    // Save fills `id` by reference for a new record. That value is then used to
                    // find the develop id for CopyProject and is returned as msg.
                    ReturnCode r = developBll.Save(Request.Form, ref id, WEBUserID);
                    if (IsProject == "1")//导入在建工程列表
                    {
                        developBll.CopyProject(WEBUserID, developBll.GetDevelopIdByWebRid(id), IsProject);
                    }
                    else if (IsProject == "2")//全勤项目信息
                    {
                        developBll.CopyProject(WEBUserID, developBll.GetDevelopIdByWebRid(id), IsProject);
                    }
                    Response.Write(JsonConvert.SerializeObject(new { code = r.Code, msg = id }));
                    Response.End();
                }
                else if (method == "postFile")
                {
                    // The extension for all four files comes from the single form field fileName1,
                    // not from the uploaded names. For example, fileName1 "docx" sent with both
                    // fileCompanyInfo and fileLogo passes the first check but fails the logo
                    // check.
                    HttpPostedFile fileCompanyInfo = Request.Files["fileCompanyInfo"];
                    HttpPostedFile fileSatisfied = Request.Files["fileSatisfied"];
                    HttpPostedFile fileBank = Request.Files["fileBank"];
                    HttpPostedFile fileLogo = Request.Files["fileLogo"];
                    string fileName = Request.Form["fileName1"];
                    string CompanyInfoFileExt = fileCompanyInfo != null ? fileName : "";
                    string fileSatisfiedExt = fileSatisfied != null ? fileName : "";
                    string BankFileExt = fileBank != null ? fileName : "";
                    string LogoFileExt = fileLogo != null ? fileName : "";

                    bool flag = true;
                    Response.Clear();
                    // The checks form an else-if chain, so only the first failing message is
                    // written. The size test runs only when every extension check passed.
                    if (CompanyInfoFileExt != "" && CompanyInfoFileExt != "doc" && CompanyInfoFileExt != "docx")
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                        flag = false;
                    }
                    else if (LogoFileExt != "" && LogoFileExt != "jpg" && LogoFileExt != "jpeg")
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                        flag = false;
                    }
                    else if (!SelraTra.Common.Util.IsSafeUploadExt(fileSatisfiedExt) || !SelraTra.Common.Util.IsSafeUploadExt(BankFileExt))
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                        flag = false;
                    }
                    else
                    {
                        // 10485760 bytes is 10 × 1024 × 1024. Any present file above that size
                        // rejects the whole upload.
                        int size = 10485760;//10M
                        if ((fileCompanyInfo != null && fileCompanyInfo.ContentLength > size) || (fileSatisfied != null && fileSatisfied.ContentLength > size) || (fileBank != null && fileBank.ContentLength > size)
                            || (fileLogo != null && fileLogo.ContentLength > size))
                        {
                            Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                            flag = false;
                        }
                    }
                    try
                    {
                        if (flag)
                        {
                            // The timestamp plus a GUID keeps names unique between requests. The
                            // suffixes _1 to _4 separate the four files of one request, for
                            // example nowStr + "_1.docx".
                            var nowStr = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                            string CompanyInfoFileName = "";
                            string fileSatisfiedName = "";
                            string BankFileName = "";
                            string LogoName = "";
                            if (CompanyInfoFileExt != "")
                            {
                                CompanyInfoFileName = nowStr + "_1" + "." + CompanyInfoFileExt;
                                // Files are stored under the application's physical path in
                                // TrainingReg/upload.
                                fileCompanyInfo.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/" + "TrainingReg" + "/" + "upload" + "/" + CompanyInfoFileName);
                            }
                            if (fileSatisfiedExt != "")
                            {
                                fileSatisfiedName = nowStr + "_2" + "." + fileSatisfiedExt;
                                fileSatisfied.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/" + "TrainingReg" + "/" + "upload" + "/" + fileSatisfiedName);
                            }
                            if (BankFileExt != "")
                            {
                                BankFileName = nowStr + "_3" + "." + BankFileExt;
                                fileBank.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/" + "TrainingReg" + "/" + "upload" + "/" + BankFileName);
                            }
                            if (LogoFileExt != "")
                            {
                                LogoName = nowStr + "_4" + "." + LogoFileExt;
                                fileLogo.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/" + "TrainingReg" + "/" + "upload" + "/" + LogoName);
                            }

                            // Absent files appear with empty names, so the client receives all
                            // four keys in every success reply. The reply is a single-quoted
                            // object literal, not strict JSON.
                            Response.Write("{code:1,message:'success',CompanyInfoFile:'" + CompanyInfoFileName + "',fileSatisfied:'" + fileSatisfiedName + "',BankFile:'" + BankFileName + "',LogoFile:'" + LogoName + "' }");
                        }
                    }
                    catch (Exception ex)
                    {
                        Response.Write("{code:1,message:'success'}");
                    }

                    Response.End();
                }
                else if (!string.IsNullOrEmpty(id))//修改/查看
                {
                    // isGet is set before the lookup. If no record is found, `row` stays null and
                    // the GetValue helpers return their empty defaults.
                    isGet = true;
                    DataTable dt = developBll.GetByResourceId(id);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        row = dt.Rows[0];
                        // A member, meaning a WEBUserID without a UserID, opening another user's
                        // record gets an alert script and a redirect instead of the form.
                        if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                        {
                            // With ApplicationPath "/app" the target becomes "/app/TrainingReg".
                            // At the root, "/" becomes "" so the target is "/TrainingReg" rather
                            // than "//TrainingReg".
                            string baseUrl = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + baseUrl + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                        else
                        {
                            if (Session["UserID"] != null)
                            {
                                isAdmin = true;
                            }
                            // CanSave reads `row`, so it must run after `row` is assigned above.
                            canSave = CanSave;
                        }
                        hidID.Value = row["ID"].ToString();

                    }
                }
                else if (method == "getCity")
                {

                    string pName = Request.Form["pName"];
                    DataTable dt = developBll.GetCitys(pName);
                    StringBuilder sbCitys = new StringBuilder("");
                    if (dt != null && dt.Rows != null)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // Each city is used as both the option value and its text. An empty
                            // result writes an empty body.
                            sbCitys.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                        }
                    }
                    Response.Clear();
                    Response.Write(sbCitys.ToString());
                    Response.End();
                }
                //获取会员本单位信息
                else if (method == "GetCompanyMember")
                {
                    string webUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        // WEBUserID wins over UserID, and "0" is used when neither is in session.
                        webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt3 = cmBll.GetCompanyMember(webUserId);

                    if (dt3 != null && dt3.Rows != null && dt3.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        // Renamed so the client receives the mobile number under the MobilePhone
                        // key.
                        dt3.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt3.Rows[0];
                        StringBuilder sbCom = new StringBuilder("");
                        for (var i = 0; i < dt3.Columns.Count; i++)
                        {
                            if (dt3.Columns[i].ColumnName == "FoundDate")
                            {
                                // The reply is name§value pairs separated by ∮, with the trailing
                                // ∮ trimmed. FoundDate is reformatted as yyyy-MM-dd and left empty
                                // when blank.
                                sbCom.AppendFormat(dt3.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt3.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt3.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                            }
                            else
                                sbCom.AppendFormat(dt3.Columns[i].ColumnName + "§" + dt3.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write(sbCom.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        Response.Clear();
                        Response.Write("");
                        Response.End();
                    }
                }
                //新增获取上一年度信息
                else if (method == "GetOldInfo")
                {
                    string webUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt3 = cmBll.GetCompanyMember(webUserId);

                    if (dt3 != null && dt3.Rows != null && dt3.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        dt3.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt3.Rows[0];

                        StringBuilder sbCom = new StringBuilder("");
                        // Quotes in the company name are doubled before being embedded. The newest
                        // status-5 record for that name is taken.
                        string mStr = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + @"' order by C.CreateDate desc";
                        DataSet ds = new DataSet();
                        COSystemLib.DataSource.Query(mStr, ds);
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            isGet2 = true;
                            isGet3 = false;
                            row2 = ds.Tables[0].Rows[0];
                            for (var i = 0; i < ds.Tables[0].Columns.Count; i++)
                            {
                                if (ds.Tables[0].Columns[i].ColumnName == "FoundDate")
                                {
                                    sbCom.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + DateTime.Parse(ds.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                }
                                else if (ds.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                                {
                                    // IsApplyGood is forced to 0 in copied data, so a prior
                                    // application flag is not carried over.
                                    sbCom.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    sbCom.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            // The leading "1" marks data copied from a previous approved record,
                            // and "2" below marks data from the member profile. An empty body
                            // means no member was found.
                            Response.Write("1" + sbCom.ToString().TrimEnd('∮'));
                            Response.End();
                        }
                        else
                        {
                            for (var i = 0; i < dt3.Columns.Count; i++)
                            {
                                if (dt3.Columns[i].ColumnName == "FoundDate")
                                {
                                    sbCom.AppendFormat(dt3.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt3.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt3.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                                }
                                else if (dt3.Columns[i].ColumnName == "IsApplyGood")
                                {
                                    sbCom.AppendFormat(dt3.Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    sbCom.AppendFormat(dt3.Columns[i].ColumnName + "§" + dt3.Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("2" + sbCom.ToString().TrimEnd('∮'));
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
                else if (!string.IsNullOrEmpty(resourceID))//会员新增
                {
                    // Requires Session["WEBUserID"]. If the member already has an activity and
                    // development record for this resource, that record is loaded so the form
                    // reopens it for editing.
                    DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), resourceID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        DataRow r = dt.Rows[0];
                        DataTable dt2 = developBll.GetByResourceId(PublicFuction.CNullToStr(r["ID"]));
                        if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
                        {
                            DataRow r2 = dt2.Rows[0];
                            isGet = true;
                            row = r2;
                            hidID.Value = row["ID"].ToString();
                        }
                    }
                    if (string.IsNullOrEmpty(id))
                    {
                        string webUserId = "0";
                        if (Session["WEBUserID"] != null || Session["UserID"] != null)
                        {
                            webUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                        }
                        DataTable dt3 = cmBll.GetCompanyMember(webUserId);

                        if (dt3 != null && dt3.Rows != null && dt3.Rows.Count > 0)
                        {
                            // Prefills the hidden fields from the member profile for a new entry.
                            hidCompanyName.Value = PublicFuction.CNullToStr(dt3.Rows[0]["CompanyName"]);
                            hidMemberType.Value = PublicFuction.CNullToStr(dt3.Rows[0]["MemberType"]);
                        }
                    }
                }
                DropDownList Construction = new DropDownList();
                Construction.ID = "ConstructionQuality";
                Construction.Attributes.Add("name", "ConstructionQuality");
                // The dropdown is preselected with GetValue("ConstructionQuality"), so it reflects
                // whichever record was loaded above.
                new COSystemLib.BindData("10400568", Construction, 7, GetValue("ConstructionQuality"));
                System.IO.StringWriter sw2 = new System.IO.StringWriter();
                HtmlTextWriter hw2 = new System.Web.UI.HtmlTextWriter(sw2);
                Construction.RenderControl(hw2);

                // The rendered select HTML is kept as a string for the markup to emit.
                ConstructionTable = sw2.ToString();

                // Null when the query has no resourceID.
                hidResourceId.Value = resourceID;
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))//Response.End 结束的回答不再接着输出页面
            {
                // The exception is logged and swallowed, and the page renders with whatever fields
                // were set before the failure.
                dbLog.LogException("武汉申报首页错误：", ex);
            }
        }
        /// <summary>
        /// An admin session (UserID) defers to the Modify right of Authorization "107515". A member
        /// may save only when status is not 2, 3 or 5: status "4" gives true and "5" gives false.
        /// These match the statuses GetOperate shows without edit links. It reads `row`, so it must
        /// not run before a record is loaded.
        /// </summary>
        private bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization Q_Auth = new COSystemLib.Base.Authorization("107515");
                    return Q_Auth.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null; ;
                }
            }
        }
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                // The text is encoded with the system default code page; Encoding.Convert treats
                // those bytes as UTF-8 and re-encodes them to the default page, and the result is
                // decoded again. Any exception returns the input unchanged.
                byte[] bytes = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                System.IO.Stream inputStream = new System.IO.MemoryStream(bytes);
                System.IO.StreamReader sr = new System.IO.StreamReader(inputStream, System.Text.Encoding.Default);
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception)
            {
            }
            return fileName;
        }
        /// <summary>
        /// 返回日期字段值
        /// </summary>
        /// <returns></returns>
        protected string GetDateValue(string colName)
        {
            // The fallback "1995-01-01" is returned both when no record is loaded and when the
            // column is empty.
            if (isGet)
            {
                if (row != null)
                {
                    string dateS = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(dateS))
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
            // Unlike GetValue, this never consults `row2`, and it returns "" when no record is
            // loaded.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToDec(row[colName]).ToString("G0");
                }
            }
            return "";
        }
        /// <summary>
        /// 返回字段值
        /// </summary>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // When isGet is true only `row` is used, and a missing column throws. Otherwise `row2`
            // is read only if it has the column, giving "" in every other case.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string str = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            str = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return str;
            }
            return "";
        }

        protected string GetValue(string colName, int type)
        {
            string str = "";
            // Type 1 defaults to "0", type 2 to "0.00", and any other type to "".
            if (type == 1)
            {
                str = "0";
            }
            else if (type == 2)
            {
                str = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // A loaded row's value replaces the default only when non-empty. For type 2
                    // with an empty Capital value the result is "0.00".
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
                        // A value from `row2` replaces the default even when empty: a present but
                        // blank column gives "" for type 2, not "0.00".
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            str = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return str;
        }
    }
}
