/*
 * Drives the credit-platform basic-information page as a member would. A pre-reporting row is
 * seeded first, and the page's upload script yields a file group ID. The form is then posted as
 * multipart with two files under that ID. Finally the saved rows and the reopened page are
 * checked. The save address is read from the page's own script, so the test follows whatever the
 * page posts to rather than a fixed URL.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform basic information of the annual report with its attachments (NorsalixCreditPlatform/CreditInfoBasicInfo).</summary>
    [Collection("Site")]
    public class CreditBasicInfoTests
    {
        private readonly SiteFixture _site;

        public CreditBasicInfoTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesBasicInfoWithAttachment()
        {
            CreditSite member = new CreditSite(_site, "basicinfo1");
            // The seeded company name and credit code are the same values the form is filled with
            // below.
            member.Scalar("INSERT INTO CreditPreReporting (CreateMemberID,CompanyName,CreditCode,ReportingStatus,CreateDate) VALUES (@p0,N'良渚物业','91330110MA2',2,GETDATE())", member.MemberID);
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoBasicInfo.aspx";
            
            PageForm form = PageForm.Get(member.Client, page + "?resourceid=9903");
            // Script only asserts that the page calls uploadFile. The Ajax call then returns text,
            // and its first run of digits is taken as the file group ID.
            PageForm.Script(form.Html, @"CreditInfoBasicInfo\.uploadFile\(\)");
            string fileId = Regex.Match(member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoBasicInfo", "uploadFile", new { }), "\\d+").Value;
            form.Set("CompanyName", "良渚物业").Set("CorporationCode", "91330110MA2").Set("Corporation", "陈一").Set("CompanyOperatingYearFile", fileId);
            // 附件框可选几个文件，一起发出
            Assert.NotNull(form.Doc.DocumentNode.SelectSingleNode("//input[@type='file'][@name='CompanyOperatingYearFile'][@multiple]"));
            MultipartFormDataContent sent = new MultipartFormDataContent();
            // Every field the page rendered goes as a text part, so the postback carries the same
            // hidden and set fields as a browser submit.
            foreach (var f in form.Fields)
                sent.Add(new StringContent(f.Value), f.Key);
            // Both files share the field name CompanyOperatingYearFile, as the multiple-file input
            // allows. The count query below expects two System_File rows under the one fileId.
            sent.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("年度经营情况")), "CompanyOperatingYearFile", "report2025.txt");
            sent.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("年度财务报表")), "CompanyOperatingYearFile", "finance2025.txt");
            string save = PageForm.Script(form.Html, "open\\(\"POST\", \"([^\"]+)\"").Groups[1].Value;
            using (HttpResponseMessage r = member.Client.PostAsync(page + save, sent).Result)
                Assert.Contains("\"I\":200", r.Content.ReadAsStringAsync().Result);
            // The saved main row is found by this member and by the resourceid the page was opened
            // with.
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9903'", member.MemberID).ToString();
            Assert.Equal("陈一", member.Scalar("SELECT Corporation FROM CreditBasicInfo WHERE MainID=@p0", mainId));
            Assert.Equal(2L, Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM System_File WHERE FileID=@p0 AND FileName IN ('report2025.txt','finance2025.txt')", fileId)));

            // Reopening by id checks that the stored values and both file names are rendered back.
            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains("value=\"陈一\"", shown);
            Assert.Contains("report2025.txt", shown);
            Assert.Contains("finance2025.txt", shown);
        }
    }
}
