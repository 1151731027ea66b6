/*
 * Checks BPMSite's UploadFile.aspx. A post without a login is redirected. A member's first upload
 * answers with a new FileID. Later uploads that carry that FileID join the same group, and a
 * second upload with the same OrderNo replaces the earlier one.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class BpmFileUploadTests
    {
        private readonly SiteFixture _site;

        public BpmFileUploadTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Sends the text as a UTF-8 file in the field named file; the caller owns the returned
        /// response and disposes it.
        /// </summary>
        private static HttpResponseMessage Upload(HttpClient client, string query, string name, string text)
        {
            var form = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes(text)), "file", name } };
            return client.PostAsync("BPMSite/XMLService/UploadFile.aspx" + query, form).Result;
        }

        [Fact]
        public void UploadFile_StoresTheFileInItsGroupAndReplacesByOrderNo()
        {
            using (HttpResponseMessage anonymous = Upload(_site.Client, "", "a.txt", "x"))
                Assert.Equal(HttpStatusCode.Found, anonymous.StatusCode); // login first

            using (var member = new Member(_site))
            {
                long fileID;
                using (HttpResponseMessage r = Upload(member.Client, "", "bpm1.txt", "first"))
                {
                    Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                    // Without a FileID the service starts a new group, and the whole body is that
                    // group's number.
                    fileID = long.Parse(r.Content.ReadAsStringAsync().Result);
                }
                using (HttpResponseMessage r = Upload(member.Client, "?FileID=" + fileID + "&OrderNo=2", "bpm2.txt", "second"))
                    Assert.Equal(fileID.ToString(), r.Content.ReadAsStringAsync().Result);
                // OrderNo 2 again, so bpm3.txt must take bpm2.txt's place instead of adding a
                // third row.
                Upload(member.Client, "?FileID=" + fileID + "&OrderNo=2", "bpm3.txt", "third").Dispose();

                // Together the two counts show the group holds exactly bpm1.txt and bpm3.txt: two
                // rows in all, both with those names.
                Assert.Equal(2, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_File WHERE FileID=@p0 AND FileName IN ('bpm1.txt','bpm3.txt')", fileID)));
                Assert.Equal(2, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_File WHERE FileID=@p0", fileID)));
            }
        }
    }
}
