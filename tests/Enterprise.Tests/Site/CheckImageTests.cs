/*
 * Fetches the check image and checks both halves of it. The image must be 90 by 25 with something
 * drawn on it, and it must come with a cookie that PublicFuction.Decrypt turns into a
 * four-character code of digits and capitals.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests.Site
{
    [Collection("Site")]
    public class CheckImageTests
    {
        private readonly SiteFixture _site;

        public CheckImageTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void MakeCheckImage_DrawsFourCharacterCodeAndKeepsItInCookie()
        {
            System.Net.Http.HttpResponseMessage response = _site.Client.GetAsync("MakeCheckImage.aspx").Result;
            byte[] body = response.Content.ReadAsByteArrayAsync().Result;
            // On failure the message carries the body as text, so the server's error page appears
            // in the test output.
            Assert.True(response.IsSuccessStatusCode, System.Text.Encoding.UTF8.GetString(body));

            using (Bitmap bmp = new Bitmap(new MemoryStream(body)))
            {
                Assert.Equal(90, bmp.Width);
                Assert.Equal(25, bmp.Height);
                // Counts pixels darker than 0.9 brightness; more than 20 of them is taken as a
                // drawn code.
                int dark = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.9f) dark++;
                Assert.True(dark > 20, "no code drawn on the image");
            }
            // The cookie lands in the fixture's shared container; Single fails if the answer set
            // no such cookie or the jar holds two.
            Cookie cookie = _site.Cookies.GetCookies(new System.Uri(_site.BaseUrl)).Cast<Cookie>().Single(c => c.Name == "LastCHKCODE");
            string code = PublicFuction.Decrypt(cookie.Value);
            Assert.Matches("^[0-9A-Z]{4}$", code);
        }
    }
}
