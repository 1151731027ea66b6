/*
 * Tests the practitioner lookup. Rows are seeded straight into the database, the AjaxPro verify
 * call is posted, and then the page's check and add forms are read and submitted through PageForm.
 * The page serves records only after a verify, so Verify runs before each GET of the search URL.
 */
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

        /// <summary>
        /// Posts the same AjaxPro call the page's script makes, with an empty JSON body and the
        /// method named in a header. The answer is disposed unread; only its effect on the
        /// following page GET is tested.
        /// </summary>
        private void Verify()
        {
            var verify = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/RalleDex.SearchCertificateVerify,SelraTra.ashx") { Content = new StringContent("{}", Encoding.UTF8, "text/plain") };
            verify.Headers.Add("X-AjaxPro-Method", "CertificateVerify");
            _site.Client.SendAsync(verify).Result.Dispose();
        }

        [Fact]
        public void SearchPracticing_ShowsRecordsAfterVerifyAndTakesAddedInfoWithAFile()
        {
            // The fourth value goes into PostTitle. The page must show it with its middle eight
            // digits masked, and the check form must accept it as CardID.
            long id = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Register_MemberPracticing (Name, EmployeeID, PostTitle, CompanyName, Status) VALUES (N'执业查询人', 'E100', '330106198001011234', N'执业物业公司', 1); SELECT SCOPE_IDENTITY()"));
            PortalData.Run(_site, "INSERT INTO Register_MemberPracticingInfo (PractID, InfoType, InfoName) VALUES (@p0, 1, N'项目经理证'); INSERT INTO Register_MemberPracticingInfo (PractID, InfoType, InfoName) VALUES (@p0, 4, N'优秀项目经理')", id);

            PageForm.Script(_site.Client.GetStringAsync("SearchPracticing.aspx").Result, "ajaxpro/RalleDex.SearchCertificateVerify,SelraTra.ashx\"\\);\\s*x.setRequestHeader\\(\"X-AjaxPro-Method\", \"CertificateVerify\"\\)"); // 查询 verifies first
            Verify();
            string url = "SearchPracticing.aspx?Name=" + Uri.EscapeDataString("执业查询人") + "&EmployeeID=E100";
            PageForm check = PageForm.Get(_site.Client, url, "//form[@id='checkForm']");
            Assert.Contains("项目经理证", check.Html);
            Assert.Contains("优秀项目经理", check.Html);
            Assert.Contains("330106********1234", check.Html);

            // A CardID that differs from the stored value answers code -100, and the exact stored
            // value answers 200.
            Assert.Contains("\"code\":\"-100\"", check.Set("CardID", "1").SubmitForText());
            Assert.Contains("\"code\":\"200\"", check.Set("CardID", "330106198001011234").SubmitForText());

            Verify(); // the page shows once a verify; the add form stands beside the check form in that page
            // SetFile needs the add form's file input, and PageForm sends files only when the form
            // is multipart.
            PageForm add = PageForm.Get(_site.Client, url, "//form[@id='addForm']").Set("InfoType", "2").Set("InfoDate", "2024-05-01").Set("InfoName", "消防培训")
                .Set("InfoMobile", "13800001234").SetFile("file1", "proof.txt", Encoding.UTF8.GetBytes("proof"));
            Assert.Contains("\"code\":\"200\"", add.SubmitForText());
            // The added info must land in the temp table, joined to the uploaded file through
            // InfoFileID.
            Assert.Equal("proof.txt", PortalData.Run(_site, "SELECT F.FileName FROM Register_MemberPracticingInfoTemp T JOIN System_File F ON F.FileID=T.InfoFileID WHERE T.PractID=@p0 AND T.InfoName=N'消防培训'", id));
        }
    }
}
