/*
 * Drives the portal's attachment pages, downFile.aspx, downLoad.aspx and ImgShow.aspx, against
 * files the tests write into the site folder and register in System_File through PortalData.Run.
 * AddFile makes the records; Get and the site client cover single-file downloads from disk, OSS
 * and file-service storage and the path limits of ImgShow. Send replays what the group page's
 * script sends to list, delete and query a group's files. Member clients cover the same pages for
 * a member. Each test takes a group from its own base plus the current second, so no two tests
 * share a FileID.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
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
            // With path null only the System_File row is made, for pages that list or delete
            // records without reading the file. FileSize is text.Length, the character count.
            if (path != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_site.SiteDir, path)));
                File.WriteAllText(Path.Combine(_site.SiteDir, path), text);
            }
            // SCOPE_IDENTITY gives the new row's ID, returned as a long; a null bucket is stored
            // as DBNull.
            return Convert.ToInt64(PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL, FileSize, OSS, BucketName) VALUES (@p0, @p1, @p2, @p3, @p4, @p5); SELECT SCOPE_IDENTITY()",
                fileID, name, url, text.Length, oss, (object)bucket ?? DBNull.Value));
        }

        /// <summary>
        /// Returns the body and sets disposition from the Content-Disposition header, taken from
        /// the content headers first, then the response headers, else empty; several values are
        /// joined with ';'.
        /// </summary>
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
            // At second 17 the group is 880017. The other tests use bases 881000, 882000 and
            // 883000, and seconds run 0 to 59, so their groups never meet.
            long group = 880000 + DateTime.Now.Second;
            // Three records in one group, one per storage: a file under the site's upload folder,
            // an OSS object in bucket bk (OSS = 1) under App_Data/FileStorage/oss, and a
            // file-service file under App_Data/FileStorage/files.
            long disk = AddFile(group, "报告.txt", "upload/file/public/dl/r1.txt", "SelraTra/upload/file/public/dl/r1.txt", "disk file");
            long oss = AddFile(group, "o.txt", "obj/o.txt", "App_Data/FileStorage/oss/bk/obj/o.txt", "oss object", 1, "bk");
            long remote = AddFile(group, "w.txt", "remote/w.txt", "App_Data/FileStorage/files/remote/w.txt", "file service");

            string d;
            // downFile takes the record ID encrypted with PublicFuction.Encrypt and then
            // URL-encoded; the Content-Disposition carries the stored name percent-encoded.
            Assert.Equal("disk file", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(disk.ToString())), out d));
            Assert.Contains("filename=%e6%8a%a5%e5%91%8a.txt", d);
            Assert.Equal("oss object", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(oss.ToString())), out d));
            Assert.Equal("file service", Get("SystemManager/system/downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(remote.ToString())), out d));
            // ImgShow serves the same record by the same encrypted ID.
            Assert.Equal("disk file", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(disk.ToString())), out d));

            using (var member = new Member(_site))
            {
                // The member's client sends a browser user agent as Get does; downLoad.aspx finds
                // the file by group and stored name.
                member.Client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0");
                Assert.Equal("disk file", member.Get("SystemManager/system/downLoad.aspx?FileID=" + group + "&FileName=" + Uri.EscapeDataString("报告.txt")));
            }
        }

        [Fact]
        public void ImgShow_ServesByPathOnlyInsideTheAttachmentFolder()
        {
            // One file inside the attachment folder and one of the same name under App_Data,
            // outside it.
            string inside = Path.Combine(_site.SiteDir, "SelraTra/upload/file/public/dl/p1.txt");
            string outside = Path.Combine(_site.SiteDir, "App_Data/p1.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(inside));
            File.WriteAllText(inside, "attachment");
            File.WriteAllText(outside, "not an attachment");

            string d;
            // Both the absolute FileName and the site-relative URL reach the inside file; neither
            // may serve the outside one.
            Assert.Equal("attachment", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?FileName=" + Uri.EscapeDataString(inside), out d));
            Assert.Equal("attachment", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?URL=" + Uri.EscapeDataString("SelraTra/upload/file/public/dl/p1.txt"), out d));
            Assert.DoesNotContain("not an attachment", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?FileName=" + Uri.EscapeDataString(outside), out d));
            Assert.DoesNotContain("not an attachment", Get("OfficeManagement/SystemManager/system/ImgShow.aspx?URL=" + Uri.EscapeDataString("App_Data/p1.txt"), out d));

            // sized (W, H), a file that is no picture shows the NO picture of the site in its place
            Directory.CreateDirectory(Path.Combine(_site.SiteDir, "images"));
            File.WriteAllText(Path.Combine(_site.SiteDir, "images/p1-none.png"), "no picture");
            // W and H ask for a sized picture; the text file is no picture, so the page serves the
            // image NO names, here one under images. A NO that points into App_Data must not be
            // served.
            string sized = "OfficeManagement/SystemManager/system/ImgShow.aspx?FileName=" + Uri.EscapeDataString(inside) + "&W=40&H=30&NO=";
            Assert.Equal("no picture", Get(sized + "/images/p1-none.png", out d));
            Assert.DoesNotContain("not an attachment", Get(sized + "/App_Data/p1.txt", out d));
        }

        /// <summary>
        /// The group page for the System_File rows whose FileID follows.
        /// </summary>
        private const string GroupPage = "SystemManager/system/downFile.aspx?FileID=";

        /// <summary>Sends what the group page's script sends for action: its query, the page's FileID where the script adds it, then the field the script names next, with value</summary>
        private string Send(string html, string action, string value = "")
        {
            // Finds the script's quoted literal '?Action=<action>...'; the lookahead needs & or
            // the closing quote right after the action, so del does not also match delfile or
            // delfilename. Group 2 shows whether + FileID follows and group 3 holds the next
            // quoted literal. For '?Action=del&x=' + FileID + '&y=' with var FileID = 881017 and
            // value 5, the request is downFile.aspx?Action=del&x=881017&y=5.
            Match m = PageForm.Script(html, @"'(\?Action=" + action + @"(?=[&'])[^']*)'( \+ FileID)?(?: \+ '([^']*)')?");
            // FileID is read from the page's var FileID declaration only when the script appends
            // it.
            string fileID = m.Groups[2].Success ? PageForm.Script(html, @"var FileID = (\d+);").Groups[1].Value : "";
            return _site.Client.GetStringAsync("SystemManager/system/downFile.aspx" + m.Groups[1].Value + fileID + m.Groups[3].Value + value).Result;
        }

        [Fact]
        public void GroupPage_ListsItsFilesAndDeletesOne()
        {
            long group = 881000 + DateTime.Now.Second;
            // Registered without a file on disk; listing and deleting work on the record alone.
            long id = AddFile(group, "名单.txt", "upload/file/public/dl/l1.txt", null, "list");
            string html = PageForm.Get(_site.Client, GroupPage + group).Html;
            Assert.Contains("load();", html);
            Assert.DoesNotContain("找不到您要下载的文件", html);
            // The download list links each file by its encrypted, URL-encoded ID, the form
            // downFile takes.
            Assert.Contains("downFile.aspx?ID=" + HttpUtility.UrlEncode(PublicFuction.Encrypt(id.ToString())), Send(html, "getdowloadlist"));
            string edit = Send(html, "geteditlist");
            Assert.Contains("名单.txt", edit);
            Assert.Contains("class='delFile' data-id='" + id + "'", edit);
            // the edit list's 删除 sends del with the file's ID; the answer reloads the list in the page
            Assert.Contains("parent._File.Reload(", Send(html, "del", id.ToString()));
            // The del call removed the record.
            Assert.Equal(0, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_File WHERE ID=@p0", id)));
        }

        [Fact]
        public void GroupPage_DeletesByNameAndWholeGroup()
        {
            long group = 882000 + DateTime.Now.Second;
            // A name with a space tests the name encoding; the second file exists on disk so the
            // group delete can be seen removing it.
            AddFile(group, "旧 表.txt", "upload/file/public/dl/d1.txt", null, "old");
            AddFile(group, "b.txt", "upload/file/public/dl/d2.txt", "SelraTra/upload/file/public/dl/d2.txt", "kept");
            string html = PageForm.Get(_site.Client, GroupPage + group).Html;
            Assert.Contains("encodeURIComponent(escape(", html); // FileName as the handler unescapes it
            // Encodes as the page does, JScript escape and then URI encoding. Deleting by name
            // leaves b.txt as the group's only row.
            Send(html, "delfilename", Uri.EscapeDataString(Microsoft.JScript.GlobalObject.escape("旧 表.txt")));
            Assert.Equal("b.txt", PortalData.Run(_site, "SELECT FileName FROM System_File WHERE FileID=@p0", group));
            Send(html, "delfile", "1"); // 挪到回收站 checked
            // delfile with 1 removes every row of the group and the kept file on disk.
            Assert.Equal(0, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_File WHERE FileID=@p0", group)));
            Assert.False(File.Exists(Path.Combine(_site.SiteDir, "SelraTra/upload/file/public/dl/d2.txt")));
        }

        [Fact]
        public void GroupPage_AnswersSettingsAndFileIDs()
        {
            long group = 883000 + DateTime.Now.Second;
            long id = AddFile(group, "查.txt", "upload/file/public/dl/q1.txt", null, "find");
            string html = PageForm.Get(_site.Client, GroupPage + group).Html;
            // setting answers a fixed literal.
            Assert.Equal("{MaxRequestLength:4096}", Send(html, "setting"));
            // getmaxfileid answers one above the largest FileID in the table.
            Assert.Equal(PortalData.Run(_site, "SELECT MAX(FileID)+1 FROM System_File").ToString(), Send(html, "getmaxfileid"));
            Assert.Contains("\"ID\":" + id + ",", Send(html, "getfileid", Uri.EscapeDataString(Microsoft.JScript.GlobalObject.escape("查.txt"))));
            Assert.Contains("没有上传的文件", Send(html, "setfileid")); // nothing was uploaded in this session
        }

        [Fact]
        public void GroupPage_DownloadsARecording()
        {
            // Recordings sit under App_Data/BPMRecord/<UserPath>.
            string dir = Path.Combine(_site.SiteDir, "App_Data/BPMRecord/u7");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "c1.wav"), "recording");
            // The group page's form with the downloadwebservicesfile value posts FileName and
            // UserPath.
            PageForm form = PageForm.Get(_site.Client, GroupPage + "1", "//form[input[@value='downloadwebservicesfile']]");
            using (HttpResponseMessage r = form.Set("FileName", "c1.wav").Set("UserPath", "u7").Submit())
                Assert.Equal("recording", r.Content.ReadAsStringAsync().Result);

            // a recording named by its address goes there only when the address is this site's
            string own = _site.BaseUrl + "App_Data/BPMRecord/u7/c1.wav", elsewhere = "http://records.example.org/u7/c1.wav";
            // An address on this site is answered with a redirect to it; an address elsewhere gets
            // no redirect, only the not-found message.
            using (HttpResponseMessage r = form.Set("FileName", own).Submit())
                Assert.Equal(own, r.Headers.Location.AbsoluteUri);
            using (HttpResponseMessage r = form.Set("FileName", elsewhere).Submit())
            {
                Assert.Null(r.Headers.Location);
                Assert.Contains("录音文件不存在", r.Content.ReadAsStringAsync().Result);
            }
            using (var member = new Member(_site))
            {
                // downLoad.aspx keeps the same address rule for a member's client over GET.
                string down = "SystemManager/system/downLoad.aspx?Action=downloadwebservicesfile&FileName=";
                using (HttpResponseMessage r = member.Client.GetAsync(down + Uri.EscapeDataString(own)).Result)
                    Assert.Equal(own, r.Headers.Location.AbsoluteUri);
                using (HttpResponseMessage r = member.Client.GetAsync(down + Uri.EscapeDataString(elsewhere)).Result)
                {
                    Assert.Null(r.Headers.Location);
                    Assert.Contains("录音文件不存在", r.Content.ReadAsStringAsync().Result);
                }
            }
        }
    }
}
