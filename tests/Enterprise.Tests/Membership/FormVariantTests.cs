/*
 * Tests that the application pages share one saved application, and that the personal form's
 * certificate rows round-trip through the OtherContact field. OtherContact holds a Root element
 * with one Item per certificate row and one attribute per box. The page scripts are not executed
 * here: the tests match patterns in their text with PageForm.Script and then post what the script
 * would send. Box names are read from the page itself, so the built XML follows the page's own
 * field names.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>
    /// The "Site" collection shares SiteFixture with the other membership test classes and runs
    /// with them one at a time.
    /// </summary>
    [Collection("Site")]
    public class FormVariantTests
    {
        private readonly SiteFixture _site;

        public FormVariantTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Every per-association application form shows the member's saved application; the personal form saves
        /// both steps and the certificate rows its script leaves; the representative request posts back and sets IsRepresent.
        /// </summary>
        [Fact]
        public void ApplicationFormVariants_ShowSaveAndRequestRepresentative()
        {
            using (var m = new Member(_site))
            {
                // the member menu opens the personal member form
                string person = "SelraTra/" + PageForm.Script(m.Get("SelraTra/Association/Default.aspx"), @"href=""[^""]*(PrireVan/PersonMemberAdd\.aspx)"">个人会员申请表").Groups[1].Value;
                // no saved rows yet: 添加证书 adds a row of the boxes that save() writes into OtherContact
                PageForm blank = PageForm.Get(m.Client, person, "//form[@id='frmMember']");
                PageForm.Script(blank.Html, @"onclick=""BtnAdd\(\)""");
                // This collects the names of the text and date inputs in BtnAdd's row template,
                // with the trailing 1 dropped, so that "SatisfiedContentOther1" gives
                // "SatisfiedContentOther". The regex [^}]* stops at the first closing brace.
                string[] boxes = Regex.Matches(PageForm.Script(blank.Html, @"function BtnAdd\(\) \{[^}]*\}").Value, @"type='(?:text|date)'[^>]*name='(\w+)1'").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
                string[] typed = { "物业管理师", "协会", "WY001", "2020-01-01", "2025-01-01" };
                // Names are paired with the typed values by index, so the row template must have
                // at most five boxes. For example, the third box gets "WY001".
                blank.Set("CompanyName", "多协会物业公司").Set("OtherContact", "<Root><Item " + string.Join(" ", boxes.Select((n, i) => n + "=\"" + typed[i] + "\"")) + " /></Root>");
                Assert.StartsWith("0§", blank.SubmitForText());
                // The reopened form writes certificate values in single-quoted attributes.
                Assert.Contains("value='WY001'", m.Get(person));
                // Every listed page must show the company name saved once from the personal form.
                foreach (string page in new[] { "Association/MemberAdd", "Association/FenmerexMemberAdd", "Association/GdMemberAdd", "Association/GyMemberAdd",
                    "Association/RalvarioMemberAdd", "Association/SocMemberAdd", "Association/NorsalixSocMemberAdd", "Association/SuppMemberAdd",
                    "Association/NorsalixSuppMemberAdd", "Association/HzYwhMemberAdd", "Association/jyhqSchMemberAdd", "Association/jyhqSocMemberAdd",
                    "Association/HzMemberAdd", "Association/HfZwhMember", "Association/SolbezoMemberAdd", "Association/ZwhMemberAdd",
                    "QualeRa/CdMemberAdd", "QualeRa/SuppMemberAdd", "PrireVan/PersonMemberAdd", "PrireVan/RelateMemberAdd" })
                    Assert.Contains("value=\"多协会物业公司\"", m.Get("SelraTra/" + page + ".aspx"));

                // saved certificate rows: BtnDel removes one, save() sends the rows left as OtherContact; dates pick through WdatePicker
                m.Scalar("Update Register_CompanyMember Set OtherContact=@p1 Where MemberID=@p0", m.ID, "<Root><Item SatisfiedFrequencyOther='甲证' SatisfiedContent='甲' SatisfiedContentOther='A1' EvaluatOrganizationOther='2020-01-01' InvestCountry='2025-01-01' />"
                    + "<Item SatisfiedFrequencyOther='乙证' SatisfiedContent='乙' SatisfiedContentOther='B2' EvaluatOrganizationOther='2021-02-02' InvestCountry='2026-02-02' /></Root>");
                // The page is reopened after OtherContact is set to two certificate rows.
                PageForm certs = PageForm.Get(m.Client, person, "//form[@id='frmMember']");
                PageForm.Script(certs.Html, @"function BtnDel\(b\) \{ b\.closest\('tr'\)\.remove\(\); \}[\s\S]*f\.elements\.OtherContact\.value = certs\(\)");
                // both steps post from the page's script and show the answer as a message
                PageForm.Script(certs.Html, @"onsubmit=""return save2\(this\);""[\s\S]*\.then\(function \(\) \{ alert\('已保存'\); \}\)[\s\S]*alert\('已保存'\); location\.reload\(\);");
                Assert.Contains("function WdatePicker", m.Get("SelraTra/StarRating/" + PageForm.Script(certs.Html, @"src=""\.\./StarRating/(SRHonor\.js)""").Groups[1].Value));
                // Index 1 takes the second row that has a delete button, as if the first row had
                // been removed with BtnDel. Its text boxes, date boxes included, supply the
                // attribute names and values.
                var left = certs.Doc.DocumentNode.SelectNodes("//table[@id='certs']//tr[.//input[@onclick='BtnDel(this)']]")[1].SelectNodes(".//input[@type='text']");
                // The answer is not read; only the stored result is checked below.
                certs.Set("OtherContact", "<Root><Item " + string.Join(" ", left.Select(i => i.GetAttributeValue("name", "").TrimEnd('1') + "=\"" + i.GetAttributeValue("value", "") + "\"")) + " /></Root>").Submit().Dispose();
                string reopened = m.Get(person);
                Assert.DoesNotContain("甲证", reopened);
                // Only the kept row's values remain, such as its expiry date of 2026-02-02.
                Assert.Contains("value='2026-02-02'", reopened);

                // StatusID is read now and used at the end to find the status row that the
                // representative request changes.
                string statusId = m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID).ToString();
                // The second-step form is posted on its own, and its answer must contain "444".
                Assert.Contains("444", PageForm.Get(m.Client, "SelraTra/PrireVan/PersonMemberAdd.aspx", "//form[@id='frmSecond']").Set("EmployeeNum", "35").Set("Remark", "第二步备注").SubmitForText());
                // reopened, the page shows the second step as stored
                PageForm second = PageForm.Get(m.Client, person, "//form[@id='frmSecond']");
                Assert.Equal("35", second["EmployeeNum"]);
                Assert.Equal("第二步备注", second["Remark"]);
                // PropMemberSecond.aspx?type=1 shows the same stored second-step values.
                Assert.Contains("name=\"EmployeeNum\" value=\"35\"", m.Get("SelraTra/PrireVan/PropMemberSecond.aspx?type=1"));
                // The print page finds the application by its Register_CompanyMember ID.
                Assert.Contains("多协会物业公司", m.Get("SelraTra/Association/MemberInfoPrint.aspx?id=" + m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID)));

                string form = m.Get("SelraTra/Association/SocMemberAdd.aspx");
                // A WebForms postback needs the __VIEWSTATE and __EVENTVALIDATION values from the
                // GET, plus the button's name and text, to fire btnSubmit.
                m.Post("SelraTra/Association/SocMemberAdd.aspx", "__VIEWSTATE", Regex.Match(form, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value,
                    "__EVENTVALIDATION", Regex.Match(form, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value, "btnSubmit", "申请成为代表企业");
                // This postback path stores IsRepresent 1.
                Assert.Equal(1L, System.Convert.ToInt64(m.Scalar("Select IsRepresent From Register_CompanyMember_Status Where ID=@p0", statusId)));
            }
        }
    
        /// <summary>A saved certificate whose issuer holds an apostrophe reopens with the whole name in its box.</summary>
        [Fact]
        public void PersonForm_CertificateWithApostrophe_ReopensWhole()
        {
            using (var m = new Member(_site))
            {
                // The first save creates the row that the OtherContact update on the next line
                // changes.
                PageForm.Get(m.Client, "SelraTra/PrireVan/PersonMemberAdd.aspx", "//form[@id='frmMember']").Set("CompanyName", "证书单位" + m.UserName).SubmitForText();
                // The issuer sits in a double-quoted XML attribute so that the apostrophe survives
                // as stored data.
                m.Scalar("Update Register_CompanyMember Set OtherContact=@p1 Where MemberID=@p0", m.ID, "<Root><Item SatisfiedFrequencyOther='物业管理师' SatisfiedContent=\"St John's College\" SatisfiedContentOther='C3' EvaluatOrganizationOther='2020-01-01' InvestCountry='2025-01-01' /></Root>");
                PageForm f = PageForm.Get(m.Client, "SelraTra/PrireVan/PersonMemberAdd.aspx", "//form[@id='frmMember']");
                var box = f.Doc.DocumentNode.SelectSingleNode("//input[@name='SatisfiedContent1']");
                // DeEntitize decodes entities such as &#39;, so an encoded apostrophe still
                // compares equal to the full name.
                Assert.Equal("St John's College", HtmlAgilityPack.HtmlEntity.DeEntitize(box.GetAttributeValue("value", "")));
            }
        }

        /// <summary>A visitor posting a UserID to an application form with the admin flag is sent to log in, not taken for the back office.</summary>
        [Fact]
        public void AdminFlag_WithPostedUserID_SendsVisitorToLogIn()
        {
            // The new client has no logged-in session, and with AllowAutoRedirect off the redirect
            // comes back as is instead of being followed.
            using (var visitor = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new System.Uri(_site.BaseUrl) })
                foreach (string page in new[] { "GdMemberAdd", "HzMemberAdd", "StandingMemberAddBJ" })
                    using (var r = visitor.PostAsync("SelraTra/Association/" + page + ".aspx?isAdmin=1", new System.Net.Http.FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("UserID", "1") })).Result)
                        Assert.Equal(System.Net.HttpStatusCode.Found, r.StatusCode);
        }

        /// <summary>
        /// The Norsalix status hub (Association/NorsalixDefault.aspx) and the member-home tab (TabPage/NorsalixDefault in
        /// GyDefault.aspx) download the filled application form, submit it (submitRalvario for type 2, as a status-page
        /// submit) and show the new status.
        /// </summary>
        [Theory]
        [InlineData("SelraTra/Association/NorsalixDefault.aspx", "post")]
        [InlineData("SelraTra/GyDefault.aspx", "tabPost")]
        public void NorsalixHub_DownloadsSubmitsAndShowsStatus(string hub, string function)
        {
            using (var m = new Member(_site))
            {
                // The application is saved as MemberType 2 with LegalPerson 赵六, the values the
                // Word file must contain.
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyMemberID", "", "CompanyName", "枢纽公司" + m.UserName, "MemberType", "2", "LegalPerson", "赵六");
                // Each hub shows the saved but unsubmitted application with data-status 0.
                Assert.Contains("data-status=\"0\"", m.Get(hub));
                // The hub's form is posted with hidId and hidData set, as on the main hub, and the
                // Word file it returns is read.
                byte[] doc = PageForm.Get(m.Client, hub).Set("hidId", "1").Set("hidData", "1").Submit("method").Content.ReadAsByteArrayAsync().Result;
                using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(doc)))
                using (var r = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
                {
                    string xml = r.ReadToEnd();
                    Assert.Contains("枢纽公司" + m.UserName, xml);
                    Assert.Contains("赵六", xml);
                }
                // The function argument names the script function on this hub that the submit
                // follows, either post or tabPost.
                m.AsAssociation(2, () => Assert.Equal("提交成功", ApplicationTests.Shown(m.Get(hub), m.SubmitFromPage(hub, function))));
                Assert.Equal(2L, System.Convert.ToInt64(m.Scalar("Select SubmitSource From Register_CompanyMember_Status Where MemberID=@p0", m.ID)));
                // After the submit, the hub shows data-status 1.
                Assert.Contains("data-status=\"1\"", m.Get(hub));
            }
        }
    }
}
