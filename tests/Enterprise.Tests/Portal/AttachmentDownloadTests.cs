using System;
using System.IO;
using System.Net.Http;
using System.Web;
using COSystemLib.Base;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class AttachmentDownloadTests
    {
        private readonly SiteFixture _site;

        public AttachmentDownloadTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>Stores text at path (under the site folder) and registers it in System_File; returns its ID</summary>
        private long AddFile(long fileID, string name, string url, string path, string text, int oss = 0, string bucket = null)
        {
            if (path != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_site.SiteDir, path)));
                File.WriteAllText(Path.Combine(_site.SiteDir, path), text);
            }
            return Convert.ToInt64(PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL, FileSize, OSS, BucketName) VALUES (@p0, @p1, @p2, @p3, @p4, @p5); SELECT SCOPE_IDENTITY()",
                fileID, name, url, text.Length, oss, (object)bucket ?? DBNull.Value));
        }

        private string Get(string url, out string disposition)
        {
            var req = new HttpRequestMessage(HttpMethod.Get, url);
            req.Headers.Add("User-Agent", "Mozilla/5.0"); // the page reads the browser's user agent
            using (HttpResponseMessage r = _site.Client.SendAsync(req).Result)
            {
                disposition = string.Join(";", r.Content.Headers.TryGetValues("Content-Disposition", out var v) ? v : r.Headers.TryGetValues("Content-Disposition", out v) ? v : new string[0]);
                return r.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void DownFile_ServesDiskOssAndFileServiceFiles()
        {
            long group = 880000 + DateTime.Now.Second;
            long disk = AddFile(group, "报告.txt", "upload/file/public/dl/r1.txt", "SelraTra/upload/file/public/dl/r1.txt", "disk file");
            long oss = AddFile(group, "o.txt", "obj/o.txt", "App_Data/FileStorage/oss/bk/obj/o.txt", "oss object", 1, "bk");
            long remote = AddFile(group, "w.txt", "remote/w.txt", "App_Data/FileStorage/files/remote/w.txt", "file service");

            string d;
            Assert.Equal("disk file", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(disk.ToString())), out d));
            Assert.Contains("filename=%e6%8a%a5%e5%91%8a.txt", d);
            Assert.Equal("oss object", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(oss.ToString())), out d));
            Assert.Equal("file service", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(remote.ToString())), out d));
            Assert.Equal("disk file", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(disk.ToString())), out d));

            using (var member = new Member(_site))
            {
                member.Client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0");
                Assert.Contains("报告.txt", member.Get("SystemManager/system/downLoad.aspx?Action=getdowloadlist&FileID=" + group));
                Assert.Equal("disk file", member.Get("SystemManager/system/downLoad.aspx?FileID=" + group + "&FileName=" + Uri.EscapeDataString("报告.txt")));
                member.Get("SystemManager/system/downLoad.aspx?Action=delfilename&FileID=" + group + "&FileName=o.txt");
            }
            Assert.Equal(2, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_File WHERE FileID=@p0", group)));
        }
    }
}
