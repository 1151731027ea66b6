/*
 * Runs the meeting sign-in flow against the running site. Each test adds a meeting batch and a
 * registration, then opens the batch's sign-in page on a fresh phone client and checks the reply
 * text and the database. The first test signs in by name and mobile and then asks PhoneRegist.ashx
 * about a second sign-in, another registered person and an unknown person. The second test checks
 * that each client signs in to the batch it opened. The third test checks that the WeChat sign-in
 * page fills in a member's details only for that member's own cookie.
 */
using System;
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    /// <summary>
    /// Every test class in the "Site" collection shares one SiteFixture, and xUnit does not run
    /// them in parallel with each other.
    /// </summary>
    [Collection("Site")]
    public class MeetingSignInTests
    {
        private readonly SiteFixture _site;

        public MeetingSignInTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Attendee_SignsInByNameAndMobile_Once()
        {
            // m[0] is the meeting's resource id, which the registration form page takes. m[1] is
            // the batch id, which the sign-in pages take.
            long[] m = MeetingSite.AddMeeting(_site, "签到会议", 10);
            // The tick suffix gives each run a new login name.
            HttpClient c = MeetingSite.NewMember(_site, "sg" + DateTime.Now.Ticks % 1000000);
            // Two attendees are registered with no invoice rows. A reply beginning "{value:0," is
            // the form's success answer.
            Assert.StartsWith("{value:0,", MeetingSite.Register(MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]), m[1],
                new[] { new[] { "MemberName", "赵签", "Mobile", "13300000001" }, new[] { "MemberName", "钱签", "Mobile", "13300000002" } }, new string[0][]));

            HttpClient phone = new HttpClient { BaseAddress = new Uri(_site.BaseUrl) };
            Assert.Contains("签到会议第一批", phone.GetStringAsync("Mobile/Regist/RegistSingn2.aspx?ID=" + m[1]).Result);
            string first = COSystemLib.Base.PublicFunction.unescape(MeetingSite.Post(phone, "Mobile/Regist/RegistSingn2.aspx?Action=save", "MemberName", "赵签", "Mobile", "13300000001"));
            // After unescaping, the reply is a list of §-separated fields, and the first two
            // fields are "1" and "0".
            Assert.StartsWith("1§0§", first);
            Assert.Contains("签到成功", first);
            // Joins the class student row to its member through the mobile number to count the
            // sign-ins for that person.
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON T.MemberID=P.ID WHERE T.IsSign=1 AND P.Mobile='13300000001'")));

            // PhoneRegist.ashx replies as JSONP wrapped in the callbackparam name. The same person
            // signing in again gets ReturnCode -2.
            string again = phone.GetStringAsync("Mobile/Regist/PhoneRegist.ashx?classid=" + m[1] + "&username=" + Uri.EscapeDataString("赵签") + "&mobile=13300000001&callbackparam=cb").Result;
            Assert.StartsWith("cb({ReturnCode:-2,", again);
            // A registered person who has not signed in yet gets ReturnCode 1.
            string other = phone.GetStringAsync("Mobile/Regist/PhoneRegist.ashx?classid=" + m[1] + "&username=" + Uri.EscapeDataString("钱签") + "&mobile=13300000002&callbackparam=cb").Result;
            Assert.StartsWith("cb({ReturnCode:1,", other);
            // A name and mobile with no registration get ReturnCode -1.
            string nobody = phone.GetStringAsync("Mobile/Regist/PhoneRegist.ashx?classid=" + m[1] + "&username=x&mobile=1&callbackparam=cb").Result;
            Assert.StartsWith("cb({ReturnCode:-1,", nobody);
        }

        [Fact]
        public void Attendee_SignsInToTheClassOpened_WhileAnotherPhoneOpensAnotherClass()
        {
            // Two meetings give two batches, so two phones can each have a different batch open at
            // the same time.
            long[] m = MeetingSite.AddMeeting(_site, "签到甲会", 10);
            long[] other = MeetingSite.AddMeeting(_site, "签到乙会", 10);
            HttpClient c = MeetingSite.NewMember(_site, "sh" + DateTime.Now.Ticks % 1000000);
            // 孙签 is registered only for the first meeting's batch.
            Assert.StartsWith("{value:0,", MeetingSite.Register(MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]), m[1],
                new[] { new[] { "MemberName", "孙签", "Mobile", "13300000011" } }, new string[0][]));

            HttpClient phone = new HttpClient { BaseAddress = new Uri(_site.BaseUrl) };
            Assert.Contains("签到甲会第一批", phone.GetStringAsync("Mobile/Regist/RegistSingn2.aspx?ID=" + m[1]).Result);
            // phone2 has its own cookies and opens the second batch between phone's page open and
            // phone's post.
            HttpClient phone2 = new HttpClient { BaseAddress = new Uri(_site.BaseUrl) };
            Assert.Contains("签到乙会第一批", phone2.GetStringAsync("Mobile/Regist/RegistSingn2.aspx?ID=" + other[1]).Result);
            // The post succeeds because it still goes to the batch phone opened, where 孙签 is
            // registered.
            string first = COSystemLib.Base.PublicFunction.unescape(MeetingSite.Post(phone, "Mobile/Regist/RegistSingn2.aspx?Action=save", "MemberName", "孙签", "Mobile", "13300000011"));
            Assert.StartsWith("1§0§", first);
            Assert.Contains("签到成功", first);
        }

        [Fact]
        public void SignInPage_FillsInTheNameAndMobileOfTheWeChatUserSignedIn()
        {
            long[] m = MeetingSite.AddMeeting(_site, "签到丙会", 10);
            string wx = "wxS" + DateTime.Now.Ticks % 1000000;
            MeetingSite.Sql(_site, "INSERT INTO Register_Member(RegisterID,MemberName,Mobile,WeChatID) VALUES('" + wx + "',N'吴签','13300000021','" + wx + "')");

            // the page sends the phone through PhoneAppid's sign-in and back; the member's own phone gets its name and mobile filled in
            CookieContainer jar = new CookieContainer();
            jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", wx)); // this phone's WeChat user
            HttpClient phone = new HttpClient(new HttpClientHandler { CookieContainer = jar }) { BaseAddress = new Uri(_site.BaseUrl) };
            string own = phone.GetStringAsync("Mobile/Regist/RegistSingn.aspx?ID=" + m[1] + "&openid=" + wx).Result;
            Assert.Contains("签到丙会第一批", own);
            Assert.Contains("value=\"13300000021\"", own);

            // another phone opening the same link signs in as its own WeChat user and gets empty fields
            HttpClient other = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(_site.BaseUrl) };
            string html = other.GetStringAsync("Mobile/Regist/RegistSingn.aspx?ID=" + m[1] + "&openid=" + wx).Result;
            Assert.Contains("签到丙会第一批", html);
            Assert.DoesNotContain("13300000021", html);
            Assert.DoesNotContain("吴签", html);
        }
    }
}
