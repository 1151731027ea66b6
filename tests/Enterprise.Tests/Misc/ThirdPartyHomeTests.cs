/*
 * Checks the third-party home page for a member turned into a third-party company. The page must
 * show the notice text and the member's agency and business filings. Its menu link appears only
 * once the allowed-type parameters are set. All values under ParamTypeID 1055400520 are shared
 * site settings, so finally clears them whatever the asserts do.
 */
using System;
using Enterprise.Tests.Activity;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class ThirdPartyHomeTests
    {
        private readonly SiteFixture _site;

        public ThirdPartyHomeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void ThirdPartyHome_ShowsNoticeAndTheMembersFilings_AndMenuLinkForAllowedTypes()
        {
            ActivitySite.RegisterAndLogIn(_site, "thirdpartyhome");
            // The update and the ID lookup run in one batch; MemberType 3 and CompanyType 21 are
            // the values the later parameter update lists.
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "UPDATE Register_Member SET MemberType=3, CompanyType='21' WHERE RegisterID='thirdpartyhome' SELECT ID FROM Register_Member WHERE RegisterID='thirdpartyhome'"));
            // Status 2 is the agency state whose row the page must render with its status text.
            long agencyId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyThirdParty (MemberID, WorkCompany, Status) VALUES (" + memberId + ", N'滨江测评中心', 2) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyThirdPartyBusiness (ThirdPartyID, MemberID, WorkCompany, EvaluateFullName, Status) VALUES (" + agencyId + ", " + memberId + ", N'滨江小区测评', N'滨江区住建局', 1)");
            // Only the notice text is set here, and without the type lists the page must still not
            // contain its own menu link.
            ActivitySite.Sql(_site, "UPDATE System_ParamValue SET ParamValue=N'第三方机构须先备案机构信息' WHERE ParamTypeID=1055400520 AND ParamValueID='1'");
            try
            {
                Assert.DoesNotContain("ThirdParty/Default.aspx", _site.Client.GetStringAsync("SelraTra/ThirdParty/Default.aspx").Result);
                // ParamValueID 7 gets 1,3 and 8 gets 21; with the member at type 3 and company
                // type 21, the link must now appear.
                ActivitySite.Sql(_site, "UPDATE System_ParamValue SET ParamValue=CASE ParamValueID WHEN '7' THEN '1,3' ELSE '21' END WHERE ParamTypeID=1055400520 AND ParamValueID IN ('7','8')");
                string page = _site.Client.GetStringAsync("SelraTra/ThirdParty/Default.aspx").Result;
                Assert.Contains("ThirdParty/Default.aspx\">第三方机构", page);
                Assert.Contains("第三方机构须先备案机构信息", page);
                Assert.Contains("data-count=\"1\"", page);
                // The agency name must be followed by two empty cells and then the status text in
                // the same table row.
                Assert.Contains("滨江测评中心</td><td></td><td></td><td>审核通过", page);
                Assert.Contains("滨江区住建局", page);
                // The business filing with Status 1 must show its own status text.
                Assert.Contains("待审核", page);
            }
            finally
            {
                // Empties every value of the parameter type, not only the ones set above, so later
                // tests start with no notice and no allowed types.
                ActivitySite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='' WHERE ParamTypeID=1055400520");
            }
        }
    }
}
