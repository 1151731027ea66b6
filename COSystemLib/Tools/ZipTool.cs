/*
 * Builds a zip of disk files in memory and sends it as a download. PackStreamFilesNew pairs
 * files[i] with names[i] and writes each existing file as one entry. After the archive is closed,
 * it writes the whole buffer to the response and ends the response.
 */
using System.IO;
using System.IO.Compression;
using System.Web;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 打包下载：把多个文件压缩成一个 zip 发给浏览器
    /// </summary>
    public static class ZipTool
    {
        /// <summary>把 files（磁盘路径）以 names（包内文件名）打包为 zipName 下载；不存在的文件跳过，包内重名时后加序号</summary>
        public static void PackStreamFilesNew(HttpContext context, string zipName, string[] names, string[] files)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen is true, so disposing the archive writes its central directory without
                // closing ms; ms.ToArray below needs that finished archive.
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    System.Collections.Generic.HashSet<string> used = new System.Collections.Generic.HashSet<string>();
                    // names is read at the same index as files, so it needs at least files.Length
                    // items.
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Empty paths and missing files are skipped, with no entry and no error.
                        if (string.IsNullOrEmpty(files[i]) || !File.Exists(files[i])) continue;
                        string name = string.IsNullOrEmpty(names[i]) ? Path.GetFileName(files[i]) : names[i];
                        // HashSet.Add returns false for a name already used, so the loop tries
                        // suffixes (2), (3)… in turn. For example, two entries named a.txt become
                        // a.txt and a(2).txt.
                        for (int n = 2; !used.Add(name); n++)
                            name = Path.GetFileNameWithoutExtension(names[i]) + "(" + n + ")" + Path.GetExtension(names[i]);
                        ZipArchiveEntry entry = zip.CreateEntry(name);
                        using (Stream es = entry.Open())
                        using (FileStream fs = File.OpenRead(files[i]))
                            fs.CopyTo(es);
                    }
                }
                HttpResponse r = context.Response;
                r.Clear();
                r.ContentType = "application/zip";
                r.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(zipName, System.Text.Encoding.UTF8));
                r.BinaryWrite(ms.ToArray());
                r.Flush();
                // End stops the request here, so the caller's code after this call does not run.
                r.End();
            }
        }
    }
}
