/*
 * Runs the attendance setup classes against the shared HR test database: attendance kinds,
 * attendance clerks, monthly department approval, and the work calendar with its day types, check
 * times and posts. Each test logs in as user 1 first. It then seeds any rows it needs with raw SQL
 * and checks both the codes the library calls return and the rows they leave behind. Later steps
 * reuse the IDs and states made by earlier ones, so the calls inside a test must keep their order.
 */
using System.Collections;
using System.Data;
using COSystemLib.Base;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Attendance types, monthly approval, attendance clerks, work calendar.</summary>
    [Collection("HrDatabase")]
    public class AttendanceSetupTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this login as user 1 runs before each
        /// one. The injected fixture is shared by the whole HrDatabase collection, whose tests do
        /// not run in parallel with one another.
        /// </summary>
        public AttendanceSetupTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void AttendanceTypeAddsSalaryColumnsAndKeepsItsKindOnEdit()
        {
            WorkCheckType type = new WorkCheckType();
            // The kind is saved with TypeID 1, and its name becomes the column name checked in the
            // salary temp tables below.
            Hashtable ht = new Hashtable { { "WorkCheckName", "调休假" }, { "TypeID", "1" }, { "color", "#00ff00" }, { "Units", "1" } };
            Success(type.Add(ht));
            DataTable t = type.Query(" And A.WorkCheckName='调休假'");
            // The new kind's WorkCheckID must equal the current maximum business ID. For example,
            // an ID of 12 against a maximum of 12 gives 12 - 12 + 1 = 1.
            Assert.Equal(1L, System.Convert.ToInt64(t.Rows[0]["WorkCheckID"]) - type.getMaxBusinessId() + 1);
            // the salary temp tables got a money column named after the kind
            Assert.True(Rows("Select * From HR_SalaryTotalTemp").Columns.Contains("调休假"));
            Assert.True(Rows("Select * From HR_SalaryTotalTempForSY").Columns.Contains("调休假"));

            // Against ID 0, a kind not yet saved, the taken name is refused with -1. Passing the
            // kind's own ID lets it keep its name, which is the case an edit needs.
            Assert.Equal(-1, type.VaildCheckSetName(0, "调休假", "").Code);
            Assert.Equal(ReturnCode.Success, type.VaildCheckSetName(System.Convert.ToInt64(t.Rows[0]["ID"]), "调休假", "").Code);

            // editing a colour-shown kind keeps it colour-shown
            string id = t.Rows[0]["ID"].ToString();
            // The kind is read back by ID rather than by name, because the edit renames it.
            Ok(type, type.update("调休", "#0000ff", "", "1", "", "1", id));
            DataTable edited = type.Query(" And A.ID=" + id);
            Assert.Equal("1", edited.Rows[0]["TypeID"].ToString());
            Assert.Equal("调休", edited.Rows[0]["WorkCheckName"]);

            // a kind in use cannot be deleted
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(1," + id + ",1,'2024-02-01')");
            // CheckDel returns one summary row for each reason the kind cannot be deleted. A
            // single HR_WorkCheck row that points at the kind gives exactly one row, and that row
            // counts the record.
            DataTable used = type.CheckDel(id);
            Assert.Single(used.Rows);
            Assert.Equal("考勤种类【调休】已有1条考勤记录", used.Rows[0]["Summary"]);
            // Once the referencing record is gone, CheckDel returns no rows, and Del is called
            // only in that state.
            Exec("Delete From HR_WorkCheck Where WorkCheckType=" + id);
            Assert.Empty(type.CheckDel(id).Rows);
            Success(type.Del(id));
            Assert.Empty(type.Query(" And A.ID=" + id).Rows);
        }

        [Fact]
        public void AttendanceClerksAreAddedOnceAndRemovalIsLogged()
        {
            // The clerk is inserted straight into System_Users and found again by name, so the
            // name has to be unique in the shared database.
            Exec("Insert Into System_Users(UserName,DepartmentID,Post) Values(N'考勤员甲',2,'3')");
            long userId = System.Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'考勤员甲'").Rows[0][0]);
            WorkCheckUsers clerks = new WorkCheckUsers();
            ReturnCode rc = clerks.Add(userId.ToString());
            Assert.Equal("成功设置1个考勤员", rc.Summary);
            // Adding the same user again still succeeds but reports 0 clerks set, so existing
            // clerks are skipped rather than duplicated.
            Assert.Equal("成功设置0个考勤员", clerks.Add(userId.ToString()).Summary);

            DataTable list = clerks.Query(" And A.UserID=" + userId);
            // The query joins in the name of department 2 and the name of the creating user, who
            // is the logged-in user 1.
            Assert.Equal("客服部", list.Rows[0]["DepartmentName"]);
            Assert.Equal("管理员", list.Rows[0]["CreateUserName"]);

            Success(clerks.Del(list.Rows[0]["ID"].ToString()));
            Assert.Empty(clerks.Query(" And A.UserID=" + userId).Rows);
            // Deleting the clerk writes an operation log row whose summary contains the clerk's
            // name; the test checks that row's TypeID.
            Assert.Equal("10401512", Rows("Select TypeID From System_OperationLog Where Summary Like N'%考勤员甲%'").Rows[0][0].ToString());
        }

        [Fact]
        public void MonthlyApprovalSubmitApproveAndNoCancelWhileFlowRuns()
        {
            WorkCheckDepartment depts = new WorkCheckDepartment();
            // Department 2 is registered for monthly approval, so NoAduit lists it as not yet
            // submitted for June 2024.
            Assert.Equal("成功设置1个部门", depts.Add("2").Summary);
            Assert.Single(depts.NoAduit("2024-06-01", "2", 10, 1).Rows);

            WorkCheckAudit audit = new WorkCheckAudit();
            // @Type 1 submits. The month is given as 2024-06-15, but the later query on
            // AuditMonth='2024-06-01' finds it, so it is stored as the first of the month.
            Hashtable submit = new Hashtable { { "@Type", "1" }, { "@AuditMonth", "2024-06-15" }, { "@DepartmentID", "2" } };
            Success(audit.Audit(submit));
            Assert.Equal(-2, audit.Audit(submit).Code);    // the month is already submitted
            // After the submission, department 2 no longer shows among the unsubmitted ones for
            // June.
            Assert.Empty(depts.NoAduit("2024-06-01", "2", 10, 1).Rows);

            DataTable pending = audit.QueryAudit(" And wca.AuditMonth='2024-06-01'");
            Assert.Equal("待审核", pending.Rows[0]["AuditStatusName"]);
            string auditId = pending.Rows[0]["AuditID"].ToString();

            // a running BPM flow blocks cancelling
            Exec("Update HR_WorkCheckAudit Set TaskID=501 Where ID=" + auditId);
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(501,N'考勤报审','Running')");
            Exec("Insert Into WF_Business(BusinessCode,BusinessID,TaskID,Status) Values(1010," + auditId + ",501,1)");
            Assert.Equal("-100", audit.IsFinish(auditId));
            Assert.Equal(-100, audit.CheckDel(auditId).Code);

            // @Type 2 approves by AuditID. The overload of Audit that takes a month string returns
            // that month's audit rows with their status names.
            Success(audit.Audit(new Hashtable { { "@Type", "2" }, { "@AuditID", auditId } }));
            Assert.Equal("已通过", audit.Audit("2024-06-01").Rows[0]["AuditStatusName"]);
            // A @Type 4 call on the approved record is refused with code -5.
            Assert.Equal(-5, audit.Audit(new Hashtable { { "@Type", "4" }, { "@AuditID", auditId } }).Code);
        }

        [Fact]
        public void WorkCalendarDaysCheckTimesAndPosts()
        {
            WorkDay day = new WorkDay();
            // Days 1 to 3 of October in calendar 1 are marked with WorkTypeID 3.
            Success(day.Save(new Hashtable { { "@WorkID", "1" }, { "@BeginDate", "2024-10-01" }, { "@EndDate", "2024-10-03" }, { "@WorkTypeID", "3" } }));
            // With no @EndDate, only 3 October is re-marked with type 1. The three days therefore
            // read back as two of the first type and one of the second, in date order.
            Success(day.Save(new Hashtable { { "@WorkID", "1" }, { "@BeginDate", "2024-10-03" }, { "@WorkTypeID", "1" } }));
            DataTable days = day.Query(" And A.WorkID=1 And A.WorkDate>='2024-10-01' And A.WorkDate<'2024-10-04'");
            Assert.Equal(3, days.Rows.Count);
            Assert.Equal("节假日", days.Rows[0]["WorkTypeName"]);
            Assert.Equal("工作日", days.Rows[2]["WorkTypeName"]);
            // The year-and-month query returns the same three days.
            Assert.Equal(3, day.query("2024", "10").Rows.Count);

            Success(day.CheckSave(new Hashtable { { "WorkID", "1" }, { "OnBeginTime", "08:00" }, { "OnEndTime", "09:00" } }));
            // A second check-time save for the same WorkID replaces the first instead of adding a
            // row. That leaves one row, with the later 08:30 start.
            Success(day.CheckSave(new Hashtable { { "WorkID", "1" }, { "OnBeginTime", "08:30" }, { "OnEndTime", "09:00" } }));
            DataTable times = day.QueryCheckTime(" And A.WorkID=1");
            Assert.Single(times.Rows);
            Assert.Equal("08:30", times.Rows[0]["OnBeginTime"]);

            // SavePost takes fields joined by ㊣, each a name and a value split by a tab. Saving
            // posts 3,4 and then 4 replaces the whole set, so only post 4 remains.
            Success(day.SavePost("WorkID\t1㊣PostID\t3,4"));
            Success(day.SavePost("WorkID\t1㊣PostID\t4"));
            DataTable posts = day.QueryPost(1);
            Assert.Single(posts.Rows);
            Assert.Equal("文员", posts.Rows[0]["PostName"]);
        }
    }
}
