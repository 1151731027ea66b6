/*
 * Walks one member-centre order of a publication from creation to deletion. A
 * Register_MaterialOrder row is inserted directly, ordered through MaterialBookNews.aspx, found in
 * the list and on its own page, then deleted through MaterialDetail.aspx. The database is checked
 * between steps for the computed price and the invoice title. The payment status is set directly
 * to show deletion is refused once payment is confirmed and allowed again when it is not.
 */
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
            // SCOPE_IDENTITY returns the new row's ID, which is the mid parameter of every page
            // below.
            string mid = member.Scalar(@"INSERT INTO Register_MaterialOrder (MaterialName,MaterialTitle,MaterialYear,UnitPrice,Postage,PostType,LimitDate,Status)
                VALUES (N'物业管理年鉴',N'年鉴','2024',120,10,1,'2099-12-31',1); SELECT SCOPE_IDENTITY()").ToString();
            Assert.Contains("物业管理年鉴", member.Get("SelraTra/Material/Default.aspx"));

            PageForm order = MaterialSite.BookForm(member.Client, "SelraTra/Material/MaterialBookNews.aspx?mid=" + mid, "txtCompanyName", "西湖物业", "txtContactName", "张三",
                "txtMobile", "13800000000", "Num", "2", "SelMoth111", "2024年\"一月\"", "MailType1", "2", "MailContactName", "张三", "MailAddress", "杭州市西湖区", "rdoIsBill", "1", "BillTitle", "西湖物业有限公司");
            Assert.Contains("\"result\":100", order.SubmitForText());
            string bid = member.Scalar("SELECT ID FROM Register_MaterialOrderBook WHERE MemberID=@p0", member.MemberID).ToString();
            // 250 is two copies at the inserted UnitPrice of 120 plus the Postage of 10.
            Assert.Equal(250m, Convert.ToDecimal(member.Scalar("SELECT PayPrice FROM Register_MaterialOrderBook WHERE ID=@p0", bid)));
            Assert.Contains("<BillTitle>西湖物业有限公司</BillTitle>", member.Scalar("SELECT BillList FROM Register_MaterialOrderBook WHERE ID=@p0", bid).ToString());

            string list = member.Get("SelraTra/Material/Default.aspx");
            Assert.Contains("待审核", list);
            Assert.Contains("open_window('" + bid + "','" + mid + "')", list);
            // The page name and mid parameter come from the list's own script, so the test follows
            // the link the list would open, then appends mid and bid.
            string view = member.Get("SelraTra/Material/" + PageForm.Script(list, "location = \"(MaterialBookNews.aspx\\?mid=)\"").Groups[1].Value + mid + "&bid=" + bid);
            Assert.Contains("2024-12", view);
            Assert.Contains("杭州市西湖区", view);
            // 征订期中带引号，页面脚本里的书单照样是所填的
            Assert.Equal("2024年\"一月\"", (string)Newtonsoft.Json.Linq.JArray.Parse(PageForm.Script(view, @"BookList = (\[.*?\]), BillList").Groups[1].Value)[0]["Item"][0]["SMoth"]);

            // 确认缴费后不能删除
            string detail = "SelraTra/Material/MaterialDetail.aspx?id=" + mid;
            member.Scalar("UPDATE Register_MaterialOrderBook SET PayStatus=1 WHERE ID=@p0", bid);
            // With PayStatus 1, the detail page's delete form, found as the form holding a field
            // named method, must answer with a refusal.
            Assert.Contains("不能删除", PageForm.Get(member.Client, detail, "//form[input[@name='method']]").SubmitForText());
            // Set back to 0 before the second attempt, so the order is unconfirmed again and
            // deletion can succeed.
            member.Scalar("UPDATE Register_MaterialOrderBook SET PayStatus=0 WHERE ID=@p0", bid);
            PageForm del = PageForm.Get(member.Client, detail, "//form[input[@name='method']]");
            Assert.Equal(bid, del["id"]);
            PageForm.Script(del.Html, "onsubmit=\"return delOrder\\(this\\)\"");
            PageForm.Script(del.Html, "alert\\(r\\.message\\)"); // the page's script shows the answer's message
            // The delete answer is JSON; code 100 and the exact message are checked, then a row
            // count of 0 shows the order is gone.
            Newtonsoft.Json.Linq.JObject answer = Newtonsoft.Json.Linq.JObject.Parse(del.SubmitForText());
            Assert.Equal(100, (int)answer["code"]);
            Assert.Equal("删除成功！", (string)answer["message"]);
            Assert.Equal(0, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM Register_MaterialOrderBook WHERE ID=@p0", bid)));
        }
    }
}
