/*
 * Checks the sign-in code downloads of DownloadFile.aspx. A client without a session is refused.
 * Type 4 returns one training class's code as a JPEG and stores its file name on the class row.
 * Type 3 returns a zip holding one image per class of the meeting. The last check makes sure that
 * building the zip leaves the name stored by the type 4 request untouched.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Portal;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class DownloadFileTests
    {
        private readonly SiteFixture _site;

        public DownloadFileTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Reads a whole response as bytes through the member's logged-in client. The content type
        /// is reduced to the media type alone, or an empty string when the response sends none.
        /// </summary>
        private static byte[] GetBytes(Member m, string url, out string contentType)
        {
            using (HttpResponseMessage r = m.Client.GetAsync(url).Result)
            {
                contentType = r.Content.Headers.ContentType == null ? "" : r.Content.Headers.ContentType.MediaType;
                return r.Content.ReadAsByteArrayAsync().Result;
            }
        }

        [Fact]
        public void SignInCodesOfTrainingClassesComeAsImageAndZipAndAreKept()
        {
            using (Member m = new Member(_site))
            {
                // A fresh HttpClient carries no member cookies, so the page must answer with its
                // no-permission text instead of a file.
                Assert.Contains("您没有权限下载附件", new HttpClient().GetStringAsync(_site.BaseUrl + "SelraTra/Common/DownloadFile.aspx?type=4&ID=1").Result);

                long meeting = PortalData.AddNews(_site, "10600103", "年会");
                // SCOPE_IDENTITY gives the morning class's ID for the type 4 request; the
                // afternoon class only has to exist so the zip ends up with two entries.
                long morningClass = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName) VALUES (@p0, N'上午场'); SELECT SCOPE_IDENTITY()", meeting));
                PortalData.Run(_site, "INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName) VALUES (@p0, N'下午场')", meeting);

                string type;
                byte[] jpeg = GetBytes(m, "SelraTra/Common/DownloadFile.aspx?type=4&ID=" + morningClass, out type);
                Assert.Equal("image/jpeg", type);
                // 0xFF 0xD8 is the JPEG start-of-image marker, so this checks that the body really
                // is an image and not only that the header says so.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2).ToArray());
                string saved = Convert.ToString(PortalData.Run(_site, "SELECT QRCodeImageName FROM Register_Meeting_TrainingClass WHERE ID=@p0", morningClass));
                Assert.EndsWith(".jpg", saved);

                byte[] zipBytes = GetBytes(m, "SelraTra/Common/DownloadFile.aspx?type=3&ID=" + meeting, out type);
                // Each entry is named after its class plus .jpg; both sequences are sorted because
                // the order of entries inside the zip is not asserted.
                using (ZipArchive zip = new ZipArchive(new MemoryStream(zipBytes)))
                    Assert.Equal(new[] { "上午场.jpg", "下午场.jpg" }.OrderBy(n => n), zip.Entries.Select(e => e.FullName).OrderBy(n => n));
                // The type 3 download must not overwrite the QRCodeImageName that the type 4
                // request stored.
                Assert.Equal(saved, Convert.ToString(PortalData.Run(_site, "SELECT QRCodeImageName FROM Register_Meeting_TrainingClass WHERE ID=@p0", morningClass)));
            }
        }
    }
}
