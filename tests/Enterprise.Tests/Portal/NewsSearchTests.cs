/*
 * Checks the search pages against titles added under fixed kind IDs. Search and HfMember/Search
 * find titles in every kind, while RCenterSearch and FacSearch keep to the kind given as Site.
 * NewsSearch splits a keyword into segments, lists them on the page and matches a title holding
 * any one of them. FacSearch answers a keyword holding SQL with its error text and no results.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class NewsSearchTests
    {
        private readonly SiteFixture _site;

        public NewsSearchTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void SearchPages_FindTitlesAndRCenterKeepsToItsKinds()
        {
            PortalData.AddNews(_site, "108220", "观点谈物业税");
            PortalData.AddNews(_site, "1030", "资讯谈物业税");

            // escape("物业税")
            foreach (string page in new[] { "Search.aspx", "HfMember/Search.aspx" })
            {
                // The keyword is sent as the %u escape, not as UTF-8 percent-encoding.
                string html = _site.Client.GetStringAsync(page + "?KeyWord=%u7269%u4E1A%u7A0E").Result;
                Assert.Contains("观点谈物业税", html);
                Assert.Contains("资讯谈物业税", html);
            }
            string rc = _site.Client.GetStringAsync("RCenterSearch.aspx?Site=108220&KeyWord=%u7269%u4E1A%u7A0E").Result;
            Assert.Contains("观点谈物业税", rc);
            Assert.DoesNotContain("资讯谈物业税", rc);
        }

        [Fact]
        public void NewsSearch_FindsTitlesWithAnySegmentedWord()
        {
            PortalData.AddNews(_site, "9050", "锅炉巡检记录");
            PortalData.AddNews(_site, "9070", "巡检制度汇编");

            // escape("锅炉巡检")
            string html = _site.Client.GetStringAsync("NewsSearch.aspx?KeyWord=%u9505%u7089%u5DE1%u68C0").Result;
            // Expected segment list: the whole word, then each two-character pair in turn, which
            // is 锅炉, 炉巡 and 巡检.
            Assert.Contains("锅炉巡检,锅炉,炉巡,巡检", html);
            Assert.Contains("锅炉巡检记录", html);
            // 巡检制度汇编 shares only the segment 巡检 with the keyword, yet must still be found.
            Assert.Contains("巡检制度汇编", html);
        }

        [Fact]
        public void NewsSearch_FindsKeywordOfSingleLetters()
        {
            PortalData.AddNews(_site, "9050", "电梯A B两线保养");

            // A keyword of single letters separated by a space must still match the title that
            // holds them.
            string html = _site.Client.GetStringAsync("NewsSearch.aspx?KeyWord=A%20B").Result;
            Assert.Contains("电梯A B两线保养", html);
        }

        [Fact]
        public void FacSearch_LimitsToTheKindsGivenAndRefusesSql()
        {
            PortalData.AddNews(_site, "9080", "消防栓维护指南");
            PortalData.AddNews(_site, "9090", "消防栓技术参数");

            string html = _site.Client.GetStringAsync("FacSearch.aspx?Site=9080&KeyWord=%u6D88%u9632%u6813").Result;
            Assert.Contains("消防栓维护指南", html);
            Assert.DoesNotContain("消防栓技术参数", html);

            // A quote, "or 1=1" and a comment mark in the keyword must bring the error text
            // instead of listing articles.
            html = _site.Client.GetStringAsync("FacSearch.aspx?Site=0&KeyWord=x'%20or%201=1--").Result;
            Assert.Contains("传入的参数存在非法字符", html);
            Assert.DoesNotContain("消防栓", html);
        }
    }
}
