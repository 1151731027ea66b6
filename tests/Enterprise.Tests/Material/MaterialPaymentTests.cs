using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>Paying a material order with a WeChat Native QR (SelraTra/Material/MaterialPayment): the QR carries the order's code URL, and the order stays unpaid.</summary>
    [Collection("Site")]
    public class MaterialPaymentTests
    {
        private readonly SiteFixture _site;

        public MaterialPaymentTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void PaymentPage_ShowsQrForOrder_OrderStaysUnpaid()
        {
            CreditSite member = new CreditSite(_site, "wxpay1");
            string mid = member.Scalar("INSERT INTO Register_MaterialOrder (MaterialName,UnitPrice,Postage,PostType,Status) VALUES (N'行业白皮书',80,0,1,1); SELECT SCOPE_IDENTITY()").ToString();
            string bid = member.Scalar(@"INSERT INTO Register_MaterialOrderBook (MaterialOrderID,MemberID,CompanyName,TransWay,BookNum,PayPrice,PayStatus,Status)
                VALUES (@p0,@p1,N'滨江物业',3,1,80,2,0); SELECT SCOPE_IDENTITY()", mid, member.MemberID).ToString();

            string page = member.Get("SelraTra/Material/MaterialPayment.aspx?bid=" + bid + "&mid=" + mid);
            Assert.Contains("行业白皮书", page);
            Assert.Contains("滨江物业", page);
            Assert.Contains("MakeQRCode.aspx?data=weixin%3a%2f%2fwxpay%2fbizpayurl%3fpr%3d1057" + bid.PadLeft(6, '0'), page);

            // 待缴费且在线支付的订单可支付，支付状态仍为未支付
            Assert.Contains("ZFwindow('" + bid + "'", member.Get("SelraTra/Material/Default.aspx"));
            Assert.Equal("0", member.Get("SelraTra/Material/Default.aspx?method=getstatus&id=" + bid));
        }
    }
}
