/*
 * Covers two regional variants of the review flow: one declares, uploads files, imports and edits
 * a project list and submits, while the other views the activity, declares, reads the member's
 * company, imports and deletes. Project lists are imported from an .xls workbook that Workbook
 * builds in memory with one heading row and one data row. Upload posts such a workbook as
 * multipart to any client. The Guangdong test also checks that another member's import, save or
 * delete by id is refused and leaves the data as it was. Both tests take their resource from
 * Resource and log in on the fixture client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Enterprise.Tests.Site;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ReviewVariantTests
    {
        private readonly SiteFixture _site;

        public ReviewVariantTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Builds an HSSF (.xls) workbook with one sheet: row 0 holds the comma-separated column
        /// names and row 1 the values by position. values needs at least one entry per name, and
        /// each must be a double (numeric cell) or a string, or the cast fails; for example "a,b"
        /// with { "x", 1.0 } gives a text cell and a numeric cell.
        /// </summary>
        private static byte[] Workbook(string columns, object[] values)
        {
            string[] names = columns.Split(',');
            IWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目");
            IRow head = sheet.CreateRow(0), row = sheet.CreateRow(1);
            for (int c = 0; c < names.Length; c++)
            {
                head.CreateCell(c).SetCellValue(names[c]);
                if (values[c] is double) row.CreateCell(c).SetCellValue((double)values[c]); else row.CreateCell(c).SetCellValue((string)values[c]);
            }
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); return ms.ToArray(); }
        }

        /// <summary>
        /// Sends the bytes as the multipart field "file" named projects.xls, using the given client
        /// or else the fixture's, and returns the reply body.
        /// </summary>
        private string Upload(string url, byte[] xls, HttpClient client = null)
        {
            using (MultipartFormDataContent content = new MultipartFormDataContent())
            {
                content.Add(new ByteArrayContent(xls), "file", "projects.xls");
                return (client ?? _site.Client).PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// The title is placed inside an N'...' literal, so it must not contain a single quote.
        /// </summary>
        private long Resource(string title)
        {
            return Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'" + title + "', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
        }

        [Fact]
        public void Guangdong_DeclaresImportsAndSubmits()
        {
            long resourceId = Resource("广东物业服务企业评审");
            ActivitySite.RegisterAndLogIn(_site, "gdreview" + resourceId);
            // The regional list page must link to its own declaration form for the resource.
            Assert.Contains("ReviewAdd.aspx?resourceID=" + resourceId, _site.Client.GetStringAsync("SelraTra/Review/GdReporting/Default.aspx").Result);
            // the page's script sends the form and shows the answer as a message
            PageForm declare = PageForm.Get(_site.Client, "SelraTra/Review/GdReporting/ReviewAdd.aspx?resourceID=" + resourceId, "//form[@id='formInfo']");
            string saved = declare.Set("CompanyName", "粤海物业").SubmitForText();
            Assert.StartsWith("{\"code\":100,", saved);
            // The test posts the form itself, so this only checks that the page script maps code
            // 100 to the captured message.
            Assert.Equal("保存成功", PageForm.Script(declare.Html, @"send\(info\.action, new URLSearchParams\(new FormData\(info\)\)[\s\S]*alert\(\{[^}]*\b100: '([^']+)'[^}]*\}\[r\.code\]").Groups[1].Value);
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT A.ID FROM Register_CompanyDeveloperInfo A JOIN Register_WebResourceActivity B ON A.WebResourceActivityID=B.ID WHERE B.ResourceID=" + resourceId));
            // each chosen file goes alone with its own suffix: a satisfaction survey (pdf) and a logo (jpg) keep theirs
            string addPage = "SelraTra/Review/GdReporting/ReviewAdd.aspx?resourceID=" + resourceId, fileForm = "//form[contains(@action,'method=postFile')]";
            PageForm.Script(PageForm.Get(_site.Client, addPage, fileForm).Html, @"d\.append\(e\.name, e\.files\[0\]\);\s*d\.append\('fileName1', e\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
            string survey = System.Text.RegularExpressions.Regex.Match(PageForm.Get(_site.Client, addPage, fileForm).SetFile("fileSatisfied", "survey.pdf", new byte[] { 37, 80, 68, 70 }).Set("fileName1", "pdf").SubmitForText(), "fileSatisfied:'([^']+)'").Groups[1].Value;
            // Two surveys sent one after the other must get different stored names.
            Assert.NotEqual(survey, System.Text.RegularExpressions.Regex.Match(PageForm.Get(_site.Client, addPage, fileForm).SetFile("fileSatisfied", "survey2.pdf", new byte[] { 37, 80, 68, 70 }).Set("fileName1", "pdf").SubmitForText(), "fileSatisfied:'([^']+)'").Groups[1].Value); // a second survey sent in the same second does not overwrite the first
            string logo = System.Text.RegularExpressions.Regex.Match(PageForm.Get(_site.Client, addPage, fileForm).SetFile("fileLogo", "logo.jpg", new byte[] { 0xFF, 0xD8, 0xFF }).Set("fileName1", "jpg").SubmitForText(), "LogoFile:'([^']+)'").Groups[1].Value;
            // The survey and the logo keep the same suffixes, "_2.pdf" and "_4.jpg", as on the
            // main review form.
            Assert.EndsWith("_2.pdf", survey);
            Assert.EndsWith("_4.jpg", logo);
            Assert.Contains("上传文件后缀名有误", PageForm.Get(_site.Client, addPage, fileForm).SetFile("fileBank", "bank.htm", new byte[] { 60, 98, 62 }).Set("fileName1", "htm").SubmitForText()); // a statement saved as a web page is not put on the site
            // Both stored files must exist under TrainingReg/upload; their names form the failure
            // message.
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", survey)) && File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)), survey + " " + logo);

            // The 14 headings match the import's expected layout; every value here is a string,
            // including the numbers, so every cell is text.
            byte[] xls = Workbook("项目所在省份,项目所在城市,项目名称,合同开始日期,合同截止日期,服务方案类型,项目所有员工数量（人）（包括外包人员）,物业业态大类,物业业态小类,收费面积（万平方米）,物业费标准,合同总金额（元）,房屋总户数,业主委员会情况",
                new object[] { "浙江省", "杭州市", "粤海花园", "2024-01-01", "2027-12-31", "全委", "50", "住宅物业", "高层住宅物业", "3.5", "2.8", "", "600", "已成立" });
            // the import form of the project list posts into its hidden frame
            Func<byte[], string> import = x => PageForm.Get(_site.Client, "SelraTra/Review/GdReporting/ProjectItems.aspx?developId=" + developId, "//form[contains(@action,'BatchUploadNewProject')]").SetFile("file", "projects.xls", x).SubmitForText();
            Assert.Contains("成功1条，失败0条", import(xls));
            // The same workbook imported twice still reports one success.
            Assert.Contains("成功1条，失败0条", import(xls)); // a new import replaces the list
            // A workbook with other headings gets the wrong-format message.
            Assert.Contains("上传的文件格式不正确", import(Workbook("项目名称,项目地址", new object[] { "粤海二期", "广州" })));
            // After all three imports exactly one project row remains: the second import replaced
            // the first, and the rejected one changed nothing.
            Assert.Equal(1, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_CompanyProject WHERE developId=" + developId))); // a workbook of another form leaves the list as it was
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT WebResourceActivityID FROM Register_CompanyDeveloperInfo WHERE ID=" + developId));
            string list = _site.Client.GetStringAsync("SelraTra/Review/GdReporting/Default.aspx").Result;
            Assert.Equal("1", ActivitySite.RowAction(_site.Client, "SelraTra/Review/GdReporting/", list, "hasproject", activityId));
            Assert.Contains("粤海花园", _site.Client.GetStringAsync("SelraTra/Review/GdReporting/ProjectItems.aspx?developId=" + developId).Result);
            // the list's form offers the property types and codes the list shows, and the list shows the project it saves
            PageForm project = PageForm.Get(_site.Client, "SelraTra/Review/GdReporting/ProjectItems.aspx?developId=" + developId, "//form[contains(@action,'method=save')]");
            PageForm.Script(project.Html, @"alert\(r\.code == 100 \? '保存成功' : r\.msg");
            // The Province select opens with that province as its first option.
            Assert.Contains("<select name=\"Province\"><option>浙江省</option>", project.Html);
            // ProjectPosition, LargePropertyType, PropertyType, ServiceType and QwnersCommittee
            // are sent as codes; the list shows them as text.
            project.Set("Province", "浙江省").Set("City", "广州市").Set("ProjectPosition", "1").Set("ProjectName", "珠江花园").Set("LargePropertyType", "1").Set("PropertyType", "2").Set("buildArea", "4.2").Set("ServiceType", "1").Set("QwnersCommittee", "3");
            Assert.StartsWith("{\"code\":100,", project.SubmitForText());
            string projects = _site.Client.GetStringAsync("SelraTra/Review/GdReporting/ProjectItems.aspx?developId=" + developId).Result;
            Assert.Contains("珠江花园", projects);
            // The location cell joins province and city with a line break and is followed by a
            // one-row cell showing the text for ProjectPosition 1.
            Assert.Matches(@"浙江省<br />广州市</td>\s*<td rowspan='1'>是</td>", projects);
            Assert.Contains("<td class='Center'>筹备中</td>", projects);
            long projectId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyProject WHERE ProjectName=N'珠江花园' AND developId=" + developId));
            using (Membership.Member other = new Membership.Member(_site)) // another member's save, delete or import by the ids leaves it as it was
            {
                // The import checks the logged-in member against the developer id and answers with
                // a no-permission message.
                Assert.Contains("你没有操作的权限", Upload("SelraTra/Review/GdReporting/BatchUploadNewProject.aspx?developid=" + developId, xls, other.Client));
                Assert.StartsWith("{\"code\":-1,", other.Post("SelraTra/Review/GdReporting/ProjectItems.aspx?method=save&id=" + projectId, "developId", developId.ToString(), "ProjectName", "别家花园", "PropertyType", "2", "buildArea", "1"));
                Assert.StartsWith("{\"code\":-1,", other.Get("SelraTra/Review/GdReporting/ProjectItems.aspx?method=del&id=" + projectId));
            }
            Assert.Equal("珠江花园", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectName FROM Register_CompanyProject WHERE ID=" + projectId)));
            // a heading stands over each cell of the project's row
            string head = projects.Substring(0, projects.IndexOf("</thead>")), row = projects.Substring(projects.IndexOf("<tbody"));
            Assert.Equal(System.Text.RegularExpressions.Regex.Matches(head, "<th>").Count, System.Text.RegularExpressions.Regex.Matches(row.Substring(0, row.IndexOf("</tr>")), "<td").Count);
            // The same list HTML fetched after the import supplies the row's upload action.
            Assert.Contains("\"Code\":100", ActivitySite.RowAction(_site.Client, "SelraTra/Review/GdReporting/", list, "upload", activityId));
        }

        [Fact]
        public void Wuhan_ViewsActivity_DeclaresAndImports()
        {
            long resourceId = Resource("武汉物业信息采集");
            ActivitySite.RegisterAndLogIn(_site, "whreview" + resourceId);
            // The show page for the resource must render its title.
            Assert.Contains("武汉物业信息采集", _site.Client.GetStringAsync("SelraTra/SyriTo/Show.aspx?ID=" + resourceId).Result);
            Assert.StartsWith("{\"code\":100,", ActivitySite.Post(_site, "SelraTra/SyriTo/DevelopInfoAdd.aspx?method=save", new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "CompanyName", "江城物业" } }));
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT A.ID FROM Register_CompanyDeveloperInfo A JOIN Register_WebResourceActivity B ON A.WebResourceActivityID=B.ID WHERE B.ResourceID=" + resourceId));
            Assert.Contains("DevelopInfoAdd.aspx?resourceID=" + resourceId, _site.Client.GetStringAsync("SelraTra/SyriTo/Default.aspx").Result);
            // the member's company, entered without a founding date, is read into the form
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MemberID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            // The member row is entered with no founding date; its StatusID comes from the status
            // row inserted just before.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID) VALUES (" + memberId + ") INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName) VALUES (" + memberId + ", SCOPE_IDENTITY(), N'江城物业')");
            string addPage = _site.Client.GetStringAsync("SelraTra/SyriTo/DevelopInfoAdd.aspx?resourceID=" + resourceId).Result;
            // The regex takes the base URL from the page's variable and checks that fill sends
            // that base plus the method name.
            string page = PageForm.Script(addPage, @"onclick=""fill\('GetCompanyMember'\);""[\s\S]*var page = '([^']+)'[\s\S]*function fill\(m\) \{\s*send\(page \+ m").Groups[1].Value;
            // The fill reply puts the field name and its value side by side, joined by "§".
            Assert.Contains("CompanyName§江城物业", _site.Client.GetStringAsync("SelraTra/SyriTo/" + page + "GetCompanyMember").Result);
            Assert.Contains("上传文件后缀名有误", PageForm.Get(_site.Client, "SelraTra/SyriTo/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]").SetFile("fileBank", "bank.htm", new byte[] { 60, 98, 62 }).Set("fileName1", "htm").SubmitForText());

            // Here the rate, area and fee are doubles, so those cells are numeric.
            byte[] xls = Workbook("项目所在省份,项目所在城市,项目名称,合同截止日期,项目开发企业名称,项目负责人,收缴率,收费方式,业主委员会情况,获奖年份,获奖级别,物业类型,建筑面积,物业费标准,二手房交易均价",
                new object[] { "浙江省", "杭州市", "江城花园", "2028-06-30", "江城开发", "赵六", 90.0, "包干制", "未成立", "", "", "多层住宅", 20000.0, 1.5, "" });
            Assert.Contains("成功1条，失败0条", Upload("SelraTra/SyriTo/BatchUploadNewProject.aspx?developid=" + developId, xls));
            // This variant's import writes its rows into a separate table keyed by developid.
            Assert.Equal("江城花园", ActivitySite.Sql(_site, "SELECT ProjectName FROM [项目清单批量导入样表] WHERE developid=" + developId));

            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT WebResourceActivityID FROM Register_CompanyDeveloperInfo WHERE ID=" + developId));
            // The del action only has to reply with a code; the next line checks that the
            // developer-info row is gone, since Sql returns null when no row matches.
            Assert.StartsWith("{\"code\":", ActivitySite.RowAction(_site.Client, "SelraTra/SyriTo/", _site.Client.GetStringAsync("SelraTra/SyriTo/Default.aspx").Result, "del", activityId));
            Assert.Null(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyDeveloperInfo WHERE ID=" + developId));
        }
    }
}
