/*
 * Seeds member companies with different statuses and checks four search pages, the member list,
 * the H5 detail JSON and the mobile city lookup. Only companies of the approved status may be
 * listed. The Search helper drives each search page the way its own script does: it reads the
 * page's condition list and target URL from that script. It then types the given values into the
 * matching boxes, so every page is queried with its own keys.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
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
            // RegisterID and MemberName both get the name; the trailing SELECT makes Run answer
            // the new row's ID.
            long memberID = Convert.ToInt64(PortalData.Run(site, "INSERT INTO Register_Member (RegisterID, MemberName) VALUES (@p0, @p0); SELECT SCOPE_IDENTITY()", name));
            // The status row holds MemberType 5 and the given status; its ID links the company row
            // written next.
            object statusID = PortalData.Run(site, "INSERT INTO Register_CompanyMember_Status (MemberID, MemberType, Status, MemberNo, MemberDate) VALUES (@p0, 5, @p1, 'M001', GETDATE()); SELECT SCOPE_IDENTITY()", memberID, status);
            PortalData.Run(site, "INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, RegisterType, CompanyProvince, CompanyCity, WebSite) VALUES (@p0, @p1, @p2, N'物业企业', N'浙江省', N'杭州市', 'www.member.example')",
                memberID, statusID, name);
            // DirectoryStatus 1 and the profile text read back by the H5 detail check.
            PortalData.Run(site, "INSERT INTO Register_MemberDirectory (MemberID, CompanyProfile, DirectoryStatus) VALUES (@p0, N'名录简介', 1)", memberID);
            return memberID;
        }

        /// <summary>
        /// The search page's 查询: its script opens the page with each condition (["KeyWord", "box id"], ...) read from its
        /// box, here typed with the given values; answers the page found.
        /// </summary>
        private string Search(string page, params string[] typed)
        {
            PageForm form = PageForm.Get(_site.Client, page);
            PageForm.Script(form.Html, @"onclick=""searchMember\(\)""");
            // Group 1 captures the array of ["name", "box id"] pairs that the script loops over;
            // group 2 captures the URL prefix that location.href gets.
            Match call = PageForm.Script(form.Html, @"\[(\[""KeyWord"".*?\])\]\.forEach[\s\S]*?location\.href = ""([^""]+)""");
            var query = new System.Collections.Generic.List<string>();
            foreach (Match p in Regex.Matches(call.Groups[1].Value, @"\[""(\w+)"", ""([^""]+)""\]"))
            {
                var box = form.Doc.GetElementbyId(p.Groups[2].Value);
                // typed holds name, value pairs, so a condition's name sits at an even index and
                // its value at i + 1.
                int i = Array.IndexOf(typed, p.Groups[1].Value);
                // For a drop-down box, the value typed must be one of its options, since a user
                // could only pick those.
                if (box.Name == "select" && i >= 0) Assert.NotNull(box.SelectSingleNode("option[@value='" + typed[i + 1] + "']"));
                // Conditions not typed are sent empty. For example, with typed = KeyWord, 名录查询,
                // KeyWord is found at index 0, which is even, giving
                // KeyWord=%E5%90%8D%E5%BD%95%E6%9F%A5%E8%AF%A2; the odd-index check skips a value
                // that happens to equal a condition name.
                query.Add(p.Groups[1].Value + "=" + (i >= 0 && i % 2 == 0 ? Uri.EscapeDataString(typed[i + 1]) : ""));
            }
            // The pairs are joined with '&' and appended as they are to the prefix captured from
            // the script.
            return _site.Client.GetStringAsync(call.Groups[2].Value + string.Join("&", query)).Result;
        }

        [Fact]
        public void MemberPages_FindMemberCompaniesAndShowTheirDirectory()
        {
            long id = AddMemberCompany(_site, "名录查询物业公司");
            // Status 1 and the same keyword: this company must be left out of the results.
            AddMemberCompany(_site, "名录查询待审公司", 1);

            string search = Search("MemberSearch.aspx", "KeyWord", "名录查询", "CompanyProvince", "浙江省");
            Assert.Single(Regex.Matches(search, ">名录查询物业公司<")); // listed once, under its one member type name
            Assert.Contains("理事", search);
            Assert.DoesNotContain("名录查询待审公司", search);
            Assert.Single(Regex.Matches(Search("HfMemberSearch.aspx", "KeyWord", "名录查询"), ">名录查询物业公司<"));
            // This page also filters by MemberType, given as 5, the type AddMemberCompany writes.
            Assert.Contains("名录查询物业公司", Search("MemberSearchNoMaster.aspx", "KeyWord", "名录查询", "MemberType", "5"));
            Assert.Contains("名录查询物业公司", Search("SearchMember.aspx", "KeyWord", "名录查询"));
            Assert.Contains("MemberDetail.aspx?MemberID=" + id, _site.Client.GetStringAsync("MemberList.aspx").Result);

            // MemberDetailH5 answers JSON, so its fields are checked by their quoted names.
            string detail = _site.Client.GetStringAsync("MemberDetailH5.aspx?MemberID=" + id).Result;
            Assert.Contains("\"CompanyProfile\":\"名录简介\"", detail);
            Assert.Contains("\"CompanyName\":\"名录查询物业公司\"", detail);

            // Code 2004 takes the province as pName and is expected to answer exactly one option
            // tag, for 杭州市.
            var cities = _site.Client.PostAsync("Mobile/Ajax.aspx?Code=2004", new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("pName", "浙江省") })).Result;
            Assert.Equal("<option value='杭州市'>杭州市</option>", cities.Content.ReadAsStringAsync().Result);
        }
    
        [Fact]
        public void MemberSearchQuaderio_ListsOnlyApprovedMembers()
        {
            AddMemberCompany(_site, "公开查询会员公司");
            // Status 7 with the same keyword: it must not be listed.
            AddMemberCompany(_site, "公开查询退会公司", 7);
            string html = _site.Client.GetStringAsync("SelraTra/MemberSearchQuaderio.aspx?KeyWord=" + Uri.EscapeDataString("公开查询")).Result;
            Assert.Contains("公开查询会员公司", html);
            Assert.Contains("href=\"http://www.member.example\"", html);
            Assert.DoesNotContain("公开查询退会公司", html);
        }
    }
}
