/*
 * Tests what a logged-in member sees on the home pages. The first test seeds a declaration row for
 * the member, checks that home shows it, deletes it through the page's own row action and checks
 * that logout and a new login restore access. The theory seeds a meeting, a news item and an
 * online-service code for each association home page and looks for them in the HTML. All seed data
 * is written with direct SQL through the client.
 */
using System.Net;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Accounts
{
    [Collection("Site")]
    public class MemberHomeTests
    {
        private readonly SiteFixture _site;

        public MemberHomeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void RegisteredMember_ReachesHome_SeesAndDeletesOwnDeclaration()
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // Before registration there is no session, so home redirects.
                Assert.Equal(HttpStatusCode.Redirect, b.Get("SelraTra/Default.aspx").StatusCode);
                b.Register("home01", "pw123456");
                object memberId = b.Sql("SELECT ID FROM Register_Member WHERE RegisterID='home01'");
                // The row is tied to the new member through the ID read above, and its unique
                // title lets the test find it, check it on the page and count it after deletion.
                b.Sql("INSERT INTO Register_WebResourceActivity (ResourceID,MemberID,TypeID,Title,Status,CreateDate) VALUES (0," + memberId + ",1,'诚信申报home01',0,GETDATE())");
                object id = b.Sql("SELECT ID FROM Register_WebResourceActivity WHERE Title='诚信申报home01'");

                string home = b.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result;
                Assert.Contains("单位home01", home);
                Assert.Contains("诚信申报home01", home);

                // The row action "hasproject" must answer "0" for this row, and "del" must then
                // answer JSON Code 100 and remove the row from the table.
                Assert.Equal("0", Activity.ActivitySite.RowAction(b.Http, "SelraTra/", home, "hasproject", id));
                JObject del = JObject.Parse(Activity.ActivitySite.RowAction(b.Http, "SelraTra/", home, "del", id));
                Assert.Equal(100, (int)del["Code"]);
                Assert.Equal(0, System.Convert.ToInt32(b.Sql("SELECT COUNT(*) FROM Register_WebResourceActivity WHERE Title='诚信申报home01'")));

                // The member menu must also appear on the association member search page.
                Assert.Contains("LeftMenu1_MenuList", b.Get("SelraTra/Association/MemberSearch.aspx").Content.ReadAsStringAsync().Result);

                b.Get("SelraTra/LoginOut.aspx");
                // After logout home redirects again, and a new login at Login.aspx (Code 10)
                // brings back the member name.
                Assert.Equal(HttpStatusCode.Redirect, b.Get("SelraTra/Default.aspx").StatusCode);
                Assert.Equal(10, (int)b.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "home01", "PassWord", "pw123456", "IsMember", "0")["Code"]);
                Assert.Contains("单位home01", b.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result);
            }
        }

        [Theory]
        [InlineData("SelraTra/Default_Cre.aspx")]
        [InlineData("SelraTra/LorririoDefault.aspx")]
        [InlineData("SelraTra/FenmerexDefault.aspx")]
        [InlineData("SelraTra/BelriraDefault.aspx")]
        [InlineData("SelraTra/TorvevioDefault.aspx")]
        [InlineData("SelraTra/QuaderioDefault.aspx")]
        [InlineData("SelraTra/RalvarioDefault.aspx")]
        public void AssociationHomePages_ShowMeetings_NewsAndTheOnlineService(string home)
        {
            using (AccountClient b = new AccountClient(_site))
            {
                // The hex hash of the page path gives each home page its own account and seed
                // titles.
                string name = "home" + home.GetHashCode().ToString("x");
                b.Register(name, "pw123456");
                // The second statement fills ResourceID from ID for the new row. The meeting runs
                // from one day ago to nine days ahead, so it is current when the page is loaded.
                b.Sql("INSERT INTO WEB_Resource (KindID,Title,Status,StartDate,EndDate) VALUES ('10600103',N'会议" + name + "',1,DATEADD(day,-1,GETDATE()),DATEADD(day,9,GETDATE())) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");
                b.Sql("INSERT INTO WEB_Resource (KindID,Title,Status) VALUES ('2010',N'声音" + name + "',1) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL");
                // The online-service row links the login name to the code "KF" plus the name, and
                // that code must appear on the page.
                b.Sql("INSERT INTO Register_QuestionUser (RegisterID,CodeId) VALUES ('" + name + "','KF" + name + "')");

                string page = b.Get(home).Content.ReadAsStringAsync().Result;
                Assert.Contains("会议" + name + "</a>", page);
                Assert.Contains("声音" + name + "</a>", page);
                Assert.Contains("KF" + name, page);
            }
        }
    }
}
