/*
 * Reads and writes employee work-history rows in HR_WorkExperience, joined to System_Users for the
 * registering user's name. findByUserID filters by one user ID, and Query appends a caller
 * condition after 'Where 1=1'. Save builds one INSERT or UPDATE from a delimited key-value string,
 * and Delete removes a comma list of IDs. The add, update and delete methods put values on the
 * inherited Parameters and then call base.submit.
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
	/// Experience 的数据业务逻辑类。
	/// 表:HR_WorkExperience - 员工个人档案之工作经历
	/// </summary>
	public class Experience : BusinessBase
	{
		#region 构造

		public Experience() : base("HR_WorkExperience")
		{
		
		}
		#endregion

		#region 按条件查询

		public DataTable findByUserID(string userId)
		{
			// The FROM text ends in a space rather than a newline, which keeps it apart from the
			// JOIN appended next.
			string strSql = " SELECT  A.*,D.UserName AS RegisterPersonName  FROM  HR_WorkExperience A WITH(NOLOCK) ";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
			// A null or empty userId adds no WHERE clause and returns all users' rows. Quotes are
			// doubled so the value stays inside the literal.
			if (null != userId && !userId.Equals(""))
			{
				strSql = strSql + " WHERE A.userId = '" + userId.Replace("'", "''") + "'";
			}
			DataTable dataTable = new DataTable();
			DataSource.Query(strSql,null,dataTable);
			return dataTable;
		}
		public override int findAll()
		{
			return base.submit(OperatorType.query);
		}
		public DataTable Query(string Condition)
		{
            string strSql = " SELECT  A.*,D.UserName AS RegisterPersonName  FROM  HR_WorkExperience A WITH(NOLOCK) ";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";

            strSql += " Where 1=1 \n";
            // A null Condition passes this check and concatenates as empty text, so null and ""
            // both return every row. Otherwise the text must begin with AND.
            if (Condition != "")
            {
                strSql += Condition;
            }
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, null, dataTable);
            return dataTable;
		}
		public ReturnCode Save(string SaveString)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			
			try
			{
				string[] Stra;
				string temp = SaveString;
				// Only the part before the first 'ζ' is turned into the column map.
				Stra = temp.Split('ζ');
				Hashtable tempTable = PublicFunction.Str2HashTable(Stra[0]);
				// A present ID selects UPDATE. The ID is taken out of the map so it is used only
				// as the row key.
				if (tempTable["ID"] != null)
				{
					Int64 intID = PublicFuction.CNullToInt64(tempTable["ID"]);
					tempTable.Remove("ID");
                    // On update, the register stamps are replaced with the editing user and the
                    // current time, so they show the last save rather than the creation. Add
                    // throws if the map already holds these keys.
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetUpdateSql(tempTable, "HR_WorkExperience", intID));
				}
				else
				{
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetInsertSql(tempTable, "HR_WorkExperience"));
				}
				
				// The statement is run only when text was built, and otherwise the fresh
				// ReturnCode is returned.
				if (strSqlTotle.Length > 0) tempRet = DataSource.Execute(strSqlTotle.ToString(),null);
			}
			catch (Exception exec)
			{
				// Exceptions are turned into Code -100 with the exception message.
				tempRet.Code = -100;
				tempRet.Summary = exec.Message;
			}
			return tempRet;
		}

		public ReturnCode Delete(string ID)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			// IDs are normalized by JoinIds, so "'4','5'" becomes "4,5".
			strSqlTotle.Append("Delete From HR_WorkExperience Where ID in(" + JoinIds(ID) + ")");
			tempRet=DataSource.Execute(strSqlTotle.ToString(),null);
			return tempRet;
		}

		private static string JoinIds(string ID)
		{
			StringBuilder ids = new StringBuilder();
			foreach (string part in ID.Split(','))
			{
				if (ids.Length > 0) ids.Append(',');
				// Spaces are trimmed before quotes, so " '6' " yields 6.
				ids.Append(PublicFuction.CNullToInt64(part.Trim().Trim('\'')).ToString());
			}
			return ids.ToString();
		}

		#endregion 按条件查询

		#region add/update/delete 数据记录
		/// <summary>
		/// 按表字段添加记录
		/// </summary>
		public int add(string userID, string workDate, string dept, string job, string remark, string fireReason, string registerPerson)
		{
		
		
			// userID and registerPerson are always added, but each optional field only when it is
			// non-null. registerDateTime comes from the current time.
			Parameters.addParameter("@userID",userID);
			if (null != workDate) Parameters.addParameter("@workDate",workDate);
			if (null != dept) Parameters.addParameter("@dept",dept);
			if (null != job) Parameters.addParameter("@job",job);
			if (null != remark) Parameters.addParameter("@remark",remark);
			if (null != fireReason) Parameters.addParameter("@fireReason",fireReason);
			Parameters.addParameter("@registerPerson",registerPerson);
			Parameters.addParameter("@registerDateTime",PublicFuction.CDateToStr(DateTime.Now));
			return base.submit(OperatorType.insert,LoggerType.Insert);
		}
		/// <summary>
		/// 按条件删除记录
		/// </summary>
		public int delete(long Id)
		{
		
			// The condition is built from the long, so it reads, for example, ID=17.
			Parameters.addConditions("AND","ID="+Convert.ToString(Id));
			return base.submit(OperatorType.delete);
		}
		/// <summary>
		/// 按条件更新记录
		/// </summary>
		public int update(string workDate, string dept, string job, string remark, string fireReason, string Id)
		{
		
		
			if (null != workDate) Parameters.addParameter("@workDate",workDate);
			if (null != dept) Parameters.addParameter("@dept",dept);
			if (null != job) Parameters.addParameter("@job",job);
			if (null != remark) Parameters.addParameter("@remark",remark);
			if (null != fireReason) Parameters.addParameter("@fireReason",fireReason);
		
			// Id is converted by CNullToInt64 before it goes into the condition, and only the
			// non-null fields get parameters.
			Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(Id).ToString());
			return base.submit(OperatorType.update,LoggerType.Insert);
		}
		#endregion add/update/delete 数据记录
	}
}
