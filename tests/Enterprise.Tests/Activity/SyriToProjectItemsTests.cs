/*
 * Tests a member's project list under a data-collection resource. Saving developer info creates
 * the record whose ID the ProjectItems link carries. A project is then saved, with its city picked
 * through the page's getCity lookup. The setapplygood link and database reads check the developer
 * record. Another member's save and delete by the project ID must answer code -1 and leave the
 * project unchanged. The owner's delete then removes it from the GetCurProject list.
 */
using System;
using System.Net;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class SyriToProjectItemsTests
    {
        private readonly SiteFixture _site;

        public SyriToProjectItemsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_ListsProjects_AreasByWuhanTypes_AndDeletesOne()
        {
            using (Member m = new Member(_site))
            {
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'武汉数据采集', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                string info = "SelraTra/SyriTo/DevelopInfoAdd.aspx?resourceID=" + resource;
                Assert.StartsWith("{\"code\":100,", PageForm.Get(m.Client, info, "//form[@id='formInfo']").Set("CompanyName", "江城物业").SubmitForText());
                // The match keeps "ProjectItems.aspx?developId=" and the digits, so prefixing the
                // folder gives a relative address.
                string items = "SelraTra/SyriTo/" + PageForm.Script(m.Get(info), "ProjectItems.aspx\\?developId=(\\d+)").Value;
                // The ID is whatever follows the last '=': "...ProjectItems.aspx?developId=42"
                // gives 42.
                long developId = Convert.ToInt64(items.Substring(items.LastIndexOf('=') + 1));

                PageForm form = PageForm.Get(m.Client, items, "//form[contains(@action,'method=save')]");
                string getCity = PageForm.Script(form.Html, @"post\('(ProjectItems.aspx\?method=getCity)'").Groups[1].Value;
                // form["Province"] is the province already set in the parsed form, and the getCity
                // answer for it must offer 杭州市.
                Assert.Contains("<option value='杭州市'>", m.Post("SelraTra/SyriTo/" + getCity, "pName", form["Province"]));
                form.Set("City", "杭州市").Set("ProjectName", "江汉工业园").Set("PropertyType", "5").Set("buildArea", "2000").Set("CostStandard", "1.8").Set("CostType", "1").Set("QwnersCommittee", "1");
                Assert.StartsWith("{\"code\":100,", form.SubmitForText());

                string page = m.Get(items);
                // The page writes the link with &amp;, so decoding turns it into a usable query
                // string; [^"]* takes the rest of the address up to its closing quote.
                string applyGood = WebUtility.HtmlDecode(PageForm.Script(page, "ProjectItems.aspx\\?method=setapplygood&amp;value=1[^\"]*").Value);
                Assert.Contains("江汉工业园", m.Get("SelraTra/SyriTo/" + applyGood));
                Assert.Equal(1, Convert.ToInt32(m.Scalar("SELECT IsApplyGood FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
                // The project's buildArea of 2000, saved with PropertyType 5, is expected to
                // appear as the developer record's IndustryArea.
                Assert.Equal(2000m, Convert.ToDecimal(m.Scalar("SELECT IndustryArea FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));

                // The project's ID is read from the class attribute of its tbody row.
                string project = PageForm.Script(page, "<tbody class='(\\d+)'").Groups[1].Value;
                // del ends in "id=", so appending the project's ID gives the delete address.
                string del = PageForm.Script(page, @"post\('(ProjectItems.aspx\?method=del&id=)'").Groups[1].Value;
                using (Member other = new Member(_site)) // another member's save or delete by the project's id leaves it as it was
                {
                    Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/SyriTo/ProjectItems.aspx?method=save&id=" + project, "developId", developId.ToString(), "ProjectName", "别家花园", "PropertyType", "5", "buildArea", "10"));
                    Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/SyriTo/" + del + project));
                }
                Assert.Equal("江汉工业园", m.Scalar("SELECT ProjectName FROM Register_CompanyProject WHERE ID=@p0", Convert.ToInt64(project)));
                Assert.Contains("\"message\":\"删除成功\"", m.Post("SelraTra/SyriTo/" + del + project));
                // Checks that the page's script calls GetCurProject before the test posts that
                // method directly.
                PageForm.Script(page, @"projects\('GetCurProject'\)");
                Assert.DoesNotContain("江汉工业园", m.Post("SelraTra/SyriTo/ProjectItems.aspx?method=GetCurProject&developId=" + developId));
            }
        }
    }
}
