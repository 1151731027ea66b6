/*
 * Streams attachments kept in OSS storage back to the browser. Both methods fetch the object by
 * bucket and key through FileStorage.OssClient and reset the response. One then copies the raw
 * bytes as a download; the other re-encodes the image as JPEG. The object stream is disposed when
 * each method returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using COSystemLib.Ado;

namespace COSystemLib.Tools.OSS
{
    /// <summary>
    /// OSS 文件存储中的附件：下载与图片输出（对象名为 System_File.URL，存储桶为 BucketName）
    /// </summary>
    public static class OssHelper
    {
        /// <summary>把对象写到响应：attachment 为 true 时作为附件下载；安卓端按文件类型给 ContentType</summary>
        public static void Download(string bucketName, long fileSize, string key, string fileName, HttpResponse response, bool attachment, bool isAndroid)
        {
            using (Stream s = new FileStorage.OssClient().GetObject(bucketName, key))
            {
                response.Clear();
                // Android clients get a type chosen from the file name by
                // SystemFile.GetResponseContentType; all other clients get a generic binary type.
                response.ContentType = isAndroid ? SystemFile.GetResponseContentType(fileName) : "application/octet-stream";
                if (attachment) response.AddHeader("Content-Disposition", "attachment;filename=" + SystemFile.GetDownloadFileName(fileName));
                // A positive fileSize is used as the length; 0 or less falls back to the stream's
                // own Length.
                response.AddHeader("Content-Length", (fileSize > 0 ? fileSize : s.Length).ToString());
                s.CopyTo(response.OutputStream);
                response.Flush();
            }
        }

        /// <summary>把图片对象以 JPEG 输出</summary>
        public static void DrawJpeg(string bucketName, string key, HttpResponse response)
        {
            using (Stream s = new FileStorage.OssClient().GetObject(bucketName, key))
            using (Image img = Image.FromStream(s))
            {
                response.Clear();
                response.ContentType = "image/jpeg";
                img.Save(response.OutputStream, ImageFormat.Jpeg);
            }
        }
    }
}
