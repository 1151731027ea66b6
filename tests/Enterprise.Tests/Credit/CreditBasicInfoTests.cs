using System;
using System.Net.Http;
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
            member.Scalar("INSERT INTO CreditPreReporting (CreateMemberID,CompanyName,CreditCode,ReportingStatus,CreateDate) VALUES (@p0,N'良渚物业','91330110MA2',2,GETDATE())", member.MemberID);
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoBasicInfo.aspx";
            Assert.Contains("91330110MA2", member.Get(page + "?resourceid=9903"));

            var form = new MultipartFormDataContent();
            foreach (string[] f in new[] { new[] { "resourceid", "9903" }, new[] { "status", "4" }, new[] { "CompanyName", "良渚物业" }, new[] { "CorporationCode", "91330110MA2" },
                new[] { "Corporation", "陈一" }, new[] { "EvaluationApplyForJob", "物业管理" }, new[] { "CompanyOperatingYearFile", "7301" } })
                form.Add(new StringContent(f[1], Encoding.UTF8), f[0]);
            form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("年度经营情况")), "CompanyOperatingYearFile", "report2025.txt");
            string saved;
            using (HttpResponseMessage r = member.Client.PostAsync(page + "?method=save", form).Result)
                saved = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("\"I\":200", saved);
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9903'", member.MemberID).ToString();
            Assert.Equal("陈一", member.Scalar("SELECT Corporation FROM CreditBasicInfo WHERE MainID=@p0", mainId));
            Assert.Equal("report2025.txt", member.Scalar("SELECT FileName FROM System_File WHERE FileID=7301"));

            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains("value=\"陈一\"", shown);
            Assert.Contains("report2025.txt", shown);
        }
    }
}
