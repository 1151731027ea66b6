using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit platform annual report sections: personnel and operations saved into the member's report, project page.</summary>
    [Collection("Site")]
    public class CreditPlatformReportSectionsTests
    {
        private readonly SiteFixture _site;

        public CreditPlatformReportSectionsTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesPersonnelAndOperations_OnlyWhileFilling()
        {
            CreditSite member = new CreditSite(_site, "sections1");
            const string dir = "SelraTra/NorsalixCreditPlatform/";
            string saved = member.Post(dir + "CreditInfoPersonnelInfo.aspx?method=save", "resourceid", "9901", "status", "4",
                "EmployeeNum", "320", "ManagerNum", "25", "ProjectManagerNum", "12", "TitledStaffNum", "40");
            Assert.Contains("\"result\":200", saved);
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='9901'", member.MemberID).ToString();
            Assert.Contains("\"message\":\"" + mainId + "\"", saved);

            Assert.Contains("\"result\":200", member.Post(dir + "CreditInfoStatementOfOperations.aspx?method=save&id=" + mainId, "resourceid", "9901", "status", "1",
                "RegisteredCapital", "500", "OperatingIncome", "8800.5", "TotalProfit", "620", "TaxPaid", "310"));
            var row = member.Row("SELECT EmployeeNum,TitledStaffNum,OperatingIncome,ReportingStatus FROM CreditReportingMain WHERE ID=@p0", mainId);
            Assert.Equal(320m, Convert.ToDecimal(row["EmployeeNum"]));
            Assert.Equal(8800.5m, Convert.ToDecimal(row["OperatingIncome"]));
            Assert.Equal(1, Convert.ToInt32(row["ReportingStatus"]));

            // 已上报的不能再改
            Assert.Contains("\"result\":-1", member.Post(dir + "CreditInfoPersonnelInfo.aspx?method=save&id=" + mainId, "resourceid", "9901", "EmployeeNum", "1"));
            Assert.Equal(320m, Convert.ToDecimal(member.Scalar("SELECT EmployeeNum FROM CreditReportingMain WHERE ID=@p0", mainId)));
            Assert.Contains("name=\"EmployeeNum\" value=\"320", member.Get(dir + "CreditInfoPersonnelInfo.aspx?id=" + mainId));
            Assert.Contains("GetCreditProjects&id=" + mainId, member.Get(dir + "CreditInfoProjectInfo.aspx?resourceid=9901"));
        }
    }
}
