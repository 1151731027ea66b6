using System;
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>A member orders a publication in the member centre (Material/*), sees the order, and deletes it while unconfirmed.</summary>
    [Collection("Site")]
    public class MaterialOrderTests
    {
        private readonly SiteFixture _site;

        public MaterialOrderTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_OrdersMaterial_ListsAndDeletesUnconfirmedOrder()
        {
            CreditSite member = new CreditSite(_site, "material1");
            string mid = member.Scalar(@"INSERT INTO Register_MaterialOrder (MaterialName,MaterialTitle,MaterialYear,UnitPrice,Postage,PostType,LimitDate,Status)
                VALUES (N'物业管理年鉴',N'年鉴','2024',120,10,1,'2099-12-31',1); SELECT SCOPE_IDENTITY()").ToString();

            Assert.Contains("物业管理年鉴", member.Get("SelraTra/Material/Default.aspx"));
            Assert.Contains("物业管理年鉴", member.Get("SelraTra/Material/MaterialBookNews.aspx?mid=" + mid));

            string books = "<Root><Items><MailType>2</MailType><MailPrice>10</MailPrice><ContactName>张三</ContactName><MailAddress>杭州市西湖区</MailAddress>"
                + "<Item><Book SMoth=\"2024-01\" EMoth=\"2024-12\" BookNum=\"2\" BookSum=\"240\" /></Item></Items></Root>";
            string save = member.Post("SelraTra/Material/MaterialBookNews.aspx?method=save", "ID", "", "MaterialOrderID", mid,
                "txtCompanyName", "西湖物业", "txtEMail", "a@b.cn", "txtPayDate", "2024-03-01", "txtTransName", "西湖物业", "rdoTransWay", "1",
                "txtContactName", "张三", "txtMobile", "13800000000", "txtPhone", "", "rdoIsBill", "0", "BookNum", "2", "PayPrice", "250",
                "BookList", COSystemLib.Base.PublicFunction.escape(COSystemLib.Base.PublicFunction.escape(books)), "BillList", "");
            Assert.Contains("\"result\":100", save);
            string bid = member.Scalar("SELECT ID FROM Register_MaterialOrderBook WHERE MemberID=@p0", member.MemberID).ToString();

            string list = member.Get("SelraTra/Material/Default.aspx");
            Assert.Contains("待审核", list);
            Assert.Contains("250", list);
            string order = member.Get("SelraTra/Material/MaterialBookNews.aspx?mid=" + mid + "&bid=" + bid);
            Assert.Contains("2024-12", order);
            Assert.Contains("杭州市西湖区", order);

            // 确认缴费后不能删除
            member.Scalar("UPDATE Register_MaterialOrderBook SET PayStatus=1 WHERE ID=@p0", bid);
            Assert.Contains("不能删除", member.Post("SelraTra/Material/MaterialDetail.aspx", "method", "del", "id", bid));
            member.Scalar("UPDATE Register_MaterialOrderBook SET PayStatus=0 WHERE ID=@p0", bid);
            Assert.Contains("\"code\":100", member.Post("SelraTra/Material/MaterialDetail.aspx", "method", "del", "id", bid));
            Assert.Equal(0, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM Register_MaterialOrderBook WHERE ID=@p0", bid)));
        }
    }
}
