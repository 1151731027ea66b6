/*
 * Walks a member through the credit platform pages the way a browser would, taking link targets
 * from the served HTML rather than building them. The first test seeds a notice and a report
 * directly in the database, views the home page and the notice, and follows the notice's fill-in
 * link to the report's fill index. After a pre-report row is added, it also follows the matching
 * link from the enterprise centre. The second test logs in on the real login page with its own
 * cookie-bearing HttpClient. It reads the check code from a cookie, posts the form where the
 * page's script would, and follows the redirect and the centre link.
 */
using System;
using System.Net;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform pages on their masters: the login page, the fill index of a member's report reached from its notice and the enterprise centre, the home page and a notice.</summary>
    [Collection("Site")]
    public class CreditPlatformPagesTests
    {
        private readonly SiteFixture _site;

        public CreditPlatformPagesTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void FillIndex_FindsMembersReport_AndNoticeShows()
        {
            CreditSite member = new CreditSite(_site, "fillidx1");
            // The trailing UPDATE sets ResourceID to ID on every row that still lacks one.
            // SCOPE_IDENTITY returns the new notice's ID, which the test then uses both as NewsID
            // and as resourceid.
            string resourceId = member.Scalar(@"INSERT INTO WEB_Resource (KindID,TypeID,Title,Content,PublicDate,MemberType,Status,StartDate,LimitDay,Hits) VALUES ('106101',1,N'2026信用上报通知',N'请按时上报',GETDATE(),'0',1,DATEADD(dd,-1,GETDATE()),0,0)
                UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)").ToString();
            // This report row belongs to the member and the notice; its company name is what the
            // fill index must show.
            member.Scalar("INSERT INTO CreditReportingMain (ResourceID,CreateMemberID,CompanyName,ReportingStatus,ProjectNum,CreateDate) VALUES (@p0,@p1,N'富春物业',4,3,GETDATE())", resourceId, member.MemberID);

            Assert.Contains("在线考试", member.Get("SelraTra/NorsalixCreditPlatform/HomePage.aspx"));
            string notice = member.Get("SelraTra/NorsalixCreditPlatform/NewInfoContent.aspx?NewsClassID=106101&NewsID=" + resourceId);
            Assert.Contains("通知公告", notice);
            Assert.Contains("请按时上报", notice);
            // Hits was inserted as 0, so a count of 1 means the single notice view above was
            // counted exactly once.
            Assert.Equal(1, System.Convert.ToInt32(member.Scalar("SELECT Hits FROM WEB_Resource WHERE ID=@p0", resourceId)));

            // 通知的“填报信用信息”打开会员这次上报的各部分
            string page = member.Get("SelraTra/NorsalixCreditPlatform/" + PageForm.Script(notice, "<a href=\"(FillIndex.aspx\\?id=0&resourceid=" + resourceId + ")\">填报信用信息</a>").Groups[1].Value);
            Assert.Contains("富春物业", page);
            Assert.Contains("2026信用上报通知", page);
            Assert.Contains("企业中心", page);
            // Section links on the fill index must carry the report's numeric id alongside the
            // resourceid.
            PageForm.Script(page, "<a href=\"CreditInfoOwnerSatisfaction.aspx\\?id=\\d+&resourceid=" + resourceId + "\">业主满意度</a>");

            // 预填报通过后，企业中心列出的上报也打开它
            member.Scalar("INSERT INTO CreditPreReporting (CreateMemberID,CompanyName,ReportingStatus,CreateDate) VALUES (@p0,N'富春物业',2,GETDATE())", member.MemberID);
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE ResourceID=@p0", resourceId).ToString();
            string center = member.Get("SelraTra/NorsalixCreditPlatform/CreditCenter.aspx");
            // The centre's link must name both this report's ID and its resource; following it has
            // to show the company.
            Assert.Contains("富春物业", member.Get("SelraTra/NorsalixCreditPlatform/" + PageForm.Script(center, "<a href=\"(FillIndex.aspx\\?id=" + mainId + "&resourceid=" + resourceId + ")\">").Groups[1].Value));
        }

        [Fact]
        public void Member_LogsInOnLoginPage_AndReachesEnterpriseCentre()
        {
            // Only the construction is needed here, for the platlogin1 member used below; its own
            // client is never used, and the test logs in with a fresh one.
            new CreditSite(_site, "platlogin1");
            // A separate cookie container lets the test read the check-code cookie that the image
            // request sets.
            CookieContainer cookies = new CookieContainer();
            HttpClient browser = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(_site.BaseUrl) };
            const string dir = "SelraTra/NorsalixCreditPlatform/";
            PageForm login = PageForm.Get(browser, dir + "Login.aspx", "//form[@id='loginForm']");
            // Fetching the check image sets the LastCHKCODE cookie; the image itself is discarded.
            browser.GetAsync(login.Doc.GetElementbyId("checkImg").GetAttributeValue("src", "").TrimStart('/')).Result.Dispose();
            // The cookie value is decrypted with the library's Decrypt to get the code a user
            // would type.
            string code = COSystemLib.Base.PublicFuction.Decrypt(cookies.GetCookies(new Uri(_site.BaseUrl))["LastCHKCODE"].Value);
            login.Set("UserName", "platlogin1").Set("PassWord", "abc12345").Set("CheckCode", code);
            // The query string is built from the page's script: "?Code=" followed by the digit the
            // login button passes to login(). The post therefore goes to the same URL the
            // browser's would.
            string send = PageForm.Script(login.Html, "x.open\\(\"POST\", \"(\\?Code=)\" \\+ code\\)").Groups[1].Value
                + PageForm.Script(login.Html, "value=\"登录\" onclick=\"login\\(this.form, (\\d)\\)\"").Groups[1].Value;
            // "Code":11 is the reply the page's script treats as a successful login.
            using (HttpResponseMessage r = browser.PostAsync(dir + "Login.aspx" + send, new FormUrlEncodedContent(login.Fields)).Result)
                Assert.Contains("\"Code\":11", r.Content.ReadAsStringAsync().Result);

            // The redirect target is read from the script's Code 11 branch rather than hard-coded.
            string home = browser.GetStringAsync(dir + PageForm.Script(login.Html, "if \\(r.Code == 11\\) location.href = \"(HomePage.aspx)\"").Groups[1].Value).Result;
            string center = browser.GetStringAsync(dir + PageForm.Script(home, "<a href=\"(CreditCenter.aspx)\">企业中心</a>").Groups[1].Value).Result;
            // A fresh member with no pre-report sees 尚未预填报 in the centre.
            Assert.Contains("尚未预填报", center);
        }
    }
}
