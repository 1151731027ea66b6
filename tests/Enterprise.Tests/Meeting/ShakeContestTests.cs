/*
 * Drives the shake contest the way a big screen and two phones would. Two members with WeChat IDs
 * are inserted, and each phone client carries its WeChat user cookie. The screen client restarts,
 * starts and stops the contest, while getState must answer 0 before the start, 1 while running and
 * 2 after the stop. The contest's class ID is set through a system parameter before any phone
 * opens the sign-in page, and the ranking must reflect only the points sent while running.
 */
using System;
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class ShakeContestTests
    {
        private readonly SiteFixture _site;

        public ShakeContestTests(SiteFixture site)
        {
            _site = site;
        }

        private HttpClient Phone(long cls, string weChatId)
        {
            // Each phone gets its own cookie jar, so the two members' sessions stay apart.
            CookieContainer jar = new CookieContainer();
            jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", weChatId)); // this browser's WeChat user
            HttpClient p = new HttpClient(new HttpClientHandler { CookieContainer = jar }) { BaseAddress = new Uri(_site.BaseUrl) };
            // the sign-in page sends the phone through WeChat's sign-in and takes the openid it hands back
            Assert.Contains("摇一摇会议第一批", p.GetStringAsync("Mobile/Regist/RegistSingn.aspx?ID=" + cls).Result);
            return p;
        }

        [Fact]
        public void Contest_CountsShakesWhileRunning_AndRanksTheTopTen()
        {
            long[] m = MeetingSite.AddMeeting(_site, "摇一摇会议", 10);
            string wx = "wx" + DateTime.Now.Ticks % 1000000;
            MeetingSite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='" + m[1] + "' WHERE ParamTypeID=107010 AND ParamValueID=1");
            MeetingSite.Sql(_site, "INSERT INTO Register_Member(RegisterID,MemberName,Mobile,WeChatID) VALUES('" + wx + "a',N'孙摇','13912345678','" + wx + "a')");
            MeetingSite.Sql(_site, "INSERT INTO Register_Member(RegisterID,MemberName,Mobile,WeChatID) VALUES('" + wx + "b',N'李摇','13900000000','" + wx + "b')");
            HttpClient a = Phone(m[1], wx + "a"), b = Phone(m[1], wx + "b");
            HttpClient screen = new HttpClient { BaseAddress = new Uri(_site.BaseUrl) };

            screen.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=restart").Wait();
            // Points sent before the start (5) and after the stop (99) are expected not to count,
            // leaving the first phone with 12.
            Assert.Equal("0", a.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=getState&ID=" + m[1] + "&point=5").Result);
            screen.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=start").Wait();
            Assert.Equal("1", a.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=getState&ID=" + m[1] + "&point=12").Result);
            Assert.Equal("1", b.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=getState&ID=" + m[1] + "&point=30").Result);
            screen.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=stop").Wait();
            Assert.Equal("2", a.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=getState&ID=" + m[1] + "&point=99").Result);

            string top = screen.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=getCereData").Result;
            // The second phone, with 30 points, must rank above the first, with 12.
            Assert.True(top.IndexOf("李摇", StringComparison.Ordinal) < top.IndexOf("孙摇", StringComparison.Ordinal));
            Assert.Contains("\"RankSum\":\"12\"", top);
            // The first member's mobile number must appear masked, with its middle four digits
            // hidden.
            Assert.Contains("139****5678", top);
            screen.GetStringAsync("Mobile/Qdys/mobile_shake.aspx?Action=close").Wait();
        }
    }
}
