// Stand-in for the object storage service (OSS) that files may be kept in: an object "bucket/key" is the file
// key under the folder bucket of the directory that the appSetting OssLocalPath names (relative to the site).
using System.IO;
using System.Web;

namespace COSystemLib.Tools.OSS
{
    /// <summary>
    /// 对象存储：读桶中的对象
    /// </summary>
    public static class OssHelper
    {
        /// <summary>把桶 bucketName 中的对象 key 作为 JPEG 图片写给浏览器；对象不存在时 404</summary>
        public static void DrawJpeg(string bucketName, string key, HttpResponse response)
        {
            string root = System.Configuration.ConfigurationManager.AppSettings["OssLocalPath"] ?? "App_Data/oss";
            if (!Path.IsPathRooted(root)) root = Path.Combine(HttpRuntime.AppDomainAppPath ?? string.Empty, root);
            string path = Path.GetFullPath(Path.Combine(root, bucketName ?? string.Empty, (key ?? string.Empty).Replace('\\', '/').TrimStart('/')));
            response.Clear();
            if (!path.StartsWith(Path.GetFullPath(root)) || !File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            response.ContentType = "image/Jpeg";
            response.WriteFile(path);
        }
    }
}
