/*
 * Checks how activity article pages respond, using rows inserted straight into WEB_Resource
 * through ActivitySite.Sql and a member signed in on the fixture's shared client. The first test
 * follows one article through several stages: the anonymous redirect, the signed-in view, the hit
 * counts, the link to the declaration form and the member-type gate. The second test asks for an
 * ID beyond every existing row.
 */
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ActivityArticleViewTests
    {
        private readonly SiteFixture _site;

        public ActivityArticleViewTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void InformationCollectionArticle_CountsHitsAndOffersAgreeWithinMemberTypes()
        {
            // Inserts the article with Hits 5 and MemberType '0', copies ID into ResourceID where
            // it is null, and returns the new identity cast to bigint.
            long id = System.Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, Content, PublicDate, Hits, MemberType) VALUES ('10600115', 3, N'年度数据采集', N'<p>请填报</p>', GETDATE(), 5, '0') UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            _site.Client.GetAsync("SelraTra/LoginOut.aspx").Result.Dispose(); // the site's client may still be logged in from an earlier test
            using (HttpResponseMessage r = _site.Client.GetAsync("SelraTra/Activity/Show.aspx?ID=" + id).Result)
                Assert.Equal(HttpStatusCode.Redirect, r.StatusCode);

            ActivitySite.RegisterAndLogIn(_site, "view" + id);
            string page = _site.Client.GetStringAsync("SelraTra/Activity/Show.aspx?ID=" + id).Result;
            Assert.Contains("年度数据采集", page);
            Assert.Contains("value=\"同意\"", page);
            // Hits goes from 5 to 6. The redirected anonymous request was not counted, but this
            // signed-in view was.
            Assert.Contains("<span class=\"hits\">6</span>", page);
            // 同意 opens the declaration form of the activity
            Assert.Contains("gomyActivityregister('','3','" + id + "')", page);
            // Reads the target page name and its query key out of the page's script, so the test
            // opens whatever URL the script would build instead of a fixed one.
            System.Text.RegularExpressions.Match open = PageForm.Script(page, @"\|\| '([^']+)';\s+location.href = page \+ '(\?resourceID=)' \+ resourceId");
            Assert.Equal(id.ToString(), PageForm.Get(_site.Client, "SelraTra/Activity/" + open.Groups[1].Value + open.Groups[2].Value + id, "//form[@id='formInfo']")["resourceID"]);

            page = _site.Client.GetStringAsync("SelraTra/Activity/Review/Show.aspx?ID=" + id).Result;
            Assert.Contains("GoAdd(" + id + ")", page);
            page = _site.Client.GetStringAsync("SelraTra/Activity/Review/GdReporting/Show.aspx?ID=" + id).Result;
            // Starting from 6, the Review/Show.aspx view and this view each add one hit, which
            // gives 8.
            Assert.Contains("<span class=\"hits\">8</span>", page);

            // only member companies may take part: a new (non-member) account is told so
            ActivitySite.Sql(_site, "UPDATE WEB_Resource SET MemberType='2' WHERE ID=" + id);
            page = _site.Client.GetStringAsync("SelraTra/Activity/Show.aspx?ID=" + id).Result;
            Assert.Contains("只允许 会员单位 参加", page);
            Assert.DoesNotContain("value=\"同意\"", page);
        }

        [Fact]
        public void ReviewArticle_OfAMissingId_ShowsAnEmptyPage()
        {
            // Gives 1000 more than the highest ID, or 1000 on an empty table, so no row can have
            // it.
            long id = System.Convert.ToInt64(ActivitySite.Sql(_site, "SELECT isnull(max(ID), 0) + 1000 FROM WEB_Resource"));
            ActivitySite.RegisterAndLogIn(_site, "reviewnone" + id);
            // Only the status is checked: the page answers 200 rather than redirecting or failing.
            using (HttpResponseMessage r = _site.Client.GetAsync("SelraTra/Activity/Review/Show.aspx?ID=" + id).Result)
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        }
    }
}
