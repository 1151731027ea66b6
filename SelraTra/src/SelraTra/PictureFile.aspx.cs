/*
 * Lets a signed-in member upload a logo image when the query has method=save. It first checks that
 * the posted FileLogo file-group ID has no files yet or is already the member's own LogoFileID, a
 * check that is skipped when a back-office UserID is in session. It then gathers the files posted
 * under FileLogo and checks their count, size and extension. Accepted files are saved under a
 * configured root in a monthly folder, and their records replace the group's existing records.
 * Finally the group ID is stored as the member's logo. An AjaxPro method hands out new file-group
 * IDs for the client to post back.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;


namespace SelraTra
{
    public class PictureFile : SelraTra.Common.BasePage
    {
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        bool isGet2 = false;

        protected string id = string.Empty;

        protected string type = string.Empty;

        protected System.Data.DataRow row;
        protected System.Data.DataRow row2;
        protected System.Data.DataRow row3;
        private bool isGet;
        protected string UserID = string.Empty;
        protected string resourceid = string.Empty;
     
        /// <summary>
        /// Set by AddFileList and read by Page_Load after the files are processed.
        /// </summary>
        protected int FileLogoCount = 0;
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;

        protected HtmlForm form1;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidFileLogo;
        protected FileUpload FileLogo;


        /// <summary>
        /// A pipe-separated list of allowed lowercase extensions, compared with the lowercased
        /// extension of each posted file.
        /// </summary>
        protected string fileTypes = ".bmp|.jpg|.jpeg|.gif|.png";

        /// <summary>
        /// The base page's OnInit runs only when the session has no WEBUserID.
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

            AjaxPro.Utility.RegisterTypeForAjax(typeof(PictureFile));

            // WEBUserID is the value SetLogin stores, and reading it throws if the session lacks
            // it.
            UserID = Session["WEBUserID"].ToString();

            string method = Request.QueryString["method"];
            DataTable userDT = null;
            userDT = cmBll.GetRegister_MemberByID(UserID);
            if (method == "save")
            {
                // 已有文件的附件组只能是本会员自己的标志（LogoFileID）；后台登录不限
                if (Session["UserID"] == null && new SystemFile().IfExistFile(Request.Form["FileLogo"]) && (userDT.Rows.Count == 0 || PublicFuction.CNullToInt64(userDT.Rows[0]["LogoFileID"]) != PublicFuction.CNullToInt64(Request.Form["FileLogo"])))
                {
                    // This point is reached when there is no back-office UserID, the posted ID
                    // already has files, and that ID is not the member's LogoFileID (or the member
                    // row is missing).
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = "无权操作该文件" }));
                    Response.End();
                    return;
                }

                ReturnE re = new ReturnE() { code = 200, message = "成功" };
                System.Web.HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;

                

                re = this.AddFileList(files, Request.Form);
                if (re.code < 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = re.message }));
                    Response.End();
                }
                else if (this.FileLogoCount > 1)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new ReturnCode() { Code = -1, Summary = "头像最多只能上传一张" }));
                    Response.End();
                }
                else
                {
                    int status = COSystemLib.Base.PublicFuction.CNullToInt(Request.Form["status"]);


                    // This also runs when no file was posted, since AddFile treats an empty list
                    // as success, so only the logo ID is updated.
                    ReturnCode r = cmBll.UpdateRegister_MemberFileLogo(UserID, COSystemLib.Base.PublicFuction.CNullToInt(Request.Form["FileLogo"]));
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(r));
                    Response.End();
                }
                   
            }


        }


        /// <summary>
        /// Collects only the entries posted under the key "FileLogo" that have a non-empty file
        /// name. Blank file inputs are dropped, so they count neither toward FileLogoCount nor
        /// toward validation.
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, System.Collections.Specialized.NameValueCollection data)
        {

            ReturnE re = new ReturnE() { code = 200, message = "成功" };



            List<HttpPostedFile> resultHttpPostedFiles = new List<HttpPostedFile>();


            if (files.Count > 0)
            {
                int index = 0;
                // Enumerating an HttpFileCollection yields one key per posted file, repeated keys
                // included, so index stays aligned with files[index].
                foreach (string key in files)
                {
                    if (key == "FileLogo")
                        if (!string.IsNullOrWhiteSpace(files[index].FileName))
                            resultHttpPostedFiles.Add(files[index]);
                    index++;
                }
            }
            this.FileLogoCount = resultHttpPostedFiles.Count;
            // The group ID is read from the posted form, the same value Page_Load checked for
            // ownership.
            re = this.AddFile(resultHttpPostedFiles, Request.Form["FileLogo"]);
            if (re.code < 0)
                return re;

            return re;

        }


        

        /// <summary>
        /// An empty list returns success without touching disk or records, and more than one file
        /// is rejected before any checks.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE re = new ReturnE() { code = 200, message = "成功" };

            if (list.Count() > 0)
            {
                int count = list.Count;

                if (count > 1)
                    return new ReturnE() { code = -1, message = "一次最多只能上传一个文件！" };



                int oversize = 0;
                int culsize = 0;
                foreach (HttpPostedFile file in list)
                {
                    HttpPostedFile f = file;

                    // The limit is 100 MB, or 104857600 bytes.
                    if (f.ContentLength > (100 * 1024 * 1024))//超过100M
                        oversize++;
                    // For example, "photo.JPG" gives ".jpg" and is accepted, while a name with no
                    // extension gives an empty string, which is not in the list.
                    if (!fileTypes.Split('|').Contains(System.IO.Path.GetExtension(f.FileName).ToLower()))
                        culsize++;


                }
                string overStr = oversize > 0 ? "有" + oversize + "个文件超出100M" : "";
                string culstr = culsize > 0 ? "有" + culsize + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                if (oversize > 0 || culsize > 0)
                {

                    // Both counts go into one message, such as "有1个文件超出100M。" when only the size
                    // check fails.
                    return new ReturnE() { code = -1, message = overStr + "。" + culstr };
                }


                // The storage root is the first column of the first row returned for parameter
                // 2010, and there must be at least one row.
                DataTable dataTable = new SystemParamValue().SelectFilePath(2010);
                string path = COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                // Only this relative part, which ends in a yyyyMM folder, is stored as the file
                // URL.
                string relatePath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(path + relatePath))
                    Directory.CreateDirectory(path + relatePath);

                foreach (HttpPostedFile file in list)
                {
                    HttpPostedFile f = file;
                    string fileName = System.IO.Path.GetFileName(f.FileName);
                    // A 32-character GUID prefix keeps files that share a name from overwriting
                    // each other.
                    string saveName = Guid.NewGuid().ToString("N") + fileName;
                    f.SaveAs(path + relatePath + saveName);
                    this.AddFileToData(fileId, fileName, relatePath + saveName, f.ContentLength.ToString());

                }

            }


            return re;
        }


        public string GetFileStr(string FileID)
        {
            // The ViewState entry under the given key is converted to a file ID before the list is
            // rendered.
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
        }

        public string GeFileLogoList
        {
            get { return this.GetFileStr("FileLogo"); }

        }



        private long uploadFile(long FileID)
        {
            // A non-positive ID is replaced with a newly issued one, which is then returned.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;

            FileUoload oFileAppend = new FileUoload()
            {
                EncryptFlag = false,
                SetSavePath = "\\upload\\file\\public\\"
            };

            oFileAppend.Uoload(FileID);

            return FileID;
        }

        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable ht = new Hashtable();

            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            // All records for this group are deleted before the new one is added, so the group
            // ends up holding only the latest file. The fileId must parse as a long or the call
            // throws.
            new SystemFile().Del(long.Parse(fileId));
            new SystemFile().Add(ht);
        }

        /// <summary>
        /// Gives the client a fresh file-group ID to post back as FileLogo, escaped for the AjaxPro
        /// response.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long FileID = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }

        /// <summary>
        /// Result of AddFile and AddFileList, where code 200 means success and a negative code
        /// means rejection with message shown to the user.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
    }
}
