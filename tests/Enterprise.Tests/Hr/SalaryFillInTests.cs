/*
 * Takes the salary fill-in classes through their BPM form flow. Rows arrive keyed by a GUID and
 * are matched to employees by name and ID number. SaveAll moves them into a task and hands back
 * the rows it could not match. Item sets such as monthly fill items and subsidies become view
 * columns, rebuilt when the set is saved again, and batch adjustment writes new welfare bases from
 * a form's detail rows and logs the task.
 */
using System.Collections;
using System.Data;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Salary fill-ins through BPM forms, subsidies, batch adjustment.</summary>
    [Collection("HrDatabase")]
    public class SalaryFillInTests
    {
        public SalaryFillInTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void FormsMoveMatchedRowsInAndReturnTheRest()
        {
            // The employee is matched through UserName and PostTitle, which holds the ID number;
            // certificateName is what QueryUser reports, and Account ties the form's submitter to
            // this user.
            Exec("Insert Into System_Users(UserName,certificateName,PostTitle,DepartmentID,UserStatus,Account) Values(N'填报员工','F039','110101199001010039',2,'1','fill39')");
            // The running task 3901 and its form row under GUID g39 give the fill-in a task to
            // move into and the form its approval state.
            Exec("Insert Into BPMInstTasks(TaskID,ProcessName,State,Description) Values(3901,N'薪酬月度填报','Running',N'七月扣费')");
            Exec("Insert Into BPM_薪酬月度填报表(TaskID,GUID,报审人Account,报审部门ID,发放年月) Values(3901,'g39','fill39',2,'2026-07')");

            // monthly fill-in: an item, two imported rows (one for nobody), saved into the task
            SalaryMonthFillSet set = new SalaryMonthFillSet();
            Success(set.Save("FillSetName\t水电扣费㊣OrderID\t1"));
            long setId = System.Convert.ToInt64(set.Query(" And A.FillSetName='水电扣费'").Rows[0]["ID"]);
            SalaryMonthFillResult fill = new SalaryMonthFillResult();
            // Money is passed as a string and keeps its decimals, read back later as 120.5.
            Success(fill.Save(new Hashtable { { "GUID", "g39" }, { "SalaryMonth", "2026-07" }, { "UserName", "填报员工" }, { "PostTitle", "110101199001010039" }, { "FillSetName", "水电扣费" }, { "Money", "120.5" } }));
            Success(fill.Save(new Hashtable { { "GUID", "g39" }, { "SalaryMonth", "2026-07" }, { "UserName", "无此人" }, { "PostTitle", "1" }, { "FillSetName", "水电扣费" }, { "Money", "1" } }));
            // SaveAll moves the GUID's matched row into task 3901 and returns the other, so one
            // row is kept and one left behind.
            DataTable bad = fill.SaveAll("3901", "g39");
            Assert.Equal(1, bad.Rows.Count);
            Assert.Equal("无此人", bad.Rows[0]["UserName"]);
            DataTable rows = fill.Query(" And A.TaskID=''3901''");
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal("水电扣费", rows.Rows[0]["FillSetName"]);
            Assert.Equal("F039", fill.QueryUser("3901", "").Rows[0]["CertificateName"]);
            DataTable forms = new SalaryMonthFill().Query(" And A.TaskID=3901");
            Assert.Equal(1, forms.Rows.Count);
            DataRow form = forms.Rows[0];
            Assert.Equal("填报员工", form["UserName"]);
            Assert.Equal("审批中", form["StateName"]);
            // The set cannot be deleted while a fill-in row uses it.
            Assert.Equal(-100, set.Del(setId).Code);                   // in use
            Success(set.Save("ID\t" + setId + "㊣OrderID\t2"));        // rebuilds the view
            // The view has one column per fill item, named by FillSetName, from which the saved
            // 120.5 is read.
            Assert.Equal(120.5m, System.Convert.ToDecimal(Rows("Select [水电扣费] M From V_HR_SalaryMonthFill Where TaskID='3901'").Rows[0]["M"]));

            // monthly scores: name and ID number must match an employee
            SalaryMonthAssessFillResult assess = new SalaryMonthAssessFillResult();
            // The name does not belong to the ID number, so Save refuses with the mismatch message
            // in Summary.
            Assert.Equal("证件号码和姓名不匹配", assess.Save(new Hashtable { { "TaskID", "3902" }, { "UserName", "别人" }, { "PostTitle", "110101199001010039" }, { "Score", "90" } }).Summary);
            // SaveTemp keeps the score under the GUID; SaveAll then finds no unmatched rows and
            // QueryTotal shows the reward 300 on the task.
            Success(assess.SaveTemp(new Hashtable { { "GUID", "a39" }, { "UserName", "填报员工" }, { "PostTitle", "110101199001010039" }, { "Score", "95" }, { "Reward", "300" } }));
            Assert.Empty(assess.SaveAll("3902", "a39").Rows);
            Assert.Equal(300m, System.Convert.ToDecimal(assess.QueryTotal("3902", "").Rows[0]["Reward"]));

            // partnership income under a parent item
            SalaryPartnershipIncomeSet inc = new SalaryPartnershipIncomeSet();
            Success(inc.Save("IncomeSetName\t门店收益"));
            string parent = inc.Query(" And A.IncomeSetName='门店收益'").Rows[0]["ID"].ToString();
            Success(inc.Save("IncomeSetName\t一店分红㊣ParentID\t" + parent));
            // AncestorID lists each ancestor between bars, root 0 first and then the parent.
            Assert.Equal("|0||" + parent + "|", inc.QueryTree(parent, "0").Rows[0]["AncestorID"]);
            SalaryPartnershipIncomeResult income = new SalaryPartnershipIncomeResult();
            // An income name that no set has is refused, here with no task or GUID given.
            Assert.Equal("收益项目不存在", income.Save(new Hashtable { { "UserName", "填报员工" }, { "PostTitle", "110101199001010039" }, { "IncomeSetName", "无" }, { "Money", "1" } }).Summary);
            Success(income.Save(new Hashtable { { "TaskID", "3903" }, { "GUID", "p39" }, { "UserName", "填报员工" }, { "PostTitle", "110101199001010039" }, { "IncomeSetName", "一店分红" }, { "Money", "800" } }));
            Assert.Equal(800m, System.Convert.ToDecimal(income.QueryTotal("3903", "").Rows[0]["Money"]));

            // subsidies and their view
            SalarySubsidySet sub = new SalarySubsidySet();
            Success(sub.Save("SubsidyName\t高温补贴"));
            string subId = sub.Query(" And A.SubsidyName='高温补贴'").Rows[0]["ID"].ToString();
            long user = System.Convert.ToInt64(Rows("Select UserID From System_Users Where certificateName='F039'").Rows[0][0]);
            // A subsidy row ties the set to the user with a monthly amount over a month range.
            Success(new SalarySubsidy().Save("SubsidyID\t" + subId + "㊣UserID\t" + user + "㊣Money\t200㊣StartMonth\t2026-06㊣EndMonth\t2026-08"));
            Assert.Equal("高温补贴", new SalarySubsidy().Query(" And A.UserID=" + user).Rows[0]["SubsidyName"]);
            // Saving the set again rebuilds V_HR_SalarySubsidy with a column named after the
            // subsidy, from which the 200 is read.
            Success(sub.Save("ID\t" + subId + "㊣OrderID\t1"));
            Assert.Equal(200m, System.Convert.ToDecimal(Rows("Select [高温补贴] M From V_HR_SalarySubsidy Where UserID=" + user).Rows[0]["M"]));

            // batch adjustment of bases from the form's detail rows
            Success(new Welfare().Save("WellName\t公积金基数"));
            Exec("Insert Into BPM_薪酬批量调整_明细表(TaskID,GUID,UserName,PostTitle,WellName,NewMoney) Values(3904,'b39',N'填报员工','110101199001010039',N'公积金基数',5000)");
            SalaryBatchAdjust adj = new SalaryBatchAdjust();
            Assert.Equal(1, adj.Query("3904", "").Rows.Count);
            // Set returns code 100 after applying the task's rows: the base column named after the
            // welfare set gets 5000 and a log row carries the task ID.
            Assert.Equal(100, adj.Set(new Hashtable { { "@TaskID", "3904" } }).Code);
            Assert.Equal(5000m, System.Convert.ToDecimal(Rows("Select [公积金基数] M From HR_SalaryTotalWelfare Where UserID=" + user).Rows[0]["M"]));
            Assert.Equal("3904", Rows("Select TaskID From HR_SalaryUserWellLog Where UserID=" + user).Rows[0][0].ToString());
        }

        [Fact]
        public void DeletingWithoutTaskOrFormKeepsTheRows()
        {
            Exec("Insert Into HR_SalaryMonthFIll(TaskID,GUID) Values('3911','g3911')");
            Exec("Insert Into HR_SalaryPartnershipIncome(TaskID,GUID) Values('3911','g3911')");
            Exec("Insert Into HR_SalaryMonthAssessFill(TaskID,GUID) Values('3911','g3911')");
            // An empty task and GUID must not act as match-all, so each table keeps its row.
            new SalaryMonthFillResult().Delete("", "");
            new SalaryPartnershipIncomeResult().Delete("", "");
            new SalaryMonthAssessFillResult().Delete("", "");
            Assert.Single(Rows("Select * From HR_SalaryMonthFIll Where TaskID='3911'").Rows);
            Assert.Single(Rows("Select * From HR_SalaryPartnershipIncome Where TaskID='3911'").Rows);
            Assert.Single(Rows("Select * From HR_SalaryMonthAssessFill Where TaskID='3911'").Rows);
        }
    }
}
