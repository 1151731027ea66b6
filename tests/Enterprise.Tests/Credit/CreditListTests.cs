/*
 * Publishes a collection notice, follows it from the list page into the first declaration step,
 * then checks the list and deletes the new declaration. Each URL is read from the previous page's
 * markup or script, so the steps must run in order.
 */
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>The member's credit grade declarations (Credit/Default: list, delete while filling in) and the collection notice (Credit/Show).</summary>
    [Collection("Site")]
    public class CreditListTests
    {
        private readonly SiteFixture _site;

        public CreditListTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SeesNoticeAndOwnDeclarations_DeletesOneInProgress()
        {
            CreditSite member = new CreditSite(_site, "gradelist1");
            // Seeds an open notice. The final SELECT returns the new ID, kept as a string because
            // the pages and later asserts compare text.
            string resourceId = member.Scalar("INSERT INTO WEB_Resource (KindID,Title,Content,TypeID,MemberType,Status) VALUES ('10600115',N'2025 信用等级信息采集',N'请如实填报',11,'0',1); UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL; SELECT ID FROM WEB_Resource WHERE ID=SCOPE_IDENTITY()").ToString();
            // 申报页列出信息采集，标题打开其公告；同意带着信息采集的编号打开第一步
            string noticeUrl = PageForm.Script(member.Get("SelraTra/Credit/Default.aspx"), "<a href=\"/(SelraTra/Credit/Show.aspx\\?ResourceID=" + resourceId + ")\">2025 信用等级信息采集</a>").Groups[1].Value;
            string notice = member.Get(noticeUrl);
            Assert.Contains("请如实填报", notice);
            // The third argument of the 同意 button's call is the ID that the first step is opened
            // with.
            string agree = PageForm.Script(notice, "onclick=\"gomyCreditRegister\\('','11','(\\d+)'\\)\" value=\"同意\"").Groups[1].Value;
            // The first-step URL is the script's page, followed by ?ResourceID= and that ID.
            string first = PageForm.Script(notice, "location.href = '(creditregisterfirst.aspx\\?ResourceID=)' \\+ resourceId").Groups[1].Value + agree;

            string basic = CreditSite.SendAsScript(PageForm.Get(member.Client, "SelraTra/Credit/" + first).Set("CompanyName", "良渚物业"), "post\\(\"(\\?method=save)\"");
            string activityId = Regex.Match(basic, "\"ActivityID\":(\\d+)").Groups[1].Value;
            // The new declaration is tied to the notice it was opened from.
            Assert.Equal(resourceId, member.Scalar("SELECT ResourceID FROM Register_WebResourceActivity WHERE ID=@p0", activityId).ToString());

            string list = member.Get("SelraTra/Credit/Default.aspx");
            Assert.Contains("<tr><td>2025 信用等级信息采集</td>", list);
            Assert.Contains("填报中", list);
            // A declaration still being filled in renders its progress link with status 1 and an
            // empty opinion.
            PageForm.Script(list, "SeeProgress\\(1,''\\)");
            PageForm.Script(list, "function SeeProgress\\(status, opinion\\)");
            Assert.Contains("DelActivityInfo(this," + activityId, list);
            // 已有申报时公告页给出修改入口
            Assert.Contains("我要修改", member.Get("SelraTra/Credit/Show.aspx?ResourceID=" + resourceId));

            string del = PageForm.Script(list, "x.open\\(\"POST\", \"(\\?method=del)\"\\)").Groups[1].Value;
            // A member created with a different key posts the same ID and is refused.
            Assert.Contains("无权操作该记录", new CreditSite(_site, "gradelist2").Post("SelraTra/Credit/Default.aspx" + del, "ID", activityId));
            Assert.Contains("\"code\":100", member.Post("SelraTra/Credit/Default.aspx" + del, "ID", activityId));
            // Deleting the activity also removes its basic-information row.
            Assert.Equal(0L, System.Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM Register_CreditBasic WHERE WebResourceActivityID=@p0", activityId)));
            Assert.DoesNotContain("良渚物业", member.Get("SelraTra/Credit/Default.aspx"));
        }
    }
}
