/*
 * Drives the enterprise review pages end to end through the shared site fixture and checks both
 * the replies and the rows they leave in the database. Each test inserts its own WEB_Resource row
 * by SQL, then registers and logs in a member whose name carries that new id, so every run gets a
 * fresh member. The first test must run its steps in order, because each step reads ids (activity,
 * developer info, member) that an earlier save created. The second test logs in a second member on
 * the same client to show that the first member's declaration and project stay unchanged. The
 * third checks that the repair page recounts projects into the declaration row.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>
    /// Classes in the "Site" collection share the fixture and are not run in parallel by xUnit,
    /// which matters because the tests log in on the one fixture client in turn.
    /// </summary>
    [Collection("Site")]
    public class EnterpriseReviewTests
    {
        /// <summary>
        /// Gives access to the fixture's HttpClient, its site directory for upload checks, and the
        /// database used by ActivitySite.Sql.
        /// </summary>
        private readonly SiteFixture _site;

        public EnterpriseReviewTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_DeclaresForReview_AddsProject_Submits_SeesRank()
        {
            // One SQL batch inserts the resource, copies ID into ResourceID on rows where it is
            // still null, and returns SCOPE_IDENTITY() as bigint, which the test uses as the
            // resource id in every later URL and query.
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'物业服务企业综合实力测评', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // The login name ends with the new resource id, for example "review57", so it differs
            // on each run against the same database.
            ActivitySite.RegisterAndLogIn(_site, "review" + resourceId);
            // The menu page labelled in the call must link to the declaration form for exactly
            // this resource.
            Assert.Contains("Add.aspx?resourceID=" + resourceId, _site.Client.GetStringAsync(ActivitySite.MenuLink(_site, "评审申报")).Result);

            // the page's script sends the form and shows the answer as a message
            PageForm declare = PageForm.Get(_site.Client, "SelraTra/Review/Add.aspx?resourceID=" + resourceId, "//form[@id='formInfo']");
            // Set calls chain on the form, and SubmitForText returns the raw reply body rather
            // than a rendered page.
            string saved = declare.Set("CompanyName", "测评物业公司").Set("MemberType", "2").SubmitForText();
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            // On success the save reply puts the new activity id in its message, so the test reads
            // that id from the table and compares it with the whole JSON string.
            Assert.Equal("{\"code\":100,\"message\":\"" + activityId + "\"}", saved);
            // The test posts the form itself, so this regex checks the page's own script: it must
            // send the form as URLSearchParams and map code 100 to the message captured in group
            // 1.
            Assert.Equal("保存成功", PageForm.Script(declare.Html, @"send\(info\.action, new URLSearchParams\(new FormData\(info\)\)[\s\S]*alert\(\{[^}]*\b100: '([^']+)'[^}]*\}\[r\.code\]").Groups[1].Value);
            // each chosen file goes alone with its own suffix: an introduction (docx) and a logo (jpg) both upload
            PageForm upload = PageForm.Get(_site.Client, "SelraTra/Review/Add.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]");
            Assert.Contains("测评物业公司", upload.Html);
            // The page script sends one file per request under its input name, plus the text after
            // the last dot as fileName1; the test sets fileName1 by hand to match that.
            PageForm.Script(upload.Html, @"d\.append\(e\.name, e\.files\[0\]\);\s*d\.append\('fileName1', e\.files\[0\]\.name\.split\('\.'\)\.pop\(\)");
            // The reply carries the stored name as CompanyInfoFile:'...'; the regex takes group 1,
            // and the name must end in "_1.docx".
            string file = System.Text.RegularExpressions.Regex.Match(upload.SetFile("fileCompanyInfo", "intro.docx", new byte[] { 80, 75 }).Set("fileName1", "docx").SubmitForText(), "CompanyInfoFile:'([^']+)'").Groups[1].Value;
            Assert.EndsWith("_1.docx", file);
            // The upload lands in TrainingReg/upload under the site directory; the file name is
            // passed as the failure message.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(_site.SiteDir, "TrainingReg", "upload", file)), file);
            // A fresh form is used for each file so that only one file goes per request; the
            // logo's stored name is read from LogoFile:'...'.
            string logo = System.Text.RegularExpressions.Regex.Match(PageForm.Get(_site.Client, "SelraTra/Review/Add.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]").SetFile("fileLogo", "logo.jpg", new byte[] { 0xFF, 0xD8, 0xFF }).Set("fileName1", "jpg").SubmitForText(), "LogoFile:'([^']+)'").Groups[1].Value;
            Assert.EndsWith("_4.jpg", logo);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)), logo);
            // The survey field name is also the key the reply uses for it, fileSatisfied:'...'.
            string survey = System.Text.RegularExpressions.Regex.Match(PageForm.Get(_site.Client, "SelraTra/Review/Add.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]").SetFile("fileSatisfied", "survey.pdf", new byte[] { 37, 80, 68, 70 }).Set("fileName1", "pdf").SubmitForText(), "fileSatisfied:'([^']+)'").Groups[1].Value;
            Assert.EndsWith("_2.pdf", survey); // a satisfaction survey keeps its own suffix, as on the Guangdong form
            // A ".htm" suffix must be answered with the page's wrong-suffix message instead of a
            // stored file name.
            Assert.Contains("上传文件后缀名有误", PageForm.Get(_site.Client, "SelraTra/Review/Add.aspx?resourceID=" + resourceId, "//form[contains(@action,'method=postFile')]").SetFile("fileBank", "bank.htm", new byte[] { 60, 98, 62 }).Set("fileName1", "htm").SubmitForText()); // nor is a web page put on the site
            // Before any project exists, the row's hasproject action on the list page answers "0".
            Assert.Equal("0", ActivitySite.RowAction(_site.Client, "SelraTra/Review/", _site.Client.GetStringAsync("SelraTra/Review/Default.aspx").Result, "hasproject", activityId));

            // The declaration save also creates the developer-info row, keyed by the activity id;
            // projects and bills hang off its ID.
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=" + activityId));
            // The project handler answers with a capital "Code" key, whereas the declaration
            // handler uses "code", so the prefixes checked differ in case.
            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Review/ProjectItems.aspx?method=save", new Dictionary<string, string> { { "developId", developId.ToString() }, { "ProjectName", "测评花园" }, { "Province", "浙江省" }, { "City", "杭州市" }, { "PropertyType", "1" }, { "buildArea", "8000" }, { "CostStandard", "1.8" } }));
            Assert.Contains("测评花园", _site.Client.GetStringAsync("SelraTra/Review/ProjectItems.aspx?developId=" + developId).Result);
            // This list HTML is kept and reused by the upload action further down, so that action
            // works from links rendered while one project existed.
            string list = _site.Client.GetStringAsync("SelraTra/Review/Default.aspx").Result;
            // After one project is saved, the same hasproject action answers "1".
            Assert.Equal("1", ActivitySite.RowAction(_site.Client, "SelraTra/Review/", list, "hasproject", activityId));
            long memberOfReview = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MemberID FROM Register_WebResourceActivity WHERE ID=" + activityId));
            // Bills are inserted directly by SQL, with RegisterID set to the developer-info id and
            // Creator set to the member.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyBill (RegisterID, Creator, TaxID, CompanyName, VAT, TotalTax) VALUES (" + developId + ", " + memberOfReview + ", '91330100X', N'测评物业公司', 12000, 12000)");
            // The doubled quote in the SQL literal stores a company name containing an apostrophe,
            // which the bill page then has to render in an attribute.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyBill (RegisterID, Creator, TaxID, CompanyName, VAT, TotalTax) VALUES (" + developId + ", " + memberOfReview + ", '91330100Y', N'O''Neil物业', 0, 0)");
            string bills = _site.Client.GetStringAsync("SelraTra/Review/BillItems.aspx?developId=" + developId).Result;
            Assert.Contains("value='91330100X'", bills);
            // The page is parsed and each CompanyName input value is DeEntitized, so the
            // apostrophe must come back intact whichever entity the page used.
            HtmlAgilityPack.HtmlDocument billDoc = new HtmlAgilityPack.HtmlDocument();
            billDoc.LoadHtml(bills);
            Assert.Contains("O'Neil物业", System.Linq.Enumerable.Select(billDoc.DocumentNode.SelectNodes("//input[@class='CompanyName']"), n => HtmlAgilityPack.HtmlEntity.DeEntitize(n.GetAttributeValue("value", ""))));
            // Each row's input calls rowSum with its row index, the first being 0, and the page
            // must define rowSum.
            PageForm.Script(bills, @"onchange='rowSum\( 0\)'[\s\S]*function rowSum\(i\)");
            // The save URL is taken from the page's own fetch call rather than written into the
            // test.
            string save = PageForm.Script(bills, @"fetch\('([^']+)'").Groups[1].Value;
            Assert.Contains("value='91330100X'", ActivitySite.Post(_site, "SelraTra/Review/" + save, new Dictionary<string, string> { { "TaxID", "91330100X" } })); // save only checks the log-in and shows the list again

            // The upload action submits the declaration and must succeed; the list then shows the
            // reported-awaiting-review status.
            Assert.StartsWith("{\"Code\":100,", ActivitySite.RowAction(_site.Client, "SelraTra/Review/", list, "upload", activityId));
            Assert.Contains("已上报待审", _site.Client.GetStringAsync("SelraTra/Review/Default.aspx").Result);

            // Setting ViewStateRank to 100 on the resource makes the list offer the rank page for
            // it.
            ActivitySite.Sql(_site, "UPDATE WEB_Resource SET ViewStateRank=100 WHERE ID=" + resourceId);
            Assert.Contains("RankList.aspx?ReviewID=" + resourceId, _site.Client.GetStringAsync("SelraTra/Review/Default.aspx").Result);
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MemberID FROM Register_WebResourceActivity WHERE ID=" + activityId));
            // A status row is inserted first, and the member row takes its StatusID from
            // SCOPE_IDENTITY(); OtherContact holds one contact as XML.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID) VALUES (" + memberId + ") INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, OtherContact) VALUES (" + memberId + ", SCOPE_IDENTITY(), N'测评物业公司', N'<Root><Item ContactName=\"联系人甲\" /></Root>')");
            // Both declaration pages must list the member's stored contacts.
            foreach (string add in new[] { "Add.aspx", "GdReporting/ReviewAdd.aspx" }) // the member's contacts, each removable by DelContact
            {
                PageForm contacts = PageForm.Get(_site.Client, "SelraTra/Review/" + add, "//form[@id='formInfo']");
                // The XPath needs a contacts-table row whose input holds the contact name and
                // whose link's onclick calls DelContact.
                Assert.NotNull(contacts.Doc.DocumentNode.SelectSingleNode("//table[@id='contacts']/tr[td/input[@value='联系人甲']]/td/a[@onclick='return DelContact(this);']"));
                // DelContact removes the clicked row together with the row after it.
                PageForm.Script(contacts.Html, @"function DelContact\(a\) \{ var tr = a\.closest\('tr'\); tr\.nextElementSibling\.remove\(\); tr\.remove\(\);");
            }
            // A rank row with score 95.5 and position 1 is inserted for this review and member.
            ActivitySite.Sql(_site, "INSERT INTO Register_ReviewRank (ReviewID, MemberID, Score, RankNum) VALUES (" + resourceId + ", " + memberId + ", 95.5, 1)");
            string rank = _site.Client.GetStringAsync("SelraTra/Review/RankList.aspx?ReviewID=" + resourceId).Result;
            // The logged-in member's own row is rendered with class 'select'.
            Assert.Contains("<tr class='select' ><td>1</td><td>测评物业公司</td><td>95.5</td></tr>", rank);
        }

        [Fact]
        public void Member_SavingAnotherMembersDeclaration_ChangesNothing()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'测评两家', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "owner" + resourceId);
            // This posts straight to the save handler without loading the form; only resourceID
            // and CompanyName are sent.
            ActivitySite.Post(_site, "SelraTra/Review/Add.aspx?method=save", new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "CompanyName", "甲物业" } });
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=" + activityId));
            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Review/ProjectItems.aspx?method=save", new Dictionary<string, string> { { "developId", developId.ToString() }, { "ProjectName", "甲花园" }, { "PropertyType", "1" }, { "buildArea", "100" } }));
            long projectId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyProject WHERE developId=" + developId));

            // Logging in again on the same client switches every later request to the second
            // member.
            ActivitySite.RegisterAndLogIn(_site, "other" + resourceId);
            // The save names the first member's activity id and must answer code -1; the next line
            // checks that the stored name is still the first one.
            Assert.StartsWith("{\"code\":-1,", ActivitySite.Post(_site, "SelraTra/Review/Add.aspx?method=save&id=" + activityId, new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "CompanyName", "乙物业" } }));
            Assert.Equal("甲物业", Convert.ToString(ActivitySite.Sql(_site, "SELECT CompanyName FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=" + activityId)));
            // nor does a save or delete of its project by the project's id change it
            Assert.StartsWith("{\"Code\":-1,", ActivitySite.Post(_site, "SelraTra/Review/ProjectItems.aspx?method=save&id=" + projectId, new Dictionary<string, string> { { "developId", developId.ToString() }, { "ProjectName", "乙花园" }, { "PropertyType", "1" }, { "buildArea", "100" } }));
            Assert.StartsWith("{\"Code\":-1,", _site.Client.GetStringAsync("SelraTra/Review/ProjectItems.aspx?method=del&id=" + projectId).Result);
            // Neither the save nor the delete may touch the stored project name.
            Assert.Equal("甲花园", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectName FROM Register_CompanyProject WHERE ID=" + projectId)));
        }

        [Fact]
        public void DataRepair_RecountsProjectsOfEveryDeclaration()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'数据修复', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "repair" + resourceId);
            ActivitySite.Post(_site, "SelraTra/Review/Add.aspx?method=save", new Dictionary<string, string> { { "resourceID", resourceId.ToString() }, { "CompanyName", "修复物业" } });
            long developId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT A.ID FROM Register_CompanyDeveloperInfo A JOIN Register_WebResourceActivity B ON A.WebResourceActivityID=B.ID WHERE B.ResourceID=" + resourceId));
            // The project is inserted without ProjectNum or BusinessArea being updated; its
            // SonProperty XML carries a buildArea of 1200.
            ActivitySite.Sql(_site, "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (" + developId + ", N'甲', '<Root><Item PropertyType=\"7\" buildArea=\"1200\" CostStandard=\"3\" /></Root>')");

            // The repair page is called with no parameters; its reply must start with "100" and
            // end with "UpdateNumArea".
            string reply = _site.Client.GetStringAsync("SelraTra/Review/GdReporting/Test.aspx").Result;
            Assert.StartsWith("100", reply);
            Assert.EndsWith("UpdateNumArea", reply);
            // After the repair, the declaration counts its one project and takes BusinessArea 1200
            // from that project's buildArea.
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectNum FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
            Assert.Equal(1200m, Convert.ToDecimal(ActivitySite.Sql(_site, "SELECT BusinessArea FROM Register_CompanyDeveloperInfo WHERE ID=" + developId)));
        }
    }
}
