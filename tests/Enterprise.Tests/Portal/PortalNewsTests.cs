/*
 * Checks that news added to a new kind is listed through the RCenter pages and read through the
 * Facilitie info page. It uses the shared site from SiteFixture and rows written by PortalData.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class PortalNewsTests
    {
        private readonly SiteFixture _site;

        public PortalNewsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void RCenterAndFacilitiesNews_ListKindAndShowArticleWithNeighbours()
        {
            string kind = PortalData.NewKind(_site, "中心栏目");
            long first = PortalData.AddNews(_site, kind, "中心第一篇", "", 2);
            long second = PortalData.AddNews(_site, kind, "中心第二篇", "", 1);

            string list = _site.Client.GetStringAsync("SelraTra/RCenter/RCenterNewsList.aspx?NewsClassID=" + kind).Result;
            // The second article's link must come before the first's, with at most one line break
            // between the two titles; the info page of the first then links the second as its
            // neighbour.
            Assert.Matches("RCenterNewsInfo.aspx\\?NewsID=" + second + "\">中心第二篇.*\\s*.*中心第一篇", list);

            string info = _site.Client.GetStringAsync("SelraTra/Facilitie/FacNewsInfo.aspx?NewsID=" + first).Result;
            Assert.Contains("－中心栏目", info);
            Assert.Contains("上一篇：<a href=\"FacNewsInfo.aspx?NewsID=" + second + "\">中心第二篇", info);
            // The single view of the info page above must raise the article's hits to exactly 1.
            Assert.Equal(1, PortalData.Hits(_site, first));
        }
    }
}
