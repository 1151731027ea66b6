/*
 * Smoke-tests pages that only have to render. One list of anonymous pages goes through the shared
 * client, and one list of member pages goes through a logged-in Member. Each page is checked only
 * for a success status, with the body put into the failure message.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Portal;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class ThemeAndNewsTests
    {
        private readonly SiteFixture _site;

        public ThemeAndNewsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Fetches through the shared site client and returns the body. On a non-success status it
        /// fails with the URL and body.
        /// </summary>
        private string Get(string url)
        {
            using (HttpResponseMessage r = _site.Client.GetAsync(url).Result)
            {
                string body = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.IsSuccessStatusCode, url + ": " + body);
                return body;
            }
        }

        [Fact]
        public void PagesWithNoJobOfTheirOwnOpen()
        {
            // These pages are only required to open; nothing in their content is checked.
            foreach (string url in new[] { "SelraTra/RetakePassword.aspx", "SelraTra/RetakePassword_Cre.aspx", "SelraTra/RetakePassword_Norsalix.aspx", "MovPerson/web/default.aspx",
                "NorsalixForum/Default.aspx", "SelraTra/DefencePage.aspx", "SelraTra/Association/EnterMeetingPromise.aspx", "SelraTra/Welfare/GetWelfare1.aspx", "SelraTra/PrireVan/QuaderioNotice.aspx" })
                Get(url);
            // The second list needs a logged-in session, so it uses the member's own client
            // instead of Get.
            using (Member m = new Member(_site))
            {
                foreach (string url in new[] { "SelraTra/StudyCentre.aspx", "SelraTra/StudyCentreDetail.aspx", "SelraTra/Activity/Notice.aspx" })
                {
                    using (HttpResponseMessage r = m.Client.GetAsync(url).Result)
                        Assert.True(r.IsSuccessStatusCode, url + ": " + r.Content.ReadAsStringAsync().Result);
                }
            }
        }
        /// <summary>
        /// Posts text as a UTF-8 file in the file1 field of a multipart form to the BPM upload
        /// service. It returns the trimmed answer and fails on a non-success status.
        /// </summary>
        private static string Upload(Member m, string query, string name, string text)
        {
            using (var form = new MultipartFormDataContent())
            {
                form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(text)), "file1", name);
                using (HttpResponseMessage r = m.Client.PostAsync("BPMSite/XMLService/UploadFile.aspx" + query, form).Result)
                {
                    string body = r.Content.ReadAsStringAsync().Result;
                    Assert.True(r.IsSuccessStatusCode, body);
                    return body.Trim();
                }
            }
        }
    }
}
