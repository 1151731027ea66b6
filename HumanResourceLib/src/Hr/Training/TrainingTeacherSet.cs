/*
 * Maintains trainer records in Hr_TrainingTeacher. Query and findA return teachers joined to their
 * photo row in System_File, with text labels for IsIn and IsTop. Add and Edit build one
 * transaction batch from a Hashtable of column names to values, set TopTime from IsTop, and then
 * set FileID on the session user's System_File rows whose FileID is at or below 0. QuoteName
 * brackets the column names for both, and CheckTeacher tests whether any listed user already has a
 * teacher row.
 */
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;


namespace Hr.Training
{
	public class TrainingTeacherSet : COSystemLib.BusinessBase
	{
		public TrainingTeacherSet()
			: base("HR_TrainingTeacher")
		{
		}
		public DataTable Query(string Conditon)
		{
			// LecturerLevelName comes from the parameter values of one type, matched on
			// A.LecturerLevel. Conditon is appended after "Where 1=1" and must start with a
			// connective.
			string sqlStr = " Select A.* ,B.*,sp.ParamValueName as LecturerLevelName,\n CASE IsIn \n WHEN 1 THEN '是' ELSE '否' \n END AS IsInStr, \n CASE IsTop \n WHEN 1 THEN '推荐' ELSE '未推荐' \n END AS IsTopStr \n From Hr_TrainingTeacher A with(nolock)  Left Join System_File B with(nolock) On A.PhotoFileID=B.FileID \n Left Join System_Paramvalue sp with(nolock) On sp.ParamTypeID='1040051600' and A.LecturerLevel=sp.ParamValue \n Where 1=1 \n";
			if (Conditon != null)
				sqlStr = sqlStr + Conditon;
			sqlStr = sqlStr + "  Order by A.TeacherID ";
			DataTable myTable = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, null, myTable);
			return myTable;
		}
		public COSystemLib.Base.ReturnCode Add(Hashtable ht)
		{
			StringBuilder col = new StringBuilder();
			StringBuilder val = new StringBuilder();
			string sql = "Begin Transaction \nINSERT INTO Hr_TrainingTeacher( \n";
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			int IsTop = 0;
			int FileID = 0;
			// Each column and its value are appended in the same pass, so their order matches even
			// though Hashtable enumeration order is unspecified. Non-empty values become quoted
			// literals escaped by CStrToSqlStr; empty ones become NULL.
			while (myEnumerator.MoveNext())
			{
				col.Append(QuoteName(COSystemLib.Base.PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString())) + ",");
				if (!myEnumerator.Value.ToString().Equals(""))
				{
					val.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
				}
				else
				{
					val.Append("NULL,");
				}
				// Only an IsTop value of exactly "1" sets a top time. A missing IsTop key leaves
				// IsTop at 0.
				if (myEnumerator.Key.ToString() == "IsTop")
				{
					if (myEnumerator.Value.ToString().Replace("'", "''") == "1")
					{
						IsTop = 1;
					}
					else
					{
						IsTop = 0;
					}
				}
				if (myEnumerator.Key.ToString() == "PhotoFileID")
					FileID = COSystemLib.Base.PublicFuction.CNullToInt(myEnumerator.Value.ToString());
			}
			// TopTime is always added here, so the Hashtable must not also carry a TopTime key, or
			// the column would be listed twice.
			if (IsTop == 1)
			{
				col.Append("[TopTime],");
				val.Append("'" + System.DateTime.Now.ToString() + "',");
			}
			else
			{
				col.Append("[TopTime],");
				val.Append("null,");
			}
			if (!col.ToString().Equals(""))
			{
				// Substring drops the trailing comma left by the last appended column and value.
				sql = sql + col.ToString().Substring(0, col.ToString().Length - 1) + "\n)Values(\n" + val.ToString().Substring(0, val.ToString().Length - 1) + ")\n";
			}
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			// System_File rows created by the session user with FileID at or below 0 receive the
			// PhotoFileID value, which is 0 when no PhotoFileID key was given. Session["UserID"]
			// must be set.
			sql = sql + "Update System_File Set FileID=" + FileID + " Where CreateUserID=@CreateUserID And FileID<=0 \n ";
			prmStr.addParameter("@CreateUserID", SqlDbType.VarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
			sql = sql + "Commit Transaction";
			ReturnCode rc = new ReturnCode();
			rc = COSystemLib.DataSource.Execute(sql, prmStr);
			return rc;
		}
		public COSystemLib.Base.ReturnCode Edit(Hashtable ht, string ID)
		{
			StringBuilder val = new StringBuilder();
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			string sql = "Begin Transaction \n";
			sql = sql + "Update Hr_TrainingTeacher Set ";
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
			int IsTop = 0;
			int FileID = 0;
			while (myEnumerator.MoveNext())
			{
				// Each key becomes "[key]=" followed by a quoted value with single quotes doubled,
				// or Null when the value is blank after trimming.
				val.Append("\n " + QuoteName(myEnumerator.Key.ToString()) + "=");
				if (myEnumerator.Key.ToString() == "IsTop")
				{
					if (myEnumerator.Value.ToString().Replace("'", "''") == "1")
					{
						IsTop = 1;
					}
					else
					{
						IsTop = 0;
					}
				}
				if (!myEnumerator.Value.ToString().Trim().Equals(""))
				{
					val.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");
				}
				else
				{
					val.Append("Null,");
				}
				if (myEnumerator.Key.ToString() == "PhotoFileID")
					FileID = COSystemLib.Base.PublicFuction.CNullToInt(myEnumerator.Value.ToString());
			}
			if (IsTop == 1)
			{
				val.Append("\n [TopTime]=");
				val.Append("'" + System.DateTime.Now.ToString() + "',");
			}
			else
			{
				val.Append("\n [TopTime]=");
				val.Append("null,");
			}
			if (!val.ToString().Equals(""))
			{
				// The update is limited to the row whose TeacherID equals ID.
				sql = sql + val.ToString().Substring(0, val.ToString().Length - 1) + " \n Where TeacherID=@TeacherID \n";
				prmStr.addParameter("@TeacherID", SqlDbType.VarChar, 50, ID);
			}
			sql = sql + "Update System_File Set FileID=" + FileID + " Where CreateUserID=@CreateUserID And FileID<=0 \n ";
			prmStr.addParameter("@CreateUserID", SqlDbType.VarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
			sql = sql + "Commit Transaction";
			ReturnCode rc = new ReturnCode();
			rc = COSystemLib.DataSource.Execute(sql, prmStr);
			// An operation log entry is written only when the batch returns a positive Code and
			// the Hashtable carries TeacherName.
			if (rc.Code > 0 && ht["TeacherName"] != null)
				new COSystemLib.Ado.SystemOperationLog().add("修改讲师为:" + ht["TeacherName"].ToString() + ",讲师编号:" + ID);
			return rc;
		}

		private static string QuoteName(string name)
		{
			// A null name becomes "[]", and each ']' is doubled so the name stays one identifier;
			// for example, "a]b" gives "[a]]b]".
			return "[" + (name ?? "").Replace("]", "]]") + "]";
		}

		public DataTable findA()
		{
			string sqlStr = " Select Hr_TrainingTeacher.*,System_File.*, \nCASE IsIn \nWHEN 1 THEN '是' ELSE '否' \nEND AS IsInStr, \nCASE IsTop \nWHEN 1 THEN '是' ELSE '否' \nEND AS IsTopStr \nFrom Hr_TrainingTeacher Left Join System_File \nOn Hr_TrainingTeacher.PhotoFileID = System_File.FileID";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, null, dt);
			return dt;
		}
		public bool CheckTeacher(string TeacherID)
		{
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			string[] ids = (TeacherID ?? "").Split(',');
			string idList = "";
			for (int i = 0; i < ids.Length; i++)
			{
				idList = idList + (i > 0 ? "," : "") + "@UserID" + i;
				prmStr.addParameter("@UserID" + i, SqlDbType.VarChar, 50, ids[i]);
			}
			// Returns true when any listed UserID already has a teacher row. Ids are bound as
			// @UserID0, @UserID1 and so on, and a null TeacherID yields one empty parameter.
			string sqlStr = " select 1 from Hr_TrainingTeacher WITH(NOLOCK)  where UserID in (" + idList + ") ";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
			if (dt.Rows.Count > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
