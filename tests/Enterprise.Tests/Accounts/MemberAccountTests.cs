/*
 * Tests registration, login, logout and password change through the member pages of the shared
 * site. Each test drives an AccountClient and checks the Ajax answer strings ("value:n",
 * "Code:n"), the JSON Code and Summary of the login posts, and whether member pages redirect. A
 * second client stands in for a fresh browser that has no session.
 */
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Accounts
{
    [Collection("Site")]
    public class MemberAccountTests
    {
        private readonly SiteFixture _site;

        public MemberAccountTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Returns "" when there is no Location header and the URL-decoded header otherwise. This
        /// lets an encoded ?URL=%2FSelraTra%2FPassword.aspx compare as the plain path.
        /// </summary>
        private static string Location(HttpResponseMessage r)
        {
            return r.Headers.Location == null ? "" : WebUtility.UrlDecode(r.Headers.Location.ToString());
        }

        [Fact]
        public void Register_LogsIn_LogoutAndLoginAgain_ReachMemberPages()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // The registration page must offer company type 1, and the account must be stored
                // with CompanyType '1'.
                Assert.Contains("<option value=\"1\">物业服务企业</option>", b.Get("SelraTra/Register.aspx").Content.ReadAsStringAsync().Result);
                Assert.Contains("value:0", b.Register("reg01", "pw123456"));
                Assert.Equal("1", b.Sql("SELECT CompanyType FROM Register_Member WHERE RegisterID='reg01'"));
                // Registration itself leaves the client logged in, so a member page opens straight
                // away.
                Assert.Equal(HttpStatusCode.OK, b.Get("SelraTra/Password.aspx").StatusCode);

                HttpResponseMessage r = b.Get("SelraTra/LoginOut.aspx");
                Assert.EndsWith("/SelraTra/Login.aspx", Location(r));
                r = b.Get("SelraTra/Password.aspx");
                Assert.Equal(HttpStatusCode.Redirect, r.StatusCode);
                // The redirect carries the page that was asked for in its URL parameter, so the
                // login can return there.
                Assert.EndsWith("/SelraTra/Login.aspx?URL=/SelraTra/Password.aspx", Location(r));

                JObject login = b.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "reg01", "PassWord", "pw123456", "IsMember", "0");
                Assert.Equal(10, (int)login["Code"]);
                // A successful login gives Code 10 and the Summary "单位" followed by the login
                // name.
                Assert.Equal("单位reg01", (string)login["Summary"]);
                Assert.Equal(HttpStatusCode.OK, b.Get("SelraTra/Password.aspx").StatusCode);
            }
        }

        [Fact]
        public void Register_RefusesATakenLoginName()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                b.Register("reg02", "pw123456");
                // A second registration with the same name is refused with -2, even with another
                // password.
                Assert.Contains("value:-2", b.Register("reg02", "other"));
            }
        }

        /// <summary>Each sign-up page checks the login name as it is typed (the Register proxy; the personal page its own, on the mobile).</summary>
        [Theory]
        [InlineData("SelraTra/Register.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/FenmerexRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/BelriraRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/LorririoRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/QuaderioRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/RalvarioRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/TorvevioRegister.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/Register_Cre.aspx", "SelraTra.Register", "value:")]
        [InlineData("SelraTra/RegisterPerson.aspx", "SelraTra.RegisterPerson", "Code:")]
        public void SignUpPages_CheckTheLoginNameAsTyped(string page, string type, string answer)
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // Substring(9) drops the nine characters of "SelraTra/", so
                // "SelraTra/Register_Cre.aspx" gives the name "chkRegister_Cre".
                string name = "chk" + page.Substring(9).Replace(".aspx", "");
                b.Register(name, "pw123456");
                string html = b.Get(page).Content.ReadAsStringAsync().Result;
                // The taken name must answer the page's prefix with 1, and the same name with "x"
                // added must answer it with 0.
                Assert.Contains(answer + "1", AccountClient.AjaxFromPage(b.Http, html, type, "ChkUser", name));
                Assert.Contains(answer + "0", AccountClient.AjaxFromPage(b.Http, html, type, "ChkUser", name + "x"));
            }
        }

        [Fact]
        public void Login_MemberDoorAndWrongPasswordGiveTheirOwnCodes()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                b.Register("reg03", "pw123456");
                using (AccountClient c = new AccountClient(_site))
                {
                    JObject r = c.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "reg03", "PassWord", "pw123456", "IsMember", "1");
                    // IsMember 1 with an account that is not a member and a wrong password both
                    // give -10, so only the Summary text tells the two apart.
                    Assert.Equal(-10, (int)r["Code"]);
                    Assert.Contains("还不是协会会员", (string)r["Summary"]);
                    r = c.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "reg03", "PassWord", "bad", "IsMember", "0");
                    Assert.Equal(-10, (int)r["Code"]);
                    Assert.Contains("密码输入错误超过", (string)r["Summary"]);
                    // Neither failed login may leave a session, so the member page still
                    // redirects.
                    Assert.Equal(HttpStatusCode.Redirect, c.Get("SelraTra/Password.aspx").StatusCode);
                }
            }
        }

        [Fact]
        public void ChangePassword_NeedsTheOldOne_ThenTheNewOneLogsIn()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                b.Register("reg04", "pw123456");
                b.Get("SelraTra/Password.aspx");
                // A wrong old password is refused with -1, and the right one saves the new
                // password with 0.
                Assert.Contains("value:-1", b.Ajax("SelraTra/", "SelraTra.Password", "Save", new { SaveString = AccountClient.SaveString("oldpassword", "wrong", "password", "x") }));
                Assert.Contains("value:0", b.Ajax("SelraTra/", "SelraTra.Password", "Save", new { SaveString = AccountClient.SaveString("oldpassword", "pw123456", "password", "newpw789") }));

                using (AccountClient c = new AccountClient(_site))
                {
                    // A fresh client proves that the new password logs in at Login.aspx (10).
                    Assert.Equal(10, (int)c.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "reg04", "PassWord", "newpw789", "IsMember", "0")["Code"]);
                    // Bll/Handler.ashx also accepts the new password with 1 and refuses the old
                    // one with 0.
                    Assert.Equal(1, (int)c.PostJson("Bll/Handler.ashx?Code=1", "UserName", "reg04", "PassWord", "newpw789")["Code"]);
                    Assert.Equal(0, (int)c.PostJson("Bll/Handler.ashx?Code=1", "UserName", "reg04", "PassWord", "pw123456")["Code"]);
                }
            }
        }
    }
}
