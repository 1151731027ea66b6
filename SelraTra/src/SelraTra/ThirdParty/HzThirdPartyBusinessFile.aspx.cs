/*
 * Handles the attachment step of a third-party audit body's business record for the logged-in
 * member. Page_Load loads the record only when both its ID and its MemberID match the request.
 * With method=save it counts the stored report files and adds new uploads through AddFileList,
 * AddFile and AddFileToData. It then checks that exactly one report file exists, submits the form
 * fields via SubThirdPartyBusiness and writes a JSON result. Otherwise it keeps the stored
 * ReportingFileID in a hidden field and in ViewState, from which GetReportingFileList builds the
 * attachment list. The AjaxPro method uploadFile allocates new file IDs for client script.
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
using RegisterManager.CompanyMember;
using System.Collections.Specialized;
using COSystemLib.Base;
using System.IO;
using COSystemLib.Ado;
using COSystemLib.Tools;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Web.Services;
using SelraTra.Common;

namespace SelraTra.ThirdParty
{
    /// <summary>
    /// 第三方审核机构相关材料
    /// </summary>
    public class HzThirdPartyBusinessFile : BasePage
    {
        CompanyThirdParty thirdBll = new CompanyThirdParty();
        protected DataRow row;
        bool isGet = false;
        /// <summary>
        /// Holds the stored file count; AddFileList then adds the new uploads to it, so the save
        /// branch checks the total.
        /// </summary>
        protected int ReportingFileCount = 0;//上传文件count
        /// <summary>
        /// 允许附件类型
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        protected HtmlForm form1;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidMemberType;
        protected HtmlInputHidden hidReportingFile;
        protected FileUpload ReportingFile;


        protected override void OnInit(EventArgs e)
        {
            // The base permission check runs only when no member session exists.
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(HzThirdPartyBusinessFile));
            string userID = Session["WEBUserID"].ToString();
            string requestType = Request.QueryString["method"];
            string jgID = Request.QueryString["ID"];
            // Both IDs go through CNullToInt64 before they are placed in the filter, and the
            // MemberID condition limits the lookup to the current member's own record.
            DataTable dt = thirdBll.GetThirdPartyBusinessEntityFile("  AND A.id=" + PublicFuction.CNullToInt64(jgID) + " AND A.MemberID=" + PublicFuction.CNullToInt64(userID));//只取本会员的业务备案
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                isGet = true;
                hidID.Value = jgID;
            }

            if (requestType == "save")
            {
                ReturnE reut = new ReturnE();
                reut.code = 200;
                reut.message = "成功";
                //读取所有附件
                HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;

                // Response.End stops the request after the error is written, so nothing below runs
                // without a loaded row.
                if (!isGet)
                {
                    Response.Write(JsonConvert.SerializeObject(
                         new ReturnCode()
                         {
                             Code = -1,
                             Summary = "记录不存在"
                         }));
                    Response.End();
                }
                // Seeds the running total with the files already stored, before AddFileList adds
                // the new ones.
                ReportingFileCount = PublicFuction.CNullToInt(row["FileCount"].ToString());//原来库里的文件数量。
                reut = AddFileList(files, Request.Form);
                if (reut.code < 0)
                {
                    Response.Write(JsonConvert.SerializeObject(
                           new ReturnCode()
                           {
                               Code = -1,
                               Summary = reut.message
                           }));
                    Response.End();
                }
                // After AddFileList the total is stored plus uploaded. For example, 0 stored and 1
                // uploaded gives 1, which passes. 0 and 0 gives 0, which returns the scan-copy
                // prompt. 1 and 1 was already refused inside AddFileList.
                if (ReportingFileCount == 0)
                {
                    Response.Write(JsonConvert.SerializeObject(
                         new ReturnCode()
                         {
                             Code = -1,
                             Summary = "请上传申报表盖章扫描件(PDF)"
                         }));
                    Response.End();
                }
                else if (ReportingFileCount > 1)
                {
                    Response.Write(JsonConvert.SerializeObject(
                         new ReturnCode()
                         {
                             Code = -1,
                             Summary = "申报表最多只能上传一个文件"
                         }));
                    Response.End();
                }

                // Reached only after every check above passes; the ReturnCode from
                // SubThirdPartyBusiness is serialized into the response unchanged.
                ReturnCode ret = thirdBll.SubThirdPartyBusiness(jgID,
                    Request.Form["EvaluateFullName"],
                    Request.Form["EvaluateSatisfaction"],
                    Request.Form["EvaluateDate"],
                    Request.Form["ReportingFile"]);
                Response.Write(JsonConvert.SerializeObject(ret));
                Response.End();
            }
            else
            {
                if (isGet)
                {
                    // The file group ID is kept both in the hidden field for the client and in
                    // ViewState under the key ReportingFile, which GetFileStr reads when the list
                    // is rendered.
                    hidReportingFile.Value = dt.Rows[0]["ReportingFileID"].ToString();
                    ViewState["ReportingFile"] = PublicFuction.CNullToInt64(dt.Rows[0]["ReportingFileID"].ToString());

                }
            }
        }


        #region 附件


        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public ReturnE AddFileList(HttpFileCollection files, NameValueCollection data)
        {
            ReturnE reut = new ReturnE();
            reut.code = 200;
            reut.message = "成功";

            // Only new uploads go here; files already stored are counted through
            // ReportingFileCount instead.
            List<HttpPostedFile> ReportingFileList = new List<HttpPostedFile>();//所有上传文件附件 ReportingFile
            if (files.Count > 0)//读取所有附件
            {
                int i = 0;
                // Enumerating the collection yields field names, not files, so i tracks the
                // position used to fetch the matching file. Only inputs named ReportingFile with a
                // non-blank file name are kept, so empty file inputs are ignored.
                foreach (string s in files)
                {
                    if (s == "ReportingFile")
                    {
                        if (!string.IsNullOrWhiteSpace(files[i].FileName))
                            ReportingFileList.Add(files[i]);
                    }

                    i++;
                }
            }

            // e.g. one stored file plus one new upload gives 2 and is refused here, before
            // anything is written to disk.
            ReportingFileCount += ReportingFileList.Count;//加上原来库里的文件数量。
            if (ReportingFileCount > 1)
                return new ReturnE() { code = -1, message = "申报表最多只能上传一个文件" };

            // The new files join the file group whose ID is posted in the ReportingFile form
            // field.
            reut = AddFile(ReportingFileList, Request.Form["ReportingFile"]);
            if (reut.code < 0)
                return reut;
            return reut;
        }
        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE reut = new ReturnE();
            reut.code = 200;
            reut.message = "成功";
            // An empty list returns the success result without touching the disk.
            if (list.Count() > 0)
            {
                int fileCount = list.Count;
                if (fileCount > 1)
                    return new ReturnE() { code = -1, message = "一次最多只能上传一个文件！" };


                // Every file is checked before any is saved, so one bad file stops the whole
                // batch.
                int num = 0;//超过文件总大小的文件数
                int fileTypeNum = 0;//附件类型不符合要求的个数
                foreach (HttpPostedFile item in list)
                {
                    HttpPostedFile file = item;
                    // 104857600 bytes is 100 × 1024 × 1024, the 100M named in the error message.
                    if (file.ContentLength > 104857600)
                        num++;
                    // fileTypes is split on '|' and compared with the lowercased extension, so
                    // entries must be lowercase with a leading dot. e.g. Report.PDF yields .pdf
                    // and passes; a name with no extension yields "" and counts as a bad type.
                    if (Array.IndexOf(fileTypes.Split('|'), System.IO.Path.GetExtension(file.FileName).ToLowerInvariant()) < 0)
                        fileTypeNum++;
                }
                string size = num > 0 ? "有" + num + "个文件超出100M" : "";
                string fileSuffix = fileTypeNum > 0 ? "有" + fileTypeNum + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                // The message joins both parts with a full stop, even when only one of them is
                // set.
                if (num > 0 || fileTypeNum > 0)
                    return new ReturnE() { code = -1, message = size + "。" + fileSuffix };
                //构造附件文件夹
                SystemParamValue paramBll = new SystemParamValue();

                // The first cell of the first row is used as the base directory, and the relative
                // upload path is appended to it.
                DataTable dt = paramBll.SelectFilePath(2010L);

                string path =COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                // Files are grouped in a folder named after the current year and month in yyyyMM
                // form; the directory is created on first use.
                string xmmcPath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!System.IO.Directory.Exists(path + xmmcPath))
                    System.IO.Directory.CreateDirectory(path + xmmcPath);//不存在进行创建
                foreach (var item in list)
                {
                    HttpPostedFile file = item;
                    string fileName = System.IO.Path.GetFileName(file.FileName);
                    // The stored name is a 32-character hex GUID plus the original extension, so
                    // uploads with the same name do not overwrite each other; the original name is
                    // kept only in the database row.
                    string saveName = Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(fileName);
                    file.SaveAs(path + xmmcPath + saveName);
                    // Only the relative path is stored as the URL, not the base directory.
                    AddFileToData(fileId, fileName, xmmcPath + saveName, file.ContentLength.ToString());
                }

            }
            return reut;
        }

        /// <summary>
        /// 获取附件的展示JSON字符串
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetFileStr(string FileID)
        {
            // Reads the file group ID that Page_Load put in ViewState under the given key and
            // passes it to GetEditListNew to get the JSON list.
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
        }

        /// <summary>
        /// 获取附件的展示JSON字符串
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetReportingFileList
        {
            get { return GetFileStr("ReportingFile"); }
        }
        #endregion

        #region 保存附件
        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="FileHash"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        private long uploadFile(long FileID)
        {
            // A non-positive ID means no group exists yet, so a new one is allocated and returned
            // for the caller to keep.
            if (FileID <= 0)
                FileID = new SystemFile().getFileId();//没有传入fileID,就新建一个
            FileUoload fi = new FileUoload();
            fi.EncryptFlag = false;//是否加密
            fi.SetSavePath = "\\upload\\file\\public\\";
            fi.Uoload(FileID);
            return FileID;
        }
        /// <summary>
        /// 增加一行到附件里面
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="FileName"></param>
        /// <param name="URL"></param>
        /// <param name="size"></param>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable ht = new Hashtable();
            // Each row links one stored file to its file group ID, with the original name, the
            // relative URL, a timestamp and the size in bytes.
            ht.Add("CreateUserID", 0);

            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);//原始文件名
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);

            SystemFile sysBll = new SystemFile();
            bool result = sysBll.Add(ht);

        }


        /// <summary>
        /// Exposed to client script through AjaxPro with read-write session access; it only
        /// allocates a new file group ID and returns it escaped as a string.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long FileID = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }
        #endregion

        #region row["colName"]转String+空处理
        /// <summary>
        /// row["colName"]转String+空处理
        /// </summary>
        /// <param name="colName">row["colName"]</param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // Returns "" unless Page_Load found the member's record.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            return "";
        }
        #endregion

        /// <summary>
        /// 附件保存结果
        /// </summary>
        public class ReturnE
        {
            /// <summary>
            /// 200 means success; callers treat any negative code as a failure and return an error
            /// response.
            /// </summary>
            public int code;
            public string message;
        }

    }
}
