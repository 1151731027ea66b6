/*
 * Drives the owner-satisfaction section of a member's annual report through its real form and
 * checks what was stored and what is shown again. The first round loads the form by resourceid
 * only, gets an attachment group number from the page's uploadFile AJAX method, fills the rate,
 * the publicity file and one work row plus one award row, and submits. It then reads the new
 * report's ID from CreditReportingMain and uses it to reload the page. The second round reopens
 * the report by that ID, changes an already saved work row's type and level, gives the row a new
 * attachment and checks that the row points at it. The member's HTTP client session and the report
 * ID are the state carried between the two rounds.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform good-credit section of the annual report (NorsalixCreditPlatform/CreditInfoOwnerSatisfaction): achievements and awards with their attachments.</summary>
    [Collection("Site")]
    public class CreditOwnerSatisfactionTests
    {
        /// <summary>
        /// Collection fixture for "Site": xUnit hands the same instance to every class in this
        /// collection and runs those classes one after another, so all of them share one site and
        /// database.
        /// </summary>
        private readonly SiteFixture _site;

        public CreditOwnerSatisfactionTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesWorksAndAwards_AndSeesThemAgain()
        {
            // Each test logs in under its own name, and the queries below filter by MemberID, so
            // rows left on the shared database by other tests are not picked up.
            CreditSite member = new CreditSite(_site, "goodcredit1");
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoOwnerSatisfaction.aspx";
            // Without an id the first save has to create the report for resource 9904. The query
            // after the submit finds that report by CreateMemberID and ResourceID '9904'.
            PageForm form = PageForm.Get(member.Client, page + "?resourceid=9904");
            // Confirms the page's script really calls uploadFile, so the AJAX call below does what
            // the browser does.
            PageForm.Script(form.Html, @"CreditInfoOwnerSatisfaction\.uploadFile\(\)");
            // The first run of digits in the AJAX reply is taken as the group number; a reply
            // holding 1234 yields "1234". The same number goes into PublicityFile together with
            // the uploaded file.
            string fileId = Regex.Match(member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction", "uploadFile", new { }), "\\d+").Value;
            // Fields with the n0_ and n2_ prefixes are new rows. The n2_ work row, 课题研究二, is the
            // saved row that the second round edits under the 1_ prefix.
            form.Set("OwnerSatisfactionRate", "92.5").Set("PublicityFile", fileId).SetFile("PublicityFile", "publicity.pdf", Encoding.ASCII.GetBytes("%PDF-1.4"))
                .Set("n0_WorkName", "物业服务标准").Set("n0_WorkType", "1").Set("n0_WorkLevel", "3").Set("n0_WorkObtainDate", "2025-06-01")
                .Set("n0_AwardName", "省优秀物业项目").Set("n0_AwardParty", "省物业协会").Set("n0_AwardLevel", "2").Set("n0_AwardDate", "2025-09-10")
                .Add("n2_WorkName", "课题研究二").Add("n2_WorkType", "2").Add("n2_WorkLevel", "8");
            // Attaches standard.pdf to the n0 work row's file field; the System_File join further
            // down checks that it was stored.
            member.RowFile(form, "SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction", "n0_WorkFile", "standard.pdf");
            // Submits the form the way the page's script does; a successful save answers with
            // "code":200.
            Assert.Contains("\"code\":200", CreditSite.SendAsScript(form));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9904'", member.MemberID).ToString();
            Assert.Equal(92.5m, Convert.ToDecimal(member.Scalar("SELECT OwnerSatisfactionRate FROM CreditReportingMain WHERE ID=@p0", mainId)));
            Assert.Equal(3, Convert.ToInt32(member.Scalar("SELECT WorkLevel FROM CreditWork WHERE MainID=@p0 AND WorkName=N'物业服务标准'", mainId)));

            // Reloads the report by its ID. Saved text values come back as textarea contents,
            // which the next asserts check.
            string shown = member.Get(page + "?id=" + mainId);
            Assert.Contains(">物业服务标准</textarea>", shown);
            Assert.Contains(">省物业协会</textarea>", shown);
            Assert.Contains("publicity.pdf", shown);
            Assert.Equal("standard.pdf", member.Scalar("SELECT f.FileName FROM CreditWork w JOIN System_File f ON f.FileID=w.WorkFile WHERE w.MainID=@p0 AND w.WorkName=N'物业服务标准'", mainId));

            // 已存的行：换成果类别（级别随之换），附件取新的组号
            form = PageForm.Get(member.Client, page + "?id=" + mainId);
            // The reopened page must offer ChangeWorkLevel(1,3) for row 1 and list levels 10 and
            // 11 for type 3. That makes level 11 a valid choice once the row's type is set to 3.
            PageForm.Script(form.Html, "onclick='ChangeWorkLevel\\(1,3\\)'");
            PageForm.Script(form.Html, "function ChangeWorkLevel\\(j, t\\)");
            PageForm.Script(form.Html, "3: \\[\\[10, \"发表文章\"\\], \\[11, \"科技创新\"\\]\\]");
            form.Set("1_WorkType", "3").Set("1_WorkLevel", "11");
            // RowFile returns the new group number, which the row's WorkFile must equal after the
            // save.
            string workFile = member.RowFile(form, "SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction", "1_WorkFile", "paper.pdf");
            Assert.Contains("\"code\":200", CreditSite.SendAsScript(form));
            // The row is found by its work name, because its ID is not known to the test.
            var row = member.Row("SELECT w.WorkLevel,w.WorkFile,f.FileName FROM CreditWork w JOIN System_File f ON f.FileID=w.WorkFile WHERE w.MainID=@p0 AND w.WorkName=N'课题研究二'", mainId);
            Assert.Equal(11, Convert.ToInt32(row["WorkLevel"]));
            Assert.Equal(workFile, row["WorkFile"].ToString());
            Assert.Equal("paper.pdf", row["FileName"]);
        }
    }
}
