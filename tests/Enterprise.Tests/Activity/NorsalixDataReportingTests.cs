/*
 * Drives a member through an activity's national data form end to end over HTTP. A WEB_Resource
 * row and the member's company rows are seeded through SQL, then the activity's Show page is
 * scanned for the link to the form, and the form's script supplies the URLs for its method calls.
 * The lookup methods are checked against the seeded company data, and two files are uploaded one
 * per request. The saved form is then checked in the JSON answer and in the database. Each step
 * reads its URL from the page before it, so the order of the requests matters.
 */
using System;
using System.IO;
using System.Text;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>
    /// Tests in the Site collection share one SiteFixture, which xUnit passes to the constructor;
    /// the fixture gives the site's directory for the file checks.
    /// </summary>
    [Collection("Site")]
    public class NorsalixDataReportingTests
    {
        private readonly SiteFixture _site;

        public NorsalixDataReportingTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_FillsDataReportingFromItsMemberData_UploadsIntro_AndSaves()
        {
            using (Member m = new Member(_site))
            {
                // Seeds the activity. The batch inserts a WEB_Resource row, copies ID into
                // ResourceID where that is still null, and returns the new identity as bigint,
                // which every later request passes as resourceID.
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'全国物业服务企业数据采集', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                // The status row is created first because the company row below takes its identity
                // as StatusID.
                object status = m.Scalar("INSERT INTO Register_CompanyMember_Status (MemberID, MemberType, Status) VALUES (@p0, 1, 1) SELECT CAST(SCOPE_IDENTITY() AS bigint)", m.ID);
                m.Scalar("INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, FoundDate, ManagerMobile) VALUES (@p0, @p1, N'华北物业', '2010-05-01', '13900000001')", m.ID, status);

                // the activity's page sends the member (association 1) to the national form
                string show = m.Get("SelraTra/Activity/Show.aspx?ID=" + resource);
                PageForm.Script(show, "gomyActivityregister\\('','1','" + resource + "'\\)");
                // The target is taken from the script's object literal keyed by 1, the association
                // the member is sent as; it is relative to the Activity folder, hence the prefix.
                string url = "SelraTra/Activity/" + PageForm.Script(show, @"\{ 1: '([^']+)'").Groups[1].Value;
                Assert.EndsWith("NorsalixReporting/Norsalix_DevelopInfoAdd.aspx", url);
                PageForm form = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formInfo']");
                // Builds the base of the page's method calls, ending in ?method=, from the prefix
                // its script posts to, so each call below appends only the method name.
                string call = url + PageForm.Script(form.Html, @"post\('Norsalix_DevelopInfoAdd.aspx(\?method=)' \+ method").Groups[1].Value;
                string member = m.Post(call + "GetCompanyMember");
                Assert.Contains("CompanyName§华北物业", member);
                Assert.Contains("MobilePhone§13900000001", member);
                Assert.StartsWith("2", m.Post(call + "GetOldInfo"));
                PageForm.Script(form.Html, @"post\('Norsalix_DevelopInfoAdd.aspx\?method=getCity', b\)");
                // The city list for the province the form already holds must include 杭州市, which
                // the save below then sends as CompanyCity.
                Assert.Contains("<option value='杭州市'>", m.Post(url + "?method=getCity", "pName", form["CompanyProvince"]));

                // each chosen file goes alone, with its own suffix
                PageForm upload = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formFile']");
                PageForm.Script(upload.Html, @"d\.append\(i\.name, i\.files\[0\]\);\s*d\.append\('fileName1', i\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
                // fileName1 carries the suffix the page's script takes from the chosen file's
                // name; here it is docx for intro.docx.
                string uploaded = upload.Set("fileName1", "docx").SetFile("fileCompanyInfo", "intro.docx", Encoding.UTF8.GetBytes("企业介绍")).SubmitForText();
                string intro = PageForm.Script(uploaded, "CompanyInfoFile:'([^']+)'").Groups[1].Value;
                Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", intro)));
                // The upload form is fetched again, so the logo goes in a request of its own, as
                // the script sends it.
                upload = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formFile']");
                // The answer's LogoFile must end in _4.jpg; that name is then looked for in the
                // upload folder.
                string logo = PageForm.Script(upload.Set("fileName1", "jpg").SetFile("fileLogo", "logo.jpg", new byte[] { 0xFF, 0xD8, 0xFF }).SubmitForText(), "LogoFile:'([^']+_4\\.jpg)'").Groups[1].Value;
                Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)));

                PageForm.Script(form.Html, @"post\(info\.action, new URLSearchParams\(new FormData\(info\)\)\)[\s\S]*alert\(\{ 100: '保存成功'");
                // Posts the form read earlier with the stored name of the uploaded intro; the
                // answer must carry the ID of the activity row the save created for this resource.
                string saved = form.Set("CompanyName", "华北物业").Set("MobilePhone", "13900000001").Set("CompanyCity", "杭州市").Set("CompanyInfoFile", intro).SubmitForText();
                long activity = Convert.ToInt64(m.Scalar("SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=@p0", resource));
                Assert.Equal("{\"code\":100,\"id\":\"" + activity + "\"}", saved);
                Assert.Equal(intro, m.Scalar("SELECT CompanyInfoFile FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=@p0 AND CompanyCity=N'杭州市'", activity));
            }
        }
    }
}
