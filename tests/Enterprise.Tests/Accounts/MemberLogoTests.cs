/*
 * Uploads small byte arrays as multipart posts to two logo endpoints, MemberLogoBox.aspx and
 * PictureFile.aspx, each time with a file ID first handed out by an AjaxPro call of that page. It
 * checks which file names are taken, that the stored file comes back byte for byte, and that a
 * member cannot post under another member's ID.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Accounts
{
    [Collection("Site")]
    public class MemberLogoTests
    {
        private readonly SiteFixture _site;

        public MemberLogoTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The file ID is sent as a plain form part and the file as a second part under the same
        /// field name with its file name. The JSON reply's key is "code" from MemberLogoBox and
        /// "Code" from PictureFile.
        /// </summary>
        private static JObject Upload(AccountClient b, string url, string field, string fileId, string fileName, byte[] data)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new StringContent(fileId), field);
            form.Add(new ByteArrayContent(data), field, fileName);
            return JObject.Parse(b.Http.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void UploadedPicture_IsStored_AndShownAsTheMemberLogo()
        {
            // The eight-byte PNG signature plus three bytes. The test compares only bytes, so no
            // whole image is needed.
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 1, 2, 3 };
            using (AccountClient b = new AccountClient(_site))
            {
                b.Register("logo01", "pw123456");

                // GetNewFileID hands out the ID the upload must carry.
                string boxId = b.Ajax("SelraTra/", "SelraTra.MemberLogoBox", "GetNewFileID", new { });
                JObject box = Upload(b, "SelraTra/MemberLogoBox.aspx?method=save", "PictureFile", boxId, "box.png", png);
                // "message" holds the stored file's path relative to SelraTra/, which is fetched
                // and compared byte for byte.
                Assert.Equal(200, (int)box["code"]);
                Assert.Equal(png, b.Http.GetByteArrayAsync("SelraTra/" + (string)box["message"]).Result);
                // The same ID with a .txt name is refused with -1, even though the bytes are the
                // same.
                Assert.Equal(-1, (int)Upload(b, "SelraTra/MemberLogoBox.aspx?method=save", "PictureFile", boxId, "box.txt", png)["code"]);

                string logoId = b.Ajax("SelraTra/", "SelraTra.PictureFile", "uploadFile", new { });
                // An .exe name is refused before the .png upload under the same ID is taken.
                Assert.Equal(-1, (int)Upload(b, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo.exe", png)["Code"]);
                Assert.Equal(100, (int)Upload(b, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo.png", png)["Code"]);
                foreach (string page in new[] { "SelraTra/Default.aspx", "SelraTra/Association/Default.aspx" })
                {
                    // The logo's img src is resolved against the page's own address, so a relative
                    // path still reaches the file. Both pages must show the uploaded bytes.
                    string src = Regex.Match(b.Get(page).Content.ReadAsStringAsync().Result, "<img src=\"([^\"]+logo\\.png)\"").Groups[1].Value;
                    Assert.Equal(png, b.Http.GetByteArrayAsync(new System.Uri(new System.Uri(b.Http.BaseAddress, page), src)).Result);
                }
            }
        }

        /// <summary>An upper-case image extension is taken, a name without one is refused, two members' same-named logos stay apart, and one member cannot replace the other's.</summary>
        [Fact]
        public void UpperCaseImage_IsTaken_NoExtension_IsRefused_AndSameNamedLogosStayApart()
        {
            // The two arrays differ only in the last byte, so each member's stored logo can be
            // told apart.
            byte[] png1 = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 1 };
            byte[] png2 = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 2 };
            using (AccountClient b = new AccountClient(_site))
            using (AccountClient c = new AccountClient(_site))
            {
                b.Register("logo02", "pw123456");
                c.Register("logo03", "pw123456");

                string boxId = b.Ajax("SelraTra/", "SelraTra.MemberLogoBox", "GetNewFileID", new { });
                // An upper-case extension is taken.
                Assert.Equal(200, (int)Upload(b, "SelraTra/MemberLogoBox.aspx?method=save", "PictureFile", boxId, "BOX.PNG", png1)["code"]);
                // The other member posting this member's box ID is refused.
                Assert.Equal(-1, (int)Upload(c, "SelraTra/MemberLogoBox.aspx?method=save", "PictureFile", boxId, "box.png", png2)["code"]);

                string logoId = b.Ajax("SelraTra/", "SelraTra.PictureFile", "uploadFile", new { });
                // A name without an extension is refused.
                Assert.Equal(-1, (int)Upload(b, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo", png1)["Code"]);
                Assert.Equal(100, (int)Upload(b, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo.png", png1)["Code"]);
                string otherId = c.Ajax("SelraTra/", "SelraTra.PictureFile", "uploadFile", new { });
                // Both members store a file named logo.png under their own IDs.
                Assert.Equal(100, (int)Upload(c, "SelraTra/PictureFile.aspx?method=save", "FileLogo", otherId, "logo.png", png2)["Code"]);
                // the other member posting this member's logo group neither replaces its picture nor takes it; this member still replaces their own
                Assert.Equal(-1, (int)Upload(c, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo.png", png2)["Code"]);
                // The owner can still replace their own logo after the other member's attempt.
                Assert.Equal(100, (int)Upload(b, "SelraTra/PictureFile.aspx?method=save", "FileLogo", logoId, "logo.png", png1)["Code"]);

                foreach (var who in new[] { System.Tuple.Create(b, png1), System.Tuple.Create(c, png2) })
                {
                    // Each member's home must show that member's own bytes, so the two same-named
                    // files were kept apart.
                    string src = Regex.Match(who.Item1.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result, "<img src=\"([^\"]+logo\\.png)\"").Groups[1].Value;
                    Assert.Equal(who.Item2, who.Item1.Http.GetByteArrayAsync(new System.Uri(new System.Uri(who.Item1.Http.BaseAddress, "SelraTra/Default.aspx"), src)).Result);
                }
            }
        }
    }
}
