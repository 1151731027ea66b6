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

        [Fact]
        public void Member_FillsFourStepsAndCompletes_DeclarationIsLocked()
        {
            CreditSite member = new CreditSite(_site, "grade1");
            const string dir = "SelraTra/Credit/";

            // 完成前必须有基本信息和项目
            string basic = member.Post(dir + "creditregisterfirst.aspx?method=save", "ActivityID", "0", "CompanyName", "运河物业", "OldCreditType", "0", "CreditType", "1", "Corporation", "李四");
            Assert.Contains("\"Code\":100", basic);
            string activityId = Regex.Match(basic, "\"ActivityID\":(\\d+)").Groups[1].Value;
            Assert.Contains("\"code\":-1", member.Post(dir + "CreditRegisterFourth.aspx?method=completed", "ActivityID", activityId));

            string first = member.Get(dir + "creditregisterfirst.aspx?ActivityID=" + activityId);
            Assert.Contains("初次申报", first);
            Assert.Contains("\"CompanyName\":\"运河物业\"", first);

            Assert.Contains("\"code\":100", member.Post(dir + "CreditRegisterSecond.aspx?method=save", "ID", "0", "ActivityID", activityId,
                "ProjectName", "运河家园", "ProjectAddress", "拱墅区", "BuildialTotalArea", "86000", "ResidentialHouseNum", "720", "ContractStartDate", "2023-01-01", "ContractEndDate", "2025-12-31"));
            Assert.Contains("\"code\":100", member.Post(dir + "CreditRegisterThird.aspx?method=save", "ID", "0", "ActivityID", activityId, "EmployeeType", "1", "EmployeeName", "王经理", "EmployeeDuty", "项目经理"));
            Assert.Contains("\"code\":100", member.Post(dir + "CreditRegisterFourth.aspx?method=save", "ID", "0", "ActivityID", activityId, "EmployeeType", "2", "EmployeeName", "赵业主"));

            Assert.Contains("运河家园", member.Get(dir + "CreditRegisterSecond.aspx?ActivityID=" + activityId));
            Assert.Contains("王经理", member.Get(dir + "CreditRegisterThird.aspx?ActivityID=" + activityId));
            Assert.DoesNotContain("王经理", member.Get(dir + "CreditRegisterFourth.aspx?ActivityID=" + activityId));

            Assert.Contains("\"code\":100", member.Post(dir + "CreditRegisterFourth.aspx?method=completed", "ActivityID", activityId));
            Assert.Equal(2, System.Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
            // 提交后只能查看，不能再改
            string projects = member.Get(dir + "CreditRegisterSecond.aspx?ActivityID=" + activityId);
            Assert.Contains("查看", projects);
            Assert.DoesNotContain("删除", projects);
            Assert.Contains("已提交", member.Post(dir + "CreditRegisterSecond.aspx?method=save", "ID", "0", "ActivityID", activityId, "ProjectName", "后加项目"));

            // 申报列表的“导出Word版”下载整份申报：基本信息、项目、管理人员与客户
            PageForm down = PageForm.Get(member.Client, dir + "Default.aspx", "//form[@id='downForm']");
            PageForm.Script(down.Html, "downCredit\\(" + activityId + "\\)");
            using (System.Net.Http.HttpResponseMessage r = down.Set("ID", activityId).Submit())
            using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(r.Content.ReadAsByteArrayAsync().Result)))
            using (var xml = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                string doc = xml.ReadToEnd();
                foreach (string v in new[] { "运河物业", "初次申报", "运河家园", "王经理", "赵业主" })
                    Assert.Contains(v, doc);
            }
        }
    }
}
