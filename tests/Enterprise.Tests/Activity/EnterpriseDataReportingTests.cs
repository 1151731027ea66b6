/*
 * Drives the annual data-reporting pages as a logged-in member: declaring the company, editing it,
 * adding projects one at a time or from an .xls import, reading member and last-year data,
 * uploading files, deleting projects and applying, plus the Chengdu pages. Resource makes a fresh
 * TypeID 1 resource for each test, and Declare saves the declaration and returns its activity and
 * developer ids. Workbook builds the import sheet, and Send calls an endpoint named in a page's
 * script. Before most requests the test matches the page's script text, so the request follows
 * what the page itself sends. Each test ends by checking that a second member's requests by the
 * same ids change nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class EnterpriseDataReportingTests
    {
        private readonly SiteFixture _site;

        public EnterpriseDataReportingTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// These are the 18 header cells of the standard import sheet; Workbook's row values must
        /// follow this order by index.
        /// </summary>
        private static readonly string[] Columns = "项目所在省份,项目所在城市,项目名称,合同截止日期,项目开发企业名称,项目负责人,收缴率,收费方式,业主委员会情况,获奖年份,获奖级别,物业类型,建筑面积,物业费标准,二手房交易均价,年耗电量,项目来源,项目竣工交付年份".Split(',');

        /// <summary>
        /// Builds an .xls (HSSF) workbook whose sheet 项目清单 holds the header in row 0 and rows[r] in
        /// row r+1. A double becomes a numeric cell and anything else a text cell through
        /// Convert.ToString, so 95.0 is stored as a number while "很大" in the area column stays
        /// text. A row shorter than the header leaves its later cells absent.
        /// </summary>
        private static byte[] Workbook(params object[][] rows)
        {
            IWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目清单");
            IRow head = sheet.CreateRow(0);
            for (int c = 0; c < Columns.Length; c++) head.CreateCell(c).SetCellValue(Columns[c]);
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] is double) row.CreateCell(c).SetCellValue((double)rows[r][c]);
                    else row.CreateCell(c).SetCellValue(Convert.ToString(rows[r][c]));
            }
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); return ms.ToArray(); }
        }

        [Fact]
        public void Member_FilesAnnualReturn_AddsAndImportsProjects()
        {
            long resourceId = Resource("2026 年物业服务企业数据采集");
            ActivitySite.RegisterAndLogIn(_site, "develop" + resourceId);

            // Declare runs first and needs the resource to have no other activity yet, because it
            // looks the activity up by ResourceID.
            long developId, activityId = Declare(resourceId, out developId);
            // 我要修改 on the activity's page opens the return; its form saves under the return's id and the page shows the answer
            string show = _site.Client.GetStringAsync("SelraTra/Activity/Show.aspx?ID=" + resourceId).Result;
            // The show page must offer the edit call with this activity id, the argument '1' and
            // the resource id, in that order.
            PageForm.Script(show, "gomyActivityregister\\('" + activityId + "','1','" + resourceId + "'\\)");
            PageForm edit = PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId + "&id=" + activityId, "//form[@id='formInfo']");
            Assert.Equal("绿城物业服务公司", edit["CompanyName"]);
            PageForm.Script(edit.Html, @"send\(info\.action, new URLSearchParams\(new FormData\(info\)\)[\s\S]*alert\(\{ 100: '保存成功'");
            // Saving the edited form returns the same activity id, so an edit updates the
            // declaration instead of creating another.
            Assert.Equal("{\"code\":100,\"id\":\"" + activityId + "\"}", edit.Set("CompanyName", "绿城物业服务有限公司").SubmitForText());
            Assert.Equal("绿城物业服务有限公司", ActivitySite.Sql(_site, "SELECT CompanyName FROM Register_CompanyDeveloperInfo WHERE ID=" + developId));

            PageForm project = PageForm.Get(_site.Client, "SelraTra/Activity/ProjectItems.aspx?developId=" + developId, "//form[contains(@action,'method=save')]");
            // the property type and the other codes the list shows are offered as lists
            Assert.Contains("<select name=\"PropertyType\"><option value=\"1\">多层住宅</option><option value=\"2\">高层住宅</option>", project.Html);
            Assert.Contains("<select name=\"ProjectOrigin\"><option value=\"0\">承接所属或合作开发商项目</option>", project.Html);
            PageForm.Script(project.Html, @"fetch\(saveForm\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(saveForm\)\)[\s\S]*alert\(r\.code == 100 \? '保存成功' : r\.message");
            // Select fields take their codes, so PropertyType "2" is what the list later shows as
            // 高层住宅.
            project.Set("City", "杭州市").Set("ProjectName", "西溪花园").Set("PropertyType", "2").Set("buildArea", "50000").Set("CostStandard", "2.5").Set("CostType", "1").Set("QwnersCommittee", "2").Set("ProjectOrigin", "0");
            Assert.StartsWith("{\"code\":100,", project.SubmitForText());

            // The first row is complete. The second has a property type and a non-numeric area
            // that the import must refuse, so the reply counts one success and one failure.
            byte[] xls = Workbook(
                new object[] { "浙江省", "杭州市", "滨江花园", "2028-12-31", "滨江开发", "王五", 95.0, "酬金制", "已成立", "2024", "省优", "商业物业", 30000.0, 3.2, "45000", 120000.0, "外拓第三方项目", "2015" },
                new object[] { "浙江省", "杭州市", "错误项目", "", "", "", "", "", "", "", "", "别墅", "很大", 1.0, "", "", "", "" });
            using (MultipartFormDataContent content = new MultipartFormDataContent())
            {
                content.Add(new ByteArrayContent(xls), "file", "projects.xls");
                string reply = _site.Client.PostAsync("SelraTra/Activity/BatchUploadNewProject.aspx?developid=" + developId, content).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("成功1条，失败1条", reply);
            }
            // UpFinish reports the refused row's property-type error next to the imported project.
            string finish = _site.Client.GetStringAsync("SelraTra/Activity/ProjectItems.aspx?method=UpFinish&developId=" + developId).Result;
            Assert.Contains("物业类型不正确", finish);
            Assert.Contains("滨江花园", finish);

            string list = _site.Client.GetStringAsync("SelraTra/Activity/ProjectItems.aspx?developId=" + developId).Result;
            Assert.Contains("西溪花园", list);
            Assert.Contains("<td>高层住宅</td>", list);
            Assert.Contains("外拓第三方项目", list);
            // ProjectNum is 2: the project saved through the form plus the one imported row.
            Assert.Equal("2", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectNum FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
            // BusinessArea reads 30000, matching the imported row's building area.
            Assert.Equal(30000m, Convert.ToDecimal(ActivitySite.Sql(_site, "SELECT BusinessArea FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
        }

        /// <summary>Declares from the data reporting form; returns the member activity ID and the declaration (developId).</summary>
        private long Declare(long resourceId, out long developId)
        {
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[@id='formInfo']");
            // Only three fields are filled; the rest go as the form loaded them.
            string saved = form.Set("CompanyName", "绿城物业服务公司").Set("YearCapital", "1200.5").Set("CompanyProvince", "浙江省").SubmitForText();
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            // The reply carries the activity id as a JSON string, e.g. {"code":100,"id":"57"}.
            Assert.Equal("{\"code\":100,\"id\":\"" + activityId + "\"}", saved);
            developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=" + activityId));
            return activityId;
        }

        private long Resource(string title)
        {
            // Same insert as the appraisal tests, with TypeID fixed at 1; the id is returned the
            // same way.
            return Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'" + title + "', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
        }

        /// <summary>
        /// Reads the page's base address from its script and requires the call text, such as
        /// fill('GetCompanyMember'), to appear there. It then requests dir + page + the call's
        /// first quoted argument: splitting on "'" gives "fill(", "GetCompanyMember", ")", and
        /// index 1 is taken.
        /// </summary>
        private string Send(string dir, string html, string call)
        {
            string page = PageForm.Script(html, "var page = '([^']+)'").Groups[1].Value;
            PageForm.Script(html, Regex.Escape(call));
            return _site.Client.GetStringAsync(dir + page + call.Split('\'')[1]).Result;
        }

        [Fact]
        public void DeclarationForm_ReadsMemberAndLastYear_CitiesAndUploads()
        {
            long resourceId = Resource("数据采集（读取）");
            ActivitySite.RegisterAndLogIn(_site, "devread" + resourceId);
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[@id='formInfo']");
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Member WHERE RegisterID='devread" + resourceId + "'"));
            // The company row needs a status row to point at, so the status is inserted first and
            // its id reused.
            long status = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID, Status) VALUES (" + memberId + ", 2) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, FoundDate, ManagerMobile) VALUES (" + memberId + ", " + status + ", N'读取物业" + resourceId + "', '2001-05-01', '13700000000')");

            // Fields come back as name§value, each followed by ∮.
            string member = Send("SelraTra/Activity/", form.Html, "fill('GetCompanyMember')");
            Assert.Contains("CompanyName§读取物业" + resourceId + "∮", member);
            Assert.Contains("MobilePhone§13700000000", member);
            Assert.NotNull(form["MobilePhone"]);
            // With no earlier return the reply starts with "2". Once a Status 5 activity with a
            // developer row exists for this member and resource, it starts with "1" and carries
            // that row's Address.
            Assert.StartsWith("2", Send("SelraTra/Activity/", form.Html, "fill('GetOldInfo')"));
            long old = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, Status, CreateDate) VALUES (" + resourceId + ", " + memberId + ", 5, '2020-01-01') SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyDeveloperInfo (MemberID, WebResourceActivityID, CompanyName, Address, FoundDate) VALUES (" + memberId + ", " + old + ", N'读取物业" + resourceId + "', N'西湖路1号', '2001-05-01')");
            string last = Send("SelraTra/Activity/", form.Html, "fill('GetOldInfo')");
            Assert.StartsWith("1", last);
            Assert.Contains("Address§西湖路1号", last);

            string page = PageForm.Script(form.Html, "var page = '([^']+)'").Groups[1].Value;
            PageForm.Script(form.Html, @"send\(page \+ 'getCity', new URLSearchParams\(\{ pName:");
            // Posting the province as pName returns that province's cities as option tags.
            Assert.Contains("<option value='杭州市'>", ActivitySite.Post(_site, "SelraTra/Activity/" + page + "getCity", new Dictionary<string, string> { { "pName", "浙江省" } }));

            PageForm upload = PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]");
            // each chosen file goes alone, with its own suffix
            PageForm.Script(upload.Html, @"d\.append\(e\.name, e\.files\[0\]\);\s*d\.append\('fileName1', e\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
            // Sends one file with its suffix in fileName1, as the page's script does for each
            // chosen file.
            string reply = upload.SetFile("fileLogo", "logo.jpg", new byte[] { 0xFF, 0xD8, 0xFF }).Set("fileName1", "jpg").SubmitForText();
            string logo = Regex.Match(reply, "LogoFile:'([^']+)'").Groups[1].Value;
            // The stored name comes from the LogoFile value in the reply and must end in _4.jpg
            // and exist under TrainingReg/upload.
            Assert.EndsWith("_4.jpg", logo);
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)), reply);
        }

        [Fact]
        public void ProjectList_DeletesCopiesLastYearAndAppliesGood()
        {
            long resourceId = Resource("数据采集（项目）");
            ActivitySite.RegisterAndLogIn(_site, "devproj" + resourceId);
            long developId, activityId = Declare(resourceId, out developId);
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MemberID FROM Register_WebResourceActivity WHERE ID=" + activityId));
            // Last year's activity is inserted after Declare, so Declare's lookup by ResourceID
            // saw a single row.
            long old = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, Status, CreateDate) VALUES (" + resourceId + ", " + memberId + ", 5, DATEADD(yy, -1, GETDATE())) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            long oldDevelop = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_CompanyDeveloperInfo (MemberID, WebResourceActivityID, CompanyName, CreateDate) VALUES (" + memberId + ", " + old + ", N'绿城物业服务公司', DATEADD(yy, -1, GETDATE())) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // The project keeps its property type, area and fee standard as attributes in
            // SonProperty XML.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyProject (developId, Province, City, ProjectName, SonProperty) VALUES (" + oldDevelop + ", N'浙江省', N'杭州市', N'去年花园', '<Root><Item PropertyType=\"2\" buildArea=\"800\" CostStandard=\"2\" /></Root>')");
            string list = _site.Client.GetStringAsync("SelraTra/Activity/ProjectItems.aspx?developId=" + developId).Result;

            Assert.Contains("去年花园", Send("SelraTra/Activity/", list, "projects('GetOldProject')"));
            // After GetOldProject, the current return's list also shows last year's project.
            Assert.Contains("去年花园", Send("SelraTra/Activity/", list, "projects('GetCurProject')"));
            string page = PageForm.Script(list, "var page = '([^']+)'").Groups[1].Value;
            PageForm.Script(list, @"send\(page \+ 'getCity', new URLSearchParams\(\{ pName:");
            Assert.Contains("<option value='杭州市'>", ActivitySite.Post(_site, "SelraTra/Activity/" + page + "getCity", new Dictionary<string, string> { { "pName", "浙江省" } }));

            list = _site.Client.GetStringAsync("SelraTra/Activity/ProjectItems.aspx?developId=" + developId).Result;
            // Each project sits in a tbody whose class is its id, which the page's delete script
            // reads.
            string projectId = Regex.Match(list, "<tbody class='(\\d+)'>").Groups[1].Value;
            Assert.Contains("class='del'", list);
            PageForm.Script(list, @"send\(page \+ 'del&id=' \+ e\.target\.closest\('tbody'\)\.className");
            using (Membership.Member other = new Membership.Member(_site)) // another member's save, delete or choice by the return's ids leaves them as they were
            {
                // Both the save and the delete by another member are refused with code -1.
                Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/Activity/ProjectItems.aspx?method=save&id=" + projectId, "developId", developId.ToString(), "ProjectName", "别家花园", "PropertyType", "2", "buildArea", "10"));
                Assert.StartsWith("{\"code\":-1,", other.Get("SelraTra/Activity/" + page + "del&id=" + projectId));
                // The other member's apply request is not checked; the IsApplyGood read below
                // decides.
                other.Get("SelraTra/Activity/ProjectItems.aspx?method=setapplygood&value=1&developId=" + developId);
            }
            Assert.Equal("去年花园", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectName FROM Register_CompanyProject WHERE ID=" + projectId)));
            Assert.NotEqual("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT IsApplyGood FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
            // The owner's delete by the same address succeeds, and the row count drops to 0.
            Assert.StartsWith("{\"code\":", _site.Client.GetStringAsync("SelraTra/Activity/" + page + "del&id=" + projectId).Result);
            Assert.Equal(0L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_CompanyProject WHERE ID=" + projectId)));

            // The GET form with value=1 sets the declaration's IsApplyGood to 1.
            PageForm good = PageForm.Get(_site.Client, "SelraTra/Activity/ProjectItems.aspx?developId=" + developId, "//form[@method='get']");
            Assert.True(good.Set("value", "1").Submit().IsSuccessStatusCode);
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT IsApplyGood FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
        }

        [Fact]
        public void ChengduFormAndList_SaveAndImport()
        {
            long resourceId = Resource("数据采集（成都）");
            ActivitySite.RegisterAndLogIn(_site, "cddevelop" + resourceId);
            // each chosen file goes alone, with its own suffix
            PageForm upload = PageForm.Get(_site.Client, "SelraTra/Activity/Cd_DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[@id='formFile']");
            PageForm.Script(upload.Html, @"d\.append\(i\.name, i\.files\[0\]\);\s*d\.append\('fileName1', i\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
            // The reply must hold a LogoFile name ending in _4.jpg; that name is then looked for
            // on disk.
            string logo = PageForm.Script(upload.Set("fileName1", "jpg").SetFile("fileLogo", "logo.jpg", new byte[] { 0xFF, 0xD8, 0xFF }).SubmitForText(), "LogoFile:'([^']+_4\\.jpg)'").Groups[1].Value;
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)));
            string saved = ActivitySite.Post(_site, "SelraTra/Activity/Cd_DevelopInfoAdd.aspx?method=save", new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "CompanyName", "蓉城物业" } });
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            // The Chengdu save returns the activity id under the key resourceID.
            Assert.Equal("{\"code\":100,\"resourceID\":\"" + activityId + "\"}", saved);
            // Both second-step pages show the saved company name for the same activity id.
            Assert.Contains("蓉城物业", _site.Client.GetStringAsync("SelraTra/Activity/DevelopInfoAddSecond.aspx?id=" + activityId).Result);
            Assert.Contains("蓉城物业", _site.Client.GetStringAsync("SelraTra/Activity/NorsalixReporting/Norsalix_DevelopInfoAddSecond.aspx?id=" + activityId).Result);
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=" + activityId));

            // The Chengdu sheet has its own 15 headers. The loop indexes values by cd.Length, so
            // both arrays must keep the same length, and each value must be a double or a string
            // for the cast.
            string[] cd = "项目所在省份,项目所在城市,项目名称,项目交付日期,三年内是否上涨物业费,物业费上涨幅度,2022年收缴率,收费方式,业主委员会情况,示范项目年份,示范项目级别,物业类型,建筑面积,物业费标准,项目来源".Split(',');
            IWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目清单");
            object[] values = { "四川省", "成都市", "锦江花园", "2019-06-01", "否", "", 92.0, "包干制", "未成立", "", "", "高层住宅物业", 80000.0, 2.1, "第三方外拓" };
            IRow head = sheet.CreateRow(0), row = sheet.CreateRow(1);
            for (int c = 0; c < cd.Length; c++)
            {
                head.CreateCell(c).SetCellValue(cd[c]);
                if (values[c] is double) row.CreateCell(c).SetCellValue((double)values[c]); else row.CreateCell(c).SetCellValue((string)values[c]);
            }
            byte[] xls;
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); xls = ms.ToArray(); }
            using (MultipartFormDataContent content = new MultipartFormDataContent())
            {
                content.Add(new ByteArrayContent(xls), "file", "projects.xls");
                // The single row must import with no failures.
                Assert.Contains("成功1条，失败0条", _site.Client.PostAsync("SelraTra/Activity/CdBatchUploadNewProject.aspx?developid=" + developId, content).Result.Content.ReadAsStringAsync().Result);
            }
            Assert.Contains("锦江花园", _site.Client.GetStringAsync("SelraTra/Activity/Cd_ProjectItems.aspx?method=UpFinish&developId=" + developId).Result);
            Assert.Contains("第三方外拓", _site.Client.GetStringAsync("SelraTra/Activity/Cd_ProjectItems.aspx?developId=" + developId).Result);
            // 从网站平台跳转（jumptype=web）打开的清单同样列出项目
            Assert.Contains("锦江花园", _site.Client.GetStringAsync("SelraTra/Activity/Cd_ProjectItems.aspx?method=GetCurProject&developId=" + developId + "&jumptype=web").Result);
            Assert.Contains("锦江花园", _site.Client.GetStringAsync("SelraTra/Activity/ProjectItemsSecond.aspx?developId=" + developId).Result);
            // This developer id has only the one imported project.
            long projectId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyProject WHERE developId=" + developId));
            using (Membership.Member other = new Membership.Member(_site)) // another member's save or delete by the project's id, on either list, leaves it as it was
            {
                // The Chengdu list refuses with "Code":-1 and ProjectItemsSecond with "type":-1.
                Assert.StartsWith("{\"Code\":-1,", other.Post("SelraTra/Activity/Cd_ProjectItems.aspx?method=save&id=" + projectId, "developId", developId.ToString(), "ProjectName", "别家花园", "PropertyType", "2", "buildArea", "10"));
                Assert.StartsWith("{\"Code\":-1,", other.Get("SelraTra/Activity/Cd_ProjectItems.aspx?method=del&id=" + projectId));
                Assert.StartsWith("{\"type\":-1,", other.Post("SelraTra/Activity/ProjectItemsSecond.aspx?method=save&id=" + projectId, "developId", developId.ToString(), "ProjectName", "别家花园", "PropertyType", "2", "buildArea", "10"));
                Assert.StartsWith("{\"type\":-1,", other.Get("SelraTra/Activity/ProjectItemsSecond.aspx?method=del&id=" + projectId));
            }
            Assert.Equal("锦江花园", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectName FROM Register_CompanyProject WHERE ID=" + projectId)));
        }
    }
}
