/*
 * Checks that appraisal applications come out in the Word export behind the member list's 下载 link,
 * and that other members cannot read or change them. Each test makes its own resource with
 * NewAppraisal and registers a member whose name holds that resource id. It then writes or saves
 * the application rows and reads them back through DownloadLink and ActivitySite.WordText. The
 * resource must exist before the member name and rows can refer to it, and the shared client must
 * still act as that member when the link is fetched.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>
    /// Tests in the xUnit "Site" collection run one after another and share one SiteFixture, so
    /// rows and logins stay between tests; unique titles and user names keep the tests apart.
    /// </summary>
    [Collection("Site")]
    public class AppraisalExportTests
    {
        private readonly SiteFixture _site;

        public AppraisalExportTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Inserts a resource of the given TypeID, then copies ID into ResourceID on any row where
        /// it is still null. The value returned is the new identity: the INSERT and UPDATE give no
        /// result set, so ExecuteScalar reads the SELECT, and SCOPE_IDENTITY still names the
        /// inserted row.
        /// </summary>
        private long NewAppraisal(int typeId, string title)
        {
            return Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', " + typeId + ", N'" + title + "', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
        }

        /// <summary>The 下载 link the member's list (Appraise/Default.aspx) gives the application.</summary>
        private string DownloadLink(long activityId, string method)
        {
            var list = new HtmlAgilityPack.HtmlDocument();
            list.LoadHtml(_site.Client.GetStringAsync("SelraTra/Appraise/Default.aspx?type=" + (method == "Integrity" ? "6" : "")).Result);
            // The "&" after the id keeps activity 12 from matching the link of activity 123.
            var a = list.DocumentNode.SelectSingleNode("//a[text()='下载' and contains(@href,'download.aspx?id=" + activityId + "&')]");
            Assert.True(a != null, list.Text);
            // Attribute values come back HTML-encoded, so "&amp;" is turned into "&" before the
            // link is compared or requested.
            string href = HtmlAgilityPack.HtmlEntity.DeEntitize(a.GetAttributeValue("href", ""));
            // For activity 57 and method Theme, the link must contain "download.aspx?id=57&" and
            // end with "&method=Theme".
            Assert.EndsWith("&method=" + method, href);
            return href;
        }

        /// <summary>The excellent community, building, manager and service-staff applications export from the list's 下载 link.</summary>
        [Theory]
        [InlineData(2, "Community", "AdvancedCommunity")]
        [InlineData(3, "Garden", "AdvancedGarden")]
        [InlineData(4, "Manager", "AdvancedManager")]
        [InlineData(5, "Servicer", "AdvancedServicer")]
        public void AdvancedApplications_ExportToWordFromTheList(int typeId, string method, string table)
        {
            long resourceId = NewAppraisal(typeId, "评优" + method);
            ActivitySite.RegisterAndLogIn(_site, "export" + resourceId);
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, Title, Status, CreateDate) SELECT " + resourceId + ", ID, " + typeId + ", N'评优" + method + "', 1, GETDATE() FROM Register_Member WHERE RegisterID='export" + resourceId + "' SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // The table name picks the detail table, so AdvancedGarden writes
            // Register_AdvancedGarden; its identity stays an uncast object and is only sent on as
            // text.
            object id = ActivitySite.Sql(_site, "INSERT INTO Register_" + table + " (WebResourceActivityID, ProjectName, CreateDate) VALUES (" + activityId + ", N'项目" + method + "', GETDATE()) SELECT SCOPE_IDENTITY()");
            Assert.Contains("项目" + method, ActivitySite.WordText(_site, DownloadLink(activityId, method)));
            // the form's own 导出 Word gives another member none of it
            using (var other = new Membership.Member(_site))
                Assert.DoesNotContain("项目" + method, other.Post("SelraTra/Appraise/" + table + ".aspx?method=word", "ID", id.ToString()));
        }

        [Fact]
        public void IntegrityApplication_WithHonourAndProject_KeptAsHistoryAndExportedToWord()
        {
            long resourceId = NewAppraisal(6, "诚信承诺评选");
            ActivitySite.RegisterAndLogIn(_site, "integrity" + resourceId);
            string url = "SelraTra/Appraise/IntegrityActivity.aspx?resourceId=" + resourceId;
            const string Save = "//form[@action='IntegrityActivity.aspx?method=save']";
            Assert.StartsWith("{\"Code\":100,", PageForm.Get(_site.Client, url, Save).Set("ProjectName", "诚信花园").Set("region", "北山").Set("isHistory", "1").SubmitForText());
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            // reopened, the form saves the same declaration
            Assert.StartsWith("{\"Code\":100,", PageForm.Get(_site.Client, url, Save).Set("ProjectName", "诚信花园").Set("region", "南山").SubmitForText());
            // After two saves there must be exactly one row, so the second save updated the first
            // instead of adding another.
            Assert.Equal(1L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_IntegrityActivity WHERE WebResourceActivityID=" + activityId)));
            Assert.StartsWith("{\"Code\":100,", PageForm.Get(_site.Client, url, "//form[contains(@action,'method=saveHonor')]").Set("respectname", "优秀企业").Set("degree", "市级").SubmitForText());
            Assert.StartsWith("{\"Code\":100,", PageForm.Get(_site.Client, url, "//form[contains(@action,'method=saveProject')]").Set("ProjectName", "一号项目").Set("Manager", "王经理").SubmitForText());

            // another member deleting or changing this honour by its id leaves it as it was
            long honourId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MAX(ID) FROM Register_IntegrityHonor WHERE respectname=N'优秀企业'"));
            // The other member's rename and delete replies go unchecked; only the row read
            // afterwards counts.
            using (var other = new Membership.Member(_site))
            {
                other.Post("SelraTra/Appraise/IntegrityActivity.aspx?method=saveHonor", "id", honourId.ToString(), "respectname", "别家荣誉");
                other.Post("SelraTra/Appraise/IntegrityActivity.aspx?method=delHonor", "id", honourId.ToString());
                // nor does the application's 下载 link give it the application
                Assert.Contains("未授权操作", other.Get(DownloadLink(activityId, "Integrity")));
            }
            Assert.Equal("优秀企业", ActivitySite.Sql(_site, "SELECT respectname FROM Register_IntegrityHonor WHERE ID=" + honourId));

            string page = _site.Client.GetStringAsync(url).Result;
            Assert.Contains("<td>优秀企业</td>", page);
            Assert.Contains("<td>一号项目</td>", page);
            Assert.Contains("诚信花园", _site.Client.GetStringAsync("SelraTra/Appraise/IntegrityActivity.aspx?method=saveHistory").Result);

            // Runs are joined with "|", so "项目名称||诚信花园" is the label, an empty run, then the
            // value.
            string doc = ActivitySite.WordText(_site, DownloadLink(activityId, "Integrity"));
            Assert.Contains("项目名称||诚信花园", doc);
            // The export shows 南山, the second save's region rather than the first save's 北山, so it
            // follows the latest save.
            Assert.Contains("所在区域||南山", doc);
        }

        [Fact]
        public void ThemeActivityExport_ListsTheActivityItemsInTheTable()
        {
            long resourceId = NewAppraisal(7, "与业主同心");
            ActivitySite.RegisterAndLogIn(_site, "theme" + resourceId);
            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Appraise/ThemeActivity.aspx?method=save", new Dictionary<string, string> { { "ResourceID", resourceId.ToString() }, { "ProjectName", "同心" } }));
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            string themeId = Convert.ToString(ActivitySite.Sql(_site, "SELECT ID FROM Register_ThemeActivity WHERE WebResourceActivityID=" + activityId));
            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Appraise/ThemeActivity.aspx?method=SaveItem", new Dictionary<string, string> { { "ThemeActivityID", themeId }, { "City", "深圳" }, { "Content", "义诊" }, { "Tel", "123" } }));

            string doc = ActivitySite.WordText(_site, DownloadLink(activityId, "Theme"));
            Assert.Contains("项目名称||同心", doc);
            // The table's 联系人 and 电话 headers are followed by the item's City, Content and Tel in
            // that order.
            Assert.Contains("联系人|电话|深圳|义诊|123", doc);
        }
    }
}
