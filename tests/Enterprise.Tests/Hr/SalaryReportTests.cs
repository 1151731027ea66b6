/*
 * Builds two saved months once and checks the salary queries and reports that read them. On first
 * use the static Setup defines three items: a 4000 base for departments 1 and 2, a leave deduction
 * at 100 per day, and a net that subtracts it. It then adds three people and books two February
 * leave days for 甲. January pays 甲 and 乙 4000 each; February pays 甲 3800 and 丙 4000, so 乙 left and
 * 丙 joined between the months. The tests only read this data, apart from MySalary, which adds a
 * March payout for user 1, and the warning test, which removes its own setting.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib.Base;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>
    /// Salary queries, reports, the Excel layout and "my salary", on two saved months:
    /// January 2037 pays 甲 and 乙, February 甲 (two days' leave) and 丙.
    /// </summary>
    [Collection("HrDatabase")]
    public class SalaryReportTests
    {
        /// <summary>
        /// Static, so the IDs outlive each test instance; a zero February ID means Setup hasn't run
        /// yet in this process.
        /// </summary>
        static long _jan, _feb, _a, _b, _c;

        public SalaryReportTests(HrDatabase db)
        {
            HrDatabase.Login(1);
            // xUnit makes a new instance per test and runs the tests of one collection one at a
            // time, so this check runs Setup once, before the first test.
            if (_feb == 0) Setup();
        }

        static long User(string name)
        {
            // The bank code ends with the name's length, so names of 3, 4 and 5 characters give
            // 62223, 62224 and 62225; certificateName comes back as the 工号 column of the Excel
            // layout.
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,Post,Business,UserStatus,BankType,BankCode,workDate) Values(N'" + name + "','R-" + name + "',2,'7','1','1','1','6222" + name.Length + "','2020-01-01')");
            return Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'" + name + "'").Rows[0][0]);
        }

        /// <summary>
        /// Opens the 2037 period, adds the listed people, computes and saves it, and returns the
        /// period ID.
        /// </summary>
        static long Month(int month, string users)
        {
            CompanyAccount ca = new CompanyAccount();
            Ok(ca, ca.add("2037", month.ToString(), "0"));
            long caid = Convert.ToInt64(ca.Query(" And A.SYear=2037 And A.SMonth=" + month).Rows[0]["ID"]);
            Salary salary = new Salary();
            salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", users } });
            salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            return caid;
        }

        static void Setup()
        {
            SalarySet set = new SalarySet();
            Success(set.Save("SalaryID\tR01㊣SalaryName\t报表基本㊣SalaryType\t1㊣OrderID\t81ζExpress\t4000㊣Department\t1,2"));
            // The deduction names the attendance type 报表事假 in brackets, inserted below, at 100 per
            // day.
            Ok(set, set.add("R02", "报表事假扣", "1", "82", "2", null, "[报表事假]*100", "1", "0"));
            Ok(set, set.add("R03", "报表实发", "1", "83", "1", null, "R01-R02", "1", "0"));
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID) Values(960,N'报表事假','1')");
            _a = User("报表甲"); _b = User("报表乙乙"); _c = User("报表丙丙丙");
            // The insert picks the type ID by name; the date puts both days in February, so
            // January pays 甲 the full 4000.
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Select " + _a + ",ID,2,'2037-02-10' From HR_WorkCheckType Where WorkCheckName=N'报表事假'");
            _jan = Month(1, _a + "," + _b);
            _feb = Month(2, _a + "," + _c);
        }

        static decimal Money(DataTable dt, string filter, string column)
        {
            return Convert.ToDecimal(dt.Select(filter)[0][column]);
        }

        [Fact]
        public void SavedSalaryByPeriodPersonTotalsAndChangesAgainstLastMonth()
        {
            Salary salary = new Salary();
            // Filtered to the net item, February has the two people paid that month.
            DataTable rows = salary.QuerySalary(new Hashtable { { "@CAID", _feb }, { "@SalaryID", "R03" } });
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(3800m, Money(rows, "UserID=" + _a, "PersonMoney"));            // 4000 - 2 days * 100

            // PayID identifies one person's saved payout; QueryOneUser lists its items, where the
            // deduction is 2 * 100 = 200.
            long payA = Convert.ToInt64(rows.Select("UserID=" + _a)[0]["PayID"]);
            DataTable one = salary.QueryOneUser(new Hashtable { { "@PayID", payA } });
            Assert.Equal(200m, Money(one, "SalaryID='R02'", "PersonMoney"));

            // The total sums the listed items per person: 4000 base + 3800 net = 7800 for 甲.
            DataTable total = salary.QuerySalaryTotal(new Hashtable { { "@CAID", _feb }, { "@SalaryIDs", "R01,R03" } });
            Assert.Equal(7800m, Money(total, "UserID=" + _a, "Money"));

            // Compared with January's net, 甲's difference is 3800 - 4000, 乙 appears with last
            // month's 4000, and 丙 with none.
            DataTable unusual = salary.QuerySalaryTotalUnusual(new Hashtable { { "@CAID", _feb }, { "@SalaryIDs", "R03" } });
            Assert.Equal(3, unusual.Rows.Count);                                        // 甲 changed, 乙 left, 丙 came
            Assert.Equal(-200m, Money(unusual, "UserID=" + _a, "DiffMoney"));
            Assert.Equal(4000m, Money(unusual, "UserID=" + _b, "LastMoney"));

            // The first table holds people paid this month but not last (丙), the second those paid
            // last month but not this (乙).
            DataSet moved = salary.QueryPayUserUnusualToExcel(new Hashtable { { "@CAID", _feb } });
            Assert.Equal(_c, Convert.ToInt64(((DataRow)Assert.Single(moved.Tables[0].Rows))["UserID"]));
            Assert.Equal(_b, Convert.ToInt64(((DataRow)Assert.Single(moved.Tables[1].Rows))["UserID"]));

            // Both February people are marked as saved.
            DataTable list = salary.QuerySetSalaryPers(new Hashtable { { "@CAID", _feb } });
            Assert.Equal(2, list.Select("Saved=1").Length);
        }

        [Fact]
        public void MonthTotalsEmployeeDetailUnionAndPayoutStatistics()
        {
            Salary salary = new Salary();
            // Per month and item over department 2: January 4000 + 4000 = 8000, February 3800 +
            // 4000 = 7800.
            DataTable months = salary.SalaryMonthTotal(new Hashtable { { "@SYear", 2037 }, { "@DepartmentID", "2" } });
            Assert.Equal(8000m, Money(months, "SMonth=1 And SalaryID='R03'", "Money"));
            Assert.Equal(7800m, Money(months, "SMonth=2 And SalaryID='R03'", "Money"));
            // UserCount counts the people paid that month.
            Assert.Equal(2, Convert.ToInt32(months.Select("SMonth=2 And SalaryID='R03'")[0]["UserCount"]));

            // Months are given as yyyyMM, both ends included.
            DataTable detail = salary.SalaryDetail(new Hashtable { { "@QueryUserID", _a }, { "@BeginMonth", "203701" }, { "@EndMonth", "203702" } });
            // Sorting by SMonth gives January, then February.
            Assert.Equal(new[] { 4000m, 3800m }, Array.ConvertAll(detail.Select("SalaryID='R03'", "SMonth"), r => Convert.ToDecimal(r["PersonMoney"])));

            DataTable byMonth = salary.FindSalaryDetail("2", "0", "", "", "0", "", "0", "2037", "2", null, null, null, null, "0");   // SalaryMonth as yyyyMM
            Assert.Equal(3800m, Money(byMonth, "UserID=" + _a + " And SalaryID='R03'", "PersonMoney"));

            // The Hashtable overload takes year and month separately and returns SalaryMonth in
            // the same yyyyMM form.
            DataTable sheet = salary.FindSalaryDetail(new Hashtable { { "@SYear", 2037 }, { "@SMonth", 2 }, { "@DepartmentID", "1" } });
            Assert.Equal(3800m, Money(sheet, "UserID=" + _a + " And SalaryID='R03'", "PersonMoney"));
            Assert.Equal("203702", sheet.Rows[0]["SalaryMonth"]);

            // ReportUnion adds up one person's item across the listed periods: 4000 + 3800 = 7800
            // over two payouts.
            DataTable union = salary.ReportUnion(new Hashtable { { "@CAIDs", _jan + "," + _feb }, { "@SalaryID", "R03" } });
            Assert.Equal(7800m, Money(union, "UserID=" + _a, "PersonMoney"));
            Assert.Equal(2, Convert.ToInt32(union.Select("UserID=" + _a)[0]["PayTimes"]));

            // One row per period; both February people have a bank code, so BankCount equals
            // UserCount.
            DataRow stat = (DataRow)Assert.Single(salary.QuerySalaryUsersStatistics(_feb.ToString()).Rows);
            Assert.Equal(2, Convert.ToInt32(stat["UserCount"]));
            Assert.Equal(2, Convert.ToInt32(stat["BankCount"]));
        }

        [Fact]
        public void ChecksAgainstLastMonthAndTheDepartmentWarnings()
        {
            Salary salary = new Salary();
            Assert.Equal(1, salary.CheckSalary(new Hashtable { { "@CAID", _feb }, { "@Percents", 3 }, { "@SalaryID", "R03" } }).Code);   // 甲 -5%
            // The check log keeps the difference of each flagged person.
            Assert.Equal(-200m, Money(salary.QueryCheckLog(new Hashtable { { "@CAID", _feb } }), "UserID=" + _a, "DiffMoney"));
            // 200 / 4000 = 5% exceeds a 3% limit but not a 10% one, so this check returns 0.
            Assert.Equal(0, salary.CheckSalary(new Hashtable { { "@CAID", _feb }, { "@Percents", 10 }, { "@SalaryID", "R03" } }).Code);
            CompanyAccount ca = new CompanyAccount();
            DataTable checks = ca.QuerySalaryCheckLog(new Hashtable { { "@CAID", _feb } });
            // The log with one flagged user lists 甲's January and February nets.
            DataRow flagged = (DataRow)Assert.Single(ca.QueryCheckLogList(Convert.ToInt64(checks.Select("UserCount=1")[0]["ID"])).Rows);
            Assert.Equal(4000m, Convert.ToDecimal(flagged["LastMoney"]));
            Assert.Equal(3800m, Convert.ToDecimal(flagged["ThisMoney"]));

            SalaryWarning w = new SalaryWarning();
            // A range warning of 3900-4100 on the net item for department 2 and business 1, which
            // every person made by User has.
            Success(w.Save("R03", "SID\t0㊣DepartmentID\t2㊣BusinessID\t1㊣WarningType\t0㊣Val\t3900-4100"));
            try
            {
                // 甲's February 3800 is below the range, so the check fails with -1 and names him
                // and the item; in January everyone had 4000 and the check passes.
                ReturnCode rc = salary.CheckSalaryWarning(new Hashtable { { "@CAID", _feb } });
                Assert.Equal(-1, rc.Code);
                Assert.Equal("\"报表甲\"的\"报表实发\"超出工资预警", rc.Summary);
                Assert.Equal(ReturnCode.Success, salary.CheckSalaryWarning(new Hashtable { { "@CAID", _jan } }).Code);
            }
            finally
            {
                // The warning is removed even when an assertion fails, so it can't affect later
                // checks on the shared data.
                Exec("Delete From HR_SalaryWarningSetting Where SalaryID='R03'");
            }
        }

        [Fact]
        public void ExcelLayoutOfAPayoutListsEachItemPerPerson()
        {
            DataTable items = new SalarySet().Query(" And A.SalaryID IN('R01','R02','R03')");
            // QueryUserSalary returns one row per person of the payout, with one column per item
            // named in items plus fixed columns named in Chinese.
            DataTable sheet = new Salary().QueryUserSalary(new Hashtable { { "@CAID", _feb } }, items);
            Assert.Equal(2, sheet.Rows.Count);
            DataRow a = sheet.Select("姓名='报表甲'")[0];
            Assert.Equal(3800m, a["报表实发"]);
            Assert.Equal(200m, a["报表事假扣"]);
            // The staff number column shows certificateName, set by User to R- plus the name.
            Assert.Equal("R-报表甲", a["工号"]);
            Assert.Equal("工商银行", a["银行类别"]);
            // The month is shown as the year and a two-digit month.
            Assert.Equal("2037年02月", a["工资月份"]);
            Assert.Equal("按银行卡发", a["发放形式"]);
            Assert.Equal("正常", a["发放标志"]);
        }

        [Fact]
        public void MySalaryNeedsTheViewPassword()
        {
            // Pays user 1 in March 2037 so MySalary has a month to show; the other tests filter by
            // month, so this payout doesn't change their results.
            Month(3, "1");
            Salary salary = new Salary();
            Hashtable ask = new Hashtable { { "@UserID", 1 }, { "@SYear", 2037 }, { "@PassWord", "abc123" } };
            Assert.Equal(-1, Convert.ToInt32(salary.MySalary(ask).Tables[0].Rows[0]["NS_Code"]));    // no password set yet

            // Once saved, the password is read back through QueryPersonPass as the stored setting
            // value.
            Success(salary.SavePass("abc123"));
            Assert.Equal("abc123", salary.QueryPersonPass().Rows[0]["SettingValue"]);
            // A wrong password returns a single table carrying code -2 and no salary.
            DataSet wrong = salary.MySalary(new Hashtable { { "@UserID", 1 }, { "@SYear", 2037 }, { "@PassWord", "abc12" } });
            Assert.Equal(-2, Convert.ToInt32(((DataTable)Assert.Single(wrong.Tables)).Rows[0]["NS_Code"]));

            DataSet mine = salary.MySalary(ask);
            // With the right password, the first table lists the months of 2037 paid to user 1
            // (only March) and the second lists their items.
            Assert.Equal(3, Convert.ToInt32(((DataRow)Assert.Single(mine.Tables[0].Rows))["SMonth"]));
            Assert.Equal(4000m, Money(mine.Tables[1], "SalaryID='R03'", "PersonMoney"));
        }
    }
}
