/*
 * Seeds one rating title with two rated companies and queries them through the single-company page
 * and the filtered list page. The second company's name starts with the first's, so each page must
 * tell them apart.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class StarRatingQueryTests
    {
        private readonly SiteFixture _site;

        public StarRatingQueryTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void StarRating_FoundByCompanyAndByYearAndLevel()
        {
            object title = PortalData.Run(_site, "INSERT INTO Register_MemberLevelTitle (Title) VALUES (N'星级查询年度'); SELECT SCOPE_IDENTITY()");
            PortalData.Run(_site, @"INSERT INTO Register_MemberLevel (TitleID, CompanyName, MemberLevel, EvaluateDate, CertificateNo, CompanyInfo, Status) VALUES (@p0, N'星级查询物业', N'五星级物业服务企业', '2024-06-01', 'XJ001', N'星级单位简介', 1);
                INSERT INTO Register_MemberLevel (TitleID, CompanyName, MemberLevel, EvaluateDate, CertificateNo, Status) VALUES (@p0, N'星级查询物业二', N'四星级物业服务企业', '2024-06-01', 'XJ002', 1)", title);

            string one = _site.Client.GetStringAsync("SearchMemberLevel.aspx?MemberName=" + Uri.EscapeDataString("星级查询物业")).Result;
            Assert.Contains("星级单位简介", one);
            Assert.Contains("XJ001", one);
            // The single page shows only the company searched by its full name, even though the
            // other name begins with it.
            Assert.DoesNotContain("XJ002", one);

            // A partial name matches both companies, and the level filter leaves only XJ002. The
            // end date equals its evaluate date, so the range must include that day.
            string list = _site.Client.GetStringAsync("SearchMemberLevelList.aspx?MemberName=" + Uri.EscapeDataString("星级查询") + "&MemberLevelType=" + title
                + "&MemberLevel=" + Uri.EscapeDataString("四星级物业服务企业") + "&EvaluateBeginDate=2024-01-01&EvaluateEndDate=2024-06-01").Result;
            Assert.Contains("XJ002", list);
            Assert.DoesNotContain("XJ001", list);
        }
    }
}
