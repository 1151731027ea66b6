using System;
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
            member.Scalar("INSERT INTO CreditPreReporting (CreateMemberID,CompanyName,CreditCode,ReportingStatus,CreateDate) VALUES (@p0,N'良渚物业','91330110MA2',2,GETDATE())", member.MemberID);
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoBasicInfo.aspx";
            
            PageForm form = PageForm.Get(member.Client, page + "?resourceid=9903");
            PageForm.Script(form.Html, @"CreditInfoBasicInfo\.uploadFile\(\)");
            string fileId = Regex.Match(member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoBasicInfo", "uploadFile", new { }), "\\d+").Value;
            form.Set("CompanyName", "良渚物业").Set("CorporationCode", "91330110MA2").Set("Corporation", "陈一")
                .Set("CompanyOperatingYearFile", fileId).SetFile("CompanyOperatingYearFile", "report2025.txt", Encoding.UTF8.GetBytes("年度经营情况"));
            Assert.Contains("\"I\":200", CreditSite.SendAsScript(form));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9903'", member.MemberID).ToString();
            Assert.Equal("陈一", member.Scalar("SELECT Corporation FROM CreditBasicInfo WHERE MainID=@p0", mainId));
            Assert.Equal("report2025.txt", member.Scalar("SELECT FileName FROM System_File WHERE FileID=@p0", fileId));

            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains("value=\"陈一\"", shown);
            Assert.Contains("report2025.txt", shown);
        }
    }
}
