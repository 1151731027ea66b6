/*
 * Drives a member through the credit basic-information declaration page the way a browser would.
 * Rows are seeded with SQL, then each URL and method the buttons use is matched out of the page's
 * own script and called through Member and PageForm. The resource ID, the stored upload name and
 * the saved declaration's ID pass from one step to the next, so the steps must run in this order.
 * Later checks reopen the saved declaration, request it as a visitor and as another member, and
 * then edit it in place.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>
    /// Tests in the "Site" collection share one SiteFixture, and xUnit runs them one after another
    /// rather than in parallel.
    /// </summary>
    [Collection("Site")]
    public class CreditBasicInfoFormTests
    {
        private readonly SiteFixture _site;

        public CreditBasicInfoFormTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AgreesToDeclaration_FillsBasicInfoFromMemberData_AndSaves()
        {
            using (Member m = new Member(_site))
            {
                // Seeds the declaration resource. The UPDATE copies ID into ResourceID for rows
                // that lack it, and SCOPE_IDENTITY still returns the inserted ID, which every
                // later URL carries.
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'信用信息申报', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                // The status row's ID becomes the StatusID of the company row, so this insert must
                // come first.
                object status = m.Scalar("INSERT INTO Register_CompanyMember_Status (MemberID, MemberType, Status) VALUES (@p0, 1, 1) SELECT CAST(SCOPE_IDENTITY() AS bigint)", m.ID);
                m.Scalar("INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, CreateDate, ManagerMobile) VALUES (@p0, @p1, N'之江物业', GETDATE(), '13700000002')", m.ID, status);

                string show = m.Get("SelraTra/CreditManage/Show.aspx?ID=" + resource);
                PageForm.Script(show, "goCreditInfoAdd\\('','1','" + resource + "'\\)");
                // Takes the page name from the redirect script, so url ends in that page, for
                // example SelraTra/CreditManage/CreditInfoAdd.aspx. The reopen step later relies
                // on that page name being in url.
                string url = "SelraTra/CreditManage/" + PageForm.Script(show, @"location.href = '([^']+)\?resourceID=").Groups[1].Value;
                PageForm form = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formInfo']");
                // Group 1 is just "?method=", so call is the page URL ending in ?method=, and each
                // ajax method name is appended to it.
                string call = url + PageForm.Script(form.Html, @"post\('CreditInfoAdd.aspx(\?method=)' \+ method").Groups[1].Value;
                Assert.Contains("CompanyName§之江物业", m.Post(call + "GetCompanyMember"));
                Assert.StartsWith("2", m.Post(call + "GetOldInfo"));
                PageForm.Script(form.Html, @"post\('CreditInfoAdd.aspx\?method=getCity', b\)");
                Assert.Contains("<option value='3301'>杭州市</option>", m.Post(url + "?method=getCity", "pName", "浙江省"));

                // 上传只送选了文件的框，后缀取它自己的：内控情况的 pdf 不被当作企业介绍的后缀拒绝
                PageForm upload = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formFile']");
                PageForm.Script(upload.Html, @"d\.append\(box\.name, box\.files\[0\]\);\s+d\.append\('fileName1', box\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
                // Mirrors the script: one file field, plus fileName1 holding that file's own
                // suffix.
                string uploaded = upload.Add("fileName1", "pdf").SetFile("fileSatisfied", "内控.pdf", Encoding.UTF8.GetBytes("pdf")).SubmitForText();
                // The answer names the stored file. That name is checked on disk under
                // TrainingReg/upload and later saved as SatisfiedFile.
                string satisfied = PageForm.Script(uploaded, "fileSatisfied:'([^']+\\.pdf)'").Groups[1].Value;
                Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", satisfied)));
                Assert.Contains("上传文件后缀名有误", PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formFile']").Add("fileName1", "htm").SetFile("fileBank", "银行.htm", Encoding.UTF8.GetBytes("<b>")).SubmitForText()); // 存成网页的对账单不放上网站

                // 保存由脚本送出，回答以消息显示，成功后按申报重开本页
                Match reopen = PageForm.Script(form.Html, @"post\(info\.action, new URLSearchParams\(new FormData\(info\)\)\)[\s\S]+?alert\(r\.code == 100 \? '(保存成功)'[\s\S]+?location\.href = '(CreditInfoAdd\.aspx\?developId=)' \+ btoa\(r\.id\)");
                string saved = form.Set("CompanyName", "之江物业").Set("CompanyProvince", "浙江省").Set("CompanyCity", "3301").Set("MainBusiness", "住宅物业").Set("SatisfiedFile", satisfied).SubmitForText();
                long developId = Convert.ToInt64(m.Scalar("SELECT D.ID FROM Register_CompanyDeveloperInfo D JOIN Register_WebResourceActivity A ON D.WebResourceActivityID=A.ID WHERE A.ResourceID=@p0 AND A.MemberID=@p1", resource, m.ID));
                // The save answers with code 100 and the new declaration's ID as a JSON string.
                // That ID must match the row found by resource and member.
                Assert.Equal("{\"code\":100,\"id\":\"" + developId + "\"}", saved);
                Assert.Equal(satisfied, m.Scalar("SELECT SatisfiedFile FROM Register_CompanyDeveloperInfo WHERE ID=@p0 AND CompanyCity='3301' AND MainBusiness=N'住宅物业'", developId));
                // The reopen URL carries the ID as Base64 of its decimal text, escaped. For
                // example, ID 42 gives "42", then "NDI=", then "NDI%3D".
                Assert.Contains("value=\"之江物业\"", m.Get(url.Replace("CreditInfoAdd.aspx", reopen.Groups[2].Value) + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(developId.ToString())))));

                // 地址中带本会员的 ID：未登录的访客被送去登录，另一会员也不会因 jumptype 成为本会员或后台登录
                string ownId = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(m.ID.ToString())));
                // This client has no cookies and does not follow redirects, so the redirect itself
                // is seen as Found instead of being followed.
                using (HttpClient visitor = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl) })
                using (HttpResponseMessage r = visitor.GetAsync(url + "?resourceID=" + resource + "&UserID=" + ownId).Result)
                    Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                // A second signed-in member sends the owner's encoded ID with jumptype=web and
                // must not get the owner's company name back.
                using (Member other = new Member(_site))
                    Assert.DoesNotContain("之江物业", other.Get(url + "?resourceID=" + resource + "&jumptype=web&UserID=" + ownId));

                // 我要修改: the declaration opens again by its activity and saves the change
                long activity = Convert.ToInt64(m.Scalar("SELECT WebResourceActivityID FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId));
                // Once saved, the Show page's button passes the activity ID as its first argument
                // instead of an empty one.
                PageForm.Script(m.Get("SelraTra/CreditManage/Show.aspx?ID=" + resource), "goCreditInfoAdd\\('" + activity + "','1'");
                PageForm edit = PageForm.Get(m.Client, url + "?resourceID=" + resource + "&id=" + activity, "//form[@id='formInfo']");
                Assert.Equal("住宅物业", edit["MainBusiness"]);
                // Editing answers with the same JSON as the first save, so it updates that
                // declaration rather than creating a new one.
                Assert.Equal(saved, edit.Set("MainBusiness", "写字楼物业").SubmitForText());
                Assert.Equal("写字楼物业", m.Scalar("SELECT MainBusiness FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId));
            }
        }
    }
}
