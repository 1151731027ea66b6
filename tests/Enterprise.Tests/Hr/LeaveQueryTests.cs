/*
 * Seeds one user and four BPM tasks with different process names and states, each backed by a row
 * in a leave, overtime or change table. It then checks how WorkCheckQingjia's queries filter those
 * rows by date range, user name and state, and that they report the flow state and department.
 */
using System.Collections;
using System.Data;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Leave, going out, irregular punches, changes, overtime and shift adjustments from BPM.</summary>
    [Collection("HrDatabase")]
    public class LeaveQueryTests
    {
        public LeaveQueryTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void BpmFormsAreListedWithTheirFlowState()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'请假甲',2)");
            string u = Rows("Select UserID From System_Users Where UserName=N'请假甲'").Rows[0][0].ToString();
            // 701 is Running and 702 Approved, so the date filter and the state filter below each
            // isolate a different one of them.
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(701,N'请假','Running')");
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(702,N'请假','Approved')");
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(703,N'加班','Approved')");
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State) Values(704,N'考勤变更','Running')");
            Exec("Insert Into HR_BPM_WorkCheckQingjia(TaskID,UserID,BeginDate,EndDate,Days,Reason) Values(701," + u + ",'2024-11-04','2024-11-05',2,N'探亲')");
            Exec("Insert Into HR_BPM_WorkCheckQingjia(TaskID,UserID,BeginDate,EndDate,Days,Reason) Values(702," + u + ",'2024-10-08','2024-10-08',1,N'看病')");
            Exec("Insert Into HR_BPM_WorkCheckOverTime(TaskID,UserID,BeginDate,EndDate,OverTimeType,Hours) Values(703," + u + ",'2024-11-09','2024-11-09',2,8)");
            Exec("Insert Into HR_BPM_WorkCheckChange(TaskID,UserID,BeginDate,EndDate,ChangeID,Number) Values(704," + u + ",'2024-11-01','2024-11-03',5,1)");

            WorkCheckQingjia q = new WorkCheckQingjia();
            DataTable nov = q.Query(new Hashtable { { "@BeginDate", "2024-11-01" }, { "@EndDate", "2024-11-30" }, { "@UserName", "请假甲" } });
            // Only task 701 falls inside November; 702 is dated in October.
            Assert.Single(nov.Rows);
            Assert.Equal("审批中", nov.Rows[0]["StateName"]);
            Assert.Equal("客服部", nov.Rows[0]["DepartmentName"]);
            // With no dates given, filtering on Approved keeps only 702.
            Assert.Single(q.Query(new Hashtable { { "@State", "Approved" }, { "@UserName", "请假甲" } }).Rows);
            Assert.Equal(8m, System.Convert.ToDecimal(q.QueryOverTime(new Hashtable { { "@UserName", "请假甲" } }).Rows[0]["Hours"]));
            // No go-out rows were seeded, so the go-out query is empty.
            Assert.Empty(q.QueryGoOut(new Hashtable { { "@UserName", "请假甲" } }).Rows);

            // a running change covers 11-02 for kind 5
            Assert.Single(q.QueryExistsChange(u, "2024-11-02", "5").Rows);
            // 11-04 lies outside the change's span of 11-01 to 11-03, so nothing matches.
            Assert.Empty(q.QueryExistsChange(u, "2024-11-04", "5").Rows);
        }
    }
}
