/*
 * Exercises four salary flows: a leaver's separate payout, hand edits followed by save and
 * recompute, a computation limited to the operator's departments, and a closed month that refuses
 * changes. Each test first calls Items with its own one-letter prefix and leave-type name, so its
 * items and attendance type don't clash with other tests on the shared database. It then creates
 * people with User, attendance with Leave and a pay period with Period. Leave must come after
 * Items, since it books against the newest attendance type. Amounts are read through Money, which
 * takes one person's value of one item column from a result table.
 */
using System.Collections;
using System.Data;
using COSystemLib.Base;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Leaver pay, editing and recomputing a computed salary, and a locked month.</summary>
    [Collection("HrDatabase")]
    public class SalaryLeaverEditLockTests
    {
        public SalaryLeaverEditLockTests(HrDatabase db)
        {
            // xUnit builds a new instance for every test, so each test starts logged in as user 1,
            // the operator whose rights decide which people the salary calls reach.
            HrDatabase.Login(1);
        }

        /// <summary>
        /// Adds an employee in department 2 with a bank card and a 2020 start date, and returns the
        /// new ID. With extra empty the row gets isDifficulty 1 and no Children value; otherwise it
        /// gets isDifficulty 3 with extra in Children, the pair these tests use to mark someone who
        /// left on that date.
        /// </summary>
        static long User(string name, string extra = "")
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,Post,UserStatus,BankType,BankCode,workDate,isDifficulty" + (extra == "" ? "" : ",Children") + ") Values(N'" + name + "',2,'7','1','1','6222','2020-01-01'," + (extra == "" ? "1" : "3,'" + extra + "'") + ")");
            // The ID is read back by name, so each name must be unique in the database; with
            // duplicates the first row returned would be used.
            return System.Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'" + name + "'").Rows[0][0]);
        }

        /// <summary>
        /// Opens a pay period for the month and returns its ID, taken from the first period row of
        /// that year and month.
        /// </summary>
        static long Period(string year, string month)
        {
            CompanyAccount ca = new CompanyAccount();
            Ok(ca, ca.add(year, month, "0"));
            return System.Convert.ToInt64(ca.Query(" And A.SYear=" + year + " And A.SMonth=" + month).Rows[0]["ID"]);
        }

        /// <summary>base (standard 4000 in department 2), gross = base - personal-leave days * 200, tax on gross, net = gross - tax</summary>
        static void Items(string p, string leave)
        {
            SalarySet set = new SalarySet();
            // The item string pairs each field name with its value by a tab; ㊣ separates the pairs
            // and ζ starts the level standard with its amount and department.
            Success(set.Save("SalaryID\t" + p + "1㊣SalaryName\t" + p + "基本㊣SalaryType\t1㊣OrderID\t81ζExpress\t4000㊣Department\t2"));
            // The gross formula names the attendance type in brackets, so it counts the days
            // booked under the type inserted at the end of this method; the net item subtracts the
            // tax item from the gross.
            Ok(set, set.add(p + "2", p + "应发", "1", "82", "1", null, p + "1-[" + leave + "]*200", "1", "0"));
            // Type 3 with the gross item as its base makes this the tax item, so it carries no
            // formula of its own.
            Ok(set, set.add(p + "3", p + "个税", "1", "83", "3", p + "2", null, "1", "0"));
            Ok(set, set.add(p + "4", p + "实发", "1", "84", "1", null, p + "2-" + p + "3", "1", "0"));
            TaxSet tax = new TaxSet();      // the same brackets as the monthly run test
            // The quick deduction of 105 joins the two brackets: 1500 at 3% is 45, and 1500 at 10%
            // minus 105 is also 45.
            Ok(tax, tax.add("0", "0", "1500", "3", "0", "3%"));
            Ok(tax, tax.add("0", "1500", "4500", "10", "105", "10%"));
            // Every call uses WorkCheckID 902; only the name differs, and the name is what the
            // formulas refer to.
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID) Values(902,N'" + leave + "','1')");
        }

        static void Leave(long user, decimal days, string date)
        {
            // Max(ID) is the attendance type inserted last, which is the one Items just made, so
            // Leave books the right leave only after Items has run in the same test.
            string type = Rows("Select Max(ID) From HR_WorkCheckType").Rows[0][0].ToString();
            // CheckDate decides which month the days count in; only days dated inside the computed
            // month are deducted.
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + user + "," + type + "," + days + ",'" + date + "')");
        }

        /// <summary>
        /// Select returns the rows matching the filter and [0] takes the first, so a user missing
        /// from the table throws instead of yielding zero.
        /// </summary>
        static decimal Money(DataTable dt, long user, string col) => System.Convert.ToDecimal(dt.Select("UserID=" + user)[0][col]);

        [Fact]
        public void LeaverIsPaidInAPayoutOfHisOwnForTheMonthHeLeft()
        {
            Items("L", "离职事假天");
            // Only the first person has a leaving date, 2034-06-15; the second stays and is the
            // case that must be refused.
            long gone = User("离薪甲", "2034-06-15"), stays = User("离薪乙");
            Leave(gone, 2, "2034-06-10");
            // The July day falls after the leaving month and must not reduce his June pay.
            Leave(gone, 1, "2034-07-01");
            // The regular June payout exists before the leaver is fired, so his payout becomes a
            // second one in the same month.
            long regular = Period("2034", "6");
            Salary salary = new Salary();

            // SalaryFire hands back the ID of the leaver's payout through the out parameter.
            ReturnCode rc = salary.SalaryFire(new Hashtable { { "@FireUserID", gone } }, out long caid);
            Success(rc);
            Assert.NotEqual(regular, caid);
            DataRow payout = Rows("Select * From HR_CompanyAccount Where ID=" + caid).Rows[0];
            Assert.Equal(2, System.Convert.ToInt32(payout["PayCounts"]));   // after the month's regular payout
            Assert.Equal(-1, System.Convert.ToInt32(payout["FlowStatus"]));
            // Firing him again must return the same payout instead of opening a third.
            salary.SalaryFire(new Hashtable { { "@FireUserID", gone } }, out long again);
            Assert.Equal(caid, again);
            // The payout is found again by person and leaving date.
            Assert.True(salary.IsExistsFireSalary(gone, new System.DateTime(2034, 6, 15)));
            // A person without a leaving date is refused with code -1.
            Assert.Equal(-1, salary.SalaryFire(new Hashtable { { "@FireUserID", stays } }, out _).Code);

            // Computing the leaver's payout covers him alone, not the staying employee.
            DataTable run = salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
            Assert.Single(run.Rows);
            Assert.Equal(3600m, Money(run, gone, "L应发"));      // 4000 - 2 June days * 200
            Assert.Equal(55m, Money(run, gone, "L个税"));        // (3600-2000)*10%-105
            // 3600 gross minus 55 tax.
            Assert.Equal(3545m, Money(run, gone, "L实发"));
        }

        [Fact]
        public void EditSaveReopenAndRecompute()
        {
            Items("E", "修改事假天");
            long a = User("修改甲"), b = User("修改乙");
            Leave(a, 1, "2035-02-03");
            long caid = Period("2035", "2");
            Salary salary = new Salary();
            // Both people join the February period and are computed once before any edit.
            salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", a + "," + b } });
            salary.getSalaryPers(new Hashtable { { "@CAID", caid } });

            // the base of 甲 becomes 6000: gross, tax and net follow, 乙 stays
            DataTable edited = salary.EditSalaryPers(new Hashtable { { "@CAID", caid }, { "@Users", a.ToString() }, { "@SalaryID", "E1" }, { "@Money", 6000 } });
            // Only the edited person comes back, with his dependent items recomputed from the new
            // base: 6000 - 1 day * 200 = 5800 gross.
            Assert.Single(edited.Rows);
            Assert.Equal(5800m, Money(edited, a, "E应发"));
            // (5800-2000)*10%-105 = 275, inside the 1500-4500 bracket.
            Assert.Equal(275m, Money(edited, a, "E个税"));
            Assert.Equal(5525m, Money(edited, a, "E实发"));
            // Save writes the computed and edited amounts to the period's saved salary, which
            // QuerySalary reads.
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            DataTable saved = salary.QuerySalary(" And D.CAID=" + caid + " And A.SalaryID='E4'");
            Assert.Equal(5525m, Money(saved, a, "PersonMoney"));
            Assert.Equal(3905m, Money(saved, b, "PersonMoney"));      // 4000 - (2000*10%-105)

            // the saved month reopened: the edited base is kept, the gross set by hand
            edited = salary.EditSalaryPers(new Hashtable { { "@SalaryMonth", "2035-02-01" }, { "@Users", a.ToString() }, { "@SalaryID", "E2" }, { "@Money", 3000 } });
            Assert.Equal(6000m, Money(edited, a, "E基本"));
            Assert.Equal(2970m, Money(edited, a, "E实发"));           // 3000 - (1000*3%)
            // The reopened edit is persisted only by another Save.
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            Assert.Equal(2970m, Money(salary.QuerySalary(" And D.CAID=" + caid + " And A.SalaryID='E4'"), a, "PersonMoney"));

            // recomputing 甲 drops the hand edits
            Assert.Equal(ReturnCode.Success, salary.Again(new Hashtable { { "@CAID", caid }, { "@Users", a.ToString() } }).Code);
            // Again recomputes 甲 from his standard and attendance, but the result reaches the
            // saved salary only after this Save.
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            saved = salary.QuerySalary(" And D.CAID=" + caid + " And A.SalaryID='E4'");
            Assert.Equal(3725m, Money(saved, a, "PersonMoney"));     // 3800 - (1800*10%-105)
            // 乙 was never edited, so his saved net stays 3905 throughout.
            Assert.Equal(3905m, Money(saved, b, "PersonMoney"));
        }

        [Fact]
        public void ComputeAndRecomputeOnlyTheOperatorsPeople()
        {
            Items("U", "按人事假天");
            long mine = User("按人甲"), other = User("按人乙");
            Exec("Update System_Users Set DepartmentID=99 Where UserID=" + other);   // a department the operator has no right to
            Leave(mine, 1, "2038-05-06");
            long caid = Period("2038", "5");
            Salary salary = new Salary();
            salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", mine + "," + other } });

            // getSalaryUserPers computes only people in departments the logged-in operator may
            // see, so the department 99 person is absent from the result.
            DataTable run = salary.getSalaryUserPers(new Hashtable { { "@CAID", caid } });
            Assert.Single(run.Rows);
            Assert.Equal(3725m, Money(run, mine, "U实发"));        // 3800 - (1800*10%-105)
            // HR_SalaryTotalTemp holds the computed rows, one per user with one column per item
            // name, and has no row for him either.
            Assert.Empty(Rows("Select * From HR_SalaryTotalTemp Where UserID=" + other).Rows);

            // The base edit to 6000 goes into the temp table before the recompute below.
            salary.EditSalaryPers(new Hashtable { { "@CAID", caid }, { "@Users", mine.ToString() }, { "@SalaryID", "U1" }, { "@Money", 6000 } });
            // ExpSalaryUser recomputes the named person from his standard, so the hand-edited base
            // is dropped and his net is 3725 again.
            Assert.Equal(ReturnCode.Success, salary.ExpSalaryUser(new Hashtable { { "@CAID", caid }, { "@Users", mine.ToString() } }).Code);
            Assert.Equal(3725m, System.Convert.ToDecimal(Rows("Select [U实发] From HR_SalaryTotalTemp Where UserID=" + mine).Rows[0][0]));
            // Recomputing a person outside the operator's departments returns -3.
            Assert.Equal(-3, salary.ExpSalaryUser(new Hashtable { { "@CAID", caid }, { "@Users", other.ToString() } }).Code);
        }

        [Fact]
        public void LockedMonthRefusesChangesAndKeepsALeaversPaidSalary()
        {
            Items("K", "锁定事假天");
            long u = User("锁定甲");
            // March and April of 2036; the five leave days are booked in April only.
            long march = Period("2036", "3"), april = Period("2036", "4");
            Leave(u, 5, "2036-04-02");
            Salary salary = new Salary();
            // Both months are added, computed and saved, so April has March to compare with.
            foreach (long caid in new[] { march, april })
            {
                salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", u.ToString() } });
                salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
                Success(salary.Save(new Hashtable { { "@CAID", caid } }));
            }
            // the check before closing: April's net is 24% below March's
            CompanyAccount ca = new CompanyAccount();
            // The drop is 3905 - 2970 = 935, about 23.9% of March's net: beyond a 20% limit the
            // check returns 1, within 30% it returns 0.
            Assert.Equal(1, salary.CheckSalary(new Hashtable { { "@CAID", april }, { "@SalaryID", "K4" }, { "@Percents", 20 } }).Code);
            Assert.Equal(0, salary.CheckSalary(new Hashtable { { "@CAID", april }, { "@SalaryID", "K4" }, { "@Percents", 30 } }).Code);
            // Each check writes a log row; the one with UserCount 1 is the run that flagged the
            // person, and its list holds his amounts for both months.
            DataTable checks = ca.QuerySalaryCheckLog(new Hashtable { { "@CAID", april } });
            DataRow flagged = ca.QueryCheckLogList(System.Convert.ToInt64(checks.Select("UserCount=1")[0]["ID"])).Rows[0];
            Assert.Equal(3905m, System.Convert.ToDecimal(flagged["LastMoney"]));
            Assert.Equal(2970m, System.Convert.ToDecimal(flagged["ThisMoney"]));   // 4000 - 5 days * 200, tax 30

            salary.getSalaryPers(new Hashtable { { "@CAID", march } });
            // update with flag 1 closes March; from here on, the salary calls for March must
            // refuse.
            Ok(ca, ca.update("1", "2036", "3"));

            // Recomputing and editing in the closed month throw rather than returning a code.
            Assert.ThrowsAny<System.Exception>(() => salary.Again(new Hashtable { { "@CAID", march }, { "@Users", u.ToString() } }));
            Assert.ThrowsAny<System.Exception>(() => salary.EditSalaryPers(new Hashtable { { "@CAID", march }, { "@Users", u.ToString() }, { "@SalaryID", "K1" }, { "@Money", 1 } }));
            // Saving the closed month returns -2.
            Assert.Equal(-2, salary.Save(new Hashtable { { "@CAID", march } }).Code);
            // His leaving date of 2036-03-20 falls inside the closed month, so SalaryFire also
            // returns -2.
            Exec("Update System_Users Set isDifficulty=3,Children='2036-03-20' Where UserID=" + u);
            Assert.Equal(-2, salary.SalaryFire(new Hashtable { { "@FireUserID", u } }, out _).Code);

            // the leaver's salary of the open month goes, the locked month's stays
            Success(salary.DeleteIsCloseSalary(u.ToString()));
            Assert.Equal(3905m, System.Convert.ToDecimal(Rows("Select PersonMoney From HR_Salary Where UserID=" + u + " And CAID=" + march + " And SalaryID='K4'").Rows[0][0]));
            Assert.Equal(0, System.Convert.ToInt32(Rows("Select Count(*) From HR_Salary Where UserID=" + u + " And CAID=" + april).Rows[0][0]));
        }
    }
}
