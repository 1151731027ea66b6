using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class MemberDirectoryTests
    {
        private readonly SiteFixture _site;

        public MemberDirectoryTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>A member company (status 6) with its directory entry; returns Register_Member.ID</summary>
        internal static long AddMemberCompany(SiteFixture site, string name, int status = 6)
        {
            long memberID = Convert.ToInt64(PortalData.Run(site, "INSERT INTO Register_Member (RegisterID, MemberName) VALUES (@p0, @p0); SELECT SCOPE_IDENTITY()", name));
            object statusID = PortalData.Run(site, "INSERT INTO Register_CompanyMember_Status (MemberID, MemberType, Status, MemberNo, MemberDate) VALUES (@p0, 5, @p1, 'M001', GETDATE()); SELECT SCOPE_IDENTITY()", memberID, status);
            PortalData.Run(site, "INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, RegisterType, CompanyProvince, CompanyCity, WebSite) VALUES (@p0, @p1, @p2, N'物业企业', N'浙江省', N'杭州市', 'www.member.example')",
                memberID, statusID, name);
            PortalData.Run(site, "INSERT INTO Register_MemberDirectory (MemberID, CompanyProfile, DirectoryStatus) VALUES (@p0, N'名录简介', 1)", memberID);
            return memberID;
        }

        [Fact]
        public void MemberPages_FindMemberCompaniesAndShowTheirDirectory()
        {
            long id = AddMemberCompany(_site, "名录查询物业公司");
            AddMemberCompany(_site, "名录查询待审公司", 1);
            string kw = Uri.EscapeDataString("名录查询");

            string search = _site.Client.GetStringAsync("MemberSearch.aspx?KeyWord=" + kw + "&CompanyProvince=" + Uri.EscapeDataString("浙江省")).Result;
            Assert.Contains("名录查询物业公司", search);
            Assert.Contains("理事", search);
            Assert.DoesNotContain("名录查询待审公司", search);
            Assert.Contains("名录查询物业公司", _site.Client.GetStringAsync("HfMemberSearch.aspx?KeyWord=" + kw).Result);
            Assert.Contains("名录查询物业公司", _site.Client.GetStringAsync("MemberSearchNoMaster.aspx?KeyWord=" + kw + "&MemberType=5").Result);
            Assert.Contains("名录查询物业公司", _site.Client.GetStringAsync("SearchMember.aspx?KeyWord=" + kw).Result);
            Assert.Contains("MemberDetail.aspx?MemberID=" + id, _site.Client.GetStringAsync("MemberList.aspx").Result);

            string detail = _site.Client.GetStringAsync("MemberDetailH5.aspx?MemberID=" + id).Result;
            Assert.Contains("\"CompanyProfile\":\"名录简介\"", detail);
            Assert.Contains("\"CompanyName\":\"名录查询物业公司\"", detail);

            var cities = _site.Client.PostAsync("Mobile/Ajax.aspx?Code=2004", new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("pName", "浙江省") })).Result;
            Assert.Equal("<option value='杭州市'>杭州市</option>", cities.Content.ReadAsStringAsync().Result);
        }
    
        [Fact]
        public void MemberSearchQuaderio_ListsOnlyApprovedMembers()
        {
            AddMemberCompany(_site, "公开查询会员公司");
            AddMemberCompany(_site, "公开查询退会公司", 7);
            string html = _site.Client.GetStringAsync("SelraTra/MemberSearchQuaderio.aspx?KeyWord=" + Uri.EscapeDataString("公开查询")).Result;
            Assert.Contains("公开查询会员公司", html);
            Assert.Contains("href=\"http://www.member.example\"", html);
            Assert.DoesNotContain("公开查询退会公司", html);
        }
    }
}
