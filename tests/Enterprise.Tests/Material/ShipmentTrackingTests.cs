/*
 * Checks that the mail list and mail detail pages show a member only their own
 * Register_ExpressRecord rows. Records are inserted by SQL for the member, for MemberID 0 and for
 * a second member. The pages are then opened with the member's own ID and with the other member's
 * IDs in the query string. The other member's parcel must not appear either way, while the other
 * member still sees it on their own client.
 */
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>A member sees the parcels the association mailed (Material/MailList) and one parcel's details (Material/MailDetail).</summary>
    [Collection("Site")]
    public class ShipmentTrackingTests
    {
        private readonly SiteFixture _site;

        public ShipmentTrackingTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SeesMailedParcelsAndDetail()
        {
            CreditSite member = new CreditSite(_site, "mail1");
            string id = member.Scalar(@"INSERT INTO Register_ExpressRecord (MemberID,Title,ExpressCompany,ExpressNo,SendDate,SendName,AcceptName,AcceptAddress,Content,CreateDate)
                VALUES (@p0,N'2024年会刊',N'顺丰速运','SF1234567890','2024-05-06',N'协会秘书处',N'张三',N'杭州市西湖区',N'会刊两本','2024-05-06'); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            // A record with MemberID 0 belongs to no test member and must stay out of the list.
            member.Scalar("INSERT INTO Register_ExpressRecord (MemberID,Title,ExpressNo,SendDate) VALUES (0,N'别家的邮件','YT000','2024-05-06')");

            string list = member.Get("SelraTra/Material/MailList.aspx?id=" + member.MemberID);
            Assert.Contains("2024年会刊", list);
            Assert.Contains("SF1234567890", list);
            Assert.DoesNotContain("别家的邮件", list);
            // 地址中换成另一会员的会员号，列出的仍是本会员的邮件
            CreditSite other = new CreditSite(_site, "mail2");
            member.Scalar("INSERT INTO Register_ExpressRecord (MemberID,Title,ExpressNo,SendDate) VALUES (@p0,N'另一会员的会刊','ZT222','2024-05-07')", other.MemberID);
            Assert.Contains("另一会员的会刊", other.Get("SelraTra/Material/MailList.aspx?id=" + other.MemberID));
            // The member's client passes the other member's ID, yet the list still shows the
            // member's own parcel and not the other's.
            list = member.Get("SelraTra/Material/MailList.aspx?id=" + other.MemberID);
            Assert.Contains("SF1234567890", list);
            Assert.DoesNotContain("另一会员的会刊", list);

            string detail = member.Get("SelraTra/Material/MailDetail.aspx?id=" + id);
            Assert.Contains("SF1234567890", detail);
            Assert.Contains("杭州市西湖区", detail);
            Assert.Contains("协会秘书处", detail);
            // 地址中换成另一会员的邮件记录号，看不到那件邮件
            string othersId = member.Scalar("SELECT ID FROM Register_ExpressRecord WHERE ExpressNo='ZT222' AND MemberID=@p0", other.MemberID).ToString();
            Assert.Contains("ZT222", other.Get("SelraTra/Material/MailDetail.aspx?id=" + othersId));
            Assert.DoesNotContain("ZT222", member.Get("SelraTra/Material/MailDetail.aspx?id=" + othersId));
        }
    }
}
