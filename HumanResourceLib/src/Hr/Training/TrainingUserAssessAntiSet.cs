/*
 * Loads and saves assessment rows in HR_TrainingUserAssessAnti keyed by AppriseID, ChargeUserID
 * and UserID. selectTempAssess returns one row per listed user, including any saved score for that
 * combination. add, update and delete fill the inherited Parameters list and call submit.
 */
using System;
using System.Data;


namespace Hr.Training
{
	public class TrainingUserAssessAntiSet : COSystemLib.BusinessBase
	{
		public TrainingUserAssessAntiSet()
			: base("HR_TrainingUserAssessAnti")
		{
		}
		public DataTable selectTempAssess(string AppriseID, string ChargeUserID, string UserID)
		{
			string sqlStr = "CREATE TABLE  #Hr_TrainingUserAssessAnti( \n\tAppriseID bigint not null, \n\tChargeUserID bigint not null,\t\n\tUserID\tbigint not null\t\n)\n";
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			prmStr.addParameter("@AppriseID", SqlDbType.VarChar, 50, AppriseID);
			prmStr.addParameter("@ChargeUserID", SqlDbType.VarChar, 50, ChargeUserID);
			// Every user id is paired with the same AppriseID and ChargeUserID. For example, "7,9"
			// inserts two temporary rows that differ only in UserID. UserID must not be null.
			string[] UID = UserID.Split(',');
			for (int i = 0; i <= UID.Length - 1; i++)
			{
				sqlStr = sqlStr + "insert into #Hr_TrainingUserAssessAnti values(@AppriseID,@ChargeUserID,@UserID" + i + ") \n";
				prmStr.addParameter("@UserID" + i, SqlDbType.VarChar, 50, UID[i]);
			}
			// The two System_Users joins supply the ChargeUserID and UserID names. The D columns
			// stay null where no assessment is saved for that combination.
			sqlStr = sqlStr + " Select A.*,B.UserName As ChargeUserName, C.UserName,D.AssessScore,D.Remark ,D.ID \n from #Hr_TrainingUserAssessAnti A Left Join System_Users B on A.ChargeUserID=B.UserID \n Left Join System_Users C on A.UserID=C.UserID \n Left Join Hr_TrainingUserAssessAnti D on (A.AppriseID=D.AppriseID And A.UserID=D.UserID And A.ChargeUserID=D.ChargeUserID ) \n ";
			sqlStr = sqlStr + " drop table #Hr_TrainingUserAssessAnti \n";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
			return dt;
		}
		public int add(string AppriseID, string UserID, string ChargeUserID, string AssessScore, string AssessUserID, string AssessDate, string Remark)
		{
			Parameters.addParameter("@AppriseID", AppriseID);
			Parameters.addParameter("@UserID", UserID);
			Parameters.addParameter("@ChargeUserID", ChargeUserID);
			Parameters.addParameter("@AssessScore", AssessScore);
			Parameters.addParameter("@AssessUserID", AssessUserID);
			Parameters.addParameter("@AssessDate", AssessDate);
			Parameters.addParameter("@Remark", Remark);
			return submit(OperatorType.Insert, LoggerType.Add);
		}
		public int update(string AppriseID, string UserID, string ChargeUserID, string AssessScore, string AssessUserID, string AssessDate, string Remark, string id)
		{
			Parameters.addParameter("@AppriseID", AppriseID);
			Parameters.addParameter("@UserID", UserID);
			Parameters.addParameter("@ChargeUserID", ChargeUserID);
			Parameters.addParameter("@AssessScore", AssessScore);
			Parameters.addParameter("@AssessUserID", AssessUserID);
			Parameters.addParameter("@AssessDate", AssessDate);
			Parameters.addParameter("@Remark", Remark);
			long recordID;
			long.TryParse(id, out recordID);
			// An id that does not parse gives the condition ID=0.
			Parameters.addConditions("AND", "ID=" + recordID);
			return submit(OperatorType.Update, LoggerType.Add);
		}
		public int delete(string ID)
		{
			long appriseID;
			long.TryParse(ID, out appriseID);
			// Matches AppriseID rather than a record ID, so all assessments under that AppriseID
			// are removed. An unparsable value matches AppriseID=0.
			Parameters.addConditions("AND", "AppriseID=" + appriseID);
			return submit(OperatorType.Delete, LoggerType.Add);
		}
	}
}
