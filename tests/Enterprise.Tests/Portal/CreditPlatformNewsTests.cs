/*
 * Checks that an article added to a fresh kind shows on the credit platform's NewInfoContent page
 * with its title, its attached file's name and size, and one counted hit. It also checks that a
 * logged-in member's SkillMatchList for that kind links to the article.
 */
using System;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class CreditPlatformNewsTests
    {
        private readonly SiteFixture _site;

        public CreditPlatformNewsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void NewInfoContentAndSkillMatchList_ShowTheArticleWithItsAttachment()
        {
            string kind = PortalData.NewKind(_site, "推荐新闻");
            long id = PortalData.AddNews(_site, kind, "信用平台通知", "正文内容");
            // Gives a file ID from 860000 to 860059, taken from the clock's second.
            long group = 860000 + DateTime.Now.Second;
            // Links the file to the article and dates the article from yesterday, with LimitDay 0.
            PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL, FileSize) VALUES (@p0, N'附件一.doc', 'upload/a.doc', 2048); UPDATE WEB_Resource SET FileID=@p0, StartDate=DATEADD(d,-1,GETDATE()), LimitDay=0 WHERE ResourceID=@p1", group, id);

            string html = _site.Client.GetStringAsync("SelraTra/NorsalixCreditPlatform/NewInfoContent.aspx?NewsClassID=106101&NewsID=" + id).Result;
            Assert.Contains("信用平台通知", html);
            Assert.Contains("通知公告", html);
            // The file's FileSize of 2048 bytes is expected to show as 2KB.
            Assert.Contains("附件一.doc(2KB)", html);
            Assert.Equal(1, PortalData.Hits(_site, id));

            using (var member = new Member(_site))
                Assert.Contains("NewInfoContent.aspx?NewsID=" + id, member.Get("SelraTra/News/SkillMatchList.aspx?NewsClassID=" + kind));
        }
    }
}
