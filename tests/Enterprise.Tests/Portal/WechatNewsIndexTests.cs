/*
 * Adds one news item to each of two fixed kinds and checks that three WeChat index pages link to
 * or show the newest of them.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class WechatNewsIndexTests
    {
        private readonly SiteFixture _site;

        public WechatNewsIndexTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void WeChatIndexPages_ShowNewestOfTheirKinds()
        {
            PortalData.AddNews(_site, "109006", "微信通知新");
            PortalData.AddNews(_site, "108031", "考试信息新");

            // This page sits in a subfolder, so its article links climb one level to
            // NewsDetail.aspx.
            Assert.Contains("../NewsDetail.aspx?NewsID=", _site.Client.GetStringAsync("WXHtml2018/WXIndex2018.aspx").Result);
            Assert.Contains("微信通知新", _site.Client.GetStringAsync("WXIndex2018.aspx").Result);
            Assert.Contains("考试信息新", _site.Client.GetStringAsync("WXForum/StudyScoreBank/WXIndex2019.aspx").Result);
        }
    }
}
