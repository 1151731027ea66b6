using System;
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
            Assert.Contains("\"code\":200", member.Post(page + "?method=save", "resourceid", "9904", "status", "4", "OwnerSatisfactionRate", "92.5",
                "0_WorkName", "物业服务标准", "0_WorkType", "1", "0_WorkLevel", "3", "0_WorkAchievement", "主编地方标准", "0_WorkObtainDate", "2025-06-01",
                "0_AwardName", "省优秀物业项目", "0_AwardParty", "省物业协会", "0_AwardType", "项目", "0_AwardLevel", "2", "0_AwardDate", "2025-09-10"));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9904'", member.MemberID).ToString();
            Assert.Equal(92.5m, Convert.ToDecimal(member.Scalar("SELECT OwnerSatisfactionRate FROM CreditReportingMain WHERE ID=@p0", mainId)));
            Assert.Equal(3, Convert.ToInt32(member.Scalar("SELECT WorkLevel FROM CreditWork WHERE MainID=@p0", mainId)));

            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains(">物业服务标准</textarea>", shown);
            Assert.Contains(">省物业协会</textarea>", shown);
            Assert.Contains("2025-09-10", shown);
        }
    }
}
