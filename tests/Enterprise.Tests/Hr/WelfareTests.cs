/*
 * Tests the welfare library against the shared HR database. Welfare kinds become columns of the
 * totals table. Per-employee bases are saved with a change log whose latest entry alone can be
 * undone or edited. Reports count users and changes per kind. Total reads one column for one user
 * straight from HR_SalaryTotalWelfare. The user tests on the employee list check that names and ID
 * numbers are masked unless a menu right is granted.
 */
using System.Collections;
using System.Data;
using COSystemLib.Base;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Welfare kinds and per-employee bases.</summary>
    [Collection("HrDatabase")]
    public class WelfareTests
    {
        public WelfareTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        /// <summary>
        /// The column name is bracketed into the SQL so Chinese kind names work, and it is aliased
        /// M so the value is read the same way whatever the column.
        /// </summary>
        static decimal Total(long userId, string column)
        {
            return System.Convert.ToDecimal(Rows("Select [" + column + "] M From HR_SalaryTotalWelfare Where UserID=" + userId).Rows[0]["M"]);
        }

        [Fact]
        public void KindsAddAndRenameColumnsAndBasesAreLoggedAndUndone()
        {
            Welfare w = new Welfare();
            Success(w.Save("WellName\t养老基数㊣OrderID\t1"));
            long id = System.Convert.ToInt64(w.Query(" And A.WellName='养老基数'").Rows[0]["ID"]);
            Success(w.Save("ID\t" + id + "㊣WellName\t养老保险基数"));
            // The condition 1=0 returns no rows, only the column set, which shows the rename moved
            // the column: the new name is present and the old one is gone.
            DataTable total = w.UserTotal(" And 1=0");
            Assert.True(total.Columns.Contains("养老保险基数"));
            Assert.False(total.Columns.Contains("养老基数"));

            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,UserStatus) Values(N'基数员工','W036',2,'1')");
            long user = System.Convert.ToInt64(Rows("Select UserID From System_Users Where certificateName='W036'").Rows[0][0]);
            Success(w.UserSave("UserID\t" + user + "㊣WellID\t" + id + "㊣Money\t3000"));
            // The second save carries a start date and a reason and replaces 3000 with 3500.
            Success(w.UserSave("UserID\t" + user + "㊣WellID\t" + id + "㊣Money\t3500㊣StartDate\t2026-07-01", "调基"));
            Assert.Equal(3500m, Total(user, "养老保险基数"));
            // Both saves are logged, newest first: that entry has OldMoney 3000 and IsLast 1.
            DataTable log = w.QueryUserWellLog(" And A.UserID=" + user);
            Assert.Equal(2, log.Rows.Count);
            Assert.Equal(3000m, System.Convert.ToDecimal(log.Rows[0]["OldMoney"]));
            Assert.Equal(1, System.Convert.ToInt32(log.Rows[0]["IsLast"]));

            // only the last change can be undone; undoing it restores the base
            Assert.Equal(-100, w.DeleteLog(log.Rows[1]["ID"].ToString()).Code);
            Success(w.DeleteLog(log.Rows[0]["ID"].ToString()));
            Assert.Equal(3000m, System.Convert.ToDecimal(w.UserWell(" And A.UserID=" + user).Rows[0]["Money"]));

            // batch by condition: everyone matched gets the base, the totals table follows
            ReturnCode batch = w.UserBatchSave("A.UserID=" + user, "WellID\t" + id + "㊣Money\t4000");
            // The batch reports Code 1 for the single matched user rather than being checked
            // through Success.
            Assert.Equal(1, batch.Code);
            Assert.Equal(4000m, Total(user, "养老保险基数"));

            // editing the last log entry's amount changes the base; an earlier one is refused
            log = w.QueryUserWellLog(" And A.UserID=" + user);
            Success(w.SaveLog("@ID\t" + log.Rows[0]["ID"] + "㊣@NewMoney\t4200"));
            Assert.Equal(4200m, Total(user, "养老保险基数"));
            Assert.Equal(-100, w.SaveLog("@ID\t" + log.Rows[1]["ID"] + "㊣@NewMoney\t1").Code);

            // With no filters the report has a row per kind. After the undo and the batch save,
            // this kind shows one user and two changes.
            DataTable report = w.QueryUnUsualSalaryWell(new Hashtable());
            DataRow r = report.Select("WellID=" + id)[0];
            Assert.Equal(1, System.Convert.ToInt32(r["UserCount"]));
            Assert.Equal(2, System.Convert.ToInt32(r["ChangeCount"]));
            DataTable detail = w.QueryUnUsualUserDetail(new Hashtable { { "@WellID", id } });
            Assert.Equal(2, detail.Rows.Count);
            Assert.Equal("基数员工", detail.Rows[0]["UserName"]);

            // Deleting the kind drops its column from the totals table and removes the user's
            // bases.
            Success(w.Del(id));
            Assert.False(w.UserTotal(" And 1=0").Columns.Contains("养老保险基数"));
            Assert.Empty(w.UserWell(" And A.UserID=" + user).Rows);
        }

        [Fact]
        public void EmployeeListShowsFullNameAndIdNumberOnlyWithTheMenuRight()
        {
            // The test stores the ID number in PostTitle and filters on it there; the list returns
            // it as Idcard.
            Exec("Insert Into System_Users(UserName,PostTitle,DepartmentID,UserStatus) Values(N'全名员工','110101199002020036',2,'1')");
            string who = " And A.PostTitle='110101199002020036'";
            Welfare w = new Welfare();
            DataRow masked = w.QueryUser(who).Rows[0];
            // Without the right, the name shows its first two characters and one '*', and the ID
            // number shows its first four and last four digits with six '*' between.
            Assert.Equal("全名*", masked["Name"]);
            Assert.Equal("1101******0036", masked["Idcard"]);

            // Grants user 1 the role and menu right the full view needs. The finally block removes
            // both, so later tests in the collection see the masked list again.
            Exec("Insert Into System_RoleUser(RoleID,UserID) Values(36,1)");
            Exec("Insert Into System_RoleRight(RoleID,ModuleCode,MenuID) Values(36,'1040052010','1040052010')");
            try
            {
                DataRow full = w.QueryUser(who).Rows[0];
                Assert.Equal("全名员工", full["Name"]);
                Assert.Equal("110101199002020036", full["Idcard"]);
            }
            finally
            {
                Exec("Delete From System_RoleRight Where RoleID=36");
                Exec("Delete From System_RoleUser Where RoleID=36");
            }
        }
    }
}
