/*
 * Serves an image to the browser, with JPEG as the content type. It finds the file in one of
 * several ways: from an encrypted ID in the first query parameter, from a FileID lookup, or from
 * raw FileName and URL query values. It then sends the bytes from OSS, a local file, an .enf/.key
 * pair decrypted to a temporary file, a chunked remote download, or a path under the application
 * folder. When W and H are given, a letterboxed resized copy is made once and reused. The
 * pathChecked flag marks paths that came from an attachment record, and those paths skip the
 * folder check. Every failure is drawn as an error picture by GoError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using COSystemLib.Ado;
using COSystemLib.Tools;
using COSystemLib.Base;
using System.IO;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using COSystemLib.Tools.OSS;

namespace RalleDex.OfficeManagement.SystemManager.system
{
    public class imgshow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Starts empty, so FileInfo.OSS stays false unless a record is found below.
            COSystemLib.Ado.SystemFile.FileInfo FileInfo = new COSystemLib.Ado.SystemFile.FileInfo();
            string FileName = Request.QueryString["FileName"] != null ? Request.QueryString["FileName"] : string.Empty;
            string URL = Request.QueryString["URL"] != null ? PublicFunction.unescape(Request.QueryString["URL"].ToString()) : string.Empty;
            string textname = Request.QueryString["textname"];
            long FileSize = 0;
            bool pathChecked = false;

            #region 从附件表ID获取
            // The ID is read from the first query segment by dropping its first four characters,
            // so ID must be the first parameter. For example, "?ID=abc&W=100" splits to "?ID=abc",
            // and "abc" is decrypted. The Length check keeps Remove(0, 4) in range.
            if (Request.QueryString["ID"] != null && Request.Url.Query.Length > 4)
            {
                string str;
                long ID;
                str = Request.Url.Query.Split('&')[0];
                // A value that does not decrypt to a positive number leaves every value from the
                // query string in place.
                ID = PublicFuction.CNullToInt64(PublicFuction.Decrypt(str.Remove(0, 4)));
                if (ID > 0)
                {
                    DataTable dt = new COSystemLib.Ado.SystemFile().getFile(ID);
                    if (dt.Rows.Count > 0)
                    {
                        FileInfo = COSystemLib.Ado.SystemFile.GetFileInfo(dt.Rows[0]);
                        URL = FileInfo.URL;
                        String SaveDir = FileInfo.SavePath;
                        if (SaveDir.Length > 1 && !SaveDir.Substring(SaveDir.Length - 1, 1).Equals("\\")) SaveDir += "\\";
                        DataTable fileDT = new SystemParamValue().SelectFilePath(2010);
                        // The parameter value and the record URL are joined by plain
                        // concatenation, and no separator is added between them.
                        FileName = PublicFuction.CNullToStr(fileDT.Rows[0]["ParamValue"]) + URL;
                        textname = FileInfo.FileName;
                        FileSize = FileInfo.FileSize;
                        // Setting this lets the record-based path bypass the IsUnderFolder check
                        // further down.
                        pathChecked = true;
                    }
                }
            }
            #endregion
            // This branch is checked after the ID branch, so when both are present the FileID
            // record overrides the earlier result.
            if (Request["FileID"] != null)
            {

                // The name is unescaped before it goes into the query so that it can match the
                // stored FileName column.
                FileName = Microsoft.JScript.GlobalObject.unescape(FileName);

                long id = PublicFuction.CNullToInt64(Request["FileID"]);
                string strquery = " And FileID=" + id;
                // The name filter is added only when a name was given, so FileID alone selects by
                // id only.
                if (!string.IsNullOrEmpty(FileName)) strquery += " And FileName='" + PublicFuction.CStrToSqlStr(FileName) + "' ";
                DataTable dt = new COSystemLib.Ado.SystemFile().QueryDesc(strquery);
                if (dt.Rows.Count > 0)
                {
                    FileInfo = COSystemLib.Ado.SystemFile.GetFileInfo(dt.Rows[0]);
                    URL = FileInfo.URL;
                    String SaveDir = FileInfo.SavePath;
                    if (SaveDir.Length > 1 && !SaveDir.Substring(SaveDir.Length - 1, 1).Equals("\\")) SaveDir += "\\";
                    // For example, SaveDir "D:\files" with URL "a.jpg" gives "D:\files\a.jpg". An
                    // empty SaveDir maps "~\a.jpg" under the site root, and an empty URL gives "".
                    FileName = (!URL.Equals(String.Empty)) ? ((!SaveDir.Equals(String.Empty)) ? SaveDir + URL : Server.MapPath("~\\" + URL)) : "";
                    textname = FileInfo.FileName;
                    FileSize = FileInfo.FileSize;
                    pathChecked = true;
                }
            }
            // OSS files are written straight to the Response by OssHelper, and none of the
            // local-file logic below runs.
            if (FileInfo.OSS)
            {
                OssHelper.DrawJpeg(FileInfo.BucketName, FileInfo.URL, Response);
            }
            else
            {
                bool r = false, tag = false;
                //不是附件表记录的路径，只能在附件存放路径之内
                string FileDir = PublicFuction.CNullToStr(new SystemParamValue().SelectFilePath(2010).Rows[0]["ParamValue"]);
                // Query-supplied paths outside the attachment folder are blanked, so the
                // File.Exists checks below fail and the fallbacks take over.
                if (!pathChecked && !global::SelraTra.Common.Util.IsUnderFolder(FileDir, FileName)) FileName = string.Empty;
                string DecryptedName = FileName;
                if (System.IO.File.Exists(FileName)) r = true;
                // The encrypted form is decrypted to FileName itself. tag marks that copy as
                // temporary so it is deleted after streaming.
                if (!r && System.IO.File.Exists(FileName + ".enf") && System.IO.File.Exists(FileName + ".key"))
                {
                    new FileUoload().DecryptFile(FileName + ".enf", FileName + ".key", FileName);
                    r = true; tag = true;
                }
                if (!r)
                {
                    // IsExists reports the remote size through FileSize, and that value bounds the
                    // chunked download loop.
                    if (new FileUoload().IsExists(URL, out FileSize))
                    {
                        GetWebServiceFile(URL, FileSize);
                        return;
                    }
                    else
                    {
                        // The application-relative fallback needs either a record-based path or a
                        // path inside the attachment folder. On success, URL becomes the absolute
                        // path.
                        if ((pathChecked || global::SelraTra.Common.Util.IsUnderFolder(FileDir, Request.PhysicalApplicationPath + URL)) && File.Exists(Request.PhysicalApplicationPath + URL))
                        {
                            URL = Request.PhysicalApplicationPath + URL;
                        }
                        else
                        {
                            GoError("您要打开的文件遭破坏或不存在！");
                            return;
                        }
                    }
                }
                // An empty FileName takes the absolute URL resolved by the fallback above.
                FileName = string.IsNullOrEmpty(FileName) ? URL : FileName;
                // Resizing happens only when both W and H are present. BG defaults to a site
                // background image, and NO is used only if IsImg accepts it.
                if (Request["W"] != null && Request["H"] != null)
                {
                    string BG = Request["BG"] != null ? Request["BG"] : "/Elearning/26_LC/images/imgbg.gif";
                    string NO = Request["NO"] != null && PublicFunction.IsImg(Request["NO"]) ? Request["NO"] : "/Elearning/26_LC/images/noimg.jpg";
                    // From here on, FileName is the cached resized copy, the no-image path, or
                    // empty.
                    FileName = ToImage(FileName, PublicFuction.CNullToInt(Request["W"]), PublicFuction.CNullToInt(Request["H"]), BG, NO);
                }
                //如果文件存在，则创建一个文件流
                if (FileName != null && FileName != "")
                {
                    try
                    {
                        // Open the file.
                        String path = FileName;
                        String name = Path.GetFileName(path);
                        using (Stream iStream = System.IO.File.OpenRead(path))
                        {
                            try
                            {
                                Draw(iStream);
                            }
                            catch (Exception exp)
                            {
                                GoError(exp.Message);
                            }
                        }
                        // DecryptedName keeps the pre-resize name, so the decrypted temporary file
                        // is deleted rather than the resized copy.
                        if (tag) System.IO.File.Delete(DecryptedName);
                    }
                    catch (Exception exp)
                    {
                        GoError(exp.Message);
                    }
                }
                else
                {
                    GoError("找不到您要下载的文件！");
                }
            }
        }
        /// <summary>
        /// Copies the stream to the response in 10000-byte chunks and flushes after each chunk. It
        /// stops at the end of the stream, on a zero-byte read, or when the client disconnects.
        /// </summary>
        private void Draw(System.IO.Stream st)
        {
            Response.Clear();
            Response.ContentType = "image/Jpeg";

            int c = 10000;
            int CurrLength;
            // Reading Length requires a seekable stream, which the file stream from OpenRead is.
            long TotalLength = st.Length;
            long StartIndex = 0;
            try
            {
                while (StartIndex < TotalLength)
                {
                    if (Response.IsClientConnected)
                    {
                        byte[] szData = new byte[c];
                        CurrLength = st.Read(szData, 0, c);
                        if (CurrLength <= 0) break;
                        Response.OutputStream.Write(szData, 0, CurrLength);
                        szData = null;
                        Response.Flush();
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
                GoError(exp.Message);
            }
            finally
            {
                // InitMoney runs in finally, so it is called whether or not streaming failed.
                FileUoload.InitMoney();
            }

        }

        /// <summary>
        /// 根据分数与图像地址创建定制图片
        /// </summary>
        public string ToImage(string ScorePath, int Width, int Height, string BG, string NO)
        {
            string FileExtension = String.Empty;
            string ImgSrc = String.Empty;
            string ImgName = String.Empty;
            string FileName = String.Empty;
            // Only paths that IsImg accepts are split. ImgSrc is the path without its extension,
            // and FileExtension is the text after the last dot.
            if (!String.IsNullOrEmpty(ScorePath) && PublicFunction.IsImg(ScorePath))
            {
                FileName = ScorePath;
                int p = ScorePath.LastIndexOf(".");
                if (p > 0)
                {
                    ImgSrc = FileName.Substring(0, p);
                    int p2 = ImgSrc.LastIndexOf("/");
                    FileExtension = FileName.Substring(p + 1, FileName.Length - p - 1);
                    ImgName = ImgSrc.Substring(p2 + 1, ImgSrc.Length - p2 - 1);
                }
            }
            // For a non-image source, the NO image is returned only if its mapped path lies under
            // the application folder. Otherwise the result is empty and the caller reports the
            // file as missing.
            if (String.IsNullOrEmpty(FileName)) return global::SelraTra.Common.Util.IsUnderFolder(Request.PhysicalApplicationPath, Server.MapPath(NO)) ? Server.MapPath(NO) : String.Empty;
            //生成图片的新地址
            string newPath = ImgSrc + "_" + Width.ToString() + "_" + Height.ToString() + "." + FileExtension;
            //如果要生成的图片存在，就不用操作了
            if (System.IO.File.Exists(newPath)) return newPath;

            //生成
            CompressPicture(ScorePath, newPath, Width, Height, BG);
            // For example, "D:\f\a.jpg" at 100 by 80 becomes "D:\f\a_100_80.jpg". The existence
            // check above returns that copy on later requests, so each size is generated only
            // once.
            return newPath;
        }
        /// <summary>
        /// Draws msg in red on a WhiteSmoke 400×280 bitmap, copies it pixel by pixel in darker,
        /// semi-transparent colours onto a second bitmap, and sends that bitmap as JPEG.
        /// </summary>
        private void GoError(string msg)
        {
            Response.Clear();
            Response.ContentType = "image/Jpeg";
            try
            {
                int w = 400, h = 280;
                Bitmap map = new Bitmap(w, h);
                Bitmap map2 = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics graphics2 = Graphics.FromImage(map2);
                graphics2.Clear(Color.WhiteSmoke);
                graphics2.DrawString(msg, new Font("Verdana", 14.0f), new SolidBrush(Color.Red), 0, 90);
                graphics2.Save();
                int alpha, R, G, B;
                Graphics g = System.Drawing.Graphics.FromImage(map);
                // The loops start at 1, so the first row and first column of map are never drawn.
                for (int x = 1; x < w; x++)
                {
                    for (int y = 1; y < h; y++)
                    {
                        alpha = map2.GetPixel(x, y).A;
                        R = map2.GetPixel(x, y).R;
                        G = map2.GetPixel(x, y).G;
                        B = map2.GetPixel(x, y).B;
                        // The alpha read from map2 is discarded, and every pixel is drawn at alpha
                        // 70.
                        alpha = 70;
                        // Each channel is reduced by 50 only while the result stays positive. For
                        // example, WhiteSmoke (245,245,245) becomes (195,195,195), and red
                        // (255,0,0) becomes (205,0,0).
                        if (R - 50 > 0) R = R - 50;
                        if (G - 50 > 0) G = G - 50;
                        if (B - 50 > 0) B = B - 50;
                        g.DrawEllipse(new System.Drawing.Pen(new SolidBrush(Color.FromArgb(alpha, R, G, B))), x, y, 1, 1);
                    }
                }
                g.Save();
                g.Dispose();
                // The response was cleared at the start, so the JPEG bytes replace any partial
                // output.
                map.Save(Response.OutputStream, ImageFormat.Jpeg);
                graphics2.Dispose();
                map.Dispose();
                map2.Dispose();
            }
            catch (Exception exp)
            {
                // If drawing fails, the message is written as text even though the content type is
                // already JPEG.
                Response.Write(exp.Message);
            }
            finally
            {
                FileUoload.InitMoney();
            }
        }

        /// <summary>
        /// 等比压缩图片
        /// </summary>
        /// <param name="sourcePath">源图路径（绝对路径）</param>
        /// <param name="targetPath">目标路径（绝对路径）</param>
        private bool CompressPicture(string sourcePath, string targetPath, int Width, int Height, string BG)
        {
            // Scales the source to fit inside Width×Height while keeping its aspect ratio, and
            // centres it on the background. For example, a 400×400 source into 200×100 gives
            // scaleW 0.5 and scaleH 0.25. The smaller scale is used, so the size is 100×100,
            // placed at x 50, y 0.
            try
            {
                // Both ToImage and this method check for an existing target, so a concurrent
                // request that already wrote the copy is not redone.
                if (System.IO.File.Exists(targetPath)) return true;
                string bg = Server.MapPath(BG);
                System.Drawing.Image image = new Bitmap(bg);
                System.Drawing.Image img = new System.Drawing.Bitmap(sourcePath);
                double scaleW = Width * 1.0 / img.Width;
                double scaleH = Height * 1.0 / img.Height;
                int newWidth = (scaleW <= scaleH) ? Width : int.Parse(Math.Round(img.Width * scaleH, 0).ToString());
                int newHeight = (scaleW <= scaleH) ? int.Parse(Math.Round(img.Height * scaleW, 0).ToString()) : Height;
                int newX = (Width - newWidth) / 2;
                int newY = (Height - newHeight) / 2;
                // The background image is stretched to exactly Width×Height, and that becomes the
                // canvas for the centred source.
                System.Drawing.Image bitmap = image.GetThumbnailImage(Width, Height, null, new IntPtr());
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                graphics.DrawImage(img, newX, newY, newWidth, newHeight);
                graphics.Dispose();
                bitmap.Save(targetPath);
                img.Dispose();
                image.Dispose();
                bitmap.Dispose();
                System.GC.Collect();//垃圾回收
                return true;
            }
            catch (Exception exp)
            {
                // Errors are drawn as an error picture and reported as false, but ToImage ignores
                // this result and still returns the new path.
                GoError(exp.Message);
                return false;
            }
        }
        /// <summary>
        /// 服务器下载远程Url文件
        /// </summary>
        /// <param name="url">远程Url文件路径</param>
        public void GetWebServiceFile(string url, long FileSize)
        {

            // Pulls the remote file from FileUoload in 10000-byte requests starting at StartIndex,
            // writing each chunk to the response as it arrives.
            int c = 10000;
            int CurrLength;
            long StartIndex = 0;
            Response.Clear();
            Response.ContentType = "image/Jpeg";
            try
            {
                while (StartIndex < FileSize)
                {
                    if (Response.IsClientConnected)
                    {
                        // FileDownload updates FileSize on each call, so the loop bound follows
                        // the size most recently reported by the source.
                        byte[] szData = new FileUoload().FileDownload(url, StartIndex, c, out FileSize);
                        CurrLength = szData.Length;
                        Response.BinaryWrite(szData);
                        szData = null;
                        Response.Flush();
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
                GoError(exp.Message);
            }
            finally
            {
                // As in Draw, InitMoney runs in finally after every download attempt.
                FileUoload.InitMoney();
            }


        }
    }
}
