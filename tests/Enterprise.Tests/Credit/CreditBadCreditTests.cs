using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform bad-credit list of the annual report (NorsalixCreditPlatform/CreditInfoBadCredit).</summary>
    [Collection("Site")]
    public class CreditBadCreditTests
    {
        private readonly SiteFixture _site;

        public CreditBadCreditTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesBadCreditRows_AndSeesThemAgain()
        {
            CreditSite member = new CreditSite(_site, "badcredit1");
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoBadCredit.aspx";
            Assert.Contains("\"status\":200", member.Post(page + "?method=save", "resourceid", "9902", "status", "4",
                "0_BadName", "消防通道堵塞", "0_BadBehavior", "占用消防通道", "0_BadBehaviorType", "安全", "0_BadHandlingAuthority", "区住建局",
                "0_BadProcessingDate", "2025-03-01", "0_BadProcessingValidityPeriod", "2026-03-01", "0_BadDeduction", "2",
                "3_BadName", "未公示收费", "3_BadDeduction", "1.5"));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9902'", member.MemberID).ToString();
            Assert.Equal(3.5m, Convert.ToDecimal(member.Scalar("SELECT SUM(BadDeduction) FROM CreditBadCredit WHERE MainID=@p0", mainId)));

            // 再次保存整表替换
            member.Post(page + "?method=save&id=" + mainId, "resourceid", "9902", "1_BadName", "未公示收费", "1_BadDeduction", "1.5");
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT COUNT(*) FROM CreditBadCredit WHERE MainID=@p0", mainId)));
            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains(">未公示收费</textarea>", shown);
            Assert.DoesNotContain("消防通道堵塞", shown);
        }
    }
}
