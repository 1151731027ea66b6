/*
 * Reads and writes HR_SalaryOperateLog entries that track salary calculation batches for the
 * current user, COSystemLib.Ado.SystemUsers.UserID. Query runs a select with a caller-supplied
 * condition fragment, and the Is… checks build on it to test for Status 1 (being calculated) or
 * Status 1 or 2 (editable) entries. Save writes an UPDATE when an ID is given and an INSERT
 * otherwise. SetLastOperateLog moves the user's Status 1 entries back to 0.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using COSystemLib.Base;
using System.Text;
using System.Collections;

namespace HumanResourceLib.Salary
{
	/// <summary>
	/// [工资操作记录]
	/// </summary>
	public class OperateLog:COSystemLib.BusinessBase 
	{
		/// <summary>
		/// The table name passed here is what Save reads back as this.TableName.
		/// </summary>
		public OperateLog():base("HR_SalaryOperateLog")
		{
		}
		/// <summary>
		/// 查询[工资操作记录]
		/// </summary>
		/// <param name="Condition">查询条件</param>
		/// <returns>DataTable</returns>
		public DataTable Query(string Condition)
		{
			// Condition is appended verbatim after "Where 1=1", so it must begin with " And". An
			// empty condition returns every row; results always come newest ID first.
			string commandText="Select A.* From HR_SalaryOperateLog A WITH(NOLOCK) Where 1=1 ";
			commandText+=Condition;
			commandText+=" Order By ID Desc ";
			System.Data.DataTable dt=new DataTable();
			COSystemLib.DataSource.Query(commandText,null,dt);
			return dt;
		}
		/// <summary>
		/// 检查是否有工资数据
		/// </summary>
		/// <returns></returns>
		public bool IsEditTempData()
		{
			// True when the current user has any row in HR_SalaryTotalTemp.
			string commandText="Select Top 1 1 From HR_SalaryTotalTemp WITH(NOLOCK) Where CreateUserID="+COSystemLib.Ado.SystemUsers.UserID;
			System.Data.DataTable dt=new DataTable();
			COSystemLib.DataSource.Query(commandText,null,dt);
			if(dt.Rows.Count>0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 将当前用户的计算中状态还原
		/// </summary>
		/// <returns></returns>
		public COSystemLib.Base.ReturnCode SetLastOperateLog()
		{
			COSystemLib.Base.ParameterList PL=new ParameterList();
			PL.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,COSystemLib.Ado.SystemUsers.UserID);
			// Resets Status 1 to 0 for the current user's entries and stamps SaveTime.
			string commandText="Update HR_SalaryOperateLog Set [Status]=0,SaveTime=GETDATE() Where [Status]=1 And UserID=@UserID \n";
			COSystemLib.Base.ReturnCode rc=COSystemLib.DataSource.Execute(commandText,PL);
			PL.clareParameters ();
			return rc;
		}
		/// <summary>
		/// 是否有正在计算的操作记录
		/// </summary>
		/// <returns></returns>
		public bool IsAddExists()
		{
			string Condition=" And A.Status=1 And A.UserID="+COSystemLib.Ado.SystemUsers.UserID;
			System.Data.DataTable dt=this.Query(Condition);
			if(dt.Rows.Count>0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 修改用查询是否存在等待修改的工资批
		/// </summary>
		/// <param name="GUID"></param>
		/// <returns></returns>
		public bool IsEditExists(string GUID)
		{
			// A null GUID is treated as empty. Doubling single quotes keeps the GUID inside one
			// string literal.
			string Condition=" And A.Status IN(1,2) And A.GUID='"+(GUID ?? "").Replace("'","''")+"'";
			System.Data.DataTable dt=this.Query(Condition);
			if(dt.Rows.Count>0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 是否有正在计算的操作记录
		/// </summary>
		/// <returns></returns>
		public bool IsExists(string GUID)
		{
			string Condition=" And A.Status=1 And A.GUID='"+(GUID ?? "").Replace("'","''")+"' ";
			System.Data.DataTable dt=this.Query(Condition);
			if(dt.Rows.Count>0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 根据传入的值保存或修改信息
		/// </summary>
		/// <param name="SaveString"></param>
		/// <returns></returns>
		public COSystemLib.Base.ReturnCode Save(string SaveString )
		{
			COSystemLib.Base.ReturnCode rc=new COSystemLib.Base.ReturnCode();
			System.Text.StringBuilder  SbSql = new System.Text.StringBuilder();
			try
			{
				System.Collections.Hashtable SaveHt=COSystemLib.Base.PublicFunction.Str2HashTable(SaveString);
				// With an ID the row is updated, and ID is removed from the column set first so it
				// is not written as a column. Without one, every parsed key becomes an insert
				// column.
				if(SaveHt["ID"]!=null)
				{
					long Id=COSystemLib.Base.PublicFuction.CNullToInt64(SaveHt["ID"]);
					SaveHt.Remove("ID");
					SbSql.Append ("Declare @ID bigint \n");
					SbSql.Append ("Select @ID="+Id+" \n");
					SbSql.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(SaveHt,this.TableName,Id));
				}
				else
				{
					SbSql.Append(COSystemLib.Base.PublicFunction.GetInsertSql(SaveHt,this.TableName));
				}
				if(SbSql.Length>0)
					rc=COSystemLib.DataSource.Execute (SbSql.ToString (),null);
			}
			catch(Exception ex)
			{
				// Any exception is reported as Code -100 with its message instead of being thrown.
				rc.Code=-100;
				rc.Summary=ex.Message;
			}
			return rc;
		}
		/// <summary>
		/// 添加、修改[工资操作记录]
		/// </summary>
		/// <param name="ht">
		/// 包含表列名称的哈希表
		///			<para>列     "ID"       不能为NULL  数据类型 bigint(修改将包含的列，新增的话不能包含此列)</para>
		///			<para>列     "CreateUserID" 不能为NULL  数据类型 bigint</para>
		///			<para>列     "CreateTime" 不能为NULL  数据类型 datetime</para>
		///			<para>列     "LogType"  不能为NULL  数据类型 int</para>
		///			<para>列     "Status"   不能为NULL  数据类型 int</para>
		///			<para>列     "SaveTime" 不能为NULL  数据类型 datetime</para>
		///			<para>列     "Memo"     可以为NULL  数据类型 nvarchar(150)</para>
		///			<para>列     "Year"     可以为NULL  数据类型 nvarchar(4)</para>
		///			<para>列     "Month"    可以为NULL  数据类型 nvarchar(2)</para>
		/// </param>
		/// <returns></returns>
		public COSystemLib.Base.ReturnCode Save(System.Collections.Hashtable ht)
		{
			COSystemLib.Base.ReturnCode rc=new COSystemLib.Base.ReturnCode ();
			System.Text.StringBuilder  SbSql = new System.Text.StringBuilder();
			// Missing UserID and Status default to the current user and 1, which marks the batch
			// as being calculated. The caller's hashtable is changed.
			if(ht["UserID"]==null)
				ht.Add ("UserID",COSystemLib.Ado.SystemUsers.UserID);
			if(ht["Status"]==null)
				ht.Add ("Status",1);
			try
			{
				if(ht["ID"]!=null)
				{
					long Id=COSystemLib.Base.PublicFuction.CNullToInt64(ht["ID"]);
					ht.Remove("ID");
					SbSql.Append ("Declare @ID bigint \n");
					SbSql.Append ("Select @ID="+Id+" \n");
					SbSql.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht,this.TableName,Id));
				}
				else
				{
					// The insert runs only if no row has this GUID, so saving the same batch twice
					// creates one row and no error. A missing GUID is compared as an empty string.
					SbSql.Append("\nIF Not Exists(Select 1 From HR_SalaryOperateLog Where GUID='"+Convert.ToString(ht["GUID"]).Replace("'","''")+"')\n" );
					SbSql.Append("Begin \n");
					SbSql.Append(COSystemLib.Base.PublicFunction.GetInsertSql(ht,this.TableName));
					SbSql.Append("\nEnd\n");
				}
			if(SbSql.Length>0)
				rc=COSystemLib.DataSource.Execute (SbSql.ToString (),null);
			}
			catch(Exception ex)
			{
				rc.Code=-100;
				rc.Summary=ex.Message;
			}
			return rc;

		}
	}
}
