/*
 * Keeps the set of users listed in HR_WorkCheckUsers. Query only returns entries whose user
 * belongs to a department the current SystemUsers.UserID has rights over, because of its inner
 * join on System_UserDepartmentRight. Add inserts the given users, skipping unknown ones and ones
 * already present, and reports how many it added. Del first reads the names of the rows through
 * Query to write an operation-log entry, then deletes by ID, so rows outside the caller's
 * department rights are deleted without being named in the log.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    ///  考勤员
    /// </summary>
    public class WorkCheckUsers : BusinessBase
    {
        public WorkCheckUsers()
            : base("HR_WorkCheckUsers")
        {
        }

        /// <summary> 
        /// 查询考勤员表形成datatable 
        /// </summary> 
        /// <param name="Condition"></param> 
        /// <returns></returns> 
        public DataTable Query(string Condition)
        {
            // The P, f and g parameter joins are used only in the ORDER BY. The inner join with DR
            // drops users outside the current user's department rights.
            string strSql = @" SELECT A.*,B.UserName,C.DepartmentID,C.DepartmentName,
 C.AncestorName,U.UserName AS CreateUserName
 FROM HR_WorkCheckUsers A WITH(NOLOCK)
 LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID
 LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON B.DepartmentID=C.DepartmentID
 LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID=U.UserID
 Left join System_ParamValue P WITH(NOLOCK) on B.Post = P.ParamValue and P.ParamTypeId='30'
 left join system_paramvalue f WITH(NOLOCK) on B.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g WITH(NOLOCK) on B.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And B.DepartmentID=DR.DepartmentID 
 where 1=1 
";

            // Condition is appended as is after "where 1=1", so it must start with AND/OR; null
            // adds nothing.
            if (Condition != null) strSql += Condition;

            strSql += " Order By C.OrderStr,P.OrderId,f.OrderID,g.OrderID,B.OrderID,B.workDate ";

            DataTable UserTable = new DataTable();
            DataSource.Query(strSql, null, UserTable);
            return UserTable;
        }

        public ReturnCode Add(string UserID)
        {
            string strSql;
            // The table variable keeps only IDs that exist in System_Users and are not yet in
            // HR_WorkCheckUsers. For "3,4,5" with 4 already present, it inserts 3 and 5 and the
            // final SELECT returns 2.
            strSql = @"Declare @Table Table(UserID bigint) 
Insert Into @Table(UserID)
Select D.UserID From System_Users D WITH(NOLOCK) Where D.UserID IN(" + PublicFuction.FormatIN(UserID) + @") 
And Not Exists(Select 1 From HR_WorkCheckUsers W WITH(NOLOCK) Where W.UserID=D.UserID ) 
Insert Into HR_WorkCheckUsers(UserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate) 
Select UserID," + SystemUsers.UserID + @",GetDate()," + SystemUsers.UserID + @",GetDate() From @Table 
Select Count(*) C From @Table ";

            DataTable InsertTable = new DataTable();
            DataSource.Query(strSql, null, InsertTable);
            ReturnCode r = new ReturnCode();
            // The final SELECT always yields one row when the batch runs, so an empty result means
            // the query produced nothing; that case reports -100.
            if (InsertTable.Rows.Count > 0)
            {
                r.Code = ReturnCode.Success;
                r.Summary = "成功设置" + InsertTable.Rows[0][0].ToString() + "个考勤员";
            }
            else
            {
                r.Code = -100;
            }
            return r;
        }

        public ReturnCode Del(string ID)
        {
            string sql = "";
            string UserList = "";

            // The names are read before the delete, while the rows still exist.
            DataTable HasWorkCheckUserTable = Query(" AND A.ID in(" + PublicFuction.FormatIN(ID) + ")");

            string userListname = "";

            if (HasWorkCheckUserTable.Rows.Count > 0)
            {
                for (int i = 0; i < HasWorkCheckUserTable.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        UserList += HasWorkCheckUserTable.Rows[i]["UserName"].ToString();
                    }
                    else
                    {
                        UserList += "," + HasWorkCheckUserTable.Rows[i]["UserName"].ToString();
                    }
                }

                // The log insert is built only when some rows were found. Single quotes in the
                // names and the host address are doubled because they are placed inside SQL
                // literals.
                userListname = " INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID)"
                                + "Select " + SystemUsers.UserID.ToString() + ",'删除考勤员,姓名:" + UserList.Replace("'", "''") + "',GETDATE(),'" + SystemUsers.UserHostAddress.ToString().Replace("'", "''") + "','10401512'";
            }
            sql = userListname;

            // The log insert, if any, and the delete go to the server as one batch, log first.
            sql += @"Delete HR_WorkCheckUsers Where ID IN(" + PublicFuction.FormatIN(ID) + @") ";

            return DataSource.Execute(sql);
        }
    }
}
