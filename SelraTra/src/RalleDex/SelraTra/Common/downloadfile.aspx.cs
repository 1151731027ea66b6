/*
 * Serves downloads, choosing by the "type" parameter among one member QR image (2), a zip of every
 * class QR image for a resource (3), one class QR image (4) or a stored upload (any other value).
 * Page_Load first requires a web session user or an Authorization header, and a header is checked
 * against a remote verifyToken service before anything is sent. The QR branches create a missing
 * image on disk, store any newly generated file name in the database, then stream the file. The
 * upload branch finds the file either by a numeric record ID or by a name under the WebUpload
 * folder, and GetMimeType picks the content type for inline replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.IO;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Tools;
using System.Net;
using RegisterManagerLib;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RalleDex.SelraTra.Common
{
    public partial class DownloadFile : Page
    {
        /// <summary>
        /// Supplies the storage root (first cell of SelectFilePath(2010)), to which every branch
        /// appends QCodeImg, WebUpload or a stored URL.
        /// </summary>
        public COSystemLib.Ado.SystemParamValue sparm = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// Looks up stored file records by numeric ID for download names that contain no dot.
        /// </summary>
        public COSystemLib.Ado.SystemFile sfile = new COSystemLib.Ado.SystemFile();
        protected void Page_Load(object sender, EventArgs e)
        {
            // The request passes with either a non-empty WEBUserID in session or any Authorization
            // header; with neither, the message is written and Response.End stops the request.
            if (PublicFuction.CNullToStr(Session["WEBUserID"]).Equals("") && PublicFuction.CNullToStr(HttpContext.Current.Request.Headers["Authorization"]) == "")
            {
                Response.Write("您没有权限下载附件！.");
                Response.End();
            }
            //网厅
            if (PublicFuction.CNullToStr(HttpContext.Current.Request.Headers["Authorization"]) != "")
            {
                SystemParamValue sp = new SystemParamValue();
                // The verification base URL comes from system parameter 90100516, value 8; the
                // header value is appended to it as the authorization query argument.
                string Token_URL = sp.getParamValue("90100516", "8");
                bool tokenOk = false;
                try
                {
                    string str = HttpHelper.PostHeader(Token_URL + "/union/base/verifyToken?authorization=" + PublicFuction.CNullToStr(HttpContext.Current.Request.Headers["Authorization"]), "", null);

                    // A reply that is not JSON, or that has no resultCode (SelectToken returns
                    // null, so ToString throws), lands in the catch and is refused.
                    JObject o = JObject.Parse(str);
                    JToken aa = o.SelectToken("resultCode");
                    // Only the exact string "200" accepts the token; for example, resultCode 401
                    // writes the JSON refusal.
                    if (aa.ToString() != "200")
                    {
                        Response.Write("{\"resultCode\":-1,\"resultMsg\":\"您没有权限下载附件！\"}");
                        return;
                    }
                    // Set only after acceptance, so the finally block can tell success apart from
                    // the two return paths.
                    tokenOk = true;
                }
                catch (Exception)
                {
                    Response.Write("{\"resultCode\":-1,\"resultMsg\":\"您没有权限下载附件！！\"}");
                    return;
                }
                finally
                {
                    // Both refusal paths return through here, and Response.End makes the JSON
                    // message the whole reply; on success, execution continues into the type
                    // branches.
                    if (!tokenOk)
                    {
                        Response.End();
                    }
                }
            }

            if (Request["type"] != null && PublicFuction.CNullToStr(Request["type"]) == "2")//下载二维码
            {
                // QR images live in the QCodeImg subfolder of the storage root, which is created
                // on first use.
                var dt1 = sparm.SelectFilePath(2010);
                string FilePath = PublicFuction.CNullToStr(dt1.Rows[0][0]) + "QCodeImg\\";
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                // ID selects the registration whose print data is loaded; a MemberID narrows the
                // output to that one member row.
                var ID = Request.QueryString["ID"];
                var MemberID = Request.QueryString["MemberID"] == null ? "" : Request.QueryString["MemberID"];
                RegisterManagerLib.Meeting_MemberRegister Meeting_MemberRegister = new Meeting_MemberRegister();
                var ds = Meeting_MemberRegister.MemberRegisterPrint(PublicFuction.CNullToInt64(ID));
                #region 组装打印数据
                // Data is used only when exactly three tables come back: table 0 supplies the p3
                // ID, table 1 must have a row, and table 2 holds the member rows; otherwise
                // nothing is written.
                if (ds != null && ds.Tables != null && ds.Tables.Count == 3)
                {
                    var dtZB = ds.Tables[1];
                    var RegisterID = PublicFuction.CNullToStr(dtZB.Rows[0]["RegisterID"]);
                    var dtXYR = ds.Tables[2];
                    if (MemberID != "")
                    {
                        // Walks backwards so that removing a row does not shift rows not yet
                        // visited; for example, with IDs 5, 6, 7 and MemberID 6, indexes 2 and 0
                        // are removed.
                        for (var i = dtXYR.Rows.Count - 1; i >= 0; i--)
                        {
                            if (dtXYR.Rows[i]["ID"].ToString() != MemberID)
                            {
                                dtXYR.Rows.Remove(dtXYR.Rows[i]);
                            }
                        }
                    }
                    var url = "pages-activety/sign-managment/verification";
                    // Response.End inside the loop ends the request after the first row, so only
                    // the first remaining member's image is sent; with no rows left, nothing is
                    // sent.
                    foreach (DataRow dr in dtXYR.Rows)
                    {
                        var QRCodeImageName = PublicFuction.CNullToStr(dr["QRCodeImageName2"]);
                        var TrainingStuID = PublicFuction.CNullToStr(dr["TrainingStuID"]);
                        //生成二维码
                        if (string.IsNullOrEmpty(QRCodeImageName))
                        {
                            var fileName = System.Guid.NewGuid().ToString() + ".jpg";
                            // p1 is the member's TrainingStuID, p2 the requested ID and p3 the ID
                            // in table 0; for example, 11, 22 and 33 give "t=1&p1=11&p2=22&p3=33".
                            var postData = string.Format("t=1&p1={0}&p2={1}&p3={2}", dr["TrainingStuID"], ID, ds.Tables[0].Rows[0]["ID"]);
                            // The FileStream below opens this same path, so this call must leave
                            // the image file there.
                            HttpHelper.CreateSaveQRCodeNew(FilePath + fileName, url, postData);
                            //循环修改学员表
                            StringBuilder strSql = new StringBuilder();
                            // Storing the GUID name on the student row lets later requests reuse
                            // the file instead of creating another one.
                            strSql.Append("update Register_Meeting_TrainingClassStudent set QRCodeImageName=@QRCodeImageName where id=@ID;");
                            string sql = strSql.ToString();
                            if (!string.IsNullOrEmpty(sql))
                            {
                                ParameterList prl = new ParameterList();
                                prl.addParameter("@QRCodeImageName", SqlDbType.NVarChar, 100, fileName);
                                prl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dr["TrainingStuID"]));
                                DataSource.Execute(sql, prl);
                            }
                            QRCodeImageName = fileName;
                        }
                        else
                        {
                            //生成之前判断文件存不存在,不存在的话重新生成
                            if (!System.IO.File.Exists(FilePath + "\\" + QRCodeImageName))
                            {
                                // A name is on record but its file is missing, so the image is
                                // rebuilt under the same name with the same arguments.
                                var postData = string.Format("t=1&p1={0}&p2={1}&p3={2}", dr["TrainingStuID"], ID, ds.Tables[0].Rows[0]["ID"]);
                                HttpHelper.CreateSaveQRCodeNew(FilePath + QRCodeImageName, url, postData);
                            }
                        }

                        // The whole file is read into memory and sent inline, with a content type
                        // taken from its extension.
                        FileStream input = new FileStream(FilePath + "\\" + QRCodeImageName, FileMode.Open);
                        byte[] data = new byte[input.Length];
                        input.Read(data, 0, data.Length);
                        input.Close();

                        Response.ContentType = GetMimeType(QRCodeImageName);

                        Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(QRCodeImageName, System.Text.Encoding.UTF8));

                        Response.BinaryWrite(data);
                        Response.Flush();
                        Response.End();
                    }

                }
                #endregion
            }
            else if (Request["type"] != null && PublicFuction.CNullToStr(Request["type"]) == "3")//批量下载二维码
            {
                var dt1 = sparm.SelectFilePath(2010);
                string FilePath = PublicFuction.CNullToStr(dt1.Rows[0][0]) + "QCodeImg\\";
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                var ID = Request.QueryString["ID"];
                // Each training class row for the resource ID becomes one zip entry.
                var dtbase = new Meeting_TrainingClass().GetRegister_Meeting_TrainingClassListByResourceID(ID);
                if (dtbase != null && dtbase.Rows != null && dtbase.Rows.Count > 0)
                {
                    #region 组装下载数据
                    // Both arrays are sized to the row count and filled in step by the counter i,
                    // so arFiles[k] and arFileNames[k] describe the same class.
                    string[] arFiles = new string[dtbase.Rows.Count];
                    string[] arFileNames = new string[dtbase.Rows.Count];
                    string Title = "";
                    #endregion

                    var url = "pages-activety/sign-managment/activety-sign";
                    var i = 0;
                    foreach (DataRow dr in dtbase.Rows)
                    {
                        var QRCodeImageName = PublicFuction.CNullToStr(dr["QRCodeImageName"]);
                        var TrainingClassName = PublicFuction.CNullToStr(dr["TrainingClassName"]);
                        var TrainingClassID = PublicFuction.CNullToStr(dr["ID"]);
                        // Each row overwrites Title, so the zip is named after the last row's
                        // Title plus ".zip".
                        Title = PublicFuction.CNullToStr(dr["Title"]) + ".zip";
                        //生成二维码
                        if (string.IsNullOrEmpty(QRCodeImageName))
                        {
                            var fileName = System.Guid.NewGuid().ToString() + ".jpg";
                            // Class codes carry only p2, the class ID; for example, class 42 gives
                            // "t=1&p2=42".
                            var postData = string.Format("t=1&p2={0}", TrainingClassID);
                            HttpHelper.CreateSaveQRCodeNew(FilePath + fileName, url, postData);

                            StringBuilder strSql = new StringBuilder();
                            // The new name is stored in the same class column that was read above,
                            // so the next call reuses the file.
                            strSql.Append(" update  Register_Meeting_TrainingClass set QRCodeImageName=@QRCodeImageName where id=@ID;");
                            string sql = strSql.ToString();
                            if (!string.IsNullOrEmpty(sql))
                            {
                                ParameterList prl = new ParameterList();
                                prl.addParameter("@QRCodeImageName", SqlDbType.NVarChar, 100, fileName);
                                prl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(TrainingClassID));
                                DataSource.Execute(sql, prl);
                            }
                            QRCodeImageName = fileName;
                        }
                        else
                        {
                            //生成之前判断文件存不存在,不存在的话重新生成
                            if (!System.IO.File.Exists(FilePath + "\\" + QRCodeImageName))
                            {
                                var postData = string.Format("t=1&p2={0}", TrainingClassID);
                                HttpHelper.CreateSaveQRCodeNew(FilePath + QRCodeImageName, url, postData);
                            }
                        }
                        arFiles[i] = FilePath + "\\" + QRCodeImageName;
                        // Entries are named after the class rather than the GUID file, so two
                        // classes with the same name produce the same entry name.
                        arFileNames[i] = TrainingClassName + ".jpg";
                        i++;
                    }
                    // The entry names, file paths and zip title are handed to ZipTool together
                    // with the current HttpContext.
                    if (arFiles.Length > 0)
                        ZipTool.PackStreamFilesNew(HttpContext.Current, Title, arFileNames, arFiles);
                }
            }
            else if (Request["type"] != null && PublicFuction.CNullToStr(Request["type"]) == "4")//单个下载二维码
            {
                var dt1 = sparm.SelectFilePath(2010);
                string FilePath = PublicFuction.CNullToStr(dt1.Rows[0][0]) + "QCodeImg\\";
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                var ID = Request.QueryString["ID"];
                // Loads one class by ID; the steps match the batch branch, but the single image is
                // streamed inline.
                var dtbase = new Meeting_TrainingClass().GetRegister_Meeting_TrainingClassByID(ID);
                if (dtbase != null && dtbase.Rows != null && dtbase.Rows.Count > 0)
                {
                    var url = "pages-activety/sign-managment/activety-sign";
                    // As in the member branch, Response.End ends the request inside the loop, so
                    // only the first row is sent.
                    foreach (DataRow dr in dtbase.Rows)
                    {
                        var QRCodeImageName = PublicFuction.CNullToStr(dr["QRCodeImageName"]);
                        var TrainingClassName = PublicFuction.CNullToStr(dr["TrainingClassName"]);
                        var TrainingClassID = PublicFuction.CNullToStr(dr["ID"]);
                        //生成二维码
                        if (string.IsNullOrEmpty(QRCodeImageName))
                        {
                            var fileName = System.Guid.NewGuid().ToString() + ".jpg";
                            var postData = string.Format("t=1&p2={0}", TrainingClassID);
                            HttpHelper.CreateSaveQRCodeNew(FilePath + fileName, url, postData);

                            StringBuilder strSql = new StringBuilder();
                            strSql.Append(" update  Register_Meeting_TrainingClass set QRCodeImageName=@QRCodeImageName where id=@ID;");
                            string sql = strSql.ToString();
                            if (!string.IsNullOrEmpty(sql))
                            {
                                ParameterList prl = new ParameterList();
                                prl.addParameter("@QRCodeImageName", SqlDbType.NVarChar, 100, fileName);
                                prl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(TrainingClassID));
                                DataSource.Execute(sql, prl);
                            }
                            QRCodeImageName = fileName;
                        }
                        else
                        {
                            //生成之前判断文件存不存在,不存在的话重新生成
                            if (!System.IO.File.Exists(FilePath + "\\" + QRCodeImageName))
                            {
                                var postData = string.Format("t=1&p2={0}", TrainingClassID);
                                HttpHelper.CreateSaveQRCodeNew(FilePath + QRCodeImageName, url, postData);
                            }
                        }

                        FileStream input = new FileStream(FilePath + "\\" + QRCodeImageName, FileMode.Open);
                        byte[] data = new byte[input.Length];
                        input.Read(data, 0, data.Length);
                        input.Close();

                        Response.ContentType = GetMimeType(QRCodeImageName);

                        Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(QRCodeImageName, System.Text.Encoding.UTF8));

                        Response.BinaryWrite(data);
                        Response.Flush();
                        Response.End();
                    }
                }
            }
            else//下载文件
            {
                // A name without a dot is a numeric file record ID; a name with a dot is a file
                // under the WebUpload folder.
                var fileName = PublicFuction.CNullToStr(Request["fileName"]);
                #region 当fileName不包含“.”时，是根据fileguid去下载文件
                if (!fileName.Contains("."))
                {
                    var dt = sparm.SelectFilePath(2010);
                    // long.Parse throws on an empty or non-numeric value, so every dotless name
                    // must be a number; a missing record leaves the response empty.
                    var dtTable = sfile.QueryFileByFileID(long.Parse(fileName));
                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        var FilePath = PublicFuction.CNullToStr(dtTable.Rows[0]["URL"]);
                        var arrFilePath = FilePath.Split('/');
                        var FileNameListIndex = arrFilePath.Length;
                        // The sent name is the last '/'-separated part of the stored URL, and the
                        // URL is appended to the root; for example, "a/b/c.pdf" sends "c.pdf" read
                        // from the root plus "a/b/c.pdf".
                        var downloadName = FilePath.Split('/')[FileNameListIndex - 1];
                        var finalFilePath = PublicFuction.CNullToStr(dt.Rows[0][0]) + FilePath;
                        FileStream input = new FileStream(finalFilePath, FileMode.Open);
                        byte[] data = new byte[input.Length];
                        input.Read(data, 0, data.Length);
                        input.Close();
                        // type=1 shows the file inline with its MIME type; any other value forces
                        // an attachment download as a generic binary stream.
                        if (PublicFuction.CNullToStr(Request["type"]) == "1")
                        {
                            Response.ContentType = GetMimeType(downloadName);
                            Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(downloadName, System.Text.Encoding.UTF8));
                        }
                        else
                        {
                            Response.ContentType = "application/octet-stream";
                            Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(downloadName, System.Text.Encoding.UTF8));
                        }

                        Response.BinaryWrite(data);
                        Response.Flush();
                        Response.End();
                    }
                }
                #endregion
                #region 当fileName包含“.”时，是根据路径去下载文件
                else
                {
                    //webuploadfile/20200522/111.jpg
                    var dt = sparm.SelectFilePath(2010);
                    var FilePath = PublicFuction.CNullToStr(dt.Rows[0][0]) + "WebUpload\\";
                    var finalFilePath = "";
                    var uploadDictPath = FilePath + fileName; //WebUpload
                    // The second candidate uses a subfolder named by the first six characters, so
                    // the name needs at least six; for example, "abcdef_1.jpg" is also looked for
                    // at WebUpload\abcdef\abcdef_1.jpg.
                    var dateUploadDictPath = FilePath + fileName.Substring(0, 6) + "\\" + fileName;  //WebUpload\\20200520
                    // A candidate counts only if, after any ".." is resolved, it stays inside the
                    // WebUpload folder and the file exists.
                    var isUploadExists = global::SelraTra.Common.Util.IsUnderFolder(FilePath, uploadDictPath) && File.Exists(uploadDictPath);
                    var isDateUploadExists = global::SelraTra.Common.Util.IsUnderFolder(FilePath, dateUploadDictPath) && File.Exists(dateUploadDictPath);
                    if (!isUploadExists && !isDateUploadExists)
                    {
                        Response.Write("您所下载的文件不存在！");
                        Response.End();
                    }
                    else
                    {
                        // When both candidates exist, the direct path wins.
                        finalFilePath = isUploadExists ? uploadDictPath : dateUploadDictPath;

                        FileStream input = new FileStream(finalFilePath, FileMode.Open);
                        byte[] data = new byte[input.Length];
                        input.Read(data, 0, data.Length);
                        input.Close();
                        if (PublicFuction.CNullToStr(Request["type"]) == "1")
                        {
                            Response.ContentType = GetMimeType(fileName);
                            Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8));
                        }
                        else
                        {
                            Response.ContentType = "application/octet-stream";
                            Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8));
                        }

                        Response.BinaryWrite(data);
                        Response.Flush();
                        Response.End();
                    }
                }
                #endregion
            }

        }
        private string GetMimeType(string imagePath)
        {
            // GetExtension keeps the leading dot and the switch is case-sensitive, so "a.JPG"
            // falls to application/octet-stream.
            string extension = Path.GetExtension(imagePath);

            switch (extension)
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/bmp";
                case ".pdf":
                    return "application/pdf";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
