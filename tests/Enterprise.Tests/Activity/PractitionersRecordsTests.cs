/*
 * Checks a member's filed practitioner statistics on member and office pages. File seeds a
 * statistics resource, finds its Add link on the member home while acting as association 13,
 * submits the form, and returns the report row's ID. The tests then open that report on the
 * office's year or quarter Edit and Show pages with userID=1 through the fixture's client. They
 * post corrections and read the stored totals back per period through Total. One test deletes a
 * detail row to show the pages still open, and one follows the member's history page to its list
 * data.
 */
using System;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>A member's filed practitioner statistics: the year and quarter correction pages, and the member's history.</summary>
    [Collection("Site")]
    public class PractitionersRecordsTests
    {
        private readonly SiteFixture _site;

        public PractitionersRecordsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Every statistics page lives under this folder; SaveForm picks the form whose action
        /// posts method=save on each of them.
        /// </summary>
        private const string Dir = "SelraTra/PractitionersInfo/";
        private const string SaveForm = "//form[contains(@action,'method=save')]";

        /// <summary>The member home (association 13) lists the statistics to file; the member files (and so submits) one from its Add page; returns the report ID.</summary>
        private static long File(Member m, string kind, int typeId, string total)
        {
            // The title embeds kind and the member's user name, so the history list can later be
            // searched for this member's report; callers pass typeId 5 with Year and 20 with
            // Quarter.
            long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600117', @p0, @p1, GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)", typeId, "从业人员统计" + kind + m.UserName));
            string link = null;
            // The link is read inside AsAssociation(13, ...) because the home page lists these
            // statistics under that association; the captured group keeps only the page name and
            // its query, to be joined to Dir.
            m.AsAssociation(13, () => link = PageForm.Script(m.Get("SelraTra/Default.aspx"), "/SelraTra/PractitionersInfo/(Norsalix_PractitionersInfoAdd_" + kind + "\\.aspx\\?resourceID=" + resource + ")").Groups[1].Value);
            PageForm add = PageForm.Get(m.Client, Dir + link, SaveForm);
            // the form posts from its script and shows the answer as a message
            PageForm.Script(add.Html, @"fetch\(this\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(this\)\)[\s\S]*alert\(r\.code == 100 \? '提交成功'");
            // The year form takes its current total in EmployeeTotal_0 and the quarter form in
            // EmployeeTotal_2; the answer must hold code 100 before the report row is looked up.
            Assert.Contains("\"code\":100", add.Set("InfoContactName", "李会计").Set("EmployeeTotal_" + (kind == "Year" ? "0" : "2"), total).SubmitForText());
            return Convert.ToInt64(m.Scalar("SELECT ID FROM Register_WebResourcePractitionersInfo WHERE ResourceID=@p0", resource));
        }

        /// <summary>
        /// Reads one detail row's total by report ID and period; as the tests use it, PeriodType 0
        /// is the current period and 1 the last one.
        /// </summary>
        private static decimal Total(Member m, long id, int period)
        {
            return Convert.ToDecimal(m.Scalar("SELECT EmployeeTotal FROM Register_WebResourcePractitionersInfoDetail WHERE InfoID=@p0 AND PeriodType=@p1", id, period));
        }

        [Fact]
        public void Office_CorrectsYearReport()
        {
            using (Member m = new Member(_site))
            {
                long id = File(m, "Year", 5, "300");
                long resource = Convert.ToInt64(m.Scalar("SELECT ResourceID FROM Register_WebResourcePractitionersInfo WHERE ID=@p0", id));
                // The office opens the year edit page through the fixture's own client with
                // userID=1; the page must show the filed 300 before the correction is posted.
                PageForm edit = PageForm.Get(_site.Client, Dir + "Norsalix_PractitionersInfoEdit_Year.aspx?resourceID=" + resource + "&id=" + id + "&userID=1", SaveForm);
                Assert.Equal(300m, Convert.ToDecimal(edit["EmployeeTotal_0"]));
                // A year correction writes both periods: EmployeeTotal_0 goes to PeriodType 0 and
                // EmployeeTotal_1 to PeriodType 1, as the reads below check.
                Assert.Equal("{\"code\":100,\"id\":\"" + id + "\"}", edit.Set("EmployeeTotal_0", "330").Set("EmployeeTotal_1", "310").SubmitForText());
                Assert.Equal(330m, Total(m, id, 0));
                Assert.Equal(310m, Total(m, id, 1));
            }
        }

        [Fact]
        public void Office_CorrectsQuarterReportFromItsShowPage()
        {
            using (Member m = new Member(_site))
            {
                long id = File(m, "Quarter", 20, "80");
                PageForm show = PageForm.Get(_site.Client, Dir + "Norsalix_PractitionersInfoShow_Quarter.aspx?id=" + id + "&userID=1", SaveForm);
                Assert.Contains("李会计", show.Html);
                // On the quarter page the current total is field 2, yet it is stored under
                // PeriodType 0, so 95 is read back from period 0.
                Assert.Equal("{\"code\":100,\"id\":\"" + id + "\"}", show.Set("EmployeeTotal_2", "95").SubmitForText());
                Assert.Equal(95m, Total(m, id, 0));
            }
        }

        [Fact]
        public void Office_OpensReportsWhoseLastPeriodRowIsMissing()
        {
            using (Member m = new Member(_site))
            {
                long year = File(m, "Year", 5, "240");
                long quarter = File(m, "Quarter", 20, "60");
                // a report with only its current-period detail row still opens on the office's pages
                m.Scalar("DELETE FROM Register_WebResourcePractitionersInfoDetail WHERE InfoID IN (@p0, @p1) AND PeriodType=1", year, quarter);
                // The year edit page needs the resource ID in its query, so it is read from the
                // report row inside the URL; the quarter pages take only id and userID.
                Assert.Equal(240m, Convert.ToDecimal(PageForm.Get(_site.Client, Dir + "Norsalix_PractitionersInfoEdit_Year.aspx?resourceID=" + m.Scalar("SELECT ResourceID FROM Register_WebResourcePractitionersInfo WHERE ID=@p0", year) + "&id=" + year + "&userID=1", SaveForm)["EmployeeTotal_0"]));
                Assert.Equal(60m, Convert.ToDecimal(PageForm.Get(_site.Client, Dir + "Norsalix_PractitionersInfoEdit_Quarter.aspx?id=" + quarter + "&userID=1", SaveForm)["EmployeeTotal_2"]));
                Assert.Equal(60m, Convert.ToDecimal(PageForm.Get(_site.Client, Dir + "Norsalix_PractitionersInfoShow_Quarter.aspx?id=" + quarter + "&userID=1", SaveForm)["EmployeeTotal_2"]));
                // The year show page is fetched as plain text because only the contact name is
                // checked on it.
                Assert.Contains("李会计", _site.Client.GetStringAsync(Dir + "Norsalix_PractitionersInfoShow_Year.aspx?id=" + year).Result);
            }
        }

        [Fact]
        public void Member_SeesFiledReportsInHistory()
        {
            using (Member m = new Member(_site))
            {
                File(m, "Year", 5, "420");
                string history = null;
                // The history link, like the Add link, is read from the home page under
                // association 13.
                m.AsAssociation(13, () => history = PageForm.Script(m.Get("SelraTra/Default.aspx"), "/SelraTra/PractitionersInfo/(Norsalix_PractitionersInfoHistory\\.aspx)").Groups[1].Value);
                string page = m.Get(Dir + history);
                Assert.Contains("李会计", page);
                // The history page loads its rows by fetch from a GetList URL in its script; the
                // answer must hold the title built in File and the total 420.
                string url = PageForm.Script(page, @"fetch\('([^']+method=GetList)'").Groups[1].Value;
                string list = m.Get(Dir + url);
                Assert.Contains("从业人员统计Year" + m.UserName, list);
                Assert.Contains("\"EmployeeTotal\":420", list);
            }
        }
    }
}
