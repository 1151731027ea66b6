/*
 * Seeds two welfare items: a coupon with exactly one code, and an article with a file link.
 * Through the welfare ajax page it then checks that a member sees both, claims each once, and that
 * the single code leaves nothing for a second member. After the claims, the member's unclaimed
 * list is empty, and the claimed code and the article's introduction can be read back.
 */
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>Member welfare through Welfare/AjaxWelfare.aspx: list, claim a coupon code and an article, no second claim.</summary>
    [Collection("Site")]
    public class MemberWelfareTests
    {
        private readonly SiteFixture _site;

        public MemberWelfareTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_ClaimsCouponAndArticle_OnceEach()
        {
            CreditSite member = new CreditSite(_site, "welfare1");
            CreditSite late = new CreditSite(_site, "welfare2");
            // The coupon has type 0 and an end date, and the one code row inserted next is all
            // there is to hand out.
            string coupon = member.Scalar("INSERT INTO Register_Welfare (WelfareTitle,WelfareType,Introduction,EndDate) VALUES (N'体检优惠券',0,N'凭码九折','2099-12-31'); SELECT SCOPE_IDENTITY()").ToString();
            member.Scalar("INSERT INTO Register_WelfareCode (WelfareId,CodeString) VALUES (@p0,'TJ-0001')", coupon);
            string article = member.Scalar("INSERT INTO Register_Welfare (WelfareTitle,WelfareType,Introduction,FileUrl) VALUES (N'物业法规汇编',1,N'电子版','/upload/fg.pdf'); SELECT SCOPE_IDENTITY()").ToString();
            const string ajax = "SelraTra/Welfare/AjaxWelfare.aspx?method=";

            string list = member.Get(ajax + "GetWelfareList");
            Assert.Contains("体检优惠券", list);
            Assert.Contains("物业法规汇编", list);

            Assert.Contains("TJ-0001", member.Get(ajax + "GetWelfareById&welfareId=" + coupon));
            Assert.Contains("请勿重复领取", member.Get(ajax + "GetWelfareById&welfareId=" + coupon));
            // The second member asks after the only code is taken, so the page reports the welfare
            // as used up.
            Assert.Contains("福利领取完毕", late.Get(ajax + "GetWelfareById&welfareId=" + coupon));
            Assert.Contains("/upload/fg.pdf", member.Get(ajax + "GetWelfareById&welfareId=" + article));

            string after = member.Get(ajax + "GetWelfareList");
            Assert.Contains("\"NotGetList\":[]", after);
            Assert.Contains("\"CodeString\":\"TJ-0001\"", after);
            // The article's claim row is looked up to get the ID that GetIntroductionById takes;
            // the call must return the introduction text and nothing else.
            string getId = member.Scalar("SELECT ID FROM Register_WelfareGetCondition WHERE WelfareId=@p0 AND MemberId=@p1", article, member.MemberID).ToString();
            Assert.Equal("电子版", member.Get(ajax + "GetIntroductionById&welfareGetId=" + getId));
        }
    }
}
