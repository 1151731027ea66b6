/*
 * Checks the 修改 path of a developer's project list. A member registers for a seeded resource,
 * saves the developer form and adds one project. The test then checks that the page's script fills
 * the form from the row when the update button is pressed, and that it rewrites the form action to
 * end in the row's id. It posts the form to that action itself. Parsing the list with
 * HtmlAgilityPack, it requires one project row whose cells carry the new values and whose cell
 * count matches the table's headings.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using HtmlAgilityPack;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ProjectItemsUpdateTests
    {
        private readonly SiteFixture _site;

        public ProjectItemsUpdateTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>修改 on a project row saves the form under the row's id: the list then shows the changed project once, under headings that match its cells.</summary>
        [Fact]
        public void Update_SavesUnderTheRowsId_ListShowsTheChangedProjectOnce()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'数据采集（修改项目）', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "devupd" + resourceId);
            // Saving the developer form creates the Register_CompanyDeveloperInfo row whose ID the
            // project page takes as developId.
            Assert.StartsWith("{\"code\":100,", PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[@id='formInfo']").Set("CompanyName", "修改物业").SubmitForText());
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT D.ID FROM Register_CompanyDeveloperInfo D JOIN Register_WebResourceActivity A ON A.ID=D.WebResourceActivityID WHERE A.ResourceID=" + resourceId));
            string items = "SelraTra/Activity/ProjectItems.aspx?developId=" + developId;
            PageForm form = PageForm.Get(_site.Client, items, "//form[contains(@action,'method=save')]");
            Assert.StartsWith("{\"code\":100,", form.Set("City", "杭州市").Set("ProjectName", "西溪花园").Set("PropertyType", "2").Set("buildArea", "50000").Set("CostStandard", "2.5").Set("CostType", "1").Set("QwnersCommittee", "2").SubmitForText());

            // 修改 fills the form from the row and points the save at the row's id
            form = PageForm.Get(_site.Client, items, "//form[contains(@action,'method=save')]");
            // Each project's tbody carries the row id as its class; the first match is the one
            // project added above.
            string id = PageForm.Script(form.Html, "<tbody class='(\\d+)'>").Groups[1].Value;
            PageForm.Script(form.Html, @"if \(e\.target\.className == 'update'\) return edit\(e\.target\.closest\('tbody'\)\)");
            PageForm.Script(form.Html, @"f\.setAttribute\('action', f\.getAttribute\('action'\)\.split\('&id='\)\[0\] \+ '&id=' \+ row\.className\)");
            // The form is filled as edit() would fill it from the row, with the name and area
            // changed; the area is given with two decimals so it compares as text with the list
            // cell.
            form.Set("City", "杭州市").Set("ProjectName", "西溪花园二期").Set("PropertyType", "2").Set("buildArea", "60000.00").Set("CostStandard", "2.50").Set("CostType", "1").Set("QwnersCommittee", "2");
            // The POST goes to the form action plus &id=, as the rewritten action would, so the
            // save updates the row instead of adding one.
            using (HttpResponseMessage r = _site.Client.PostAsync(form.Action + "&id=" + id, new FormUrlEncodedContent(form.Fields)).Result)
                Assert.StartsWith("{\"code\":100,", r.Content.ReadAsStringAsync().Result);

            HtmlDocument list = new HtmlDocument();
            list.LoadHtml(_site.Client.GetStringAsync(items).Result);
            // Assert.Single fails if the save had added a second tbody, and returns the one row.
            HtmlNode row = Assert.Single(list.DocumentNode.SelectNodes("//table[@id='projects']/tbody"));
            // Cells are taken from the row's first tr; in this table index 2 holds the project
            // name and index 4 the area.
            HtmlNodeCollection cells = row.SelectNodes("tr[1]/td");
            Assert.Equal("西溪花园二期", cells[2].InnerText);
            Assert.Equal("60000.00", cells[4].InnerText);
            // The heading count must equal the cell count, so every cell has a heading over it.
            Assert.Equal(list.DocumentNode.SelectNodes("//table[@id='projects']/thead/tr/th").Count, cells.Count);
        }
    }
}
