/*
 * Manages training lessons in HR_TrainingLesson and the lesson-to-teacher links in
 * HR_Training_TeacherLesson. findA, Query and QueryLesson return joined DataTables, and add,
 * update and delete go through the inherited Parameters list and submit. InsertLseeon, DelLseeon
 * and IsExistFinish each build one parameterized batch from a comma-separated list, with one
 * numbered parameter per item. The teacher id in InsertLseeon and DelLseeon is a long and is
 * written into the SQL as a number, while list items always travel as VarChar(50) parameters.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
namespace Hr.Training
{
	public class TrainingLessonSet : COSystemLib.BusinessBase
	{
		public TrainingLessonSet()
			: base("HR_TrainingLesson")
		{
		}
		public DataTable findA()
		{
			// IsMustStr turns the IsMust bit into a display label: 1 gives the first text and any
			// other value gives the second.
			string sqlStr = " Select A.* ,B.ClassName,\nCASE IsMust \nWHEN 1 THEN '是' ELSE '否' \nEND AS IsMustStr \n From HR_TrainingLesson A Left Join HR_TrainingClass B On A.ClassID=B.ClassID Order by ID Desc ";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, null, dt);
			return dt;
		}
		public DataTable PostChoiceAll()
		{
			// The aliases expose the parameter values of one parameter type under the column names
			// PostID and PostName.
			string sqlStr = " Select ParamValueID as  PostID, ParamValueName as PostName \n From System_ParamValue  Where ParamTypeID=30";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, null, dt);
			return dt;
		}
		public long getMaxId()
		{
			// ISNULL makes an empty table yield one row holding 0. The getMaxBusinessId fallback
			// is therefore reached only when the query returns no row at all.
			string sqlStr = " SELECT ISNULL(MAX(ID),0) AS MaxID FROM " + this.TableName;
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, null, dt);
			if (dt != null && dt.Rows.Count > 0)
			{
				return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
			}
			else
			{
				return getMaxBusinessId();
			}
		}
		public int add(string LessonID, string LessonName, string ClassID, string IsMust, string LessonScore, string AttendScore, string ExamScore, string LectureScore, string TeacherID, string TeacherName, string Period, string TrainingType, string PostID, string PostName, string DepartmentID, string Remark)
		{
			Parameters.addParameter("@LessonID", LessonID);
			Parameters.addParameter("@LessonName", LessonName);
			Parameters.addParameter("@ClassID", ClassID);
			// IsMust must not be null, since Equals is called on it. Only the exact string "1"
			// stores true; anything else stores false.
			if (IsMust.Equals("1"))
			{
				Parameters.addParameter("@IsMust", SqlDbType.Bit, 1, 1);
			}
			else
			{
				Parameters.addParameter("@IsMust", SqlDbType.Bit, 1, 0);
			}
			// Scores, Period and DepartmentID are converted by CStrToInt before being sent as
			// integers.
			Parameters.addParameter("@LessonScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(LessonScore));
			Parameters.addParameter("@AttendScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(AttendScore));
			Parameters.addParameter("@ExamScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(ExamScore));
			Parameters.addParameter("@LectureScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(LectureScore));
			Parameters.addParameter("@TeacherID", TeacherID);
			Parameters.addParameter("@TeacherName", TeacherName);
			Parameters.addParameter("@Period", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(Period));
			Parameters.addParameter("@TrainingType", TrainingType);
			Parameters.addParameter("@PostID", PostID);
			Parameters.addParameter("@PostName", PostName);
			Parameters.addParameter("@DepartmentID", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(DepartmentID));
			Parameters.addParameter("@Remark", Remark);
			return submit(OperatorType.Insert, LoggerType.Add);
		}
		public int update(string LessonID, string LessonName, string ClassID, string IsMust, string LessonScore, string AttendScore, string ExamScore, string LectureScore, string TeacherID, string TeacherName, string Period, string TrainingType, string PostID, string PostName, string DepartmentID, string Remark, string id)
		{
			Parameters.addParameter("@LessonID", LessonID);
			Parameters.addParameter("@LessonName", LessonName);
			Parameters.addParameter("@ClassID", ClassID);
			if (IsMust.Equals("1"))
			{
				Parameters.addParameter("@IsMust", SqlDbType.Bit, 1, 1);
			}
			else
			{
				Parameters.addParameter("@IsMust", SqlDbType.Bit, 1, 0);
			}
			Parameters.addParameter("@LessonScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(LessonScore));
			Parameters.addParameter("@AttendScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(AttendScore));
			Parameters.addParameter("@ExamScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(ExamScore));
			Parameters.addParameter("@LectureScore", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(LectureScore));
			Parameters.addParameter("@TeacherID", TeacherID);
			Parameters.addParameter("@TeacherName", TeacherName);
			Parameters.addParameter("@Period", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(Period));
			Parameters.addParameter("@TrainingType", TrainingType);
			Parameters.addParameter("@PostID", PostID);
			Parameters.addParameter("@PostName", PostName);
			Parameters.addParameter("@DepartmentID", SqlDbType.Int, 1, COSystemLib.Base.PublicFuction.CStrToInt(DepartmentID));
			Parameters.addParameter("@Remark", Remark);
			long recordID;
			// An id that does not parse leaves recordID at 0, so the condition becomes ID=0.
			long.TryParse(id, out recordID);
			Parameters.addConditions("AND", "ID=" + recordID);
			return submit(OperatorType.Update, LoggerType.Add);
		}
		public int delete(string Id)
		{
			long recordID;
			// As in update, an unparsable Id yields the condition ID=0.
			long.TryParse(Id, out recordID);
			Parameters.addConditions("AND", "ID=" + recordID);
			return submit(OperatorType.Delete);
		}
		public DataTable Query(string Conditon)
		{
			// Returns HR_TrainingInfo_Lesson links joined to their lesson, training info, training
			// type name and teacher user, read with nolock hints. Conditon is appended after
			// "Where 1=1", so it must start with a connective such as " And ".
			string sqlStr = " Select A.* ,B.LessonName,sp.ParamValueName as TrainingTypeName,C.Title,C.TrainingPeriod,su.UserName \n From HR_TrainingInfo_Lesson A with(nolock)  Left Join HR_TrainingLesson B with(nolock) on B.id=A.LessonID  Left Join HR_TrainingInfo C with(nolock) on C.id=A.InfoID  Left Join System_Paramvalue sp with(nolock) On sp.ParamTypeID='10405045' and C.TrainingType=sp.ParamValue \n Left Join System_Users su with(nolock) On su.UserID=A.TeacherID \n Where 1=1 \n";
			if (Conditon != null)
				sqlStr = sqlStr + Conditon;
			sqlStr = sqlStr + "  Order by A.CreateTime ";
			DataTable myTable = new DataTable();
			DataSource.Query(sqlStr, null, myTable);
			return myTable;
		}
		public COSystemLib.Base.ReturnCode InsertLseeon(string LessonID, long TeacherID)
		{
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			ReturnCode rc = new ReturnCode();
			// Each comma-separated item gets its own insert and its own @LessonID{i} parameter.
			// For example, "5,8" yields two inserts bound to @LessonID0="5" and @LessonID1="8",
			// both with the same teacher and with SystemUsers.UserID as creator. An empty string
			// still splits into one empty item and inserts one row. LessonID must not be null.
			string[] lesson = LessonID.Split(',');
			string sqlStr = "";
			for (int i = 0; i < lesson.Length; i++)
			{
				sqlStr = sqlStr + "insert into HR_Training_TeacherLesson(LessonID,TeacherID,CreateUserID,CreateTime) values (@LessonID" + i + "," + TeacherID + "," + COSystemLib.Ado.SystemUsers.UserID + ",getdate()) \n";
				prmStr.addParameter("@LessonID" + i, SqlDbType.VarChar, 50, lesson[i]);
			}
			DataTable dt = new DataTable();
			// All inserts run as one batch in a single Query call, whose ReturnCode is returned.
			// The DataTable is discarded.
			return COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
		}
		public COSystemLib.Base.ReturnCode DelLseeon(string ID, long TeacherID)
		{
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			ReturnCode rc = new ReturnCode();
			// A null ID is treated as empty, which still yields one parameter, so the IN list is
			// never empty. For example, "3,4" builds "in (@ID0,@ID1)".
			string[] ids = (ID ?? "").Split(',');
			string idList = "";
			for (int i = 0; i < ids.Length; i++)
			{
				idList = idList + (i > 0 ? "," : "") + "@ID" + i;
				prmStr.addParameter("@ID" + i, SqlDbType.VarChar, 50, ids[i]);
			}
			// The TeacherID condition limits the delete to links of that teacher, even if a listed
			// ID belongs to another teacher.
			string sqlStr = "Delete from HR_Training_TeacherLesson where ID in (" + idList + ") and TeacherID=" + TeacherID + " \n";
			DataTable dt = new DataTable();
			return COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
		}
		public bool IsExistFinish(string TeacherID)
		{
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			ReturnCode rc = new ReturnCode();
			string[] ids = (TeacherID ?? "").Split(',');
			string idList = "";
			for (int i = 0; i < ids.Length; i++)
			{
				idList = idList + (i > 0 ? "," : "") + "@TeacherID" + i;
				prmStr.addParameter("@TeacherID" + i, SqlDbType.VarChar, 50, ids[i]);
			}
			// Returns true when HR_TrainingInfo_Lesson has at least one row for any listed teacher
			// id. The list is built the same way as in DelLseeon.
			string sqlStr = "select 1 from HR_TrainingInfo_Lesson where TeacherID in (" + idList + ") \n";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
			if (dt.Rows.Count > 0)
			{
				return true;
			}
			else
			return false;
		}
		public DataTable QueryLesson(string Conditon)
		{
			// Lists teacher-lesson links with the lesson's columns, the class name and the name of
			// the user who created the link, oldest first. Conditon follows the same " And ..."
			// rule as Query.
			string sqlStr = " select A.Id,B.*,TC.ClassName,A.CreateTime,s.UserName CreateUserName From HR_Training_TeacherLesson A with(nolock) \n Left Join HR_TrainingLesson B with(nolock) on A.LessonID=B.ID \n Left Join HR_TrainingClass TC with(nolock) on TC.ClassID=B.ClassID \n Left Join System_Users s with(nolock) on s.UserID=A.CreateUserID \n Where 1=1 \n";
			if (Conditon != null)
				sqlStr = sqlStr + Conditon;
			sqlStr = sqlStr + "  Order by A.CreateTime ";
			DataTable myTable = new DataTable();
			DataSource.Query(sqlStr, null, myTable);
			return myTable;
		}
	}
}
