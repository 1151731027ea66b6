/*
 * Checks the update of a project in a service registration's project list. A member seeds a
 * registration resource, saves its form and adds one project through the list's save form. The
 * test then reads three things from the page: the row id, the save URL the update script builds,
 * and the row's BuildingNum cell. It posts the form with a changed name to that URL. The list must
 * still show one project, with the new name and the old building count.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ProjectItemsUpdateVariantTests
    {
        private readonly SiteFixture _site;

        public ProjectItemsUpdateVariantTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void ServiceRegistrationList_UpdateSavesTheRowsProject()
        {
            using (Member m = new Member(_site))
            {
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 13, N'物业服务企业情况登记', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                string info = "SelraTra/Activity/PropertyServiceInfo.aspx?resourceId=" + resource;
                // The registration form answers with a capitalised Code key, while the project
                // list answers with code.
                Assert.StartsWith("{\"Code\":100,", PageForm.Get(m.Client, info).Set("CompanyName", "修改物业").SubmitForText());
                // The link to the project list, with its developId, is read from the registration
                // page after the save.
                string items = "SelraTra/Activity/" + PageForm.Script(m.Get(info), "PropertyServiceInfoProjectItems.aspx\\?developId=\\d+").Value;
                Assert.StartsWith("{\"code\":100,", PageForm.Get(m.Client, items, "//form[contains(@action,'method=save')]").Set("ProjectName", "修改小区").Set("BuildingNum", "12").SubmitForText());

                // 修改 fills the form from the row's cells, named as its fields, and sends it to the save with the row's id
                PageForm form = PageForm.Get(m.Client, items, "//form[contains(@action,'method=save')]");
                string project = PageForm.Script(form.Html, "<tbody class='(\\d+)'").Groups[1].Value;
                string save = PageForm.Script(form.Html, @"form\.action = '(PropertyServiceInfoProjectItems\.aspx\?method=save&id=)' \+ row\.className").Groups[1].Value;
                // BuildingNum is refilled from the row's cell, as the update script does, so only
                // the name changes.
                form.Set("ProjectName", "修改新村").Set("BuildingNum", PageForm.Script(form.Html, "<td id='BuildingNum'>([^<]*)</td>").Groups[1].Value);
                // The fields are flattened into alternating name and value arguments for the Post
                // call, and the row id is appended to the save URL.
                Assert.StartsWith("{\"code\":100,", m.Post("SelraTra/Activity/" + save + project, form.Fields.SelectMany(f => new[] { f.Key, f.Value }).ToArray()));

                string list = m.Get(items);
                // One tbody in the list shows that the save updated the row rather than adding
                // one.
                Assert.Single(Regex.Matches(list, "<tbody class="));
                Assert.Contains("<td id='ProjectName'>修改新村</td>", list);
                Assert.Contains("<td id='BuildingNum'>12</td>", list);
            }
        }
    }
}
