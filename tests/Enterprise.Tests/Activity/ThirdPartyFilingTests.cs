/*
 * Tests third-party agency filings by posting multipart forms straight to the ThirdParty pages.
 * Submit first asks a page's AjaxPro uploadFile method for a file group and hands it to
 * SubmitInGroup. SubmitInGroup posts the given field pairs and the group under ReportingFile, with
 * an optional small PDF body under the same name, to the page's save method. Agency and business
 * rows are seeded by SQL. The tests then check stored status and file names, the one-file limit,
 * login redirects, the region lookup, and that another member's save naming a foreign ID is
 * refused.
 */
using System;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ThirdPartyFilingTests
    {
        private readonly SiteFixture _site;

        public ThirdPartyFilingTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// query is appended after "method=save", as in "&amp;ID=5". A null fileName posts the
        /// group with no file part.
        /// </summary>
        private string Submit(string page, string query, string fileName, params string[] fields)
        {
            // AjaxPro takes the page type in the path and the method name in the X-AjaxPro-Method
            // header; the body is an empty JSON object.
            HttpRequestMessage call = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/SelraTra.ThirdParty." + page + ",SelraTra.ashx") { Content = new StringContent("{}") };
            call.Headers.Add("X-AjaxPro-Method", "uploadFile");
            string fileId;
            using (HttpResponseMessage r = _site.Client.SendAsync(call).Result)
                fileId = System.Text.RegularExpressions.Regex.Match(r.Content.ReadAsStringAsync().Result, "\\d+").Value;
            return SubmitInGroup(page, query, fileId, fileName, fields);
        }

        private string SubmitInGroup(string page, string query, string fileId, string fileName, params string[] fields)
        {
            using (MultipartFormDataContent form = new MultipartFormDataContent())
            {
                // fields holds name and value pairs. A trailing name without a value is skipped
                // because the loop needs i + 1 < Length: ["A", "1", "B"] adds only A=1.
                for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), fields[i]);
                form.Add(new StringContent(fileId), "ReportingFile");
                // The file part shares the ReportingFile name with the group field and follows it
                // in the body.
                if (fileName != null) form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("%PDF-1.4")), "ReportingFile", fileName);
                // The answer body is returned whatever the status code, so the tests can match
                // refusal messages.
                return _site.Client.PostAsync("SelraTra/ThirdParty/" + page + ".aspx?method=save" + query, form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void Agency_FilesSignedFormWithUpperCaseExtension_ASecondFormIsRefusedUnstored()
        {
            ActivitySite.RegisterAndLogIn(_site, "thirdparty2");
            // The member row is found by the register ID just used to log in, so the agency can be
            // seeded under it.
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Member WHERE RegisterID='thirdparty2'"));
            long agencyId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyThirdParty (MemberID, WorkCompany, Status) VALUES (" + memberId + ", N'滨江测评中心', 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // An upper-case .PDF extension must still be accepted with Code 100.
            Assert.Contains("\"Code\":100", Submit("HzThirdPartyFile", "", "SIGNED.PDF"));
            // The group is read back from the agency row because Submit does not return the ID it
            // obtained.
            string group = Convert.ToString(ActivitySite.Sql(_site, "SELECT ReportingFileID FROM Register_CompanyThirdParty WHERE ID=" + agencyId));
            // the page posts the stored form's group again: a second file is refused and not stored
            Assert.Contains("申报表最多只能上传一个文件", SubmitInGroup("HzThirdPartyFile", "", group, "again.pdf"));
            Assert.Equal(1, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(1) FROM System_File WHERE FileID=" + group)));
            Assert.Contains("SIGNED.PDF", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdPartyFile.aspx").Result);
        }

        [Fact]
        public void Agency_FilesInfoAndBusinessWithSignedForm()
        {
            ActivitySite.RegisterAndLogIn(_site, "thirdparty1");
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Member WHERE RegisterID='thirdparty1'"));
            long agencyId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyThirdParty (MemberID, WorkCompany, Status) VALUES (" + memberId + ", N'杭州测评服务中心', 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            long businessId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyThirdPartyBusiness (ThirdPartyID, MemberID, WorkCompany, Status) VALUES (" + agencyId + ", " + memberId + ", N'西湖小区满意度测评', 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));

            // Posting only a group, with no file, must ask for the signed scan and not count as
            // filed.
            Assert.Contains("请上传申报表盖章扫描件", Submit("HzThirdPartyFile", "", null));
            Assert.Contains("\"Code\":100", Submit("HzThirdPartyFile", "", "signed.pdf"));
            // A successful filing moves the agency from the seeded Status 0 to 1.
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_CompanyThirdParty WHERE ID=" + agencyId)));
            Assert.Contains("signed.pdf", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdPartyFile.aspx").Result);

            string info = _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdParty.aspx").Result;
            Assert.Contains("value=\"杭州测评服务中心\"", info);
            // without a login both forms send one to log in, also when the address names the file post
            HttpClient anon = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl) };
            foreach (string p in new[] { "HzThirdParty.aspx?method=postFile&id=" + agencyId, "HzThirdPartyBusiness.aspx?method=postFile&ID=" + businessId })
                Assert.Equal(System.Net.HttpStatusCode.Found, anon.GetAsync("SelraTra/ThirdParty/" + p).Result.StatusCode);
            // a region select changed: the page's Member.AddressChange asks the page for the areas under the chosen one, the next select's options
            string ask = PageForm.Script(info, "AddressChange: function[\\s\\S]*?x.open\\('GET', '(\\?method=\\w+)&name=' \\+ encodeURIComponent\\(select.value\\) \\+ '&dname=' \\+").Groups[1].Value;
            Assert.Contains("<option value='杭州市'>", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdParty.aspx" + ask + "&name=" + Uri.EscapeDataString("浙江省") + "&dname=" + Uri.EscapeDataString("城市")).Result);

            // The three field pairs go into the business filing alongside the signed form, and the
            // row's values and status are checked next.
            Assert.Contains("\"Code\":100", Submit("HzThirdPartyBusinessFile", "&ID=" + businessId, "business.pdf", "EvaluateFullName", "西湖区住建局", "EvaluateSatisfaction", "95%", "EvaluateDate", "2026-05-01"));
            Assert.Equal("西湖区住建局", ActivitySite.Sql(_site, "SELECT EvaluateFullName FROM Register_CompanyThirdPartyBusiness WHERE ID=" + businessId));
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_CompanyThirdPartyBusiness WHERE ID=" + businessId)));
            Assert.Contains("value=\"西湖区住建局\"", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdPartyBusiness.aspx?ID=" + businessId).Result);

            // another member saving with this filing's ID in the address leaves it as it was
            string group = Convert.ToString(ActivitySite.Sql(_site, "SELECT ReportingFileID FROM Register_CompanyThirdPartyBusiness WHERE ID=" + businessId));
            // From here the shared client acts as thirdparty3, who owns neither the agency nor the
            // business row.
            ActivitySite.RegisterAndLogIn(_site, "thirdparty3");
            // The post names the business ID and its stored group without a file, and must answer
            // 记录不存在 instead of saving.
            Assert.Contains("记录不存在", SubmitInGroup("HzThirdPartyBusinessFile", "&ID=" + businessId, group, null, "EvaluateFullName", "别家单位"));
            Assert.Equal("西湖区住建局", ActivitySite.Sql(_site, "SELECT EvaluateFullName FROM Register_CompanyThirdPartyBusiness WHERE ID=" + businessId));
            // The business page for that ID must not show the owner's data to the other member.
            Assert.DoesNotContain("西湖区住建局", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdPartyBusiness.aspx?ID=" + businessId).Result);
            Assert.DoesNotContain("杭州测评服务中心", _site.Client.GetStringAsync("SelraTra/ThirdParty/HzThirdParty.aspx?id=" + agencyId).Result); // nor the agency's information
        }
    }
}
