/*
 * Drives the credit platform's annual report pages as a logged-in member through the shared Site
 * fixture. Each test builds a CreditSite under its own name, loads a page into a PageForm, fills
 * and posts it, then checks both the reply text and the database through the member's Scalar and
 * Row helpers. The first test carries the report ID returned by the personnel save into the
 * operations page, then reopens the submitted report. The second saves a project with an honor
 * file group and checks that the group's file list is scoped to the member and report.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform annual report sections: personnel and operations saved into the member's report, project page.</summary>
    [Collection("Site")]
    public class CreditPlatformReportSectionsTests
    {
        /// <summary>
        /// xUnit hands every class in the Site collection the same fixture instance, so tests keep
        /// apart by member name and resource ID rather than by a separate site.
        /// </summary>
        private readonly SiteFixture _site;

        public CreditPlatformReportSectionsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesPersonnelAndOperations_OnlyWhileFilling()
        {
            CreditSite member = new CreditSite(_site, "sections1");
            const string dir = "SelraTra/NorsalixCreditPlatform/";
            PageForm personnel = PageForm.Get(member.Client, dir + "CreditInfoPersonnelInfo.aspx?resourceid=9901");
            personnel.Set("EmployeeNum", "320").Set("ManagerNum", "25").Set("ProjectManagerNum", "12").Set("TitledStaffNum", "40");
            // SendAsScript posts the form and returns the reply text; the save answers result 200
            // and puts the new report's ID in message, which the next lines match against the row
            // the save created.
            string saved = CreditSite.SendAsScript(personnel);
            Assert.Contains("\"result\":200", saved);
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9901'", member.MemberID).ToString();
            Assert.Contains("\"message\":\"" + mainId + "\"", saved);

            // Opening the operations page with the ID from the personnel save makes both sections
            // write into the same CreditReportingMain row; the status 1 posted here is what turns
            // ReportingStatus to 1 below.
            PageForm operations = PageForm.Get(member.Client, dir + "CreditInfoStatementOfOperations.aspx?resourceid=9901&id=" + mainId);
            operations.Set("status", "1").Set("RegisteredCapital", "500").Set("OperatingIncome", "8800.5").Set("TotalProfit", "620").Set("TaxPaid", "310");
            Assert.Contains("\"result\":200", CreditSite.SendAsScript(operations));
            var row = member.Row("SELECT EmployeeNum,TitledStaffNum,OperatingIncome,ReportingStatus FROM CreditReportingMain WHERE ID=@p0", mainId);
            // Columns are read back through Convert.ToDecimal so the check does not depend on the
            // column's numeric type; 8800.5 posted as text must come back exactly.
            Assert.Equal(320m, Convert.ToDecimal(row["EmployeeNum"]));
            Assert.Equal(8800.5m, Convert.ToDecimal(row["OperatingIncome"]));
            Assert.Equal(1, Convert.ToInt32(row["ReportingStatus"]));

            // 已上报的不能再改
            personnel = PageForm.Get(member.Client, dir + "CreditInfoPersonnelInfo.aspx?id=" + mainId);
            // The reopened page still shows the stored 320 but renders no status input at all.
            Assert.Equal("320", personnel["EmployeeNum"]);
            Assert.Null(personnel["status"]);
            // The project page for the same resource finds this member's report by itself and
            // embeds its ID in the GetCreditProjects request.
            Assert.Contains("GetCreditProjects&id=" + mainId, member.Get(dir + "CreditInfoProjectInfo.aspx?resourceid=9901"));
        }

        [Fact]
        public void ProjectPage_ListsEachProjectsHonorFiles()
        {
            CreditSite member = new CreditSite(_site, "honor1");
            // The project names HonorFile 7311 as its attachment group before any System_File row
            // with that ID exists; the file is inserted afterwards, so the list must be read when
            // the page is viewed.
            Assert.Contains("\"code\":200", member.Post("SelraTra/NorsalixCreditPlatform/AjaxProject.aspx?method=SaveCreditInfoProject", "resourceid", "9905", "ProjectName", "西溪小区",
                "PropertyType", "1", "buildArea", "5000", "CostStandard", "2", "Honor", "2", "HonorFile", "7311"));
            member.Scalar("INSERT INTO System_File (FileID,FileName,URL,FileSize) VALUES (7311,N'优秀项目证书.pdf','upload/h.pdf',10)");
            PageForm page = PageForm.Get(member.Client, "SelraTra/NorsalixCreditPlatform/CreditInfoProjectInfo.aspx?resourceid=9905");
            // The report ID is taken from the inline script that calls GetEditHonorFileList, so
            // the test uses the value the page hands the browser.
            string mainId = PageForm.Script(page.Html, "GetEditHonorFileList\\(\"(\\d+)\", b.getAttribute\\(\"name\"\\)").Groups[1].Value;
            // The projects table loads from its data-url attribute; the escaped ampersands are
            // restored and the leading slash dropped so the path resolves against the client's
            // base address.
            string projects = member.Get(page.Doc.GetElementbyId("projects").GetAttributeValue("data-url", "").Replace("&amp;", "&").TrimStart('/'));
            // Each project's tbody carries its honor file group in its name attribute; the first
            // match is used.
            string fileId = System.Text.RegularExpressions.Regex.Match(projects, "<tbody[^>]* name='(\\d+)'").Groups[1].Value;
            Assert.Contains("优秀项目证书.pdf", member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo", "GetEditHonorFileList", new { MainID = mainId, FileID = fileId }));
            // 别的会员带这份上报与附件组号、会员带不属于其上报项目的附件组号，都看不到附件
            member.Scalar("INSERT INTO System_File (FileID,FileName,URL,FileSize) VALUES (7312,N'别家证书.pdf','upload/o.pdf',10)");
            // The second member sends the same MainID and FileID and gets no file name; the owner
            // then asks for group 7312, which no project of this report uses, and gets none
            // either.
            Assert.DoesNotContain("优秀项目证书.pdf", new CreditSite(_site, "honor2").Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo", "GetEditHonorFileList", new { MainID = mainId, FileID = fileId }));
            Assert.DoesNotContain("别家证书.pdf", member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoProjectInfo", "GetEditHonorFileList", new { MainID = mainId, FileID = "7312" }));
        }
    }
}
