/*
 * Saves bad-credit rows as a member through CreditSite, then reopens the saved report and saves
 * again. The second save checks that an existing row is rewritten and gains an attachment. The
 * report's main id is read from CreditReportingMain by member and resource; it keys both the
 * reopened page and the CreditBadCredit rows.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform bad-credit list of the annual report with its attachments (NorsalixCreditPlatform/CreditInfoBadCredit).</summary>
    [Collection("Site")]
    public class CreditBadCreditTests
    {
        private readonly SiteFixture _site;

        public CreditBadCreditTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesBadCreditRows_AndSeesThemAgain()
        {
            CreditSite member = new CreditSite(_site, "badcredit1");
            const string page = "SelraTra/NorsalixCreditPlatform/CreditInfoBadCredit.aspx";
            PageForm form = PageForm.Get(member.Client, page + "?resourceid=9902");
            Assert.Contains("addRow11(LessonTable,1)", form.Html);
            // New rows carry an n before the index; once saved, the same row comes back named
            // without it, as 0_BadName below.
            form.Set("n0_BadName", "消防通道堵塞").Set("n0_BadBehavior", "占用消防通道").Set("n0_BadHandlingAuthority", "区住建局")
                .Set("n0_BadProcessingDate", "2025-03-01").Set("n0_BadDeduction", "2");
            Assert.Contains("\"status\":200", CreditSite.SendAsScript(form));
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9902'", member.MemberID).ToString();

            // 再次保存：已有的行改写并添上附件（取新的组号），空行不存
            form = PageForm.Get(member.Client, page + "?resourceid=9902&id=" + mainId);
            Assert.Equal("消防通道堵塞", form["0_BadName"]);
            form.Set("0_BadDeduction", "1.5");
            // RowFile takes a new group for the row's 0_BadFile field, attaches penalty.pdf, and
            // returns the group id.
            string badFile = member.RowFile(form, "SelraTra.NorsalixCreditPlatform.CreditInfoBadCredit", "0_BadFile", "penalty.pdf");
            Assert.Contains("\"status\":200", CreditSite.SendAsScript(form));
            // The sum over the report is 1.5, not 2 plus 1.5, so the second save rewrote the row
            // rather than adding another.
            Assert.Equal(1.5m, Convert.ToDecimal(member.Scalar("SELECT SUM(BadDeduction) FROM CreditBadCredit WHERE MainID=@p0", mainId)));
            Assert.Equal("penalty.pdf", member.Scalar("SELECT f.FileName FROM CreditBadCredit b JOIN System_File f ON f.FileID=b.BadFile WHERE b.MainID=@p0 AND b.BadFile=@p1", mainId, badFile));
            Assert.Contains("2025-03-01", member.Get(page + "?id=" + mainId));
        }
    }
}
