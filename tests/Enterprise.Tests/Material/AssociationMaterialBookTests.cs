/*
 * Drives the association order page over HTTP as a member set up by CreditSite. The test inserts a
 * material and submits the order form through MaterialSite.BookForm, then reads the stored order
 * back with SQL. It then sets PayStatus to 1 directly and checks that the page drops its save
 * button and refuses a further submit.
 */
using System;
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>Ordering a publication from the association pages (Association/MaterialBook): save with offline payment details, view it, and no editing once payment is confirmed.</summary>
    [Collection("Site")]
    public class AssociationMaterialBookTests
    {
        private readonly SiteFixture _site;

        public AssociationMaterialBookTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_OrdersWithOfflinePayment_LockedAfterConfirmation()
        {
            CreditSite member = new CreditSite(_site, "matbook1");
            // Unit price 30 and postage 5, so two copies give 2 × 30 + 5 = 65, the PayPrice
            // checked below.
            string mid = member.Scalar("INSERT INTO Register_MaterialOrder (MaterialName,UnitPrice,Postage,PostType,Status) VALUES (N'协会通讯',30,5,1,1); SELECT SCOPE_IDENTITY()").ToString();
            const string page = "SelraTra/Association/MaterialBook.aspx";
            // BookForm opens the page and fills the named fields given as name/value pairs.
            PageForm f = MaterialSite.BookForm(member.Client, page + "?mid=" + mid, "txtCompanyName", "上城物业", "txtContactName", "孙五", "txtPayDate", "2024-04-01",
                "txtTransName", "上城物业", "rdoIsBill", "1", "txtBillTitle", "上城物业有限公司", "Num", "2", "MailType1", "2", "MailAddress", "杭州市上城区");
            Assert.Contains("协会通讯", f.Html);
            // This page answers with JSON in which Code 100 marks success.
            Assert.Contains("\"Code\":100", f.SubmitForText());
            string bid = member.Scalar("SELECT ID FROM Register_MaterialOrderBook WHERE MemberID=@p0", member.MemberID).ToString();
            Assert.Equal("上城物业有限公司", member.Scalar("SELECT BillTitle FROM Register_MaterialOrderBook WHERE ID=@p0", bid));
            Assert.Equal(65m, Convert.ToDecimal(member.Scalar("SELECT PayPrice FROM Register_MaterialOrderBook WHERE ID=@p0", bid)));

            string view = member.Get(page + "?mid=" + mid + "&bid=" + bid);
            Assert.Contains("杭州市上城区", view);
            // While the order is unpaid, the view still offers btnSave.
            Assert.Contains("btnSave", view);

            member.Scalar("UPDATE Register_MaterialOrderBook SET PayStatus=1 WHERE ID=@p0", bid);
            Assert.DoesNotContain("btnSave", member.Get(page + "?mid=" + mid + "&bid=" + bid));
            // Submitting again after confirmation answers Code -1.
            Assert.Contains("\"Code\":-1", MaterialSite.BookForm(member.Client, page + "?mid=" + mid + "&bid=" + bid, "Num", "9").SubmitForText());
        }
    }
}
