/*
 * Runs a mobile meeting registration end to end for a WeChat user identified by the
 * WeChatOAuthUser cookie. The test reads the next URL from each served page's script where it can.
 * It checks mobiles, confirms two people with their costs, and then views the registration and its
 * QR pass. It also changes the registration and finally cancels it. A second client with no cookie
 * opens the same links, and the test checks that it sees none of the first user's registration.
 * Unescape reverses the %uXXXX and %XX escapes in the replies and in the QR text.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    /// <summary>
    /// Shares the site fixture, and does not run in parallel, with the other "Site" test classes.
    /// </summary>
    [Collection("Site")]
    public class MobileRegistTests
    {
        private readonly SiteFixture _site;

        public MobileRegistTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Only one of the two groups matches. The other group yields "", so joining them gives the
        /// hex code. For example, "%41" gives "A" and "%u0041" also gives "A". A '+' is left as it
        /// is.
        /// </summary>
        private static string Unescape(string s)
        {
            return Regex.Replace(s, "%u([0-9A-Fa-f]{4})|%([0-9A-Fa-f]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value + m.Groups[2].Value, 16)).ToString());
        }

        [Fact]
        public void WeChatUser_RegistersCompanyAttendees_SeesThemWithQrCodes_AndCancels()
        {
            long[] m = MeetingSite.AddMeeting(_site, "手机年会", 10);
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_TrainingClass SET RegisterBeginDate='2020-01-01',RegisterEndDate='2099-01-01',HotelPrice=200,LunchPrice=50,HotelMealsPrice=80 WHERE ID=" + m[1]);
            string wx = "wxR" + DateTime.Now.Ticks % 1000000;
            CookieContainer jar = new CookieContainer();
            jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", wx)); // this phone's WeChat user
            HttpClient c = new HttpClient(new HttpClientHandler { CookieContainer = jar, AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl), Timeout = TimeSpan.FromMinutes(3) };

            // the page sends the phone through PhoneAppid's sign-in and back
            string info = SiteFixture.OpenSignedIn(c, "Mobile/Regist/MeetInfo.aspx?ID=" + m[1] + "&openid=" + wx);
            Assert.Contains("手机年会第一批", info);
            // The load URL is taken from the page's script. It answers "0" before registering, "1"
            // after it, and "0" for another WeChat user.
            string load = PageForm.Script(info, "'(MeetInfo.aspx\\?Action=load&ID=\\d+)'").Groups[1].Value;
            Assert.Equal("0", c.GetStringAsync("Mobile/Regist/" + load).Result);
            string form = c.GetStringAsync("Mobile/Regist/" + PageForm.Script(info, "href=\"(RegistInfo.aspx\\?ID=\\d+)\"").Groups[1].Value).Result;
            // check and find are URL prefixes from the form's script. The test appends the escaped
            // data or the mobile to them.
            string check = PageForm.Script(form, "'(RegistInfo.aspx\\?Action=check&data=)'").Groups[1].Value;
            string find = PageForm.Script(form, "'(RegistInfo.aspx\\?Action=find&Mobile=)'").Groups[1].Value;

            string mob = "139" + DateTime.Now.Ticks % 100000000;
            string mob2 = "138" + DateTime.Now.Ticks % 100000000;
            // The data is "mobile,name,flag" per person, with people separated by §.
            Assert.Equal("", c.GetStringAsync("Mobile/Regist/" + check + Uri.EscapeDataString(mob + ",张三,1§" + mob2 + ",李四,0")).Result);
            // the form page goes on to RegistSure.aspx with the people; its 确认报名 sends them with their costs (Savelist)
            PageForm.Script(form, "location.href = 'RegistSure.aspx\\?ID=");
            // The SaveString is escaped with PublicFunction.escape and then URI-escaped again, so
            // the page receives the escaped form.
            string sure = "Mobile/Regist/RegistSure.aspx?ID=" + m[1] + "&ComPanyName=" + Uri.EscapeDataString("甲物业公司") + "&TrainingBeginDate=2030-05-10&TrainingEndDate=2030-05-12&SaveString="
                + Uri.EscapeDataString(COSystemLib.Base.PublicFunction.escape("张三,男," + mob + ",1,1§李四,女," + mob2 + ",3,0"));
            string page = c.GetStringAsync(sure).Result;
            PageForm.Script(page, "'RegistSure.aspx' \\+ location.search \\+ '&Action=Send&Savelist=' \\+ encodeURIComponent\\(_sure.list\\(\\)\\)");
            Assert.Contains("\"RegistPrice\":800", page);
            // two people, meals, one staying: 2×800 + (200 + 2×50 + 80)×2 days
            string sent = c.GetStringAsync(sure + "&Action=Send&Savelist=" + Uri.EscapeDataString("2,1,1,2360,200,100,1600,80")).Result;
            // After unescaping, the reply starts with the cookie's WeChat user id followed by §.
            Assert.StartsWith(wx + "§", Unescape(sent));
            Assert.Contains("\"Code\":1", Unescape(sent));

            // Once registered, the same mobile is refused by check with a message that names it.
            Assert.Contains(mob + "的手机号已被注册", c.GetStringAsync("Mobile/Regist/" + check + Uri.EscapeDataString(mob + ",张三,1")).Result);
            Assert.Contains("\"MemberName\":\"李四\"", c.GetStringAsync("Mobile/Regist/" + find + mob2).Result);
            Assert.Equal("1", c.GetStringAsync("Mobile/Regist/" + load).Result);

            string show = c.GetStringAsync("Mobile/Regist/RegistShow.aspx?ID=" + m[1]).Result;
            // The meeting has only this one registration, so ResourceID alone finds its number.
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            Assert.Contains(regNo, show);
            Assert.Contains("李四", show);
            Assert.Contains("2360", show);
            Assert.Contains("400.00", show); // 住宿费：只张三住单间，200 元×2 天
            // another phone opening the same link signs in as its own WeChat user and is not told of the registration
            HttpClient other = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
            // other has no WeChat cookie but opens the link with wx as the openid.
            Assert.Contains("手机年会第一批", SiteFixture.OpenSignedIn(other, "Mobile/Regist/MeetInfo.aspx?ID=" + m[1] + "&openid=" + wx));
            Assert.Equal("0", other.GetStringAsync("Mobile/Regist/" + load).Result);
            Assert.DoesNotContain(regNo, other.GetStringAsync("Mobile/Regist/RegistShow.aspx?ID=" + m[1]).Result);

            // The pass image name comes from the QCodeImg link on the show page.
            string img = Regex.Match(show, "QCodeImg/([^']+)'").Groups[1].Value;
            byte[] png = c.GetByteArrayAsync("SelraTra/Meeting/QCodeImg/" + img).Result;
            // The QR text is escaped, so it is unescaped before it is compared with "registration
            // number#张三#".
            Assert.StartsWith(regNo + "#张三#", Unescape(MeetingSite.DecodeQr(png)));

            // the page's links: change the registration (the form holds both people), reload, cancel
            string update = c.GetStringAsync("Mobile/Regist/" + WebUtility.HtmlDecode(PageForm.Script(show, "href=\"(RegistInfo.aspx\\?Action=update[^\"]+)\"").Groups[1].Value)).Result;
            Assert.Contains("value=\"张三\"", update);
            Assert.Contains("value=\"" + mob2 + "\"", update);
            // another phone opening the same change link is not shown the registration's people
            Assert.DoesNotContain(mob2, other.GetStringAsync("Mobile/Regist/" + WebUtility.HtmlDecode(PageForm.Script(show, "href=\"(RegistInfo.aspx\\?Action=update[^\"]+)\"").Groups[1].Value)).Result);
            // The mload link reloads the registration and still shows its number.
            Assert.Contains(regNo, c.GetStringAsync("Mobile/Regist/" + PageForm.Script(show, "href=\"(RegistShow.aspx\\?Action=mload&ID=\\d+)\"").Groups[1].Value).Result);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            string del = PageForm.Script(show, "'(RegistShow.aspx\\?Action=del&ID=\\d+&MRegisterID=)'").Groups[1].Value;
            // The del prefix ends at MRegisterID=, and the hidden hidMRegisterID input holds the
            // registration id that completes it.
            Assert.Contains("value=\"" + reg + "\"", PageForm.Script(show, "<input[^>]+id=\"hidMRegisterID\"[^>]*>").Value);
            Assert.Contains("%u64A4%u9500%u6210%u529F", c.GetStringAsync("Mobile/Regist/" + del + reg).Result);
            // Cancelling keeps the row and sets its Status to 5.
            Assert.Equal(5L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT Status FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }
    }
}
