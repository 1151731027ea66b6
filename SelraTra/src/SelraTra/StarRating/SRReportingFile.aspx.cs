/*
 * A code-behind page where the signed-in member submits one declaration file for a resource in a
 * star-rating activity. Page_Load takes the member from the session and finds that member's record
 * for the resource. With method=save, posted "ReportingFile" uploads go through AddFileList,
 * AddFile and AddFileToData, the total file count is checked and SubSRB is called, with JSON
 * written back. Other requests for an existing record fill hidden fields and ViewState, which
 * GetReportingFileList reads to render the file list. The Ajax uploadFile method hands out new
 * file group ids.
 */
using AjaxPro;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace SelraTra.StarRating
{
    public partial class SRReportingFile : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Business object used for every record lookup and for the final submission on this page.
        /// </summary>
        RegisterManager.Activity.WebResourceStarRating bllStarRating = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
        protected System.Data.DataRow row;
        protected System.Data.DataRow row2;
        protected System.Data.DataRow row3;
        /// <summary>
        /// Set to true in Page_Load once a record for this member and resource is found.
        /// </summary>
        bool isGet = false;
        bool isGet2 = false;
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string resourceid = string.Empty;
        /// <summary>
        /// Starts from the record's stored FileCount on save, then grows by the number of newly
        /// posted files; save goes on only when the total is exactly 1.
        /// </summary>
        protected int ReportingFileCount = 0;
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;
        /// <summary>
        /// Pipe-separated allow-list compared with the lowercased extension (dot included); also
        /// shown as is in the rejection message.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        private string[] ReportingStatusArr = new string[] { "2", "3", "5" };//可修改状态 已申报，未通过，项目退回


        /// <summary>
        /// Base initialization runs only when the session holds no WEBUserID.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // Registers the page with AjaxPro so the client script can call the [AjaxMethod]
            // uploadFile.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SRReportingFile));

            string userid = string.Empty;
            userid = Session["WEBUserID"].ToString();
            this.UserID = userid;
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            // A save posts resourceid in the form body, so the form is used when the query string
            // lacks it.
            if (string.IsNullOrWhiteSpace(resourceid)) resourceid = Request.Form["resourceid"];

            // "0" means no record for this member and resource; both branches below test for it.
            string resourceActivityID = "0";
            DataTable sanbao_DT = null;
            sanbao_DT = bllStarRating.GetSRRInfoByQureyNew(" and A.MemberID=" + UserID + " and  A.ResourceID=" + PublicFuction.CNullToInt64(resourceid));
            if (sanbao_DT != null && sanbao_DT.Rows != null && sanbao_DT.Rows.Count > 0) resourceActivityID = sanbao_DT.Rows[0]["ID"].ToString();

            #region 函数模块


            if (method == "save")
            {
                ReturnE returnE = new ReturnE() { code = 200, message = "成功" };
                HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
                // Without a record the count stays 0, so a save that also posts no file is
                // rejected below.
                if (resourceActivityID != "0") ReportingFileCount = PublicFuction.CNullToInt(sanbao_DT.Rows[0]["FileCount"].ToString());
                // Stores the posted file unless the running total would exceed one.
                returnE = this.AddFileList(files, Request.Form);
                if (returnE.code < 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = returnE.message }));
                    Response.End();
                }
                // Example: a record already holds 1 file and one more is posted, giving 1+1=2;
                // AddFileList saves nothing and this check rejects with the one-file message. No
                // stored file and no upload gives 0 and the PDF prompt.
                if (ReportingFileCount == 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = "请上传申报表盖章扫描件(PDF)" }));
                    Response.End();
                }
                else if (ReportingFileCount > 1)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = "申报表最多只能上传一个文件" }));
                    Response.End();
                }

                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                // Submits with the file group id from the form and the session user; the
                // ReturnCode goes back as JSON.
                ReturnCode rc = bllStarRating.SubSRB(resourceid, type, Request.Form["ReportingFile"], WEBUserID);
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(rc));
                Response.End();
            }
            #endregion
            else if (resourceActivityID != "0")
            {
                isGet = true;
                DataTable dt = bllStarRating.GetInfoByResourceActivityIDNew(resourceActivityID);


                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    hidReportingFile.Value = row["ReportingFile"].ToString();
                    // Keeps the group id as a long under the key "ReportingFile", the key
                    // GetFileStr looks up when the list is rendered.
                    ViewState["ReportingFile"] = PublicFuction.CNullToInt64(row["ReportingFile"].ToString());
                    //操作的是自己的信息吗
                    if (PublicFuction.CNullToStr(row["MemberID"]) != userid)
                    {
                        // An application at the site root gives an empty prefix, so the redirect
                        // path does not start with "//".
                        string basePath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + basePath + "/TrainingReg'");
                        Response.Write("</script>");

                        Response.End();
                    }
                    hidID.Value = row["ID"].ToString();
                }
            }
          

        }
        #region 查看附件
        /// <summary>
        /// 获取文件
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, NameValueCollection data)
        {
            ReturnE returnE = new ReturnE() { code = 200, message = "成功" };
            // 每个字段的文件
            List<HttpPostedFile> listFileReportingFile = new List<HttpPostedFile>();
            if (files.Count > 0)
            {
                int index = 0;
                // The collection enumerates form keys, and several files can share the key
                // "ReportingFile", so a running index picks each matching file by position.
                foreach (string f in files)
                {
                    if (f == "ReportingFile" && !string.IsNullOrWhiteSpace(files[index].FileName)) listFileReportingFile.Add(files[index]);
                    index++;
                }
            }
            ReportingFileCount += listFileReportingFile.Count;
            // Returns a success code without saving; Page_Load then rejects the request on
            // ReportingFileCount.
            if (ReportingFileCount > 1) return returnE;
            returnE = AddFile(listFileReportingFile, Request.Form["ReportingFile"]);
            if (returnE.code < 0) return returnE;
            return returnE;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE returnE = new ReturnE() { code = 200, message = "成功" };
            //附件组须是新取的组（尚无文件）或本人这份申报中的附件组
            long group = PublicFuction.CNullToInt64(fileId);
            // Re-runs the member's record lookup and accepts an existing, non-zero group only if
            // some row's ReportingFile equals it; group 0 or a group with no stored files passes.
            if (group != 0 && new SystemFile().IfExistFile(fileId) && !bllStarRating.GetSRRInfoByQureyNew(" and A.MemberID=" + UserID + " and  A.ResourceID=" + PublicFuction.CNullToInt64(resourceid)).Select()
                .Any(r => PublicFuction.CNullToInt64(r["ReportingFile"]) == group))
                return new ReturnE() { code = -1, message = "无权操作该文件" };
            // An empty list skips checks and saving and returns success.
            if (list.Count() > 0)
            {
                int fileCount = list.Count;
                if (fileCount > 1) return new ReturnE() { code = -1, message = "一次最多只能上传一个文件！" };

                int count1 = 0;
                int count2 = 0;
                foreach (HttpPostedFile f in list)
                {
                    var tmpF = f;

                    // 104857600 bytes is 100 × 1024 × 1024, the 100M named in the message.
                    if (tmpF.ContentLength > 104857600) count1++;

                    // Example: "Scan.PDF" gives ".pdf", which matches; a name without extension
                    // gives "" and is counted.
                    if (!fileTypes.Split('|').Contains(System.IO.Path.GetExtension(tmpF.FileName).ToLowerInvariant())) count2++;
                }

                string msg1 = count1 > 0 ? "有" + count1 + "个文件超出100M" : "";
                string msg2 = count2 > 0 ? "有" + count2 + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                // Both messages are joined with "。" even when one of them is empty.
                if (count1 > 0 || count2 > 0) return new ReturnE() { code = -1, message = msg1 + "。" + msg2 };


                System.Data.DataTable dt = new SystemParamValue().SelectFilePath(2010);
                // The root directory is the first cell of the path parameter lookup; files go into
                // a folder for the current year and month beneath it.
                string rootPath = PublicFuction.CNullToStr(dt.Rows[0][0]);
                string dirName = "upload/file/public/" + System.DateTime.Now.ToString("yyyyMM") + "/";
                if (!System.IO.Directory.Exists(rootPath + dirName))
                {  //如果不存在此目录 
                    System.IO.Directory.CreateDirectory(rootPath + dirName);//创建目录 
                }
                foreach (HttpPostedFile f in list)
                {    //遍历每一个附件                        
                    var tmpF = f;
                    var tmpName = System.IO.Path.GetFileName(tmpF.FileName);
                    // A hyphen-free GUID plus the original extension gives a unique disk name; the
                    // original name is kept in the file table.
                    var saveName = Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(tmpName);
                    tmpF.SaveAs(rootPath + dirName + saveName);

                    // Stores the path relative to the root, not the full disk path.
                    AddFileToData(fileId, tmpName, dirName + saveName, tmpF.ContentLength.ToString());
                }
            }
            return returnE;
        }


        /// <summary>
        /// 获取文件列表
        /// </summary>
        public string GetFileStr(string FileID)
        {

            // FileID here is a ViewState key, not a group id; the stored value is converted to a
            // long group id.
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));

        }
        /// <summary>
        /// Read from the page markup to render the declaration file list.
        /// </summary>
        public string GetReportingFileList
        {
            get
            {
                return GetFileStr("ReportingFile");
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        private long uploadFile(long FileID)
        {
            // A zero or negative id is replaced by a fresh group id from SystemFile.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload fu = new FileUoload();
            fu.EncryptFlag = false;
            fu.SetSavePath = "\\upload\\file\\public\\";
            fu.Uoload(FileID);
            return FileID;
        }
        /// <summary>
        /// 写入附件表
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable table = new Hashtable();
            // Rows are written with CreateUserID 0, not the session user.
            table.Add("CreateUserID", 0);
            table.Add("FileID", fileId);
            table.Add("FileName", fileName);
            table.Add("URL", fileUrl);
            table.Add("DateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            table.Add("FileSize", fileLength);
            new SystemFile().Add(table);

        }
        /// <summary>
        /// code 200 means success; callers test for a negative code as failure.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
        /// <summary>
        /// 获取一个文件ID
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public string uploadFile()
        {
            long FileID;
            SystemFile sysFile = new SystemFile();
            FileID = sysFile.getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }
        #endregion
    }
}
