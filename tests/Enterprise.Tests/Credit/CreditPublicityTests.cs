/*
 * Seeds one approved company, with its pre-report, report and rating record, and one unapproved
 * company, then queries the public rating search page with different filters. Only the approved
 * one may appear. It must also drop out when the rating or province filter does not match.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Published credit ratings searched on NorsalixCreditPlatform/CreditInfoSeach.aspx by name, province, rating and year.</summary>
    [Collection("Site")]
    public class CreditPublicityTests
    {
        private readonly SiteFixture _site;

        public CreditPublicityTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Search_FindsOnlyApprovedRatingsMatchingTheFilters()
        {
            CreditSite member = new CreditSite(_site, "nspublic1");
            // The company lists two area codes, so a province filter of 320000 matches on the
            // second one.
            member.Scalar("INSERT INTO CreditPreReporting (CreateMemberID,CompanyName,AreaCodes,ReportingStatus) VALUES (@p0,N'之江物业','330000,320000',2)", member.MemberID);
            string mainId = member.Scalar("INSERT INTO CreditReportingMain (ResourceID,CreateMemberID,CompanyName,ReportingStatus) VALUES ('2023',@p0,N'之江物业',2); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            member.Scalar("INSERT INTO CreditRatingRecord (MainID,MemberID,CreditRating,Status,NorsalixAuditDate) VALUES (@p0,@p1,'AAA',2,'2023-11-20')", mainId, member.MemberID);
            // The second company's report has status 1 and its rating record status 1, with no
            // member; it has the same rating and year as the first and must still be hidden.
            string other = member.Scalar("INSERT INTO CreditReportingMain (ResourceID,CreateMemberID,CompanyName,ReportingStatus) VALUES ('2023','0',N'未审物业',1); SELECT SCOPE_IDENTITY()").ToString();
            member.Scalar("INSERT INTO CreditRatingRecord (MainID,MemberID,CreditRating,Status,NorsalixAuditDate) VALUES (@p0,'0','AAA',1,'2023-11-20')", other);

            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoSeach.aspx";
            string all = member.Get(page + "?creditRating=AAA&year=2023&province=320000");
            Assert.Contains("之江物业", all);
            Assert.DoesNotContain("未审物业", all);
            // An AA filter excludes the AAA company even though the name filter matches it.
            Assert.DoesNotContain("之江物业", member.Get(page + "?creditRating=AA&companyName=%E4%B9%8B%E6%B1%9F"));
            // 110000 is not among the company's area codes.
            Assert.DoesNotContain("之江物业", member.Get(page + "?province=110000"));
        }
    }
}
