using System.Data;
using HumanResourceLib.HumanInfo;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Issue 5 jobs: employee records.</summary>
    [Collection("HrDatabase")]
    public class EmployeeRecordTests
    {
        public EmployeeRecordTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void RosterSearchByDepartmentsRecordCodesAndSavedSearches()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名甲',2,'KF001',1,'2020-03-01')");
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名乙',2,'KF003',1,'2021-03-01')");
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名丙',1,'ZB001',2,'2022-03-01')");

            FindUsers find = new FindUsers();
            // one department takes in its sub-departments
            Ok(find, find.findByConditions("1", " Where 1=1 ", "1", "", "", "花名", "", ""));
            Assert.Equal(3, find.dataSet.Tables[0].Rows.Count);
            // several departments
            Ok(find, find.findByConditions("1", " Where 1=1 ", "2,9", "2021-01-01", "", "花名", "", ""));
            DataTable two = find.dataSet.Tables[0];
            Assert.Single(two.Rows);
            Assert.Equal("花名乙", two.Rows[0]["UserName"]);
            Assert.Equal("客服部", two.Rows[0]["departmentName"]);

            // the first free number after the department's abbreviation
            Assert.Equal("KF002", find.GetRecordCode("2"));

            DataTable saved = find.AddUserRosterSearchs("客服在职", " And A.DepartmentID=2");
            find.AddUserRosterSearchs("客服在职", " And A.DepartmentID=2 And A.isDifficulty=1");
            saved = find.FindUserRosterSearchs();
            Assert.Single(saved.Rows);
            Assert.Equal(" And A.DepartmentID=2 And A.isDifficulty=1", saved.Rows[0]["ParamValue"]);
        }
    }
}
