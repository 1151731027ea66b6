using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class MemberLookupTests
    {
        private readonly SiteFixture _site;

        public MemberLookupTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>Without login, ?Action=getinfo&amp;ID= answers one company member as a JSONP-style object; an unknown ID answers ID 0.</summary>
        [Fact]
        public void CompanyMemberInfo_AnsweredWithoutLogin()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "InfoLookupCo", "MemberType", "2");
                long statusId = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID));
                string r = _site.Client.GetStringAsync("SelraTra/MemberInfoQuaderio.aspx?Action=getinfo&ID=" + statusId).Result;
                Assert.StartsWith("({", r);
                Assert.Contains("\"CompanyName\":\"InfoLookupCo\"", r);
                Assert.Contains("\"StatusID\":\"" + statusId + "\"", r);
                Assert.Equal("({'ID':0})", _site.Client.GetStringAsync("SelraTra/MemberInfoQuaderio.aspx?Action=getinfo&ID=999999").Result);
            }
        }
    }
}
