using System;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform good-credit section of the annual report (NorsalixCreditPlatform/CreditInfoOwnerSatisfaction): achievements and awards.</summary>
    [Collection("Site")]
    public class CreditOwnerSatisfactionTests
    {
        private readonly SiteFixture _site;

        public CreditOwnerSatisfactionTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesWorksAndAwards_AndSeesThemAgain()
        {
            CreditSite member = new CreditSite(_site, "goodcredit1");
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoOwnerSatisfaction.aspx";
            PageForm form = PageForm.Get(member.Client, page + "?resourceid=9904");
            PageForm.Script(form.Html, @"CreditInfoOwnerSatisfaction\.uploadFile\(\)");
            string fileId = Regex.Match(member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction", "uploadFile", new { }), "\\d+").Value;
            form.Set("OwnerSatisfactionRate", "92.5").Set("PublicityFile", fileId).SetFile("PublicityFile", "publicity.pdf", Encoding.ASCII.GetBytes("%PDF-1.4"))
                .Set("n0_WorkName", "物业服务标准").Set("n0_WorkType", "1").Set("n0_WorkLevel", "3").Set("n0_WorkObtainDate", "2025-06-01")
                .Set("n0_AwardName", "省优秀物业项目").Set("n0_AwardParty", "省物业协会").Set("n0_AwardLevel", "2").Set("n0_AwardDate", "2025-09-10");
            Assert.Contains("\"code\":200", CreditSite.SendAsScript(form));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9904'", member.MemberID).ToString();
            Assert.Equal(92.5m, Convert.ToDecimal(member.Scalar("SELECT OwnerSatisfactionRate FROM CreditReportingMain WHERE ID=@p0", mainId)));
            Assert.Equal(3, Convert.ToInt32(member.Scalar("SELECT WorkLevel FROM CreditWork WHERE MainID=@p0", mainId)));

            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains(">物业服务标准</textarea>", shown);
            Assert.Contains(">省物业协会</textarea>", shown);
            Assert.Contains("publicity.pdf", shown);
        }
    }
}
