/*
 * Has one member add, protect and delete a project in the list of a property-service registration.
 * The test creates a type-13 resource and saves the basic form through a Member that holds its own
 * client. It then follows the project-list link that the saved page renders and adds a project
 * through the list's form. A second Member then tries to save and delete that project by its id.
 * Finally the owner deletes it and reloads the list.
 */
using System;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class PropertyServiceProjectItemsTests
    {
        private readonly SiteFixture _site;

        public PropertyServiceProjectItemsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AddsAndDeletesProjectsOfItsServiceRegistration()
        {
            // The Member is disposed at the end of the block; its Client, Get, Post and Scalar
            // serve every step.
            using (Member m = new Member(_site))
            {
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 13, N'物业服务企业情况登记', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                string info = "SelraTra/Activity/PropertyServiceInfo.aspx?resourceId=" + resource;
                PageForm basic = PageForm.Get(m.Client, info);
                // the form posts from its script and shows the answer as a message
                PageForm.Script(basic.Html, @"fetch\(this\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(this\)\)[\s\S]*alert\(r\.Code == 100 \? '保存成功'");
                Assert.StartsWith("{\"Code\":100,", basic.Set("CompanyName", "安居物业").SubmitForText());
                // The project-list URL, with the developId just created, is found in the info page
                // only after the save.
                string items = "SelraTra/Activity/" + PageForm.Script(m.Get(info), "PropertyServiceInfoProjectItems.aspx\\?developId=\\d+").Value;

                PageForm form = PageForm.Get(m.Client, items, "//form[contains(@action,'method=save')]");
                // The city-lookup URL comes from the form's script; posting the form's current
                // Province must return the matching city as an option.
                string getCity = PageForm.Script(form.Html, @"post\('(PropertyServiceInfoProjectItems.aspx\?method=getCity)'").Groups[1].Value;
                Assert.Contains("<option value='杭州市'>", m.Post("SelraTra/Activity/" + getCity, "pName", form["Province"]));
                string saved = form.Set("City", "杭州市").Set("ProjectName", "安居小区").Set("ProjectAddress", "文一路<b>1</b>号").Set("PropertyType", "1").Set("BuildTotalArea", "42000").SubmitForText();
                Assert.StartsWith("{\"code\":100,\"message\":\"保存成功\"", saved);

                string page = m.Get(items);
                Assert.Contains("<td id='ProjectName'>安居小区</td>", page);
                // Markup typed into the address is shown HTML-encoded in the cell.
                Assert.Contains("<td id='ProjectAddress'>文一路&lt;b&gt;1&lt;/b&gt;号</td>", page); // shown as typed, read back by the form as typed
                // Each project's tbody carries the project id as its class.
                string project = PageForm.Script(page, "<tbody class='(\\d+)'").Groups[1].Value;
                // The captured delete URL ends in "id=", so the project id is appended to it.
                string del = PageForm.Script(page, @"post\('(PropertyServiceInfoProjectItems.aspx\?method=del&id=)'").Groups[1].Value;
                using (Member other = new Member(_site)) // another member's save or delete by the project's id leaves it as it was
                {
                    Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/Activity/PropertyServiceInfoProjectItems.aspx?method=save&id=" + project, "developId", form["developId"], "ProjectName", "别家小区"));
                    Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/Activity/" + del + project));
                }
                // The parameter @p0 takes the project id as a long.
                Assert.Equal("安居小区", m.Scalar("SELECT ProjectName FROM Register_CompanyProjectGy WHERE ID=@p0", Convert.ToInt64(project)));
                Assert.Equal("{\"code\":100,\"message\":\"删除成功\"}", m.Post("SelraTra/Activity/" + del + project));
                PageForm.Script(page, @"projects\('GetCurProject'\)");
                // For example, "...Items.aspx?developId=5" becomes
                // "...Items.aspx?method=GetCurProject&developId=5", which must no longer list the
                // deleted project.
                Assert.DoesNotContain("安居小区", m.Post(items.Replace("?", "?method=GetCurProject&")));
            }
        }
    }
}
