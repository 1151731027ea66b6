/*
 * Drives the member-facing project list pages of several associations through the running site and
 * checks the results straight in the site's database. Each test creates fresh Member accounts,
 * which register on construction. Apply then posts the general membership form to get a
 * company-member ID, which every page takes as CompanyMemberID or companyMemberId. Pages are
 * driven through their own forms and scripts (PageForm), and Excel files are built in memory by
 * Workbook and sent as multipart by Upload. Ownership is checked with a second Member: its writes
 * against the first member's IDs must leave the rows unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Enterprise.Tests.Site;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>The member's managed-project lists of the other associations and their Excel imports.</summary>
    [Collection("Site")]
    public class MemberProjectListTests
    {
        /// <summary>
        /// The shared site of the xUnit "Site" collection; classes in that collection share one
        /// fixture and do not run in parallel with each other.
        /// </summary>
        private readonly SiteFixture _site;

        public MemberProjectListTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Makes the member a company member by posting the membership form's save1 with MemberType
        /// 2, then reads the new Register_CompanyMember row's ID by the member's ID. The lookup is
        /// by MemberID, so call it once per member; with two rows the scalar read takes only the
        /// first one returned.
        /// </summary>
        private static long Apply(Member m)
        {
            m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "在管公司" + m.UserName, "MemberType", "2");
            return Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
        }

        /// <summary>
        /// Builds one sheet where row 0 holds head and row r holds rows[r-1], so the loop runs
        /// rows.Length + 1 times; two data rows give sheet rows 0 to 2. Every cell is written as
        /// text, numbers included, and the workbook passed in decides whether the bytes are .xls
        /// (HSSF) or .xlsx (XSSF).
        /// </summary>
        private static byte[] Workbook(IWorkbook book, string[] head, params string[][] rows)
        {
            ISheet sheet = book.CreateSheet("项目");
            for (int r = 0; r <= rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                string[] values = r == 0 ? head : rows[r - 1];
                for (int c = 0; c < values.Length; c++)
                    row.CreateCell(c).SetCellValue(values[c]);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                book.Write(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Posts the bytes as a multipart field named "file" with the given file name through the
        /// member's client, so its cookies go along, and answers the reply body as text.
        /// </summary>
        private static string Upload(Member m, string url, byte[] file, string name)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(file), "file", name);
            using (HttpResponseMessage r = m.Client.PostAsync(url, form).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Hangzhou project summary (Association/HzProjectItems) shows the member's record.</summary>
        [Fact]
        public void HzProjectItems_ShowsTheMembersSummary()
        {
            using (var m = new Member(_site))
            {
                long cid = Apply(m);
                // Seeds the summary row directly so the page has figures to show; the asserted
                // cells are found by their td ids.
                m.Scalar("Insert Into Register_CompanyMemberHzProject(CompanyMemberId,ManagerProjectNum,ManagerProjectArea,HouseProjectNum) Values(@p0,5,30.5,3)", cid);
                string page = m.Get("SelraTra/Association/HzProjectItems.aspx?companyMemberID=" + cid);
                Assert.Contains("<td id=\"CompanyName\">在管公司" + m.UserName + "</td>", page);
                Assert.Contains("<td id=\"ManagerProjectNum\">5</td>", page);
                Assert.Contains("<td id=\"ManagerProjectArea\">30.5</td>", page);
            }
        }

        /// <summary>
        /// PrireVan/QuaderioProjectItems from its page: the project form saves, a row's edit reads it back (getinfo) and saves
        /// it by its ID, the sum link adds up by property type (save2), the proof form files its name (save1), a row's delete.
        /// </summary>
        [Fact]
        public void QuaderioProjects_SaveListSumDelete()
        {
            using (var m = new Member(_site))
            {
                long cid = Apply(m);
                // the membership form opens its project list; the list's answers show as messages
                string url = "SelraTra/PrireVan/" + PageForm.Script(m.Get("SelraTra/PrireVan/PropMemberAdd.aspx"), "QuaderioProjectItems.aspx\\?CompanyMemberID=" + cid).Value;
                // The Script lookups find, in the page's own script, the form post and the
                // messages shown for save, proof, sum and delete replies.
                string page = m.Get(url);
                PageForm.Script(page, @"fetch\(frmProject\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(frmProject\)\)[\s\S]*alert\(r\.Code == 100 \? '保存成功'");
                PageForm.Script(page, @"alert\('证明文件已保存'\)");
                PageForm.Script(page, @"alert\('已提交，在管项目 ' \+ t");
                PageForm.Script(page, @"alert\(r\.Code == 100 \? '删除成功'");
                // Fills the project form from the page and submits it; a save reply carries the
                // new project's ID in "Summary", which the regex below takes as pid.
                string r = PageForm.Get(m.Client, url, "//form[@id='frmProject']").Set("ProjectName", "翠苑小区").Set("BuildName", "翠苑").Set("ProjectCity", "杭州")
                    .Set("ProjectCounty", "西湖区").Set("PropertyType", "2").Set("ProjectArea", "12.5").Set("CostStandard", "1.8").SubmitForText();
                Assert.Contains("\"Code\":100", r);
                string pid = System.Text.RegularExpressions.Regex.Match(r, "\"Summary\":\"(\\d+)\"").Groups[1].Value;
                // A second project, PropertyType 5 with area 3, so the sum covers two rows of
                // different types.
                PageForm.Get(m.Client, url, "//form[@id='frmProject']").Set("ProjectName", "科技园").Set("PropertyType", "5").Set("ProjectArea", "3").Set("CostStandard", "4").Submit().Dispose();

                // Reloads the list and checks that row pid has a save button and that the script
                // builds the getinfo and save URLs from the row's pid, the same URLs the test then
                // calls.
                PageForm form = PageForm.Get(m.Client, url, "//form[@id='frmProject']");
                PageForm.Script(form.Html, "class='save' pid='" + pid + "'");
                PageForm.Script(form.Html, "page \\+ '&method=getinfo&pid=' \\+ pid");
                PageForm.Script(form.Html, "page \\+ '&method=save&ID=' \\+ pid");
                string info = m.Get(url + "&method=getinfo&pid=" + pid);
                Assert.Contains("\"ProjectName\":\"翠苑小区\",\"BuildName\":\"翠苑\"", info);
                JObject p = JObject.Parse(info);
                var edit = new List<string>();
                // Resends every field of the form with the values getinfo returned, changing only
                // ProjectArea to 20; a field that getinfo lacks is sent as an empty string,
                // because a missing JSON key casts to a null string.
                foreach (var f in form.Fields) { edit.Add(f.Key); edit.Add(f.Key == "ProjectArea" ? "20" : (string)p[f.Key] ?? ""); }
                Assert.Contains("\"Code\":100", m.Post(url + "&method=save&ID=" + pid, edit.ToArray()));
                // The list row shows city(county), the name, property type 2 as 高层住宅 and the new
                // area 20.
                Assert.Contains("<td class='Word100'>杭州(西湖区)</td><td class='Word190'>翠苑小区</td><td ptype='2'>高层住宅</td><td>20</td>", m.Get(url));

                // The sum writes its totals into a Register_CompanyMemberRecord row found by the
                // company's StatusID, so one is inserted first for the reads below.
                object statusId = m.Scalar("Select StatusID From Register_CompanyMember Where ID=@p0", cid);
                m.Scalar("Insert Into Register_CompanyMemberRecord(StatusID) Values(@p0)", statusId);
                string sum = PageForm.Get(m.Client, url, "//form[@id='frmProject']").Doc.GetElementbyId("sumLink").GetAttributeValue("href", "");
                // The href comes from HTML, so HtmlDecode turns &amp; back into & before the
                // request. The area total 23 is 20 from the edited project plus 3 from the second;
                // HighFloorNum 1 counts the single type-2 project.
                Assert.Equal("2", m.Get("SelraTra/PrireVan/" + System.Net.WebUtility.HtmlDecode(sum)));
                Assert.Equal(2L, Convert.ToInt64(m.Scalar("Select FillType From Register_CompanyMember_Status Where ID=@p0", statusId)));
                Assert.Equal(23m, Convert.ToDecimal(m.Scalar("Select ManagerProjectArea From Register_CompanyMemberRecord Where StatusID=@p0", statusId)));
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select HighFloorNum From Register_CompanyMemberRecord Where StatusID=@p0", statusId)));
                // The proof form stores only the name typed into BankFile, on the company row.
                PageForm.Get(m.Client, url, "//form[@id='frmBankFile']").Set("BankFile", "证明.pdf").Submit().Dispose();
                Assert.Equal("证明.pdf", m.Scalar("Select BankFile From Register_CompanyMember Where ID=@p0", cid));

                // Delete posts pid to method=del, as the page's script does; afterwards the list
                // no longer names the project.
                PageForm.Script(form.Html, "page \\+ '&method=del', \\{ method: 'POST', body: new URLSearchParams\\(\\{ pid: ");
                Assert.Contains("\"Code\":100", m.Post(url + "&method=del", "pid", pid));
                Assert.DoesNotContain("翠苑小区", m.Get(url));
            }
        }

        /// <summary>PrireVan/QuaderioProjectItems: a project stays with its company; another company's member can neither change nor delete it.</summary>
        [Fact]
        public void QuaderioProjects_StayWithTheirCompany()
        {
            // Member a owns the project; b becomes a company member of its own, and its
            // CompanyMemberID is used to try to reach a's project.
            using (var a = new Member(_site))
            using (var b = new Member(_site))
            {
                long cid = Apply(a);
                string url = "SelraTra/PrireVan/QuaderioProjectItems.aspx?CompanyMemberID=" + cid;
                string r = PageForm.Get(a.Client, url, "//form[@id='frmProject']").Set("ProjectName", "绿城小区").Set("PropertyType", "2").Set("ProjectArea", "8").SubmitForText();
                string pid = System.Text.RegularExpressions.Regex.Match(r, "\"Summary\":\"(\\d+)\"").Groups[1].Value;
                string own = "SelraTra/PrireVan/QuaderioProjectItems.aspx?CompanyMemberID=" + Apply(b);
                // b tries to rename and to delete through its own list, and to delete through a's
                // list. The replies are ignored; the outcome is read from the database.
                b.Post(own + "&method=save&ID=" + pid, "ProjectName", "改名小区");
                b.Post(own + "&method=del", "pid", pid);
                b.Post(url + "&method=del", "pid", pid);
                // Both the name and the owning CompanyMemberId must be unchanged, so neither the
                // edit nor a move to b's company went through.
                Assert.Equal("绿城小区", a.Scalar("Select ProjectName From Register_CompanyMemberQuaderioProject Where ID=@p0", pid));
                Assert.Equal(cid, Convert.ToInt64(a.Scalar("Select CompanyMemberId From Register_CompanyMemberQuaderioProject Where ID=@p0", pid)));
            }
        }

        /// <summary>Association/BatchUploadNewProject: a .xls replaces the member's projects with the good rows; bad rows are reported at UpFinish.</summary>
        [Fact]
        public void AssociationImport_ReplacesProjectsAndReportsBadRows()
        {
            using (var m = new Member(_site))
            {
                long cid = Apply(m);
                // An old project is seeded so the import can be seen replacing the list rather
                // than adding to it.
                m.Scalar("Insert Into Register_CompanyMemberNewProject(CompanyMemberID,ProjectName) Values(@p0,N'旧项目')", cid);
                // Twelve column heads of the association template; each row's cells follow this
                // order.
                string[] head = "项目所在省份,项目所在城市,项目名称,项目经理,联系电话,物业类型,建筑面积,物业费标准,收缴率,收费方式,业主委员会情况,备注".Split(',');
                // The first row is valid; the second uses 别墅, a property type the import rejects,
                // giving one success and one failure.
                byte[] xls = Workbook(new HSSFWorkbook(), head,
                    new[] { "广东", "广州", "花城小区", "王五", "13900000000", "高层住宅", "12.5", "2.8", "96%", "酬金制", "已成立", "无" },
                    new[] { "广东", "广州", "错类小区", "王五", "13900000000", "别墅", "1", "1", "90", "包干制", "未成立", "" });
                string answer = Upload(m, "SelraTra/Association/BatchUploadNewProject.aspx?companyMemberId=" + cid, xls, "projects.xls");
                Assert.Contains("导入完成!成功1条，失败1条", answer);
                Assert.Contains("parent.Upload.Finish()", answer);

                // Only the good row is left: 高层住宅 is stored as PropertyType 2, and the rate 96% as
                // "96". The log records the count going from [1], the seeded project, to [1], the
                // imported one.
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select Count(1) From Register_CompanyMemberNewProject Where CompanyMemberID=@p0", cid)));
                Assert.Equal(2L, Convert.ToInt64(m.Scalar("Select PropertyType From Register_CompanyMemberNewProject Where CompanyMemberID=@p0 And ProjectName=N'花城小区'", cid)));
                Assert.Equal("96", m.Scalar("Select CostPercent From Register_CompanyMemberNewProject Where CompanyMemberID=@p0", cid));
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select Count(1) From Register_CompanyMember_Logs Where MemberID=@p0 And CompanyLogs=N'物业管理项目由[1]变更为[1]个'", m.ID)));
                Assert.Contains("value='花城小区'", m.Get("SelraTra/Association/ProjectItems.aspx?CompanyMemberID=" + cid));
                // With failures, UpFinish answers -100§ followed by a table naming each failing
                // row and its reason.
                Assert.Contains("-100§<tr><td>1</td><td>第2行（错类小区）：物业类型不正确；", m.Get("SelraTra/Association/ProjectItems.aspx?method=UpFinish&CompanyMemberID=" + cid));

                // 别的会员带这家单位会员的编号导入，项目清单不变
                using (var other = new Member(_site))
                    Assert.Contains("你没有操作的权限", Upload(other, "SelraTra/Association/BatchUploadNewProject.aspx?companyMemberId=" + cid, Workbook(new HSSFWorkbook(), head, new[] { "广东", "广州", "别家小区", "赵六", "13900000001", "高层住宅", "1", "1", "90", "包干制", "未成立", "" }), "projects.xls"));
                // The refused upload left the list as it was, with 花城小区 still its only project.
                Assert.Equal("花城小区", m.Scalar("Select ProjectName From Register_CompanyMemberNewProject Where CompanyMemberID=@p0", cid));
            }
        }

        /// <summary>QualeRa/BatchUploadNewProject: a .xlsx of projects lands in the QualeRa/ProjectItems list.</summary>
        [Fact]
        public void QualeRaImport_ProjectsListed()
        {
            using (var m = new Member(_site))
            {
                long cid = Apply(m);
                // The QualeRa template has ten columns, with the county right after the city.
                string[] head = "项目所在省份,项目所在城市,项目所在区县,项目名称,物业类型,建筑面积,物业费标准,联系方式,收费方式,业主委员会情况".Split(',');
                byte[] xlsx = Workbook(new XSSFWorkbook(), head,
                    new[] { "四川", "成都", "武侯区", "锦江花园", "独立式住宅", "8.5", "2.1", "13800000000", "酬金制", "筹备中" },
                    new[] { "四川", "成都", "青羊区", "宽窄大厦", "办公物业", "3", "6", "13800000001", "包干制", "未成立" });
                // Both rows are valid, so the reply counts 2 successes and 0 failures.
                string answer = Upload(m, "SelraTra/QualeRa/BatchUploadNewProject.aspx?companyMemberId=" + cid, xlsx, "projects.xlsx");
                Assert.Contains("导入完成!成功2条，失败0条", answer);

                string page = m.Get("SelraTra/QualeRa/ProjectItems.aspx?CompanyMemberID=" + cid);
                // The list shows province(city)(county) and names in editable inputs; 独立式住宅 comes
                // preselected as option 3.
                Assert.Contains("<td>四川(成都)(武侯区)</td><td><input type='text' maxlength='50' class='pname w120' value='锦江花园' />", page);
                Assert.Contains("<option value='3' selected='selected'>独立式住宅</option>", page);
                Assert.Contains("value='宽窄大厦'", page);
                // With no failed rows UpFinish answers only 100§, where the association import
                // answered -100§ plus a table.
                Assert.Equal("100§", m.Get("SelraTra/QualeRa/ProjectItems.aspx?method=UpFinish&CompanyMemberID=" + cid));

                // A member who does not own the company is refused, and the count stays at the two
                // imported rows.
                using (var other = new Member(_site))
                    Assert.Contains("你没有操作的权限", Upload(other, "SelraTra/QualeRa/BatchUploadNewProject.aspx?companyMemberId=" + cid, Workbook(new XSSFWorkbook(), head, new[] { "四川", "成都", "青羊区", "别家花园", "办公物业", "3", "6", "13800000002", "包干制", "未成立" }), "projects.xlsx"));
                Assert.Equal(2L, Convert.ToInt64(m.Scalar("Select Count(1) From Register_CompanyMemberNewProject Where CompanyMemberID=@p0", cid)));
            }
        }
    }
}
