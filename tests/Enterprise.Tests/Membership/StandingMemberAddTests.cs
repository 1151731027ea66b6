/*
 * Checks the council recommendation pages that open from a recommendation saved by the general
 * application. Apply makes a member a company member, sets its status row to 6 and posts the
 * general page's save, then takes the member's newest recommendation ID, which each form takes as
 * ID or id. Each test opens the forms as the owner, as a second member who must be refused, and
 * without an ID, where Location reads the redirect back to the general application.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>The council recommendation forms opened from a recommendation that the general application saved.</summary>
    [Collection("Site")]
    public class StandingMemberAddTests
    {
        private readonly SiteFixture _site;

        public StandingMemberAddTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>A formal member applies (the general save) and gets the ID of the new recommendation.</summary>
        private static long Apply(Member m, string page, string memberType)
        {
            // The company name carries UserName so each form's values can be matched to this
            // member.
            m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "推荐表公司" + m.UserName, "MemberType", "2");
            long statusId = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID));
            m.Scalar("Update Register_CompanyMember_Status Set Status=6 Where ID=@p0", statusId);
            string saved = m.Post("SelraTra/Association/" + page + "?method=save", "StatusID", statusId.ToString(), "MemberType", memberType);
            Assert.Contains("\"Code\":100", saved);
            // Max(ID) picks the member's newest recommendation, the one this save made.
            return Convert.ToInt64(m.Scalar("Select Max(ID) From Register_CompanyMemberRecommen Where MemberID=@p0", m.ID));
        }

        /// <summary>
        /// The member's client does not follow redirects, so this reads the Location of the reply
        /// itself; "" means the page did not redirect.
        /// </summary>
        private static string Location(Member m, string url)
        {
            using (HttpResponseMessage r = m.Client.GetAsync(url).Result)
                return r.Headers.Location == null ? "" : r.Headers.Location.ToString();
        }

        /// <summary>StandingMemberAdd and StandingMemberAddBJ: the owner's form opens filled (BJ with the company's party details), type=add switches the title, another member is refused, no ID goes back to the application.</summary>
        [Fact]
        public void RecommendationForm_OpensForOwnerAndRedirectsWithoutID()
        {
            using (var m = new Member(_site))
            using (var other = new Member(_site))
            {
                // MemberType 5 gives the 理事 title; type=add with MemberType 6 below switches it to
                // 常务理事.
                long id = Apply(m, "StandingMemberGeneral.aspx", "5");
                // Seeds values that only the forms read back: Nation on the plain form, DutyName
                // and the company's PartyName on the BJ form.
                m.Scalar("Update Register_CompanyMemberRecommen Set DutyName='张三',Nation='汉族',JobTitle='1' Where ID=@p0", id);
                m.Scalar("Update Register_CompanyMember Set PartyName='第一党支部' Where MemberID=@p0", m.ID);

                string form = m.Get("SelraTra/Association/StandingMemberAdd.aspx?ID=" + id);
                Assert.Contains("value=\"推荐表公司" + m.UserName + "\"", form);
                Assert.Contains("value=\"汉族\"", form);
                Assert.Contains("理事</span>推荐表", form);
                Assert.Contains("常务理事</span>推荐表", m.Get("SelraTra/Association/StandingMemberAdd.aspx?ID=" + id + "&type=add&MemberType=6"));
                Assert.Contains("你无权限查看", other.Get("SelraTra/Association/StandingMemberAdd.aspx?ID=" + id));
                // Without an ID the page redirects to the general application.
                Assert.EndsWith("StandingMemberGeneral.aspx", Location(m, "SelraTra/Association/StandingMemberAdd.aspx"));

                string bj = m.Get("SelraTra/Association/StandingMemberAddBJ.aspx?ID=" + id);
                Assert.Contains("value=\"张三\"", bj);
                Assert.Contains(">第一党支部</span>", bj);
                Assert.EndsWith("StandingMemberGeneral.aspx", Location(m, "SelraTra/Association/StandingMemberAddBJ.aspx"));
            }
        }

        /// <summary>CdMemberLevelApply/HbMemberLevelApply: after the standing-council application is saved, the level form shows it with the applied position chosen and the others locked.</summary>
        [Fact]
        public void LevelApplication_SavedAndShownWithPosition()
        {
            using (var m = new Member(_site))
            {
                // Applies for type 6; the Cd and Hb level forms are checked the same way.
                long id = Apply(m, "StandingMemberGeneral.aspx", "6");
                m.Scalar("Update Register_CompanyMemberRecommen Set ContactAddress='成都市一环路1号' Where ID=@p0", id);

                foreach (string page in new[] { "CdMemberLevelApply", "HbMemberLevelApply" })
                {
                    string form = m.Get("SelraTra/Association/" + page + ".aspx?ID=" + id);
                    Assert.Contains("value=\"成都市一环路1号\"", form);
                    // The ids may carry a server-generated prefix, so the pattern allows any text
                    // before WillingPosition. The applied position 6 is checked and position 5 is
                    // disabled.
                    Assert.Matches("id=\"[^\"]*WillingPosition6\"[^>]*checked", form);
                    Assert.Matches("id=\"[^\"]*WillingPosition5\"[^>]*disabled", form);
                }
                // ApplyType=5 overrides the saved type and checks position 5 instead.
                Assert.Matches("id=\"[^\"]*WillingPosition5\"[^>]*checked", m.Get("SelraTra/Association/CdMemberLevelApply.aspx?ID=" + id + "&ApplyType=5"));
            }
        }

        /// <summary>StandingMemberAddHz and its project page: the Hangzhou recommendation opens by id, an unknown id falls back to the member's own company, another member is refused, no id goes back to the application.</summary>
        [Fact]
        public void HzRecommendation_OpensByIdAndFallsBackToOwnCompany()
        {
            using (var m = new Member(_site))
            using (var other = new Member(_site))
            {
                // The Hangzhou general page with type 6, whose form title reads 常务理事单位注册.
                long id = Apply(m, "StandingMemberGeneralHz.aspx", "6");
                string company = "推荐表公司" + m.UserName;

                string form = m.Get("SelraTra/Association/StandingMemberAddHz.aspx?id=" + id);
                Assert.Contains("常务理事单位注册", form);
                Assert.Contains("value=\"" + company + "\"", form);
                // id + 100000 matches no recommendation made here, and the page still shows the
                // member's own company.
                Assert.Contains("value=\"" + company + "\"", m.Get("SelraTra/Association/StandingMemberAddHz.aspx?id=" + (id + 100000)));
                string refused = other.Get("SelraTra/Association/StandingMemberAddHz.aspx?id=" + id);
                Assert.Contains("你无权限查看", refused);
                // The refusal shows none of the owner's company data.
                Assert.DoesNotContain(company, refused);
                Assert.EndsWith("StandingMemberGeneralHz.aspx", Location(m, "SelraTra/Association/StandingMemberAddHz.aspx"));

                // Copies the recommendation's CompanyMemberID and ID into a project summary with
                // 12 projects. The project page is then addressed with the recommendation ID
                // passed as companyMemberID, and the owner gets data-cansave True.
                m.Scalar("Insert Into Register_CompanyMemberHzProject (CompanyMemberId, RecommenId, ManagerProjectNum) Select CompanyMemberID, ID, 12 From Register_CompanyMemberRecommen Where ID=@p0", id);
                string projects = m.Get("SelraTra/Association/StandingMemberAddHzProjectItems.aspx?companyMemberID=" + id);
                Assert.Contains("name=\"ManagerProjectNum\" value=\"12\"", projects);
                Assert.Contains("data-cansave=\"True\"", projects);
            }
        }
    }
}
