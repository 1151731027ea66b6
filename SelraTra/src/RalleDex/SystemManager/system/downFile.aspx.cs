/*
 * Serves stored attachments as HTTP downloads and handles a set of small action requests on file
 * records. Page_Load sends any request that carries Action to goAction, which picks a handler by
 * its lowercased name; most handlers clear the response, write one result and end it. A request
 * with neither Action nor FileID gets its physical path either from FileName plus textname or from
 * an encrypted record ID in the first query pair. The file is then sent one of four ways: from
 * OSS, from a local file (first decrypting an .enf/.key pair into a temporary plain copy), by
 * proxying an http URL, or by chunked remote fetches through FileUoload. The FileInfo field
 * carries the database row from Page_Load to the OSS decision, and Js holds the script string that
 * Del builds.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using COSystemLib.Ado;
using COSystemLib.Base;
using NewSeeBPM;
namespace RalleDex.SystemManager.system
{
    public partial class downFile : System.Web.UI.Page
    {
        /// <summary>
        /// Set only when the encrypted ID matches a row. When it stays null, Page_Load falls
        /// through to the local-path branch or to the not-found message.
        /// </summary>
        public COSystemLib.Ado.SystemFile.FileInfo FileInfo;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Action takes precedence over every download parameter. When it is present, no file
            // is streamed by this branch.
            if (Request.QueryString["Action"] != null)
            {
                goAction();
            }
            else if (Request.QueryString["FileID"] == null) //?FileID= 打开的是文件组页，由页面按组取下载、编辑列表
            {
                string fileName = Request.QueryString["FileName"];
                string editpath = string.Empty;
                string textname = Request.QueryString["textname"];
                long filesize = 0;
                // A FileName that contains ':' or '..', or that comes without a textname, is
                // cleared so it never reaches MapPath. The ID lookup below can still supply a path
                // afterwards.
                if (!string.IsNullOrEmpty(fileName) && (fileName.IndexOf(":") >= 0 || fileName.IndexOf("..") >= 0 || string.IsNullOrEmpty(textname)))
                {
                    fileName = string.Empty;
                }
                else if (!string.IsNullOrEmpty(fileName) && fileName.IndexOf(":") < 0 && !string.IsNullOrEmpty(textname))
                {
                    // Given the first test, this branch is reached only for a non-empty name with
                    // no ':' and no '..' and with a textname. It turns the virtual path into a
                    // physical one.
                    fileName = Server.MapPath(fileName);
                }

                if (Request.QueryString["ID"] != null)
                {
                    // Url.Query includes the leading '?', so a length above 4 means something
                    // follows "?ID=".
                    if (Request.Url.Query.Length > 4)
                    {
                        // Only the first '&'-separated pair is used, and Remove(0, 4) strips
                        // "?ID=", so ID must be the first parameter. For example, "?ID=abc&x=1"
                        // passes "abc" to Decrypt.
                        string tmpStr = Request.Url.Query.Split(new char[] { '&' })[0];
                        // The decrypted text is converted to a long. A zero or negative result
                        // skips the database lookup, and the earlier FileName path, if any, is
                        // kept.
                        long FileID = COSystemLib.Base.PublicFuction.CNullToInt64(COSystemLib.Base.PublicFuction.Decrypt(tmpStr.Remove(0, 4)));
                        if (FileID > 0)
                        {
                            DataTable dt = new SystemFile().getFile(FileID);
                            if (dt.Rows.Count > 0)
                            {
                                // The stored file name replaces any textname from the query string
                                // and is used later as the download name.
                                FileInfo = SystemFile.GetFileInfo(dt.Rows[0]);
                                textname = dt.Rows[0]["FileName"].ToString();
                                editpath = dt.Rows[0]["URL"].ToString();
                                // A URL that starts with "http" (in any case) is treated as
                                // remote. It is proxied by GetHttpFile, and Page_Load returns
                                // before any local path is built.
                                if (editpath.ToLower().IndexOf("http".ToLower()) == 0)
                                {
                                    GetHttpFile(textname, editpath);
                                    return;
                                }
                                string savepath = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["SavePath"]);
                                if (!savepath.Equals(string.Empty))
                                {
                                    // Adds a trailing '/' so that, for example, "D:/files" +
                                    // "a.doc" becomes "D:/files/a.doc". The Substring is only
                                    // reached when savepath is non-empty.
                                    if (savepath.Substring(savepath.Length - 1, 1) != "/")
                                    {
                                        savepath += "/";
                                    }
                                }
                                fileName = !editpath.Equals(string.Empty) ? (!savepath.Equals(string.Empty) ? savepath + editpath : Server.MapPath("~\\" + editpath)) : "";


                                // Passed on to LoadFile as the database size. LoadFile replaces it
                                // when it falls back to the remote existence check.
                                filesize = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["FileSize"]);
                            }

                        }
                    }
                }
                //如果是OSS文件
                if (FileInfo != null && FileInfo.OSS)
                {
                    //如果是安卓端访问
                    bool isAndroid = HttpContext.Current.Request.UserAgent.IndexOf("Android") > -1;
                    // An OSS record is handed to OssHelper whether or not a local path was also
                    // built. The Android flag from the user agent is passed through as the last
                    // argument.
                    COSystemLib.Tools.OSS.OssHelper.Download(FileInfo.BucketName, FileInfo.FileSize, FileInfo.URL, FileInfo.FileName, HttpContext.Current.Response, true,isAndroid);
                }
                else if(fileName != null && fileName != "")
                {
                        // Reached with either a mapped query-string path or a path built from the
                        // record. URL is empty in the first case.
                        LoadFile(fileName, textname, editpath, filesize);
                }
                else
                {
                    COSystemLib.Base.PublicFuction.PopMsg("找不到您要下载的文件！");
                }
            }
        }
       
       

        /// <summary>
        /// Streams a physical file as an attachment. It tries the plain file first, then an
        /// encrypted .enf file with its .key, then the remote existence check on URL. A decrypted
        /// copy is deleted once it has been sent.
        /// </summary>
        public void LoadFile(string fileName, string textname, string URL, long FileSize)
        {
            try
            {
                bool isExists = false;
                //3DES加密
                bool isFileDetele = false;
                if (System.IO.File.Exists(fileName)) isExists = true;
                // Runs only when the plain file is missing and both the .enf and .key files exist.
                // Decryption writes to fileName itself, so the code below streams it like any
                // plain file.
                if (!isExists && System.IO.File.Exists(fileName + ".enf") && System.IO.File.Exists(fileName + ".key"))
                {
                    COSystemLib.Tools.FileUoload fileUpload = new COSystemLib.Tools.FileUoload();
                    //解密文件
                    fileUpload.DecryptFile(fileName + ".enf", fileName + ".key", fileName);
                    isExists = true;
                    // Marks the plain copy as temporary. A plain file that already existed is
                    // never flagged, so it is never deleted here.
                    isFileDetele = true;
                }

                if (!isExists)
                {
                    // IsExists writes FileSize through its out parameter. That value replaces the
                    // database size and becomes the Content-Length in GetWebServiceFile.
                    if (new COSystemLib.Tools.FileUoload().IsExists(URL, out FileSize))
                    {
                        GetWebServiceFile(textname, URL, FileSize);
                        return;
                    }
                    COSystemLib.Base.PublicFuction.PopMsg("您要打开的文件遭破坏或不存在！");
                    return;
                }

                System.Web.HttpContext.Current.Response.AddHeader("Connection", "Keep-Alive");
                //把向客户端输出二进制流时的 ContentType HTTP 头 值设置为“application / octet-steam” 
                //表示响应的是二进制的流，此头是必须要的
                string downloadfilename = SystemFile.GetDownloadFileName(textname);
                string ContentType = "application/octet-stream";
                // Android clients get a content type derived from the file name instead of the
                // generic octet-stream.
                if (System.Web.HttpContext.Current.Request.UserAgent.IndexOf("Android") > -1)
                {
                    ContentType = SystemFile.GetResponseContentType(textname);
                }

                System.Web.HttpContext.Current.Response.ContentType = ContentType;
                // All headers are added before Read writes the first byte of the body.
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + downloadfilename);
                FileStream fs = null;
                string filePath = fileName;  //保存路径文件完整名
                string fileName1 = Path.GetFileName(filePath);  //提取文件名
                try
                {
                    // Open the file
                    fs = File.OpenRead(filePath);
                    // Read adds Content-Length from the stream length and writes the body in
                    // chunks.
                    Read(fs);
                }
                catch (Exception ex)
                {
                    //通过Write(输出)字符串的方式输出显示错误信息
                    System.Web.HttpContext.Current.Response.Write("Error : " + ex.Message);
                }
                finally
                {
                    // The stream is closed in the finally block before the delete below, because
                    // an open handle would stop File.Delete from removing the decrypted copy.
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
                //判断
                if (isFileDetele)
                    System.IO.File.Delete(fileName);
            }
            catch (Exception ex)
            {
                // Any failure in the whole method, including decryption, is reported through
                // PopMsg.
                COSystemLib.Base.PublicFuction.PopMsg(ex.Message);
            }

        }



        /// <summary>
        /// Copies the stream to the response in chunks of 10000 bytes, flushing after each one, and
        /// stops early if the client disconnects. For a 25000-byte stream, p goes 25000 → 15000 →
        /// 5000 → 0 over three reads.
        /// </summary>
        public void Read(Stream fs)
        {           //创建缓冲区
            Byte[] bytBuffer = new Byte[10000];
            int length;

            //每次从数据流中读取10&nbsp;000&nbsp;bytes到bytBuffer
            long p = fs.Length;

            // Content-Length comes from the stream length, so the header matches the size on disk
            // rather than the database FileSize.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Length", p.ToString());
            while (p > 0)
            {
                //判断客户端是否仍然连接
                if (System.Web.HttpContext.Current.Response.IsClientConnected)
                {
                    length = fs.Read(bytBuffer, 0, 10000);
                    //把文件内容写入response流中
                    System.Web.HttpContext.Current.Response.OutputStream.Write(bytBuffer, 0, length);
                    System.Web.HttpContext.Current.Response.Flush();
                    // p counts the bytes still to send. The loop ends when it reaches zero.
                    p = p - length;
                }
                else
                {
                    //否则退出循环
                    break;
                }

            }
            bytBuffer = null;

        }
        /// <summary>
        /// 获取HTTP文件
        /// </summary>
        /// <param name="textname"></param>
        /// <param name="URL"></param>
        public void GetHttpFile(string textname, string URL)
        {
            //定义一个http对象
            System.Net.HttpWebRequest request;
            // Headers are added before the remote request is made, so the download name is set
            // even if the fetch fails.
            try
            {
                System.Web.HttpContext.Current.Response.AddHeader("Connection", "Keep-Alive");
                System.Web.HttpContext.Current.Response.ContentType = "application/octet-stream";
                // The name is URL-encoded as UTF-8 so that non-ASCII names survive in the header.
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(textname, System.Text.Encoding.UTF8));

                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
                //不成功返回null
                if (request == null) return;
                //定义缓存
                Byte[] bytBuffer = new Byte[10000];
                int length;

                System.Net.WebResponse wr = request.GetResponse();
                Stream Reader = wr.GetResponseStream();
                if (wr.ContentType.ToLower().StartsWith("text/") == false)
                {
                    Stream stream = wr.GetResponseStream();
                    try
                    {
                        // The do-while loop writes until a read returns 0 bytes. The last pass
                        // writes a zero-length chunk.
                        do
                        {
                            if (System.Web.HttpContext.Current.Response.IsClientConnected)
                            {
                                length = stream.Read(bytBuffer, 0, 10000);
                                //把文件内容写入response流中
                                System.Web.HttpContext.Current.Response.OutputStream.Write(bytBuffer, 0, length);
                                System.Web.HttpContext.Current.Response.Flush();
                            }
                            else
                            {
                                //否则退出循环
                                break;
                            }
                        } while (length > 0);
                        bytBuffer = null;
                    }
                    catch (Exception ex)
                    {
                        //通过Write(输出)字符串的方式输出显示错误信息
                        System.Web.HttpContext.Current.Response.Write("Error : " + ex.Message);
                    }
                    finally
                    {
                        // 关闭流 
                        stream.Close();
                        stream = null;
                        // Close and End finish the request, so nothing else is rendered after the
                        // proxied bytes.
                        System.Web.HttpContext.Current.Response.Close();
                        System.Web.HttpContext.Current.Response.End();
                    }
                }
            }
            catch (Exception Err)
            {
                // On failure, the buffered output is cleared and the headers are reset to an
                // error.txt attachment before PopMsg reports the message.
                System.Web.HttpContext.Current.Response.Clear();
                System.Web.HttpContext.Current.Response.AddHeader("Connection", "Keep-Alive");
                System.Web.HttpContext.Current.Response.ContentType = "application/octet-stream";
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=error.txt");
                COSystemLib.Base.PublicFuction.PopMsg(Err.Message);
            }
        }
        /// <summary>
        ///获取WebServices文件
        /// </summary>
        /// <param name="textname"></param>
        /// <param name="url"></param>
        /// <param name="FileSize"></param>
        public void GetWebServiceFile(string textname, string url, long FileSize)
        {
            // Fetches a remote file in ranges of 10000 bytes through FileUoload.FileDownload and
            // writes each range straight to the output.
            System.Web.HttpContext.Current.Response.AddHeader("Connection", "Keep-Alive");
            System.Web.HttpContext.Current.Response.ContentType = "application/octet-stream";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(textname, System.Text.Encoding.UTF8));
            int length = 10000;
            int readLength;
            long start = 0;
            // Content-Length is fixed from the size passed in, even though the loop bound can
            // change later.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Length", FileSize.ToString());
            Stream outStream = System.Web.HttpContext.Current.Response.OutputStream;
            try
            {

                // Each call refreshes FileSize through its out parameter, so the loop bound
                // follows the latest size the remote side reports. For a size of 25000, start goes
                // 0 → 10000 → 20000 → 25000.
                while (start < FileSize)
                {
                    //判断客户端是否仍然连接
                    if (System.Web.HttpContext.Current.Response.IsClientConnected)
                    {

                        Byte[] tmpByte = new COSystemLib.Tools.FileUoload().FileDownload(url, start, length, out FileSize);
                        readLength = tmpByte.Length;
                        outStream.Write(tmpByte, 0, readLength);
                        //释放资源
                        tmpByte = null;
                        System.Web.HttpContext.Current.Response.Flush();
                        // start advances by the bytes actually returned, which is not necessarily
                        // 10000.
                        start = start + readLength;
                    }
                    else
                    {
                        break;
                    }


                }

            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Response.Write("Error : " + ex.Message);
            }
            finally
            {
                // The output is closed and the response ended in every case, including a client
                // disconnect or an exception.
                outStream.Close();
                outStream.Dispose();
                outStream = null;
                System.Web.HttpContext.Current.Response.Close();
                System.Web.HttpContext.Current.Response.End();
            }


        }
        /// <summary>
        /// An empty or unknown action matches no case, so nothing is written and Page_Load does no
        /// further work.
        /// </summary>
        private void goAction()
        {
            // The action name is lowercased, so "GetFileID" and "getfileid" reach the same
            // handler.
            string action = Request["Action"] != null ? Request["Action"].ToString().ToLower() : string.Empty;
            switch (action)
            {
                case "del": Del(); break;
                case "setting": Setting(); break;
                case "delfile": DelFile(); break;
                case "delfilename": DelFileName(); break;
                case "downloadwebservicesfile": DownloadWebServicesFile(); break;
                //获取文件ID
                case "getfileid": GetFileInfo(); break;
                //获取最大文件ID
                case "getmaxfileid": GetMaxFileID(); break;
                //获取下载列表
                case "getdowloadlist": GetDowloadList(); break;
                //获取编辑列表
                case "geteditlist": GetEditList(); break;
                //设置文件ID
                case "setfileid": SetFileID(); break;
            }
        }
        //服务器设置
        private void Setting()
        {
            Response.Clear();
            // Writes the value as object-like text with an unquoted key. The response is cleared
            // first, so only this text is sent.
            Response.Write("{MaxRequestLength:" + COSystemLib.Ado.SystemFile.GetMaxRequestLength + "}");
            Response.End();
        }
        /// <summary>
        /// 设置ID
        /// </summary>
        private void SetFileID()
        {
            // A missing FileID becomes 0 and is still passed to SetFileID.
            long FileID = Request["FileID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();

            Response.Write(COSystemLib.Base.PublicFunction.Code2Json(new COSystemLib.Ado.SystemFile().SetFileID(FileID)));
            Response.End();

        }
        private void GetMaxFileID()
        {
            Response.Clear();
            // The result is written as is, after clearing anything already buffered.
            Response.Write(new COSystemLib.Ado.SystemFile().getFileId());
            Response.End();
        }
        private void GetDowloadList()
        {
            // A missing FileID becomes 0. The list text from SystemFile is written without any
            // change.
            long FileID = Request["FileID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();
            Response.Write(new COSystemLib.Ado.SystemFile().GetDowloadList(FileID));
            Response.End();
        }
        private void GetEditList()
        {
            long FileID = Request["FileID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]) : 0;
            Response.Clear();
            Response.Write(new COSystemLib.Ado.SystemFile().GetEditList(FileID));
            Response.End();
        }
        private void GetFileInfo()
        {
            // The name is reversed with JScript unescape, to match a value the client sent through
            // escape(). Nothing is written when the name is empty.
            string FileName = Request["FileName"] != null ? Microsoft.JScript.GlobalObject.unescape(Request["FileName"].ToString()) : string.Empty;
            if (!string.IsNullOrEmpty(FileName))
            {
                long FileID = Request["FileID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]) : 0;
                // The lookup is limited to rows created by the current user with the given FileID
                // and name. The name goes through CStrToSqlStr before it is put inside quotes.
                DataTable dt = new COSystemLib.Ado.SystemFile().Query(" And FileID=" + FileID + " And CreateUserID=" + COSystemLib.Ado.SystemUsers.UserID + " And FileName='" + COSystemLib.Base.PublicFuction.CStrToSqlStr(FileName) + "' ");
                Response.Clear();
                // The matching rows are returned as JSON, and the response ends here.
                Response.Write(COSystemLib.Base.PublicFunction.Data2Json(dt));
                Response.End();
            }
        }
        private void DownloadWebServicesFile()
        {
            string FileName = Request.QueryString["FileName"] != null ? Request.QueryString["FileName"].ToString() : string.Empty;
            string UserPath = Request.QueryString["UserPath"] != null ? Request.QueryString["UserPath"].ToString() : string.Empty;
            string isWuye = Request.QueryString["isWuye"] != null ? Request.QueryString["isWuye"].ToString() : string.Empty;
            bool isWY=false;
            // Only the exact lowercase string "true" turns on the flag passed to BPMUpDownFile and
            // the .wav name check.
            if (!string.IsNullOrEmpty(isWuye) && "true".Equals(isWuye)) {
                isWY = true;
                if (string.IsNullOrEmpty(FileName)||!FileName.EndsWith(".wav")) {
                    // Writing this message does not stop the method, so a non-.wav name still goes
                    // on to the redirect or download step below.
                    Response.Write("抱歉,录音文件不存在!文件名:" + FileName);
                }
                
            }
            if (!string.IsNullOrEmpty(FileName))
            {

                if (FileName.ToUpper().StartsWith("HTTP://"))
                {
                    Uri target;
                    // The redirect happens only when the URL parses as absolute and its host
                    // equals the host of the current request. Otherwise the message is written
                    // with the name HTML-encoded.
                    if (Uri.TryCreate(FileName, UriKind.Absolute, out target) && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))//只转到本站的地址
                        Response.Redirect(FileName);
                    else
                        Response.Write("抱歉,录音文件不存在!文件名:" + HttpUtility.HtmlEncode(FileName));
                }
                else
                {
                    BPMUpDownFile.DownloadFile(FileName, UserPath,isWY);
                }

            }
            else
            {
                Response.Write("抱歉,录音文件不存在!文件名:"+FileName);
            }

        }

        private void DelFile()
        {
            string FileID = Request["FileID"] != null ? Request["FileID"] : string.Empty;
            if (string.IsNullOrEmpty(FileID)) return;
            // An IsConvert value above zero calls Del. Any other value, or a missing one, calls
            // DelAll.
            if (Request["IsConvert"] != null && COSystemLib.Base.PublicFuction.CNullToInt(Request["IsConvert"]) > 0)
            {
                //挪到回收站
                new COSystemLib.Ado.SystemFile().Del(COSystemLib.Base.PublicFuction.CNullToInt64(FileID));
            }
            else
            {
                new COSystemLib.Ado.SystemFile().DelAll(COSystemLib.Base.PublicFuction.CNullToInt64(FileID));
            }
        }
        private void DelFileName()
        {
            // Deletes by the unescaped file name within the given FileID, and does nothing when no
            // name is given.
            string FileName = Request["FileName"] != null ? Microsoft.JScript.GlobalObject.unescape(Request["FileName"].ToString()) : string.Empty;
            if (!string.IsNullOrEmpty(FileName))
            {
                long FileID = Request["FileID"] != null ? COSystemLib.Base.PublicFuction.CNullToInt64(Request["FileID"]) : 0;
                new SystemFile().Del(FileName, FileID);
            }
        }
        /// <summary>
        /// Deletes one attachment row and rebuilds the client list. The index entry is removed
        /// first, because DelIndex reads the same System_File row to find the file path, and that
        /// row is gone after del.
        /// </summary>
        private void Del()
        {
            long ID = COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            string userid = Request["UserID"] != null ? PublicFuction.CNullToStr(Request["UserID"]) : "";
            string contractid = Request["ContractID"] != null ? PublicFuction.CNullToStr(Request["ContractID"]) : "";
            DataTable DT;
            string str;
            long FileID;
            string editList;

            if (ID > 0)
            {
                DT = new COSystemLib.Ado.SystemFile().getFile(ID);
                if (DT.Rows.Count > 0)
                {
                    DelIndex(ID.ToString());
                    // The group FileID is read from the row before the row is deleted, because it
                    // is needed afterwards for SetFileNum and the list refresh.
                    FileID = COSystemLib.Base.PublicFuction.CNullToInt64(DT.Rows[0]["FileID"]);
                    new COSystemLib.Ado.SystemFile().del(ID);
                    // A log entry is written only when both UserID and ContractID are supplied.
                    if (!string.IsNullOrEmpty(userid) && !string.IsNullOrEmpty(contractid))
                    {
                        str = "删除合同附件：" + DT.Rows[0]["FileName"] + ",合同ID：" + contractid;
                        new COSystemLib.Ado.SystemOperationLog().add(str, "1040051050", "UserID", COSystemLib.Base.PublicFuction.CNullToInt64(userid));
                    }
                    // SetFileNum is called after the deletion, so it works on the group without
                    // this row.
                    new AdministrationLib.Document.Document().SetFileNum(FileID);
                    editList = string.Empty;
                    if (FileID > 0)
                    {
                        // Double quotes are backslash-escaped so the list can sit inside the
                        // JavaScript string literal built below.
                        editList = new COSystemLib.Ado.SystemFile().GetEditList(FileID).Replace("\"", "\\\"");
                    }
                    else if (System.Web.HttpContext.Current.Session["UploadFileID"] != null && !System.Web.HttpContext.Current.Session["UploadFileID"].ToString().Equals(string.Empty))
                    {
                        // Without a group FileID, the list is rebuilt from the comma-separated IDs
                        // kept in the UploadFileID session value.
                        string s = " And ID IN(" + System.Web.HttpContext.Current.Session["UploadFileID"].ToString() + ")";
                        editList = new COSystemLib.Ado.SystemFile().GetUploadList(s).Replace("\"", "\\\"");
                    }
                    // The list is escape()d into iHTML. The parent window's _File object reloads
                    // it if present; otherwise an alert is shown. If the ID was not found, Js
                    // stays empty.
                    Js =
@"<script  type=""text/javascript"">
var iHTML=""" + Microsoft.JScript.GlobalObject.escape(editList) + @""";
if(typeof(parent._File)==""object"")parent._File.Reload(iHTML);else alert(""删除成功"");
</script>";
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so its wiring exists before the Init
            // event is raised.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }
        /// <summary>
        /// Empty unless Del has built a refresh script.
        /// </summary>
        public string Js = string.Empty;
        #region 删除索引文件================= 
        /// <summary>
        /// 删除索引文件
        /// </summary>
        /// <param name="ID">附件ID</param>
        /// <returns></returns>
        private bool DelIndex(string ID)
        {
            // The index folders are resolved two levels above this page's virtual directory.
            string str_IndexFileDir = this.Server.MapPath("../../index") + "\\";//索引文件物理路径
            string str_NewIndexFileDir = this.Server.MapPath("../../index2") + "\\";//索引文件物理路径
            NWLucene.LuceneDotNet obj_Lucene = new NWLucene.LuceneDotNet(str_IndexFileDir, str_NewIndexFileDir);
            //选择语句，按字段索引顺序排列
            String sql = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            Boolean iDel = true;
            //索引文件
            sql = " select * from System_File where ID =" + ID;
            dt.Clear();
            COSystemLib.DataSource.Query(sql, null, dt);

            string[] dirfoldername = new String[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string URL = dt.Rows[i]["URL"].ToString();
                string SavePath = dt.Rows[i]["SavePath"].ToString();
                if (string.IsNullOrEmpty(SavePath) && URL.ToLower().IndexOf("http".ToLower()) == 0)
                { dirfoldername[i] = null; continue; }
                // The path is built the same way as in Page_Load, except that no trailing '/' is
                // added to SavePath.
                dirfoldername[i] = !URL.Equals(string.Empty) ? (!SavePath.Equals(string.Empty) ? SavePath + URL : Server.MapPath("~\\" + URL)) : "";
            }
            //判断是否存在
            bool[] isExistsArr = new bool[dirfoldername.Length];
            for (int i = 0; i < dirfoldername.Length; i++)
            {
                isExistsArr[i] = false;
                if (!string.IsNullOrEmpty(dirfoldername[i]))
                {

                    try
                    {
                        //3DES加密
                        bool isExists = false;
                        if (System.IO.File.Exists(dirfoldername[i])) isExists = true;
                        if (!isExists && System.IO.File.Exists(dirfoldername[i] + ".enf") && System.IO.File.Exists(dirfoldername[i] + ".key"))
                        {
                            COSystemLib.Tools.FileUoload fileUpload = new COSystemLib.Tools.FileUoload();
                            //解密文件
                            fileUpload.DecryptFile(dirfoldername[i] + ".enf", dirfoldername[i] + ".key", dirfoldername[i]);
                            isExists = true;
                            // Only decrypted copies are flagged. Original plain files are left in
                            // place.
                            isExistsArr[i] = true;
                        }
                        // The index entry is removed per file. Any exception for one file is
                        // swallowed, so the remaining files are still processed.
                        obj_Lucene.DelIndexFile(new System.IO.FileInfo(dirfoldername[i]), "ID");
                    }
                    catch (Exception) { }
                }
            }
            // Temporary decrypted copies are deleted in a separate pass after every index removal
            // has run.
            for (int i = 0; i < dirfoldername.Length; i++)
            {
                if (isExistsArr[i])
                {
                    System.IO.File.Delete(dirfoldername[i]);
                }
            }
            // iDel is never changed, so this method always returns true.
            return iDel;
        }

        #endregion
    }
}
