/*
 * Checks the salary setup: items and their order, level standards and the temp table columns they
 * add, items linked by formula, per-department import names, salary warnings, and pay templates
 * with one default. Items are added by SalarySet.add, or by Save with a standard string. The tests
 * then read them back through the query methods or straight from the tables. The template tests
 * share items T01 and T02 and the rule that only one template is the default.
 */
using System.Data;
using System.Linq;
using HumanResourceLib.Salary;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Salary items and their level standards, linked items, salary warnings and pay templates.</summary>
    [Collection("HrDatabase")]
    public class SalaryTests
    {
        public SalaryTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void SalaryItemsWithLevelStandardsAndTheirTempColumns()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("S01", "基本工资", "1", "1", "1", null, null, "1", "0"));
            Ok(set, set.add("S02", "岗位工资", "1", "1", "1", null, "S01*0.5", "1", "0"));   // takes place 1, the first moves down
            DataTable items = set.Query(" And A.SalaryID IN('S01','S02')");
            // Ordered by OrderID, S02 now comes first and S01 has moved to place 2; type 1 reads
            // as 应发.
            Assert.Equal("岗位工资", items.Rows[0]["SalaryName"]);
            Assert.Equal(2, System.Convert.ToInt32(items.Rows[1]["OrderID"]));
            Assert.Equal("应发", items.Rows[0]["SalaryTypeName"]);

            // saving an item with level standards for two departments and one post
            Success(set.Save("SalaryID\tS03㊣SalaryName\t交通补贴㊣SalaryType\t1㊣OrderID\t9ζExpress\t300㊣Department\t1,2㊣Post\t3"));
            DataTable s3 = set.Query(" And A.SalaryID='S03'");
            Assert.Equal(1, System.Convert.ToInt32(s3.Rows[0]["IsExp"]));
            Assert.Equal(3, Rows("Select L.* From HR_SalaryLevelList L Inner Join HR_SalaryLevel V On L.SalaryLevelID=V.ID Where V.SalaryID='S03'").Rows.Count);
            // Every item adds a column named after it to HR_SalaryTotalTemp.
            DataTable temp = Rows("Select * From HR_SalaryTotalTemp");
            Assert.True(temp.Columns.Contains("交通补贴"));
            Assert.True(temp.Columns.Contains("岗位工资"));

            // Deleting the item removes its level standard as well.
            Success(set.delete("S03"));
            Assert.Empty(set.Query(" And A.SalaryID='S03'").Rows);
            Assert.Empty(Rows("Select * From HR_SalaryLevel Where SalaryID='S03'").Rows);
        }

        [Fact]
        public void LinkedItemsAndImportNamesPerDepartment()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("C01", "对照基本", "1", "60", "1", null, null, "1", "0"));
            // C02's standard refers to C01 by its name in brackets.
            Success(set.Save("SalaryID\tC02㊣SalaryName\t对照补贴㊣SalaryType\t1㊣OrderID\t61ζExpress\t[对照基本]*0.1㊣Department\t2"));
            Assert.Equal("C02", new SalaryLevel().QueryLinkSalary("对照基本").Rows.Cast<DataRow>().Single()["SalaryID"]);   // items whose standard uses it
            // items with level standards take no import name
            DataTable items = set.QueryCompareSalarySet("2");
            Assert.Single(items.Select("SalaryID='C01'"));
            Assert.Empty(items.Select("SalaryID='C02'"));
            // Each record is the id, name, import name and department joined by & and ended by §;
            // saving C01 a second time replaces its import name rather than adding one.
            Success(set.SaveCompareSalarySetTemp("C01&对照基本&基本工资&2§", "2"));
            Success(set.SaveCompareSalarySetTemp("C01&对照基本&岗位工资&2§", "2"));
            DataTable names = set.QueryCompareSalaryName("2");
            Assert.Equal("岗位工资", names.Rows.Cast<DataRow>().Single()["SalaryNameSY"]);
        }

        [Fact]
        public void SalaryWarningsPerDepartmentAndLine()
        {
            SalaryWarning w = new SalaryWarning();
            // Add puts department 2 into the warnings and reports one department set.
            Assert.Equal("成功设置1个部门", w.Add("2").Summary);
            // Two lines for department 2: a range of 1000-5000 for business 1 (type 0) and the
            // values 800 and 1200 for business 2 (type 1); the second table holds one row per
            // value, hence two.
            Success(w.Save("S01", "SID\t0㊣DepartmentID\t2㊣BusinessID\t1㊣WarningType\t0㊣Val\t1000-5000ζSID\t0㊣DepartmentID\t2㊣BusinessID\t2㊣WarningType\t1㊣Val\t800,1200"));
            DataSet ds = w.Query(new System.Collections.Hashtable { { "@SalaryID", "S01" } });
            DataRow range = ds.Tables[0].Select("BusinessID=1")[0];
            Assert.Equal("1000-5000", range["Val"]);
            Assert.Equal("客服部", range["DepartmentName"]);
            Assert.Equal(2, ds.Tables[1].Rows.Count);

            // change the range, drop the fixed amounts
            string rangeId = range["SID"].ToString();
            string fixedId = ds.Tables[0].Select("BusinessID=2")[0]["SID"].ToString();
            // Passing the existing SIDs updates those lines; the blank value on the second line
            // removes it along with its values.
            Success(w.Save("S01", "SID\t" + rangeId + "㊣DepartmentID\t2㊣BusinessID\t1㊣WarningType\t0㊣Val\t1500-6000ζSID\t" + fixedId + "㊣DepartmentID\t2㊣BusinessID\t2㊣WarningType\t1㊣Val\t"));
            ds = w.Query(new System.Collections.Hashtable { { "@SalaryID", "S01" } });
            Assert.Equal("1500-6000", ds.Tables[0].Select("BusinessID=1")[0]["Val"]);
            Assert.Empty(ds.Tables[0].Select("BusinessID=2"));
            Assert.Empty(ds.Tables[1].Rows);
            // Del removes all warnings of department 2.
            Assert.True(w.ExistsWarningDepartment("2"));
            Success(w.Del("2"));
            Assert.Empty(w.Query(" And A.DepartmentID=2").Rows);
        }

        [Fact]
        public void PayTemplatesWithOneDefaultAndTheItemsOfAnEmployee()
        {
            SalarySet set = new SalarySet();
            Ok(set, set.add("T01", "绩效奖金", "1", "50", "1", null, null, "1", "0"));
            Ok(set, set.add("T02", "通讯补贴", "1", "51", "1", null, null, "1", "0"));

            SalaryAccountSet acc = new SalaryAccountSet();
            // Item codes are given joined by | and stored with a | at both ends.
            Ok(acc, acc.add("管理岗账套", "T01|T02", "1", "0"));
            Ok(acc, acc.add("普通岗账套", "T02", "1", "0"));          // the new default replaces the first
            DataTable all = acc.find(" And AccountName IN('管理岗账套','普通岗账套') Order By ID");
            Assert.Equal("|T01|T02|", all.Rows[0]["SalaryItems"]);
            // The first template's flag is now 0 and the second's is 1.
            Assert.Equal("0", all.Rows[0]["AccountFlag"].ToString());
            Assert.Equal("1", all.Rows[1]["AccountFlag"].ToString());

            // an employee without a template of his own is paid by the default one
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'账套甲',2)");
            long u = System.Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'账套甲'").Rows[0][0]);
            // Without a template of his own, he gets the items of the default template, T02 only.
            DataTable items = acc.GetUserSalarySet(u);
            Assert.Single(items.Rows);
            Assert.Equal("通讯补贴", items.Rows[0]["SalaryName"]);
            // Pointing SalaryAccountSet at the first template gives him both its items.
            Exec("Update System_Users Set SalaryAccountSet=" + all.Rows[0]["ID"] + " Where UserID=" + u);
            Assert.Equal(2, acc.GetUserSalarySet(u).Rows.Count);
        }

        [Fact]
        public void EditingTheOnlyDefaultTemplateKeepsItTheDefault()
        {
            SalaryAccountSet acc = new SalaryAccountSet();
            // Added with 1 where the default template above was added with 1, it becomes the
            // default whatever the other tests left.
            Ok(acc, acc.add("后勤账套", "T02", "1", "0"));
            string id = acc.find(" And AccountName='后勤账套'").Rows[0]["ID"].ToString();
            // The update passes 0 in that place, yet the only default stays the default, as
            // AccountFlag 1 shows.
            Ok(acc, acc.update("后勤岗账套", "T02", "0", "0", id));
            Assert.Equal("1", acc.find(" And ID=" + id).Rows[0]["AccountFlag"].ToString());
        }
    }
}
