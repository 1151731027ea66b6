/*
 * Loads and saves per-lesson teacher assessments in HR_TrainingTeacherAssess. selectTempAssess
 * pairs the given lesson and teacher ids by position in a temporary table. It then left-joins any
 * saved assessment, so every requested pair returns a row. add, update and delete write through
 * the inherited Parameters list and submit.
 */
using System;
using System.Data;


namespace Hr.Training
{
	public class TrainingTeacherAssessSet : COSystemLib.BusinessBase
	{
		public TrainingTeacherAssessSet()
			: base("HR_TrainingTeacherAssess")
		{
		}
		public DataTable selectTempAssess(string AppriseID, string LessonID, string TeacherID)
		{
			string sqlStr = "CREATE TABLE  #Hr_TrainingTeacherAssess( \n\tAppriseID bigint not null, \n\tLessonID varchar (50) not null,\t\n\tTeacherID bigint not null\t\n)\n";
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			prmStr.addParameter("@AppriseID", SqlDbType.VarChar, 50, AppriseID);
			// The i-th lesson pairs with the i-th teacher; for example, "L1,L2" and "3,4" give
			// (L1,3) and (L2,4). TeacherID needs at least as many items as LessonID, or TID[i]
			// throws IndexOutOfRangeException, and any extra teacher ids are ignored.
			string[] LID = LessonID.Split(',');
			string[] TID = TeacherID.Split(',');
			for (int i = 0; i <= LID.Length - 1; i++)
			{
				sqlStr = sqlStr + "insert into #Hr_TrainingTeacherAssess values(@AppriseID,@LessonID" + i + ",@TeacherID" + i + ") \n";
				prmStr.addParameter("@LessonID" + i, SqlDbType.VarChar, 50, LID[i]);
				prmStr.addParameter("@TeacherID" + i, SqlDbType.VarChar, 50, TID[i]);
			}
			// The D columns are null for pairs with no saved assessment; otherwise D.ID identifies
			// the saved row.
			sqlStr = sqlStr + " Select A.*,B.LessonName,B.LessonScore as MaxLessonScore, C.TeacherName ,D.LessonScore,D.Remark ,D.ID \n from #Hr_TrainingTeacherAssess A Left Join HR_TrainingLesson B on A.LessonID=B.LessonID \n Left Join Hr_TrainingTeacher C on A.TeacherID=C.TeacherID \n Left Join Hr_TrainingTeacherAssess D on (A.AppriseID=D.AppriseID And A.TeacherID=D.TeacherID And A.LessonID=D.LessonID ) \n ";
			// The temporary table is created, filled, read and dropped inside one batch sent by a
			// single Query call.
			sqlStr = sqlStr + " drop table #Hr_TrainingTeacherAssess \n";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
			return dt;
		}
		public int add(string AppriseID, string TeacherID, string LessonID, string LessonScore, string AssessScore, string AssessUserID, string AssessDate, string Remark)
		{
			Parameters.addParameter("@AppriseID", AppriseID);
			Parameters.addParameter("@TeacherID", TeacherID);
			Parameters.addParameter("@LessonID", LessonID);
			Parameters.addParameter("@LessonScore", LessonScore);
			Parameters.addParameter("@AssessScore", AssessScore);
			Parameters.addParameter("@AssessUserID", AssessUserID);
			Parameters.addParameter("@AssessDate", AssessDate);
			Parameters.addParameter("@Remark", Remark);
			return submit(OperatorType.Insert, LoggerType.Add);
		}
		public int update(string AppriseID, string TeacherID, string LessonID, string LessonScore, string AssessScore, string AssessUserID, string AssessDate, string Remark, string id)
		{
			Parameters.addParameter("@AppriseID", AppriseID);
			Parameters.addParameter("@TeacherID", TeacherID);
			Parameters.addParameter("@LessonID", LessonID);
			Parameters.addParameter("@LessonScore", LessonScore);
			Parameters.addParameter("@AssessScore", AssessScore);
			Parameters.addParameter("@AssessUserID", AssessUserID);
			Parameters.addParameter("@AssessDate", AssessDate);
			Parameters.addParameter("@Remark", Remark);
			long recordID;
			long.TryParse(id, out recordID);
			Parameters.addConditions("AND", "ID=" + recordID);
			return submit(OperatorType.Update, LoggerType.Add);
		}
		public int delete(string ID)
		{
			long appriseID;
			// The value is matched against AppriseID, not ID, so every assessment under that
			// AppriseID is deleted. An unparsable value matches AppriseID=0.
			long.TryParse(ID, out appriseID);
			Parameters.addConditions("AND", "AppriseID=" + appriseID);
			return submit(OperatorType.Delete, LoggerType.Add);
		}
	}
}
