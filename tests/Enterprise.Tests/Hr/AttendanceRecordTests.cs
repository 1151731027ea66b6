using System;
using System.Collections;
using System.Data;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Jobs 2 and 8: the daily attendance grid with its change log, and annual leave.</summary>
    [Collection("HrDatabase")]
    public class AttendanceRecordTests
    {
        public AttendanceRecordTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void GridSaveLogsChangesAndCountsAnnualLeave()
        {
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark,IsYear) Values(91,N'年假',2,'年',1)");
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark) Values(92,N'事假',2,'事')");
            Exec("Insert Into System_Users(UserName,DepartmentID,Post) Values(N'考勤甲',2,'3')");
            string u = Rows("Select UserID From System_Users Where UserName=N'考勤甲'").Rows[0][0].ToString();
            string annual = Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'年假'").Rows[0][0].ToString();
            string personal = Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'事假'").Rows[0][0].ToString();

            WorkYear year = new WorkYear();
            Success(year.Add(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u }, { "@YearDays", "5" } }));

            WorkCheck wc = new WorkCheck();
            string day = "UserID\t" + u + "㊣DepartmentID\t2㊣TaskID\t0㊣RecordID\t㊣Reason\t";
            Success(wc.Save(day + "探亲㊣WorkCheckID\t" + annual + "㊣Number\t1㊣Date\t2024-09-02ζ"
                + day + "看病㊣WorkCheckID\t" + personal + "㊣Number\t0。5㊣Date\t2024-09-03ζ"
                + "UserID\t" + u + "㊣DepartmentID\t2㊣Remark\t九月㊣WorkDay\t21㊣RealDay\t19.5㊣CheckMonth\t2024-09-01"));

            DataTable month = wc.Query(u, new DateTime(2024, 9, 1), new DateTime(2024, 9, 30));
            Assert.Equal(2, month.Rows.Count);
            Assert.Equal(0.5m, Convert.ToDecimal(month.Select("WorkCheckName='事假'")[0]["Number"]));
            Assert.Equal(19.5m, Convert.ToDecimal(Rows("Select RealDay From HR_WorkCheckInfo Where UserID=" + u + " And CheckMonth=202409").Rows[0][0]));
            Assert.Equal(1m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["UseDays"]));

            // change the annual leave to half a day: the old record goes to the log, the used days follow
            Success(wc.Save(day + "探亲㊣WorkCheckID\t" + annual + "㊣Number\t0.5㊣Date\t2024-09-02"));
            Assert.Equal(0.5m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["UseDays"]));
            DataTable log = Rows("Select OperateType,Number From HR_WorkCheckLog Where WCUserID=" + u + " And CheckDate='2024-09-02' Order By ID");
            Assert.Equal(3, log.Rows.Count);                     // added, then the old 1 day and the new half day
            Assert.Equal(2, Convert.ToInt32(log.Rows[1]["OperateType"]));
            Assert.Equal(1m, Convert.ToDecimal(log.Rows[1]["Number"]));
            DataTable use = year.QueryUseDetail(new Hashtable { { "@Year", 2024 }, { "@UserID", u } });
            Assert.Equal(0.5m, Convert.ToDecimal(use.Rows[0]["UseSum"]));

            // adjusting the entitlement below what was taken is refused; clearing leaves nothing to take
            string yearId = year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["ID"].ToString();
            Assert.Equal(-2, year.Set(new Hashtable { { "@ID", yearId }, { "@YearDays", "0.25" } }).Code);
            Assert.Equal(100, year.Set(new Hashtable { { "@ID", yearId }, { "@YearDays", "7" } }).Code);
            Success(year.Reset(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u } }));
            Assert.Equal(0.5m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["YearDays"]));
        }
    }
}
