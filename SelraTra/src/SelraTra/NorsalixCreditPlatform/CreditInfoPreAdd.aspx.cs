/*
 * Creates or edits a member's credit pre-report together with its scanned business licence. A save
 * request (method=save) first deals with the licence: newly posted BusinessLicense files are
 * validated, written to disk and registered under the file ID posted in the form; with no new
 * file, a stored file for that ID is required. It then allows one pre-report per member, except an
 * edit of one whose reporting and audit statuses are both 3, saves the form, logs it and answers
 * with JSON. Without method=save but with an id, the record is loaded for the markup, read-only
 * unless its ReportingStatus is 3, and the licence file ID is kept in ViewState for
 * GetEditFileList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using RegisterManager.Activity;
using System.IO;
using System.Collections;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Tools;
using AjaxPro;
using System.Text;


namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoPreAdd : Common.BasePage
    {
        /// <summary>
        /// Pre-report record loaded when an id is given; GetValue and GetEditFileList read it while
        /// isGet is true.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        /// <summary>
        /// Set only on the id branch of Page_Load; GetValue and GetEditFileList use it to tell a
        /// loaded record from a new form.
        /// </summary>
        private bool isGet = false; 
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected string id = string.Empty;
        /// <summary>
        /// Taken from the query string, but forced to "view" when the loaded record's
        /// ReportingStatus is not 3.
        /// </summary>
        protected string type = string.Empty;
        protected string jumptype = string.Empty;
        protected string UserID = string.Empty;
        /// <summary>
        /// Allowed extensions joined by '|'; the save path splits this list to check each uploaded
        /// file.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoPreAdd));

            string memberID = string.Empty;            
            // WEBUserID must be in the session; without it ToString throws before any branch runs.
            memberID = Session["WEBUserID"].ToString();
            UserID = memberID;
            string method = Request.QueryString["method"]; 
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            if (isGet == true && row != null)
            {
                if (row["ReportingStatus"].ToString() != "3")
                    type = "view";
            }
            // Every outcome of a save request is a JSON reply followed by Response.End, so no page
            // markup is rendered.
            if (method == "save")
            {
                /* 判断是否上传了营业执照扫描件 */
                List<HttpPostedFile> fileUploadMulti = new List<HttpPostedFile>();
                HttpFileCollection files = HttpContext.Current.Request.Files;
                if (files.Count > 0)
                {
                    int index = 0;
                    foreach (string key in files.Keys)
                    {
                        // Files and Keys share their order, so index tracks the position of key;
                        // only BusinessLicense inputs with a chosen file are kept and empty file
                        // inputs are skipped.
                        if (key == "BusinessLicense" && !string.IsNullOrWhiteSpace(files[index].FileName))
                            fileUploadMulti.Add(files[index]);
                        index++;
                    }
                }
                int uploadFileLength = fileUploadMulti.Count();
                if (uploadFileLength > 0)
                {
                    int intCount = uploadFileLength;//上传的文件个数
                    // More than five licence files is rejected before any size or type check and
                    // before anything is saved.
                    if (intCount > 5)
                    {
                        Response.Write(JsonConvert.SerializeObject(new
                        {
                            result = -1,
                            message = "一次最多只能上传五个文件！"
                        }));
                        Response.End();
                        return;
                    }
                    string filemessage = string.Empty;//显示消息
                    string fileExtmessage = string.Empty;
                    int countMaxSize = 0; //超过大小限制的文件个数
                    int countFileType = 0;
                    StringBuilder SbReturn = new StringBuilder();
                    SbReturn.Append("<script>alert(\"");
                    foreach (HttpPostedFile file in fileUploadMulti)
                    {
                        // 100 * 1024 * 1024 is 104,857,600 bytes; a file of exactly that size
                        // still passes.
                        if (file.ContentLength > 100 * 1024 * 1024)
                            countMaxSize++;
                        // Path.GetExtension keeps the dot and the comparison ignores case, so
                        // "scan.PDF" matches ".pdf", while a name with no extension yields "" and
                        // is counted.
                        if (!fileTypes.Split('|').Contains(Path.GetExtension(file.FileName), StringComparer.OrdinalIgnoreCase))
                            countFileType++;

                    }
                    // Both problems are counted over all files first, so one reply can report them
                    // together: the size message, then "。", then the type message.
                    string maxSizemessage = countMaxSize > 0 ? "有" + countMaxSize + "个文件超出100M" : "";
                    string filetypemessage = countFileType > 0 ? "有" + countFileType + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                    if (countMaxSize > 0 || countFileType > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new
                        {
                            result = -1,
                            message = maxSizemessage + "。" + filetypemessage
                        }));
                        Response.End();
                        return;
                    }

                    // The first cell of this parameter table is the physical root for uploads;
                    // files are written under it, but the URL stored for each file is relative to
                    // it.
                    DataTable fileDt = new SystemParamValue().SelectFilePath(2010);
                    string prefilePath = PublicFuction.CNullToStr(fileDt.Rows[0][0]);// filePath 文件上传物理地址
                    // Uploads go into one folder per month, named by the four-digit year and
                    // two-digit month at the time of saving.
                    string strPathUrl = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                    // The month folder is created on the first save of that month, so SaveAs below
                    // has an existing directory.
                    if (!Directory.Exists(prefilePath + strPathUrl))
                    {
                        Directory.CreateDirectory(prefilePath + strPathUrl);
                    }
                    foreach (HttpPostedFile file in fileUploadMulti)
                    {
                        // guid holds the original file name, with any client-side directory
                        // removed by Path.GetFileName.
                        string guid = Path.GetFileName(file.FileName);
                        // A 32-hex-digit GUID prefix (format "N", no dashes) keeps two uploads
                        // with the same name from overwriting each other.
                        string saveName = Guid.NewGuid().ToString("N") + "_" + guid;
                        file.SaveAs(prefilePath + strPathUrl + saveName);
                        // Every file is registered under the same file ID taken from the form's
                        // BusinessLicense field, so several scans share one ID.
                        AddFileToData(Request.Form["BusinessLicense"], guid, strPathUrl + saveName, file.ContentLength.ToString());

                    }
                }
                else
                {
                    // With no new file, the form's BusinessLicense ID must already have at least
                    // one stored file; otherwise the save is refused.
                    DataTable fileTable = new SystemFile().QueryFile(PublicFuction.CNullToInt64(Request.Form["BusinessLicense"]));
                    if (fileTable == null || fileTable.Rows == null || fileTable.Rows.Count == 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new
                        {
                            result = -1,
                            message = "请上传营业执照扫描件！"
                        }));
                        Response.End();
                    }
                }
                
                /* 判断是否上传了营业执照扫描件 */

                DataTable dt = creditInfoBll.GetCreditInfoPreByMemberId(memberID);
                // A member may hold only one pre-report.
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    // The save is refused unless the existing record has both ReportingStatus and
                    // AuditStatus "3" and the request carries an id; once a record exists, a
                    // submission without an id is always refused.
                    if (dt.Rows[0]["ReportingStatus"].ToString() != "3" || (dt.Rows[0]["AuditStatus"].ToString() != "3") || string.IsNullOrWhiteSpace(id))
                    {
                        Response.Write(JsonConvert.SerializeObject(new
                        {
                            result = -1,
                            message = "已存在预填报信息！"
                        }));
                        Response.End();
                    }
                }
                DataTable dtReturn = creditInfoBll.SaveCreditPreReporting(Request.Form, id, memberID);
               
                // Assumes the save returns a row; its CreditPreReportingID is logged and returned
                // as the JSON message.
                string _creditPreReportingID = dtReturn.Rows[0]["CreditPreReportingID"].ToString();
                creditInfoBll.AddDevelopOperateLogs(memberID, _creditPreReportingID, ProjectLogType.InforIssue, "提交预填报信息");
                Response.Write(JsonConvert.SerializeObject(new
                {
                    result = 200,
                    message = _creditPreReportingID
                }));
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                isGet = true;              
                DataTable dt = creditInfoBll.GetCreditInfoPreById(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    // On this page only status 3 stays editable, while the other report steps also
                    // allow 4 and 5.
                    if (row["ReportingStatus"].ToString() != "3")
                        type = "view";
                    hidBusinessLicense.Value = row["BusinessLicense"].ToString();
                    // The licence file ID is kept in ViewState so GetEditFileList still finds it
                    // on postbacks.
                    ViewState["BusinessLicense"] = PublicFuction.CNullToInt64(row["BusinessLicense"].ToString());
                    // The creator check runs only when no UserID is in the session; with one
                    // present, any record can be opened.
                    if (memberID != null && Session["UserID"] == null)
                    {
                        if (PublicFuction.CNullToStr(row["CreateMemberID"]) != memberID)
                        {
                            string appPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + appPath + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                    }
                    // hidID carries the loaded record's ID back to the client.
                    hidID.Value = row["ID"].ToString();
                }  
            }           
        }

        /// <summary>
        /// Returns the named column of row as text, or "" when no row was found; with isGet false
        /// it reads row2 only when isGet2 is set and the column exists.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet == true)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string value = "";
                if (isGet2 == true)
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

        /// <summary>
        /// Defaults to "0" for type 1, "0.00" for type 2 and "" otherwise; a value from row
        /// replaces the default only when it is non-empty.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string value = "";
            if (type == 1)
            {
                value = "0";
            }
            else if (type == 2)
            {
                value = "0.00";
            }
            if (isGet == true)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2 == true)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// 获取查看的企业信息附上件
        /// </summary>
        public string GetEditFileList
        {
            get
            {
                // A loaded record outside status 3 gets the read-only file list; otherwise,
                // including a new form with no record, the editable list is built for the ID in
                // ViewState.
                if (isGet && row != null && row["ReportingStatus"].ToString() != "3")
                    return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState["BusinessLicense"]));
                else
                    return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState["BusinessLicense"]));
            }
        }

        private long uploadFile(long FileID)
        {
            // A FileID of zero or less is replaced with a newly allocated one, and the ID actually
            // used is returned.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload gu = new FileUoload();
            gu.EncryptFlag = false;//是否加密
            // The upload is set up without encryption and with the public upload folder before it
            // starts for FileID.
            gu.SetSavePath = "\\upload\\file\\public\\";//保存目录
            gu.Uoload(FileID);//开始上传
            return FileID;
        }
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable htFields = new Hashtable();
            // CreateUserID is stored as 0, not the member ID; the timestamp is server local time
            // as text, and FileSize is the byte count as a string.
            htFields.Add("CreateUserID", 0);
            htFields.Add("FileID", fileId);
            htFields.Add("FileName", fileName);
            htFields.Add("URL", fileUrl);
            htFields.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            htFields.Add("FileSize", fileLength);
            new SystemFile().Add(htFields);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            // Allocates a new file ID and returns it escaped to the AjaxPro caller; no file is
            // saved here.
            long _fileid = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(_fileid));
        }
    }
}
