using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;
using static Enterprise.Tests.Material.MaterialSite;

namespace Enterprise.Tests.Material
{
    [Collection("Site")]
    public class WelfareTests
    {
        private readonly SiteFixture _site;

        public WelfareTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void MemberWelfare_ListAndClaimCouponAndArticle()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            long coupon = Convert.ToInt64(Sql(_site, "INSERT INTO Register_Welfare (WelfareTitle, WelfareType, Introduction, EndDate, Status) VALUES (@p0, 0, '购书九折', '2099-01-01', 1); SELECT SCOPE_IDENTITY()", "礼券" + tag).Rows[0][0]);
            Sql(_site, "INSERT INTO Register_WelfareCode (WelfareId, CodeString) VALUES (@p0, @p1)", coupon, "CODE-" + tag);
            long article = Convert.ToInt64(Sql(_site, "INSERT INTO Register_Welfare (WelfareTitle, WelfareType, Introduction, FileUrl, Status) VALUES (@p0, 1, '政策解读', '/news/1.html', 1); SELECT SCOPE_IDENTITY()", "文章" + tag).Rows[0][0]);

            HttpClient first = NewClient(_site), second = NewClient(_site);
            Login(_site, first);
            Login(_site, second);
            Assert.Contains("<ul id=\"notGet\">", Get(first, "SelraTra/Welfare/MyWelfare.aspx"));
            Assert.Contains("\"WelfareTitle\":\"礼券" + tag + "\"", Get(first, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareList"));

            Assert.Contains("CODE-" + tag, Get(first, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + coupon));
            Assert.Contains("请勿重复领取", Get(first, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + coupon));
            // 券码只有一张：第二位会员领不到
            Assert.Contains("福利领取完毕", Get(second, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + coupon));
            Assert.Contains("/news/1.html", Get(first, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareById&welfareId=" + article));

            string list = Get(first, "SelraTra/Welfare/AjaxWelfare.aspx?method=GetWelfareList");
            Assert.Contains("\"CodeString\":\"CODE-" + tag + "\"", list);
            Assert.DoesNotContain("\"WelfareTitle\":\"文章" + tag + "\",\"WelfareType\":\"1\",\"IsOutDate\"", list);
            Assert.Contains("\"FileUrl\":\"/news/1.html\"", list);
        }
    }
}
