/*
 * End-to-end tests of the membership application flow. Each test drives the running site over HTTP
 * as a Member built on the shared SiteFixture, and checks both the rendered pages and the database
 * rows behind them. A test first saves the application through PropMemberAdd.aspx?method=save1 and
 * then submits it from the status hub. Shown turns each submit's JSON answer into the message the
 * hub's own script would display, so the expected wording comes from the page. Scalar reads or
 * changes rows directly, and AsAssociation wraps the steps that must run for a given association
 * type.
 */
using System;
using System.IO;
using System.IO.Compression;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>
    /// xUnit runs the classes in the "Site" collection one after another and hands each of them the
    /// same SiteFixture through its constructor.
    /// </summary>
    [Collection("Site")]
    public class ApplicationTests
    {
        private readonly SiteFixture _site;

        public ApplicationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>A member who registered fills in the application form, submits it and sees its status.</summary>
        [Fact]
        public void RegisteredMember_AppliesSubmitsAndSeesStatus()
        {
            // The Member is disposed when the test ends.
            using (var m = new Member(_site))
            {
                // Before anything is saved, the hub reports the "not applied" status.
                Assert.Contains("申请状态：未申请", m.Get("SelraTra/Association/Default.aspx"));
                Assert.Contains("name=\"CompanyName\"", m.Get("SelraTra/PrireVan/PropMemberAdd.aspx"));

                // An empty CompanyMemberID posts the form as an application that has no row yet.
                string saved = m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyMemberID", "",
                    "CompanyName", "示例物业公司", "MemberType", "5", "LegalPerson", "张三", "FoundDate", "2001-05-01", "ContactJob", "总经理");
                // A successful save answers with text that starts with "0§".
                Assert.StartsWith("0§", saved);
                string form = m.Get("SelraTra/PrireVan/PropMemberAdd.aspx");
                Assert.Contains("value=\"示例物业公司\"", form);
                // The reopened form must reselect MemberType 5 in its drop-down, not just hold the
                // value.
                Assert.Contains("<option value=\"5\" selected=\"selected\">", form);
                // Once saved but not yet submitted, the hub marks the application with data-status
                // 0.
                Assert.Contains("data-status=\"0\"", m.Get("SelraTra/Association/Default.aspx"));
                Assert.Equal("00001", m.Scalar("Select MemberServices From Register_Member Where ID=@p0", m.ID));

                // The order matters: the first submit must succeed so that the second one, on the
                // next line, is refused as a repeat.
                Assert.Equal("提交成功", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx")));
                Assert.Equal("申请已提交，不能重复提交", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx")));
                Assert.Contains("申请状态：已提交，待审核", m.Get("SelraTra/Association/Default.aspx"));
                // Once submitted, the form no longer offers its save button.
                Assert.DoesNotContain("onclick=\"save()\"", m.Get("SelraTra/PrireVan/PropMemberAdd.aspx"));

                // Posting the hub's form with hidId and hidData set returns the filled application
                // as a Word file.
                byte[] doc = PageForm.Get(m.Client, "SelraTra/Association/Default.aspx").Set("hidId", "1").Set("hidData", "1").Submit("method").Content.ReadAsByteArrayAsync().Result;
                // A .docx file is a zip archive, and word/document.xml holds its body text.
                using (var zip = new ZipArchive(new MemoryStream(doc)))
                using (var r = new StreamReader(zip.GetEntry("word/document.xml").Open()))
                {
                    string xml = r.ReadToEnd();
                    Assert.Contains("示例物业公司", xml);
                    Assert.Contains("张三", xml);
                }
            }
        }

        /// <summary>A submitted member quits; the status moves to 7 and the form starts afresh.</summary>
        [Fact]
        public void QuitMember_MovesStatusToQuitAndFormStartsAfresh()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "退会测试公司");
                m.SubmitFromPage("SelraTra/Association/Default.aspx");
                // The newest status row for this member is the one the quit page must offer as its
                // id.
                long statusId = Convert.ToInt64(m.Scalar("Select Max(ID) From Register_CompanyMember_Status Where MemberID=@p0", m.ID));
                Assert.Contains("value=\"" + statusId + "\"", m.Get("SelraTra/Association/QuitMember.aspx?typeId=1"));

                // Quitting with typeId 1 and a remark is answered with Code 100.
                Assert.Contains("\"Code\":100", m.Post("SelraTra/Association/QuitMember.aspx", "method", "save", "typeId", "1", "id", statusId.ToString(), "remark", "业务调整"));
                Assert.Contains("申请状态：已退会", m.Get("SelraTra/Association/Default.aspx"));
                // After quitting, the form no longer shows the old company name.
                Assert.DoesNotContain("退会测试公司", m.Get("SelraTra/PrireVan/PropMemberAdd.aspx"));
                // Repeating the quit on the same status row with an empty remark is answered with
                // Code -2.
                Assert.Contains("\"Code\":-2", m.Post("SelraTra/Association/QuitMember.aspx", "method", "save", "typeId", "1", "id", statusId.ToString(), "remark", ""));
            }
        }

        /// <summary>The page's AjaxPro request to be a representative enterprise sets IsRepresent to 2.</summary>
        [Fact]
        public void SetIsRepresent_MarksTheStatusRecord()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "代表企业");
                // This calls SetIsRepresent on SelraTra.Association.Default through the AjaxPro
                // script of the hub page just fetched.
                Accounts.AccountClient.AjaxFromPage(m.Client, m.Get("SelraTra/Association/Default.aspx"), "SelraTra.Association.Default", "SetIsRepresent");
                // The AjaxPro path stores 2. The SocMemberAdd postback in FormVariantTests stores
                // 1.
                Assert.Equal(2L, Convert.ToInt64(m.Scalar("Select IsRepresent From Register_CompanyMember_Status Where MemberID=@p0", m.ID)));
            }
        }

        /// <summary>
        /// For Ralvario (type 2) the hub's submit sends submitRalvario, kept as a status-page submit (source 2); for Hangzhou
        /// (15) submitHz, refused until the four attachments are on the application.
        /// </summary>
        [Fact]
        public void AssociationSubmits_RalvarioFromTheStatusPage_HangzhouNeedsAttachments()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "汕尾提交" + m.UserName);
                // The submit runs for association type 2, and the status row then records
                // SubmitSource 2.
                m.AsAssociation(2, () => Assert.Equal("提交成功", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx"))));
                Assert.Equal(2L, Convert.ToInt64(m.Scalar("Select SubmitSource From Register_CompanyMember_Status Where MemberID=@p0", m.ID)));
            }
            // A second Member gives the Hangzhou case an application of its own.
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "杭州提交" + m.UserName);
                m.AsAssociation(15, () =>
                {
                    // Without the four attachment columns filled, the submit is refused with
                    // "附件未上传".
                    Assert.Equal("附件未上传", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx")));
                    // The four file columns are set directly instead of being uploaded, which is
                    // enough for the second submit to pass.
                    m.Scalar("Update Register_CompanyMember Set BusinessLicenseFile='a.pdf',GeneralManagerFile='b.pdf',ApplicationFormFile='c.pdf',CompanyInfoFile='d.pdf' Where MemberID=@p0", m.ID);
                    Assert.Equal("提交成功", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx")));
                });
                // The accepted submit leaves the status row at Status 1.
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select Status From Register_CompanyMember_Status Where MemberID=@p0", m.ID)));
            }
        }

        /// <summary>
        /// For Ralvario (type 2) the hub's 填写入会申请表 opens the notice, whose link opens the application form: it saves
        /// through the application save (PropMemberAdd.aspx?method=save1) and reopens with the values; the hub's submit
        /// before any application shows its failure.
        /// </summary>
        [Fact]
        public void RalvarioApplication_FromTheNotice_SavesAndReopens()
        {
            using (var m = new Member(_site))
            {
                m.AsAssociation(2, () =>
                {
                    // With no application saved yet, the hub's submit shows "提交失败".
                    Assert.Equal("提交失败", Shown(m.Get("SelraTra/Association/Default.aspx"), m.SubmitFromPage("SelraTra/Association/Default.aspx")));
                    // The notice URL is taken from the hub's "填写入会申请表" link, so the test follows
                    // the same path a user would.
                    string notice = "SelraTra/Association/" + PageForm.Script(m.Get("SelraTra/Association/Default.aspx"), @"href=""(RalvarioNotice\.aspx)"">填写入会申请表").Groups[1].Value;
                    string url = PageForm.Script(m.Get(notice), @"href=""/(SelraTra/Association/RalvarioMemberAdd\.aspx)"">填写入会申请表").Groups[1].Value;
                    PageForm form = PageForm.Get(m.Client, url, "//form[@id='frmMember']");
                    // The match is not used. The call checks that save() posts the whole form with
                    // fetch and then shows "已保存".
                    PageForm.Script(form.Html, @"onclick=""save\(\)""[\s\S]*fetch\(f\.action, \{ method: 'POST', body: new URLSearchParams\(new FormData\(f\)\)[\s\S]*innerText = '已保存'");
                    // SubmitForText posts the form's fields the way the page's fetch would.
                    Assert.StartsWith("0§", form.Set("CompanyName", "汕尾物业" + m.UserName).Set("LegalPerson", "王五").Set("Address", "汕尾路1号")
                        .Set("FoundDate", "2003-04-05").Set("ManagerJob", "副总经理").SubmitForText());

                    string reopened = m.Get(url);
                    Assert.Contains("value=\"汕尾物业" + m.UserName + "\"", reopened);
                    Assert.Contains("value=\"汕尾路1号\"", reopened);
                    Assert.Contains("value=\"2003-04-05\"", reopened);
                    // ManagerJob is a drop-down, so the stored value must come back as the
                    // selected option.
                    Assert.Contains("<option value=\"副总经理\" selected=\"selected\">", reopened);
                    Assert.Contains("RalvarioProjectItems.aspx?CompanyMemberID=", reopened);
                    // another member's save or delete of the application's project by its id leaves it as it was
                    string items = "SelraTra/Association/" + PageForm.Script(reopened, @"RalvarioProjectItems\.aspx\?CompanyMemberID=\d+").Value;
                    // An empty ID makes SaveProject create a new project row.
                    Assert.StartsWith("{\"Code\":100,", m.Post(items + "&method=SaveProject", "ID", "", "ProjectName", "汕尾花园"));
                    // The newest row with this project name is taken as the one just created.
                    long projectId = Convert.ToInt64(m.Scalar("Select Max(ID) From Register_CompanyProjectRalvario Where ProjectName=N'汕尾花园'"));
                    using (var other = new Member(_site))
                    {
                        // Another member sending this project's ID gets Code -1 on both save and
                        // delete.
                        Assert.StartsWith("{\"Code\":-1,", other.Post(items + "&method=SaveProject", "ID", projectId.ToString(), "ProjectName", "别家花园"));
                        Assert.StartsWith("{\"Code\":-1,", other.Post(items + "&method=DelProject", "ID", projectId.ToString()));
                    }
                    // The project name is unchanged after the other member's attempts.
                    Assert.Equal("汕尾花园", m.Scalar("Select ProjectName From Register_CompanyProjectRalvario Where ID=@p0", projectId));
                });
            }
        }

        /// <summary>The message the hub's script shows for a submit's answer.</summary>
        internal static string Shown(string hub, string answer)
        {
            // The fallback text is read from the hub's script, which shows r.Summary and otherwise
            // a fixed string.
            string otherwise = PageForm.Script(hub, @"innerText = r\.Summary \|\| '([^']*)'").Groups[1].Value;
            string summary = (string)JObject.Parse(answer)["Summary"];
            // A missing or empty Summary gives the fallback. For example, {"Summary":""} returns
            // the text captured from the script, while {"Summary":"提交成功"} returns "提交成功".
            return string.IsNullOrEmpty(summary) ? otherwise : summary;
        }
    }
}
