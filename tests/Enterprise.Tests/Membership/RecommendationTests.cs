/*
 * Drives the council application flow for one Member session. The member first registers a company
 * with MemberType 2. An application posted while its status row is still unchanged is refused.
 * Once that status is forced to 6, the same save succeeds and the recommendation form opens with
 * the company name filled in. Every step after the first post is keyed by the StatusID read back
 * from Register_CompanyMember.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class RecommendationTests
    {
        private readonly SiteFixture _site;

        public RecommendationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>A formal member of type 2 is offered the council application, saves it, and the recommendation form opens prefilled.</summary>
        [Fact]
        public void CouncilApplication_SavedAndFormOpensPrefilled()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "理事申请公司", "MemberType", "2");
                // StatusID links the company row to its status row, and both the save posts and
                // the CouncilID lookup below depend on it.
                long statusId = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID));

                string refused = m.Post("SelraTra/Association/StandingMemberGeneral.aspx?method=save", "StatusID", statusId.ToString(), "MemberType", "5");
                Assert.Contains("正式会员才能申请", refused);

                // The status is written straight to the table, so the refusal check above has to
                // run before this update; after it, the same post succeeds.
                m.Scalar("Update Register_CompanyMember_Status Set Status=6 Where ID=@p0", statusId);
                Assert.Contains("data-gstate=\"5\"", m.Get("SelraTra/Association/StandingMemberGeneral.aspx"));
                string saved = m.Post("SelraTra/Association/StandingMemberGeneral.aspx?method=save", "StatusID", statusId.ToString(), "MemberType", "5");
                Assert.Contains("\"Code\":100", saved);
                // The save answer must carry this CouncilID as its Summary, and the form URL below
                // is built from the same ID.
                long id = Convert.ToInt64(m.Scalar("Select CouncilID From Register_CompanyMember Where StatusID=@p0", statusId));
                Assert.Contains("\"Summary\":\"" + id + "\"", saved);

                string form = m.Get("SelraTra/Association/StandingMemberAddNorsalix.aspx?ID=" + id);
                Assert.Contains("value=\"理事申请公司\"", form);
                Assert.Contains("理事</span>推荐表", form);
            }
        }
    }
}
