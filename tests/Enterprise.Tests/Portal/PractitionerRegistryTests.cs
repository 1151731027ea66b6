using System;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class PractitionerRegistryTests
    {
        private readonly SiteFixture _site;

        public PractitionerRegistryTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void SearchPracticing_ShowsRecordsAfterVerifyAndTakesAddedInfoWithAFile()
        {
            long id = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Register_MemberPracticing (Name, EmployeeID, PostTitle, CompanyName, Status) VALUES (N'执业查询人', 'E100', '330106198001011234', N'执业物业公司', 1); SELECT SCOPE_IDENTITY()"));
            PortalData.Run(_site, "INSERT INTO Register_MemberPracticingInfo (PractID, InfoType, InfoName) VALUES (@p0, 1, N'项目经理证'); INSERT INTO Register_MemberPracticingInfo (PractID, InfoType, InfoName) VALUES (@p0, 4, N'优秀项目经理')", id);

            var verify = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/RalleDex.SearchCertificateVerify,SelraTra.ashx") { Content = new StringContent("{}", Encoding.UTF8, "text/plain") };
            verify.Headers.Add("X-AjaxPro-Method", "CertificateVerify");
            _site.Client.SendAsync(verify).Result.Dispose();
            string html = _site.Client.GetStringAsync("SearchPracticing.aspx?Name=" + Uri.EscapeDataString("执业查询人") + "&EmployeeID=E100").Result;
            Assert.Contains("项目经理证", html);
            Assert.Contains("优秀项目经理", html);
            Assert.Contains("330106********1234", html);

            Assert.Contains("\"code\":\"-100\"", _site.Client.GetStringAsync("SearchPracticing.aspx?action=checkcardid&PractID=" + id + "&CardID=1").Result);
            Assert.Contains("\"code\":\"200\"", _site.Client.GetStringAsync("SearchPracticing.aspx?action=checkcardid&PractID=" + id + "&CardID=330106198001011234").Result);

            var form = new MultipartFormDataContent
            {
                { new StringContent("addinfo"), "action" }, { new StringContent(id.ToString()), "PractID" }, { new StringContent("2"), "InfoType" },
                { new StringContent("2024-05-01"), "InfoDate" }, { new StringContent(Uri.EscapeDataString("消防培训")), "InfoName" }, { new StringContent("13800001234"), "InfoMobile" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes("proof")), "file1", "proof.txt" },
            };
            using (HttpResponseMessage r = _site.Client.PostAsync("SearchPracticing.aspx", form).Result)
                Assert.Contains("\"code\":\"200\"", r.Content.ReadAsStringAsync().Result);
            Assert.Equal("proof.txt", PortalData.Run(_site, "SELECT F.FileName FROM Register_MemberPracticingInfoTemp T JOIN System_File F ON F.FileID=T.InfoFileID WHERE T.PractID=@p0 AND T.InfoName=N'消防培训'", id));
        }
    }
}
