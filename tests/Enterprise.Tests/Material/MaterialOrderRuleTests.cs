/*
 * Checks order ownership in the member centre with two separately logged-in clients. The first
 * client orders a material. The second is told the order does not exist when viewing it and when
 * posting del for it. The owner's own delete form then removes the order.
 */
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

        [Fact]
        public void MemberCentre_OtherMembersOrderIsRefused_AndOwnDraftCanBeDeleted()
        {
            HttpClient owner = NewClient(_site), other = NewClient(_site);
            Login(_site, owner);
            Login(_site, other);
            long mid = AddMaterial(_site, "法规汇编", 50);
            Assert.Contains("\"result\":100", BookForm(owner, "SelraTra/Material/MaterialBookNews.aspx?mid=" + mid, "txtCompanyName", "某物业公司", "MailType1", "3").SubmitForText());
            // Takes the newest order ID in the table, which is the one just submitted as long as
            // nothing else writes an order in between.
            string bid = Sql(_site, "SELECT MAX(ID) FROM Register_MaterialOrderBook").Rows[0][0].ToString();

            Assert.Contains("订单不存在", Get(other, "SelraTra/Material/MaterialBookNews.aspx?bid=" + bid + "&mid=" + mid));
            Assert.Contains("订单不存在", Post(other, "SelraTra/Material/MaterialDetail.aspx", "method", "del", "id", bid));
            // The XPath picks the form that contains an input named method, the delete form on the
            // detail page.
            Assert.Contains("\"code\":100", PageForm.Get(owner, "SelraTra/Material/MaterialDetail.aspx?id=" + mid, "//form[input[@name='method']]").SubmitForText());
            Assert.Equal(0, Sql(_site, "SELECT ID FROM Register_MaterialOrderBook WHERE ID=@p0", long.Parse(bid)).Rows.Count);
        }
    }
}
