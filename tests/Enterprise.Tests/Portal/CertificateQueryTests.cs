/*
 * Drives the public certificate and project-manager archive pages end to end over HTTP against the
 * shared running site. It seeds rows straight into the database through PortalData.Run and reads
 * generated codes and queued messages back the same way. Each test scrapes URLs and AJAX method
 * names from the page's own markup and script with regular expressions, then replays the browser's
 * requests in the same order. The fixture client's cookies carry the session from one request to
 * the next, which is why the verify call has to come before the query. Assertions check how ID and
 * phone numbers are masked in the rendered pages.
 */
using System;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    /// <summary>
    /// Joins the Site collection, so every test class in it shares one started site and its
    /// database instead of starting one per class.
    /// </summary>
    [Collection("Site")]
    public class CertificateQueryTests
    {
        private readonly SiteFixture _site;

        public CertificateQueryTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Walks the whole certificate lookup: an unverified query bounces, verification unlocks a
        /// masked result, an SMS code is sent once and throttled, and the right code leads to the
        /// full certificate and its QR image.
        /// </summary>
        [Fact]
        public void Certificate_FoundAfterVerifyAndShownAfterSmsCode()
        {
            // Seeds one certificate and keeps its new identity so the code page URL and QR image
            // path can be built from it; the PostTitle column receives the ID number that the
            // masking assertions compare against.
            long id = Convert.ToInt64(PortalData.Run(_site, @"INSERT INTO Register_Certificate (CertificateType, CertificateLevel, CertificateNumber, OwnerCertificateNO, OwnerName, PostTitle, CompanyName, MobilePhone, CertificateValidBeginDate, CertificateValidEndDate, CertStatus)
                VALUES ('010001', N'中级', 'ZS2021001', 'OC001', N'证书查询人', '330106198001011234', N'证书物业公司', '13800001234', '2021-03-15', '2026-03-14', 1); SELECT SCOPE_IDENTITY()"));
            // 查询: the page's script verifies first, then opens the page with the conditions typed into its form
            PageForm form = PageForm.Get(_site.Client, "SearchCertificate.aspx").Set("OwnerName", "证书查询人").Set("PostTitle", "330106198001011234");
            // Captures three groups from the script that follows the field-name array: the URL the
            // AJAX POST goes to, the X-AjaxPro-Method name, and the location the browser is sent
            // to once the call loads.
            var call = PageForm.Script(form.Html, @"\[""OwnerName"", ""OwnerCertificateNO"", ""PostTitle""[\s\S]*?x\.open\(""POST"", ""([^""]+)""\);\s*x\.setRequestHeader\(""X-AjaxPro-Method"", ""(CertificateVerify)""\);\s*x\.onload = function \(\) \{ location\.href = ""([^""]+)""");
            // Only OwnerName is escaped, since the PostTitle value is plain digits.
            string query = call.Groups[3].Value + "OwnerName=" + Uri.EscapeDataString(form["OwnerName"]) + "&PostTitle=" + form["PostTitle"];

            using (HttpResponseMessage r = _site.Client.GetAsync(query).Result) // not verified: back to the empty form
                Assert.EndsWith("/SearchCertificate.aspx", r.Headers.Location.OriginalString);
            // Replays the verify call with an empty JSON body; its reply is discarded because only
            // its effect on the session matters, shown by the same query now returning the
            // certificate.
            var verify = new HttpRequestMessage(HttpMethod.Post, call.Groups[1].Value) { Content = new StringContent("{}", Encoding.UTF8, "text/plain") };
            verify.Headers.Add("X-AjaxPro-Method", call.Groups[2].Value);
            _site.Client.SendAsync(verify).Result.Dispose();
            string found = _site.Client.GetStringAsync(query).Result;
            Assert.Contains("ZS2021001", found);
            // The 18-character ID number keeps its first six and last four characters, with eight
            // stars in between.
            Assert.Contains("330106********1234", found);

            // 查看证书 opens the code page: 发送验证码 (Code=2) posts the form's box, the form itself (Code=3) checks the code
            PageForm codePage = PageForm.Get(_site.Client, "SearchCertificateVerifyCode.aspx?CertID=" + id);
            // On the code page the 11-digit phone keeps three leading and three trailing digits
            // around six stars.
            Assert.Contains("138******234", codePage.Html);
            // The send URL sits HTML-encoded inside a post(this.form, '...') call in the markup,
            // so it is decoded before use.
            string send = System.Net.WebUtility.HtmlDecode(PageForm.Script(codePage.Html, @"post\(this\.form, '([^']+)'\)").Groups[1].Value);
            // Posts the page's current fields to the send URL, and the test expects Code 100 in
            // the JSON reply.
            using (HttpResponseMessage r = _site.Client.PostAsync(send, new FormUrlEncodedContent(codePage.Fields)).Result)
                Assert.Contains("\"Code\":100", r.Content.ReadAsStringAsync().Result);
            // Reads the generated code back from the certificate row instead of intercepting an
            // SMS, then checks that exactly one queued message carries it in the expected text.
            string code = (string)PortalData.Run(_site, "SELECT VerificationCode FROM Register_Certificate WHERE ID=@p0", id);
            Assert.Equal(1, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_SendMessage WHERE Mobile='13800001234' AND Content=@p0", "您的证书查询码为" + code + "，30分钟内有效。")));
            // a second send at once is refused and queues no message
            using (HttpResponseMessage r = _site.Client.PostAsync(send, new FormUrlEncodedContent(codePage.Fields)).Result)
                Assert.Equal("验证码已发送，请60秒后再试", Newtonsoft.Json.Linq.JObject.Parse(r.Content.ReadAsStringAsync().Result).Value<string>("Message"));
            // Counting every message to the phone, not just those with the code, proves that the
            // refused send queued nothing.
            Assert.Equal(1, Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM System_SendMessage WHERE Mobile='13800001234'")));

            // A wrong code returns text containing the error; the right code returns JSON whose
            // Message is the certificate id to show.
            Assert.Contains("验证码错误", codePage.Set("VerificationCode", "x").SubmitForText());
            string certID = Newtonsoft.Json.Linq.JObject.Parse(codePage.Set("VerificationCode", code).SubmitForText()).Value<string>("Message");
            // The show URL prefix comes from the script that redirects on success, and the Message
            // is escaped the way encodeURIComponent would escape it.
            string shown = PageForm.Script(codePage.Html, @"location\.href = '(CertificateShow\.aspx\?CertID=)' \+ encodeURIComponent\(r\.Message\)").Groups[1].Value;
            string show = _site.Client.GetStringAsync(shown + Uri.EscapeDataString(certID)).Result;
            Assert.Contains("证书查询人", show);
            // The start date must be written out in Chinese numerals.
            Assert.Contains("二〇二一年三月十五日", show);
            // The QR image is named by the seeded id followed by the certificate number, under the
            // upload folder.
            Assert.Contains("src=\"/Upload/Certificate/CertQRCode/" + id + "ZS2021001.jpg\"", show);
            // Decodes the image with the QR helper on MeetingSite and follows the URL it holds,
            // which must lead to a page naming the holder.
            string qr = Meeting.MeetingSite.DecodeQr(_site.Client.GetByteArrayAsync("Upload/Certificate/CertQRCode/" + id + "ZS2021001.jpg").Result);
            Assert.Contains("证书查询人", _site.Client.GetStringAsync(qr).Result);
        }

        /// <summary>
        /// Seeds an archive row, finds it through the member search page's project-name search,
        /// then checks that the detail page masks the ID and phone.
        /// </summary>
        [Fact]
        public void MemberCertificateSearch_FindsProjectManagersAndShowsTheArchiveMasked()
        {
            long id = Convert.ToInt64(PortalData.Run(_site, @"INSERT INTO Register_ProjectManagerArchive (ProjectName, ProjectManagerName, PropertyManagementCompany, HoldCertificate, CardId, PhoneNumber, BirthDate)
                VALUES (N'档案查询花园', N'档案经理', N'档案物业公司', 'PM001', '330106198001011234', '13800001234', '1980-01-01'); SELECT SCOPE_IDENTITY()"));
            string url = "MemberCertificateSearch.aspx?certificateType=030001";
            string html = _site.Client.GetStringAsync(url).Result;
            // Builds the WebForms postback by hand: the page's view state, the search type, a key
            // that is a prefix of the seeded project name, and the button name so the server
            // raises its click.
            var form = new System.Collections.Generic.Dictionary<string, string>
            {
                ["__VIEWSTATE"] = System.Text.RegularExpressions.Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value,
                ["selSearchType"] = "projectName",
                ["txtSearchKey"] = "档案查询",
                ["btnSearchM"] = "查询",
            };
            // Event validation is sent only when the page renders it.
            var ev = System.Text.RegularExpressions.Regex.Match(html, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"");
            if (ev.Success) form["__EVENTVALIDATION"] = ev.Groups[1].Value;
            string list;
            using (HttpResponseMessage r = _site.Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                list = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("ProjectManagerArchiveInfo.aspx?id=" + id, list);

            string archive = _site.Client.GetStringAsync("ProjectManagerArchiveInfo.aspx?id=" + id).Result;
            Assert.Contains("档案经理", archive);
            Assert.Contains("330106********1234", archive);
            // Here the phone keeps three leading and four trailing digits, unlike the
            // three-and-three form on the certificate code page.
            Assert.Contains("138****1234", archive);
        }

        [Fact]
        public void ProjectManagerArchive_UnknownIdAnswersNotFound()
        {
            // Asks for id 0 and expects a 404 status rather than a rendered page.
            using (HttpResponseMessage r = _site.Client.GetAsync("ProjectManagerArchiveInfo.aspx?id=0").Result)
                Assert.Equal(System.Net.HttpStatusCode.NotFound, r.StatusCode);
        }
    }
}
