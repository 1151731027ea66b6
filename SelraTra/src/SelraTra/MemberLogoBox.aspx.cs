/*
 * Handles a member logo upload posted to this page with the query value method=save. Page_Load
 * sends the form's files and fields through AddFileList, which keeps the non-empty PictureFile
 * inputs and requires exactly one. AddFile then checks the file's size and extension, saves it
 * under a monthly folder and records it against the file ID posted in the PictureFile form field.
 * The result is written back as a JSON ReturnE. GetNewFileID is registered for AjaxPro calls and
 * hands out IDs from SystemFile.getFileId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.Web;
using SelraTra.Common;
using Newtonsoft.Json;
using System.Collections.Specialized;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace SelraTra
{
    public partial class MemberLogoBox : BasePage
    {
        protected string UserID = string.Empty;
        /// <summary>
        /// Pipe-separated extensions including the dot, since AddFile splits them and compares them
        /// with Path.GetExtension output; the same text also appears in the type error message.
        /// </summary>
        protected string fileTypes = ".bmp|.jpg|.jpeg|.gif|.png";

        CompanyMember cmBll = new CompanyMember();

        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberLogoBox));

            // A WEBUserID session value must exist here, since calling ToString on a missing entry
            // throws NullReferenceException.
            this.UserID = Session["WEBUserID"].ToString();
            string method = Request.QueryString["method"];
            if (method == "save")
            {

                ReturnE r = new ReturnE();
                r.code = 200;
                r.message = "成功";
                r.summary = "成功";
                HttpFileCollection files = HttpContext.Current.Request.Files;
                r = AddFileList(files, Request.Form);
                // Failures carry code -1, so the error is returned unchanged; on success message
                // becomes the stored URL for the posted file ID and summary the raw ID.
                if (r.code <= 0)
                {
                    Response.Write(JsonConvert.SerializeObject(r));
                    // Response.End stops the page, so the response body holds only the JSON.
                    Response.End();
                }
                else
                {
                    r.message = GetPicturlFileUrl(PublicFuction.CNullToInt64(Request.Form["PictureFile"]));
                    r.summary = Request.Form["PictureFile"].ToString();
                    Response.Write(JsonConvert.SerializeObject(r));
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 添加=>统一处理 添加一个文件
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, NameValueCollection data)
        {
            ReturnE r = new ReturnE();
            r.code = 200;
            r.message = "成功";
            r.summary = "成功";

            //提取该DIV 上传到的所有文件
            List<HttpPostedFile> HttpPostedFileList = new List<HttpPostedFile>();
            if (files.Count > 0)
            {
                int i = 0;
                // Enumerating HttpFileCollection yields field names in the same order as its
                // index, so files[i] is the file posted under key; two inputs both named
                // PictureFile give two entries and are rejected below.
                foreach (string key in files)
                {
                    if (key == "PictureFile")
                    {
                        // An input left empty still posts an entry with a blank file name, which
                        // is skipped here so it counts as no upload.
                        if (!string.IsNullOrWhiteSpace(files[i].FileName))
                            HttpPostedFileList.Add(files[i]);
                    }
                    i += 1;
                }
            }
            if (HttpPostedFileList.Count == 0)
            {
                return new ReturnE 
                { 
                    code=-1, 
                    message="请上传图片！",
                    summary = "请上传图片！"
                };
            }
            //如果上传文件超出范围
            if (HttpPostedFileList.Count > 1)
            {
                r = new ReturnE();
                r.code = -1;
                r.message = "最多只能上传一张图片！";
                r.summary = "最多只能上传一张图片！";
                return r;
            }

            // Request.Form["PictureFile"] is the file ID that the upload replaces or creates.
            r = AddFile(HttpPostedFileList, Request.Form["PictureFile"]);
            if (r.code < 0) return r; else return r;
        }
        /// <summary>
        /// 添加=>将文件写入磁盘并记录到数据库
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE r = new ReturnE();
            r.code = 200;
            r.message = "成功";
            r.summary = "成功";
            if (list.Count() > 0)
            {
                int count = list.Count;
                //校验文件大小
                int fileFlag1 = 0;//文件大小大于100M
                int fileFlag2 = 0;//文件类型不正确
                foreach (HttpPostedFile file in list)
                {
                    // 104857600 bytes is 100 × 1024 × 1024, matching the 100M limit in the
                    // message.
                    if (file.ContentLength > 104857600) fileFlag1 += 1;
                    // Matching ignores case, so "logo.PNG" gives ".PNG" and passes, while a name
                    // with no extension gives "" and is counted as a wrong type.
                    if (!fileTypes.Split('|').Contains(System.IO.Path.GetExtension(file.FileName), StringComparer.OrdinalIgnoreCase)) fileFlag2 += 1;
                }
                string sizeMessage = fileFlag1 > 0 ? "有" + fileFlag1 + "个文件超出100M" : "";
                string typeMessage = fileFlag2 > 0 ? "有" + fileFlag2 + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                // Both messages are joined with a separator even when only one of them is
                // non-empty.
                if (fileFlag1 > 0 || fileFlag2 > 0) return new ReturnE
                {
                    code = -1,
                    message = sizeMessage + "。" + typeMessage,
                    summary = sizeMessage + "。" + typeMessage
                };
                //已有文件的附件组不是本次新取的组号（GetNewFileID），不替换；后台登录不限
                if (Session["UserID"] == null && new SystemFile().IfExistFile(fileId)) return new ReturnE
                {
                    code = -1,
                    message = "无权操作该文件",
                    summary = "无权操作该文件"
                };

                //保证文件存放的虚拟目录和文件类型是有效
                DataTable dtPath = new COSystemLib.Ado.SystemParamValue().SelectFilePath(2010);
                // The first cell of the parameter row is the base directory, and the relative
                // filepath is appended to it.
                string dtPath0 = PublicFuction.CNullToStr(dtPath.Rows[0][0]);
                // The yyyyMM format gives one six-digit year-month folder per month, created on
                // first use.
                string filepath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!System.IO.Directory.Exists(dtPath0 + filepath))
                    System.IO.Directory.CreateDirectory(dtPath0 + filepath);
                foreach (HttpPostedFile file in list)
                {
                    string pName = System.IO.Path.GetFileName(file.FileName);
                    // The GUID prefix keeps stored names distinct when the same file name is
                    // uploaded twice.
                    string rName = Guid.NewGuid().ToString() + pName;

                    file.SaveAs(dtPath0 + filepath + rName);
                    // Only the relative path is stored as the URL, without the base directory.
                    AddFileToData(fileId, rName, filepath + rName, file.ContentLength.ToString());
                }
            }
            return r;
        }
        /// <summary>
        /// 获取一个附件的URL地址
        /// </summary>
        public string GetPicturlFileUrl(long fileID)
        {
            string urlString = "";
            SystemFile systemFile = new SystemFile();
            DataTable dt = systemFile.QueryFileByFileID(fileID);
            // If no row exists for the ID, an empty string is returned.
            if (dt != null && dt.Rows.Count > 0)
                urlString = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
            return urlString;
        }
        /// <summary>
        /// 获取指定附件的URL
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetFileStr(string FileID)
        {
            // The ViewState entry under the given key name supplies the ID; GetPictureFileList
            // uses the key "PictureFile".
            return new COSystemLib.Ado.SystemFile().GetEditListNew(PublicFuction.CNullToInt64(this.ViewState[FileID]));
        }
        /// <summary>
        /// 获取上传图片的信息
        /// </summary>
        public string GetPictureFileList { get { return GetFileStr("PictureFile"); } }
        /// <summary>
        /// 将文件信息写入数据库
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileUrl"></param>
        /// <param name="fileLength"></param>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable pHashtable = new Hashtable();
            // CreateUserID is always recorded as 0 for uploads from this page.
            pHashtable.Add("CreateUserID", 0);
            pHashtable.Add("FileID", fileId);
            pHashtable.Add("FileName", fileName);
            pHashtable.Add("URL", fileUrl);
            pHashtable.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            pHashtable.Add("FileSize", fileLength);
            // Any record under this ID is deleted before the insert, so the ID refers only to the
            // newest file; fileId must be numeric text or long.Parse throws.
            new SystemFile().Del(long.Parse(fileId));
            new SystemFile().Add(pHashtable);
        }

        /// <summary>
        /// 获取文件ID
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetNewFileID()
        {
            SystemFile systemFile = new SystemFile();
            long fileId = systemFile.getFileId();
            // The new ID is converted to text and escaped before it is returned to the AjaxPro
            // caller.
            return PublicFunction.escape(PublicFuction.CNullToStr(fileId));
        }
        /// <summary>
        /// 公共返回参数 类
        /// </summary>
        public class ReturnE
        {
            /// <summary>
            /// 200 成功
            /// -1 失败
            /// </summary>
            public int code;
            /// <summary>
            /// 数据
            /// </summary>
            public string message;
            /// <summary>
            /// 简短消息
            /// </summary>
            public string summary;
        }
    }
}
