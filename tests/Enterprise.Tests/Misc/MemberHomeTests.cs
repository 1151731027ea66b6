/*
 * Opens two member-only pages with a logged-in Member. The first is the GyDefault home page, which
 * must list a freshly inserted notice and render its tab markers. The second is downloadfile.ashx,
 * which must serve a file from the site's upload folder under a name built from the member's
 * company. A CompanyInfoFile path that leads out of that folder must be answered with 404.
 */
using System;
using System.IO;
using System.Net.Http;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class MemberHomeTests
    {
        private readonly SiteFixture _site;

        public MemberHomeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void GyHome_OpensWithItsTabsAndTheLatestNotices()
        {
            using (Member m = new Member(_site))
            {
                // The notice is inserted with KindID 2010, and its title is unique enough that the
                // page check below can only match this row.
                m.Scalar("INSERT INTO WEB_Resource (KindID, Title) VALUES ('2010', N'协会通知一则')");
                using (HttpResponseMessage r = m.Client.GetAsync("SelraTra/GyDefault.aspx").Result)
                {
                    string page = r.Content.ReadAsStringAsync().Result;
                    Assert.True(r.IsSuccessStatusCode, page);
                    Assert.Contains("协会通知一则", page);
                    // meetingRights and MemberRecommandStatus are strings the rendered tabs must
                    // contain.
                    Assert.Contains("meetingRights", page);
                    Assert.Contains("MemberRecommandStatus", page);
                }
            }
        }

        [Fact]
        public void DownloadFile_SendsTheMembersFileUnderItsCompanyName()
        {
            using (Member m = new Member(_site))
            {
                // The file goes into the running site's own folder because CompanyInfoFile is
                // given relative to SelraTra/upload, so misc/intro.txt resolves here.
                string dir = Path.Combine(_site.SiteDir, "SelraTra", "upload", "misc");
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "intro.txt"), "company intro");
                // A status row is created first because the company row refers to it through
                // StatusID; both IDs come back from SCOPE_IDENTITY.
                long status = Convert.ToInt64(m.Scalar("INSERT INTO Register_CompanyMember_Status (MemberID, Status) VALUES (@p0, 1); SELECT SCOPE_IDENTITY()", m.ID));
                long cm = Convert.ToInt64(m.Scalar("INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName) VALUES (@p0, @p1, N'良渚物业'); SELECT SCOPE_IDENTITY()", m.ID, status));

                using (HttpResponseMessage r = m.Client.GetAsync("SelraTra/Common/downloadfile.ashx?CompanyMemberID=" + cm + "&num=1&CompanyInfoFile=misc/intro.txt").Result)
                {
                    Assert.Equal("company intro", r.Content.ReadAsStringAsync().Result);
                    // The header is unescaped because the non-ASCII file name arrives
                    // percent-encoded; the name is the company name, a fixed suffix and the source
                    // file's extension.
                    Assert.Contains("良渚物业_企业介绍材料.txt", Uri.UnescapeDataString(r.Content.Headers.ContentDisposition.ToString()));
                }
                // A CompanyInfoFile that climbs two folders up to web.config must get 404 rather
                // than the file's contents.
                using (HttpResponseMessage r = m.Client.GetAsync("SelraTra/Common/downloadfile.ashx?CompanyMemberID=" + cm + "&num=1&CompanyInfoFile=../../web.config").Result)
                    Assert.Equal(404, (int)r.StatusCode);
            }
        }
    }
}
