/*
 * Renders and saves the basic-information form of a credit report for the member in
 * Session["WEBUserID"]. With method=save, Page_Load checks up to three groups of uploaded files,
 * writes them to disk and records each under the file id posted in the form field of the same
 * name. It then saves the whole form through CreditInfoProject and ends the response with a JSON
 * object {I, M}. Otherwise, given an id, it loads the report row into `row`, which GetValue,
 * GetValueByIndex and the three file-list properties read while the markup renders, with ViewState
 * carrying the file ids between them. Reports in status "3", "4" or "5" stay editable; any other
 * status forces view mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using RegisterManager.Activity;
using COSystemLib.Tools;
using RegisterManager;
using System.Web.SessionState;
using System.IO;
using Newtonsoft.Json;
using COSystemLib.Base;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoBasicInfo : SelraTra.Common.BasePage
    {

        /// <summary>
        /// The loaded report record, assigned only on a non-save request that carries an id and
        /// finds a matching row; the GetValue helpers and file-list properties read it during
        /// rendering.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Set to true only in the load branch of Page_Load, and makes GetValue read from row
        /// instead of row2.
        /// </summary>
        private bool isGet;
        private bool isGet2 = false;
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string ManagerJob = "";
        protected bool isGetTab1 = true;
        protected string CorporationCode = "";
        protected string CompanyName = "";
        protected string resourceid = string.Empty;
        /// <summary>
        /// Pipe-separated whitelist that IsAllowedFileType splits. The rejection messages in
        /// Page_Load repeat this list as literal text, so changing it means changing those messages
        /// as well.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        #region 页面初始化
        /// <summary>
        /// The base page's OnInit runs only when the session has no WEBUserID; for a logged-in
        /// member it is skipped.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the page with AjaxPro lets client script call the [AjaxMethod]
            // uploadFile() below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoBasicInfo));
            string memberid = string.Empty;

            // Page_Load requires WEBUserID in session; calling ToString on a missing entry throws
            // a NullReferenceException.
            memberid = Session["WEBUserID"].ToString();

            UserID = memberid;

            // method selects the save branch; id names the report to load or update; type and
            // resourceid are read by the markup, and type may be changed to "view" further down.
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            //预填报状态是否为待整改，如果是，则查询，否则，显示
            if (isGet && row != null && row["ReportingStatus"].ToString() != "3")
                type = "view";
            // Prefills company code and name from the first pre-registration row of this member;
            // with no row, both stay empty strings.
            DataTable dtPre = creditInfoBll.GetCreditInfoPreByMemberId(memberid);
            if (dtPre != null && dtPre.Rows != null && dtPre.Rows.Count > 0)
            {
                CorporationCode = PublicFuction.CNullToStr(dtPre.Rows[0]["CorporationCode"]);
                CompanyName = PublicFuction.CNullToStr(dtPre.Rows[0]["CompanyName"]);
            }

            //主营业务
            var jobParamValueManager = new SystemParamValue();
            // The options come from parameter group 10400501. No value is preselected here; the
            // load branch rebuilds the list with the stored value.
            DataTable dtJob = jobParamValueManager.queryParam(10400501);
            ManagerJob = GetSelectJob(dtJob, "EvaluationApplyForJob", ""); // 所属行业
            if (method == "save")
            {
                List<HttpPostedFile> hpfCompanyOperatingYearFile = new List<HttpPostedFile>();
                List<HttpPostedFile> hpfCommunityGovernanceFile = new List<HttpPostedFile>();
                List<HttpPostedFile> hpfPartyOrganizationFile = new List<HttpPostedFile>();
                // The foreach over Request.Files yields form keys, not files, and a key repeats
                // when several files share one input name. The running index i therefore picks the
                // actual file at each position. Inputs left blank arrive with an empty FileName
                // and are skipped.
                HttpFileCollection fileCollection = HttpContext.Current.Request.Files;
                if (fileCollection.Count > 0)
                {
                    int i = 0;
                    foreach (string file in fileCollection)
                    {
                        if (file == "CompanyOperatingYearFile" && !string.IsNullOrWhiteSpace(fileCollection[i].FileName)) hpfCompanyOperatingYearFile.Add(fileCollection[i]);
                        if (file == "CommunityGovernanceFile" && !string.IsNullOrWhiteSpace(fileCollection[i].FileName)) hpfCommunityGovernanceFile.Add(fileCollection[i]);
                        if (file == "PartyOrganizationFile" && !string.IsNullOrWhiteSpace(fileCollection[i].FileName)) hpfPartyOrganizationFile.Add(fileCollection[i]);
                        i += 1;
                    }
                }

                #region 公司年度经营情况表
                // Each group is checked as a whole before anything is written. More than five
                // files rejects it outright. Otherwise every file over 104857600 bytes (100 × 1024
                // × 1024) or with a type outside fileTypes is counted, and any count above zero
                // rejects the group. For example, three files where one is .exe and one is 120 MB
                // give a message reporting one oversize file and one bad type.
                if (hpfCompanyOperatingYearFile.Count() > 0)
                {
                    int fileLength = hpfCompanyOperatingYearFile.Count;
                    if (fileLength > 5)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = "一次最多只能上传五个文件！" }));
                        Response.End();
                        return;
                    }
                    int overlimitLengh = 0;
                    int overlimitType = 0;
                    foreach (HttpPostedFile inputFile in hpfCompanyOperatingYearFile)
                    {
                        HttpPostedFile uploadFile = inputFile;
                        //判断100M以内
                        if (uploadFile.ContentLength > 104857600)
                        {
                            overlimitLengh += 1;
                        }
                        if (!IsAllowedFileType(uploadFile.FileName))
                        {
                            overlimitType += 1;
                        }
                    }
                    string overlimitLenghMsg = overlimitLengh > 0 ? "有" + overlimitLengh + "个文件超出100M" : "";
                    string overlimitTypeMsg = overlimitType > 0 ? "有" + overlimitType + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";


                    if (overlimitLengh > 0 || overlimitType > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = overlimitLenghMsg + "。" + overlimitTypeMsg }));
                        Response.End();
                        return;
                    }
                    //上传文件存文件服务器
                    DataTable dtPath = new SystemParamValue().SelectFilePath(2010);

                    // The storage root is the first cell of the path table from parameter 2010;
                    // the code assumes that table has at least one row.
                    string newpath = PublicFuction.CNullToStr(dtPath.Rows[0][0]);

                    // Files are grouped by month in a relative folder named with the six-digit
                    // yyyyMM form; the folder is created on first use.
                    string folderpath = @"upload/file/public/" + System.DateTime.Now.ToString("yyyyMM") + "/";
                    //按月分类上传文件
                    if (!Directory.Exists(newpath + folderpath))
                    {
                        Directory.CreateDirectory(newpath + folderpath);//创建目录  

                    }
                    foreach (HttpPostedFile inputFile in hpfCompanyOperatingYearFile)
                    {
                        HttpPostedFile uploadFile = inputFile;

                        string fileName = Path.GetFileName(uploadFile.FileName);
                        // Stored names are a 32-character GUID in "N" form plus the original
                        // extension, so identical client file names never overwrite one another.
                        // The original name is kept only in the file record.
                        string storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);

                        uploadFile.SaveAs(newpath + folderpath + storedName);

                        // Links the saved file to the file id posted in the form field with this
                        // group's name. The stored URL is the relative folder plus stored name,
                        // without the root path.
                        AddFileToData(Request.Form["CompanyOperatingYearFile"], fileName, folderpath + storedName, uploadFile.ContentLength.ToString());

                    }
                }
                #endregion

                #region 社区村社治理
                // Groups are handled one after another, so a rejection here leaves the files of
                // the group above already saved and recorded.
                if (hpfCommunityGovernanceFile.Count() > 0)
                {
                    int fileLength = hpfCommunityGovernanceFile.Count;
                    if (fileLength > 5)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = "一次最多只能上传五个文件！" }));
                        Response.End();
                        return;
                    }
                    int overlimitLengh = 0;
                    int overlimitType = 0;
                    foreach (HttpPostedFile inputFile in hpfCommunityGovernanceFile)
                    {
                        HttpPostedFile uploadFile = inputFile;
                        //判断100M以内
                        if (uploadFile.ContentLength > 104857600)
                        {
                            overlimitLengh += 1;
                        }
                        if (!IsAllowedFileType(uploadFile.FileName))
                        {
                            overlimitType += 1;
                        }
                    }
                    string overlimitLenghMsg = overlimitLengh > 0 ? "有" + overlimitLengh + "个文件超出100M" : "";
                    string overlimitTypeMsg = overlimitType > 0 ? "有" + overlimitType + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";


                    if (overlimitLengh > 0 || overlimitType > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = overlimitLenghMsg + "。" + overlimitTypeMsg }));
                        Response.End();
                        return;
                    }
                    //上传文件存文件服务器
                    DataTable dtPath = new SystemParamValue().SelectFilePath(2010);

                    string newpath = PublicFuction.CNullToStr(dtPath.Rows[0][0]);

                    string folderpath = @"upload/file/public/" + System.DateTime.Now.ToString("yyyyMM") + "/";
                    //按月分类上传文件
                    if (!Directory.Exists(newpath + folderpath))
                    {
                        Directory.CreateDirectory(newpath + folderpath);//创建目录  

                    }
                    foreach (HttpPostedFile inputFile in hpfCommunityGovernanceFile)
                    {
                        HttpPostedFile uploadFile = inputFile;

                        string fileName = Path.GetFileName(uploadFile.FileName);
                        string storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);

                        uploadFile.SaveAs(newpath + folderpath + storedName);

                        AddFileToData(Request.Form["CommunityGovernanceFile"], fileName, folderpath + storedName, uploadFile.ContentLength.ToString());

                    }
                }
                #endregion

                #region 农村/社区党组织
                if (hpfPartyOrganizationFile.Count() > 0)
                {
                    int fileLength = hpfPartyOrganizationFile.Count;
                    if (fileLength > 5)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = "一次最多只能上传五个文件！" }));
                        Response.End();
                        return;
                    }
                    int overlimitLengh = 0;
                    int overlimitType = 0;
                    foreach (HttpPostedFile inputFile in hpfPartyOrganizationFile)
                    {
                        HttpPostedFile uploadFile = inputFile;
                        //判断100M以内
                        if (uploadFile.ContentLength > 104857600)
                        {
                            overlimitLengh += 1;
                        }
                        if (!IsAllowedFileType(uploadFile.FileName))
                        {
                            overlimitType += 1;
                        }
                    }
                    string overlimitLenghMsg = overlimitLengh > 0 ? "有" + overlimitLengh + "个文件超出100M" : "";
                    string overlimitTypeMsg = overlimitType > 0 ? "有" + overlimitType + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";


                    if (overlimitLengh > 0 || overlimitType > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = overlimitLenghMsg + "。" + overlimitTypeMsg }));
                        Response.End();
                        return;
                    }
                    //上传文件存文件服务器
                    DataTable dtPath = new SystemParamValue().SelectFilePath(2010);

                    string newpath = PublicFuction.CNullToStr(dtPath.Rows[0][0]);

                    string folderpath = @"upload/file/public/" + System.DateTime.Now.ToString("yyyyMM") + "/";
                    //按月分类上传文件
                    if (!Directory.Exists(newpath + folderpath))
                    {
                        Directory.CreateDirectory(newpath + folderpath);//创建目录  

                    }
                    foreach (HttpPostedFile inputFile in hpfPartyOrganizationFile)
                    {
                        HttpPostedFile uploadFile = inputFile;

                        string fileName = Path.GetFileName(uploadFile.FileName);
                        string storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);

                        uploadFile.SaveAs(newpath + folderpath + storedName);

                        AddFileToData(Request.Form["PartyOrganizationFile"], fileName, folderpath + storedName, uploadFile.ContentLength.ToString());

                    }
                }
                #endregion

                // This is the same query value as the field id; it is used together with the
                // posted resourceid to find an existing main report record for this member.
                string strId = Request.QueryString["id"];
                string newResourceId = Request.Form["resourceid"];
                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                DataTable dtBefore = creditInfoBll.GetCreditInfoReportingMain(strId, newResourceId, memberid);
                if (dtBefore != null && dtBefore.Rows != null && dtBefore.Rows.Count > 0)
                {
                    string[] strState = new string[] { "3", "4", "5" };
                    // An existing record outside status 3, 4 or 5 ends the request with "already
                    // exists". Response.End raises ThreadAbortException, so the save below is not
                    // reached.
                    if (!strState.Contains(dtBefore.Rows[0]["ReportingStatus"].ToString()))
                    {
                        Response.Write(JsonConvert.SerializeObject(new { I = -1, M = "已存在预填报信息！" }));
                        Response.End();
                    }
                }

                // The entire posted form is handed over for saving. The returned table must have a
                // first row with MainID, which is used both for the log entry and as the success
                // payload.
                DataTable table = creditInfoBll.SaveCreditInfoBasicInfo(Request.Form, id, newResourceId, status, memberid);
                string strMainID = table.Rows[0]["MainID"].ToString();

                #region 添加日志
                // 添加日志
                creditInfoBll.AddDevelopOperateLogs(memberid, strMainID, ProjectLogType.提交填报信息基本信息, "提交填报信息-基本信息");
                #endregion

                // Success is reported as I = 200 with the main record id in M; every rejection
                // above uses I = -1 with a message.
                Response.Write(JsonConvert.SerializeObject(new { I = 200, M = strMainID }));

                Response.End();

            }
            else
            {
                // Without an id, nothing is loaded and the form renders empty, with only the
                // company prefill and an unselected industry list.
                if (!string.IsNullOrEmpty(id))
                {
                    isGet = true;
                    DataTable ta = creditInfoBll.GetCreditInfoReportingInfoById(id);

                    if (ta != null && ta.Rows != null && ta.Rows.Count > 0)
                    {
                        row = ta.Rows[0];

                        string[] strState = new string[] { "3", "4", "5" };
                        // Only reports in status 3, 4 or 5 can be edited; every other status
                        // switches the page to view mode.
                        if (!strState.Contains(row["ReportingStatus"].ToString()))
                            type = "view";

                        ManagerJob = GetSelectJob(dtJob, "EvaluationApplyForJob", GetValue("EvaluationApplyForJob"));
                        // The hidden inputs pass the three file ids to the client. ViewState keeps
                        // them as Int64 for the file-list properties that run during rendering.
                        hidCompanyOperatingYearFile.Value = row["CompanyOperatingYearFile"].ToString();
                        hidCommunityGovernanceFile.Value = row["CommunityGovernanceFile"].ToString();
                        hidPartyOrganizationFile.Value = row["PartyOrganizationFile"].ToString();


                        ViewState["CompanyOperatingYearFile"] = PublicFuction.CNullToInt64(row["CompanyOperatingYearFile"].ToString());
                        ViewState["CommunityGovernanceFile"] = PublicFuction.CNullToInt64(row["CommunityGovernanceFile"].ToString());
                        ViewState["PartyOrganizationFile"] = PublicFuction.CNullToInt64(row["PartyOrganizationFile"].ToString());


                        // isGetTab1 is true when ID1 converts to 0.
                        isGetTab1 = PublicFuction.CNullToInt64(row["ID1"].ToString()) == 0 ? true : false;

                        // Only the member who created the report may open it. Anyone else gets an
                        // alert and is redirected to TrainingReg under the application root; sApp
                        // is empty at the site root to avoid a double slash. Response.End then
                        // stops the page.
                        if (PublicFuction.CNullToStr(row["CreateMemberID"]) != memberid)
                        {
                            string sApp = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + sApp + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();

                        }
                        hidID.Value = row["ID"].ToString();
                    }
                }
            }
        }
        #endregion
        #region 页面自定义方法
        /// <summary>
        /// With isGet, returns the named column of row, or "" when row is null. Otherwise it reads
        /// row2 only when isGet2 is set and the column exists, and returns "" in every other case.
        /// A column missing from row makes the DataRow indexer throw.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string val = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            val = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return val;
            }
            return "";
        }

        /// <summary>
        /// Like GetValue but with a numeric fallback: type 1 gives "0", type 2 gives "0.00", and
        /// any other type gives "". A loaded value is returned only when it is non-empty; for
        /// example, an empty column requested with type 2 renders "0.00".
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string defaultVal = "";
            if (type == 1)
            {
                defaultVal = "0";
            }
            else if (type == 2)
            {
                defaultVal = "0.00";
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
                            defaultVal = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return defaultVal;
        }
        /// <summary>
        /// Treats the column as a list joined with '§' and returns one element. For "a§b§c", index
        /// 1 gives "b" and index 3 gives "" because it is past the end. Without a loaded row the
        /// result is "".
        /// </summary>
        protected string GetValueByIndex(string colName, int index)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        string[] valArr = val.Split('§');
                        if (index <= (valArr.Length - 1))
                            return valArr[index];
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Reports in status 0, 1 or 2 get the read-only list of the files in ViewState. Any other
        /// status, or no loaded row, gets the editable list. The other two properties apply the
        /// same rule to their own file ids.
        /// </summary>
        public string GetEditCompanyOperatingYearFileList
        {
            get
            {
                return isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2") ?
                    new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState["CompanyOperatingYearFile"])) :
                    new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState["CompanyOperatingYearFile"]));
            }
        }

        public string GetEditCommunityGovernanceFileList
        {
            get
            {
                return isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2") ?
                    new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState["CommunityGovernanceFile"])) :
                    new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState["CommunityGovernanceFile"]));
            }
        }

        public string GetEditPartyOrganizationFileList
        {
            get
            {
                return isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2") ?
                    new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState["PartyOrganizationFile"])) :
                    new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState["PartyOrganizationFile"]));
            }
        }



        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FileID">文件ID</param>
        /// <returns></returns>
        private long uploadFile(long FileID)
        {
            // A non-positive id is replaced by a fresh one from getFileId. The file is saved
            // unencrypted under the public upload folder, and the id actually used is returned.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload fuo = new FileUoload();
            fuo.EncryptFlag = false;
            fuo.SetSavePath = "\\upload\\file\\public\\";
            fuo.Uoload(FileID);
            return FileID;
        }

        /// <summary>
        /// Writes one file record per stored file. Several records can carry the same FileID, so a
        /// single id groups a whole set of uploads. CreateUserID is always 0 and FileSize is the
        /// byte count as a string.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable fileh = new Hashtable();
            fileh.Add("CreateUserID", 0);
            fileh.Add("FileID", fileId);
            fileh.Add("FileName", fileName);
            fileh.Add("URL", fileUrl);
            fileh.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            //修改文件大小
            fileh.Add("FileSize", fileLength);

            new SystemFile().Add(fileh);
        }

        /// <summary>
        /// Path.GetExtension returns the last extension with its dot, which is compared
        /// case-insensitively. So "Report.PDF" passes as ".pdf", "data.tar.gz" fails as ".gz", and
        /// a name with no extension always fails.
        /// </summary>
        private bool IsAllowedFileType(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            return !string.IsNullOrEmpty(ext) && fileTypes.Split('|').Contains(ext, StringComparer.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Called from client script with no session access; it only reserves a new file id and
        /// returns it escaped for the caller.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.None)]
        public string uploadFile()
        {
            long FileID = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }



        /// <summary>
        /// 获取职业选择控件
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="name"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            // Option value and text are both ParamValueName, and an option is selected only when
            // it equals val exactly. The placeholder option with value 0 is appended last and is
            // selected only when the markup built so far contains no "selected".
            string str = "<select name=\"" + name + "\" id=\"" + name + "\" style='background: #ffffff; border: 1px solid #cccccc; border-radius: 3px; width: 194px; height: 30px;'>";
            bool flag = false;
            foreach (DataRow dr in dt.Rows)
            {
                flag = val.Equals(dr["ParamValueName"].ToString());
                str += "<option value=\"" + dr["ParamValueName"] + "\" " + (flag ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            #region 去除框中的非预定义的信息
            str += "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"0\">---请选择---</option>";
            #endregion
            str += "</select>";
            return str;
        }

        #endregion
    }

}
