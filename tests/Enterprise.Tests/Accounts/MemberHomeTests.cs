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
                Assert.Equal(HttpStatusCode.Redirect, b.Get("SelraTra/Default.aspx").StatusCode);
                b.Register("home01", "pw123456");
                object memberId = b.Sql("SELECT ID FROM Register_Member WHERE RegisterID='home01'");
                b.Sql("INSERT INTO Register_WebResourceActivity (ResourceID,MemberID,TypeID,Title,Status,CreateDate) VALUES (0," + memberId + ",1,'诚信申报home01',0,GETDATE())");
                object id = b.Sql("SELECT ID FROM Register_WebResourceActivity WHERE Title='诚信申报home01'");

                string home = b.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result;
                Assert.Contains("单位home01", home);
                Assert.Contains("诚信申报home01", home);

                Assert.Equal("0", b.Get("SelraTra/Default.aspx?method=hasproject&typeId=1&id=" + id).Content.ReadAsStringAsync().Result);
                JObject del = JObject.Parse(b.Get("SelraTra/Default.aspx?method=del&typeId=1&id=" + id).Content.ReadAsStringAsync().Result);
                Assert.Equal(100, (int)del["Code"]);
                Assert.Equal(0, System.Convert.ToInt32(b.Sql("SELECT COUNT(*) FROM Register_WebResourceActivity WHERE Title='诚信申报home01'")));

                b.Get("SelraTra/LoginOut.aspx");
                Assert.Equal(HttpStatusCode.Redirect, b.Get("SelraTra/Default.aspx").StatusCode);
                Assert.Equal(10, (int)b.PostJson("SelraTra/Login.aspx?Code=1", "UserName", "home01", "PassWord", "pw123456", "IsMember", "0")["Code"]);
                Assert.Contains("单位home01", b.Get("SelraTra/Default.aspx").Content.ReadAsStringAsync().Result);
            }
        }
    }
}
