/*
 * Checks pay periods, the monthly computation and what builds on a saved month: the pre-close
 * checks of a period, a computation whose items depend on attendance and a tax table, the bank
 * disk data, and salary query sets. Each test makes its own people with User, where an empty bank
 * code stands for cash payment. It makes its own period with Period, sharing one CompanyAccount
 * that later closes that period. Items, tax brackets and attendance types are created in the test
 * that needs them, under codes no other test uses.
 */
using System.Collections;
using System.Data;
using COSystemLib.Base;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Salary periods, the monthly run and what follows it.</summary>
    [Collection("HrDatabase")]
    public class SalaryRunTests
    {
        public SalaryRunTests(HrDatabase db)
        {
            // Each test runs as user 1 on a fresh instance.
            HrDatabase.Login(1);
        }

        static long User(string name, string bankCode)
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,Post,UserStatus,BankType,BankCode,workDate) Values(N'" + name + "',2,'7','1','1','" + bankCode + "','2020-01-01')");
            return System.Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'" + name + "'").Rows[0][0]);
        }

        static long Period(CompanyAccount ca, string year, string month)
        {
            Ok(ca, ca.add(year, month, "0"));
            // Returns the ID of the first period row of that year and month.
            return System.Convert.ToInt64(ca.Query(" And A.SYear=" + year + " And A.SMonth=" + month).Rows[0]["ID"]);
        }

        [Fact]
        public void PayPeriodsSeveralPayoutsAndPrePayChecks()
        {
            CompanyAccount ca = new CompanyAccount();
            long caid = Period(ca, "2032", "1");
            // The four-argument add opens a second payout in the same month, so the largest pay
            // count becomes 2.
            Ok(ca, ca.add("2032", "1", "2", "0"));
            Assert.Equal(2, ca.MaxPayCounts("2032", "1"));
            DataTable periods = ca.find(" And A.SYear=2032");
            Assert.Equal(2, periods.Rows.Count);
            // Newly added periods are not closed.
            Assert.Equal("未月结", periods.Rows[0]["isCloseName"]);

            // attendance of a department that must submit is not approved yet
            Exec("Insert Into HR_WorkCheckDepartment(DepartmentID,UserID) Values(2,1)");
            // With department 2 listed as having to submit attendance and no audit row for January
            // 2032, the check returns -100 and says so.
            ReturnCode rc = ca.CheckWorkCheckDepartmentAudit(new Hashtable { { "@SYear", 2032 }, { "@SMonth", 1 } });
            Assert.Equal(-100, rc.Code);
            Assert.Contains("部门存在未经审核的考勤数据", rc.Summary);
            // An audit row for the month with status 6 drops department 2, whose name is 客服部, from
            // the message.
            Exec("Insert Into HR_WorkCheckAudit(AuditMonth,DepartmentID,AuditStatus) Values('2032-01-01',2,6)");
            rc = ca.CheckWorkCheckDepartmentAudit(new Hashtable { { "@SYear", 2032 }, { "@SMonth", 1 } });
            Assert.DoesNotContain("客服部", rc.Summary ?? "");

            // a paid employee whose salary is not computed yet
            long u = User("期间甲", "");
            // The person is added to the period but never computed, so the period's salary check
            // fails with -1.
            new Salary().AddUser(new Hashtable { { "@CAID", caid }, { "@Users", u.ToString() } });
            Assert.Equal(-1, ca.CheckSalaryMonth(new Hashtable { { "@CAID", caid } }).Code);
            DataTable ys = ca.QueryCA(new Hashtable { { "@SYear", 2032 } });
            // QueryCA counts the people in each payout of the year; the first payout holds the one
            // just added.
            Assert.Equal(1, System.Convert.ToInt32(ys.Select("PayCounts=1")[0]["UserCount"]));

            // update with flag 1 closes the month, and the period now reads as closed.
            Ok(ca, ca.update("1", "2032", "1"));
            Assert.Equal("已月结", ca.find(" And A.SYear=2032").Rows[0]["isCloseName"]);
        }

        [Fact]
        public void MonthlyRunFollowsStandardsAttendanceFormulasAndTax()
        {
            SalarySet set = new SalarySet();
            // M02 is 20% of M01, so 1000 on the 5000 base; M03 adds both and deducts 100 per sick
            // day; M04 is type 3, taxed on M03; M05 is M03 minus M04.
            Success(set.Save("SalaryID\tM01㊣SalaryName\t月基本工资㊣SalaryType\t1㊣OrderID\t61ζExpress\t5000㊣Department\t2"));
            Ok(set, set.add("M02", "月绩效", "1", "62", "1", null, "M01*0.2", "1", "0"));
            Ok(set, set.add("M03", "月应发", "1", "63", "1", null, "M01+M02-[病假天]*100", "1", "0"));
            Ok(set, set.add("M04", "月个税", "1", "64", "3", "M03", null, "1", "0"));
            Ok(set, set.add("M05", "月实发", "1", "65", "1", null, "M03-M04", "1", "0"));
            TaxSet tax = new TaxSet();
            Ok(tax, tax.add("0", "0", "1500", "3", "0", "3%"));
            Ok(tax, tax.add("0", "1500", "4500", "10", "105", "10%"));
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID) Values(901,N'病假天','1')");
            // The formulas name the type, but HR_WorkCheck needs its ID, looked up here by that
            // name.
            long sick = System.Convert.ToInt64(Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'病假天'").Rows[0][0]);
            long a = User("工资甲", "6222001"), b = User("工资乙", "6222002");
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + a + "," + sick + ",2,'2031-03-10')");
            // 乙's sick day is dated April, outside the March period computed here.
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + b + "," + sick + ",1,'2031-04-10')");

            CompanyAccount ca = new CompanyAccount();
            long caid = Period(ca, "2031", "3");
            Salary salary = new Salary();
            // AddUser returns the rows of the people added to the period.
            Assert.Equal(2, salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", a + "," + b } }).Rows.Count);

            // getSalaryPers computes every person in the period; 乙, with no sick day in March, has
            // 6000 gross, 295 tax from (6000-2000)*10%-105, and 5705 net.
            DataTable run = salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
            DataRow ra = run.Select("UserID=" + a)[0], rb = run.Select("UserID=" + b)[0];
            Assert.Equal(5800m, System.Convert.ToDecimal(ra["月应发"]));     // 5000 + 1000 - 2 days * 100
            Assert.Equal(275m, System.Convert.ToDecimal(ra["月个税"]));      // (5800-2000)*10%-105
            Assert.Equal(5525m, System.Convert.ToDecimal(ra["月实发"]));
            Assert.Equal(5705m, System.Convert.ToDecimal(rb["月实发"]));     // April's sick day is not March's

            // Save turns the computed rows into saved salary, which QuerySalary reads by period
            // and item.
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            DataTable saved = salary.QuerySalary(" And D.CAID=" + caid + " And A.SalaryID='M05'");
            Assert.Equal(2, saved.Rows.Count);
            Assert.Equal(5525m, System.Convert.ToDecimal(saved.Select("UserID=" + a)[0]["PersonMoney"]));

            // locked: no recomputation
            Ok(ca, ca.update("1", "2031", "3"));
            // Once the month is closed, recomputing it throws.
            Assert.ThrowsAny<System.Exception>(() => salary.getSalaryPers(new Hashtable { { "@CAID", caid } }));
        }

        [Fact]
        public void BankDiskDataOfASavedMonth()
        {
            SalarySet set = new SalarySet();
            // A single 3000 item for department 2, so both people are paid 3000.
            Success(set.Save("SalaryID\tB01㊣SalaryName\t代发工资㊣SalaryType\t1㊣OrderID\t71ζExpress\t3000㊣Department\t2"));
            // The empty bank code marks the second person as paid in cash.
            long card = User("代发甲", "6222003"), cash = User("现金乙", "");
            CompanyAccount ca = new CompanyAccount();
            long caid = Period(ca, "2033", "5");
            Salary salary = new Salary();
            salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", card + "," + cash } });
            salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));

            BankSet bank = new BankSet();
            // The setting for bank type 1 pays item B01 and separates fields with |, which comes
            // back as PartSymbol in the disk data.
            Ok(bank, bank.add("1", "B01", "|", "12", "1"));
            Assert.Equal("代发工资", bank.findAll().Select("SalaryId='B01'")[0]["SalaryName"]);
            // discover builds the disk rows of bank type 1 for May 2033 from the saved salary.
            DataTable disk = bank.discover("1", "2033", "5", null);
            Assert.Single(disk.Rows);                                  // the employee paid in cash is left out
            Assert.Equal("6222003", disk.Rows[0]["BankCode"]);
            Assert.Equal(3000m, System.Convert.ToDecimal(disk.Rows[0]["PersonMoney"]));
            Assert.Equal("|", disk.Rows[0]["PartSymbol"]);
            // The period's listing still shows both people, card or cash.
            DataTable list = bank.Query(" And R.CAID=" + caid + " And S.SalaryID='B01'");
            Assert.Equal(2, list.Rows.Count);
            Assert.Equal("工商银行", list.Select("UserID=" + card)[0]["BankName"]);
        }

        [Fact]
        public void SalaryQuerySetsForTheirMembers()
        {
            SalaryUserSet sets = new SalaryUserSet();
            // The set holds users 1 and 2 and is found below by part of its name.
            Success(sets.Save("SetName\t客服部工资组㊣PayUserID\t1,2"));
            DataTable list = sets.Query(new Hashtable { { "@SetName", "客服部" } });
            Assert.Equal(2, System.Convert.ToInt32(list.Rows[0]["UserCount"]));
            // QueryMySet lists the sets of the logged-in user.
            Assert.Equal("客服部工资组", sets.QueryMySet().Rows[0]["SetName"]);     // user 1 is a member
            Success(sets.Delete(list.Rows[0]["ID"].ToString()));
            // After the delete, the set no longer appears for its former member.
            Assert.Empty(sets.QueryMySet().Select("SetName='客服部工资组'"));
        }
    }
}
