/*
 * Checks that each home page shows articles of the kinds it binds; the articles are added here to
 * fixed kind IDs. Sections are found by their repeater's element id, and each regex may not cross
 * the next repeater id, so a title must fall inside the named section. Several tests also check
 * that a logged-in member's 会员中心 link opens. HfMemberDefault changes the association type to see
 * Default.aspx redirect, and restores it in finally.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class PortalHomeTests
    {
        private readonly SiteFixture _site;

        public PortalHomeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void RCenterDefaultNorsalix_ShowsItsKinds()
        {
            PortalData.AddNews(_site, "108330", "数据分析新");
            PortalData.AddNews(_site, "108300", "研究报告新", "报告正文开头");

            string html = _site.Client.GetStringAsync("RCenterDefault_norsalix.aspx").Result;
            // From the b_rptAnalysis id, the match must reach 数据分析新 without crossing any id
            // starting with b_R or b_r.
            Assert.Matches("(?s)id=\"b_rptAnalysis\">(?:(?!b_R|b_r).)*数据分析新", html);
            Assert.Contains("报告正文开头", html);
        }

        [Fact]
        public void CreDefault_ShowsCreditNewsAndRatedCompaniesAndProjects()
        {
            PortalData.AddNews(_site, "3310", "信用政策新");
            // An article titled 2099; its ID links the rating row below, and its title is expected
            // after the rating, as in "AAA+ 2099".
            long year = PortalData.AddNews(_site, "3398", "2099");
            // Each INSERT's SCOPE_IDENTITY links the next row: first the activity, then the
            // developer, then the project.
            PortalData.Run(_site, @"INSERT INTO Register_WebResourceActivity (MemberID, ResourceID, Status, FinalTotal, CreRank) VALUES (1, @p0, 5, 99, N'AAA+')
                INSERT INTO Register_CompanyDeveloperInfo (MemberID, WebResourceActivityID, CompanyName) VALUES (1, SCOPE_IDENTITY(), N'评级开发公司')
                INSERT INTO Register_CompanyProject (developId, ProjectName, status) VALUES (SCOPE_IDENTITY(), N'评级项目', 1)", year);

            string html = _site.Client.GetStringAsync("CreDefault.aspx").Result;
            Assert.Matches("(?s)id=\"b_rpt3310\">(?:(?!b_rpt).)*信用政策新", html);
            Assert.Matches("(?s)id=\"b_rptXMXX\">(?:(?!b_rpt).)*评级项目</a> 评级开发公司", html);
            Assert.Matches("(?s)id=\"b_rptCMagazine\">(?:(?!b_rpt).)*评级开发公司</a> AAA\\+ 2099", html);
            AssertMemberCentreOpens("CreDefault.aspx");
        }

        [Fact]
        public void Index_ShowsHangzhouLinksAndMenuWithSubmenus()
        {
            // The sections come from a 5-minute cache that the site's first request ("/" serves
            // Index.aspx) fills; the link list and the menu are read on every request.
            PortalData.AddNews(_site, "9906", "杭州链接新");

            string html = _site.Client.GetStringAsync("Index.aspx").Result;
            Assert.Contains("id=\"b_Repeater12\"", html);
            Assert.Contains("杭州链接新", html);
            // The 政策法规 menu entry must be followed by a sub list that holds 行业法规 before that list
            // closes.
            Assert.Matches("(?s)990205\">政策法规</a>\\s*<ul class=\"sub\">(?:(?!</ul>).)*99020501\">行业法规", html);
        }

        [Fact]
        public void HfMemberDefault_ShowsHefeiSectionsAndDefaultSendsHefeiThere()
        {
            PortalData.AddNews(_site, "1022", "合肥行业新");
            PortalData.AddNews(_site, "10600155", "合肥培训新");

            string html = _site.Client.GetStringAsync("HfMember/Default.aspx").Result;
            Assert.Matches("(?s)id=\"b_rptTopic_top\">(?:(?!b_rpt).)*合肥行业新", html);
            Assert.Matches("(?s)id=\"b_rpt10600155\">(?:(?!b_rpt).)*合肥培训新", html);

            // With association type 10, Default.aspx is expected to redirect to
            // HfMember/Default.aspx; finally puts the earlier value back so the other tests see
            // the site unchanged.
            string old = PortalData.SetRegType(_site, "10");
            try
            {
                using (var r = _site.Client.GetAsync("Default.aspx").Result)
                    Assert.EndsWith("/HfMember/Default.aspx", r.Headers.Location.OriginalString);
            }
            finally
            {
                PortalData.SetRegType(_site, old);
            }
            AssertMemberCentreOpens("HfMember/Default.aspx");
        }

        [Fact]
        public void DefaultJn_ShowsTopAndRestOfEachSectionAndMemberLinks()
        {
            // A day older, so it drops from the top slot into the rest list.
            PortalData.AddNews(_site, "1203", "济南动态旧", "", 1);
            PortalData.AddNews(_site, "1203", "济南动态新");
            PortalData.AddNews(_site, "1013", "济南会员单位");

            string html = _site.Client.GetStringAsync("Default_Jn.aspx").Result;
            Assert.Matches("(?s)id=\"b_rptTopic_top\">(?:(?!b_rpt).)*济南动态新", html);
            Assert.Matches("(?s)id=\"b_rptTopic\">(?:(?!b_rpt).)*济南动态旧", html);
            Assert.Contains("济南会员单位", html);
            AssertMemberCentreOpens("Default_Jn.aspx");
        }

        [Fact]
        public void Default_ShowsNewsOfTheKindsItBindsAndTheVoiceTicker()
        {
            // Sections read through getNewsByTypeID are not cached, unlike the GetTopAll ones.
            PortalData.AddNews(_site, "2060", "系统公告新");
            PortalData.AddNews(_site, "503010", "工作动态新");
            PortalData.AddNews(_site, "2010", "协会声音新");

            string html = _site.Client.GetStringAsync("Default.aspx").Result;
            Assert.Matches("(?s)id=\"b_rptlishigonggao\">(?:(?!b_rpt).)*系统公告新", html);
            Assert.Matches("(?s)id=\"b_rpt503010\">(?:(?!b_rpt).)*工作动态新", html);
            Assert.Contains("协会声音新", html);
            Assert.Contains("证书查询", html);
        }

        [Fact]
        public void FacDefault_ShowsNewsOfEachKindAndSlideImages()
        {
            PortalData.AddNews(_site, "9070", "设施政策新");
            PortalData.AddNews(_site, "9010", "设施轮播新");

            string html = _site.Client.GetStringAsync("FacDefault.aspx").Result;
            Assert.Contains("设施政策新", html);
            Assert.Contains("设施轮播新", html);
        }

        [Fact]
        public void RCenterDefault_ShowsSectionsByPositionAndTheIntroText()
        {
            PortalData.AddNews(_site, "108320", "政策法规新");
            PortalData.AddNews(_site, "108200", "中心简介", "简介正文新");
            PortalData.AddNews(_site, "501090", "资本市场新");

            string html = _site.Client.GetStringAsync("RCenterDefault.aspx").Result;
            // Here '.' stops at line ends, so the title must be on the id's line or the next line
            // that has text.
            Assert.Matches("id=\"b_rptPRegulations\">.*\\s*.*政策法规新", html);
            Assert.Contains("简介正文新", html);
            Assert.Contains("资本市场新", html);
        }

        /// <summary>A logged-in member's 会员中心 link on the site's top bar opens the member centre.</summary>
        private void AssertMemberCentreOpens(string home)
        {
            using (var member = new Membership.Member(_site))
            {
                // Takes the link's path after the leading '/'; the member's client then requests
                // it, and it must answer 200.
                string centre = System.Text.RegularExpressions.Regex.Match(member.Get(home), "href=\"/([^\"]+)\">会员中心").Groups[1].Value;
                Assert.StartsWith("SelraTra/", centre);
                using (var r = member.Client.GetAsync(centre).Result)
                    Assert.Equal(System.Net.HttpStatusCode.OK, r.StatusCode);
            }
        }
    }
}
