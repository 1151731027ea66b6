using System.Data;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Issue 6 salary jobs.</summary>
    [Collection("HrDatabase")]
    public class SalaryTests
    {
        public SalaryTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void SalaryItemsWithLevelStandardsAndTheirTempColumns()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("S01", "基本工资", "1", "1", "1", null, null, "1", "0"));
            Ok(set, set.add("S02", "岗位工资", "1", "1", "1", null, "[基本工资]*0.5", "1", "0"));   // takes place 1, the first moves down
            DataTable items = set.Query(" And A.SalaryID IN('S01','S02')");
            Assert.Equal("岗位工资", items.Rows[0]["SalaryName"]);
            Assert.Equal(2, System.Convert.ToInt32(items.Rows[1]["OrderID"]));
            Assert.Equal("应发", items.Rows[0]["SalaryTypeName"]);

            // saving an item with level standards for two departments and one post
            Success(set.Save("SalaryID\tS03㊣SalaryName\t交通补贴㊣SalaryType\t1㊣OrderID\t9ζExpress\t300㊣Department\t1,2㊣Post\t3"));
            DataTable s3 = set.Query(" And A.SalaryID='S03'");
            Assert.Equal(1, System.Convert.ToInt32(s3.Rows[0]["IsExp"]));
            Assert.Equal(3, Rows("Select L.* From HR_SalaryLevelList L Inner Join HR_SalaryLevel V On L.SalaryLevelID=V.ID Where V.SalaryID='S03'").Rows.Count);
            DataTable temp = Rows("Select * From HR_SalaryTotalTemp");
            Assert.True(temp.Columns.Contains("交通补贴"));
            Assert.True(temp.Columns.Contains("岗位工资"));

            Success(set.delete("S03"));
            Assert.Empty(set.Query(" And A.SalaryID='S03'").Rows);
            Assert.Empty(Rows("Select * From HR_SalaryLevel Where SalaryID='S03'").Rows);
        }
    }
}
