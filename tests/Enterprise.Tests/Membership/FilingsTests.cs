using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class FilingsTests
    {
        private readonly SiteFixture _site;

        public FilingsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The member's third-party filings and star-rating business show with their status.</summary>
        [Fact]
        public void MyFilings_ThirdPartyAndStarRatingListedWithStatus()
        {
            using (var m = new Member(_site))
            {
                long tp = Convert.ToInt64(m.Scalar("Insert Into Register_CompanyThirdParty(MemberID,WorkCompany,Province,City,Status) Values(@p0,@p1,N'浙江',N'杭州',2); Select SCOPE_IDENTITY()", m.ID, "评估所" + m.UserName));
                m.Scalar("Insert Into Register_CompanyThirdPartyBusiness(MemberID,ThirdPartyID,EvaluateFullName,EvaluateSatisfaction,EvaluateDate,Status) Values(@p0,@p1,N'西湖物业',N'满意','2026-05-01',1)", m.ID, tp);
                string page = m.Get("SelraTra/ThirdParty/Default.aspx");
                Assert.Contains("data-count=\"1\"", page);
                Assert.Contains("第三方机构须先填写机构信息备案", page);
                Assert.Contains("<td>评估所" + m.UserName + "</td><td>浙江</td><td>杭州</td><td>审核通过</td>", page);
                Assert.Contains("<td>西湖物业</td><td>满意</td>", page);
                Assert.Contains("<td>待审核</td>", page);

                string title = "评星" + m.UserName;
                m.Scalar("Insert Into WEB_Resource(KindID,Title,Status,PublicDate) Values('9907',@p0,1,getdate()); Update WEB_Resource Set ResourceID=ID Where ResourceID Is Null", title);
                m.Scalar("Insert Into Register_WebResourceActivity(ResourceID,MemberID,Status) Select ResourceID,@p0,2 From WEB_Resource Where Title=@p1", m.ID, title);
                Assert.Contains("<tr><td>" + title + "</td><td>0</td><td>0</td><td>已上报</td>", m.Get("SelraTra/StarRating/Default.aspx"));
            }
        }
    }
}
