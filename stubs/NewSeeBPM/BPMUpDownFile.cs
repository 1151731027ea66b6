// Stand-in for the BPM client library's file download: call recordings are read from a folder on this machine,
// appSettings "BPMRecordPath" (relative to the site root; default App_Data/BPMRecord), as <path>/<userPath>/<fileName>.
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace NewSeeBPM
{
    public static class BPMUpDownFile
    {
        /// <summary>Writes the recording to the current response; isWY marks a property-service call recording (.wav).</summary>
        public static void DownloadFile(string fileName, string userPath, bool isWY)
        {
            HttpResponse response = HttpContext.Current.Response;
            string root = ConfigurationManager.AppSettings["BPMRecordPath"];
            if (string.IsNullOrEmpty(root)) root = "App_Data/BPMRecord";
            if (!Path.IsPathRooted(root)) root = Path.Combine(HttpRuntime.AppDomainAppPath, root);
            string dir = Path.GetFullPath(root);
            string full = Path.GetFullPath(Path.Combine(dir, (userPath ?? "").TrimStart('/', '\\'), Path.GetFileName(fileName ?? "")));
            if (!full.StartsWith(dir) || !File.Exists(full))
            {
                response.Write("抱歉,录音文件不存在!文件名:" + fileName);
                return;
            }
            response.ContentType = isWY ? "audio/wav" : "application/octet-stream";
            response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(Path.GetFileName(full)));
            response.WriteFile(full);
        }
    }
}
