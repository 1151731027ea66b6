// Stand-in for the OSS object storage service and the remote file web service, which this machine cannot reach.
// Both serve the same stored files from a folder here: appSettings "FileStorageRoot" (relative to the site root;
// default App_Data/FileStorage). OSS objects are <root>/oss/<bucket>/<key>, web-service files <root>/files/<url>.
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace FileStorage
{
    internal static class Store
    {
        public static string Path(string area, params string[] parts)
        {
            string root = ConfigurationManager.AppSettings["FileStorageRoot"];
            if (string.IsNullOrEmpty(root)) root = "App_Data/FileStorage";
            if (!System.IO.Path.IsPathRooted(root)) root = System.IO.Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, root);
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, area));
            string dir = full;
            foreach (string p in parts) full = System.IO.Path.Combine(full, (p ?? string.Empty).Replace('\\', '/').TrimStart('/'));
            full = System.IO.Path.GetFullPath(full);
            if (!full.StartsWith(dir + System.IO.Path.DirectorySeparatorChar)) throw new ArgumentException("bad key");
            return full;
        }
    }

    /// <summary>OSS client: reads objects of a bucket.</summary>
    public class OssClient
    {
        /// <summary>Opens an object; FileNotFoundException when it does not exist.</summary>
        public Stream GetObject(string bucketName, string key)
        {
            return File.OpenRead(Store.Path("oss", bucketName, key));
        }
    }

    /// <summary>Remote file web service: size and ranged reads of stored files.</summary>
    public class FileService
    {
        public bool Exists(string url, out long size)
        {
            size = 0;
            if (string.IsNullOrEmpty(url)) return false;
            FileInfo f = new FileInfo(Store.Path("files", url));
            if (!f.Exists) return false;
            size = f.Length;
            return true;
        }

        public byte[] Read(string url, long start, int length, out long size)
        {
            using (FileStream fs = File.OpenRead(Store.Path("files", url)))
            {
                size = fs.Length;
                fs.Position = Math.Min(start, size);
                byte[] buffer = new byte[Math.Max(0, Math.Min(length, size - fs.Position))];
                int read = 0;
                while (read < buffer.Length) { int n = fs.Read(buffer, read, buffer.Length - read); if (n <= 0) break; read += n; }
                return buffer;
            }
        }
    }
}
