/*
 * Serves stored attachments as HTTP downloads and handles the same action requests on file
 * records, on a BasePage-derived page. Page_Load sends any Action to goAction. Otherwise it
 * resolves a file from three sources in order: a mapped FileName/textname pair, an encrypted ID in
 * the first query pair, and a FileID group query; each later source can override the earlier one.
 * A pathChecked flag lets LoadFile run only on a path that was mapped or read from a row. The
 * chosen record is then sent from OSS, from a local (possibly decrypted) file, by proxying an http
 * URL, or by chunked remote fetches. The index cleanup used by Del resolves its folders three
 * levels up from the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelraTra.Common;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.JScript;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Tools.OSS;
using AdministrationLib.Document;
using NWLucene;
using System.IO;
using System.Net;
using System.Configuration;
using LitJson;
using NewSeeBPM;

namespace RalleDex.SystemManager.system
{
    public class downLoad : BasePage
    {

        /// <summary>
        /// Set by whichever lookup in Page_Load last found a row. It decides whether the OSS branch
        /// is taken.
        /// </summary>
        public COSystemLib.Ado.SystemFile.FileInfo FileInfo;

        /// <summary>
        /// 下载/打开文件
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["Action"] != null)
            {
                goAction();
            }
            else
            {
                object FileName = Request.QueryString["FileName"];
                String URL = String.Empty;
                object textname = Request.QueryString["textname"];
                long FileSize = 0;
                // Becomes true only after FileName has been mapped or taken from a database row. A
                // raw query-string value never reaches LoadFile.
                bool pathChecked = false;
                // FileName and textname are held as object, so they are cast to string at each
                // use. A FileName containing ':' is left unmapped, and pathChecked stays false.
                if (!String.IsNullOrEmpty((string)FileName) && ((String)FileName).IndexOf(":") < 0 && !String.IsNullOrEmpty((string)textname))
                {
                    FileName = Server.MapPath((string)FileName);
                    pathChecked = true;
                }
                if (Request.QueryString["ID"] != null && Request.Url.Query.Length > 4)
                {
                    string str;
                    long id;
                    // Only the first '&'-separated pair is decrypted, after "?ID=" is stripped, so
                    // ID must be the first parameter.
                    str = Request.Url.Query.Split('&')[0];
                    id = PublicFuction.CNullToInt64(PublicFuction.Decrypt(str.Remove(0, 4)));
                    if (id > 0)
                    {
                        DataTable dt = new COSystemLib.Ado.SystemFile().getFile(id);
                        if (dt.Rows.Count > 0)
                        {
                            FileInfo = COSystemLib.Ado.SystemFile.GetFileInfo(dt.Rows[0]);
                            textname = dt.Rows[0]["FileName"].ToString();
                            URL = dt.Rows[0]["URL"].ToString();
                            // An http URL is proxied straight away, and Page_Load returns without
                            // checking the FileID branch.
                            if (URL.ToLower().IndexOf("http".ToLower()) == 0)
                            {
                                GetHttpFile(textname.ToString(), URL);
                                return;
                            }
                            String SaveDir = PublicFuction.CNullToStr(dt.Rows[0]["SavePath"]);
                            if (!SaveDir.Equals(String.Empty))
                            {
                                if (SaveDir.Substring(SaveDir.Length - 1, 1) != "/")
                                {
                                    SaveDir += "/";
                                }
                            }
                            // A SavePath is joined with the URL. Otherwise the URL is mapped as
                            // application-relative. An empty URL gives "", which leads to the
                            // not-found message.
                            FileName = (!URL.Equals(String.Empty)) ? ((!SaveDir.Equals(String.Empty)) ? SaveDir + URL : Server.MapPath("~\\" + URL)) : "";
                            FileSize = PublicFuction.CNullToInt64(dt.Rows[0]["FileSize"]);
                            pathChecked = true;
                        }
                    }
                }
                // Request["FileID"] also checks form fields and cookies, not only the query
                // string. A row found here overrides anything the ID branch set.
                if (Request["FileID"] != null)
                {
                    if (!String.IsNullOrEmpty((string)FileName))
                    {
                        FileName = GlobalObject.unescape(FileName);
                    }
                    long id = COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]);
                    // For FileID=5 and name "a.doc", the filter is " And FileID=5  And
                    // FileName='a.doc'". For FileID=0, " And CreateUserID=<current user>" is
                    // added, so ungrouped files are limited to the current user's own.
                    string strquery = string.Format(" And FileID={0} {1} {2}", id, id > 0 ? string.Empty : string.Format(" And CreateUserID={0}", COSystemLib.Ado.SystemUsers.UserID), !String.IsNullOrEmpty((string)FileName) ? String.Format(" And FileName='{0}'", COSystemLib.Base.PublicFuction.CStrToSqlStr((string)FileName)) : string.Empty);
                    DataTable dt = new COSystemLib.Ado.SystemFile().Query(strquery);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        // Only the first matching row is used.
                        FileInfo = COSystemLib.Ado.SystemFile.GetFileInfo(row);
                        URL = dt.Rows[0]["URL"].ToString();
                        textname = dt.Rows[0]["FileName"].ToString();
                        if (URL.ToLower().IndexOf("http".ToLower()) == 0)
                        {
                            GetHttpFile(textname.ToString(), URL);
                            return;
                        }
                        String SaveDir = PublicFuction.CNullToStr(dt.Rows[0]["SavePath"]);
                        if (!SaveDir.Equals(String.Empty))
                        {
                            if (SaveDir.Substring(SaveDir.Length - 1, 1) != "/")
                            {
                                SaveDir += "/";
                            }
                        }
                        FileName = (!URL.Equals(String.Empty)) ? ((!SaveDir.Equals(String.Empty)) ? SaveDir + URL : Server.MapPath("~\\" + URL)) : "";
                        FileSize = PublicFuction.CNullToInt64(dt.Rows[0]["FileSize"]);
                        pathChecked = true;
                    }
                }
                // OSS takes priority over any path that was resolved. The Android user-agent flag
                // is passed through as the last argument.
                if (this.FileInfo != null && this.FileInfo.OSS)
                {
                    bool IsAndroid = System.Web.HttpContext.Current.Request.UserAgent.IndexOf("Android") > -1;
                    OssHelper.Download(this.FileInfo.BucketName, this.FileInfo.FileSize, this.FileInfo.URL, this.FileInfo.FileName, System.Web.HttpContext.Current.Response, true, IsAndroid);
                }
                else if (pathChecked && FileName != null && (string)FileName != "")
                {
                    // Runs only for a path that passed the pathChecked rule and is non-empty.
                    LoadFile((string)FileName, (string)textname, URL, FileSize);
                }
                else
                {
                    PublicFuction.PopMsg("找不到您要下载的文件！");
                }
            }
        }
        /// <summary>
        /// 解密下载文件，返回解密后文件
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="textname">文件名</param>
        /// <param name="URL">加密的访问文件路径</param>
        public void LoadFile(string fileName, string textname, string URL, long FileSize)
        {
            try
            {
                // r means a readable plain file is available. tag means that file is a temporary
                // decrypted copy that must be deleted after sending.
                bool r = false, tag = false;
                if (System.IO.File.Exists(fileName)) r = true;
                if (!r && System.IO.File.Exists(fileName + ".enf") && System.IO.File.Exists(fileName + ".key"))
                {
                    // Decrypts to fileName itself, so the code below streams it the same way as a
                    // plain file.
                    new FileUoload().DecryptFile(fileName + ".enf", fileName + ".key", fileName);
                    r = true; tag = true;
                }
                if (!r)
                {
                    // IsExists replaces FileSize through its out parameter, and that value is used
                    // as the remote Content-Length.
                    if (new FileUoload().IsExists(URL, out FileSize))
                    {
                        GetWebServiceFile(textname, URL, FileSize);
                        return;
                    }
                    else { PublicFuction.PopMsg("您要打开的文件遭破坏或不存在！"); return; }
                }
                Response.AddHeader("Connection", "Keep-Alive");
                string strFileName = SystemFile.GetDownloadFileName(textname);
                string strContentType = "application/octet-stream";
                // Android clients get a content type derived from the name instead of
                // octet-stream.
                if (HttpContext.Current.Request.UserAgent.IndexOf("Android") > -1)
                {
                    strContentType = SystemFile.GetResponseContentType(textname);
                }
                HttpContext.Current.Response.ContentType = strContentType;
                // Headers are added before Read writes any body bytes.
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + strFileName);
                Stream iStream = null;
                {

                    // Open the file.
                    String path = fileName;
                    String name = Path.GetFileName(path);
                    try
                    {
                        iStream = System.IO.File.OpenRead(path);
                        Read(iStream);
                    }
                    catch (System.Exception exp)
                    {
                        Response.Write("Error : " + exp.Message);
                    }
                    finally
                    {
                        // The stream is closed before the delete below, because an open handle
                        // would block removal of the decrypted copy.
                        if (iStream != null)
                        {
                            iStream.Close();
                            iStream = null;

                        }
                    }

                    // Only a copy produced by decryption is removed. An original plain file is
                    // kept.
                    if (tag) System.IO.File.Delete(fileName);
                }
            }
            catch (System.Exception exp)
            {
                // Any failure, including decryption, is shown through PopMsg.
                PublicFuction.PopMsg(exp.Message);
            }

        }

        /// <summary>
        /// Sends the stream in chunks of 10000 bytes with Content-Length set from its length. For
        /// 25000 bytes, the remaining count goes 25000 → 15000 → 5000 → 0.
        /// </summary>
        public void Read(Stream fs)
        {
            // Buffer to read 10K bytes in chunk:
            byte[] buffer = new Byte[10000];

            // Read the bytes.

            int length;
            long FileSize = fs.Length;
            Response.AddHeader("Content-Length", FileSize.ToString());
            while (FileSize > 0)
            {
                // Stops writing as soon as the client disconnects, so the rest of the file is not
                // read.
                if (Response.IsClientConnected)
                {
                    length = fs.Read(buffer, 0, 10000);
                    Response.OutputStream.Write(buffer, 0, length);
                    Response.Flush();
                    FileSize = FileSize - length;
                }
                else
                {
                    break;
                }

            }
            buffer = null;
        }

        public void GetHttpFile(string textname, string URL)
        {
            try
            {
                Response.AddHeader("Connection", "Keep-Alive");
                Response.ContentType = "application/octet-stream";
                // The download name is URL-encoded as UTF-8 for the header.
                Response.AddHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(textname, System.Text.Encoding.UTF8));
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(URL);
                if (myReq != null)
                {
                    int ichar;
                    byte[] szData = new byte[10000];
                    WebResponse myResponse = myReq.GetResponse();
                    Stream TempStream = myResponse.GetResponseStream();
                    if (myResponse.ContentType.ToLower().StartsWith("text/"))
                    {
                    }
                    else
                    {
                        Stream iStream = myResponse.GetResponseStream();
                        try
                        {
                            // Copies until a read returns 0 bytes, flushing each chunk to the
                            // client.
                            do
                            {
                                if (Response.IsClientConnected)
                                {
                                    ichar = iStream.Read(szData, 0, 10000);
                                    Response.OutputStream.Write(szData, 0, ichar);
                                    Response.Flush();
                                }
                                else
                                {
                                    break;
                                }
                            } while (ichar > 0);
                            szData = null;
                        }
                        catch (System.Exception exp)
                        {
                            Response.Write("Error : " + exp.Message);
                        }
                        finally
                        {
                            iStream.Close(); iStream = null;
                            // Close and End finish the request, so no page output follows the
                            // proxied bytes.
                            Response.Close();
                            Response.End();
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                // On failure, the buffer is cleared and an error.txt attachment header is set
                // before PopMsg shows the message.
                Response.Clear();
                Response.AddHeader("Connection", "Keep-Alive");
                Response.ContentType = "application/octet-stream";
                Response.AddHeader("Content-Disposition", "attachment;filename=error.txt");

                PublicFuction.PopMsg(exp.Message);
            }
        }

        /// <summary>
        /// 服务器下载远程Url文件
        /// </summary>
        /// <param name="textname">文件名</param>
        /// <param name="url">远程Url文件路径</param>
        public void GetWebServiceFile(string textname, string url, long FileSize)
        {

            Response.AddHeader("Connection", "Keep-Alive");
            Response.ContentType = "application/octet-stream";
            Response.AddHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(textname, System.Text.Encoding.UTF8));

            int c = 10000;
            int CurrLength;
            long StartIndex = 0;
            // Content-Length is fixed from the size passed in before any range is fetched.
            Response.AddHeader("Content-Length", FileSize.ToString());
            Stream sw = Response.OutputStream;
            try
            {
                // FileSize is refreshed by each FileDownload call, so the loop bound tracks the
                // latest reported size. For 25000, StartIndex goes 0 → 10000 → 20000 → 25000.
                while (StartIndex < FileSize)
                {
                    if (Response.IsClientConnected)
                    {
                        byte[] szData = new FileUoload().FileDownload(url, StartIndex, c, out FileSize);
                        CurrLength = szData.Length;
                        sw.Write(szData, 0, CurrLength);
                        szData = null;
                        Response.Flush();
                        // Advances by the bytes actually returned, not by the requested 10000.
                        StartIndex += CurrLength;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (System.Exception exp)
            {
                Response.Write("Error : " + exp.Message);
            }
            finally
            {
                // Runs on success, on a client disconnect and on an error, so the response always
                // ends here.
                sw.Close(); sw.Dispose(); sw = null;
                Response.Close();
                Response.End();
            }

        }

        private void goAction()
        {
            // The lowercased action picks one handler. An unknown or empty value does nothing.
            switch (((Request["Action"] != null) ? Request["Action"].ToString().ToLower() : string.Empty))
            {
                case "del":
                    Del();
                    break;
                case "setting":
                    Setting();
                    break;
                case "delfile":
                    DelFile();
                    break;
                case "delfilename":
                    DelFileName();
                    break;
                case "downloadwebservicesfile":
                    DownloadWebServicesFile();
                    break;
                case "getfileid":
                    GetFileInfo();
                    break;
                case "getmaxfileid":
                    GetMaxFileID();
                    break;
                case "getdowloadlist":
                    GetDowloadList();
                    break;
                case "geteditlist":
                    GetEditList();
                    break;
                case "setfileid":
                    SetFileID();
                    break;
            }
        }

        private void Setting()
        {
            Response.Clear();
            // Writes object-like text with an unquoted key into a cleared response.
            Response.Write("{MaxRequestLength:" + SystemFile.GetMaxRequestLength + "}");
            Response.End();
        }
        private void SetFileID()
        {
            // A missing FileID becomes 0 and is still passed on.
            long fileid = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();
            Response.Write(PublicFunction.Code2Json(new SystemFile().SetFileID(fileid)));
            Response.End();
        }
        private void GetMaxFileID()
        {
            Response.Clear();
            Response.Write(new SystemFile().getFileId());
            Response.End();
        }
        private void GetDowloadList()
        {
            long fileid = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();
            Response.Write(new SystemFile().GetDowloadList(fileid));
            Response.End();
        }

        private void GetEditList()
        {
            long fileid = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();
            Response.Write(new SystemFile().GetEditList(fileid));
            Response.End();
        }
        private void GetFileInfo()
        {
            // JScript unescape reverses the client's escape() encoding of the name.
            var filename = Request["FileName"] != null ? GlobalObject.unescape(Request["FileName"].ToString()) : string.Empty;
            if (!string.IsNullOrEmpty(filename))
            {
                long fileid = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : 0;
                // The lookup is limited to the current user's rows with the given FileID and a
                // name passed through CStrToSqlStr.
                DataTable dt = new SystemFile().Query(" And FileID=" + fileid + " And CreateUserID=" + COSystemLib.Ado.SystemUsers.UserID + " And FileName='" + PublicFuction.CStrToSqlStr(filename) + "' ");
                Response.Clear();
                Response.Write(PublicFunction.Data2Json(dt));
                Response.End();
            }
        }

        private void DownloadWebServicesFile()
        {
            string filename = Request.QueryString["FileName"] != null ? Request.QueryString["FileName"].ToString() : string.Empty;
            string userpath = Request.QueryString["UserPath"] != null ? Request.QueryString["UserPath"].ToString() : string.Empty;
            string isWuye = Request.QueryString["isWuye"] != null ? Request.QueryString["isWuye"].ToString() : string.Empty;
            bool cxl = false;
            // Only the exact lowercase "true" enables the flag and the .wav check. The message
            // does not stop the method.
            if (!string.IsNullOrEmpty(isWuye) && "true".Equals(isWuye))
            {
                cxl = true;
                if (string.IsNullOrEmpty(filename) || (!filename.EndsWith(".wav")))
                {
                    Response.Write("抱歉,录音文件不存在!文件名:" + HttpUtility.HtmlEncode(filename));
                }
            }
            if (!string.IsNullOrEmpty(filename))
            {
                if (filename.ToUpper().StartsWith("HTTP://"))
                {
                    Uri target;
                    // The redirect happens only to an absolute URL whose host equals the current
                    // request host. Any other name is written back HTML-encoded.
                    if (Uri.TryCreate(filename, UriKind.Absolute, out target) && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))//只转到本站的地址
                        Response.Redirect(filename);
                    else
                        Response.Write("抱歉,录音文件不存在!文件名:" + HttpUtility.HtmlEncode(filename));
                }
                else
                {
                    BPMUpDownFile.DownloadFile(filename, userpath, cxl);
                }
            }
            else
            {
                Response.Write("抱歉,录音文件不存在!文件名:" + filename);    //如果无文件名
            }
        }

        private void DelFile()
        {
            string FileID = Request["FileID"] != null ? Request["FileID"] : string.Empty;
            if (string.IsNullOrEmpty(FileID)) return;
            // An IsConvert value above zero calls Del. Otherwise DelAll is called for the same ID.
            if (Request["IsConvert"] != null && PublicFuction.CNullToInt(Request["IsConvert"]) > 0)
            {
                new SystemFile().Del(PublicFuction.CNullToInt64(FileID));
            }
            else
            {
                new SystemFile().DelAll(PublicFuction.CNullToInt64(FileID));
            }
        }

        private void DelFileName()
        {
            // Deletes by the unescaped name within the FileID, and does nothing when the name is
            // empty.
            var filename = Request["FileName"] != null ? GlobalObject.unescape(Request["FileName"].ToString()) : string.Empty;
            if (!string.IsNullOrEmpty(filename))
            {
                long FileID = Request["FileID"] != null ? PublicFuction.CNullToInt64(Request["FileID"]) : 0;
                new SystemFile().Del(filename, FileID);
            }
        }

        private void Del()
        {
            long ID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            string UserID = Request["UserID"] != null ? PublicFuction.CNullToStr(Request["UserID"]) : "";
            string ContractID = Request["ContractID"] != null ? PublicFuction.CNullToStr(Request["ContractID"]) : "";
            if (ID > 0)
            {
                DataTable dt = new SystemFile().getFile(ID);
                if (dt.Rows.Count > 0)
                {
                    // DelIndex must run before del, because it reads the System_File row to find
                    // the file path.
                    DelIndex(ID.ToString());
                    // The group FileID is read before the row is removed, because SetFileNum and
                    // the list refresh need it.
                    long FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                    new SystemFile().del(ID);
                    // A log entry is written only when both UserID and ContractID are given.
                    if (!string.IsNullOrEmpty(UserID) && !string.IsNullOrEmpty(ContractID))
                    {
                        string log = "删除合同附件：" + dt.Rows[0]["FileName"] + ",合同ID：" + ContractID;
                        new SystemOperationLog().add(log, "1040051050", "UserID", PublicFuction.CNullToInt64(UserID));
                    }
                    new Document().SetFileNum(FileID);
                    string iHTML = string.Empty;
                    if (FileID > 0)
                    {
                        // Quotes are backslash-escaped so the list fits inside the JavaScript
                        // string built below.
                        iHTML = new SystemFile().GetEditList(FileID).Replace("\"", "\\\"");
                    }
                    else if (HttpContext.Current.Session["UploadFileID"] != null && !HttpContext.Current.Session["UploadFileID"].ToString().Equals(string.Empty))
                    {
                        // Without a group, the list is rebuilt from the comma-separated IDs stored
                        // in the UploadFileID session value.
                        string Cond = string.Format(" And ID IN({0})", HttpContext.Current.Session["UploadFileID"].ToString());
                        iHTML = new SystemFile().GetUploadList(Cond).Replace("\"", "\\\"");
                    }
                    // The list is escape()d into iHTML. The parent's _File object reloads it if
                    // present; otherwise an alert is shown.
                    Js = "<script  type=\"text/javascript\">\n" +
                        "var iHTML=\"" + GlobalObject.escape(iHTML) + "\";\n" +
                        "if(typeof(parent._File)==\"object\")parent._File.Reload(iHTML);else alert(\"删除成功\");\n" +
                        "</script>";
                }
            }
        }
        /// <summary>
        /// Stays empty unless Del finds the row and builds the script.
        /// </summary>
        public string Js = string.Empty;

        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit raises the Init event.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
        private bool DelIndex(string ID)
        {
            // The index folders are resolved three levels above this page's virtual directory.
            String _IndexPath = Server.MapPath("../../../index") + "\\";
            String _IndexPath2 = Server.MapPath("../../../index2") + "\\";
            LuceneDotNet ld = new LuceneDotNet(_IndexPath, _IndexPath2);
            string m_Sql1 = "";
            DataTable m_Dt1 = new DataTable();
            bool m_Svae = true;
            // ID is the string form of a long passed in by Del.
            m_Sql1 = " select * from System_File where ID =" + ID;
            m_Dt1.Clear();
            DataSource.Query(m_Sql1, null, m_Dt1);
            string[] s = new string[m_Dt1.Rows.Count];
            for (int j = 0; j < m_Dt1.Rows.Count; j++)
            {
                string uRL;
                string fullPath;
                uRL = m_Dt1.Rows[j]["URL"].ToString();
                fullPath = m_Dt1.Rows[j]["SavePath"].ToString();
                if (string.IsNullOrEmpty(fullPath) && uRL.ToLower().IndexOf("http".ToLower()) <= 1)
                {
                    s[j] = null;
                }
                else
                {
                    // The path is built as in Page_Load, but without adding a trailing '/' to the
                    // save directory.
                    s[j] = (!uRL.Equals(string.Empty)) ? ((!fullPath.Equals(string.Empty)) ? fullPath + uRL : Server.MapPath("~\\" + uRL)) : "";
                }
            }
            bool[] tag = new bool[s.Length];
            for (int j = 0; j < s.Length; j++)
            {
                tag[j] = false;
                if (!string.IsNullOrEmpty(s[j]))
                {
                    try
                    {
                        bool r = false;
                        if (System.IO.File.Exists(s[j])) r = true;
                        // Decrypts an .enf/.key pair to the plain path so the index removal has a
                        // file to work from. tag marks the copy for deletion.
                        if (!r && System.IO.File.Exists(s[j] + ".enf") && System.IO.File.Exists(s[j] + ".key"))
                        {
                            new FileUoload().DecryptFile(s[j] + ".enf", s[j] + ".key", s[j]);
                            r = true; tag[j] = true;
                        }
                        // An exception for one file is swallowed, so the other files are still
                        // processed.
                        ld.DelIndexFile(new System.IO.FileInfo(s[j]), "ID");
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            // Decrypted copies are deleted only after every index removal has run.
            for (int j = 0; j < s.Length; j++)
            {
                if (tag[j])
                {
                    System.IO.File.Delete(s[j]);
                }
            }
            // m_Svae never changes, so this method always returns true.
            return m_Svae;
        }
    }
}
