/*
 * Tests the Association project pages for a member company: the managed-project list and its
 * WebForms submit, the Word export of the print page, and the RalvarioProjectItems page, where
 * honours and projects are saved, edited and deleted. Projects are seeded with SQL. Postbacks are
 * built from __VIEWSTATE and __EVENTVALIDATION scraped from the page. Box turns one input group of
 * the page into the name/value list that Member.Post sends, mirroring what the page's Activity
 * save scripts post.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class ProjectItemsTests
    {
        private readonly SiteFixture _site;

        public ProjectItemsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The member's managed projects list with their selects; submitting (RqsType=1) marks the application as represented.</summary>
        [Fact]
        public void ProjectList_ShowsProjectsAndSubmitMarksRepresent()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "项目公司" + m.UserName, "MemberType", "2");
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                // PropertyType 2 and CostType 1 are seeded so the test can check that the list
                // selects the matching options.
                m.Scalar("Insert Into Register_CompanyMemberNewProject(CompanyMemberID,Province,City,ProjectName,ProjectManager,PropertyType,buildArea,CostType,QwnersCommittee) Values(@p0,N'广东',N'广州',N'花园小区',N'张三',2,12.5,1,2)", cid);
                string url = "SelraTra/Association/ProjectItems.aspx?RqsType=1&CompanyMemberID=" + cid;
                string page = m.Get(url);
                Assert.Contains("<td>广东(广州)</td>", page);
                Assert.Contains("value='花园小区'", page);
                Assert.Contains("<option value='2' selected='selected'>高层住宅</option>", page);
                Assert.Contains("<option value='1' selected='selected'>包干制</option>", page);

                // The submit postback needs the page's __VIEWSTATE and __EVENTVALIDATION. The
                // button's full name is found by its btnSubmit suffix, since any container prefix
                // is part of the posted name.
                string vs = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
                string ev = Regex.Match(page, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value;
                string button = Regex.Match(page, "name=\"([^\"]*btnSubmit)\"").Groups[1].Value;
                m.Post(url, "__VIEWSTATE", vs, "__EVENTVALIDATION", ev, button, "提交");
                // After the submit the application is marked as represented, with IsRepresent 1.
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select IsRepresent From Register_CompanyMember_Status Where MemberID=@p0", m.ID)));
            }
        }

        /// <summary>The print page's Word export lists each project and sums the areas by property type.</summary>
        [Fact]
        public void ProjectPrint_WordListsProjectsAndSums()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "打印公司" + m.UserName, "MemberType", "2");
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                // The two projects, 10 of type 2 and 3.5 of type 4, give known sums for the
                // export.
                m.Scalar("Insert Into Register_CompanyMemberNewProject(CompanyMemberID,Province,City,ProjectName,PropertyType,buildArea,CostType,QwnersCommittee) Values(@p0,N'广东',N'深圳',N'海景花园',2,10,2,1)", cid);
                m.Scalar("Insert Into Register_CompanyMemberNewProject(CompanyMemberID,Province,City,ProjectName,PropertyType,buildArea,CostType,QwnersCommittee) Values(@p0,N'广东',N'深圳',N'科技大厦',4,3.5,1,2)", cid);
                // Posting method=downword returns the Word export as HTML text, which is searched
                // directly.
                string doc = m.Post("SelraTra/Association/ProjectItemsPrint.aspx?CompanyMemberID=" + cid, "method", "downword");
                Assert.Contains("<td>1</td><td>广东(深圳)</td><td>海景花园</td><td>高层住宅</td>", doc);
                Assert.Contains("<td>酬金制</td><td>未成立</td>", doc);
                // 13.50 is 10 + 3.5 with two decimals. tdArea4 is 3.50 because only one project is
                // of type 4.
                Assert.Contains("id=tdAreaSum>13.50</td>", doc);
                Assert.Contains("id=tdArea4>3.50</td>", doc);
            }
        }

        /// <summary>The fields of one input group of the page (its names, the values given), as Activity.Save… posts them.</summary>
        private static string[] Box(PageForm page, string boxId, params string[] values)
        {
            var fields = new System.Collections.Generic.List<string>();
            var given = new System.Collections.Generic.Dictionary<string, string>();
            // values are read as name/value pairs. An odd count makes values[i + 1] go past the
            // end and throw.
            for (int i = 0; i < values.Length; i += 2) given[values[i]] = values[i + 1];
            // Every named input inside the group is posted in page order, whether or not a value
            // was given for it.
            foreach (var input in page.Doc.DocumentNode.SelectNodes("//div[@id='" + boxId + "']//input[@name]"))
            {
                string name = input.GetAttributeValue("name", "");
                fields.Add(name);
                // A field without a given value is posted as an empty string, not left out.
                fields.Add(given.ContainsKey(name) ? given[name] : "");
            }
            return fields.ToArray();
        }

        /// <summary>
        /// RalvarioProjectItems: the page's honour and project groups save (add, then edit by the row's id), list, and the
        /// rows' delete calls remove them.
        /// </summary>
        [Fact]
        public void RalvarioHonoursAndProjects_SavedEditedListedDeleted()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "荣誉公司" + m.UserName, "MemberType", "2");
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                // the membership form opens its honours and projects
                string url = "SelraTra/Association/" + PageForm.Script(m.Get("SelraTra/Association/RalvarioMemberAdd.aspx"), "RalvarioProjectItems.aspx\\?CompanyMemberID=" + cid).Value;
                PageForm page = PageForm.Get(m.Client, url);
                PageForm.Script(page.Html, "'method=' \\+ method");
                PageForm.Script(page.Html, @"if \(r\.Code == 100\) location\.reload\(\); else document\.getElementById\('result'\)\.innerText = r\.Message \|\| '操作失败'");
                PageForm.Script(page.Html, "Activity.SaveProject\\(\\)");
                PageForm.Script(page.Html, "Activity.SaveHonor\\(\\)");
                // A new project's ID is returned in the Result field of the save answer.
                string r = m.Post(url + "&method=SaveProject", Box(page, "projectBox", "ProjectName", "湖畔花园", "ProjectType", "住宅", "Region", "西湖区", "Manager", "李四"));
                Assert.Contains("\"Code\":100", r);
                string pid = Regex.Match(r, "\"Result\":\"(\\d+)\"").Groups[1].Value;
                Assert.Contains("\"Code\":100", m.Post(url + "&method=SaveHonor", Box(page, "honorBox", "RespectName", "优秀物业", "Degree", "省级")));

                page = PageForm.Get(m.Client, url);
                Assert.Contains("<tr pid=\"" + pid + "\"><td>湖畔花园</td><td>住宅</td><td>西湖区</td>", page.Html);
                Assert.Contains("<td>优秀物业</td><td>省级</td>", page.Html);
                PageForm.Script(page.Html, "Activity.EditProject\\(" + pid + "\\)");
                // Posting the row's ID with the project group makes SaveProject update that row
                // rather than add another one.
                Assert.Contains("\"Code\":100", m.Post(url + "&method=SaveProject", Box(page, "projectBox", "ID", pid, "ProjectName", "湖畔花园二期", "ProjectType", "住宅")));
                Assert.Contains("<td>湖畔花园二期</td>", m.Get(url));

                // The honour's ID is read from the DelHonor call that the listed row carries.
                string hid = PageForm.Script(page.Html, "Activity.DelHonor\\((\\d+)\\)").Groups[1].Value;
                PageForm.Script(page.Html, "Activity.DelProject\\(" + pid + "\\)");
                Assert.Contains("\"Code\":100", m.Post(url + "&method=DelProject", "ID", pid));
                Assert.Contains("\"Code\":100", m.Post(url + "&method=DelHonor", "ID", hid));
                string after = m.Get(url);
                Assert.DoesNotContain("湖畔花园", after);
                Assert.DoesNotContain("优秀物业", after);

                // opened without a member, a save is refused with the reason the page shows
                Assert.Equal("会员不存在", (string)Newtonsoft.Json.Linq.JObject.Parse(m.Post("SelraTra/Association/RalvarioProjectItems.aspx?method=SaveHonor", Box(page, "honorBox", "RespectName", "优秀物业")))["Message"]);
            }
        }
    }
}
