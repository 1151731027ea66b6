/*
 * Walks one member through the four-step credit grade declaration and checks the rules around it.
 * Send loads a step's page, fills its form and hands it to SendAsScript with the ?method= address
 * found in the page script. Next reads the page that each 下一步 button opens, and the ActivityID
 * returned by the first save is appended to every later page. A second member tries to read, save,
 * delete, complete and export the same records, and database queries show nothing changed. The
 * second test adds and deletes one row on each of the three list steps.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>The four-step credit grade declaration (Credit/creditregisterfirst, CreditRegisterSecond, Third, Fourth): basic data, projects, managers, clients, then completion locks it.</summary>
    [Collection("Site")]
    public class CreditGradeDeclarationTests
    {
        private readonly SiteFixture _site;

        public CreditGradeDeclarationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The relative path that every step page sits under. Send and the tests prefix it
        /// themselves.
        /// </summary>
        private const string Dir = "SelraTra/Credit/";

        /// <summary>Fills a step's form on its page and sends it as its button does (send('?method=...', ...)).</summary>
        private static string Send(CreditSite member, string url, string method, params string[] nameValues)
        {
            PageForm form = PageForm.Get(member.Client, Dir + url);
            for (int i = 0; i < nameValues.Length; i += 2)
                form.Set(nameValues[i], nameValues[i + 1]);
            return CreditSite.SendAsScript(form, "(?:send|post)\\(\"(\\?method=" + method + ")\"");
        }

        /// <summary>The page the step's 下一步 opens (with the form's ActivityID after it).</summary>
        private static string Next(string html, string page)
        {
            // The onclick is HTML-decoded first so that entity-encoded quotes still match. Only
            // the page name is captured, so callers append ?ActivityID= themselves.
            return PageForm.Script(System.Net.WebUtility.HtmlDecode(html), "value=\"下一步\" onclick=\"location.href = '(" + page + ")\\?ActivityID=' \\+ this.form.ActivityID.value\"").Groups[1].Value;
        }

        [Fact]
        public void Member_FillsFourStepsAndCompletes_DeclarationIsLocked()
        {
            CreditSite member = new CreditSite(_site, "grade1");
            // The first save carries no ActivityID, so it creates the declaration and answers with
            // its new ActivityID.
            string basic = Send(member, "creditregisterfirst.aspx", "save", "CompanyName", "运河物业", "CreditType", "1", "Corporation", "李四");
            Assert.Contains("\"Code\":100", basic);
            // ActivityID is a bare number in the JSON; for example, "ActivityID":57 yields "57".
            string activityId = Regex.Match(basic, "\"ActivityID\":(\\d+)").Groups[1].Value;
            string step = "?ActivityID=" + activityId;
            // 完成前必须有项目
            Assert.Contains("\"code\":-1", Send(member, "CreditRegisterFourth.aspx" + step, "completed"));

            // 推荐材料：上传为附件组，再记入申报
            PageForm first = PageForm.Get(member.Client, Dir + "creditregisterfirst.aspx" + step);
            Assert.Contains("\"CompanyName\":\"运河物业\"", first.Html);
            string upload = PageForm.Script(first.Html, "post\\(\"([^\"]+UploadFile.aspx)\"").Groups[1].Value;
            var file = new System.Net.Http.MultipartFormDataContent();
            file.Add(new System.Net.Http.ByteArrayContent(Encoding.UTF8.GetBytes("推荐信")), "RecommenFile", "letter.txt");
            string fileId;
            // The leading slash is trimmed because a path starting with / would resolve from the
            // host root and drop any path in the client's BaseAddress.
            using (var r = member.Client.PostAsync(upload.TrimStart('/'), file).Result)
                fileId = r.Content.ReadAsStringAsync().Result;
            PageForm.Script(first.Html, "post\\(\"\\?method=saveFile\"");
            Assert.Contains("\"Code\":100", member.Post(Dir + "creditregisterfirst.aspx?method=saveFile", "ActivityID", activityId, "RecommenFile", fileId));
            // 别的会员打开这份申报看不到企业名称，他的保存、上传不改动它
            CreditSite other = new CreditSite(_site, "grade3");
            Assert.DoesNotContain("运河物业", other.Get(Dir + "creditregisterfirst.aspx" + step));
            Assert.Contains("无权操作该记录", Send(other, "creditregisterfirst.aspx" + step, "save", "CompanyName", "别家物业"));
            // The other member's saveFile with RecommenFile 0 is sent without checking its answer.
            // The query below shows the attached file is still letter.txt.
            other.Post(Dir + "creditregisterfirst.aspx?method=saveFile", "ActivityID", activityId, "RecommenFile", "0");
            Assert.Equal("运河物业", member.Scalar("SELECT CompanyName FROM Register_CreditBasic WHERE WebResourceActivityID=@p0", activityId));
            Assert.Equal("letter.txt", member.Scalar("SELECT f.FileName FROM Register_CreditBasic b JOIN System_File f ON f.FileID=b.RecommenFile WHERE b.WebResourceActivityID=@p0", activityId));

            // 每一步的“下一步”打开下一页
            string second = Next(first.Html, "CreditRegisterSecond.aspx") + step;
            // Step two's project fields. Its answer spells code in lower case, unlike the first
            // step's Code.
            Assert.Contains("\"code\":100", Send(member, second, "save", "ProjectName", "运河家园", "ProjectAddress", "拱墅区", "BuildialTotalArea", "86000", "ContractStartDate", "2023-01-01"));
            string third = Next(member.Get(Dir + second), "CreditRegisterThird.aspx") + step;
            Assert.Contains("\"code\":100", Send(member, third, "save", "EmployeeName", "王经理", "EmployeeDuty", "项目经理"));
            string fourth = Next(member.Get(Dir + third), "CreditRegisterFourth.aspx") + step;
            Assert.Contains("\"code\":100", Send(member, fourth, "save", "EmployeeName", "赵业主"));
            // Managers and clients are both saved as EmployeeName, so these two checks show that
            // each step lists only its own rows.
            Assert.Contains("王经理", member.Get(Dir + "CreditRegisterThird.aspx" + step));
            Assert.DoesNotContain("王经理", member.Get(Dir + "CreditRegisterFourth.aspx" + step));

            // 编辑：行号进表单的 ID，再保存
            string projectId = member.Scalar("SELECT ID FROM Register_CreditProject WHERE WebResourceActivityID=@p0", activityId).ToString();
            Assert.Contains("<tr dataid='" + projectId + "'>", member.Get(Dir + "CreditRegisterSecond.aspx" + step));
            // Passing the row's ID makes save update that project, and the single-row query below
            // then reads the new name.
            Send(member, "CreditRegisterSecond.aspx" + step, "save", "ID", projectId, "ProjectName", "运河家园二期");
            Assert.Equal("运河家园二期", member.Scalar("SELECT ProjectName FROM Register_CreditProject WHERE WebResourceActivityID=@p0", activityId));

            // 别的会员不能替他完成申报
            Send(other, "CreditRegisterFourth.aspx" + step, "completed");
            // Status stays 1 after the other member's attempt and becomes 2 only when the owner
            // completes the declaration.
            Assert.Equal(1, System.Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
            Assert.Contains("\"code\":100", Send(member, "CreditRegisterFourth.aspx" + step, "completed"));
            Assert.Equal(2, System.Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
            // 提交后只能查看，不能再改
            string projects = member.Get(Dir + "CreditRegisterSecond.aspx" + step);
            Assert.Contains("查看", projects);
            Assert.DoesNotContain("DelProject(this)", projects);
            // Adding IsAdmin=1 to the URL does not bring the delete links back.
            Assert.DoesNotContain("DelProject(this)", member.Get(Dir + "CreditRegisterSecond.aspx" + step + "&IsAdmin=1"));
            // Deleting by project ID is refused once the declaration is completed, and the project
            // name stays unchanged.
            Assert.Contains("申报不存在或已提交", member.Post(Dir + "CreditRegisterSecond.aspx?method=del", "ID", projectId));
            Assert.Equal("运河家园二期", member.Scalar("SELECT ProjectName FROM Register_CreditProject WHERE WebResourceActivityID=@p0", activityId));

            // 第四步的“打印”与申报列表的“导出Word版”发出同一张表；“关闭”回到列表，列表的“查看”打开只读的申报
            PageForm print = PageForm.Get(member.Client, Dir + fourth, "//form[@id='downForm']");
            string buttons = System.Net.WebUtility.HtmlDecode(print.Html);
            PageForm.Script(buttons, "value=\"打印\" onclick=\"document.getElementById\\('downForm'\\).submit\\(\\)\"");
            // The print form's hidden ID is the declaration's ActivityID.
            Assert.Equal(activityId, print["ID"]);
            string list = Dir + PageForm.Script(buttons, "value=\"关闭\" onclick=\"location.href = '(Default.aspx)'\"").Groups[1].Value;
            PageForm down = PageForm.Get(member.Client, list, "//form[@id='downForm']");
            // The list's export form posts to the same action as step four's print form.
            Assert.Equal(print.Action, down.Action);
            PageForm.Script(down.Html, "downCredit\\(" + activityId + "\\)");
            PageForm.Script(down.Html, "SeeBasicInfo\\(" + activityId + ",");
            string seen = member.Get(Dir + PageForm.Script(down.Html, "function SeeBasicInfo\\(id\\) \\{ location.href = \"(creditregisterfirst.aspx\\?ActivityID=)\" \\+ id").Groups[1].Value + activityId);
            Assert.DoesNotContain("value=\"保存\"", seen);
            Assert.Contains("value=\"下一步\"", seen);
            // 会员在地址上带 IsAdmin=1 也只能查看
            Assert.DoesNotContain("value=\"保存\"", member.Get(Dir + "creditregisterfirst.aspx?ActivityID=" + activityId + "&IsAdmin=1"));
            // 申报列表的“导出Word版”下载整份申报：基本信息、项目、管理人员与客户
            using (System.Net.Http.HttpResponseMessage r = down.Set("ID", activityId).Submit())
            using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(r.Content.ReadAsByteArrayAsync().Result)))
            using (var xml = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                string doc = xml.ReadToEnd();
                // 初次申报 is the only expected text the test never typed; it appears for the saved
                // CreditType 1.
                foreach (string v in new[] { "运河物业", "初次申报", "运河家园", "王经理", "赵业主" })
                    Assert.Contains(v, doc);
            }
            // 别的会员导出这份申报得不到它
            Assert.Equal("活动不存在", other.Post(down.Action.ToString(), down.Fields.SelectMany(f => new[] { f.Key, f.Value }).ToArray()));
        }

        /// <summary>
        /// Repeats one cycle on steps two to four: add a row, read its ID, let another member fail
        /// to see, save or delete it, then delete it as the owner.
        /// </summary>
        [Fact]
        public void Member_DeletesRowsOfProjectsManagersAndClients()
        {
            CreditSite member = new CreditSite(_site, "grade2");
            string activityId = Regex.Match(Send(member, "creditregisterfirst.aspx", "save", "CompanyName", "拱宸物业"), "\"ActivityID\":(\\d+)").Groups[1].Value;
            CreditSite other = new CreditSite(_site, "grade4");
            foreach (string page in new[] { "CreditRegisterSecond.aspx", "CreditRegisterThird.aspx", "CreditRegisterFourth.aspx" })
            {
                string url = page + "?ActivityID=" + activityId;
                // Step two names its rows by ProjectName; steps three and four use EmployeeName.
                Send(member, url, "save", page == "CreditRegisterSecond.aspx" ? "ProjectName" : "EmployeeName", "待删");
                string html = member.Get(Dir + url);
                // Finds the first row with a Del…(this) delete link. Without
                // RegexOptions.Singleline, .*? cannot cross a line break, so the row's markup must
                // sit on one line.
                string id = Regex.Match(html, "<tr dataid='(\\d+)'>.*?onclick=\"Del\\w+\\(this\\);\"").Groups[1].Value;
                // Captures just ?method=del, which is appended to the step page for the delete
                // post.
                string del = PageForm.Script(html, "send\\(\"(\\?method=del)\"").Groups[1].Value;
                // 别的会员打开这一步看不到这一行，他的保存、删除不改动它
                Assert.DoesNotContain("待删", other.Get(Dir + url));
                Assert.Contains("无权操作该记录", Send(other, url, "save", "ID", id, page == "CreditRegisterSecond.aspx" ? "ProjectName" : "EmployeeName", "别家"));
                Assert.Contains("无权操作该记录", other.Post(Dir + page + del, "ID", id));
                Assert.Contains("待删", member.Get(Dir + url));
                Assert.Contains("\"code\":100", member.Post(Dir + page + del, "ID", id));
                Assert.DoesNotContain("待删", member.Get(Dir + url));
            }
        }
    }
}
