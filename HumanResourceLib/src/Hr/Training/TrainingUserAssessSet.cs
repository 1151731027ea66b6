/*
 * Reads and writes per-user lesson assessment records for one appraisal in Hr_TrainingUserAssess.
 * selectTempAssess pairs every listed lesson with every listed user in a session temp table, then
 * left-joins the stored assessments so pairs with no record yet still appear. add, update and
 * delete fill the base class's shared Parameters and then call submit, which acts on the table
 * named in the constructor and logs the call.
 */
namespace Hr.Training
{
    using System;
    using System.Data;
    using COSystemLib;
    using COSystemLib.Base;

    public class TrainingUserAssessSet : BusinessBase
    {
        public TrainingUserAssessSet()
            : base("Hr_TrainingUserAssess") {
        }
        public DataTable selectTempAssess(string AppriseID, string LessonID, string UserID) {
            string sql = "CREATE TABLE  #Hr_TrainingUserAssess( \n" +
                        "\tAppriseID bigint not null, \n" +
                        "\tLessonID varchar(50) not null,\t\n" +
                        "\tUserID\tbigint not null\t\n" +
            ")\n";
            // Each comma-separated piece is trimmed before it becomes a parameter, so "L1, L2"
            // gives "L1" and "L2"; an empty input still yields one empty element and so one pair.
            string[] dataL = LessonID.Split(',');
            string[] dataU = UserID.Split(',');

            ParameterList list = new ParameterList();
            list.addParameter("@AppriseID", AppriseID);
            for (int i = 0; i < dataL.Length; i++)
                list.addParameter("@LessonID" + i, dataL[i].Trim());
            for (int j = 0; j < dataU.Length; j++)
                list.addParameter("@UserID" + j, dataU[j].Trim());

            // The nested loops produce the cross product, and each insert refers to its values by
            // indexed parameter name, so one parameter per distinct lesson or user serves all of
            // its pairs.
            for (int i = 0; i < dataL.Length; i++)
                for (int j = 0; j < dataU.Length; j++) {
                    sql += "insert into #Hr_TrainingUserAssess values(@AppriseID,@LessonID" + i + ",@UserID" + j + ") \n";
                }

            // Lesson and user names come from left joins, so an unknown ID still returns a row
            // with null names; D.ID is null for pairs that have no saved assessment yet.
            sql += " Select A.*,B.LessonName,B.AttendScore as MaxAttendScore,B.ExamScore as MaxAssessScore,B.Period , C.UserName ,D.AttendCase,D.AttendScore,D.AssessScore,D.Remark ,D.ID \n" +
                  " from #Hr_TrainingUserAssess A WITH(NOLOCK) Left Join HR_TrainingLesson B WITH(NOLOCK) on A.LessonID=B.LessonID \n" +
                  " Left Join System_Users C WITH(NOLOCK) on A.UserID=C.UserID \n" +
                  " Left Join Hr_TrainingUserAssess D on (A.AppriseID=D.AppriseID And A.UserID=D.UserID And A.LessonID=D.LessonID ) \n ";
            // The temp table is dropped at the end of the same batch, after the select has
            // produced its rows.
            sql += " drop table #Hr_TrainingUserAssess \n";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, list, dt);
            return dt;
        }
        /// <summary>
        /// All ten values go into the shared Parameters as given, with no null checks, and submit
        /// performs the insert with logging.
        /// </summary>
        public int add(string AppriseID, string UserID, string LessonID, string AttendCase, string LessonScore, string AttendScore, string AssessScore, string AssessUserID, string AssessDate, string Remark) {
            base.Parameters.addParameter("@AppriseID", AppriseID);
            base.Parameters.addParameter("@UserID", UserID);
            base.Parameters.addParameter("@LessonID", LessonID);
            base.Parameters.addParameter("@AttendCase", AttendCase);
            base.Parameters.addParameter("@LessonScore", LessonScore);
            base.Parameters.addParameter("@AttendScore", AttendScore);
            base.Parameters.addParameter("@AssessScore", AssessScore);
            base.Parameters.addParameter("@AssessUserID", AssessUserID);
            base.Parameters.addParameter("@AssessDate", AssessDate);
            base.Parameters.addParameter("@Remark", Remark);

            return base.submit(BusinessBase.OperatorType.add, BusinessBase.LoggerType.log);
        }

        public int update(string AppriseID, string UserID, string LessonID, string AttendCase, string LessonScore, string AttendScore, string AssessScore, string AssessUserID, string AssessDate, string Remark, string id) {
            base.Parameters.addParameter("@AppriseID", AppriseID);
            base.Parameters.addParameter("@UserID", UserID);
            base.Parameters.addParameter("@LessonID", LessonID);
            base.Parameters.addParameter("@AttendCase", AttendCase);
            base.Parameters.addParameter("@LessonScore", LessonScore);
            base.Parameters.addParameter("@AttendScore", AttendScore);
            base.Parameters.addParameter("@AssessScore", AssessScore);
            base.Parameters.addParameter("@AssessUserID", AssessUserID);
            base.Parameters.addParameter("@AssessDate", AssessDate);
            base.Parameters.addParameter("@Remark", Remark);
            // id is trimmed and parsed as a long before it goes into the condition text, so a
            // non-numeric id throws FormatException before submit runs.
            base.Parameters.addConditions("AND", "ID=" + long.Parse(id.Trim()));
            return base.submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.log);
        }

        public int delete(string ID) {
            // The condition tests AppriseID, not ID, so every assessment row of that appraisal is
            // removed at once.
            base.Parameters.addConditions("AND", "AppriseID=" + long.Parse(ID.Trim()));
            return base.submit(BusinessBase.OperatorType.delete, BusinessBase.LoggerType.log);
        }
    }
}
