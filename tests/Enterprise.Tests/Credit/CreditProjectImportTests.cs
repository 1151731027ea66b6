/*
 * Builds legacy .xls workbooks in memory with NPOI and posts them as multipart uploads to the
 * project batch import page, then checks the summary message together with the rows left in
 * CreditProject and in the error log table. Workbook writes the fixed header row first, so a call
 * with no rows yields a header-only sheet. The first test mixes one good row with two rows the
 * importer rejects; the second checks that a sheet with other columns, another member's report ID
 * and an already submitted report are all refused, and that the first project survives them.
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
    /// <summary>Credit platform project import (NorsalixCreditPlatform/BatchUploadNewProject): an Excel sheet of projects into the year's report.</summary>
    [Collection("Site")]
    public class CreditProjectImportTests
    {
        /// <summary>
        /// Shared by the whole Site collection, so each test keeps to its own member name and
        /// resource ID.
        /// </summary>
        private readonly SiteFixture _site;

        public CreditProjectImportTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Returns an HSSF workbook with one sheet named 项目: row 0 holds the sixteen header names
        /// and row r + 1 holds rows[r], every cell written as a string.
        /// </summary>
        private static byte[] Workbook(params string[][] rows)
        {
            string[] head = "项目所在省份,项目所在城市,项目名称,物业类型,建筑面积,合同截止日期,物业费标准,收缴率,收费方式,业主委员会情况,是否进行服务信息公示,是否实行垃圾分类,是否成立党组织,是否保障性住房项目,是否老旧小区,所获荣誉".Split(',');
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目");
            // The loop runs rows.Length + 1 times because index 0 is the header; with three data
            // rows r runs 0 to 3 and rows[r - 1] reads rows[0] to rows[2].
            for (int r = 0; r <= rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                string[] values = r == 0 ? head : rows[r - 1];
                // Cells are all text, numbers included, so values such as 50000 reach the importer
                // as strings.
                for (int c = 0; c < values.Length; c++)
                    row.CreateCell(c).SetCellValue(values[c]);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                book.Write(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void Member_ImportsWorkbook_GoodRowsStoredBadRowsLogged()
        {
            CreditSite member = new CreditSite(_site, "nsimport1");
            // The first row packs two sub-properties into type, area and fee with '|'; the third
            // repeats the first row's project name.
            byte[] xls = Workbook(
                new[] { "浙江省", "杭州市", "西溪花园", "高层住宅|商业物业", "50000|8000", "2026-12-31", "2.5|6", "95", "包干制", "已成立", "是", "是", "否", "否", "否", "优秀项目" },
                new[] { "浙江省", "西湖区", "错城小区", "多层住宅", "1000", "2026-12-31", "1", "90", "包干制", "未成立", "否", "否", "否", "否", "否", "无" },
                new[] { "浙江省", "杭州市", "西溪花园", "多层住宅", "1000", "2026-12-31", "1", "90", "包干制", "未成立", "否", "否", "否", "否", "否", "无" });
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(xls), "file", "projects.xls");
            string answer;
            using (HttpResponseMessage r = member.Client.PostAsync("SelraTra/NorsalixCreditPlatform/BatchUploadNewProject.aspx?resourceid=2025", form).Result)
                answer = r.Content.ReadAsStringAsync().Result;
            // One success and two failures; each failure becomes one Wygl_Charge_CalcError row for
            // this member, and exactly one of them is logged as a duplicate name.
            Assert.Contains("导入完成!成功1条，失败2条", answer);

            // The import created the report row for resource 2025 itself; the project checks below
            // are keyed by its ID.
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='2025'", member.MemberID).ToString();
            Assert.Equal("西溪花园", member.Scalar("SELECT ProjectName FROM CreditProject WHERE MainID=@p0", mainId));
            // The first of the '|'-separated areas, 50000, lands as a buildArea attribute in the
            // SonProperty text.
            Assert.Contains("buildArea=\"50000\"", member.Scalar("SELECT SonProperty FROM CreditProject WHERE MainID=@p0", mainId).ToString());
            // The charge method text 包干制 from the sheet is stored as the code 1.
            Assert.Equal("1", member.Scalar("SELECT ChargeMethod FROM CreditProject WHERE MainID=@p0", mainId));
            Assert.Equal(2L, Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM Wygl_Charge_CalcError WHERE UserID=@p0", member.MemberID)));
            Assert.Equal(1L, Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM Wygl_Charge_CalcError WHERE UserID=@p0 AND Content LIKE '%项目名称重复%'", member.MemberID)));
        }

        [Fact]
        public void Member_ImportsSheetOfOtherColumns_EarlierProjectsKept()
        {
            CreditSite member = new CreditSite(_site, "nsimport2");
            // The first import creates this member's report for resource 2026 with one project;
            // every later step must leave that count at one.
            Assert.Contains("导入完成!成功1条", Upload(member, Workbook(new[] { "浙江省", "杭州市", "西溪花园", "高层住宅", "50000", "2026-12-31", "2.5", "95", "包干制", "已成立", "是", "是", "否", "否", "否", "优秀项目" })));
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("项目");
            // A two-column header (project name and area) in place of the sixteen expected
            // columns.
            sheet.CreateRow(0).CreateCell(0).SetCellValue("项目名称");
            sheet.GetRow(0).CreateCell(1).SetCellValue("面积");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("西溪花园");
            sheet.GetRow(1).CreateCell(1).SetCellValue("50000");
            byte[] other;
            using (MemoryStream ms = new MemoryStream()) { book.Write(ms); other = ms.ToArray(); }
            Assert.Contains("上传的文件格式不正确", Upload(member, other));
            // Another member's client posts a header-only workbook with this member's report ID in
            // the id query; the page answers with a permission message.
            using (Membership.Member another = new Membership.Member(_site)) // 别的会员带这份上报的编号导入，上报的项目不变
                Assert.Contains("你没有操作的权限", Upload(member, Workbook(), another.Client, member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0", member.MemberID).ToString()));
            // Marking the report submitted directly in the database, so the next upload hits the
            // submitted check.
            member.Scalar("UPDATE CreditReportingMain SET ReportingStatus=1 WHERE CreateMemberID=@p0", member.MemberID); // 已提交的上报再导入，项目不变
            Assert.Contains("上报已提交，不能导入", Upload(member, Workbook()));
            // The join counts projects across all of this member's reports, so any project written
            // by the refused uploads would show here.
            Assert.Equal(1L, Convert.ToInt64(member.Scalar("SELECT COUNT(1) FROM CreditProject p JOIN CreditReportingMain m ON m.ID=p.MainID WHERE m.CreateMemberID=@p0", member.MemberID)));
        }

        /// <summary>
        /// Posts xls as the form field file to the import page for resource 2026; client falls back
        /// to the member's own, and mainId fills the id query, empty unless a test names a report.
        /// </summary>
        private static string Upload(CreditSite member, byte[] xls, HttpClient client = null, string mainId = "")
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(xls), "file", "projects.xls");
            using (HttpResponseMessage r = (client ?? member.Client).PostAsync("SelraTra/NorsalixCreditPlatform/BatchUploadNewProject.aspx?id=" + mainId + "&resourceid=2026", form).Result)
                return r.Content.ReadAsStringAsync().Result;
        }
    }
}
