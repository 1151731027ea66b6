/*
 * Checks the portal's news list pages, paging through them. It also checks the article pages: hit
 * counting, decoded or unescaped content, previous and next links, and an attachment download.
 * Each test makes its own kind with PortalData.NewKind and adds articles of different ages, so
 * order and paging can be checked by title alone. Later pages are reached with
 * PortalData.PostBack, which posts the page as its pager link would.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class NewsListDetailTests
    {
        private readonly SiteFixture _site;

        public NewsListDetailTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Collects the distinct titles made of mark followed by digits, in order of first
        /// appearance; Distinct drops a title the page shows more than once.
        /// </summary>
        static string[] Titles(string html, string mark)
        {
            return Regex.Matches(html, mark + @"\d+").Cast<Match>().Select(m => m.Value).Distinct().ToArray();
        }

        [Fact]
        public void NewsSection_ListsKindNewestFirstAndPages()
        {
            string kind = PortalData.NewKind(_site, "分页栏目");
            // Article i is i days old, so newest first reads 1, 2, …, 12.
            for (int i = 1; i <= 12; i++)
                PortalData.AddNews(_site, kind, "分页资讯" + i, "", i);
            string url = "NewsSection.aspx?NewsClassID=" + kind;

            string page1 = _site.Client.GetStringAsync(url).Result;
            Assert.Contains("首页 > 分页栏目", page1);
            // Ten per page: page 1 holds 分页资讯1 to 分页资讯10 in that order.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "分页资讯" + i), Titles(page1, "分页资讯"));

            // The pager's event target is named per page: aspNetPager here, ctl00$Main$aspNetPager
            // on NewsList and NewsList_norsalix.
            string page2 = PortalData.PostBack(_site, url, page1, "aspNetPager", "2");
            // Page 2 holds the remaining two, the oldest.
            Assert.Equal(new[] { "分页资讯11", "分页资讯12" }, Titles(page2, "分页资讯"));
        }

        [Fact]
        public void NewsList_PagesKindAndNewsInfo_ShowsArticleCountingHits()
        {
            string kind = PortalData.NewKind(_site, "主站栏目");
            // The loop leaves id at the eleventh and oldest article, the only one on page 2.
            long id = 0;
            for (int i = 1; i <= 11; i++)
                id = PortalData.AddNews(_site, kind, "主站资讯" + i, "", i);
            string url = "NewsList.aspx?NewsClassID=" + kind;

            string page1 = _site.Client.GetStringAsync(url).Result;
            Assert.Contains("首页－主站栏目", page1);
            Assert.Equal(10, Titles(page1, "主站资讯").Length);
            Assert.Equal(new[] { "主站资讯11" }, Titles(PortalData.PostBack(_site, url, page1, "ctl00$Main$aspNetPager", "2"), "主站资讯"));

            // The first visit raises Hits to 1. The second visit shows that 1, the count before
            // its own, and leaves 2 in the table.
            _site.Client.GetStringAsync("NewsInfo.aspx?NewsID=" + id).Wait();
            string info = _site.Client.GetStringAsync("NewsInfo.aspx?NewsID=" + id).Result;
            Assert.Contains("主站资讯11", info);
            Assert.Contains("浏览次数：<span class=\"hits\">1</span>", info);
            Assert.Equal(2, PortalData.Hits(_site, id));
        }

        [Fact]
        public void ANoticeAndAssociation_ShowTheKindsArticleAsTheSection()
        {
            string kind = PortalData.NewKind(_site, "单篇栏目");
            PortalData.AddNews(_site, kind, "栏目正文篇", "栏目正文内容");

            // Both pages are expected to show the kind's article body under the kind's name.
            foreach (string page in new[] { "ANotice.aspx", "Association.aspx" })
            {
                string html = _site.Client.GetStringAsync(page + "?NewsClassID=" + kind).Result;
                Assert.Contains("首页－单篇栏目", html);
                Assert.Contains("栏目正文内容", html);
            }
        }

        [Fact]
        public void HfMemberNewsInfo_ShowsDecodedContentAndAttachmentLinks()
        {
            string kind = PortalData.NewKind(_site, "合肥栏目");
            // File ID from 880000 to 880999, taken from the clock's milliseconds.
            long fileId = 880000 + System.DateTime.Now.Millisecond;
            PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL, FileSize) VALUES (@p0, N'附件.pdf', N'Upload/files/hf-att.pdf', 2048)", fileId);
            // The content is stored HTML-encoded; the page must decode it into a real <p> tag.
            long id = PortalData.AddNews(_site, kind, "合肥附件篇", "&lt;p&gt;合肥正文&lt;/p&gt;");
            PortalData.Run(_site, "UPDATE WEB_Resource SET FileID=@p0 WHERE ResourceID=@p1", fileId, id);

            string html = _site.Client.GetStringAsync("HfMember/NewsInfo.aspx?NewsID=" + id).Result;
            Assert.Contains("<p>合肥正文</p>", html);
            // The link is absolute, with the site's host, and shows the file name taken from the
            // URL rather than the stored FileName 附件.pdf; note the two spaces before href.
            Assert.Matches("<a class=\"File\"  href=\"http://[^\"]+/Upload/files/hf-att.pdf\">hf-att.pdf</a>", html);
            Assert.Equal(1, PortalData.Hits(_site, id));
        }

        [Fact]
        public void NewsInfo_AttachmentLink_DownloadsTheFile()
        {
            string kind = PortalData.NewKind(_site, "附件栏目");
            long fileId = 890000 + System.DateTime.Now.Millisecond;
            // The download page is expected to read the file here, under SelraTra in the site's
            // folder, from the relative URL stored below.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(_site.SiteDir, "SelraTra/upload/file/public/news"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(_site.SiteDir, "SelraTra/upload/file/public/news/n1.txt"), "news file");
            PortalData.Run(_site, "INSERT INTO System_File (FileID, FileName, URL, FileSize) VALUES (@p0, N'通知.txt', N'upload/file/public/news/n1.txt', 9)", fileId);
            long id = PortalData.AddNews(_site, kind, "附件资讯");
            PortalData.Run(_site, "UPDATE WEB_Resource SET FileID=@p0 WHERE ResourceID=@p1", fileId, id);

            // the attachment's link calls _File.Download with the file's encrypted ID; the page's script opens the download page with it
            string html = _site.Client.GetStringAsync("NewsInfo.aspx?NewsID=" + id).Result;
            // Loads the external script that the page names, where _File.Download is defined.
            string js = _site.Client.GetStringAsync(PageForm.Script(html, "<script type=\"text/javascript\" src=\"([^\"]+)\"").Groups[1].Value).Result;
            // Captures the download page URL that Download puts in front of the encoded id.
            string url = PageForm.Script(js, "Download: function \\(id\\) \\{[^}]*location.href = '([^']+)' \\+ encodeURIComponent\\(id\\)").Groups[1].Value;
            // The encrypted ID is taken from the link's onclick and escaped as encodeURIComponent
            // would escape it.
            var req = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url + System.Uri.EscapeDataString(PageForm.Script(html, "onclick=\"_File.Download\\('([^']+)'\\)\"").Groups[1].Value));
            req.Headers.Add("User-Agent", "Mozilla/5.0"); // the download page reads the browser's user agent
            Assert.Equal("news file", _site.Client.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void NewsList_norsalix_PagesThroughKind()
        {
            string kind = PortalData.NewKind(_site, "资讯栏目");
            for (int i = 1; i <= 11; i++)
                PortalData.AddNews(_site, kind, "列表资讯" + i, "", i);
            string url = "NewsList_norsalix.aspx?NewsClassID=" + kind;

            string page1 = _site.Client.GetStringAsync(url).Result;
            Assert.Equal(10, Titles(page1, "列表资讯").Length);
            // With 11 articles, page 2 holds only the oldest one.
            Assert.Equal(new[] { "列表资讯11" }, Titles(PortalData.PostBack(_site, url, page1, "ctl00$Main$aspNetPager", "2"), "列表资讯"));
        }

        [Fact]
        public void NewsDetail_ShowsArticleUnescapedAndCountsHits()
        {
            string kind = PortalData.NewKind(_site, "详情栏目");
            // The content is stored %u-escaped; the page must unescape it to 正文 text.
            long id = PortalData.AddNews(_site, kind, "详情资讯", "%u6B63%u6587 text");

            string html = _site.Client.GetStringAsync("NewsDetail.aspx?NewsID=" + id).Result;
            Assert.Contains("详情资讯", html);
            Assert.Contains("正文 text", html);
            Assert.Contains("首页 > 详情栏目", html);
            Assert.Equal(1, PortalData.Hits(_site, id));

            // Second visit: the page shows the count from before this visit, 1, and the table
            // reaches 2.
            html = _site.Client.GetStringAsync("NewsDetail.aspx?NewsID=" + id).Result;
            Assert.Contains("浏览次数：<span class=\"hits\">1</span>", html);
            Assert.Equal(2, PortalData.Hits(_site, id));
        }

        [Fact]
        public void CreditInfo_LinksPreviousAndNextOfTheKind()
        {
            string kind = PortalData.NewKind(_site, "信用栏目");
            // Added in this order, so the three rows get rising IDs and the same date.
            long older = PortalData.AddNews(_site, kind, "较早一篇");
            long id = PortalData.AddNews(_site, kind, "当前一篇");
            long newer = PortalData.AddNews(_site, kind, "较新一篇");

            string html = _site.Client.GetStringAsync("CreditInfo.aspx?NewsID=" + id).Result;
            Assert.Contains("当前一篇", html);
            // 上一篇 links to the newer article and 下一篇 to the older one.
            Assert.Matches("上一篇：<a href=\"CreditInfo.aspx\\?NewsID=" + newer + "\">较新一篇", html);
            Assert.Matches("下一篇：<a href=\"CreditInfo.aspx\\?NewsID=" + older + "\">较早一篇", html);
        }
    }
}
