/*
 * Reads and writes employee family-member rows in HR_FamilyInfo. The queries compute Age from
 * Birthday when one is set, fall back to the stored Age otherwise, and add the registering user's
 * name and a bank name from a parameter lookup. GetFamilyBirthdayByUserID narrows the rows to
 * birthdays inside a reminder window taken from System_WakeSetup for the current user's roles.
 * Save, Delete and the add, update and delete methods write the table the same way as the sibling
 * record classes.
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
	/// FamilyInfo 的数据业务逻辑类。
	/// 表:HR_FamilyInfo - 员工个人档案之家庭成员
	/// </summary>
	public class FamilyInfo : BusinessBase
	{
		#region 构造

		public FamilyInfo() : base("HR_FamilyInfo")
		{
		
		}
		#endregion

		#region 按条件查询
		
		public DataTable findByUserID(string userId)
		{
            // Age subtracts calendar years only, so a member born late in one year counts a year
            // older from the first day of the next, even before the birthday itself. CONVERT makes
            // the computed number text.
            string strSql = " SELECT  A.ID,A.UserID,A.MemberName,A.Relation,CASE WHEN A.Birthday IS NOT NULL THEN CONVERT(VARCHAR(30), DATEPART(YEAR,GETDATE())-DATEPART(YEAR,A.Birthday)) ELSE A.Age END Age"
                + ",A.WorkDep,A.Phone,A.Mobile,A.RegisterPerson,A.RegisterDateTime,A.Birthday,P.ParamValueName AS BankName,A.BankCode,A.Bank, D.UserName AS RegisterPersonName,A.Addresss,A.ZipCode FROM HR_FamilyInfo A WITH(NOLOCK) ";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
            // A LEFT JOIN, so a row whose Bank has no parameter match still returns, with BankName
            // null.
            strSql += " LEFT JOIN System_ParamValue P WITH(NOLOCK) ON A.Bank = P.ParamValue and P.ParamTypeID='29' \n";
			// A null or empty userId returns every family row, and quotes are doubled otherwise.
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
		/// <summary>
		/// 获取用户员工家庭生日信息
		/// </summary>
		/// <param name="userId">用户编码/多个用户以','隔开</param>
		/// <returns>用户员工家庭生日数据结果集</returns>
		public DataTable GetFamilyBirthdayByUserID(string userId)
		{
			// Each birthday is moved into the current year by adding the year difference, then
			// kept when it falls inside the window from the single row B. TimeType '1' keeps the
			// current week, '2' the current month, and '0' or null keeps 0 to BeForeDays days
			// ahead, so a birthday already past this year is dropped. B is the newest WakeType
			// '50' setup whose Roles match one of the current user's roles, or else the newest
			// overall. If there is no setup row, B's columns are null and no row passes.
			string strSql = " SELECT  A.ID,A.UserID,A.MemberName,A.Relation,CASE WHEN A.Birthday IS NOT NULL THEN CONVERT(VARCHAR(30), DATEPART(YEAR,GETDATE())-DATEPART(YEAR,A.Birthday)) ELSE A.Age END Age"
				+ ",A.WorkDep,A.Phone,A.Mobile,A.RegisterPerson,A.RegisterDateTime,A.Birthday,D.UserName AS RegisterPersonName,A.Addresss,A.ZipCode FROM HR_FamilyInfo A WITH(NOLOCK) "
				+ " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n"
				+ " Left Join ( \n"
				+ "\t        Select top 1 BeForeDays ,TimeType FROM System_WakeSetup Where ID IN( \n"
				+ "\t\t\t    Select ID From (Select top 1 ID From System_WakeSetup Where WakeType='50'  And Roles IN (Select Convert(varchar(20),RoleID) From System_RoleUser Where UserID=" + SystemUsers.UserID + " )  Order By ID Desc) R1  \n"
				+ "\t\t\t\tUNION\n"
				+ "\t\t\t\tSelect ID From (Select top 1 ID From System_WakeSetup Where WakeType='50'  Order By ID Desc) R2 \n"
				+ "\t\t\t) Order By CASE WHEN Roles IN (Select Convert(varchar(20),RoleID) From System_RoleUser Where UserID=" + SystemUsers.UserID + " ) THEN 0 ELSE 1 END, ID Desc\n"
				+ "\t\t) B On 1=1  \n"
				+ "\t\tWhere CASE WHEN A.Birthday IS NULL THEN 0 \n" //无生日信息则返回假
				+ "             WHEN((DATEDIFF(week,GetDate(),DATEADD(year,(Year(GetDate())-Year(A.Birthday)),A.Birthday))=0 And B.TimeType='1') \n" //按周
				+ "                 or (DATEDIFF(month,GetDate(),DATEADD(year,(Year(GetDate())-Year(A.Birthday)),A.Birthday))=0 And B.TimeType='2') \n" //按月
				+ "                 or (DATEDIFF(day,GetDate(),DATEADD(year,(Year(GetDate())-Year(A.Birthday)),A.Birthday)) BETWEEN 0 And  B.BeForeDays And IsNull(B.TimeType,'0')='0')) THEN 1 \n" //按天
				+ "             ELSE 0 END = 1 ";
			// userId may hold several IDs separated by commas. The whole text is passed to
			// dbo.f_splitstr with ',' and matched against its F1 column. The filter is added with
			// 'and' because the birthday test has already opened the WHERE, and a null or empty
			// userId adds no user filter.
			if (null != userId && !userId.Equals(""))
			{
				strSql = strSql + " and A.userId in(SELECT F1 FROM dbo.f_splitstr('" + userId.Replace("'", "''") + "',','))";
			}
			DataTable dataTable = new DataTable();
			DataSource.Query(strSql, null, dataTable);
			return dataTable;
		}
		public DataTable Query(string Condition)
		{
            string strSql = " SELECT  A.ID,A.UserID,A.MemberName,A.Relation,CASE WHEN A.Birthday IS NOT NULL THEN CONVERT(VARCHAR(30), DATEPART(YEAR,GETDATE())-DATEPART(YEAR,A.Birthday)) ELSE A.Age END Age"
                + ",A.WorkDep,A.Phone,A.Mobile,A.RegisterPerson,A.RegisterDateTime,A.Birthday,P.ParamValueName AS BankName,A.BankCode,A.Bank, D.UserName AS RegisterPersonName,A.Addresss,A.ZipCode FROM HR_FamilyInfo A WITH(NOLOCK) ";
            strSql += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";

            strSql += " LEFT JOIN System_ParamValue P WITH(NOLOCK) ON A.Bank = P.ParamValue and P.ParamTypeID='29' \n";
            strSql += " Where 1=1 \n";
            // Condition.Equals throws when Condition is null. An empty Condition returns all rows,
            // and a non-empty one must begin with AND after 'Where 1=1'.
            if (!Condition.Equals(""))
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
				Stra = temp.Split('ζ');
				Hashtable tempTable = PublicFunction.Str2HashTable(Stra[0]);
				// With an ID, the row is updated and the ID is used only as the key. Without one,
				// a new row is inserted.
				if (tempTable["ID"] != null)
				{
					Int64 intID = PublicFuction.CNullToInt64(tempTable["ID"]);
					tempTable.Remove("ID");
                    // Both branches stamp RegisterPerson and RegisterDateTime with the current
                    // user and time, so an edit overwrites the creation stamps.
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetUpdateSql(tempTable, "HR_FamilyInfo", intID));
				}
				else
				{
                    tempTable.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    tempTable.Add("RegisterDateTime", DateTime.Now.ToString());
					strSqlTotle.Append(PublicFunction.GetInsertSql(tempTable, "HR_FamilyInfo"));
				}
				
				// Runs the built statement, and its ReturnCode becomes the result.
				if (strSqlTotle.Length > 0) tempRet = DataSource.Execute(strSqlTotle.ToString(),null);
			}
			catch (Exception exec)
			{
				// Exceptions, including a duplicate key added to the map, come back as Code -100
				// with the message.
				tempRet.Code = -100;
				tempRet.Summary = exec.Message;
			}
			return tempRet;
		}

		public ReturnCode Delete(string ID)
		{
			ReturnCode tempRet = new ReturnCode();
			StringBuilder strSqlTotle = new StringBuilder();
			// JoinIds rebuilds the ID list as numbers, so "'1','2'" becomes "1,2".
			strSqlTotle.Append("Delete From HR_FamilyInfo Where ID in(" + JoinIds(ID) + ")");
			tempRet=DataSource.Execute(strSqlTotle.ToString(),null);
			return tempRet;
		}

		/// <summary>
		/// Splits on commas and trims spaces and then single quotes from each part before
		/// converting it with CNullToInt64, keeping order and duplicates.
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
		public int add(string userID, string memberName, string relation, string age, string workDep, string phone, string mobile, string registerPerson)
		{
		
		
			// Age is stored as the text given, while the queries compute it from Birthday when one
			// is set. Null optional fields add no parameter.
			Parameters.addParameter("@userID",userID);
			if (null != memberName) Parameters.addParameter("@memberName",memberName);
			if (null != relation) Parameters.addParameter("@relation",relation);
			if (null != age) Parameters.addParameter("@age",age);
			if (null != workDep) Parameters.addParameter("@workDep",workDep);
			if (null != phone) Parameters.addParameter("@phone",phone);
			if (null != mobile) Parameters.addParameter("@mobile",mobile);
			Parameters.addParameter("@registerPerson",registerPerson);
			Parameters.addParameter("@registerDateTime",PublicFuction.CDateToStr(DateTime.Now));
			return base.submit(OperatorType.insert,LoggerType.Insert);
		}
		/// <summary>
		/// 按条件删除记录
		/// </summary>
		public int delete(long Id)
		{
		
			// The condition is built from the numeric Id, so it reads, for example, ID=3.
			Parameters.addConditions("AND","ID="+Convert.ToString(Id));
			return base.submit(OperatorType.delete);
		}
		/// <summary>
		/// 按条件更新记录
		/// </summary>
		public int update(string memberName, string relation, string age, string workDep, string phone, string mobile, string Id)
		{
		
		
			if (null != memberName) Parameters.addParameter("@memberName",memberName);
			if (null != relation) Parameters.addParameter("@relation",relation);
			if (null != age) Parameters.addParameter("@age",age);
			if (null != workDep) Parameters.addParameter("@workDep",workDep);
			if (null != phone) Parameters.addParameter("@phone",phone);
			if (null != mobile) Parameters.addParameter("@mobile",mobile);
		
			// Id goes through CNullToInt64, and only the non-null member fields are passed as
			// update parameters.
			Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(Id).ToString());
			return base.submit(OperatorType.update,LoggerType.Insert);
		}
		#endregion add/update/delete 数据记录
	}
}
