/*
 * Files quarterly practitioner statistics by posting straight to the save URL, then checks that
 * the Add page shows the stored values, that a second member save is refused, and that the
 * office's edit page with userID=1 can still correct the report. The resource is seeded through
 * SQL and the member registered and logged in through ActivitySite, so every request goes through
 * the fixture's client.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class PractitionersStatisticsTests
    {
        private readonly SiteFixture _site;

        public PractitionersStatisticsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_FilesQuarterlyStatistics_AdminCorrectsIt()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 20, N'2026 年第三季度从业人员统计', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "practitioner" + resourceId);
            // The same URL is used again below for the refused second save.
            string url = "SelraTra/PractitionersInfo/Norsalix_PractitionersInfoAdd_Quarter.aspx?method=save&saveType=1";
            // An empty id makes this a new report; its ID is then read from the table and must
            // come back as msg in the answer.
            var form = new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "id", "" }, { "InfoContactName", "李会计" }, { "EmployeeTotal_2", "320" }, { "EmployeeTotal_3", "300" }, { "SecurityNum_2", "80" } };
            string saved = ActivitySite.Post(_site, url, form);
            long id = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourcePractitionersInfo WHERE ResourceID=" + resourceId));
            Assert.Contains("\"code\":100", saved);
            Assert.Contains("\"msg\":\"" + id + "\"", saved);

            string page = _site.Client.GetStringAsync("SelraTra/PractitionersInfo/Norsalix_PractitionersInfoAdd_Quarter.aspx?resourceID=" + resourceId).Result;
            Assert.Contains("value=\"李会计\"", page);
            Assert.Contains("name=\"EmployeeTotal_2\" value=\"320", page);
            Assert.Contains("name=\"EmployeeTotal_3\" value=\"300", page);
            // submitted: the member cannot file again or change it
            Assert.Contains("\"code\":-1", ActivitySite.Post(_site, url, new Dictionary<string, string> { { "id", id.ToString() }, { "EmployeeTotal_2", "1" } }));

            // The office correction sends only EmployeeTotal_2, and it lands under PeriodType 0,
            // the current period, as the SQL read below checks.
            Assert.Contains("\"code\":100", ActivitySite.Post(_site, "SelraTra/PractitionersInfo/Norsalix_PractitionersInfoEdit_Quarter.aspx?method=save&id=" + id + "&userID=1", new Dictionary<string, string> { { "EmployeeTotal_2", "330" } }));
            Assert.Equal(330m, Convert.ToDecimal(ActivitySite.Sql(_site, "SELECT EmployeeTotal FROM Register_WebResourcePractitionersInfoDetail WHERE InfoID=" + id + " AND PeriodType=0")));
            // The year show page, opened on this quarter report's ID, must still show the resource
            // title.
            Assert.Contains("2026 年第三季度从业人员统计", _site.Client.GetStringAsync("SelraTra/PractitionersInfo/Norsalix_PractitionersInfoShow_Year.aspx?id=" + id).Result);
        }
    }
}
