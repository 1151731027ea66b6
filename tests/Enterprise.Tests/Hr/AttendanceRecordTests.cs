/*
 * Tests WorkCheck's attendance records and WorkYear's annual leave against the shared HR database.
 * Each test seeds its own leave types, users and shifts under distinct names and work numbers.
 * Attendance is entered through the grid save, the punch-card load or the Excel-row imports. The
 * month, the day and the leave-year figures are then read back through the query methods. Leave of
 * an IsYear type is counted as used days against the entitlement given by WorkYear.Add.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>The daily attendance grid with its change log, and annual leave.</summary>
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
            // IsYear 1 makes 年假 count against the annual entitlement, and 事假 without it does not.
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark,IsYear) Values(91,N'年假',2,'年',1)");
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark) Values(92,N'事假',2,'事')");
            Exec("Insert Into System_Users(UserName,DepartmentID,Post) Values(N'考勤甲',2,'3')");
            string u = Rows("Select UserID From System_Users Where UserName=N'考勤甲'").Rows[0][0].ToString();
            string annual = Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'年假'").Rows[0][0].ToString();
            string personal = Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'事假'").Rows[0][0].ToString();

            WorkYear year = new WorkYear();
            // Gives the user 5 days of annual leave for 2024.
            Success(year.Add(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u }, { "@YearDays", "5" } }));

            WorkCheck wc = new WorkCheck();
            // Shared prefix of a day record, made of tab-separated field-value pairs joined by ㊣
            // and ending at Reason so the reason text follows.
            string day = "UserID\t" + u + "㊣DepartmentID\t2㊣TaskID\t0㊣RecordID\t㊣Reason\t";
            // Records are separated by ζ: annual leave of 1 day on the 2nd, personal leave on the
            // 3rd, then a month record with CheckMonth instead of WorkCheckID that carries 21
            // working and 19.5 actual days.
            Success(wc.Save(day + "探亲㊣WorkCheckID\t" + annual + "㊣Number\t1㊣Date\t2024-09-02ζ"
                + day + "看病㊣WorkCheckID\t" + personal + "㊣Number\t0。5㊣Date\t2024-09-03ζ"
                + "UserID\t" + u + "㊣DepartmentID\t2㊣Remark\t九月㊣WorkDay\t21㊣RealDay\t19.5㊣CheckMonth\t2024-09-01"));

            // One row comes back for each day entry in the range, two here.
            DataTable month = wc.Query(u, new DateTime(2024, 9, 1), new DateTime(2024, 9, 30));
            Assert.Equal(2, month.Rows.Count);
            Assert.Equal(0.5m, Convert.ToDecimal(month.Select("WorkCheckName='事假'")[0]["Number"]));
            // CheckMonth 2024-09-01 is stored as 202409.
            Assert.Equal(19.5m, Convert.ToDecimal(Rows("Select RealDay From HR_WorkCheckInfo Where UserID=" + u + " And CheckMonth=202409").Rows[0][0]));
            // Only the annual-leave day counts, so 1 day is used and not 1.5.
            Assert.Equal(1m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["UseDays"]));

            // change the annual leave to half a day: the old record goes to the log, the used days follow
            Success(wc.Save(day + "探亲㊣WorkCheckID\t" + annual + "㊣Number\t0.5㊣Date\t2024-09-02"));
            // Saving the same user, type and date again replaces that day's entry, so used days go
            // from 1 to 0.5.
            Assert.Equal(0.5m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["UseDays"]));
            DataTable log = Rows("Select OperateType,Number From HR_WorkCheckLog Where WCUserID=" + u + " And CheckDate='2024-09-02' Order By ID");
            Assert.Equal(3, log.Rows.Count);                     // added, then the old 1 day and the new half day
            // OperateType 2 marks the removed entry, which keeps the old 1 day.
            Assert.Equal(2, Convert.ToInt32(log.Rows[1]["OperateType"]));
            Assert.Equal(1m, Convert.ToDecimal(log.Rows[1]["Number"]));
            DataTable use = year.QueryUseDetail(new Hashtable { { "@Year", 2024 }, { "@UserID", u } });
            // QueryUseDetail sums the year's annual leave, 0.5 here.
            Assert.Equal(0.5m, Convert.ToDecimal(use.Rows[0]["UseSum"]));

            // adjusting the entitlement below what was taken is refused; clearing leaves nothing to take
            string yearId = year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["ID"].ToString();
            // 0.25 is below the 0.5 already used, so Set returns -2, while 7 is accepted.
            Assert.Equal(-2, year.Set(new Hashtable { { "@ID", yearId }, { "@YearDays", "0.25" } }).Code);
            Assert.Equal(ReturnCode.Success, year.Set(new Hashtable { { "@ID", yearId }, { "@YearDays", "7" } }).Code);
            Success(year.Reset(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u } }));
            // After Reset the entitlement shrinks to the 0.5 days already used.
            Assert.Equal(0.5m, Convert.ToDecimal(year.UserAnnualLeave(Convert.ToInt64(u), 2024).Rows[0]["YearDays"]));
        }

        /// <summary>
        /// Adds two users in department 2 with work numbers code + "1" and code + "2" and returns
        /// their ids sorted by UserID, 甲 then 乙; callers pass a unique code because the database is
        /// shared.
        /// </summary>
        private static string[] TwoUsers(string name, string code)
        {
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,Post,workDate) Values(N'" + name + "甲','" + code + "1',2,'3','2024-01-01')");
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,Post,workDate) Values(N'" + name + "乙','" + code + "2',2,'3','2024-01-01')");
            DataTable dt = Rows("Select UserID From System_Users Where certificateName IN('" + code + "1','" + code + "2') Order By UserID");
            return new[] { dt.Rows[0][0].ToString(), dt.Rows[1][0].ToString() };
        }

        [Fact]
        public void PunchCardsAndShiftsGiveTheMonthsAttendanceAndExcelRowsAreImported()
        {
            string[] u = TwoUsers("刷卡", "K20");
            string both = u[0] + "," + u[1];
            // An 08:00 to 17:00 shift for department 2.
            Exec("Insert Into HR_WorkClass(ClassName,ClassShortName,OnTime1,OffTime1,DepartmentID) Values(N'打卡班','卡','08:00','17:00',2)");
            string cls = Rows("Select Max(ID) From HR_WorkClass Where ClassName=N'打卡班'").Rows[0][0].ToString();
            // Schedules the shift for both users on 4 and 5 November 2024.
            Success(new HumanResourceLib.WorkClass.UserWorkClass().AddWorkClass("", cls + ",", "1", new DateTime(2024, 11, 4), new DateTime(2024, 11, 5), both));

            WorkCheck wc = new WorkCheck();
            // Cards is a semicolon list of work-number and time pairs; K299 matches no user.
            ReturnCode rc = wc.LoadCard(new Hashtable { { "@Cards", "K201,2024-11-04 08:10;K201,2024-11-04 17:05;K201,2024-11-05 07:58;"
                + "K202,2024-11-04 07:50;K202,2024-11-04 17:30;K202,2024-11-05 07:55;K202,2024-11-05 16:00;K299,2024-11-05 08:00" } });
            // The reply's Message lists only the users whose punches were loaded, so K299 is
            // missing from it.
            Assert.Equal(both, rc.Message);
            // Turns the loaded punches into November's attendance; every query below depends on
            // this step.
            Success(wc.ProcessExpress(new Hashtable { { "@UserID", both }, { "@Month", "2024-11" } }));

            Hashtable period = new Hashtable { { "@BeginDate", "2024-11-01" }, { "@EndDate", "2024-11-30" }, { "@Users", both } };
            DataTable list = wc.QueryUser(period);
            // 甲 punched at 08:10 on the 4th, after 08:00, so one late arrival; the 5th has only
            // 07:58, so one forgotten clock and RealDay 1.
            DataRow a = list.Select("UserID=" + u[0])[0], b = list.Select("UserID=" + u[1])[0];
            // 甲: late on the 4th, one punch only on the 5th; 乙: on time, left early on the 5th
            Assert.Equal(new[] { 2m, 1m, 1m, 0m, 1m }, new[] { a["WorkDay"], a["RealDay"], a["LateTimes"], a["LeaveEarlyTimes"], a["ForgetClock"] }.Select(Convert.ToDecimal));
            // 乙 punched in on time both days and left at 16:00 on the 5th, before 17:00, so one
            // early leave and RealDay 2.
            Assert.Equal(new[] { 2m, 2m, 0m, 1m, 0m }, new[] { b["WorkDay"], b["RealDay"], b["LateTimes"], b["LeaveEarlyTimes"], b["ForgetClock"] }.Select(Convert.ToDecimal));
            DataTable day = wc.Query(u[0], new DateTime(2024, 11, 4), new DateTime(2024, 11, 4));
            // A day shows its first and last punch joined by a dash.
            Assert.Equal("08:10-17:05", day.Rows[0]["CheckTime"]);
            Assert.Equal(8.83m, Convert.ToDecimal(day.Rows[0]["trueTime"]));

            // an Excel row of leave for 甲 on the 5th; an unknown work number is refused
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark) Values(93,N'病假K',2,'K')");
            // LoadExcel finds the user by work number and the leave type by name.
            Success(wc.LoadExcel(new Hashtable { { "@UserCode", "K201" }, { "@CheckDate", "2024-11-05" }, { "@WorkCheckName", "病假K" }, { "@Number", "1" } }));
            Assert.Equal(-1, wc.LoadExcel(new Hashtable { { "@UserCode", "K299" }, { "@CheckDate", "2024-11-05" }, { "@WorkCheckName", "病假K" }, { "@Number", "1" } }).Code);
            a = wc.QueryUser(period).Select("UserID=" + u[0])[0];
            // CheckDays and CheckNumber count the one day of 病假K.
            Assert.Equal(1, Convert.ToInt32(a["CheckDays"]));
            Assert.Equal(1m, Convert.ToDecimal(a["CheckNumber"]));

            // the schedules give the department's working days; a month without schedules has nothing to submit
            Assert.Equal(2, wc.LoadClass(new Hashtable { { "@TrialMonth", "2024-11-01" }, { "@TrialDepartmentID", "2" } }).Code);
            Assert.Equal(-100, wc.LoadClass(new Hashtable { { "@TrialMonth", "2025-02-01" }, { "@TrialDepartmentID", "2" } }).Code);
            // the month's totals from an Excel row; a leave form still in approval holds up the month
            Success(wc.LoadExcel0(new Hashtable { { "@UserCode", "K202" }, { "@CheckMonth", "2024-11" }, { "@WorkDay", "21" }, { "@RealDay", "20.5" } }));
            // LoadExcel0 sets K202's month totals, replacing the RealDay of 2 from the punches
            // with 20.5.
            Assert.Equal(20.5m, Convert.ToDecimal(wc.QueryUser(period).Select("UserID=" + u[1])[0]["RealDay"]));
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(7201,N'请假','Running')");
            // A running leave task for 甲 on 6 November, which QueryRunningBPM finds by the name
            // fragment 刷卡 within the period.
            Exec("Insert Into HR_BPM_WorkCheckQingjia(TaskID,UserID,BeginDate,EndDate,Days) Values(7201," + u[0] + ",'2024-11-06','2024-11-06',1)");
            DataTable running = wc.QueryRunningBPM(new Hashtable { { "@BeginDate", "2024-11-01" }, { "@EndDate", "2024-11-30" }, { "@UserName", "刷卡" } });
            Assert.Equal(u[0] + " 请假", running.Rows[0]["UserID"] + " " + running.Rows[0]["FormName"]);
        }

        [Fact]
        public void AnnualLeaveQueriesSumTheLeaveTakenPerYearAndMonth()
        {
            // Y801 is 甲 and Y802 is 乙, and each gets 5 days below.
            string[] u = TwoUsers("年休", "Y80");
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID,Mark,IsYear) Values(94,N'年休假Y',2,'Y',1)");
            WorkYear year = new WorkYear();
            Success(year.Add(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u[0] + "," + u[1] }, { "@YearDays", "5" } }));
            WorkCheck wc = new WorkCheck();
            // 甲 takes 1 day in March and 2 in April, 乙 takes 0.5 in April.
            foreach (string[] r in new[] { new[] { "Y801", "2024-03-04", "1" }, new[] { "Y801", "2024-04-08", "2" }, new[] { "Y802", "2024-04-09", "0.5" } })
                Success(wc.LoadExcel(new Hashtable { { "@UserCode", r[0] }, { "@CheckDate", r[1] }, { "@WorkCheckName", "年休假Y" }, { "@Number", r[2] } }));

            Hashtable ht = new Hashtable { { "@CheckYear", "2024" }, { "@UserName", "年休" } };
            DataTable list = year.QueryYear(ht);
            // Remaining days: 5 - 3 = 2 for 甲 and 5 - 0.5 = 4.5 for 乙.
            Assert.Equal(2m, Convert.ToDecimal(list.Select("UserID=" + u[0])[0]["RemainDays"]));
            Assert.Equal(4.5m, Convert.ToDecimal(list.Select("UserID=" + u[1])[0]["RemainDays"]));
            DataTable total = year.Query(ht);
            // Query totals the matched users: 10 days given, 3.5 used, 6.5 left.
            Assert.Equal(new[] { 10m, 3.5m, 6.5m }, new[] { total.Rows[0]["YearDays"], total.Rows[0]["UseDays"], total.Rows[0]["RemainDays"] }.Select(Convert.ToDecimal));
            // the department's totals are those of its employees
            Hashtable dept = new Hashtable { { "@CheckYear", "2024" }, { "@DepartmentID", "2" } };
            // Only rows with an ID are summed, and their total must equal the department summary's
            // RemainDays.
            Assert.Equal(year.QueryYear(dept).Select("ID IS NOT NULL").Sum(r => Convert.ToDecimal(r["RemainDays"])),
                Convert.ToDecimal(year.QueryYearSummary(dept).Rows[0]["RemainDays"]));
            // QueryNew returns the per-user rows in its first table and the totals in its second.
            DataSet both = year.QueryNew(ht);
            Assert.Equal(2, both.Tables[0].Rows.Count);
            Assert.Equal(3.5m, Convert.ToDecimal(both.Tables[1].Rows[0]["UseDays"]));
            DataRow[] months = year.QueryYearSummaryDetail(new Hashtable { { "@CheckYear", "2024" }, { "@DepartmentID", "2" } }).Select("UserID=" + u[0], "CloseMonth");
            // Sorted by CloseMonth, 甲's months give 1 day in March and 2 in April.
            Assert.Equal(new[] { 1m, 2m }, months.Select(m => Convert.ToDecimal(m["UseDays"])));
            Assert.Equal(0.5m, Convert.ToDecimal(year.QueryYearSummaryQingjia(new Hashtable { { "@CheckYear", "2024" } }).Select("UserID=" + u[1])[0]["Days"]));
            // Both this and the line above show 乙's 0.5 day of annual leave.
            Assert.Equal(0.5m, Convert.ToDecimal(wc.QueryUserYearInfo(new Hashtable { { "@UserID", u[1] }, { "@CheckYear", "2024" } }).Rows[0]["UseDays"]));

            // both still have days to clear; after clearing none has
            Hashtable clear = new Hashtable { { "@CheckYear", "2024" }, { "@Users", u[0] + "," + u[1] } };
            // QueryClearUser lists the users who still have days to clear, both of them here.
            Assert.Equal(2, year.QueryClearUser(clear).Rows.Count);
            Success(year.Reset(new Hashtable { { "@CheckYear", "2024" }, { "@Users", u[0] + "," + u[1] } }));
            Assert.Empty(year.QueryClearUser(clear).Rows);
        }
    }
}
