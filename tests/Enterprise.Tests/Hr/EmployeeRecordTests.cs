/*
 * Exercises the HumanResourceLib classes directly against the HR test database, one area of
 * employee records per test. Each test inserts its own System_Users rows with distinct names and
 * reads their UserID back by name. It then calls the class under test and checks both the returned
 * tables and the raw tables through the static HrTest helpers Exec, Rows, Ok and Success. The
 * collection fixture shares one database across the tests, so results are narrowed by each test's
 * name prefixes or user IDs, and some counts are lower bounds.
 */
using System.Data;
using System.Linq;
using COSystemLib.Base;
using HumanResourceLib.HumanInfo;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Employee records.</summary>
    [Collection("HrDatabase")]
    public class EmployeeRecordTests
    {
        /// <summary>
        /// The HrDatabase parameter ties the class to the collection's shared fixture. xUnit builds
        /// a new instance for every test, so Login(1) runs before each one, and operator-dependent
        /// results such as RegisterPersonName, managed departments and role reminders all refer to
        /// user 1.
        /// </summary>
        public EmployeeRecordTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void RosterSearchByDepartmentsRecordCodesAndSavedSearches()
        {
            // Two employees go into department 2 with record codes KF001 and KF003, and one into
            // department 1 with ZB001. The gap at KF002 is what GetRecordCode must find, and the
            // hire dates let the 2021-01-01 argument of the second search keep only the 2021 hire.
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名甲',2,'KF001',1,'2020-03-01')");
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名乙',2,'KF003',1,'2021-03-01')");
            Exec("Insert Into System_Users(UserName,DepartmentID,RecordCode,isDifficulty,workDate) Values(N'花名丙',1,'ZB001',2,'2022-03-01')");

            FindUsers find = new FindUsers();
            // one department takes in its sub-departments
            Ok(find, find.findByConditions("1", " Where 1=1 ", "1", "", "", "花名", "", ""));
            // Three rows means the department 2 employees are counted under department 1; the 花名
            // name argument keeps other tests' employees out of the count.
            Assert.Equal(3, find.dataSet.Tables[0].Rows.Count);
            // several departments
            Ok(find, find.findByConditions("1", " Where 1=1 ", "2,9", "2021-01-01", "", "花名", "", ""));
            // The list 2,9 names several departments, but only department 2 holds a match after
            // the date bound, and departmentName comes from the joined department.
            DataTable two = find.dataSet.Tables[0];
            Assert.Single(two.Rows);
            Assert.Equal("花名乙", two.Rows[0]["UserName"]);
            Assert.Equal("客服部", two.Rows[0]["departmentName"]);

            // the first free number after the department's abbreviation
            Assert.Equal("KF002", find.GetRecordCode("2"));

            DataTable saved = find.AddUserRosterSearchs("客服在职", " And A.DepartmentID=2");
            // The second save uses the same name as the first; the single row read back carries
            // the later ParamValue, so the name is not stored twice.
            find.AddUserRosterSearchs("客服在职", " And A.DepartmentID=2 And A.isDifficulty=1");
            saved = find.FindUserRosterSearchs();
            Assert.Single(saved.Rows);
            Assert.Equal(" And A.DepartmentID=2 And A.isDifficulty=1", saved.Rows[0]["ParamValue"]);
        }

        [Fact]
        public void ProbationAndRetirementReminders()
        {
            System.DateTime today = System.DateTime.Today;
            string d(System.DateTime t) => t.ToString("yyyy-MM-dd");
            // The first employee (Sex '2') and the second (Sex '1') both turn 50 in 20 days and
            // were hired three months ago. Only the first must be due for retirement. The third
            // turned 60 today but has isDifficulty 3, so the retirement list must skip that
            // employee.
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,Sex,Birthday,workDate) Values(N'提醒甲',2,1,'2','" + d(today.AddYears(-50).AddDays(20)) + "','" + d(today.AddMonths(-3)) + "')");
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,Sex,Birthday,workDate) Values(N'提醒乙',2,1,'1','" + d(today.AddYears(-50).AddDays(20)) + "','" + d(today.AddMonths(-3)) + "')");
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,Sex,Birthday,workDate) Values(N'提醒丙',2,3,'1','" + d(today.AddYears(-60)) + "','2000-01-01')");
            string a = Rows("Select UserID From System_Users Where UserName=N'提醒甲'").Rows[0][0].ToString();
            string b = Rows("Select UserID From System_Users Where UserName=N'提醒乙'").Rows[0][0].ToString();
            Contract c = new Contract();
            // The last argument is the date the probation reminder reads. It is 10 days out here
            // and 40 days out in the next contract, so only this one falls inside the 30-day
            // window below.
            Ok(c, c.add("TX-01", a, "1", d(today.AddMonths(-3)), d(today.AddMonths(-3)), "", "1", "", "1", "1", "0", d(today.AddDays(10))));
            Ok(c, c.add("TX-02", b, "1", d(today.AddMonths(-3)), d(today.AddMonths(-3)), "", "1", "", "1", "1", "0", d(today.AddDays(40))));

            FindUsers find = new FindUsers();
            DataRow[] zz = find.QueryZZRemind(new System.Collections.Hashtable { { "@Days", 30 } }).Select("UserName LIKE '提醒%'");
            Assert.Single(zz);                                              // 乙's probation ends after 30 days
            Assert.Equal("提醒甲", zz[0]["UserName"]);
            // RemindDays is the number of days from today to that date: today + 10 gives 10.
            Assert.Equal(10, System.Convert.ToInt32(zz[0]["RemindDays"]));

            // women retire at 50, men at 60; 丙 has left
            DataRow[] tx = find.QueryUserTuiXiuList(new System.Collections.Hashtable { { "@Days", 30 } }).Tables[0].Select("UserName LIKE '提醒%'");
            Assert.Single(tx);
            Assert.Equal("提醒甲", tx[0]["UserName"]);
            // The birthday is today − 50 years + 20 days, so the 50th birthday is today + 20 days,
            // returned as yyyy-MM-dd text.
            Assert.Equal(d(today.AddDays(20)), tx[0]["RetireDateTime"]);
        }

        [Fact]
        public void FileSubRecordsEducationExperienceFamilyAndTemporaryWork()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'档案甲',2)");
            string u = Rows("Select UserID From System_Users Where UserName=N'档案甲'").Rows[0][0].ToString();

            Education edu = new Education();
            // Save takes one string of field/value pairs, with a tab between name and value and ㊣
            // between pairs. Both records ask for IsFirstDegree 1.
            Success(edu.Save("UserID\t" + u + "㊣GraduateSchool\t某大学㊣ChangeLevel\t1㊣Degree\t1㊣GraduateDate\t2012-07-01㊣IsFirstDegree\t1"));
            Success(edu.Save("UserID\t" + u + "㊣GraduateSchool\t某研究院㊣ChangeLevel\t2㊣Degree\t2㊣GraduateDate\t2015-07-01㊣IsFirstDegree\t1"));
            DataTable e = edu.Query(" And A.UserID=" + u + " Order By A.GraduateDate");
            Assert.Equal(2, e.Rows.Count);
            Assert.Equal("本科", e.Rows[0]["LevelName"]);
            Assert.Equal("硕士", e.Rows[1]["degreeName"]);
            // only the latest one is the highest degree
            Assert.Equal(0, System.Convert.ToInt32(e.Rows[0]["IsFirstDegree"]));
            // With the rows ordered by GraduateDate, the earlier record has been set back to 0 and
            // the later one kept at 1, so only one record holds the flag.
            Assert.Equal(1, System.Convert.ToInt32(e.Rows[1]["IsFirstDegree"]));
            // RegisterPersonName is the logged-in operator, user 1 from the constructor, whose
            // name the roster test also reads as 管理员.
            Assert.Equal("管理员", e.Rows[1]["RegisterPersonName"]);

            Experience exp = new Experience();
            Ok(exp, exp.add(u, "2015-2020", "某公司", "客服", "", "合同到期", "1"));
            Assert.Equal("某公司", exp.findByUserID(u).Rows[0]["Dept"]);

            FamilyInfo fam = new FamilyInfo();
            Success(fam.Save("UserID\t" + u + "㊣MemberName\t家属甲㊣Relation\t配偶㊣Mobile\t13800000000"));
            DataTable f = fam.findByUserID(u);
            Assert.Equal("家属甲", f.Rows[0]["MemberName"]);
            // Delete takes the row's ID as a string, and the empty result that follows shows that
            // the relative no longer appears for the employee.
            Success(fam.Delete(f.Rows[0]["ID"].ToString()));
            Assert.Empty(fam.findByUserID(u).Rows);
            // birthday reminders: by day (TimeType 0), the birthdays from today to BeForeDays days on
            Exec("Insert Into System_WakeSetup(WakeType,Roles,BeForeDays,TimeType) Values('50','',7,0)");
            System.DateTime today = System.DateTime.Today;
            // One relative has a birthday today, inside the 7 days, and the other had one 10 days
            // ago, outside the window; only the first must be returned.
            Success(fam.Save("UserID\t" + u + "㊣MemberName\t家属乙㊣Birthday\t" + today.AddYears(-30).ToString("yyyy-MM-dd")));
            Success(fam.Save("UserID\t" + u + "㊣MemberName\t家属丙㊣Birthday\t" + today.AddDays(-10).AddYears(-30).ToString("yyyy-MM-dd")));
            DataTable birthdays = fam.GetFamilyBirthdayByUserID(u);
            // Assert.Single hands back the row as object, hence the cast to DataRow.
            Assert.Equal("家属乙", ((DataRow)Assert.Single(birthdays.Rows))["MemberName"]);

            FLInfo fl = new FLInfo();
            Success(fl.Save("UserID\t" + u + "㊣FLKind\t劳务㊣FLDate\t2024-05-06㊣FLDescription\t暑期"));
            DataTable t = fl.findByUserID(u);
            // FLDate comes back as yyyy-MM-dd text, so it is compared with a string and not a
            // DateTime.
            Assert.Equal("2024-05-06", t.Rows[0]["FLDate"]);
        }

        [Fact]
        public void HrProceduresAndJobRotation()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'轮岗甲',1)");
            string u = Rows("Select UserID From System_Users Where UserName=N'轮岗甲'").Rows[0][0].ToString();

            ProcedureInfo proc = new ProcedureInfo();
            // TypeId and InOrOut are stored as codes, and Query turns them into TypeName and
            // InOrOutName through its lookups.
            Success(proc.Save("UserID\t" + u + "㊣TypeId\t2㊣InOrOut\t1㊣ProcedureDate\t2024-03-01"));
            DataTable p = proc.Query(" And A.UserID=" + u);
            Assert.Equal("社保", p.Rows[0]["TypeName"]);
            Assert.Equal("转入", p.Rows[0]["InOrOutName"]);

            JobRotation rot = new JobRotation();
            Success(rot.Save("UserID\t" + u + "㊣DepartmentID\t2㊣BeginDate\t2024-04-01㊣EndDate\t2024-06-30"));
            DataTable r = rot.Query(" And A.UserID=" + u);
            Assert.Equal("客服部", r.Rows[0]["DepartmentName"]);
            // A pair string that starts with ID changes the existing record; only EndDate is sent,
            // and the query then shows the new date.
            Success(rot.Save("ID\t" + r.Rows[0]["ID"] + "㊣EndDate\t2024-07-31"));
            Assert.Equal(new System.DateTime(2024, 7, 31), System.Convert.ToDateTime(rot.Query(" And A.UserID=" + u).Rows[0]["EndDate"]));
            Success(rot.Delete(r.Rows[0]["ID"].ToString()));
            Assert.Empty(rot.Query(" And A.UserID=" + u).Rows);
            // One System_OperationLog row keyed by UserID and this user's ID is expected after the
            // save, the update and the delete together.
            Assert.Single(Rows("Select * From System_OperationLog Where KeyName='UserID' And KeyValue=" + u).Rows);
        }

        [Fact]
        public void ResignationApplicationsGetNumbersAndAttachmentGroups()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,certificateName) Values(N'离职甲',2,'KF009')");
            string u = Rows("Select UserID From System_Users Where UserName=N'离职甲'").Rows[0][0].ToString();
            Fire fire = new Fire();
            long fileId;
            // add returns the new FireID and hands out the attachment group's ID through the out
            // parameter. When add returns 0 or less, the failure message shows LastCode's summary
            // if one is set.
            long first = fire.add("离职申请", u, "2", "1", "2024-08-31", "个人原因", "1", "1", "3", "KF009", out fileId);
            Assert.True(first > 0, fire.LastCode == null ? "" : fire.LastCode.Summary);
            Assert.True(fileId > 0);
            long fileId2;
            long second = fire.add("离职申请", u, "2", "2", "2024-09-30", null, "1", "0", "3", "KF009", out fileId2);
            // The second application's FireID is the first one's plus one.
            Assert.Equal(first + 1, second);

            DataTable list = fire.query("A.UserID=" + u);
            Assert.Equal(2, list.Rows.Count);
            // Rows come with the latest NewWorkEndDate first: row 0 is the 2024-09-30 application
            // and row 1 the 2024-08-31 one.
            Assert.Equal("辞退", list.Rows[0]["ParamValueName"]);        // latest end date first
            Assert.Equal("2024-08-31", list.Rows[1]["NewWorkEndDate"]);

            Ok(fire, fire.findbyFireId(first.ToString()));
            Assert.Equal("个人原因", fire.dataSet.Tables[0].Rows[0]["Remark"]);
            // update takes the record's ID last; list.Rows[1] is the earlier application, the same
            // one the next line reads back by FireID.
            Ok(fire, fire.update("离职申请", u, "2", "1", "2024-09-15", "改期", "1", list.Rows[1]["ID"].ToString()));
            Assert.Equal("改期", fire.query("A.FireID=" + first).Rows[0]["Remark"]);
            // Deleting the later application by its ID leaves the earlier one as the employee's
            // only application.
            Ok(fire, fire.delete(System.Convert.ToInt64(list.Rows[0]["ID"])));
            Assert.Single(fire.query("A.UserID=" + u).Rows);
        }

        [Fact]
        public void PersonnelChangesAndTheLastResignation()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,Post) Values(N'变动甲',1,'4')");
            string u = Rows("Select UserID From System_Users Where UserName=N'变动甲'").Rows[0][0].ToString();
            ChangeDetail cd = new ChangeDetail();
            // a transfer to customer service, then the resignation
            Ok(cd, cd.add("2", "调动", u, "1", "4", "", "", "2", "3", "", "", "调到客服部", "1", null, "2024-02-01", "1"));
            // The first argument is the change type, 2 for the transfer and 4 for the resignation,
            // and the checks on TypeID below depend on the 4.
            Ok(cd, cd.add("4", "离职", u, "2", "3", "", "", "", "1", "", "", "个人原因", "3", "1", "2024-10-31", "1"));

            DataTable all = cd.Query(" And A.UserID=" + u);
            Assert.Equal(2, all.Rows.Count);
            // ChangeFlag is a four-character text of 0s and 1s compared as a string, and IsRun
            // comes back as a bool.
            Assert.Equal("1100", all.Rows[0]["ChangeFlag"]);
            Assert.Equal(true, all.Rows[0]["IsRun"]);

            // The second argument is a comma list of change types: with 2 and 4 the latest change
            // is the resignation, and with 2 alone it is the transfer.
            Assert.Equal("离职", cd.LastChargeDetail(u, "2,4").Rows[0]["Title"]);
            Assert.Equal("调动", cd.LastChargeDetail(u, "2").Rows[0]["Title"]);
            // without an employee: the latest change of the kinds asked for
            Assert.Equal("4", cd.LastChargeDetail("", "4").Rows[0]["TypeID"].ToString());

            // resignations only, also when no condition is given
            DataTable fired = cd.query(null);
            // NotEmpty is checked first because Assert.All passes on an empty table; every row
            // must then be a type 4 change even though query got null.
            Assert.NotEmpty(fired.Rows);
            Assert.All(fired.Rows.Cast<DataRow>(), r => Assert.Equal("4", r["TypeID"].ToString()));
            Assert.Equal("个人原因", Rows("Select Summary From HR_ChangeDetail_View Where UserID=" + u).Rows[0][0]);

            // editing the latest change: a note with an empty pair of brackets is kept as text, getdate() stamps the time
            Success(cd.Edit(new System.Collections.Hashtable { { "Summary", "个人原因，交接单号()待补" }, { "OperatorDate", "getdate()" } }, 0, System.Convert.ToInt64(u)));
            // Edit gets 0 and the user's ID and writes to this user's change, as the view shows.
            DataRow edited = Rows("Select Summary,OperatorDate From HR_ChangeDetail_View Where UserID=" + u).Rows[0];
            Assert.Equal("个人原因，交接单号()待补", edited["Summary"]);
            // Only the date part is compared, since getdate() also carries the time of day.
            Assert.Equal(System.DateTime.Today, System.Convert.ToDateTime(edited["OperatorDate"]).Date);
        }

        [Fact]
        public void ContractsValidityOverlapAndTermination()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'合同甲',2,1)");
            string u = Rows("Select UserID From System_Users Where UserName=N'合同甲'").Rows[0][0].ToString();
            Contract c = new Contract();
            // The employee gets two contracts that do not overlap: one ending 2020-12-31 and one
            // running from 2021-01-01 to 2099-12-31.
            Ok(c, c.add("HT-01", u, "1", "2018-01-01", "2018-01-01", "2020-12-31", "1", "", "1", "1", "0", ""));
            Ok(c, c.add("HT-02", u, "1", "2021-01-01", "2021-01-01", "2099-12-31", "1", "", "1", "1", "0", ""));
            DataTable list = c.find(u);
            Assert.Equal(2, list.Rows.Count);
            // IsValid is a text label: the contract that ended in 2020 is 无效 and the running one
            // is 有效.
            Assert.Equal("无效", list.Select("ContractCode='HT-01'")[0]["IsValid"]);
            Assert.Equal("有效", list.Select("ContractCode='HT-02'")[0]["IsValid"]);
            Assert.Equal("固定期限", list.Rows[0]["ContractTypeName"]);
            // getMaxBusinessId must match the largest ContractID read straight from HR_Contract.
            Assert.Equal(Rows("Select Max(ContractID) From HR_Contract").Rows[0][0], System.Convert.ToInt64(c.getMaxBusinessId()));

            // CheckContract with @Users set to the employee passes while the two terms are
            // separate.
            Assert.Equal(ReturnCode.Success, c.CheckContract(new System.Collections.Hashtable { { "@Users", u } }).Code);
            Ok(c, c.add("HT-03", u, "1", "2024-01-01", "2024-01-01", "2025-12-31", "1", "", "1", "1", "0", ""));
            // HT-03 (2024–2025) lies inside HT-02's 2021–2099 term, so the check now answers -1
            // with the overlap message.
            ReturnCode overlap = c.CheckContract(new System.Collections.Hashtable { { "@Users", u } });
            Assert.Equal(-1, overlap.Code);
            Assert.Equal("合同期间与其他合同重叠", overlap.Summary);

            // terminating the new one clears the overlap
            string id = c.Query(" And A.ContractCode='HT-03'").Rows[0]["ID"].ToString();
            // This Balk takes an end date, a cause and the contract's ID; afterwards the contract
            // shows 解除 and no longer counts in the overlap check.
            Ok(c, c.Balk("2024-02-01", "试签", id));
            Assert.Equal("解除", c.Query(" And A.ID=" + id).Rows[0]["StatusName"]);
            Assert.Equal(ReturnCode.Success, c.CheckContract(new System.Collections.Hashtable { { "@Users", u } }).Code);
            // delete returns the code itself, so it is compared with ReturnCode.Success directly.
            Assert.Equal(ReturnCode.Success, c.delete(System.Convert.ToInt64(id)));
        }

        [Fact]
        public void BlacklistHoldsFormerStaffAndOutsiders()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,PostTitle) Values(N'黑名甲',2,3,'110101199001010011')");
            string u = Rows("Select UserID From System_Users Where UserName=N'黑名甲'").Rows[0][0].ToString();
            ChangeDetail cd = new ChangeDetail();
            // The employee first gets a resignation change, whose type the blacklist later shows
            // as fireTypeName.
            Ok(cd, cd.add("4", "离职", u, "2", "3", "", "", "", "2", "", "", "旷工", "3", "2", "2024-05-31", "1"));

            BlackList black = new BlackList();
            Success(black.AddBlackList(u));
            // AddBlackList flags an existing employee by UserID, while Add creates an outsider
            // from a Hashtable of field values and leaves the second Hashtable empty.
            Success(black.Add(new System.Collections.Hashtable { { "UserName", "外来乙" }, { "PostTitle", "110101199202020022" }, { "Remark", "虚假材料" } }, new System.Collections.Hashtable()));

            // QueryForBlack takes several condition fragments; the third one filters on the
            // dtBlack alias, so only this test's two names are counted.
            DataTable list = black.QueryForBlack(" And A.IsblackList='1'", null, " And dtBlack.UserName IN(N'黑名甲',N'外来乙')", null);
            Assert.Equal(2, list.Rows.Count);
            // The former employee is listed first and the outsider second, and the outsider
            // carries IsblackListStr 是.
            Assert.Equal("黑名甲", list.Rows[0]["UserName"]);
            Assert.Equal("辞退", list.Rows[0]["fireTypeName"]);
            Assert.Equal("是", list.Rows[1]["IsblackListStr"]);

            Success(black.DelBlackList(u));
            // Removing the employee's flag leaves only the outsider in the same query.
            Assert.Single(black.QueryForBlack(" And A.IsblackList='1'", null, " And dtBlack.UserName IN(N'黑名甲',N'外来乙')", null).Rows);
        }

        [Fact]
        public void EvaluationsAssessmentsAndTheYearlyResultsForm()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,PostTitle) Values(N'评优甲',2,'110101198501010033')");
            string u = Rows("Select UserID From System_Users Where UserName=N'评优甲'").Rows[0][0].ToString();

            Evaluation ev = new Evaluation();
            Success(ev.Save("UserID\t" + u + "㊣EvaluationID\t2㊣EvaluationYear\t2023"));
            Assert.Equal("合格", ev.findByUserID(u).Rows[0]["EvaluationName"]);

            Assessment asm = new Assessment();
            Success(asm.Save("UserID\t" + u + "㊣AssessmentKindID\t1㊣Score\t92"));
            Assert.Equal("年度考核", asm.Query(" And A.UserID=" + u).Rows[0]["AssessmentKindName"]);

            // the yearly results form: a wrong name is refused, the rest goes to the employee's evaluations
            UserYearEvaluationResult form = new UserYearEvaluationResult();
            // The ID number belongs to the employee added above, so the name check refuses another
            // name with this summary.
            Assert.Equal("证件号码和姓名不匹配", form.Save(new System.Collections.Hashtable { { "UserName", "别人" }, { "PostTitle", "110101198501010033" }, { "TaskID", "T1" }, { "GUID", "G0" } }).Summary);
            // SaveTemp stages rows under a TaskID and GUID pair, and SaveAll and Query later take
            // the same pair.
            Success(form.SaveTemp(new System.Collections.Hashtable { { "TaskID", "T9" }, { "GUID", "G1" }, { "UserName", "评优甲" }, { "PostTitle", "110101198501010033" }, { "EvaluationYear", "2023" }, { "EvaluationID", "1" } }));
            Success(form.SaveTemp(new System.Collections.Hashtable { { "TaskID", "T9" }, { "GUID", "G1" }, { "UserName", "查无此人" }, { "PostTitle", "1" }, { "EvaluationYear", "2023" }, { "EvaluationID", "1" } }));
            // SaveAll answers the staged rows it could not match, which here is the unknown name
            // with ID '1'.
            DataTable refused = form.SaveAll("T9", "G1");
            Assert.Single(refused.Rows);
            Assert.Equal("查无此人", refused.Rows[0]["UserName"]);
            // After SaveAll, the same TaskID and GUID pair still answers one staged row.
            Assert.Single(form.Query("T9", "G1").Rows);
            DataTable mine = ev.findByUserID(u);
            Assert.Single(mine.Rows);
            // The matched row for 2023 takes the place of the earlier 2023 evaluation, so the
            // employee still has one row, now 优秀.
            Assert.Equal("优秀", mine.Rows[0]["EvaluationName"]);
        }

        [Fact]
        public void TrainingRecordsPostTrainingAndCertifications()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,Business,Post) Values(N'培训甲',1,'1','4')");
            string u = Rows("Select UserID From System_Users Where UserName=N'培训甲'").Rows[0][0].ToString();

            HumanResourceLib.Training.UserTraining tr = new HumanResourceLib.Training.UserTraining();
            // The second argument is the training kind, shown as KindName through the query's
            // lookup.
            Ok(tr, tr.add(u, "1", "总部", "4", "2023-05-01", "某培训中心", "1", "服务礼仪", "合格", "1", "", "", "", "2023-05-01", "2023-05-03", "1"));
            Assert.Equal("外部培训", tr.findByUserID(u).Rows[0]["KindName"]);

            UserPostTrain post = new UserPostTrain();
            // With an empty ID, Save adds a record. The current department is not sent, yet it
            // comes back as NowDepName.
            System.Collections.Hashtable ht = new System.Collections.Hashtable { { "ID", "" }, { "UserID", u }, { "NewBusinessID", "2" }, { "NewDep", "2" },
                { "TrainBeginDate", "2024-01-01" }, { "TrainEndDate", "2099-01-31" }, { "Summary", "转客服" } };
            Success(post.Save(ht));
            DataTable p = post.find(u);
            Assert.Equal("总部", p.Rows[0]["NowDepName"]);          // taken from the employee as he is now
            Assert.Equal("客服部", p.Rows[0]["NewDepName"]);
            // Saving the post training sets the employee's IsTrain to 1 in System_Users.
            Assert.Equal(1, System.Convert.ToInt32(Rows("Select IsTrain From System_Users Where UserID=" + u).Rows[0][0]));
            // Delete needs the user ID as well as the record ID, and afterwards IsTrain is back to
            // 0.
            Success(post.Delete(p.Rows[0]["ID"].ToString(), u));
            Assert.Empty(post.find(u).Rows);
            Assert.Equal(0, System.Convert.ToInt32(Rows("Select IsTrain From System_Users Where UserID=" + u).Rows[0][0]));

            Authentication auth = new Authentication();
            Ok(auth, auth.add(u, "2024-06-01", "1", "2年", "1", "良好", "1"));
            DataTable a = auth.findByUserID(u);
            Assert.Equal("岗位技能", a.Rows[0]["AuthenticationProject"]);
            Assert.Equal("通过", a.Rows[0]["AuthenticationResultsName"]);

            // certification results of the training courses the employee attended
            Exec("Insert Into HR_TrainingInfo(Title,TrainingType,TrainingPeriod,TrainingStartTime,TrainingEndTime) Values(N'岗位技能班','1',N'3天','2024-05-01','2024-05-03')");
            // INSERT…SELECT takes the new course's ID by its title, so no ID has to be read back
            // first.
            Exec("Insert Into HR_Training_Student(TrainingID,UserID,AuthenticationResults) Select ID," + u + ",'2' From HR_TrainingInfo Where Title=N'岗位技能班'");
            // findByUserIDView lists the courses the employee attended, naming the course's
            // TrainingType as the project and showing its start date as text.
            DataRow course = auth.findByUserIDView(u).Rows[0];
            Assert.Equal("岗位技能", course["AuthenticationProject"]);
            Assert.Equal("未通过", course["AuthenticationResultsName"]);
            Assert.Equal("2024-05-01", course["TrainingStartTime"]);
        }

        [Fact]
        public void CertificatesLendingReturnRechecksAndValidity()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'证书甲',2,1)");
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'借阅乙',1,1)");
            string u = Rows("Select UserID From System_Users Where UserName=N'证书甲'").Rows[0][0].ToString();
            string b = Rows("Select UserID From System_Users Where UserName=N'借阅乙'").Rows[0][0].ToString();

            Certificate cert = new Certificate();
            // WY-001 is valid until 2099, while WY-000 expired at the end of 2015; findCertificate
            // then labels them 有效 and 无效.
            Success(cert.Save("UserID\t" + u + "㊣CertificateType\t1㊣CertificateName\t1㊣CertificateLevel\t1㊣CertificateNo\tWY-001㊣TransferDate\t2020-01-01㊣ValidDate\t2099-12-31"));
            Success(cert.Save("UserID\t" + u + "㊣CertificateType\t1㊣CertificateName\t1㊣CertificateNo\tWY-000㊣TransferDate\t2010-01-01㊣ValidDate\t2015-12-31"));
            DataTable mine = cert.findByUserID(u);
            Assert.Equal("物业管理师", mine.Select("CertificateNo='WY-001'")[0]["CertificateNameName"]);
            Assert.Equal("中级", mine.Select("CertificateNo='WY-001'")[0]["CertificateLevelName"]);
            DataTable valid = cert.findCertificate("A.UserID=" + u, "1");
            Assert.Equal("有效", valid.Select("CertificateNo='WY-001'")[0]["IsValid"]);
            Assert.Equal("无效", valid.Select("CertificateNo='WY-000'")[0]["IsValid"]);

            string certId = mine.Select("CertificateNo='WY-001'")[0]["ID"].ToString();
            // Borrow takes the loan fields and the certificate ID; afterwards the certificate has
            // IsBorrowed 1 and its history names the borrower.
            Success(cert.Borrow(new System.Collections.Hashtable { { "OwnUserID", u }, { "CertificateNo", "WY-001" }, { "BorrowUserID", b }, { "BorrowDeptNo", "1" },
                { "BorrowDate", "2024-03-01" }, { "ExpectGiveBackDate", "2024-03-15" }, { "IsGiveBack", "0" } }, certId));
            Assert.Equal(1, System.Convert.ToInt32(cert.Query(" And A.ID=" + certId).Rows[0]["IsBorrowed"]));
            DataTable history = cert.QueryHistory(certId);
            Assert.Equal("借阅乙", history.Rows[0]["UserName"]);
            // The loan is identified by the history row's ID, not the certificate's, for
            // QueryForBack and Back.
            string borrowId = history.Rows[0]["ID"].ToString();
            Assert.Equal("是", cert.QueryForBack(borrowId).Rows[0]["isBorrowedName"]);

            // Back takes the return fields, the loan ID and the certificate ID; IsBorrowed drops
            // to 0 and the loan shows as given back.
            Success(cert.Back(new System.Collections.Hashtable { { "GiveBackDate", "2024-03-10" }, { "IsGiveBack", "1" } }, borrowId, certId));
            Assert.Equal(0, System.Convert.ToInt32(cert.Query(" And A.ID=" + certId).Rows[0]["IsBorrowed"]));
            Assert.Equal("是", cert.QueryHistory(certId).Rows[0]["IsGiveBackName"]);

            // The re-check is tied to the certificate by owner and certificate number, which is
            // also how QueryForRecheck finds it.
            Success(cert.RecheckAdd(new System.Collections.Hashtable { { "OwnUserID", u }, { "CertificateNo", "WY-001" }, { "RecheckDate", "2024-06-01" }, { "RecheckCycle", "1年" }, { "TrainingType", "1" }, { "Result", "合格" } }));
            DataTable re = cert.QueryForRecheck(u, "WY-001");
            Assert.Equal("物业管理师", re.Rows[0]["CertificateNameName"]);
            Assert.Equal("合格", re.Rows[0]["Result"]);
            // Only Result is sent; the history read by certificate ID sees the new value, so the
            // re-check links back to the certificate.
            Success(cert.RecheckUpdate(new System.Collections.Hashtable { { "Result", "待补考" } }, re.Rows[0]["ID"].ToString()));
            DataRow recheck = cert.QueryRecheckHistory(certId).Rows[0];
            Assert.Equal("待补考", recheck["Result"]);
            Assert.Equal("继续教育", recheck["TrainingTypeName"]);
            // the list of certificates shows the latest re-check
            DataRow listed = cert.QueryForList(" And A.ID=" + certId).Rows[0];
            // The list's RecheckCycle is the 1年 saved with the re-check.
            Assert.Equal("1年", listed["RecheckCycle"]);
            Assert.Equal("否", listed["CertiForeverName"]);
        }

        [Fact]
        public void InsuranceSalaryGradeAndBankCardChanges()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,BankType,BankCode) Values(N'保险甲',2,'1','6222000011112222')");
            // A second employee with another card is added to check that undoing a bank change
            // touches only its own employee.
            Exec("Insert Into System_Users(UserName,DepartmentID,BankType,BankCode) Values(N'保险乙',2,'1','6222000099998888')");
            string u = Rows("Select UserID From System_Users Where UserName=N'保险甲'").Rows[0][0].ToString();

            Insurance ins = new Insurance();
            Ok(ins, ins.add("1", u, "1", "2023-12-31", "2023-01-01", "500", "1", "", ""));
            Ok(ins, ins.add("1", u, "1", "2024-12-31", "2024-01-01", "520", "1", "", ""));
            DataTable i = ins.Query(" And A.UserID=" + u);
            Assert.Equal(2, i.Rows.Count);
            Assert.Equal("养老保险", i.Rows[0]["TypeName"]);
            Assert.Equal("参保", i.Rows[0]["InfoName"]);
            Assert.Equal(0, System.Convert.ToInt32(i.Rows[0]["IsEnd"]));
            Assert.Equal(1, System.Convert.ToInt32(i.Rows[1]["IsEnd"]));      // the latest of the kind
            // UserMaxDate is the later of the two dates given as the fourth argument, 2024-12-31.
            Assert.Equal(new System.DateTime(2024, 12, 31), ins.UserMaxDate(System.Convert.ToInt64(u)));

            FixSalary fix = new FixSalary();
            Ok(fix, fix.add(u, "1", "2", "2024-07-01", "1", "晋级"));
            DataTable f = fix.find(u);
            Assert.Equal("一级", f.Rows[0]["preLevelName"]);
            Assert.Equal("二级", f.Rows[0]["nowLevelName"]);

            BankChange bank = new BankChange();
            // Add writes the new number into System_Users at once, while the change row keeps the
            // old type for Report and Back.
            Success(bank.Add(new System.Collections.Hashtable { { "@UserID", u }, { "@NewBankType", "2" }, { "@NewBankCode", "6217000033334444" }, { "@ChangeDate", "2024-05-01" }, { "@Remark", "换卡" } }));
            Assert.Equal("6217000033334444", Rows("Select BankCode From System_Users Where UserID=" + u).Rows[0][0]);
            // an earlier change date than the last one is refused
            Assert.Equal(-100, bank.Add(new System.Collections.Hashtable { { "@UserID", u }, { "@NewBankType", "1" }, { "@NewBankCode", "1" }, { "@ChangeDate", "2024-04-01" }, { "@Remark", "" } }).Code);
            // Report names both banks of the one change that is left after the refused one: the
            // old card's type and the new card's type.
            DataTable report = bank.Report(new System.Collections.Hashtable { { "@UserID", "1" }, { "@Users", u } });
            Assert.Equal("工商银行", report.Rows[0]["OldBankTypeName"]);
            Assert.Equal("建设银行", report.Rows[0]["NewBankTypeName"]);
            // undo the change: the old card comes back
            Success(bank.Back(System.Convert.ToInt64(report.Rows[0]["ID"])));
            // Back restores the earlier card number on the employee and removes the change row.
            Assert.Equal("6222000011112222", Rows("Select BankCode From System_Users Where UserID=" + u).Rows[0][0]);
            Assert.Empty(bank.Query(" And A.UserID=" + u).Rows);
            Assert.Equal("6222000099998888", Rows("Select BankCode From System_Users Where UserName=N'保险乙'").Rows[0][0]);   // nobody else's card
        }

        [Fact]
        public void BusinessFeeCoefficientAndSalaryPerDepartmentAndLine()
        {
            BusinessDepartment bd = new BusinessDepartment();
            // Add with the department list '2' reports how many departments it set.
            Assert.Equal("成功设置1个部门", bd.Add("2").Summary);
            Assert.Equal("客服部", bd.Query(" And A.DepartmentID=2").Rows[0]["DepartmentName"]);

            BusinessDepartmentList list = new BusinessDepartmentList();
            Success(list.UserSave("DepartmentID\t2㊣BusinessID\t1㊣Money\t3000"));
            Success(list.UserSave("DepartmentID\t2㊣BusinessID\t1㊣Money\t3500ζDepartmentID\t2㊣BusinessID\t2㊣Money\t兼"));
            Success(list.UserSave1("DepartmentID\t2㊣BusinessID\t1㊣Money\t1.25"));
            Success(list.UserSave2("DepartmentID\t2㊣BusinessID\t1㊣Money\t4200.50"));
            DataRow line = list.Query(" And A.DepartmentID=2 And A.BusinessID=1").Rows[0];
            // UserSave1 and UserSave2 leave Amount alone, so it stays at the 3500 from the second
            // UserSave.
            Assert.Equal(3500m, System.Convert.ToDecimal(line["Amount"]));
            Assert.Equal(1.25m, System.Convert.ToDecimal(line["Rated"]));   // the coefficient keeps its decimals
            Assert.Equal(-1m, System.Convert.ToDecimal(list.Query(" And A.DepartmentID=2 And A.BusinessID=2").Rows[0]["Amount"]));
            DataTable log = list.QueryUserWellLog(" And A.DepartmentID=2 And A.BusinessID=1");
            Assert.Equal(2, log.Rows.Count);
            Assert.Equal(3000m, System.Convert.ToDecimal(log.Rows[0]["OldMoney"]));
            Assert.Equal("物业服务", log.Rows[0]["BusinessName"]);

            BusinessDepartmentUserQuery q = new BusinessDepartmentUserQuery();
            Success(q.QueryGridSave(new System.Collections.Hashtable { { "BusinessID", "1,2" } }, 1));
            Success(q.QueryGridSave(new System.Collections.Hashtable { { "BusinessID", "2" } }, 1));
            // The second QueryGridSave call's value is the one read back for user 1 and type 1.
            Assert.Equal("2", q.Query(" And A.UserID=1 And A.TypeID=1").Rows[0]["BusinessID"]);
        }

        [Fact]
        public void ExtraDepartmentAssignmentsAndTheirHistory()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'兼职甲',1)");
            string u = Rows("Select UserID From System_Users Where UserName=N'兼职甲'").Rows[0][0].ToString();
            UserDepartment ud = new UserDepartment();
            long id;
            // Add hands out the new assignment's ID, which Update and Del take later.
            Success(ud.Add(new System.Collections.Hashtable { { "UserID", u }, { "DepartmentID", "2" }, { "BusinessID", "1" }, { "PostID", "3" }, { "BeginDate", "2024-01-01" }, { "EngageNo", "P-1" } }, out id));
            Assert.True(id > 0);
            Assert.Equal("客服部", ud.Query(" And A.UserID=" + u).Rows[0]["DepartmentName"]);
            // findOther reads the assignment history, one row per department period, with the
            // business line's name and the engagement number.
            DataTable h = ud.findOther(u);
            Assert.Single(h.Rows);
            Assert.Equal("物业服务", h.Rows[0]["BusinessName"]);
            Assert.Equal("P-1", h.Rows[0]["EngageNo"]);

            // moving to another department closes the first history row and opens one for the new department
            Success(ud.Update(new System.Collections.Hashtable { { "DepartmentID", "1" } }, id));
            h = ud.findOther(u);
            Assert.Equal(2, h.Rows.Count);
            // After the move, the first period has a DeleteDate and the new period for department
            // 1 is the second row.
            Assert.NotEqual(System.DBNull.Value, h.Rows[0]["DeleteDate"]);
            Assert.Equal("总部", h.Rows[1]["DepartmentName"]);

            // leaving the extra department closes its history row
            Success(ud.Del(id));
            Assert.Empty(ud.Query(" And A.UserID=" + u).Rows);
            // Removing the assignment also closes Rows[1], the period opened by the update.
            Assert.NotEqual(System.DBNull.Value, ud.findOther(u).Rows[1]["DeleteDate"]);
        }

        [Fact]
        public void EmployeeTypeChangesAndUndoingTheLatest()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,userType) Values(N'类型甲',2,'1')");
            Exec("Insert Into System_Users(UserName,DepartmentID,userType) Values(N'类型乙',2,'1')");
            string u = Rows("Select UserID From System_Users Where UserName=N'类型甲'").Rows[0][0].ToString();
            UserTypeChange tc = new UserTypeChange();
            Ok(tc, tc.add(u, "1", "2", "1"));
            // The test sets userType itself after each add, so the employee's row follows the two
            // recorded changes from 1 to 2 to 3.
            Exec("Update System_Users Set userType='2' Where UserID=" + u);
            Ok(tc, tc.add(u, "2", "3", "1"));
            Exec("Update System_Users Set userType='3' Where UserID=" + u);
            DataTable list = tc.Query(" And A.UserID=" + u);
            Assert.Equal("正式工", list.Rows[0]["OldUserTypeName"]);
            Assert.Equal("劳务派遣", list.Rows[1]["NewUserTypeName"]);

            Assert.Equal(-1, tc.Back(System.Convert.ToInt64(list.Rows[0]["ID"])).Code);     // not the latest
            Success(tc.Back(System.Convert.ToInt64(list.Rows[1]["ID"])));
            // Undoing the change from 2 to 3 sets userType back to 2, while the second employee
            // keeps 1.
            Assert.Equal("2", Rows("Select userType From System_Users Where UserID=" + u).Rows[0][0]);
            Assert.Equal("1", Rows("Select userType From System_Users Where UserName=N'类型乙'").Rows[0][0]);
            Assert.Single(tc.Query(" And A.UserID=" + u).Rows);
        }

        [Fact]
        public void ProtocolsAndMonthlyHrAnalytics()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,workDate) Values(N'分析甲',2,'2020-01-01')");
            // This hire date, 2030-03-10, falls inside the month the statistics are built for.
            Exec("Insert Into System_Users(UserName,DepartmentID,workDate) Values(N'分析乙',2,'2030-03-10')");
            Exec("Insert Into System_Users(UserName,DepartmentID,workDate) Values(N'分析丙',2,'2020-01-01')");
            string a = Rows("Select UserID From System_Users Where UserName=N'分析甲'").Rows[0][0].ToString();
            string c = Rows("Select UserID From System_Users Where UserName=N'分析丙'").Rows[0][0].ToString();

            UserProtocol protocol = new UserProtocol();
            Success(protocol.Add(new System.Collections.Hashtable { { "UserID", a }, { "ProtocolType", "1" }, { "SignDate", "2024-01-01" } }));
            Assert.Equal("保密协议", protocol.Query(" And A.UserID=" + a).Rows[0]["ProtocolTypeName"]);

            ChangeDetail cd = new ChangeDetail();
            // The third employee leaves on 2030-03-20, in the same month.
            Ok(cd, cd.add("4", "离职", c, "2", "3", "", "", "", "1", "", "", "", "3", "1", "2030-03-20", "1"));

            BI_HR bi = new BI_HR();
            Success(bi.Cal(new System.Collections.Hashtable { { "@Month", "2030-03" } }));
            Success(bi.Cal(new System.Collections.Hashtable { { "@Month", "2030-03" } }));   // recomputing replaces the month
            Assert.Equal("2030-03", bi.GetLastMonth());
            DataTable month = bi.Query(" And A.[Month]='2030-03'");
            Assert.Single(month.Rows);
            // Report's second table holds the per-department figures; the first table is not
            // checked here.
            DataSet report = bi.Report(System.Convert.ToInt64(month.Rows[0]["ID"]));
            DataRow dept = report.Tables[1].Select("DepartmentID=2")[0];
            Assert.Equal(1, System.Convert.ToInt32(dept["JoinCount"]));     // 分析乙 joined in March
            Assert.Equal(1, System.Convert.ToInt32(dept["FireCount"]));     // 分析丙 left in March
            // This is a lower bound because other tests' employees in department 2 also count at
            // the month's end.
            Assert.True(System.Convert.ToInt32(dept["UserCount"]) >= 2);    // 分析甲 and 分析乙 at the month's end
        }

        [Fact]
        public void HiringStandardsPerLineOfBusiness()
        {
            JoinStandards js = new JoinStandards();
            // Save takes field/value pairs, and eduLevel is a comma list of level codes.
            Success(js.Save("business\t1㊣TopAge\t45㊣TopAgeRemindUserID\t1㊣eduLevel\t1,2㊣eduLevelRemindUserID\t1"));
            // IsExistsBusiness answers whether a standard exists for a line; the second argument
            // is left empty in both calls.
            Assert.True(js.IsExistsBusiness("1", ""));
            Assert.False(js.IsExistsBusiness("2", ""));
            // the education levels 1,2 by their names (FOR XML AUTO list)
            Assert.Equal("本科,硕士研究生", ((DataRow)Assert.Single(js.Query(" And A.business='1'").Rows))["eduLevelName"]);
            // A pair string that starts with the row's ID changes TopAge on that row, as the
            // read-back shows.
            Success(js.Save("ID\t" + Rows("Select ID From HR_UserJoinStandards Where business='1'").Rows[0][0] + "㊣TopAge\t50"));
            Assert.Equal(50, System.Convert.ToInt32(Rows("Select TopAge From HR_UserJoinStandards Where business='1'").Rows[0][0]));
        }

        [Fact]
        public void RosterAndLeaverQueriesAndTheSessionInfo()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,Post) Values(N'名册甲',2,1,'3')");
            // isDifficulty 3 together with a resignation change makes this employee a leaver: left
            // out of the roster and listed by QueryFire.
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'名册乙',2,3)");
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'名册丙',9,1)");      // a department the operator does not manage
            string b = Rows("Select UserID From System_Users Where UserName=N'名册乙'").Rows[0][0].ToString();
            ChangeDetail cd = new ChangeDetail();
            Ok(cd, cd.add("4", "离职", b, "2", "3", "", "", "", "2", "", "", "", "3", "2", "2024-03-31", "1"));

            FindUsers find = new FindUsers();
            // An empty Hashtable adds no filter, yet only the first employee matches, since the
            // leaver is left out and department 9 lies outside the operator's departments.
            DataRow[] staff = find.Query(new System.Collections.Hashtable()).Select("UserName LIKE '名册%'");
            Assert.Single(staff);
            Assert.Equal("客服", staff[0]["PostName"]);
            DataRow[] left = find.QueryFire(new System.Collections.Hashtable()).Select("UserName LIKE '名册%'");
            Assert.Single(left);
            Assert.Equal("名册乙", left[0]["UserName"]);
            Assert.Equal("辞退", left[0]["FireTypeName"]);

            DataTable me = find.QueryForUser(new System.Collections.Hashtable());
            Assert.Equal("管理员", me.Rows[0]["UserName"]);
            // The operator, user 1, manages departments 1 and 2, which is why the employee in
            // department 9 is not in the roster.
            Assert.Equal("1,2", me.Rows[0]["ManageDepartmentsID"]);
        }

        [Fact]
        public void ContractExpiryRemindersFollowTheWakeSetup()
        {
            System.DateTime today = System.DateTime.Today;
            string d(System.DateTime t) => t.ToString("yyyy-MM-dd");
            foreach (string n in new[] { "到期甲", "到期乙", "到期丙" })
                Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'" + n + "',2,1)");
            string a = Rows("Select UserID From System_Users Where UserName=N'到期甲'").Rows[0][0].ToString();
            string b = Rows("Select UserID From System_Users Where UserName=N'到期乙'").Rows[0][0].ToString();
            string c = Rows("Select UserID From System_Users Where UserName=N'到期丙'").Rows[0][0].ToString();
            Contract con = new Contract();
            // These contracts end 20 and 50 days ahead. The third employee's old contract ended 5
            // days ago, but a renewal started 4 days ago and runs three more years.
            Ok(con, con.add("DQ-01", a, "1", "2023-01-01", "2023-01-01", d(today.AddDays(20)), "1", "", "1", "1", "0", ""));
            Ok(con, con.add("DQ-02", b, "1", "2023-01-01", "2023-01-01", d(today.AddDays(50)), "1", "", "1", "1", "0", ""));
            Ok(con, con.add("DQ-03", c, "1", "2021-01-01", "2021-01-01", d(today.AddDays(-5)), "1", "", "1", "1", "0", ""));
            Ok(con, con.add("DQ-04", c, "1", d(today.AddDays(-4)), d(today.AddDays(-4)), d(today.AddYears(3)), "1", "", "1", "1", "0", ""));   // 丙 renewed

            // the operator's role setting (60 days) comes before the newer general one (10 days)
            Exec("Insert Into System_RoleUser(RoleID,UserID) Values(77,1)");
            // User 1 is in role 77, so the 60-day setting applies; the 10-day setting for role 78
            // would have dropped the 50-day contract.
            Exec("Insert Into System_WakeSetup(WakeType,Roles,BeForeDays,TimeType) Values('2','77',60,0)");
            Exec("Insert Into System_WakeSetup(WakeType,Roles,BeForeDays,TimeType) Values('2','78',10,0)");
            DataRow[] remind = con.QueryRemind().Rows.Cast<DataRow>().Where(r => ((string)r["UserName"]).StartsWith("到期")).ToArray();
            // Both upcoming ends are listed, the nearest first, while the renewed employee is not.
            Assert.Equal(new[] { "到期甲", "到期乙" }, remind.Select(r => (string)r["UserName"]).ToArray());
            Assert.Equal(20, System.Convert.ToInt32(remind[0]["RemindDays"]));

            // QueryContractRemind takes its window from @Days, 30 here, so only the 20-day
            // contract falls inside it.
            DataRow[] query = con.QueryContractRemind(new System.Collections.Hashtable { { "@Days", 30 } }).Select("UserName LIKE '到期%'");
            Assert.Single(query);
            Assert.Equal("DQ-01", query[0]["ContractCode"]);
        }

        [Fact]
        public void SalaryLevelChangesAndDeletingAChange()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,SalaryLevel) Values(N'薪级甲',2,'1')");
            Exec("Insert Into System_Users(UserName,DepartmentID,SalaryLevel) Values(N'薪级乙',2,'2')");
            string a = Rows("Select UserID From System_Users Where UserName=N'薪级甲'").Rows[0][0].ToString();
            string b = Rows("Select UserID From System_Users Where UserName=N'薪级乙'").Rows[0][0].ToString();
            ChangeDetail cd = new ChangeDetail();
            // @Users is a comma list, and @ForceDate becomes the change's date, which
            // GetFixSalaryDate reads back.
            ReturnCode rc = cd.ChangeSalaryLevel(new System.Collections.Hashtable { { "@Users", a + "," + b }, { "@NewSalaryLevel", "2" }, { "@ForceDate", "2024-06-01" } });
            Assert.Equal(ReturnCode.Success, rc.Code);
            Assert.Equal("成功变更1人的薪级", rc.Summary);                   // 乙 is already on level 2
            Assert.Equal("2", Rows("Select SalaryLevel From System_Users Where UserID=" + a).Rows[0][0]);
            DataRow change = cd.Query(" And A.UserID=" + a).Rows[0];
            Assert.Equal("0001", change["ChangeFlag"]);
            // NowSalaryLevel keeps the level before the change, 1, while System_Users now holds 2.
            Assert.Equal("1", change["NowSalaryLevel"]);
            Assert.Equal("2024-06-01", cd.GetFixSalaryDate(a));
            // A change to level 9 without a date is refused with -1.
            Assert.Equal(-1, cd.ChangeSalaryLevel(new System.Collections.Hashtable { { "@Users", a }, { "@NewSalaryLevel", "9" } }).Code);

            Assert.Equal(ReturnCode.Success, cd.delete(System.Convert.ToInt64(change["ID"])));
            Assert.Empty(cd.Query(" And A.UserID=" + a).Rows);
            // Deleting the same ID a second time answers -1 because the row is gone.
            Assert.Equal(-1, cd.delete(System.Convert.ToInt64(change["ID"])));
        }

        [Fact]
        public void BlacklistPages()
        {
            foreach (string n in new[] { "黑页甲", "黑页乙" })
            {
                Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'" + n + "',2,3)");
                string u = Rows("Select UserID From System_Users Where UserName=N'" + n + "'").Rows[0][0].ToString();
                // Each of the two employees gets a resignation change, so both count as former
                // staff.
                Ok(new ChangeDetail(), new ChangeDetail().add("4", "离职", u, "2", "3", "", "", "", "2", "", "", "", "3", "2", "2024-05-31", "1"));
            }
            BlackList black = new BlackList();
            Success(black.Add(new System.Collections.Hashtable { { "UserName", "黑页丙" }, { "PostTitle", "110101199303030033" } }, new System.Collections.Hashtable()));
            string only = " And dtBlack.UserName LIKE N'黑页%'";
            // The last two arguments page the result in pages of two. Three people match the name
            // filter, so page 1 holds two rows and page 2 holds one.
            DataTable first = black.QueryForBlack(null, null, only, null, 2, 1);
            Assert.Equal(2, first.Rows.Count);
            Assert.Equal(0, System.Convert.ToInt32(first.Rows[0]["isInnerUser"]));
            DataTable second = black.QueryForBlack(null, null, only, null, 2, 2);
            Assert.Single(second.Rows);
            Assert.Equal("黑页丙", second.Rows[0]["UserName"]);
            Assert.Equal("是", second.Rows[0]["IsblackListStr"]);
        }
        [Fact]
        public void RosterBusinessRightWorkYearsAndPrintSheet()
        {
            // The hire date is six years and one day ago, so GetWorkYear must answer "6".
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty,Business,Nation,workDate) Values(N'打印甲',2,1,'2','1','" + System.DateTime.Today.AddYears(-6).AddDays(-1).ToString("yyyy-MM-dd") + "')");
            long u = System.Convert.ToInt64(Rows("Select UserID From System_Users Where UserName=N'打印甲'").Rows[0][0]);
            FindUsers find = new FindUsers();
            Assert.False(find.IsBusinessRight(u));
            Exec("Insert Into System_UserBusinessRight(UserID,BusinessID) Values(1,'2')");
            Assert.True(find.IsBusinessRight(u));
            Assert.Equal("6", find.GetWorkYear(u));
            DataTable print = find.QueryForPrint(" And A.UserID=" + u);
            Assert.Equal("客服部", print.Rows[0]["DepartmentName"]);
        }

        [Fact]
        public void PendingBpmChecksOfAnEmployee()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID) Values(N'流程甲',2)");
            string u = Rows("Select UserID From System_Users Where UserName=N'流程甲'").Rows[0][0].ToString();
            ChangeDetail cd = new ChangeDetail();
            Assert.False(cd.IsExistsBPM(u, "1007"));
            Assert.False(cd.isExistsBPMInBPMDB(u, "1007"));
            // These four rows place the employee in task 9101 under business code 1007: the link
            // row, the task's main row, its detail naming the employee, and one step row.
            Exec("Insert Into WF_BusinessUserBPM(UserID,BusinessCode,TaskID,Status) Values(" + u + ",'1007',9101,0)");
            Exec("Insert Into BPM_人事变动(TaskID,DraftUserID,IsRun) Values(9101,1,0)");
            Exec("Insert Into BPM_人事变动_明细(TaskID,UserID,审核状态) Values(9101," + u + ",1)");
            Exec("Insert Into BPMInstProcSteps(TaskID,StepID) Values(9101,3)");
            Assert.True(cd.IsExistsBPM(u, "1007"));
            Assert.False(cd.IsExistsBPM(u));                       // 1001-1006 only
            // GetBPMTaskID takes a comma list of codes and answers the task ID as text.
            Assert.Equal("9101", cd.GetBPMTaskID(u, "1006,1007"));
            Assert.True(cd.isExistsBPMInBPMDB(u, "1007"));
            DataTable sort = cd.BPMSort("9101", "3");
            // BPMSort for task 9101 and step 3 counts the single step row inserted above.
            Assert.Equal(1, System.Convert.ToInt32(sort.Rows[0]["SumCount"]));
        }

        [Fact]
        public void LatestContractViewAndTerminationOnLeaving()
        {
            Exec("Insert Into System_Users(UserName,DepartmentID,isDifficulty) Values(N'合同乙',2,1)");
            string u = Rows("Select UserID From System_Users Where UserName=N'合同乙'").Rows[0][0].ToString();
            Contract c = new Contract();
            Ok(c, c.add("HV-01", u, "1", "2019-01-01", "2019-01-01", "2021-12-31", "1", "", "1", "1", "0", ""));
            Ok(c, c.add("HV-02", u, "2", "2022-01-01", "2022-01-01", "2099-12-31", "1", "", "1", "1", "0", ""));
            // QueryContractView keeps only the employee's latest contract, the 2022 renewal.
            DataTable latest = c.QueryContractView(" And A.UserID=" + u);
            Assert.Single(latest.Rows);
            Assert.Equal("续签", latest.Rows[0]["SignStatusName"]);
            // GetCode fills the template's {SignStatusName} and {ContractTypeName} from the codes
            // 2 and 1.
            Assert.Equal("续签-固定期限", c.GetCode("2", "1", "{SignStatusName}-{ContractTypeName}"));

            // leaving ends every signed contract of the employee
            Assert.Equal(ReturnCode.Success, c.Balk("2024-05-31", u));
            // This Balk takes a date and the user ID and ends every contract of that employee,
            // unlike the three-argument call that ends a single contract.
            DataRow[] ended = c.findContract(" And A.UserID=" + u).Select("ContractCode='HV-02'");
            Assert.Equal("解除", ended[0]["IsValid"]);
            // A contract ended this way gets 离职自动解除 as its BalkCause.
            Assert.Equal("离职自动解除", c.Query(" And A.ContractCode='HV-02'").Rows[0]["BalkCause"]);
        }
    }
}
