/*
 * Checks the import path for payroll sheets. Rows left in HR_SalaryTotalTempForSY are matched to
 * employees by name, a duplicate name is settled by hand, and an unknown name is removed. Only
 * then does SaveSalarySY move the amounts into HR_Salary under the pay month and log the import.
 * The temp rows carry amounts in a column named after SY1, so the temp table is created after SY1
 * is added.
 */
using System.Collections;
using System.Data;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Imported payroll matched to employees and moved into the salary table.</summary>
    [Collection("HrDatabase")]
    public class SalaryImportSyTests
    {
        public SalaryImportSyTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void ImportedRowsAreMatchedDuplicatesResolvedAndTransferred()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("SY1", "导入岗位工资", "1", "60", "1", null, null, "1", "0"));
            Success(COSystemLib.DataSource.RunProc("HR_Salary_CreateSalaryTemp", null));
            // Two employees share a name with different ID numbers in PostTitle and a third is
            // unique, giving one duplicate, one normal and one unknown row.
            Exec("Insert Into System_Users(UserName,PostTitle,DepartmentID,UserStatus) Values(N'同名甲','350001',2,'1')");
            Exec("Insert Into System_Users(UserName,PostTitle,DepartmentID,UserStatus) Values(N'同名甲','350002',2,'1')");
            Exec("Insert Into System_Users(UserName,PostTitle,DepartmentID,UserStatus) Values(N'唯一乙','350003',2,'1')");
            // the rows an import of the payroll sheet leaves
            Exec("Insert Into HR_SalaryTotalTempForSY(UserName,CreateUserID,[导入岗位工资]) Values(N'同名甲',1,3000)");
            Exec("Insert Into HR_SalaryTotalTempForSY(UserName,CreateUserID,[导入岗位工资]) Values(N'唯一乙',1,2500)");
            Exec("Insert Into HR_SalaryTotalTempForSY(UserName,CreateUserID,[导入岗位工资]) Values(N'查无此人',1,100)");

            Salary salary = new Salary();
            // Rows come back in insert order, each with its match state.
            DataTable rows = salary.getSalaryPersForSy(new Hashtable { { "@PayMonth", "202608" }, { "@DepartmentID", "2" } });
            Assert.Equal(new[] { "重名", "正常", "不存在" }, new[] { rows.Rows[0]["UserStateName"], rows.Rows[1]["UserStateName"], rows.Rows[2]["UserStateName"] });
            Assert.StartsWith("1&1&1&0&", salary.QuerySalarySY("202608", "2"));

            // a transfer with unresolved rows is refused
            Assert.Throws<System.Exception>(() => salary.SaveSalarySY(new Hashtable { { "@PayMonth", "202608" }, { "@DepartmentID", "2" } }));
            string first = Rows("Select UserID From System_Users Where PostTitle='350001'").Rows[0][0].ToString();
            // UpdateRepeatUser binds the duplicate row to the chosen employee and returns 100.
            Assert.Equal(100, salary.UpdateRepeatUser(first, rows.Rows[0]["ID"].ToString()));
            Exec("Delete From HR_SalaryTotalTempForSY Where UserName=N'查无此人'");
            Assert.Single(salary.QuerySalarySY("3").Rows);

            Success(salary.SaveSalarySY(new Hashtable { { "@PayMonth", "202608" }, { "@DepartmentID", "2" } }));
            // Only the two matched rows are paid; the larger amount, 3000, goes to the employee
            // picked for the duplicate.
            DataTable paid = Rows("Select UserID,PersonMoney From HR_Salary Where SalaryID='SY1' And SYear=2026 And SMonth=8 Order By PersonMoney Desc");
            Assert.Equal(2, paid.Rows.Count);
            Assert.Equal(first, paid.Rows[0]["UserID"].ToString());
            Assert.Equal(3000m, System.Convert.ToDecimal(paid.Rows[0]["PersonMoney"]));
            DataRow log = new SalaryImportLogForSy().QueryLastLog(" And A.DepartmentID=2").Rows[0];
            Assert.Equal(2, System.Convert.ToInt32(log["UserCount"]));
            // The transfer logs two users and clears operator 1's temp rows.
            Assert.Empty(Rows("Select * From HR_SalaryTotalTempForSY Where CreateUserID=1").Rows);
        }
    }
}
