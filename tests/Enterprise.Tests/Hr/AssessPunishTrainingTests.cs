/*
 * Exercises the HR data classes directly against the shared HR database, logged in as user 1 by
 * the constructor. The areas covered are assessment sets and their scored items, reward and
 * punishment types and records, training lessons, plans, teacher links and scores, and recommended
 * teachers. Each test creates rows through the class methods, reads them back through their query
 * methods, and checks derived columns such as names shown for codes, sums and formula results. Ok
 * and Success are the result checks imported from HrTest.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Hr.Assess;
using Hr.Punishments;
using Hr.Training;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Performance assessment, rewards and punishments, training (Hr.*).</summary>
    [Collection("HrDatabase")]
    public class AssessPunishTrainingTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit set up the HR database before this constructor calls
        /// Login(1).
        /// </summary>
        public AssessPunishTrainingTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void PerformanceAssessmentScoresFollowTheFormula()
        {
            AssessSet set = new AssessSet();
            // The set's cycle code comes back from Query as the name 月度.
            Ok(set, set.add("季度考核", "1", "1", "3", "客服", "测试"));
            Assert.True(set.MaxID > 0);
            DataTable kinds = set.Query(" And A.AssessID=" + set.MaxID);
            Assert.Equal("月度", kinds.Rows[0]["CycleName"]);

            // two scored items for one employee in March, one outside the period
            Exec("Insert Into Hr_AssessOf(AssessID,UserID,DepartmentID,PostID,AssessDate) Values(" + set.MaxID + ",1,1,'3','2024-03-10')");
            Exec("Insert Into Hr_AssessOf(AssessID,UserID,DepartmentID,PostID,AssessDate) Values(" + set.MaxID + ",1,1,'3','2024-05-10')");
            AssessOfListSet list = new AssessOfListSet();
            // The first argument picks the assessment row: the "1" items fall in March, and the
            // "2" item is expected to fall outside the period.
            Ok(list, list.add("1", "101", "30", "出勤"));
            Ok(list, list.add("1", "102", "12", "质量"));
            Ok(list, list.add("2", "101", "99", "不在期间"));

            // Only item 101 in March counts, so the sum is 30 and not 30 + 99.
            Assert.Equal(30m, list.SumAssessScore("101", "1", "", "", "2024-03-01", "2024-03-31"));
            // ([出勤] + [质量]) × 2
            Assert.Equal(84m, list.FormulaValue("{[出勤][101]}[加]{[质量][102]}[乘]2", "1", "", "", "2024-03-01", "2024-03-31"));

            Ok(set, set.delete(set.MaxID.ToString()));
            // After delete the set no longer comes back from Query.
            Assert.Equal(0, set.Query(" And A.AssessID=" + set.MaxID).Rows.Count);
        }

        [Fact]
        public void RewardsAndPunishmentsAreSavedQueriedAndShownInTheView()
        {
            PunishmentsTypeSet types = new PunishmentsTypeSet();
            Ok(types, types.add("2", "迟到罚款", "迟到", "1", "0"));
            // findA shows type kind 2 by its name, 惩罚.
            DataTable t = types.findA();
            Assert.Equal("惩罚", t.Rows[0]["ParamValueName"]);
            string typeId = t.Rows[0]["PunishmentsTypeID"].ToString();

            PunishmentsSet p = new PunishmentsSet();
            Ok(p, p.add("三月迟到", typeId, "迟到三次", "1", "罚款", "2024-03-20", "", "1", "1", "2024-03-20", "50"));
            // Save takes one record as field-tab-value pairs joined by ㊣.
            ReturnCode rc = p.Save("PunishmentsTitle\t四月迟到㊣PunishmentsTypeID\t" + typeId + "㊣PunishmentsUserID\t1㊣PunishmentsDate\t2024-04-02㊣PunishmentsMoney\t20");
            Assert.Equal(ReturnCode.Success, rc.Code);

            DataTable found = p.findPunishments("2", "迟到", "2024-03-01", "2024-04-30", "管理员", "", "1");
            // Both the March and the April record fall in 2024-03-01 to 2024-04-30, and the April
            // one comes first.
            Assert.Equal(2, found.Rows.Count);
            Assert.Equal("四月迟到", found.Rows[0]["PunishmentsTitle"]);
            // The amount is stored as PunishMoney; formatting with "0" drops the decimals for the
            // comparison.
            Assert.Equal("50", PublicFuction.CNullToDec(p.query(" And A.PunishmentsTitle='三月迟到'").Rows[0]["PunishMoney"]).ToString("0"));

            Assert.Equal(ReturnCode.Success, types.CreateView().Code);
            DataTable view = new DataTable();
            // CreateView rebuilds V_HR_Punishments, and summing it for user 1 gives 50 + 20 = 70.
            DataSource.Query("Select Sum(PunishMoney) From V_HR_Punishments Where PunishmentsUserID=1", null, view);
            Assert.Equal(70m, PublicFuction.CNullToDec(view.Rows[0][0]));

            // found.Rows[0] is the April record, so the March one is left as user 1's only row.
            Ok(p, p.delete(found.Rows[0]["ID"].ToString()));
            Assert.Single(p.findByUserId("1").Rows);
        }

        [Fact]
        public void EditingARewardOrPunishmentSavesItsState()
        {
            PunishmentsTypeSet types = new PunishmentsTypeSet();
            Ok(types, types.add("1", "全勤奖", "全勤", "2", "1"));
            // The type is picked by name with DataTable.Select, because other tests add types to
            // the same table.
            string typeId = types.findA().Select("PunishmentsName='全勤奖'")[0]["PunishmentsTypeID"].ToString();
            PunishmentsSet p = new PunishmentsSet();
            Ok(p, p.add("五月全勤", typeId, "", "1", "", "2024-05-31", "", "1", "1", "2024-05-31", "100"));
            string id = p.query(" And A.PunishmentsTitle='五月全勤'").Rows[0]["ID"].ToString();
            // update takes add's fields with the id inserted before the amount; the argument
            // changed from "1" to "2" must show as State 2 in the raw row.
            Ok(p, p.update("五月全勤", typeId, "", "1", "", "2024-05-31", "", "2", "1", "2024-06-01", id, "100"));
            Assert.Equal("2", Rows("Select State From Hr_Punishments Where ID=" + id).Rows[0][0].ToString());
        }

        [Fact]
        public void TrainingLessonsPlansAndEvaluations()
        {
            TrainingLessonSet lessons = new TrainingLessonSet();
            Ok(lessons, lessons.add("L01", "消防安全", "1", "1", "100", "20", "80", "0", "", "", "8", "1", "3", "客服", "1", "必修"));
            DataTable all = lessons.findA();
            // IsMust 1 is shown as 是; getMaxId then gives the new lesson's row key.
            Assert.Equal("是", all.Rows[0]["IsMustStr"]);
            long lessonRow = lessons.getMaxId();

            TrainingLayoutSet layout = new TrainingLayoutSet();
            Ok(layout, layout.add("三月计划", "2024", "3", "L01", "消防安全", "", "1"));
            // Year 2024 and month 3 are stored together as PlanMonth 202403.
            DataTable plans = layout.Query(" And A.PlanMonth=202403");
            Assert.Equal("总部", plans.Rows[0]["DepartmentName"]);

            // The comma list mixes the code L01 and the row key, and both are tied to teacher 7,
            // which gives the two rows counted next.
            Assert.Equal(ReturnCode.Success, lessons.InsertLseeon("L01," + lessonRow, 7).Code);
            Assert.Equal(2, lessons.QueryLesson(" And A.TeacherID=7").Rows.Count);

            TrainingUserAssessSet userAssess = new TrainingUserAssessSet();
            Ok(userAssess, userAssess.add("5", "1", "L01", "全勤", "90", "20", "70", "1", "2024-03-30", ""));
            DataTable grid = userAssess.selectTempAssess("5", "L01", "1");
            Assert.Single(grid.Rows);
            Assert.Equal("消防安全", grid.Rows[0]["LessonName"]);
            Assert.Equal(70m, PublicFuction.CNullToDec(grid.Rows[0]["AssessScore"]));
            // The maximum of 80 matches the 80 given when L01 was added.
            Assert.Equal(80m, PublicFuction.CNullToDec(grid.Rows[0]["MaxAssessScore"]));
        }
        [Fact]
        public void RecommendedTeachersAreStampedWhenRecommended()
        {
            TrainingTeacherSet teachers = new TrainingTeacherSet();
            // IsTop 1 marks the teacher as recommended, and only that teacher gets a TopTime.
            Success(teachers.Add(new Hashtable { { "TeacherName", "讲师甲" }, { "IsIn", "1" }, { "IsTop", "1" } }));
            Success(teachers.Add(new Hashtable { { "TeacherName", "讲师乙" }, { "IsIn", "0" }, { "IsTop", "0" } }));
            // The indexed checks below rely on 讲师甲 coming back first.
            DataTable t = teachers.Query(" And A.TeacherName IN(N'讲师甲',N'讲师乙')");
            Assert.Equal("推荐", t.Rows[0]["IsTopStr"]);
            Assert.False(t.Rows[0]["TopTime"] is DBNull);
            Assert.True(t.Rows[1]["TopTime"] is DBNull);
            // Editing IsTop back to 0 clears TopTime again.
            Success(teachers.Edit(new Hashtable { { "IsTop", "0" } }, t.Rows[0]["TeacherID"].ToString()));
            Assert.True(teachers.Query(" And A.TeacherName=N'讲师甲'").Rows[0]["TopTime"] is DBNull);
        }
    }
}
