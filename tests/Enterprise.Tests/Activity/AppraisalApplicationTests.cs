/*
 * Covers a member's appraisal applications. An activity row is inserted directly, a new member
 * signs in, and the application form is posted the way its script posts it. A save creates a
 * Register_WebResourceActivity row for the activity and a detail row keyed to that row. The list
 * and delete calls address the application by the activity ID, and the Word export by the detail
 * ID. The second test shows that once Status 2 is saved, the member can neither change nor delete
 * the application.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class AppraisalApplicationTests
    {
        private readonly SiteFixture _site;

        public AppraisalApplicationTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AppliesForExcellentCommunity_ListsExportsAndDeletes()
        {
            // TypeID 2 matches tid=2 in the delete call near the end of this test.
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 2, N'市优住宅小区评选', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "appraise" + resourceId);
            // The 评优申报 menu entry leads to a page that links this activity's AdvancedCommunity
            // form.
            Assert.Contains("AdvancedCommunity.aspx?resourceId=" + resourceId, _site.Client.GetStringAsync(ActivitySite.MenuLink(_site, "评优申报")).Result);

            // the form posts from its script and shows the answer as a message (保存成功, else the answer's Message or 保存失败)
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Appraise/AdvancedCommunity.aspx?resourceId=" + resourceId, "//form[contains(@action,'method=save')]");
            PageForm.Script(form.Html, @"fetch\(this\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(this\)\)[\s\S]*alert\(r\.Code == 100 \? '保存成功' : r\.Message \|\| '保存失败'\); if \(r\.Code == 100\) location\.reload\(\)");
            form.Set("ProjectName", "阳光花园").Set("Manager", "张经理");
            Assert.StartsWith("{\"Code\":100,", form.SubmitForText());
            Assert.StartsWith("{\"Code\":-9010,\"Message\":\"\"", form.SubmitForText()); // one application per activity

            // The save created exactly one activity row for this resource, and one
            // AdvancedCommunity row points at it.
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            long id = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_AdvancedCommunity WHERE WebResourceActivityID=" + activityId));
            string list = _site.Client.GetStringAsync("SelraTra/Appraise/Default.aspx").Result;
            Assert.Contains("未上报", list);
            Assert.Contains("delActivity(2," + activityId + ")", list);
            Assert.Contains("阳光花园", _site.Client.GetStringAsync("SelraTra/Appraise/AdvancedCommunity.aspx?resourceId=" + resourceId + "&id=" + activityId).Result);

            // Posts the detail ID to method=word and gets text in which the saved fields appear as
            // table cells.
            string doc = ActivitySite.Post(_site, "SelraTra/Appraise/AdvancedCommunity.aspx?method=word", new Dictionary<string, string> { { "ID", id.ToString() } });
            Assert.Contains("<td>阳光花园</td>", doc);
            Assert.Contains("<td>张经理</td>", doc);

            // Delete answers a bare 100 and removes the detail row.
            Assert.Equal("100", _site.Client.GetStringAsync("SelraTra/Appraise/Default.aspx?method=delete&tid=2&id=" + activityId).Result);
            Assert.Null(ActivitySite.Sql(_site, "SELECT ID FROM Register_AdvancedCommunity WHERE ID=" + id));
        }

        [Fact]
        public void SubmittedApplication_CannotBeChangedOrDeletedByTheMember()
        {
            // TypeID 4 pairs with the AdvancedManager page and with tid=4 in the delete call
            // below.
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 4, N'市优项目经理评选', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "submit" + resourceId);
            string url = "SelraTra/Appraise/AdvancedManager.aspx?method=save";
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Appraise/AdvancedManager.aspx?resourceId=" + resourceId, "//form[contains(@action,'method=save')]");
            PageForm.Script(form.Html, @"fetch\(this\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(this\)\)[\s\S]*alert\(r\.Code == 100 \? '保存成功' : r\.Message \|\| '保存失败'\)");
            // Saves Status 2 in the same post as the Manager field.
            Assert.StartsWith("{\"Code\":100,", form.Set("Manager", "李四").Set("Status", "2").SubmitForText());
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            long id = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_AdvancedManager WHERE WebResourceActivityID=" + activityId));

            // An update posted straight to the save URL with the detail ID gets -1, delete answers
            // -1, and the stored Manager stays 李四.
            Assert.StartsWith("{\"Code\":-1,", ActivitySite.Post(_site, url, new Dictionary<string, string> { { "ID", id.ToString() }, { "Manager", "王五" } }));
            Assert.Equal("-1", _site.Client.GetStringAsync("SelraTra/Appraise/Default.aspx?method=delete&tid=4&id=" + activityId).Result);
            Assert.Equal("李四", ActivitySite.Sql(_site, "SELECT Manager FROM Register_AdvancedManager WHERE ID=" + id));
        }
    }
}
