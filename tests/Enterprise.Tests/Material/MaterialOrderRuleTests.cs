using System;
using System.Data;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;
using static Enterprise.Tests.Material.MaterialSite;

namespace Enterprise.Tests.Material
{
    [Collection("Site")]
    public class MaterialOrderRuleTests
    {
        private readonly SiteFixture _site;

        public MaterialOrderRuleTests(SiteFixture site)
        {
            _site = site;
        }

        private const string Book = "<Root><Items><MailType>2</MailType><MailPrice>10.00</MailPrice><PostCode>100000</PostCode><EachPrice>160.00</EachPrice>"
            + "<ContactName>张三</ContactName><ContactMobile>13800000000</ContactMobile><MailAddress>某路1号</MailAddress>"
            + "<Item><Book SMoth=\"2026-01\" EMoth=\"2026-12\" BookNum=\"2\" BookSum=\"2\" /></Item></Items></Root>";

        private string Save(HttpClient c, long mid, string id)
        {
            return Post(c, "SelraTra/Material/MaterialBookNews.aspx?method=save", "ID", id, "MaterialOrderID", mid.ToString(),
                "txtCompanyName", "某物业公司", "txtEMail", "a@b.cn", "txtPayDate", "2026-01-02", "txtTransName", "李四", "rdoTransWay", "3",
                "txtContactName", "张三", "txtMobile", "13800000000", "txtPhone", "010-1", "rdoIsBill", "0", "BookNum", "2", "PayPrice", "170.00",
                "BookList", Escape(Escape(Book)), "BillList", Escape(Escape("<Root/>")));
        }

        [Fact]
        public void MemberCentre_OtherMembersOrderIsRefused_AndOwnDraftCanBeDeleted()
        {
            HttpClient owner = NewClient(_site), other = NewClient(_site);
            Login(_site, owner);
            Login(_site, other);
            long mid = AddMaterial(_site, "法规汇编", 50);
            Assert.Contains("\"result\":100", Save(owner, mid, ""));
            string bid = Sql(_site, "SELECT MAX(ID) FROM Register_MaterialOrderBook").Rows[0][0].ToString();

            Assert.Contains("订单不存在", Get(other, "SelraTra/Material/MaterialBookNews.aspx?bid=" + bid + "&mid=" + mid));
            Assert.Contains("订单不存在", Post(other, "SelraTra/Material/MaterialDetail.aspx", "method", "del", "id", bid));
            Assert.Contains("\"code\":100", Post(owner, "SelraTra/Material/MaterialDetail.aspx", "method", "del", "id", bid));
            Assert.Equal(0, Sql(_site, "SELECT ID FROM Register_MaterialOrderBook WHERE ID=@p0", long.Parse(bid)).Rows.Count);
        }

        [Fact]
        public void Association_MaterialBook_SavesOrder()
        {
            HttpClient c = NewClient(_site);
            long member = Login(_site, c);
            long mid = AddMaterial(_site, "会员手册", 30);
            Assert.Contains("会员手册", Get(c, "SelraTra/Association/MaterialBook.aspx?mid=" + mid));
            string r = Post(c, "SelraTra/Association/MaterialBook.aspx?method=save", "ID", "", "MaterialOrderID", mid.ToString(),
                "txtCompanyName", "某公司", "txtPhone", "010", "txtContactName", "王五", "txtContactMobile", "139", "txtEMail", "w@x.cn",
                "txtPayDate", "", "txtTransName", "", "rdoTransWay", "1", "txtBillTitle", "某公司", "rdoIsBill", "1", "BookNum", "3", "PayPrice", "90",
                "BookList", Escape(Escape("<Root><Items><MailType>3</MailType><MailPrice>0</MailPrice><PostCode></PostCode><EachPrice>90</EachPrice><ContactName>王五</ContactName><ContactMobile>139</ContactMobile><MailAddress>自提</MailAddress><BookNum>3</BookNum></Items></Root>")));
            Assert.Contains("\"Code\":100", r);
            DataTable book = Sql(_site, "SELECT * FROM Register_MaterialOrderBook WHERE MemberID=@p0", member);
            Assert.Equal("某公司", book.Rows[0]["BillTitle"]);
            Assert.Contains("王五", Get(c, "SelraTra/Association/MaterialBook.aspx?mid=" + mid + "&bid=" + book.Rows[0]["ID"]));
        }

    }
}
