/*
 * Follows a Zhejiang credit declaration from its notice to the report and beyond. The member fills
 * the basic-information form, imports a project, and tries to report three times. Each refusal
 * names the next missing piece, first project attachments and then basic-information files, until
 * the report succeeds. Every request address comes from the list page's script. Afterwards the
 * reported declaration refuses deletion while a draft can be deleted, and the score, notice and
 * audit pages are checked. Upload copies the page's H5 upload and returns the stored file name
 * that later forms save.
 */
using System;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Zhejiang credit declarations (SelraTra/CreditManage): the member's list, the report with its completeness checks, the score and notice pages.</summary>
    [Collection("Site")]
    public class CreditManageReportTests
    {
        private readonly SiteFixture _site;

        public CreditManageReportTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>Sends one chosen file under name to the upload address as the page's script does; answers the stored file name</summary>
        private static string Upload(CreditSite member, string url, string name, string extension = ".pdf")
        {
            // The part name and the file content are both the given name, and the file name is
            // name plus extension. The answer is script text, and the quoted filePath value is
            // taken from it.
            MultipartFormDataContent body = new MultipartFormDataContent();
            body.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(name)), name, name + extension);
            string answer = member.Client.PostAsync(url, body).Result.Content.ReadAsStringAsync().Result;
            return PageForm.Script(answer, "filePath:'([^']+)'").Groups[1].Value;
        }

        [Fact]
        public void Member_ReportsOnlyCompleteDeclaration_ThenCannotDeleteIt()
        {
            CreditSite member = new CreditSite(_site, "zjreport1");
            // ResourceID is set to ID for rows that lack one. SCOPE_IDENTITY is cast to bigint
            // before it is returned.
            string resourceId = member.Scalar(@"INSERT INTO WEB_Resource (KindID,TypeID,Title,Content,PublicDate,MemberType,Status) VALUES ('10600115',1,N'2025年度信用信息申报',N'<p>申报须知</p>',GETDATE(),'0',1)
                UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)").ToString();
            // 会员从申报须知进入企业基本信息，按页面的表单填写（营业执照等附件先不传）并保存
            string show = member.Get("SelraTra/CreditManage/Show.aspx?ID=" + resourceId);
            // The info page name is read from the notice's script and opened with the resourceID
            // query.
            string info = "SelraTra/CreditManage/" + PageForm.Script(show, @"location.href = '([^']+)\?resourceID=").Groups[1].Value;
            PageForm form = PageForm.Get(member.Client, info + "?resourceID=" + resourceId, "//form[@id='formInfo']");
            // GetCity with area code 3301 must list option 330106, the Area code the form saves.
            Assert.Contains("<option value='330106'>西湖区</option>", member.Post("SelraTra/CreditManage/" + PageForm.Script(form.Html, @"post\('(AjaxProject\.aspx\?method=GetCity&areaCode=)'").Groups[1].Value + "3301"));
            string[] fields = { "CompanyName", "钱塘物业", "CorporationCode", "91330100X", "Corporation", "张三", "CorporationBusiness", "董事长", "CorporationMail", "a@qt",
                "CompanyRange", "1", "CompanyProvince", "浙江省", "CompanyCity", "3301", "Area", "330106", "Address", "文三路1号", "PostCode", "310000", "WebSite", "qt.example",
                "Telephone", "0571-1", "GeneralManager", "李四", "ManagerBusiness", "总经理", "MobilePhone", "13900000000", "ManagerMail", "b@qt",
                "ContactName", "王五", "ContactBusiness", "主管", "ContactMobile", "13900000001", "ContactMail", "c@qt", "MainBusiness", "住宅物业" };
            // Fields are name, value pairs applied two at a time to formInfo.
            for (int i = 0; i < fields.Length; i += 2) form.Set(fields[i], fields[i + 1]);
            Assert.Contains("\"code\":100", form.SubmitForText());
            // The save creates the activity and developer rows, and both IDs are read back by
            // resource and member.
            string activityId = member.Scalar("SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=@p0 AND MemberID=@p1", resourceId, member.MemberID).ToString();
            string developId = member.Scalar("SELECT ID FROM Register_CompanyDeveloperInfo WHERE WebResourceActivityID=@p0", activityId).ToString();

            const string list = "SelraTra/CreditManage/Default.aspx";
            string page = member.Get(list);
            Assert.Contains("2025年度信用信息申报", page);
            Assert.Contains("未上报", page);
            // 行的 typeId、trId 与脚本的请求
            Assert.Contains("<tr typeId='1' trId='" + activityId + "'", page);
            // q carries the row's typeId and ID, which the script appends to the upload and del
            // requests.
            string q = "typeId=1&id=" + activityId;
            string upload = list + PageForm.Script(page, "get\\(\"(\\?method=upload&)\"").Groups[1].Value + q;
            string del = list + PageForm.Script(page, "get\\(\"(\\?method=del&)\"").Groups[1].Value + q;

            // 列表的导入表单导入项目（老旧小区须附证明）
            string imported = PageForm.Get(member.Client, list, "//form[contains(@action,'BatchUploadNewProject.aspx?developid=" + developId + "')]").SetFile("file", "p.xls", CreditManageProjectImportTests.Sheet(
                new[] { "浙江省", "杭州市", "西湖区", "", "文一路2号", "钱塘花园", "赵经理", "13900000002", "钱塘业委会", "2024-01-01", "2026-12-31", "钱塘开发", "95", "否", "是", "包干制", "80", "已成立", "多层住宅", "30000", "1.5", "300" })).SubmitForText();
            Assert.Contains("成功1条", imported);
            // hasproject answers 1 once the activity has a project.
            Assert.Equal("1", member.Get(list + PageForm.Script(page, "get\\(\"(\\?method=hasproject&id=)\"").Groups[1].Value + activityId));
            // The first report is refused naming the project; the escaped quote after its name
            // comes from the JSON answer.
            Assert.Contains("钱塘花园\\\"项目附件未上传", member.Get(upload));

            // 申报页上项目的附件：先传文件（H5_UploadFile），再存到项目上
            string reopened = info + "?id=" + activityId;
            PageForm project = PageForm.Get(member.Client, reopened, "//form[@class='project']");
            string h5 = "SelraTra/CreditManage/" + PageForm.Script(project.Html, @"upload\(f, '(AjaxProject\.aspx\?method=H5_UploadFile)', f\)").Groups[1].Value;
            // The contract and the old-estate proof are both saved on the project form. After
            // that, the report stops at the basic-information check instead.
            Assert.Contains("保存成功", project.Set("ContractFile", Upload(member, h5, "FileContract")).Set("OldFile", Upload(member, h5, "FileOld")).SubmitForText());
            Assert.Contains("企业基本信息未填写完整", member.Get(upload));

            // 营业执照、完税证明、社保证明由本页的上传表单传后保存
            PageForm licence = PageForm.Get(member.Client, reopened, "//form[@id='formLicence']");
            // The licence form posts to the same H5 upload address, so Upload serves for all three
            // files.
            Assert.EndsWith(h5, licence.Action.PathAndQuery);
            PageForm edit = PageForm.Get(member.Client, reopened, "//form[@id='formInfo']");
            // The reopened form shows the Area saved earlier.
            Assert.Equal("330106", edit["Area"]);
            string taxproof = Upload(member, h5, "taxproof", ".PDF"); // an upper-case extension is taken
            // The stored name gets a TFile_ prefix rather than keeping the uploaded name.
            Assert.StartsWith("TFile_", taxproof);
            edit.Set("FileBusinesslicense", Upload(member, h5, "businessLicense")).Set("FileTaxproof", taxproof).Set("Filesocialsecurity", Upload(member, h5, "socialSecurity"));
            Assert.Contains("\"code\":100", edit.SubmitForText());
            // With every piece present the report succeeds and sets Status 2 on both the developer
            // and the activity rows.
            Assert.Contains("\"Code\":100,\"Message\":\"上报成功\"", member.Get(upload));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
            string reported = member.Get(list);
            Assert.Contains("已上报待审", reported);

            // A reported declaration refuses del. A fresh Status 0 draft under the same resource
            // is deleted through the same request with its ID swapped in.
            Assert.Contains("不能删除", member.Get(del));
            string draft = member.Scalar("INSERT INTO Register_WebResourceActivity (ResourceID,MemberID,TypeID,Status) VALUES (@p0,@p1,1,0) SELECT CAST(SCOPE_IDENTITY() AS bigint)", resourceId, member.MemberID).ToString();
            Assert.Contains("删除成功", member.Get(del.Replace("id=" + activityId, "id=" + draft)));
            Assert.Equal(0, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM Register_WebResourceActivity WHERE ID=@p0", draft)));

            // The grade is written straight to the activity for Score.aspx to show. The score URL
            // prefix comes from the list script captured earlier.
            member.Scalar("UPDATE Register_WebResourceActivity SET CreRank='AA' WHERE ID=@p0", activityId);
            Assert.Contains("class=\"score\">评分", reported); // the row's 评分 opens the declaration's score
            Assert.Contains("AA", member.Get("SelraTra/CreditManage/" + PageForm.Script(reported, @"contains\(""score""\)\) \{ e\.preventDefault\(\); location\.href = ""(Score\.aspx\?id=)"" \+ id").Groups[1].Value + activityId));
            // With a declaration on file, the notice page offers 我要修改.
            show = member.Get("SelraTra/CreditManage/Show.aspx?ID=" + resourceId);
            Assert.Contains("申报须知", show);
            Assert.Contains("我要修改", show);
            Assert.Contains("来自：2", member.Get("SelraTra/CreditManage/ProjectAudit.aspx?origin=Mg%3D%3D"));
        }
    }
}
