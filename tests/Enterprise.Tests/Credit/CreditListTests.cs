using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>The member's credit grade declarations (Credit/Default: list, delete while filling in) and the collection notice (Credit/Show).</summary>
    [Collection("Site")]
    public class CreditListTests
    {
        private readonly SiteFixture _site;

        public CreditListTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SeesNoticeAndOwnDeclarations_DeletesOneInProgress()
        {
            CreditSite member = new CreditSite(_site, "gradelist1");
            string resourceId = member.Scalar("INSERT INTO WEB_Resource (KindID,Title,Content,TypeID,MemberType) VALUES ('10600115',N'2025 信用等级信息采集',N'请如实填报',1,'0'); UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL; SELECT ID FROM WEB_Resource WHERE ID=SCOPE_IDENTITY()").ToString();
            string notice = member.Get("SelraTra/Credit/Show.aspx?ResourceID=" + resourceId);
            Assert.Contains("请如实填报", notice);
            Assert.Contains("value=\"同意\"", notice);

            string basic = CreditSite.SendAsScript(PageForm.Get(member.Client, "SelraTra/Credit/creditregisterfirst.aspx").Set("CompanyName", "良渚物业"), "post\\(\"(\\?method=save)\"");
            string activityId = Regex.Match(basic, "\"ActivityID\":(\\d+)").Groups[1].Value;
            member.Scalar("UPDATE Register_WebResourceActivity SET ResourceID=@p0 WHERE ID=@p1", resourceId, activityId);

            string list = member.Get("SelraTra/Credit/Default.aspx");
            Assert.Contains("2025 信用等级信息采集", list);
            Assert.Contains("填报中", list);
            Assert.Contains("DelActivityInfo(this," + activityId, list);
            // 已有申报时公告页给出修改入口
            Assert.Contains("我要修改", member.Get("SelraTra/Credit/Show.aspx?ResourceID=" + resourceId));

            string del = PageForm.Script(list, "x.open\\(\"POST\", \"(\\?method=del)\"\\)").Groups[1].Value;
            Assert.Contains("\"code\":100", member.Post("SelraTra/Credit/Default.aspx" + del, "ID", activityId));
            Assert.Equal(0L, System.Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM Register_CreditBasic WHERE WebResourceActivityID=@p0", activityId)));
            Assert.DoesNotContain("良渚物业", member.Get("SelraTra/Credit/Default.aspx"));
        }
    }
}
