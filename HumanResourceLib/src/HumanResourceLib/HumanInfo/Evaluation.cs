/*
 * Reads and writes employee evaluation rows in HR_UserEvaluation. findByUserID returns one user's
 * evaluations, with the evaluation, kind and kind-date names from parameter lookups and the names
 * of both the evaluated and the registering users. Query returns a wider report that adds the
 * evaluated user's post, business, difficulty flag, grade level and department, filtered by a
 * caller-supplied condition. Save inserts or updates from a delimited key-value string and keeps
 * creation stamps apart from last-change stamps. Delete removes a comma list of IDs.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace HumanResourceLib.HumanInfo
{
	/// <summary>
	/// Evaluation 的数据业务逻辑类。
	/// 表:HR_UserEvaluation - 员工个人档案之评价
	/// </summary>
	public class Evaluation : BusinessBase
	{
		#region 构造

		public Evaluation() : base("HR_UserEvaluation")
		{
		
		}
		#endregion

		#region 按条件查询

		public DataTable  findByUserID(string userId)
		{
            // D is System_Users joined on the evaluated user, so UserName is that person's name,
            // while C supplies RegisterPersonName.
            string strSql = " SELECT  A.*,B.ParamValueName AS EvaluationName,C.UserName As RegisterPersonName,D.UserName,G.ParamValueName AS KindName,H.ParamValueName AS KindDateName \n";
            strSql += " FROM  HR_UserEvaluation A WITH(NOLOCK) \n";
            strSql += " LEFT JOIN System_ParamValue B ON A.EvaluationID = B.ParamValue AND B.ParamTypeID = 1040051180 \n";
            strSql += " LEFT JOIN System_ParamValue G ON A.Kind = G.ParamValue AND G.ParamTypeID = '1040051192' \n";
            strSql += " LEFT JOIN System_ParamValue H ON A.KindDate = H.ParamValue AND H.ParamTypeID = '1040051196' \n";
            strSql += " LEFT JOIN System_Users C WITH(NOLOCK) ON A.RegisterPerson = C.UserID \n";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.UserID = D.UserID \n";
			// A null or empty userId adds no WHERE clause and returns every evaluation. Quotes are
			// doubled as in the other lookups.
			if (null != userId && !userId.Equals(""))
			{
				strSql = strSql + " WHERE A.userId = '" + userId.Replace("'", "''") + "'";
			}
			DataTable dataTable = new DataTable();
			DataSource.Query(strSql,null,dataTable);
			return dataTable;
		}
		public DataTable Query(string Condition)
		{
            string strSql = " SELECT  A.*,B.ParamValueName AS EvaluationName,C.UserName As RegisterPersonName,D.UserName,   \n";
            // Workdate is returned as '' when the evaluated user's IsDifficulty is '-1', and as
            // the user's Workdate otherwise.
            strSql += " Case When D.IsDifficulty='-1' Then '' else D.Workdate End Workdate,E.ParamValueName AS  PostName,F.ParamValueName AS  BusinessName, \n";
            strSql += " H.ParamValueName AS IsDifficultyName,D.IsDifficulty,J.ParamValueName AS GradeLevelName, \n";
            strSql += " I.AncestorName,I.DepartmentName,G.ParamValueName AS KindName  \n";
            strSql += " FROM  HR_UserEvaluation A WITH(NOLOCK) \n";
            strSql += " LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.EvaluationID = B.ParamValue AND B.ParamTypeID = '1040051180' \n";
            strSql += " LEFT JOIN System_Users C WITH(NOLOCK) ON A.RegisterPerson = C.UserID \n";
            // This join is INNER, so an evaluation whose UserID has no System_Users row is left
            // out of Query, although findByUserID keeps it through its LEFT JOIN.
            strSql += " INNER JOIN System_Users D WITH(NOLOCK) ON A.UserID = D.UserID \n";
            strSql += " LEFT JOIN System_ParamValue E WITH(NOLOCK) ON D.Post = E.ParamValue AND E.ParamTypeID = '30' \n";
            strSql += " LEFT JOIN System_ParamValue F WITH(NOLOCK) ON D.Business = F.ParamValue AND F.ParamTypeID = '10400501' \n";
            strSql += " LEFT JOIN System_ParamValue G WITH(NOLOCK) ON A.Kind = G.ParamValue AND G.ParamTypeID = '1040051192' \n";
            strSql += " left join system_paramvalue H WITH(NOLOCK) on D.isDifficulty = H.paramvalue and H.paramtypeid = '31' \n";
            strSql += " left join System_ParamValue J WITH(NOLOCK) on J.ParamTypeID='1040051170' and J.ParamValue=D.GradeLevel \n ";
            strSql += " LEFT JOIN dbo.System_Department I WITH(NOLOCK) ON D.DepartmentID=I.DepartmentID \n";
            strSql += " Where 1=1 \n";
            // Null and empty both skip the append. A non-empty Condition follows 'Where 1=1', so
            // it must begin with AND.
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, null, dataTable);
            return dataTable;
		}
		public override int findAll()
		{
			return base.submit(OperatorType.query);
		}
		public ReturnCode Save(string SaveString)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			
			try
			{
				string[] Stra;
				string temp = SaveString;
				Stra = temp.Split('ζ');
				Hashtable tempTable = PublicFunction.Str2HashTable(Stra[0]);
				// On edit, only UpdatePerson and UpdateDateTime are added, so RegisterPerson and
				// RegisterDateTime are not in the map. A new row gets all four stamps, from the
				// same user and the current time.
				if (tempTable["ID"] != null)
				{
					Int64 intID = PublicFuction.CNullToInt64(tempTable["ID"]);
					tempTable.Remove("ID");
                    tempTable.Add("UpdatePerson", SystemUsers.UserID.ToString());
                    tempTable.Add("UpdateDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetUpdateSql(tempTable, "HR_UserEvaluation", intID));
				}
				else
				{
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
                    tempTable.Add("UpdatePerson", SystemUsers.UserID.ToString());
                    tempTable.Add("UpdateDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetInsertSql(tempTable, "HR_UserEvaluation"));
				}
				
				// The single INSERT or UPDATE is executed, and its ReturnCode replaces the default
				// one.
				if (strSqlTotle.Length > 0) tempRet = DataSource.Execute(strSqlTotle.ToString(),null);
			}
			catch (Exception exec)
			{
				// Any exception is returned as Code -100 with its message rather than thrown.
				tempRet.Code = -100;
				tempRet.Summary = exec.Message;
			}
			return tempRet;
		}

		public ReturnCode Delete(string ID)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			// JoinIds turns the caller's comma list into numbers before it goes into the IN list.
			strSqlTotle.Append("Delete From HR_UserEvaluation Where ID in(" + JoinIds(ID) + ")");
			tempRet=DataSource.Execute(strSqlTotle.ToString(),null);
			return tempRet;
		}

		/// <summary>
		/// Each comma-separated part is trimmed of spaces and single quotes and converted with
		/// CNullToInt64, so "'8', 9" gives "8,9".
		/// </summary>
		private static string JoinIds(string ID)
		{
			StringBuilder ids = new StringBuilder();
			foreach (string part in ID.Split(','))
			{
				if (ids.Length > 0) ids.Append(',');
				ids.Append(PublicFuction.CNullToInt64(part.Trim().Trim('\'')).ToString());
			}
			return ids.ToString();
		}

		#endregion 按条件查询
	}
}
