/*
 * Builds .xls sheets with NPOI and sends them through the import form on the CreditManage list
 * page, whose action names the declaration. Sheet writes a header row of the expected column
 * titles, then one row per string array. The first test imports one in-province and one
 * out-of-province row, then checks the stored codes, the import log and the project count. The
 * second test sends a sheet with other columns, then another member's sheet, and shows the
 * existing project survives both.
 */
using System;
using System.IO;
using System.Net.Http;
using Enterprise.Tests.Site;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Zhejiang credit declaration (CreditManage): the declaration list's import form sends an Excel sheet of projects to BatchUploadNewProject.</summary>
    [Collection("Site")]
    public class CreditManageProjectImportTests
    {
        private readonly SiteFixture _site;

        public CreditManageProjectImportTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The import sheet (.xls) with the columns the page reads and the given rows</summary>
        internal static byte[] Sheet(params string[][] rows)
        {
            string[] head = "项目所在省份,项目所在城市,项目所在区县,项目所在街道,详细地址,项目名称,项目负责人,项目负责人手机,合同甲方名称,合同起始日期,合同截止日期,项目开发企业名称,收缴率,是否保障性住房项目,是否老旧小区,收费方式,年物业费收入（万元）,业主委员会情况,物业类型,建筑面积,物业费标准,户数".Split(',');
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目");
            for (int r = 0; r <= rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                string[] values = r == 0 ? head : rows[r - 1];
                for (int c = 0; c < values.Length; c++) row.CreateCell(c).SetCellValue(values[c]);
            }
            // HSSFWorkbook writes the binary .xls format that the import form receives as
            // projects.xls.
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); return ms.ToArray(); }
        }

        [Fact]
        public void Member_ImportsProjectsIntoOpenDeclaration_ZhejiangRowsStored()
        {
            CreditSite member = new CreditSite(_site, "zjimport1");
            // 本页按省 33、市 3301、区县（前四位为市）编码校验，库中的浙江地区即是这样编的
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, Status, CreateDate) VALUES (0, @p0, 1, 1, GETDATE()); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar("INSERT INTO Register_CompanyDeveloperInfo (MemberID, WebResourceActivityID, CompanyName) VALUES (@p0, @p1, N'之江物业'); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();

            // The first row is in Zhejiang and the second in Jiangsu, so one imports and one
            // fails. Multi-valued columns are split by |, and each property type is paired by
            // position with its area, fee standard and household count.
            string[][] rows = {
                new[] { "浙江省", "杭州市", "西湖区", "", "江南大道1号", "钱江花园", "张经理", "13900000009", "钱江业委会", "2024-01-01", "2026-12-31", "滨江开发", "95", "否", "是", "包干制", "120", "已成立", "高层住宅|商业物业", "50000|8000", "2.5|6", "400|20" },
                new[] { "江苏省", "南京市", "鼓楼区", "", "", "金陵小区", "", "", "", "", "", "", "", "否", "否", "包干制", "", "未成立", "多层住宅", "1000", "1", "10" } };
            byte[] xls = Sheet(rows);

            // The import form is found by an action that names this declaration's developid.
            PageForm form = PageForm.Get(member.Client, "SelraTra/CreditManage/Default.aspx", "//form[contains(@action,'BatchUploadNewProject.aspx?developid=" + developId + "')]");
            Assert.Contains("var Upload", form.Html);
            // The answer counts successes and failures and calls parent.Upload.Finish in the page
            // that holds the form.
            string answer = form.SetFile("file", "projects.xls", xls).SubmitForText();
            Assert.Contains("导入完成!成功1条，失败1条", answer);
            Assert.Contains("parent.Upload.Finish()", answer);
            // Upload.Finish 取导入日志并重算项目数
            string log = PageForm.Script(form.Html, @"fetch\('(AjaxProject\.aspx\?method=UpFinish&userId=\d+&developId=)' \+ Upload\.developId").Groups[1].Value;
            Assert.Contains("只能导入浙江省内的项目", member.Get("SelraTra/CreditManage/" + log + developId));
            // Only the Zhejiang row counts toward ProjectNum.
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT ProjectNum FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));

            System.Data.DataRow p = member.Row("SELECT Province, City, Area, IsOld, CostType, SonProperty, ProjectCode FROM Register_CompanyProject WHERE developId=@p0", developId);
            // The province, city and district names are stored as codes 33, 3301 and 330106, and
            // the two yes/no and fee-type columns as 2 and 1.
            Assert.Equal("33|3301|330106|2|1", p["Province"] + "|" + p["City"] + "|" + p["Area"] + "|" + p["IsOld"] + "|" + p["CostType"]);
            // The second property type goes into SonProperty as PropertyType 8 with its area of
            // 8000.
            Assert.Contains("PropertyType=\"8\" buildArea=\"8000\"", p["SonProperty"].ToString());
            // ProjectCode starts with the member ID, then the district code, then 0.
            Assert.StartsWith(member.MemberID + "3301060", p["ProjectCode"].ToString());
        }

        [Fact]
        public void Member_ImportsSheetOfOtherColumns_EarlierProjectsKept()
        {
            CreditSite member = new CreditSite(_site, "zjimport2");
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, Status, CreateDate) VALUES (0, @p0, 1, 1, GETDATE()); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar("INSERT INTO Register_CompanyDeveloperInfo (MemberID, WebResourceActivityID, CompanyName) VALUES (@p0, @p1, N'之江物业'); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();
            // A project already on the declaration, which both imports must leave in place.
            member.Scalar("INSERT INTO Register_CompanyProject (developId, ProjectName) VALUES (@p0, N'钱江花园')", developId);

            // Built by hand with only two columns instead of Sheet's header.
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("项目名称");
            sheet.GetRow(0).CreateCell(1).SetCellValue("面积");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("钱江花园");
            sheet.GetRow(1).CreateCell(1).SetCellValue("50000");
            byte[] xls;
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); xls = ms.ToArray(); }

            PageForm form = PageForm.Get(member.Client, "SelraTra/CreditManage/Default.aspx", "//form[contains(@action,'BatchUploadNewProject.aspx?developid=" + developId + "')]");
            Assert.Contains("上传的文件格式不正确", form.SetFile("file", "projects.xls", xls).SubmitForText());
            // 别的会员带这份申报的编号导入，申报的项目不变
            using (Membership.Member other = new Membership.Member(_site))
            using (MultipartFormDataContent content = new MultipartFormDataContent { { new ByteArrayContent(Sheet()), "file", "projects.xls" } })
                Assert.Contains("你没有操作的权限", other.Client.PostAsync("SelraTra/CreditManage/BatchUploadNewProject.aspx?developid=" + developId, content).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("钱江花园", member.Scalar("SELECT ProjectName FROM Register_CompanyProject WHERE developId=@p0", developId));
        }
    }
}
