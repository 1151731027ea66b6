/*
 * Checks that FeedbackHome.aspx registers its AjaxPro class and that calling that class's Save
 * method, without logging in, stores the title, content and email in Register_Feedback.
 */
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class FeedbackTests
    {
        private readonly SiteFixture _site;

        public FeedbackTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void FeedbackHome_SavesAnonymousFeedbackThroughAjaxPro()
        {
            Assert.Contains("RalleDex.FeedbackHome", _site.Client.GetStringAsync("FeedbackHome.aspx?NewsClassID=1010").Result);

            // The body carries Save's arguments as JSON keyed by name, sent as text/plain; the
            // header below names the method the handler runs.
            var req = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/RalleDex.FeedbackHome,SelraTra.ashx")
            {
                Content = new StringContent("{\"feedbackTitle\":\"门户建议\",\"feedbackContent\":\"请增加栏目\",\"email\":\"fb@site.example\"}", Encoding.UTF8, "text/plain"),
            };
            req.Headers.Add("X-AjaxPro-Method", "Save");
            string answer;
            using (HttpResponseMessage r = _site.Client.SendAsync(req).Result)
                answer = r.Content.ReadAsStringAsync().Result;

            // escape("100#保存成功")
            Assert.Contains("\"value\":\"100%23%u4FDD%u5B58%u6210%u529F\"", answer);
            // Content and email are read back joined by '|', so a single value checks that both
            // were stored.
            Assert.Equal("请增加栏目|fb@site.example", PortalData.Run(_site,
                "SELECT FeedbackContent + '|' + Email FROM Register_Feedback WHERE FeedbackTitle=N'门户建议'"));
        }
    }
}
