/*
 * Drives the site's login pages over HTTP, each AccountClient being a separate browser with its
 * own cookies and session, and judges the JSON "Code" answers, redirect statuses and which pages a
 * session can then open. Register logs in the client that calls it, so tests that need a visitor
 * register in one client and use a second, fresh one. Several tests switch the association type by
 * rewriting the System_ParamValue row with ParamTypeID 10403015 and write the saved value back in
 * a finally block, because the database is shared with every other class in the collection.
 * Verification codes are read straight from the tables the site writes them to.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Accounts
{
    /// <summary>
    /// All classes in the "Site" collection share one SiteFixture and run one after another, so
    /// rows written here stay visible to the other classes.
    /// </summary>
    [Collection("Site")]
    public class LoginDoorTests
    {
        private readonly SiteFixture _site;

        /// <summary>
        /// xUnit passes in the collection's shared fixture; each client built from it starts
        /// against the same site and database.
        /// </summary>
        public LoginDoorTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The first value is the door's path, posted with ?Code=1. The second is the Code that
        /// door answers for a correct login: 10 for most doors and 1 for the three given 1.
        /// </summary>
        [Theory]
        [InlineData("SelraTra/FenmerexLogin.aspx", 10)]
        [InlineData("SelraTra/CdLogin.aspx", 10)]
        [InlineData("SelraTra/CreLogin.aspx", 10)]
        [InlineData("SelraTra/BelriraLogin.aspx", 10)]
        [InlineData("SelraTra/GyLogin.aspx", 10)]
        [InlineData("SelraTra/LorririoLogin.aspx", 10)]
        [InlineData("SelraTra/QuaderioLogin.aspx", 1)]
        [InlineData("SelraTra/SolbezoLogin.aspx", 10)]
        [InlineData("SelraTra/TorvevioLogin.aspx", 1)]
        [InlineData("SelraTra/HfLogin.aspx", 10)]
        [InlineData("SelraTra/RalvarioLogin.aspx", 1)]
        public void EachDoor_LogsARegisteredAccountIntoTheMemberPages(string door, int code)
        {
            // The door path's hash in hex makes the account name, so each row registers its own
            // account as long as the hashes differ.
            string name = "door" + door.GetHashCode().ToString("x");
            // Registration runs in a client that is disposed at once, so the session it logged in
            // is not the one that tries the door. "value:0" in Regist's answer marks a made
            // account.
            using (AccountClient reg = new AccountClient(_site))
                Assert.Contains("value:0", reg.Register(name, "pw123456"));
            using (AccountClient b = new AccountClient(_site))
            {
                // This client has no session yet, so only the door can log it in.
                JObject r = b.PostJson(door + "?Code=1", "UserName", name, "PassWord", "pw123456", "IsMember", "0");
                Assert.Equal(code, (int)r["Code"]);
                // The client never follows redirects, so a 200 here means the member page itself
                // was served to this session.
                Assert.Equal(HttpStatusCode.OK, b.Get("SelraTra/Password.aspx").StatusCode);
                // Wrong passwords get a negative Code with IsMember 0 and with IsMember 1, even
                // though the session is already logged in.
                Assert.True((int)b.PostJson(door + "?Code=1", "UserName", name, "PassWord", "wrong", "IsMember", "0")["Code"] < 0);
                Assert.True((int)b.PostJson(door + "?Code=1", "UserName", name, "PassWord", "wrong1234", "IsMember", "1")["Code"] < 0);
            }
        }

        [Fact]
        public void PersonalRegistration_SmsCodeFromTheSendQueue_RegistersAndLogsInByMobile()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // The page is kept so its script can later give the address opened after sign-up.
                string page = b.Get("SelraTra/RegisterPerson.aspx").Content.ReadAsStringAsync().Result;
                // SendSMS answers 100 and queues a message row in System_SendMessage for the
                // mobile.
                Assert.Equal(100, (int)b.PostJson("SelraTra/RegisterPerson.aspx?Code=SendSMS", "Mobile", "13900000011")["Code"]);
                // ExecuteScalar takes the first row, and ORDER BY ID DESC makes that the newest
                // message for this mobile.
                string sms = (string)b.Sql("SELECT Content FROM System_SendMessage WHERE Mobile='13900000011' ORDER BY ID DESC");
                // The first run of six digits in the message text is taken as the code.
                string code = System.Text.RegularExpressions.Regex.Match(sms, "[0-9]{6}").Value;

                // Ajax serializes the anonymous object, so the body is {"SaveString": "..."} with
                // fields packed by SaveString. The made-up code 000000 is expected to be refused
                // with -100.
                string wrong = b.Ajax("SelraTra/", "SelraTra.RegisterPerson", "Regist", new { SaveString = AccountClient.SaveString("RegisterID", "13900000011", "Mobile", "13900000011", "PassWord", "pw123456", "MemberName", "个人", "Code", "000000") });
                Assert.Contains("-100", wrong);
                // The same fields with the code from the message must be answered with Code:100.
                string ok = b.Ajax("SelraTra/", "SelraTra.RegisterPerson", "Regist", new { SaveString = AccountClient.SaveString("RegisterID", "13900000011", "Mobile", "13900000011", "PassWord", "pw123456", "MemberName", "个人", "Code", code) });
                Assert.Contains("Code:100", ok);
                // after sign-up the page opens the member home, which shows the person member
                string home = PageForm.Script(page, "if \\(r.Code == 100\\) location.href = '([^']+)'").Groups[1].Value;
                // The address comes from the page's own script, and the member home must show the
                // MemberName given at sign-up.
                Assert.Contains("<div id=\"member\">个人</div>", b.Get("SelraTra/" + home).Content.ReadAsStringAsync().Result);
            }
            // A fresh client, so the mobile login below starts without a session.
            using (AccountClient c = new AccountClient(_site))
            {
                // 个人会员 on the login page: mobile and password (Code=2), then the login page leads to the home
                PageForm login = PageForm.Get(c.Http, "SelraTra/Login.aspx", "//form[@id='mobileForm']").Set("Mobile", "13900000011").Set("PassWord", "pw123456");
                // SubmitForText posts the mobileForm fields as the page has them, with Mobile and
                // PassWord set.
                Assert.Equal(100, (int)JObject.Parse(login.SubmitForText())["Code"]);
                // Once logged in, opening the login page again redirects to the member home.
                Assert.EndsWith("/SelraTra/Default.aspx", c.Get("SelraTra/Login.aspx").Headers.Location.ToString());
            }
            using (AccountClient d = new AccountClient(_site))
            {
                // mobile and SMS code: 发送验证码 (Code=31) sends the form's fields, the code stored for the account logs in (Code=3)
                PageForm sms = PageForm.Get(d.Http, "SelraTra/Login.aspx", "//form[@id='smsForm']").Set("Mobile", "13900000011");
                // The send address is read from the button's script, so the test posts where the
                // page itself would.
                string send = PageForm.Script(sms.Html, "post\\(this.form, '([^']+)'\\)").Groups[1].Value;
                // sms["SMS"] sends the field's current value from the page, as the script posts
                // the whole form.
                Assert.Equal(100, (int)d.PostJson("SelraTra/" + send, "Mobile", sms["Mobile"], "SMS", sms["SMS"])["Code"]);
                // The send stores the code on the account row, and it is read from there.
                string code = (string)d.Sql("SELECT VerificationCode FROM Register_Member WHERE Mobile='13900000011'");
                // The code is entered into the SMS field, and the form is submitted.
                Assert.Equal(100, (int)JObject.Parse(sms.Set("SMS", code).SubmitForText())["Code"]);
                // The session that logged in by SMS code sees the member home with the person's
                // name.
                Assert.Contains("<div id=\"member\">个人</div>", d.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>SMS-code sign-in: the right code with a mistyped password changes nothing; a new code and the password then sign in and store the mobile.</summary>
        [Fact]
        public void SmsCodeSignIn_MistypedPasswordKeepsTheMobile_ANewCodeThenSignsIn()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // Register also logs b in, but every post below names the account through
                // UserName.
                b.Register("smscode01", "pw123456");
                // Code=2 sends a code for the mobile and stores it in VerificationCode on the
                // account.
                Assert.Equal(100, (int)b.PostJson("SelraTra/MobileVerificationCode.aspx?Code=2", "UserName", "smscode01", "RegisterMobile", "13900000031")["Code"]);
                string code = (string)b.Sql("SELECT VerificationCode FROM Register_Member WHERE RegisterID='smscode01'");
                // The password is one character short, so the right code with a wrong password is
                // answered with -1.
                Assert.Equal(-1, (int)b.PostJson("SelraTra/MobileVerificationCode.aspx?Code=3", "UserName", "smscode01", "PassWord", "pw12345", "RegisterMobile", "13900000031", "VerificationCode", code)["Code"]);
                // ISNULL turns a missing mobile into an empty string, so the assertion shows no
                // mobile was stored.
                Assert.Equal("", b.Sql("SELECT ISNULL(RegisterMobile,'') FROM Register_Member WHERE RegisterID='smscode01'"));

                // A second Code=2 stores a new code, which is read again before use.
                Assert.Equal(100, (int)b.PostJson("SelraTra/MobileVerificationCode.aspx?Code=2", "UserName", "smscode01", "RegisterMobile", "13900000031")["Code"]);
                code = (string)b.Sql("SELECT VerificationCode FROM Register_Member WHERE RegisterID='smscode01'");
                // The new code with the right password answers 100.
                Assert.Equal(100, (int)b.PostJson("SelraTra/MobileVerificationCode.aspx?Code=3", "UserName", "smscode01", "PassWord", "pw123456", "RegisterMobile", "13900000031", "VerificationCode", code)["Code"]);
                // After that, the mobile is stored on the account.
                Assert.Equal("13900000031", b.Sql("SELECT RegisterMobile FROM Register_Member WHERE RegisterID='smscode01'"));
                // the stored mobile is answered only masked
                Assert.Equal("139******031", (string)b.PostJson("SelraTra/MobileVerificationCode.aspx?Code=1", "UserName", "smscode01")["Message"]);
            }
        }

        [Fact]
        public void AssociationType4_MemberPageLeadsToItsLogin_HomeAndLogoutReachWorkingPages()
        {
            // Registering in a disposed client leaves b a visitor for the redirect below.
            using (AccountClient reg = new AccountClient(_site))
                reg.Register("torvevio01", "pw123456");
            using (AccountClient b = new AccountClient(_site))
            {
                // The current association type is read so the finally block can restore it.
                object regType = b.Sql("SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                // Switches the site to association type 4 for this test only.
                b.Sql("UPDATE System_ParamValue SET ParamValue='4' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                // The finally restores the type even when an assertion fails, so later tests see
                // the original value.
                try
                {
                    // a visitor opening a member page is sent to the association's login, which leads back to that page
                    Uri login = new Uri(b.Http.BaseAddress, b.Get("SelraTra/Password_Cre.aspx").Headers.Location);
                    // The Location of the member page's redirect, resolved against the base
                    // address, is the association's login. Its query carries URL= with the page to
                    // return to.
                    PageForm door = PageForm.Get(b.Http, login.ToString(), "//form[@id='loginForm']").Set("UserName", "torvevio01").Set("PassWord", "pw123456");
                    // Any positive Code counts as a login here.
                    Assert.True((int)JObject.Parse(door.SubmitForText())["Code"] > 0);
                    // The match is unused. The call checks that the login's script goes on to the
                    // decoded URL parameter.
                    PageForm.Script(door.Html, @"location.href = m \? decodeURIComponent\(m\[1\]\)");
                    // The same unescaped URL value is opened in the session that is now logged in.
                    string page = b.Get(Uri.UnescapeDataString(Regex.Match(login.Query, "[?&]URL=([^&]*)").Groups[1].Value)).Content.ReadAsStringAsync().Result;

                    // the menu's 首页 opens the member home, 退出 the login again
                    string home = PageForm.Script(page, "href=\"([^\"]+)\">首页").Groups[1].Value;
                    // The 首页 link from the menu must show the member made by Register, whose name
                    // is "单位" plus the account ID.
                    Assert.Contains("<div id=\"member\">单位torvevio01</div>", b.Get(home).Content.ReadAsStringAsync().Result);
                    // new Uri(string) needs an absolute address, so the menu's 退出 link must be
                    // absolute.
                    Uri logout = new Uri(PageForm.Script(page, "href=\"([^\"]+)\">退出").Groups[1].Value);
                    // Following the logout's redirect must reach a page that holds loginForm.
                    PageForm.Get(b.Http, new Uri(logout, b.Get(logout.ToString()).Headers.Location).ToString(), "//form[@id='loginForm']");
                    // After logout the member home redirects instead of answering.
                    Assert.Equal(HttpStatusCode.Redirect, b.Get(home).StatusCode);
                }
                finally
                {
                    // The saved value is put back as text in the UPDATE.
                    b.Sql("UPDATE System_ParamValue SET ParamValue='" + regType + "' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                }
            }
        }

        [Fact]
        public void MemberMenu_LogoutLeadsToTheLogin_AndEndsTheMemberPages()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // Register leaves b logged in, so the activity list below is a member page.
                b.Register("menuout01", "pw123456");
                string page = b.Get("SelraTra/Activity/MyActivitySingUpDefault.aspx").Content.ReadAsStringAsync().Result;
                // the member menu's 退出 logs out and opens the association's login; the member page then sends to the login
                Uri logout = new Uri(PageForm.Script(page, "LeftMenu1_MenuList[\\s\\S]*href=\"([^\"]+)\">退出").Groups[1].Value);
                // Following the redirect from the 退出 link must lead to a page with loginForm.
                PageForm.Get(b.Http, new Uri(logout, b.Get(logout.ToString()).Headers.Location).ToString(), "//form[@id='loginForm']");
                // The same member page now answers with a redirect, so the session no longer
                // counts as logged in.
                Assert.Equal(HttpStatusCode.Redirect, b.Get("SelraTra/Activity/MyActivitySingUpDefault.aspx").StatusCode);
            }
        }

        [Fact]
        public void AssociationType5_LogoutEndsTheMemberCookie_AndTheMemberPagesLeadToTheLogin()
        {
            using (AccountClient reg = new AccountClient(_site))
                reg.Register("lorririo01", "pw123456");
            using (AccountClient b = new AccountClient(_site))
            {
                // The type is saved and switched to 5, and the finally block restores it.
                object regType = b.Sql("SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                b.Sql("UPDATE System_ParamValue SET ParamValue='5' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                try
                {
                    // This test uses the association's own login page directly rather than being
                    // sent there from a member page.
                    PageForm door = PageForm.Get(b.Http, "SelraTra/LorririoLogin.aspx", "//form[@id='loginForm']").Set("UserName", "lorririo01").Set("PassWord", "pw123456");
                    Assert.True((int)JObject.Parse(door.SubmitForText())["Code"] > 0);
                    // the login keeps the member in a WEBUserID cookie as well; 退出 ends it with the session, so the
                    // member page then sends to the association's login
                    string page = b.Get("SelraTra/LorririoDefault.aspx").Content.ReadAsStringAsync().Result;
                    // The 退出 link on the member home must be absolute for new Uri(string).
                    Uri logout = new Uri(PageForm.Script(page, "href=\"([^\"]+)\">退出").Groups[1].Value);
                    // Logout redirects to the association's login.
                    Assert.EndsWith("LorririoLogin.aspx", b.Get(logout.ToString()).Headers.Location.ToString());
                    // Convert.ToString accepts a missing Location, so a 200 answer fails the
                    // Contains check rather than throwing.
                    Assert.Contains("/SelraTra/LorririoLogin.aspx", Convert.ToString(b.Get("SelraTra/LorririoDefault.aspx").Headers.Location));
                }
                finally
                {
                    b.Sql("UPDATE System_ParamValue SET ParamValue='" + regType + "' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
                }
            }
        }

        [Fact]
        public void LoginWhan_MemberDoorNeedsAnAdmittedMemberType_AndRedirectsOnlyLocally()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // Register logs this client in.
                b.Register("whan01", "pw123456");
                // LoginOut ends that session, so the door below sees a visitor.
                b.Get("SelraTra/LoginOut.aspx");
                // With IsMember 1, the account is refused with -9010 while it has no
                // Register_CompanyMember_Status row.
                Assert.Equal(-9010, (int)b.PostJson("SelraTra/LoginWhan.aspx?Code=1", "UserName", "whan01", "PassWord", "pw123456", "IsMember", "1")["Code"]);
                // Adds a status row for the account with MemberType 2 and Status 6, which the next
                // login admits.
                b.Sql("INSERT INTO Register_CompanyMember_Status (MemberID,MemberType,Status,CreateDate) SELECT ID,2,6,GETDATE() FROM Register_Member WHERE RegisterID='whan01'");
                JObject r = b.PostJson("SelraTra/LoginWhan.aspx?Code=1", "UserName", "whan01", "PassWord", "pw123456", "IsMember", "1");
                Assert.Equal(1, (int)r["Code"]);
                // Summary carries the member name that Register builds as "单位" plus the account
                // ID.
                Assert.Equal("单位whan01", (string)r["Summary"]);
                // A URL parameter naming another host is not followed. The redirect goes to the
                // site's own Default.aspx.
                Assert.EndsWith("/SelraTra/Default.aspx", b.Get("SelraTra/LoginWhan.aspx?URL=http://elsewhere.example/").Headers.Location.ToString());
                Assert.Equal(HttpStatusCode.OK, b.Get("SelraTra/Default.aspx").StatusCode);
            }
        }
    }
}
