using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class PortalHomeTests
    {
        private readonly SiteFixture _site;

        public PortalHomeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void FacDefault_ShowsNewsOfEachKindAndSlideImages()
        {
            PortalData.AddNews(_site, "9070", "设施政策新");
            PortalData.AddNews(_site, "9010", "设施轮播新");

            string html = _site.Client.GetStringAsync("FacDefault.aspx").Result;
            Assert.Contains("设施政策新", html);
            Assert.Contains("设施轮播新", html);
        }

        [Fact]
        public void RCenterDefault_ShowsSectionsByPositionAndTheIntroText()
        {
            PortalData.AddNews(_site, "108320", "政策法规新");
            PortalData.AddNews(_site, "108200", "中心简介", "简介正文新");
            PortalData.AddNews(_site, "501090", "资本市场新");

            string html = _site.Client.GetStringAsync("RCenterDefault.aspx").Result;
            Assert.Matches("id=\"b_rptPRegulations\">.*\\s*.*政策法规新", html);
            Assert.Contains("简介正文新", html);
            Assert.Contains("资本市场新", html);
        }
    }
}
