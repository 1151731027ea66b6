/*
 * Checks the public download pages against files written straight into the site folder and rows
 * seeded in System_File, WEB_Resource and the member tables. down.aspx streams one file by its row
 * ID and counts hits. download.aspx pages the files of one kind, and downloadfile.ashx serves a
 * company upload under a composed name.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class ResourceDownloadTests
    {
        private readonly SiteFixture _site;

        public ResourceDownloadTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Writes a text file at a path relative to the site folder, creating any missing folders
        /// first.
        /// </summary>
        private void Store(string path, string text)
        {
            string full = Path.Combine(_site.SiteDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
        }

        [Fact]
        public void Down_StreamsTheAttachmentAndCountsItButHoldsBackUnpaidKinds()
        {
            // The row's URL below leaves out the SelraTra prefix, so the page must resolve it
            // under that folder.
            Store("SelraTra/upload/file/public/res/notice.txt", "meeting notice");
            // FileID is a group number shared by every file of one resource. Adding the current
            // second (0 to 59) gives 870000 to 870059, so reruns seldom reuse a group.
            long group = 870000 + DateTime.Now.Second;
            // SCOPE_IDENTITY returns the row's own ID, which down.aspx takes, not the group number
            // stored in FileID.
            long fid = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL) VALUES (@p0, N'通知.txt', 'upload/file/public/res/notice.txt'); SELECT SCOPE_IDENTITY()", group));
            string kind = PortalData.NewKind(_site, "资料下载");
            PortalData.Run(_site, "UPDATE WEB_ResourceKind SET Flag=1 WHERE KindID=@p0; INSERT INTO WEB_Resource (KindID, Title, FileID, PublicDate) VALUES (@p0, N'会议资料', @p1, GETDATE())", kind, group);

            // The body must be the stored file's text as written, and this one request must bring
            // Hits to 1.
            Assert.Equal("meeting notice", _site.Client.GetStringAsync("SelraTra/Common/down.aspx?ID=" + fid).Result);
            Assert.Equal(1, Convert.ToInt32(PortalData.Run(_site, "SELECT Hits FROM System_File WHERE ID=@p0", fid)));

            PortalData.Run(_site, "UPDATE WEB_Resource SET KindID=106030 WHERE FileID=@p0", group); // renewal-fee material
            // The same file under that kind answers a notice page instead of its text.
            Assert.Contains("需经付款确认后才可下载", _site.Client.GetStringAsync("SelraTra/Common/down.aspx?ID=" + fid).Result);
        }

        [Fact]
        public void DownloadList_ShowsTwentyFilesAPage()
        {
            // A different group base from the first test keeps these 21 files apart from its file.
            long group = 880000 + DateTime.Now.Second;
            for (int i = 1; i <= 21; i++)
                PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL) VALUES (@p0, @p1, 'upload/file/public/res/notice.txt')", group, "分页资料" + i.ToString("D2") + ".txt");
            string kind = PortalData.NewKind(_site, "分页下载");
            PortalData.Run(_site, "UPDATE WEB_ResourceKind SET Flag=1 WHERE KindID=@p0; INSERT INTO WEB_Resource (KindID, Title, FileID, PublicDate) VALUES (@p0, N'分页资料', @p1, GETDATE())", kind, group);

            // All 21 files share one group, so one resource lists them all. The first page holds
            // files 01 to 20, and file 21 goes to the next page.
            string first = _site.Client.GetStringAsync("SelraTra/Common/download.aspx?ID=" + kind).Result;
            Assert.Contains("分页资料01.txt", first);
            Assert.Contains("分页资料20.txt", first);
            Assert.DoesNotContain("分页资料21.txt", first);
            // The next-page link is a bare query string, so it is appended to download.aspx.
            string second = _site.Client.GetStringAsync("SelraTra/Common/download.aspx" + System.Text.RegularExpressions.Regex.Match(first, "<a href=\"(\\?[^\"]*)\">下一页</a>").Groups[1].Value).Result;
            Assert.Contains("分页资料21.txt", second);
            Assert.DoesNotContain("分页资料01.txt", second);
        }

        [Fact]
        public void DownloadFileHandler_ServesUploadsUnderTheCompanyNameOnly()
        {
            // The upload sits under SelraTra/upload, and the handler takes CompanyInfoFile
            // relative to that folder.
            Store("SelraTra/upload/apply/intro.doc", "intro");
            // Member, status and company member rows are chained by their identities. The company
            // member ID picks whose name the download carries.
            long member = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Register_Member (RegisterID) VALUES ('dlh'); SELECT SCOPE_IDENTITY()"));
            object status = PortalData.Run(_site, "INSERT INTO Register_CompanyMember_Status (MemberID, Status) VALUES (@p0, 2); SELECT SCOPE_IDENTITY()", member);
            object cm = PortalData.Run(_site, "INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName) VALUES (@p0, @p1, N'下载物业'); SELECT SCOPE_IDENTITY()", member, status);

            using (HttpResponseMessage r = _site.Client.GetAsync("SelraTra/Common/downloadfile.ashx?CompanyMemberID=" + cm + "&num=1&CompanyInfoFile=apply/intro.doc").Result)
            {
                Assert.Equal("intro", r.Content.ReadAsStringAsync().Result);
                // The disposition holds the percent-encoded UTF-8 file name. It is compared in
                // lower case so the case of the hex digits does not matter, and it keeps the
                // stored file's .doc extension.
                Assert.Contains("%e4%b8%8b%e8%bd%bd%e7%89%a9%e4%b8%9a_%e4%bc%81%e4%b8%9a%e4%bb%8b%e7%bb%8d%e6%9d%90%e6%96%99.doc", r.Content.Headers.ContentDisposition.ToString().ToLower());
            }
            // A path that climbs out of the upload folder answers 404 instead of a file.
            using (HttpResponseMessage r = _site.Client.GetAsync("SelraTra/Common/downloadfile.ashx?CompanyMemberID=" + cm + "&num=1&CompanyInfoFile=../web.config").Result)
                Assert.Equal(HttpStatusCode.NotFound, r.StatusCode);
        }
    }
}
