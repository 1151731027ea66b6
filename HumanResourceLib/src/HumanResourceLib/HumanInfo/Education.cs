/*
 * Reads and writes employee education rows in HR_Education. Both read methods build the same
 * SELECT, which joins parameter lookups for the level and degree names and System_Users for the
 * registering user's name. findByUserID filters by one user, and Query appends a caller-supplied
 * condition after 'Where 1=1'. Save turns a delimited key-value string into one INSERT or UPDATE,
 * stamped with the current user and time, and may put a statement before it that clears the
 * first-degree flag on the user's other rows. Delete removes a comma list of IDs. The add, update
 * and delete methods put values on the inherited Parameters and then call base.submit.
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
	/// Education 的数据业务逻辑类。
	/// 表:HR_Education - 员工个人档案之教育经历
	/// </summary>
	public class Education : BusinessBase
	{
		#region 构造

		public Education() : base("HR_Education")
		{
		
		}
		#endregion

		#region 按条件查询
		
		public DataTable findByUserID(string userId)
		{
            // Both ParamValue joins are LEFT JOINs, so a row whose ChangeLevel or degree has no
            // matching parameter is still returned, with LevelName or degreeName null.
            string strSql = " SELECT  A.*,B.ParamValueName AS LevelName,C.ParamValueName AS degreeName,D.UserName AS RegisterPersonName FROM  HR_Education A WITH(NOLOCK) \n";
            strSql += " LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.ChangeLevel = B.ParamValue AND B.ParamTypeID = 5 \n";
            strSql += " LEFT JOIN System_ParamValue C WITH(NOLOCK) ON A.degree = C.ParamValue AND C.ParamTypeID = 10400535 \n";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";

			// A null or empty userId adds no WHERE clause, so the education rows of every user
			// come back. Single quotes are doubled to keep the value inside the literal, so O'B
			// becomes 'O''B'.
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
            string strSql = " SELECT  A.*,B.ParamValueName AS LevelName,C.ParamValueName AS degreeName,D.UserName AS RegisterPersonName FROM  HR_Education A WITH(NOLOCK) \n";
            strSql += " LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.ChangeLevel = B.ParamValue AND B.ParamTypeID = 5 \n";
            strSql += " LEFT JOIN System_ParamValue C WITH(NOLOCK) ON A.degree = C.ParamValue AND C.ParamTypeID = 10400535 \n";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";

            // 'Where 1=1' lets Condition be appended unchanged, so it must begin with AND, as in '
            // AND A.UserID=5'. A null Condition passes the check but concatenates as empty text,
            // so null and "" both return all rows.
            strSql += " Where 1=1 \n";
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
				// Only the text before the first 'ζ' is used, and anything after it is ignored. If
				// there is no 'ζ', Stra[0] is the whole string.
				Stra = temp.Split('ζ');
				Hashtable tempTable = PublicFunction.Str2HashTable(Stra[0]);
                
                //如果是设置学历学位,则将用户原来的学历学位修改为否
                if (tempTable["IsFirstDegree"].ToString() == "1" && tempTable["UserID"] != null)
                {
                    // When the record is flagged as first degree, all of the user's rows are reset
                    // to 0 first, and the statement appended next writes this row's own flag in
                    // the same batch. The check above calls ToString on
                    // tempTable["IsFirstDegree"], so a map without that key throws, and the catch
                    // turns that into code -100.
                    strSqlTotle.Append("Update HR_Education Set IsFirstDegree=0 Where UserID=" + PublicFuction.CNullToInt64(tempTable["UserID"]).ToString());
                }

				// An ID in the map means an existing row. The ID is removed so it is not written
				// as a column, and it is passed separately as the key to GetUpdateSql.
				if (tempTable["ID"] != null)
				{
					Int64 intID = PublicFuction.CNullToInt64(tempTable["ID"]);
					tempTable.Remove("ID");
                    // Edits overwrite RegisterPerson and RegisterDateTime with the current user
                    // and local time, just as inserts do. Hashtable.Add throws if the map already
                    // holds either key, and the catch handles that.
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetUpdateSql(tempTable, "HR_Education", intID));
				}
				else
				{
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetInsertSql(tempTable, "HR_Education"));
				}
				
				// The reset and the write are sent as one command text, and that call's ReturnCode
				// becomes the result.
				if (strSqlTotle.Length > 0) tempRet = DataSource.Execute(strSqlTotle.ToString(),null);
			}
			catch (Exception exec)
			{
				// Any exception, whether from parsing, map handling or execution, is reported as
				// Code -100 with its message instead of being rethrown.
				tempRet.Code = -100;
				tempRet.Summary = exec.Message;
			}
			return tempRet;
		}

		public ReturnCode Delete(string ID)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			// The IDs are rebuilt as numbers by JoinIds, so "'3','7'" becomes "3,7" inside the IN
			// list.
			strSqlTotle.Append("Delete From HR_Education Where ID in(" + JoinIds(ID) + ")");
			tempRet=DataSource.Execute(strSqlTotle.ToString(),null);
			return tempRet;
		}

		/// <summary>
		/// Splits on commas, trims spaces and then single quotes from each part, and converts it
		/// with CNullToInt64. For example, " '12', 5" yields "12,5". Order and duplicates are kept.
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

		#region add/update/delete 数据记录
		/// <summary>
		/// 按表字段添加记录
		/// </summary>
		public int add(string userID, string graduateSchool, string graduateMajor, string graduateDate, string changeLevel, string foreignLang, string registerPerson)
		{
		
		
			// An optional field adds a parameter only when it is non-null. userID and
			// registerPerson are always added, and registerDateTime is always stamped with the
			// current time.
			Parameters.addParameter("@userID",userID);
			if (null != graduateSchool) Parameters.addParameter("@graduateSchool",graduateSchool);
			if (null != graduateMajor) Parameters.addParameter("@graduateMajor",graduateMajor);
			if (null != graduateDate) Parameters.addParameter("@graduateDate",graduateDate);
			if (null != changeLevel) Parameters.addParameter("@changeLevel",changeLevel);
			if (null != foreignLang) Parameters.addParameter("@foreignLang",foreignLang);
			Parameters.addParameter("@registerPerson",registerPerson);
			Parameters.addParameter("@registerDateTime",PublicFuction.CDateToStr(DateTime.Now));
			return base.submit(OperatorType.insert,LoggerType.Insert);
		}
		/// <summary>
		/// Works like the shorter overload but also takes degree. FileID and FileName are skipped
		/// when they are empty as well as when they are null.
		/// </summary>
		public int add(string userID, string graduateSchool, string graduateMajor, string graduateDate, string changeLevel,string degree, string foreignLang, string registerPerson,string FileID, string FileName)
		{
			Parameters.addParameter("@userID",userID);
			if (null != graduateSchool) Parameters.addParameter("@graduateSchool",graduateSchool);
			if (null != graduateMajor) Parameters.addParameter("@graduateMajor",graduateMajor);
			if (null != graduateDate) Parameters.addParameter("@graduateDate",graduateDate);
			if (null != changeLevel) Parameters.addParameter("@changeLevel",changeLevel);
			if (null != degree) Parameters.addParameter("@degree",degree);
			if (null != foreignLang) Parameters.addParameter("@foreignLang",foreignLang);
            if (null != FileID && !FileID.Equals(String.Empty)) Parameters.addParameter("@FileID", FileID);
            if (null != FileName && !FileName.Equals(String.Empty)) Parameters.addParameter("@FileName", FileName);
			Parameters.addParameter("@registerPerson",registerPerson);
			Parameters.addParameter("@registerDateTime",PublicFuction.CDateToStr(DateTime.Now));
			return base.submit(OperatorType.insert,LoggerType.Insert);
		}
		/// <summary>
		/// 按条件删除记录
		/// </summary>
		public int delete(long Id)
		{
		
			// The long ID is written into the condition as digits, so it reads, for example,
			// ID=42.
			Parameters.addConditions("AND","ID="+Convert.ToString(Id));
			return base.submit(OperatorType.delete);
		}
		/// <summary>
		/// 按条件更新记录
		/// </summary>
		public int update(string graduateSchool, string graduateMajor, string graduateDate, string changeLevel, string foreignLang,string Id)
		{
		
		
			if (null != graduateSchool) Parameters.addParameter("@graduateSchool",graduateSchool);
			if (null != graduateMajor) Parameters.addParameter("@graduateMajor",graduateMajor);
			if (null != graduateDate) Parameters.addParameter("@graduateDate",graduateDate);
			if (null != changeLevel) Parameters.addParameter("@changeLevel",changeLevel);
			if (null != foreignLang) Parameters.addParameter("@foreignLang",foreignLang);
		
			// Id goes through CNullToInt64 before it enters the condition. Only the non-null
			// fields listed above get update parameters.
			Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(Id).ToString());
			return base.submit(OperatorType.update,LoggerType.Insert);
		}
		#endregion add/update/delete 数据记录
	}
}
