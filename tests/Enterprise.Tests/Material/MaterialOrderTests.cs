using System;
using System.Data;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;
using static Enterprise.Tests.Material.MaterialSite;

namespace Enterprise.Tests.Material
{
    [Collection("Site")]
    public class MaterialOrderTests
    {
        private readonly SiteFixture _site;

        public MaterialOrderTests(SiteFixture site)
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
        public void MemberCentre_OrderMaterial_ListsAndShowsIt()
        {
            HttpClient c = NewClient(_site);
            long member = Login(_site, c);
            long mid = AddMaterial(_site, "物业年鉴" + member, 80);

            Assert.Contains("物业年鉴" + member, Get(c, "SelraTra/Material/Default.aspx"));
            string saved = Save(c, mid, "");
            Assert.Contains("\"result\":100", saved);

            DataTable book = Sql(_site, "SELECT * FROM Register_MaterialOrderBook WHERE MemberID=@p0", member);
            Assert.Equal(1, book.Rows.Count);
            Assert.Equal(170m, Convert.ToDecimal(book.Rows[0]["PayPrice"]));
            Assert.Contains("张三", book.Rows[0]["BookList"].ToString());
            Assert.StartsWith("001", Sql(_site, "SELECT MemberServices FROM Register_Member WHERE ID=@p0", member).Rows[0][0].ToString());
            string bid = book.Rows[0]["ID"].ToString();

            string list = Get(c, "SelraTra/Material/Default.aspx");
            Assert.Contains("待审核", list);
            string view = Get(c, "SelraTra/Material/MaterialBookNews.aspx?bid=" + bid + "&mid=" + mid);
            Assert.Contains("\"ContactName\":\"张三\"", view);
            Assert.Contains("某物业公司", view);

            // 审核为待缴费（微信支付）后列表给出支付链接，订单不能再改
            Sql(_site, "UPDATE Register_MaterialOrderBook SET PayStatus=2 WHERE ID=@p0", long.Parse(bid));
            Assert.Contains("ZFwindow('" + bid + "'", Get(c, "SelraTra/Material/Default.aspx"));
            Assert.DoesNotContain("\"result\":100", Save(c, mid, bid));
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
            Assert.Equal(1L, Convert.ToInt64(Sql(_site, "SELECT IsDelete FROM Register_MaterialOrderBook WHERE ID=@p0", long.Parse(bid)).Rows[0][0]));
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

        [Fact]
        public void ShipmentTracking_ListsAndShowsParcels()
        {
            HttpClient c = NewClient(_site);
            long member = Login(_site, c);
            long id = Convert.ToInt64(Sql(_site, @"INSERT INTO Register_ExpressRecord (MemberID, Title, ExpressNo, ExpressCompany, ExpressDate, SendName, AcceptName, AcceptAddress, Content, CreateDate)
                VALUES (@p0, '年鉴一本', 'SF20260105', '顺丰', '2026-01-05', '协会', '张三', '某路1号', '请查收', GETDATE()); SELECT SCOPE_IDENTITY()", member).Rows[0][0]);

            string list = Get(c, "SelraTra/Material/MailList.aspx?id=" + member);
            Assert.Contains("SF20260105", list);
            Assert.Contains("MailDetail.aspx?id=" + id, list);
            string detail = Get(c, "SelraTra/Material/MailDetail.aspx?id=" + id);
            Assert.Contains("<span name=\"spanNo\">SF20260105</span>", detail);
            Assert.Contains("某路1号", detail);
        }
    }
}
