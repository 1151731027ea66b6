/*
 * Tests of download.aspx, which serves membership documents chosen by Code for a StatusID and
 * CompanyMemberID pair. Each test saves an application as a new Member, reads the application's ID
 * and its StatusID from Register_CompanyMember, and builds the download URL from them. Word
 * answers are opened with DocumentText and searched for the saved values. A second Member asking
 * for the same URL must get "未授权操作" instead of the data.
 */
using System;
using System.IO;
using System.IO.Compression;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class DocumentExportTests
    {
        private readonly SiteFixture _site;

        public DocumentExportTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Reads the body XML of a .docx file. ZipArchive.GetEntry returns null when the entry is
        /// missing, so a non-Word answer fails here.
        /// </summary>
        private static string DocumentText(byte[] doc)
        {
            using (var zip = new ZipArchive(new MemoryStream(doc)))
            using (var r = new StreamReader(zip.GetEntry("word/document.xml").Open()))
                return r.ReadToEnd();
        }

        /// <summary>A member's application form downloads as Word (Code=1), filled from the application by bookmark.</summary>
        [Fact]
        public void ApplicationForm_DownloadsAsWordWithTheMembersData()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "导出公司" + m.UserName, "MemberType", "2",
                    "LegalPerson", "钱七", "FoundDate", "2005-06-07");
                // The application row is found by MemberID, and its StatusID by that row's ID.
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                long sid = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where ID=@p0", cid));
                // GetByteArrayAsync throws when the response is not a success status, so an error
                // page fails the test before the XML search.
                string xml = DocumentText(m.Client.GetByteArrayAsync("SelraTra/Association/download.aspx?Code=1&StatusID=" + sid + "&CompanyMemberID=" + cid).Result);
                Assert.Contains("导出公司" + m.UserName, xml);
                Assert.Contains("钱七", xml);
                Assert.Contains("2005-06-07", xml);

                // another member asking for this form by its status ID is refused
                using (var other = new Member(_site))
                    Assert.Contains("未授权操作", other.Get("SelraTra/Association/download.aspx?Code=1&StatusID=" + sid + "&CompanyMemberID=" + cid));
            }
        }

        /// <summary>The related-unit form (Code=21) finds the application by its status record (alias B), not by a second-step row's ID.</summary>
        [Fact]
        public void RelatedUnitForm_FoundByStatusID()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "相关单位" + m.UserName);
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                long sid = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where ID=@p0", cid));
                // Code 21 is asked for with the same StatusID and CompanyMemberID pair as the
                // application form.
                string xml = DocumentText(m.Client.GetByteArrayAsync("SelraTra/Association/download.aspx?Code=21&StatusID=" + sid + "&CompanyMemberID=" + cid).Result);
                Assert.Contains("相关单位" + m.UserName, xml);
            }
        }

        /// <summary>The project list (Code=2) and the recommendation form (Code=3) download for their member, and another member asking for them is refused.</summary>
        [Fact]
        public void ProjectListAndRecommendation_OnlyForTheirMember()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "推荐公司" + m.UserName, "MemberType", "2");
                long cid = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID));
                long sid = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where ID=@p0", cid));
                // A project row is inserted directly so that the project list has something to
                // show.
                m.Scalar("Insert Into Register_CompanyMemberNewProject(CompanyMemberID,Province,City,ProjectName,PropertyType,buildArea,CostType,QwnersCommittee) Values(@p0,N'广东',N'深圳',N'湖景花园',2,10,2,1)", cid);
                // A recommendation row is inserted with DutyName 孙八, the value the Word file must
                // contain.
                m.Scalar("Insert Into Register_CompanyMemberRecommen(MemberID,CompanyMemberID,MemberType,CompanyName,DutyName) Values(@p0,@p1,5,@p2,N'孙八')", m.ID, cid, "推荐公司" + m.UserName);
                string projects = "SelraTra/Association/download.aspx?Code=2&StatusID=" + sid + "&CompanyMemberID=" + cid;
                string recommen = "SelraTra/Association/download.aspx?Code=3&StatusID=" + sid + "&CompanyMemberID=" + cid;

                // The project list is read as text, not opened as a Word file.
                Assert.Contains("湖景花园", m.Get(projects));
                Assert.Contains("孙八", DocumentText(m.Client.GetByteArrayAsync(recommen).Result));

                using (var other = new Member(_site))
                {
                    // The refused answer must carry the refusal and must not leak the project
                    // name.
                    string p = other.Get(projects);
                    Assert.Contains("未授权操作", p);
                    Assert.DoesNotContain("湖景花园", p);
                    Assert.Contains("未授权操作", other.Get(recommen));
                }
            }
        }
    }
}
