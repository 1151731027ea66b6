/*
 * Walks the redirect chain of the phone sign-in one hop at a time. The page sends the browser to
 * the WeChatOAuth authorize URL under the site, which returns with a code. The page then trades
 * that code for an openid and appends it to the purl target. The JSONP handler is followed the
 * same way and must name the same openid.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Accounts
{
    [Collection("Site")]
    public class WeChatOpenIdTests
    {
        private readonly SiteFixture _site;

        public WeChatOpenIdTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Issues one GET and fails unless the answer is 302 Found. It returns the Location header,
        /// giving the absolute form when the header is absolute and the text as written when it is
        /// relative.
        /// </summary>
        private static string Follow(AccountClient b, string url)
        {
            HttpResponseMessage r = b.Get(url);
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            return r.Headers.Location.IsAbsoluteUri ? r.Headers.Location.AbsoluteUri : r.Headers.Location.OriginalString;
        }

        [Fact]
        public void PhoneAppid_SignsInThroughTheOAuthService_AndHandsTheOpenIdToThePage()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                string authorize = Follow(b, "Mobile/MainPhone/PhoneAppid.aspx?purl=%2FMobile%2FMeet%2FMeetInfo.aspx");
                Assert.StartsWith(_site.BaseUrl.TrimEnd('/') + "/WeChatOAuth/connect/oauth2/authorize?appid=local-appid", authorize);
                string back = Follow(b, authorize);
                Assert.Contains("/Mobile/MainPhone/PhoneAppid.aspx?purl=/Mobile/Meet/MeetInfo.aspx&code=", back);
                string page = Follow(b, back);
                // The openid is o followed by exactly 32 lower-case hex digits, and nothing else
                // follows it in the URL.
                Assert.Matches("^/Mobile/Meet/MeetInfo.aspx\\?openid=o[0-9a-f]{32}$", page);

                // a code is good once: used again, the page asks the service again
                Assert.Contains("PhoneAppid.aspx?purl=/Mobile/Meet/MeetInfo.aspx&auth=1", Follow(b, back));

                // the JSONP door answers the same user's openid (its redirect_uri carries purl only, so the callback name does not come back)
                string jsBack = Follow(b, Follow(b, "Mobile/MainPhone/JSPhoneAppid.ashx?purl=%2Fm.aspx&callbackparam=cb"));
                // The openid taken from the page flow must appear in the JSONP text, which shows
                // both doors resolve the same user. The ? and = of ReturnUrl appear
                // percent-encoded there.
                string jsonp = b.Get(jsBack).Content.ReadAsStringAsync().Result;
                Assert.StartsWith("({ReturnCode:0,ReturnAppid:\"" + Regex.Match(page, "o[0-9a-f]{32}").Value + "\",ReturnUrl:\"/m.aspx%3Fopenid%3D", jsonp);

                Assert.Equal(HttpStatusCode.OK, b.Get("Mobile/ClearSession.aspx").StatusCode);
            }
        }
    }
}
