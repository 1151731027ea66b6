/*
 * Checks the JSON feeds for one fresh kind created under parent 110000. GetNewsList is paged,
 * GetNewsListByKindId returns the whole kind newest first, and the theme page's GetThemeYearInfo
 * is expected to include the kind with its articles.
 */
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class NewsJsonFeedTests
    {
        private readonly SiteFixture _site;

        public NewsJsonFeedTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Feed_ListsAKindsNewsAsJson()
        {
            string kind = PortalData.NewKind(_site, "专题年度", "110000");
            // Three days old, so the article added next is the newer one.
            PortalData.AddNews(_site, kind, "接口旧闻", "", 3);
            long latest = PortalData.AddNews(_site, kind, "接口新闻");

            // PageSize=1 returns only the newest of the two articles, while RecordCount still
            // counts both.
            JArray page = JArray.Parse(_site.Client.GetStringAsync("SelraTra/News/Interface_SkillMatch.ashx?Action=GetNewsList&KindId=" + kind + "&PageSize=1&PageIndex=1").Result);
            Assert.Equal(1, page[0].Value<int>("Code"));
            Assert.Equal(2, page[0]["Result"].Value<int>("RecordCount"));
            Assert.Equal("接口新闻", page[0]["Result"]["RecordList"][0].Value<string>("NewsTitle"));

            JArray byKind = JArray.Parse(_site.Client.GetStringAsync("SelraTra/News/Interface_SkillMatch.ashx?Action=GetNewsListByKindId&KindId=" + kind).Result);
            // Newest first, so the latest article leads the list.
            Assert.Equal(latest, byKind[0].Value<long>("NewsID"));
            Assert.Equal(2, byKind.Count);

            string theme = _site.Client.GetStringAsync("SelraTra/SpecialThemePage/AjaxThemePage.aspx?method=GetThemeYearInfo").Result;
            Assert.Contains("\"KindName\":\"专题年度\"", theme);
            Assert.Contains("接口旧闻", theme);
        }
    }
}
