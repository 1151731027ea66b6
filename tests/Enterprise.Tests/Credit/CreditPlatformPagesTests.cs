using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform pages on their masters: the fill index of a member's report, the home page and a notice.</summary>
    [Collection("Site")]
    public class CreditPlatformPagesTests
    {
        private readonly SiteFixture _site;

        public CreditPlatformPagesTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void FillIndex_FindsMembersReport_AndNoticeShows()
        {
            CreditSite member = new CreditSite(_site, "fillidx1");
            string resourceId = member.Scalar(@"INSERT INTO WEB_Resource (KindID,TypeID,Title,Content,PublicDate,MemberType,Status,StartDate,LimitDay,Hits) VALUES ('106101',1,N'2026信用上报通知',N'请按时上报',GETDATE(),'0',1,DATEADD(dd,-1,GETDATE()),0,0)
                UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)").ToString();
            member.Scalar("INSERT INTO CreditReportingMain (ResourceID,CreateMemberID,CompanyName,ReportingStatus,ProjectNum,CreateDate) VALUES (@p0,@p1,N'富春物业',4,3,GETDATE())", resourceId, member.MemberID);

            string page = member.Get("SelraTra/NorsalixCreditPlatform/FillIndex.aspx?id=0&resourceid=" + resourceId);
            Assert.Contains("富春物业", page);
            Assert.Contains("2026信用上报通知", page);
            Assert.Contains("企业中心", page);

            Assert.Contains("在线考试", member.Get("SelraTra/NorsalixCreditPlatform/HomePage.aspx"));
            string notice = member.Get("SelraTra/NorsalixCreditPlatform/NewInfoContent.aspx?NewsClassID=106101&NewsID=" + resourceId);
            Assert.Contains("通知公告", notice);
            Assert.Contains("请按时上报", notice);
            Assert.Equal(1, System.Convert.ToInt32(member.Scalar("SELECT Hits FROM WEB_Resource WHERE ID=@p0", resourceId)));
        }
    }
}
