/*
 * Checks the two C# salary engines against hand-worked payslips. Each test sets up pay items,
 * standards, welfare, tax brackets and attendance, runs an engine, then compares its output row
 * item by item. PerUser is built for a year and month, cleared with Reset, fed users one by one
 * through StartLiquidate and read through GetLiquidatedResult. NewAccount's StartAccount takes the
 * month and a user table from getSalaryPersByCondition and leaves its output in the static
 * salaryTable, shared by all instances. A formula names items by SalaryID and attendance types by
 * name in brackets, so one text also serves the procedure's calculation, as the last test
 * compares.
 */
using System;
using System.Collections;
using System.Data;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>
    /// The C# salary engines PerUser and NewAccount. A formula names items by SalaryID
    /// for them and for the procedure alike.
    /// </summary>
    [Collection("HrDatabase")]
    public class SalaryEngineTests
    {
        public SalaryEngineTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        /// <summary>
        /// Inserts an employee in department 2 with post 7 and work type 1, the keys the level
        /// standards below match on, and reads the ID back by name, so each name must be unique in
        /// the database.
        /// </summary>
        static long User(string name, string level, string isDifficulty, string workDate)
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,Post,worktype,SalaryLevel,isDifficulty,workDate) Values(N'" + name + "',2,'7','1','" + level + "'," + isDifficulty + ",'" + workDate + "')");
            return Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'" + name + "'").Rows[0][0]);
        }

        /// <summary>
        /// Returns the type's ID rather than its WorkCheckID, because attendance rows refer to the
        /// type through that ID, while formulas name it by WorkCheckName.
        /// </summary>
        static long CheckType(string name)
        {
            Exec("Insert Into HR_WorkCheckType(WorkCheckID,WorkCheckName,TypeID) Values(950,N'" + name + "','1')");   // WorkCheckID differs from ID
            return Convert.ToInt64(Rows("Select ID From HR_WorkCheckType Where WorkCheckName=N'" + name + "'").Rows[0][0]);
        }

        [Fact]
        public void PerUserFollowsStandardWelfareLastMonthsAttendanceFormulasAndTax()
        {
            SalarySet set = new SalarySet();
            // P03 names P04 as its base, and P04 and P05 carry formulas, so P04 must be worked out
            // before P03 and P05 after both.
            Ok(set, set.add("P01", "基本P", "1", "1", "1", null, null, "1", "0"));
            Ok(set, set.add("P02", "养老P", "1", "2", "2", null, null, "1", "0"));
            Ok(set, set.add("P04", "应发P", "1", "3", "4", null, "P01-P02-[病假P]*100", "1", "0"));
            Ok(set, set.add("P03", "个税P", "1", "4", "3", "P04", null, "1", "0"));
            Ok(set, set.add("P05", "实发P", "1", "5", "4", null, "P04-P03", "1", "0"));
            SalaryLevel level = new SalaryLevel();
            // Two P01 standards for post 7 and work type 1: level 3 falls in the 1 to 5 band, so
            // 6000 applies and the 6 to 9 band's 9000 does not.
            Ok(level, level.add("P01", "7", "1", "1", "5", "6000", null, null, null));
            Ok(level, level.add("P01", "7", "1", "6", "9", "9000", null, null, null));
            Welfare welfare = new Welfare();
            // Personal and company rates share the 4000 base; the flat 50 goes only to the
            // personal part, as the expected 370 and 800 show.
            Ok(welfare, welfare.add("P02", "8", "20", "50", null, null, "4000", "0", "9"));
            TaxSet tax = new TaxSet();
            // After the 2000 allowance P04 leaves 3430, which lies between 1500 and 4500, so the
            // 10 percent row with deduction 105 applies.
            Ok(tax, tax.add("0", "0", "1500", "3", "0", "3%"));
            Ok(tax, tax.add("0", "1500", "4500", "10", "105", "10%"));
            long sick = CheckType("病假P");
            long u = User("引擎甲", "3", "1", "2030-01-01");
            // Two sick-leave rows: 2 days in the month before the pay month and 5 in the pay
            // month; PerUser counts only the earlier one, so the 5 must not show.
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + u + "," + sick + ",2,'2040-02-10')");
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + u + "," + sick + ",5,'2040-03-10')");
            // The stored PersonMoney of 0 does not decide P01: the engine still yields 6000 from
            // the level standard.
            Exec("Insert Into HR_Salary(UserID,SYear,SMonth,SalaryID,PersonMoney,DepartmentID) Values(" + u + ",2040,3,'P01',0,2)");

            PerUser engine = new PerUser("2040", "3");
            // Reset clears earlier results so only this run's rows come back.
            engine.Reset();
            engine.StartLiquidate(u.ToString());
            DataRow r = engine.GetLiquidatedResult().Rows[0];
            Assert.Equal(6000m, r["P01"]);                       // post 7, work type 1, level 3 in 1..5
            Assert.Equal(370m, r["P02"]);                        // 4000*8% + 50
            Assert.Equal(800m, r["P02Company"]);                 // 4000*20%
            Assert.Equal(2m, Convert.ToDecimal(r["病假P"]));      // February's attendance for March's pay
            Assert.Equal(5430m, r["P04"]);                       // 6000-370-2*100
            Assert.Equal(238m, r["P03"]);                        // (5430-2000)*10%-105
            Assert.Equal(5192m, r["P05"]);
        }

        [Fact]
        public void NewAccountFollowsPersonalStandardWorkLengthAttendanceFormulasAndTax()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("N01", "基本N", "1", "1", "1", null, null, "1", "0"));
            Ok(set, set.add("N02", "工龄N", "1", "2", "5", null, null, "1", "0"));
            Ok(set, set.add("N03", "应发N", "1", "3", "4", null, "N01+N02-[事假N]*200", "1", "0"));
            Ok(set, set.add("N04", "个税N", "1", "4", "3", "N03", null, "1", "0"));
            Ok(set, set.add("N05", "实发N", "1", "5", "4", null, "N03-N04", "1", "0"));
            long u = User("引擎乙", "3", "2", "2035-01-10");
            SalaryLevel level = new SalaryLevel();
            Ok(level, level.add("N01", "7", "1", "1", "5", "6000", null, null, null));
            // A standard with no post, work type or level but the user ID wrapped in commas
            // applies to this user alone and overrides the 6000 band, giving 7000.
            Ok(level, level.add("N01", null, null, null, null, "7000", null, "," + u + ",", "引擎乙"));   // for him alone
            // DisType 1 has N02 paid from HR_WorkLength; the 5 to 10 year band's 1200 is spread
            // over the 12 months.
            Exec("Update HR_SalarySet Set DisType='1' Where SalaryID='N02'");
            Exec("Insert Into HR_WorkLength(BeginWorkLength,EndWorkLength,WorkMoney) Values(5,10,1200)");
            TaxSet tax = new TaxSet();
            Ok(tax, tax.add("0", "1500", "4500", "10", "105", "10%"));
            // 6800 less 2000 is 4800, past the 4500 top of the 10 percent row, so the 20 percent
            // row with 555 applies.
            Ok(tax, tax.add("0", "4500", "9000", "20", "555", "20%"));
            long leave = CheckType("事假N");
            // NewAccount reads leave as trueDay with a begin date in the pay month, here 1.5 days,
            // unlike the Number and CheckDate rows PerUser reads.
            Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,BeginDate,trueTime,trueDay) Values(" + u + "," + leave + ",'2040-03-05',0,1.5)");
            Exec("Insert Into HR_Salary(UserID,SYear,SMonth,SalaryID,PersonMoney,DepartmentID) Values(" + u + ",2040,3,'N01',0,2)");

            // getSalaryPersByCondition selects this one user for the pay month; StartAccount works
            // through that table.
            DataTable users = new Salary().getSalaryPersByCondition("0", u.ToString(), "", "0", "", "0", "2040", "3", null);
            NewAccount engine = new NewAccount();
            engine.StartAccount("2040", "3", users);
            // An empty message list means the run met no error.
            Assert.Empty(engine.message);
            DataRow r = NewAccount.salaryTable.Rows[0];
            Assert.Equal(7000m, r["N01"]);
            Assert.Equal(100m, r["N02"]);                        // 63 months = 5.25 years: 1200 / 12
            Assert.Equal(6800m, r["N03"]);                       // 7000+100-1.5*200
            Assert.Equal(405m, r["N04"]);                        // (6800-2000)*20%-555
            Assert.Equal(6395m, r["N05"]);
        }

        [Fact]
        public void NewAccountRunsWhenASecretPayItemHasNoCapsSetUp()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("E01", "基本E", "1", "1", "1", null, null, "1", "0"));
            // E02 is added with type 7, E01 as its base and no cap rows; the run must still finish
            // and give 0 for E02.
            Ok(set, set.add("E02", "保密E", "1", "2", "7", "E01", null, "1", "0"));
            long u = User("引擎丁", "3", "1", "2030-01-01");
            SalaryLevel level = new SalaryLevel();
            Ok(level, level.add("E01", null, null, null, null, "6000", null, "," + u + ",", "引擎丁"));   // for him alone
            Exec("Insert Into HR_Salary(UserID,SYear,SMonth,SalaryID,PersonMoney,DepartmentID) Values(" + u + ",2042,3,'E01',0,2)");

            DataTable users = new Salary().getSalaryPersByCondition("0", u.ToString(), "", "0", "", "0", "2042", "3", null);
            NewAccount engine = new NewAccount();
            engine.StartAccount("2042", "3", users);
            Assert.Equal(0m, NewAccount.salaryTable.Rows[0]["E02"]);
        }

        [Fact]
        public void OneFormulaGivesTheSamePayThroughTheProcedureAndPerUser()
        {
            SalarySet set = new SalarySet();
            // Save takes tab-separated name and value pairs joined by ㊣; Y01's expression of 5000
            // for department 2 feeds the procedure, and the level row below gives PerUser the same
            // 5000.
            Success(set.Save("SalaryID\tY01㊣SalaryName\t月薪Y㊣SalaryType\t1㊣OrderID\t91ζExpress\t5000㊣Department\t2"));   // the procedure's standard
            SalaryLevel level = new SalaryLevel();
            Ok(level, level.add("Y01", "7", "1", "1", "5", "5000", null, null, null));                                          // PerUser's
            // Y02 subtracts 100 per leave day: a has 2 days, so 5000-200 gives 4800, and b has 1,
            // giving 4900.
            Ok(set, set.add("Y02", "实发Y", "1", "92", "4", null, "Y01-[事假Y]*100", "1", "0"));
            long leave = CheckType("事假Y");
            long a = User("同式甲", "3", "1", "2030-01-01"), b = User("同式乙", "3", "1", "2030-01-01");
            // Both months hold the same counts, so each engine sees 2 days for a and 1 for b
            // although they read different months.
            foreach (string day in new[] { "2041-02-10", "2041-03-10" })   // PerUser reads the month before's attendance, the procedure the pay month's
                Exec("Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,CheckDate) Values(" + a + "," + leave + ",2,'" + day + "'),(" + b + "," + leave + ",1,'" + day + "')");
            CompanyAccount ca = new CompanyAccount();
            // The company account for the pay month gives the CAID under which AddUser enrols both
            // users and getSalaryPers returns their rows.
            Ok(ca, ca.add("2041", "3", "0"));
            long caid = Convert.ToInt64(ca.Query(" And A.SYear=2041 And A.SMonth=3").Rows[0]["ID"]);
            Salary salary = new Salary();
            salary.AddUser(new Hashtable { { "@CAID", caid }, { "@Users", a + "," + b } });
            DataTable byProcedure = salary.getSalaryPers(new Hashtable { { "@CAID", caid } });
            Success(salary.Save(new Hashtable { { "@CAID", caid } }));

            PerUser engine = new PerUser("2041", "3");
            engine.Reset();
            engine.StartLiquidate(a.ToString());
            engine.StartLiquidate(b.ToString());
            DataTable byPerUser = engine.GetLiquidatedResult();
            foreach (var pay in new[] { Tuple.Create(a, 4800m), Tuple.Create(b, 4900m) })
            {
                // The two results name columns differently: by item name with a numeric UserID in
                // one, by SalaryID with a string UserId in the other.
                Assert.Equal(pay.Item2, Convert.ToDecimal(byProcedure.Select("UserID=" + pay.Item1)[0]["实发Y"]));
                Assert.Equal(pay.Item2, byPerUser.Select("UserId='" + pay.Item1 + "'")[0]["Y02"]);
            }
            // CheckDel reports Y01 as referenced, since Y02's formula names it.
            Assert.Contains("公式引用", set.CheckDel("Y01").Rows[0]["Summary"].ToString());
        }
    }
}
