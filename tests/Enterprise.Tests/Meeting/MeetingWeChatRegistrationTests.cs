using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class MeetingWeChatRegistrationTests
    {
        private readonly SiteFixture _site;

        public MeetingWeChatRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>A phone whose WeChat user (the one the sign-in service knows it as) is weChatId, or a new one.</summary>
        private HttpClient Phone(string weChatId)
        {
            CookieContainer jar = new CookieContainer();
            if (weChatId != null) jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", weChatId));
            return new HttpClient(new HttpClientHandler { CookieContainer = jar }) { BaseAddress = new Uri(_site.BaseUrl) };
        }

        [Fact]
        public void WeChatUser_RegistersOnce_AndGetsAQrPass()
        {
            long[] m = MeetingSite.AddMeeting(_site, "微信会议", 10);
            string wx = "ow" + DateTime.Now.Ticks % 1000000;
            // the page sends the phone through PhoneAppid's sign-in and back
            HttpClient phone = Phone(wx);
            Assert.Contains("微信会议第一批", phone.GetStringAsync("Mobile/Meet/PhoneMeetInfo.aspx?ID=" + m[1] + "&openid=" + wx).Result);

            string r = MeetingSite.Post(phone, "Mobile/Meet/PhoneMeetInfo.aspx?Action=Register&ID=" + m[1], "Person", "周微", "Mobile", "13200000001", "UnitName", "甲物业", "SiteType", "主会场");
            Assert.StartsWith("({code:100,", r);
            string regNo = Regex.Match(r, "RegisterID:\"([^\"]+)\"").Groups[1].Value;
            Assert.StartsWith("HD", regNo);
            long stu = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT T.ID FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON T.MemberID=P.ID WHERE P.WeChatID='" + wx + "'"));
            string img = Convert.ToString(MeetingSite.Sql(_site, "SELECT QRCodeImageName FROM Register_Meeting_TrainingClassStudent WHERE ID=" + stu));
            Assert.Equal(Uri.EscapeDataString(regNo + "#" + stu), MeetingSite.DecodeQr(phone.GetByteArrayAsync("SelraTra/Meeting/QCodeImg/" + img).Result));

            // the page shows the registration afterwards, and a second submission does not register again
            Assert.Contains(regNo, phone.GetStringAsync("Mobile/Meet/PhoneMeetInfo.aspx?ID=" + m[1]).Result);
            MeetingSite.Post(phone, "Mobile/Meet/PhoneMeetInfo.aspx?Action=Register&ID=" + m[1], "Person", "周微", "Mobile", "13200000001", "UnitName", "甲物业", "SiteType", "主会场");
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0])));

            // another phone opening the same link signs in as its own WeChat user and does not see the registration
            string stranger = Phone(null).GetStringAsync("Mobile/Meet/PhoneMeetInfo.aspx?ID=" + m[1] + "&openid=" + wx).Result;
            Assert.Contains("微信会议第一批", stranger);
            Assert.DoesNotContain(regNo, stranger);

            // the same person from another WeChat account is refused
            HttpClient other = Phone(wx + "x");
            other.GetStringAsync("Mobile/Meet/PhoneMeetInfo.aspx?ID=" + m[1] + "&openid=" + wx + "x").Wait();
            Assert.StartsWith("({code:-100,", MeetingSite.Post(other, "Mobile/Meet/PhoneMeetInfo.aspx?Action=Register&ID=" + m[1], "Person", "周微", "Mobile", "13200000001", "UnitName", "甲物业", "SiteType", "主会场"));
        }
    }
}
