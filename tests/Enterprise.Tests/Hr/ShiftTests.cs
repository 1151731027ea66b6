/*
 * Tests the HR shift library against the shared HrDatabase fixture: shift definitions and cycles,
 * employee scheduling, copying and transfers, staffing numbers and monthly schedule approval.
 * Every test starts as logged-in user 1, creates its own shifts and users under names no other
 * test uses, and checks results both through the library's queries and through direct SQL with the
 * statically imported Rows, Exec and Success helpers. All tests in the collection write to one
 * database file, so the distinct names keep one test's rows out of another's lookups.
 */
using System;
using System.Collections;
using System.Data;
using HumanResourceLib.WorkClass;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Shift definitions, shift scheduling, shift schedule approval.</summary>
    [Collection("HrDatabase")]
    public class ShiftTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the login runs again before every test; db
        /// is the shared collection fixture.
        /// </summary>
        public ShiftTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        /// <summary>
        /// Adds a shift in department 2 for posts 3 and 4, with its short name taken from the first
        /// character of its name. It then reads back the ID as the largest ID with that name, so a
        /// repeated name yields the newest shift.
        /// </summary>
        private static long AddClass(string name, string on, string off)
        {
            WorkClass wc = new WorkClass();
            // PostID is a comma-separated list; the test at 151 expects it to be split into one
            // HR_WorkClass_Post row per post.
            Hashtable ht = new Hashtable { { "ClassName", name }, { "ClassShortName", name.Substring(0, 1) }, { "OnTime1", on }, { "OffTime1", off }, { "DepartmentID", "2" }, { "PostID", "3,4" }, { "ApplyDepartmentID", "2" } };
            Success(wc.Add(ht));
            return Convert.ToInt64(Rows("Select Max(ID) From HR_WorkClass Where ClassName=N'" + name + "'").Rows[0][0]);
        }

        [Fact]
        public void ShiftsAndCyclesAndAShiftInACycleCannotBeDeleted()
        {
            long day = AddClass("白班甲", "08:00", "17:00");
            // A night shift that ends the next morning, with its off time earlier than its on
            // time.
            long night = AddClass("夜班甲", "20:00", "08:00");
            WorkClass wc = new WorkClass();
            DataTable q = wc.Query(" And a.ID=" + day);
            Assert.Equal("客服部", q.Rows[0]["DepartmentName"]);
            Assert.Equal(2, Rows("Select * From HR_WorkClass_Post Where ClassID=" + day).Rows.Count);

            CycWorkClass cyc = new CycWorkClass();
            Success(cyc.Add("两班倒", day + "," + night, "", 2));
            DataTable cycles = cyc.Query(" And a.CycClassName='两班倒'");
            // The stored member list puts a comma after every shift ID, including the last, e.g.
            // "5,6,".
            Assert.Equal(day + "," + night + ",", cycles.Rows[0]["CycClassIDName"]);
            // QueryClassName takes that stored list and returns the member shifts in cycle order.
            DataTable members = cyc.QueryClassName(cycles.Rows[0]["CycClassIDName"].ToString());
            Assert.Equal("白班甲", members.Rows[0]["ClassName"]);
            Assert.Equal("夜班甲", members.Rows[1]["ClassName"]);

            // the first shift of a cycle is in use as much as the last
            Assert.Equal(-100, wc.Delete(day.ToString()).Code);
            Assert.Equal(-100, wc.Delete(night.ToString()).Code);
            // Once the cycle that used the shift is gone, deleting the shift succeeds.
            Success(cyc.Delete(cycles.Rows[0]["ID"].ToString()));
            Success(wc.Delete(day.ToString()));
            Assert.Empty(wc.Query(" And a.ID=" + day).Rows);
        }

        [Fact]
        public void ShiftAddedFieldByFieldKeepsWhatWasTyped()
        {
            WorkClass wc = new WorkClass();
            // The arguments are positional. The test checks that the times and a remark containing
            // an apostrophe are stored exactly as passed.
            Success(wc.Add("", "单加班戊", "戊", "07:30", "16:30", "", "", "", "", "1", "1", "can't swap", "3"));
            DataRow r = Rows("Select * From HR_WorkClass Where ClassName=N'单加班戊'").Rows[0];
            Assert.Equal("07:30", r["OnTime1"]);
            Assert.Equal("16:30", r["OffTime1"]);
            Assert.Equal("can't swap", r["Remark"]);
            Assert.Equal(1m, Convert.ToDecimal(r["RestTime"]));
        }

        [Fact]
        public void ShiftEditedFieldByFieldKeepsWhatWasTyped()
        {
            WorkClass wc = new WorkClass();
            Success(wc.Add("", "单改班己", "己", "07:30", "16:30", "", "", "", "", "1", "1", "", "3"));
            string id = Rows("Select ID From HR_WorkClass Where ClassName=N'单改班己'").Rows[0][0].ToString();
            // Edit takes the same arguments as Add, followed by the shift ID.
            Success(wc.Edit("", "单改班己", "己", "08:00", "17:00", "", "", "", "", "1", "1", "can't swap", "3", id));
            DataRow r = Rows("Select * From HR_WorkClass Where ID=" + id).Rows[0];
            Assert.Equal("08:00", r["OnTime1"]);
            Assert.Equal("17:00", r["OffTime1"]);
            Assert.Equal("can't swap", r["Remark"]);
        }

        [Fact]
        public void SchedulingByCycleForSeveralEmployeesKeepsRestDays()
        {
            long early = AddClass("早班乙", "07:00", "15:00");
            long late = AddClass("晚班乙", "15:00", "23:00");
            Exec("Insert Into System_Users(UserName,DepartmentID,Post,Business) Values(N'排班甲',2,'3','1')");
            Exec("Insert Into System_Users(UserName,DepartmentID,Post,Business) Values(N'排班乙',2,'3','1')");
            DataTable users = Rows("Select UserID From System_Users Where UserName IN(N'排班甲',N'排班乙') Order By UserID");
            // AddWorkClass receives the users as a comma-joined ID list.
            string ids = users.Rows[0][0] + "," + users.Rows[1][0];

            UserWorkClass uwc = new UserWorkClass();
            // first day is a rest day, then the cycle early, late, rest
            Success(uwc.AddWorkClass("0", early + "," + late + ",0,", "1", new DateTime(2024, 7, 1), new DateTime(2024, 7, 7), ids));
            // Trace from 7-1 to 7-7: rest, early, late, rest (the 0 in the cycle), early, late,
            // rest. Rest days add no rows, which leaves 4.
            DataTable plan = uwc.Query(users.Rows[0][0].ToString(), new DateTime(2024, 7, 1), new DateTime(2024, 7, 7));
            Assert.Equal(4, plan.Rows.Count);                       // 7-2 early, 7-3 late, 7-5 early, 7-6 late
            DataRow[] second = plan.Select("WorkDate='2024-07-02'");
            Assert.Equal(early, Convert.ToInt64(second[0]["ClassID"]));
            Assert.Equal(late, Convert.ToInt64(plan.Select("WorkDate='2024-07-06'")[0]["ClassID"]));
            Assert.Equal(4, uwc.Query(users.Rows[1][0].ToString(), new DateTime(2024, 7, 1), new DateTime(2024, 7, 7)).Rows.Count);

            // change one day by hand and note the month
            string u = users.Rows[0][0].ToString();
            // Records are separated by ζ, and fields within a record are name and value joined by
            // a tab and separated by ㊣. The first record sets 7-1 to the late shift; the second
            // stores the month note with 21 working days.
            Success(uwc.Save("UserID\t" + u + "㊣DepartmentID\t2㊣BusinessID\t1㊣PostID\t3㊣ClassID\t" + late + "㊣CycIDX\t0㊣Date\t2024-07-01ζ"
                + "UserID\t" + u + "㊣DepartmentID\t2㊣Remark\t调休㊣WorkDay\t21㊣CheckMonth\t2024-07-01"));
            Assert.Equal(late, Convert.ToInt64(uwc.Query(u, new DateTime(2024, 7, 1), new DateTime(2024, 7, 1)).Rows[0]["ClassID"]));
            // The month note is keyed by CheckMonth in yyyyMM form, so 2024-07-01 becomes
            // '202407'.
            Assert.Equal(21m, Convert.ToDecimal(Rows("Select WorkDay From HR_WorkClassInfo Where UserID=" + u + " And CheckMonth='202407'").Rows[0][0]));

            // recount the scheduled working days of July: 7-1 (changed by hand), 7-2, 7-3, 7-5, 7-6
            Success(uwc.WorkClassInfoReset(u, "2024-07-01", "2024-07-31"));
            // The recount replaces the hand-entered 21 with the 5 scheduled days.
            Assert.Equal(5m, Convert.ToDecimal(Rows("Select WorkDay From HR_WorkClassInfo Where UserID=" + u + " And CheckMonth='202407'").Rows[0][0]));
            // copy July's plan to September (7-31 has no 9-31)
            Success(uwc.Copy(new Hashtable { { "@Users", u }, { "@FromMonth", "2024-07" }, { "@ToMonth", "2024-09" } }));
            DataTable sep = uwc.Query(u, new DateTime(2024, 9, 1), new DateTime(2024, 9, 30));
            // The copy maps by day of month: late on 9-1, early on 9-2, late on 9-3, early on 9-5,
            // late on 9-6, which gives 5 rows.
            Assert.Equal(5, sep.Rows.Count);
            Assert.Equal(early, Convert.ToInt64(sep.Select("WorkDate='2024-09-02'")[0]["ClassID"]));
            // leaving on 7-3 removes the later shifts
            Success(uwc.Del(new Hashtable { { "UserID", u }, { "ForceDate", "2024-07-03" } }));
            // Shifts after the leave date are removed and the leave date itself is kept, leaving
            // 7-1, 7-2 and 7-3.
            Assert.Equal(3, uwc.Query(u, new DateTime(2024, 7, 1), new DateTime(2024, 7, 31)).Rows.Count);
        }

        [Fact]
        public void ScheduleApprovalPerDepartmentAndMonth()
        {
            WorkClassAudit audit = new WorkClassAudit();
            // Type 1 submits the month for approval. A second submission dated later in the same
            // month is refused with -2, because approvals are kept per department and month, not
            // per day.
            Success(audit.Audit(new Hashtable { { "@Type", "1" }, { "@AuditMonth", "2024-08-01" }, { "@DepartmentID", "2" } }));
            Assert.Equal(-2, audit.Audit(new Hashtable { { "@Type", "1" }, { "@AuditMonth", "2024-08-09" }, { "@DepartmentID", "2" } }).Code);
            DataTable list = audit.query(" And wca.AuditMonth='2024-08-01'");
            Assert.Equal("待审核", list.Rows[0]["AuditStatusName"]);
            string id = list.Rows[0]["ID"].ToString();
            Assert.Equal("客服部", audit.QueryList(" And A.AuditID=" + id).Rows[0]["DepartmentName"]);

            // Type 3 rejects with a remark and sets the status to 未通过; type 4 then deletes the
            // approval record.
            Success(audit.Audit(new Hashtable { { "@Type", "3" }, { "@AuditID", id }, { "@Remark", "班次不全" } }));
            Assert.Equal("未通过", audit.query(" And wca.ID=" + id).Rows[0]["AuditStatusName"]);
            Success(audit.Audit(new Hashtable { { "@Type", "4" }, { "@AuditID", id } }));
            Assert.Empty(audit.query(" And wca.ID=" + id).Rows);
        }

        /// <summary>
        /// Inserts 甲 in post 3 and 乙 in post2, with certificate codes code+"1" and code+"2", and
        /// returns both IDs ordered by UserID.
        /// </summary>
        private static string[] TwoUsers(string name, string code, string post2)
        {
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,Post,Business) Values(N'" + name + "甲','" + code + "1',2,'3','1')");
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,Post,Business) Values(N'" + name + "乙','" + code + "2',2,'" + post2 + "','1')");
            DataTable dt = Rows("Select UserID From System_Users Where certificateName IN('" + code + "1','" + code + "2') Order By UserID");
            return new[] { dt.Rows[0][0].ToString(), dt.Rows[1][0].ToString() };
        }

        [Fact]
        public void CopiedShiftsFavouritesAndWhoMayWorkAShift()
        {
            long id = AddClass("复制班丙", "08:00", "17:00");
            // AddClass does not set the clock-in window, so it is set here to show that Copy
            // carries it over.
            Exec("Update HR_WorkClass Set OnTime1Begin='07:00',OffTime1End='19:00' Where ID=" + id);
            WorkClass wc = new WorkClass();
            Success(wc.Copy(id.ToString()));
            // The copy keeps the original name and adds the suffix _复制.
            DataTable copy = wc.Query(" And a.ClassName=N'复制班丙_复制'");
            Assert.Equal("07:00", copy.Rows[0]["OnTime1Begin"]);
            string copyId = copy.Rows[0]["ID"].ToString();

            Success(wc.AddCommon(copyId));
            Assert.Equal(copyId, wc.QueryCommon(new Hashtable { { "@ClassName", "复制班丙" } }).Rows[0]["ID"].ToString());
            // After Status is set to 1, the copy no longer appears among the favourites.
            Success(wc.Status(copyId, "1"));
            Assert.Empty(wc.QueryCommon(new Hashtable { { "@ClassName", "复制班丙" } }).Rows);
            DataTable mine = wc.QueryMyManage(new Hashtable { { "@ClassName", "复制班丙" }, { "@IsDel", "0" } });
            Assert.Equal(id, Convert.ToInt64(mine.Rows[0]["ID"]));
            Assert.Equal(1, Convert.ToInt32(mine.Rows[0]["IsEdit"]));

            // the shift is for posts 3 and 4: 乙 (post 5) may not work it
            string[] u = TwoUsers("定班", "D90", "5");
            // QueryUser keeps only users whose post is one of the shift's posts, so 乙 in post 5 is
            // excluded.
            DataTable may = wc.QueryUser(new Hashtable { { "@ClassID", id.ToString() }, { "@UserName", "定班" } });
            Assert.Equal(u[0], may.Rows[0]["UserID"].ToString());
            Assert.Single(may.Rows);
        }

        [Fact]
        public void ExcelScheduleCopiedToAnotherEmployeeStaffingAndTransfer()
        {
            long cls = AddClass("导入班丁", "09:00", "18:00");
            string[] u = TwoUsers("排表", "P10", "3");
            UserWorkClass uwc = new UserWorkClass();
            Success(uwc.LoadExcel(new Hashtable { { "@UserCode", "P101" }, { "@WorkDate", "2024-10-14" }, { "@ClassName", "导入班丁" } }));
            // This import names the shift only by the prefix "导", yet the copied second day at 296
            // still resolves to the same shift.
            Success(uwc.LoadExcel(new Hashtable { { "@UserCode", "P101" }, { "@WorkDate", "2024-10-15" }, { "@ClassName", "导" } }));
            DataTable copied;
            // CopyUser copies 甲's October days to 乙 and returns the copied rows through the out
            // table.
            Success(uwc.CopyUser(new Hashtable { { "@FromUserID", u[0] }, { "@Users", u[1] }, { "@BeginDate", "2024-10-01" }, { "@EndDate", "2024-10-31" } }, out copied));
            Assert.Equal(2, copied.Rows.Count);
            Assert.Equal(cls, Convert.ToInt64(copied.Rows[1]["ClassID"]));
            DataRow shift = uwc.QueryWorkClass(new Hashtable { { "@BeginDate", "2024-10-01" }, { "@EndDate", "2024-10-31" }, { "@DepartmentID", "2" } }).Select("ID=" + cls)[0];
            // UseDays counts 4: two days each for 甲 and 乙.
            Assert.Equal(4, Convert.ToInt32(shift["UseDays"]));
            DataTable plan = new WorkClass().QueryPlan(new Hashtable { { "@BeginDate", "2024-10-01" }, { "@EndDate", "2024-10-31" }, { "@Users", u[0] + "," + u[1] } });
            Assert.Equal(4, plan.Rows.Count);

            // 乙 moves to 总部 from the 15th: his shifts from then on count there
            Exec("Update System_Users Set DepartmentID=1 Where UserID=" + u[1]);
            // From the force date on, 乙's shifts take his new department 1; his 10-14 shift keeps
            // department 2.
            Success(uwc.CopyProcess(new Hashtable { { "@Users", u[1] }, { "@ForceDate", "2024-10-15" } }));
            DataTable his = uwc.Query(" And A.UserID=" + u[1] + " Order By A.WorkDate");
            Assert.Equal(new[] { "2", "1" }, new[] { his.Rows[0]["DepartmentID"].ToString(), his.Rows[1]["DepartmentID"].ToString() });

            // staffing per department and month: saved again, the month is updated
            WorkClassAllocation alloc = new WorkClassAllocation();
            // Saves staffing numbers for 2024: 12 for October and 13 for November in department 2.
            Success(alloc.Save("DepartmentID\t2㊣Month\t10㊣Number\t12ζDepartmentID\t2㊣Month\t11㊣Number\t13", "2024"));
            // Saving October again updates it to 14 and leaves November at 13.
            Success(alloc.Save("DepartmentID\t2㊣Month\t10㊣Number\t14", "2024"));
            DataTable staff = alloc.QueryWorkClassAllocation(" And B.DepartmentID=2 And Year(B.WorkMonth)=2024");
            Assert.Equal(new[] { 14m, 13m }, new[] { Convert.ToDecimal(staff.Rows[0]["Number"]), Convert.ToDecimal(staff.Rows[1]["Number"]) });
        }
    }
}
