/*
 * Reads and maintains welfare items in HR_SalaryWell, per-employee amounts in HR_SalaryUserWell,
 * their adjustment history in HR_SalaryUserWellLog, and a wide summary table HR_SalaryTotalWelfare
 * that has one Money column per item, named after the item's WellName. Most queries build SQL text
 * by joining fixed clauses to a caller-supplied condition fragment, which must start with a
 * connective such as " And" because each base query ends in "Where 1=1". Employee and log queries
 * join department-right tables, and a business-right table when the value read for 10402004
 * converts to 1, keyed on SystemUsers.UserID, so only employees visible to the current user come
 * back. Save keeps the summary table's columns in step with item names. UserSave and UserBatchSave
 * write amounts, log rows and summary cells in one batch, and Del drops the column before removing
 * item and user rows. The add, update and delete methods go through the inherited BusinessBase
 * Parameters and submit instead of hand-built SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// 福利类型
    /// </summary>
    public class Welfare : BusinessBase
    {
        /// <summary>
        /// Hands the fixed name HR_Welfare to BusinessBase; findBySid and findBysid read
        /// base.TableName, and add, update, delete and deleteBySId rely on the inherited Parameters
        /// and submit.
        /// </summary>
        public Welfare()
            : base("HR_Welfare")
        { }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended as raw SQL right after "Where 1=1", so it must begin with a
            // connective; for example " And A.Status=1" gives "Where 1=1 And A.Status=1 Order By
            // A.ID Desc".
            string SqlStr = @"Select A.* From HR_SalaryWell A WITH(NOLOCK) 
 Where 1=1 
";
            // A null or empty Condition appends nothing, so every item row is returned.
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            // The highest ID comes first, which puts the most recently inserted items at the top.
            SqlStr += " Order By A.ID Desc \n";
            DataTable dt = new DataTable();
            // No parameter list is passed because the text has no placeholders; everything is
            // already inlined.
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询所有员工
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryUser(string condition)
        {
            // Builds the FROM clause: {0} is the current user's ID for the department-right join,
            // and {1} is either a business-right inner join or empty, depending on whether the
            // value read for 10402004 converts to 1. HR_SalaryTotalWelfare W is joined but none of
            // its columns are selected, so W exists only for the caller's condition to filter on.
            string UserTable = String.Format(" System_Users A WITH(NOLOCK)\r\n                 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID \r\n                {1}               \r\n                LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\r\n                Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30'\r\n                left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \r\n                left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'\r\n                left join system_paramvalue s WITH(NOLOCK) on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \r\n                left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = '10405009'\r\n                Left Join HR_SalaryTotalWelfare W WITH(NOLOCK) On A.UserID=W.UserID \r\n                 ", SystemUsers.UserID, PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? string.Format("Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID={0} And UB.BusinessID=A.Business ", SystemUsers.UserID) : "");

            string Fields = "";

            // Any row here means one of the current user's roles holds a right on menu 1040052010,
            // and that decides whether names and PostTitle come back in full or masked.
            string sql = @"select * from System_RoleRight sr with(nolock) 
                              inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                              where sr.MenuID='1040052010' and su.UserID=" + SystemUsers.UserID;
            DataTable dtRoleRight = new DataTable();
            DataSource.Query(sql, null, dtRoleRight);
            if (dtRoleRight.Rows.Count > 0)
            {
                // The d, P, f and g ordering columns are repeated in the select list because SQL
                // Server requires ORDER BY items to appear in the select list of a SELECT
                // DISTINCT; A.OrderID and A.workDate are already covered by A.*.
                Fields = @"A.UserName AS Name, A.PostTitle AS Idcard,A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,
                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,                
                 m.ParamValueName as userTypeName,d.OrderStr,P.OrderId,f.OrderID,g.OrderID ";
            }
            else {
                // Masked variant. A two-character UserName keeps its first character plus '*'
                // ("AB" becomes "A*"); any other length keeps the first two plus '*' ("ABC"
                // becomes "AB*"). PostTitle keeps its first 4 and last 4 characters around six
                // asterisks, so an 18-character value shows 8 of its characters.
                Fields = @"CASE WHEN LEN(A.UserName)=2 THEN LEFT(A.UserName,1) + '*' ELSE LEFT(A.UserName,2) +'*' END AS Name, LEFT(A.PostTitle,4) + '******' + RIGHT(A.PostTitle,4) AS Idcard,A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,
                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,                
                 m.ParamValueName as userTypeName,d.OrderStr,P.OrderId,f.OrderID,g.OrderID ";
            }

            // With OrderByType 1, the employee's own OrderID leads; otherwise department order
            // leads and A.OrderID comes after the parameter orders. Both lists end with workDate.
            string OrderBy = HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1 ? "A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate" : "d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            // The placeholders receive fields, FROM clause, the caller's condition (spliced after
            // "Where 1=1") and the order list; Distinct collapses rows repeated by the joins.
            string Sql = "Select Distinct {0} From {1} Where 1=1 {2} Order by {3} Asc";
            Sql = string.Format(Sql, Fields, UserTable, condition, OrderBy);

            DataSource.Query(Sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询所有员工
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable QueryUser(string condition, string MenuID)
        {
            // Same FROM clause as the one-argument overload, except that department visibility
            // comes from the table-valued function F_GetUserDeparetmentRight, called with the menu
            // ID and the current user. A null MenuID becomes empty, and single quotes are doubled
            // so the value stays inside its SQL string literal.
            string UserTable = String.Format(" System_Users A WITH(NOLOCK)\r\n                 Inner Join F_GetUserDeparetmentRight('" + (MenuID ?? "").Replace("'", "''") + "',{0}) DR ON DR.DepartmentID=A.DepartmentID \r\n                {1}               \r\n                LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\r\n                Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30'\r\n                left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \r\n                left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'\r\n                left join system_paramvalue s WITH(NOLOCK) on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \r\n                left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = '10405009'\r\n                Left Join HR_SalaryTotalWelfare W WITH(NOLOCK) On A.UserID=W.UserID \r\n                 ", SystemUsers.UserID, PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? string.Format("Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID={0} And UB.BusinessID=A.Business ", SystemUsers.UserID) : "");

            string Fields = "";

            // Same role check as the other unpaged overload, but against menu 1040200301.
            string sql = @"select * from System_RoleRight sr with(nolock) 
                              inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                              where sr.MenuID='1040200301' and su.UserID=" + SystemUsers.UserID;
            DataTable dtRoleRight = new DataTable();
            DataSource.Query(sql, null, dtRoleRight);
            if (dtRoleRight.Rows.Count > 0)
            {
                // The ordering columns are selected again so that the Distinct query can order by
                // them.
                Fields = @"A.UserName AS Name, A.PostTitle AS Idcard,A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,
                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,                
                 m.ParamValueName as userTypeName,d.OrderStr,P.OrderId,f.OrderID,g.OrderID ";
            }
            else
            {
                // Without the right, only Idcard is masked (first 4 + six asterisks + last 4);
                // Name returns the full UserName, unlike the other unpaged overload.
                Fields = @" A.UserName  AS Name, LEFT(A.PostTitle,4) + '******' + RIGHT(A.PostTitle,4) AS Idcard,A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,
                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,                
                 m.ParamValueName as userTypeName,d.OrderStr,P.OrderId,f.OrderID,g.OrderID ";
            }

            // Same two ordering choices as in QueryUser(condition).
            string OrderBy = HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1 ? "A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate" : "d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            string Sql = "Select Distinct {0} From {1} Where 1=1 {2} Order by {3} Asc";
            // The condition lands after "Where 1=1", so it needs a leading " And".
            Sql = string.Format(Sql, Fields, UserTable, condition, OrderBy);

            DataSource.Query(Sql, null, dt);
            return dt;
        }
        /// <summary>
        ///  查询所有员工
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <returns></returns>
        public DataTable QueryUser(string condition, int PageSize, int PageIndex)
        {
            // Paged overload with the same joins as QueryUser(condition), but there is no role
            // check: Name and Idcard are always returned unmasked.
            string UserTable = String.Format(" System_Users A WITH(NOLOCK)\r\n                 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID \r\n                {1}               \r\n                LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\r\n                Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30'\r\n                left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \r\n                left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'\r\n                left join system_paramvalue s WITH(NOLOCK) on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \r\n                left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = '10405009'\r\n                Left Join HR_SalaryTotalWelfare W WITH(NOLOCK) On A.UserID=W.UserID \r\n                ", SystemUsers.UserID, PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? string.Format("Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID={0} And UB.BusinessID=A.Business ", SystemUsers.UserID) : "");

            // No ordering columns are added to the field list here; the order list is passed
            // separately to Query_Page.
            string Fields = "A.UserName AS Name, A.PostTitle AS Idcard,A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,\r\n                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,\r\n                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,m.ParamValueName as userTypeName ";

            // Same OrderByType switch as the unpaged overloads.
            string OrderBy = HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1 ? "A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate" : "d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            // Query_Page receives the table expression, fields, order, condition, page size and
            // index plus the constant 1, and fills dt through its out parameter; the returned
            // table replaces the one created above.
            DataSource.Query_Page(UserTable, Fields, OrderBy, condition, PageSize, PageIndex, 1, out dt);
            return dt;
        }
        /// <summary>
        /// 查询所有员工
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable QueryUser(string condition, int PageSize, int PageIndex,string MenuID)
        {
            // Paged overload that takes department visibility from F_GetUserDeparetmentRight for
            // the given menu, with MenuID null-guarded and its quotes doubled as in the
            // two-argument overload.
            string UserTable = String.Format(" System_Users A WITH(NOLOCK)\r\n                 Inner Join  F_GetUserDeparetmentRight('" + (MenuID ?? "").Replace("'", "''") + "',{0}) DR ON DR.DepartmentID=A.DepartmentID \r\n                {1}               \r\n                LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\r\n                Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30'\r\n                left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \r\n                left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'\r\n                left join system_paramvalue s WITH(NOLOCK) on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \r\n                left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = '10405009'\r\n                Left Join HR_SalaryTotalWelfare W WITH(NOLOCK) On A.UserID=W.UserID \r\n                ", SystemUsers.UserID, PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? string.Format("Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID={0} And UB.BusinessID=A.Business ", SystemUsers.UserID) : "");

            // This field list has no Name or Idcard aliases at all; callers get UserName and
            // PostTitle only through A.*.
            string Fields = "A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,\r\n                 CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,\r\n                  case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,m.ParamValueName as userTypeName ";

            string OrderBy = HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1 ? "A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate" : "d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            // Paging, order and condition are handled as in the other paged overload.
            DataSource.Query_Page(UserTable, Fields, OrderBy, condition, PageSize, PageIndex, 1, out dt);
            return dt;
        }

        /// <summary>
        /// 查询调整日志
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserWellLog(string Condition)
        {
            // Returns log rows with user, creator, updater, department and item names. IsLast is 1
            // when no log row with a higher ID exists for the same UserID and WellID; for example,
            // with IDs 5 and 9 for one user and item, 5 gets 0 and 9 gets 1, which is the rule
            // DeleteLog enforces. The M inside EXISTS hides the outer M join alias, so m.UserID
            // there refers to the log table.
            string SqlStr = @"Select A.*,
U.UserName,C.UserName CreateUserName,D.DepartmentName,D.AncestorName,D.DepartmentID,W.WellName,M.UserName UpdateUserName, CASE WHEN EXISTS(SELECT 1 FROM HR_SalaryUserWellLog M WITH(NOLOCK) 
            WHERE m.UserID=A.UserID AND M.WellID=A.WellID AND A.ID <M.ID) THEN 0 
        ELSE 1 END AS IsLast 
 From HR_SalaryUserWellLog A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And DR.DepartmentID=U.DepartmentID 
" + (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? "Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID=" + SystemUsers.UserID + " And UB.BusinessID=U.Business \n" : "") + @" Left Join System_Department D WITH(NOLOCK) ON U.DepartmentID=D.DepartmentID 
Left Join HR_SalaryWell W WITH(NOLOCK) ON A.WellID=W.ID 
Left Join System_Users C WITH(NOLOCK) ON A.CreateUserID=C.UserID 
Left Join System_Users M WITH(NOLOCK) ON A.UpdateUserID=M.UserID 
 Where 1=1 
";

            // As in Query, the condition is appended raw after "Where 1=1" and is skipped when
            // null or empty.
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            // The newest adjustment comes first.
            SqlStr += " Order By A.ID Desc \n";
            DataTable dt = new DataTable();
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询调整日志带分页
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserWellLog(string Condition, int PageSize, int PageIndex)
        {
            // Same joins as the unpaged log query, split into a table expression so Query_Page can
            // wrap it; the department and optional business rights are again keyed on the current
            // user.
            string Table = @" HR_SalaryUserWellLog A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And DR.DepartmentID=U.DepartmentID 
" + (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? "Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID=" + SystemUsers.UserID + " And UB.BusinessID=U.Business \n" : "") + @" Left Join System_Department D WITH(NOLOCK) ON U.DepartmentID=D.DepartmentID 
Left Join HR_SalaryWell W WITH(NOLOCK) ON A.WellID=W.ID 
Left Join System_Users C WITH(NOLOCK) ON A.CreateUserID=C.UserID 
Left Join System_Users M WITH(NOLOCK) ON A.UpdateUserID=M.UserID 
";
            // Same select list as the unpaged query, including the IsLast flag computed per row.
            string Fields = @"A.*,
U.UserName,C.UserName CreateUserName,D.DepartmentName,D.AncestorName,D.DepartmentID,W.WellName,M.UserName UpdateUserName, CASE WHEN EXISTS(SELECT 1 FROM HR_SalaryUserWellLog M WITH(NOLOCK) 
            WHERE m.UserID=A.UserID AND M.WellID=A.WellID AND A.ID <M.ID) THEN 0 
        ELSE 1 END AS IsLast 
";
            // A.ID is passed without a direction, unlike the Desc ordering of the unpaged
            // overload.
            string OrderBy = "A.ID \n";

            DataTable dt = new DataTable();
            // Page size and index go straight to Query_Page; the constant 1 matches the other
            // paged calls.
            DataSource.Query_Page(Table, Fields, OrderBy, Condition, PageSize, PageIndex, 1, out dt);
            return dt;
        }


        /// <summary>
        /// 查询(按OrderID,ID排序)
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryOrderBy(string Condition)
        {
            // Only items with Status 1 are returned, ordered by OrderID and then by ID as a
            // tie-breaker for equal OrderID values.
            string SqlStr = @"Select A.* From HR_SalaryWell A WITH(NOLOCK) 
 Where A.Status=1 
";
            // Extra filters are added after the Status test and need a leading " And".
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            SqlStr += " Order By A.OrderID,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询(按OrderID,ID排序)
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryOrderByAll(string Condition)
        {
            // Same ordering as QueryOrderBy, but without the Status filter, so items of every
            // status are included.
            string SqlStr = @"Select A.* From HR_SalaryWell A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            SqlStr += " Order By A.OrderID,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询用户权限内(按OrderID,ID排序)
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserRightOrderBy(string Condition)
        {
            // Limits items to those granted to the current user through HR_SalaryUserWellRight,
            // and only those with Status 1.
            string SqlStr = @"Select A.* From HR_SalaryWell A WITH(NOLOCK) 
Inner Join HR_SalaryUserWellRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.WellID=A.ID 
 Where A.Status=1  
";
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            SqlStr += " Order By A.OrderID,A.ID \n";

            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            // Unlike most queries here, the user ID is bound as a BigInt parameter rather than
            // inlined.
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(SqlStr, paras, dt);
            return dt;
        }
        /// <summary>
        /// 查询用户权限内(按OrderID,ID排序)
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserRightOrderByAll(string Condition)
        {
            // Same right filter as QueryUserRightOrderBy, but items of any status are returned.
            string SqlStr = @"Select A.* From HR_SalaryWell A WITH(NOLOCK) 
Inner Join HR_SalaryUserWellRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.WellID=A.ID 
 Where 1=1  
";
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            SqlStr += " Order By A.OrderID,A.ID \n";

            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            // @UserID is bound the same way as in QueryUserRightOrderBy.
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(SqlStr, paras, dt);
            return dt;
        }
        /// <summary>
        /// 用户福利
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable UserWell(string Condition)
        {
            // Returns per-user amount rows; HR_SalaryWell B is joined only so the condition can
            // filter on item columns, because only A.* is selected. No ORDER BY is applied.
            string SqlStr = @"Select A.* From HR_SalaryUserWell A WITH(NOLOCK) 
               Left join HR_SalaryWell B WITH(NOLOCK) ON B.ID=A.WellID 
               Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable UserTotal(string Condition)
        {
            // Reads the wide summary table, whose column set changes whenever Save adds or renames
            // a column or Del drops one.
            string SqlStr = @"Select A.* From HR_SalaryTotalWelfare A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
                SqlStr += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(SqlStr, null, dt);
            return dt;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            // Builds one T-SQL batch; @WellID and @OldWellName are declared first so both the
            // insert and the update branches can fill them.
            ReturnCode Code = new ReturnCode();
            StringBuilder Sql = new StringBuilder();
            Sql.Append(@"Declare @WellID bigint,@OldWellName varchar(2000) 
");
            try
            {
                // Only the first 'ζ'-separated record is used; the others are ignored.
                string[] records = SaveString.Split('ζ');
                Hashtable H = PublicFunction.Str2HashTable(records[0]);
                // A present ID means update. Otherwise a new item is inserted.
                if (H["ID"] != null)
                {
                    // The old column name is read with its table prefix before the update runs,
                    // because the update may overwrite WellName; reversing these steps would lose
                    // the name to rename from.
                    long ID = PublicFuction.CNullToInt64(H["ID"]);
                    // ID is removed from the hashtable so the generated update does not try to
                    // write the key column.
                    H.Remove("ID");
                    Sql.Append("Select @WellID=" + ID + " \n");
                    Sql.Append("Select @OldWellName='HR_SalaryTotalWelfare.'+QUOTENAME(WellName) From HR_SalaryWell Where ID=@WellID \n");
                    Sql.Append(PublicFunction.GetUpdateSql(H, "HR_SalaryWell", ID));
                }
                else
                {
                    // On insert, @OldWellName stays NULL, so the rename branch below is skipped
                    // and the column-add check runs instead.
                    Sql.Append(PublicFunction.GetInsertSql(H, "HR_SalaryWell"));
                    // SCOPE_IDENTITY returns the identity created by the insert just above in this
                    // scope.
                    Sql.Append("Select @WellID=SCOPE_IDENTITY() \n");
                }
                // Re-reads WellName after the write and compares the old prefixed name with the
                // new one as varbinary, so even a case-only change counts as different and
                // triggers sp_rename. When they match, or for a new item, the column is added as
                // Money with default 0, unless a column of that name already exists, so existing
                // summary rows read 0.
                Sql.Append(@"Declare @WellName varchar(200)
Select @WellName=WellName From HR_SalaryWell Where ID=@WellID 
Declare @QuotedWellName varchar(500)
Select @QuotedWellName=QUOTENAME(@WellName)
if(@OldWellName Is Not Null And Cast(@OldWellName As varbinary(2000))<>Cast(Cast('HR_SalaryTotalWelfare.'+@QuotedWellName As varchar(2000)) As varbinary(2000)))
Begin 
  EXEC  sp_rename   @OldWellName,   @WellName,   'COLUMN '  End 
Else 
Begin 
if Not exists( 
	select 1 from sysobjects a left join sysColumns b on a.id=b.id 
	where a.name='HR_SalaryTotalWelfare' and b.name=@WellName  
) 
 begin 
	exec ('alter table HR_SalaryTotalWelfare  
	add '+@QuotedWellName+' Money default(0)  ') 
end 
end 
");
                // The line is prefixed with "--", so it is only a comment inside the batch and no
                // procedure runs.
                Sql.Append(@"
 --exec HR_Salary_CreateSalaryTemp");
                // The test always passes because the batch already starts with the Declare line.
                if (Sql.Length > 0)
                    Code = DataSource.Execute(Sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the batch, such as an empty SaveString
                // producing an unusable first record, are reported as code -100 with the exception
                // message.
                Code.Code = -100;
                Code.Summary = ex.Message;
            }
            return Code;
        }

        /// <summary>
        /// 用户福利保存
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode UserBatchSave(string Condition, string SaveString)
        {
            // FormatCondition processes the caller's filter, and then a fixed restriction to
            // isDifficulty 1, 2 or 3 and IsSalary 1 is appended.
            Condition = PublicFrame.FormatCondition(Condition);
            Condition += " And A.isDifficulty IN(1,2,3) And A.IsSalary=1 \n";
            StringBuilder Sql = new StringBuilder();
            // The @User table variable collects the IDs of matching employees visible to the
            // current user (department right, plus business right when 10402004 converts to 1).
            // Every later statement in the batch works only on these users.
            Sql.Append(@"Declare @User Table (UserID bigint) 
Insert Into @User(UserID) 
Select A.UserID FROM System_Users A WITH(NOLOCK) 
 LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + " And DR.DepartmentID=A.DepartmentID \n" + (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10402004", "1")) == 1 ? "Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID=" + SystemUsers.UserID + " And UB.BusinessID=A.Business \n" : "") + @" Where 1=1 
");

            // The condition follows "Where 1=1" inside the @User insert, so it filters which
            // employees are affected.
            Sql.Append(Condition);
            ParameterList Paras = new ParameterList();
            // SaveString holds one set of values, the item and the new amount, that is applied to
            // every collected user.
            Hashtable H = PublicFunction.Str2HashTable(SaveString);
            if (H["WellID"] != null)
                Paras.addParameter("@WellID", SqlDbType.BigInt, 0, H["WellID"].ToString());
            if (H["Money"] != null)
                Paras.addParameter("@Money", SqlDbType.Money, 0, H["Money"].ToString());
            // The creator and updater ID comes from the web session's UserID entry, not from
            // SystemUsers.
            Paras.addParameter("@CreateUserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
            // Logs old and new amounts for users who already have a row for the item. StartDate is
            // copied from that user's latest log row for the item (the one with no higher ID), or
            // is 1900-01-01 when there is none. This must run before the update below so that
            // A.Money still holds the old amount.
            Sql.Append(@"Insert Into HR_SalaryUserWellLog(UserID,WellID,OldMoney,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime)
 Select A.UserID,A.WellID,A.Money,@Money,@CreateUserID,IsNull(C.StartDate,'1900-01-01'),@CreateUserID,GETDATE() 
 From HR_SalaryUserWell A 
 LEFT JOIN ( SELECT H.* FROM dbo.HR_SalaryUserWellLog H WITH(NOLOCK) 
             Inner Join @User U ON H.UserID=U.UserID 
              WHERE H.WellID=@WellID AND 
              NOT EXISTS(SELECT 1 FROM HR_SalaryUserWellLog H1 WITH(NOLOCK) WHERE H.UserID=H1.UserID AND H1.WellID=@WellID AND H.ID<H1.ID) 
 ) C ON A.WellID=C.WellID AND A.UserID=C.UserID 
 Where  A.WellID=@WellID And Exists(Select 1 From @User D Where D.UserID=A.UserID ) 
");
            // Overwrites the amount for every collected user who already has a row for the item.
            Sql.Append(@"Update HR_SalaryUserWell Set Money=@Money From HR_SalaryUserWell A Where A.WellID=@WellID And Exists(Select 1 From @User D Where D.UserID=A.UserID ) 
");
            // For users without a row yet, logs only the new amount (OldMoney is not set). It must
            // come before the insert below; otherwise the Not Exists test would already be false
            // and no log would be written.
            Sql.Append(@"Insert Into HR_SalaryUserWellLog(UserID,WellID,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime)
Select A.UserID,@WellID,@Money,@CreateUserID,IsNull(C.StartDate,'1900-01-01'),@CreateUserID,GETDATE() 
 From @User A 
 LEFT JOIN ( SELECT H.* FROM dbo.HR_SalaryUserWellLog H WITH(NOLOCK) 
             Inner Join @User U ON H.UserID=U.UserID 
              WHERE H.WellID=@WellID AND 
              NOT EXISTS(SELECT 1 FROM HR_SalaryUserWellLog H1 WITH(NOLOCK) WHERE H.UserID=H1.UserID AND H1.WellID=@WellID AND H.ID<H1.ID) 
 ) C ON A.UserID=C.UserID 
 Where Not Exists(Select 1 From HR_SalaryUserWell D Where D.UserID=A.UserID And D.WellID=@WellID) 
");
            // Creates the missing rows with the new amount, completing the upsert for every
            // collected user.
            Sql.Append(@"Insert Into HR_SalaryUserWell(UserID,WellID,[Money]) 
Select A.UserID,@WellID,@Money From @User A Where Not Exists(Select 1 From HR_SalaryUserWell D Where D.UserID=A.UserID And D.WellID=@WellID) 
");
            // The procedure runs after all amount and log writes in the same batch, so it sees the
            // updated rows.
            Sql.Append(@"exec HR_Salary_WelfareSetting 
");
            // The final result set is the number of collected users, which the caller receives as
            // the return code.
            Sql.Append(@"Select Count(A.UserID) C From @User A 
");
            DataTable dt = new DataTable();
            ReturnCode Code = DataSource.Query(Sql.ToString(), Paras, dt);
            if (dt.Rows.Count > 0)
            {
                // Code.Code is replaced by the affected-user count; for example, 12 matching
                // employees give Code.Code = 12. An empty result gives 0.
                Code.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
            {
                Code.Code = 0;
            }
            return Code;
        }

        /// <summary>
        /// 用户福利保存
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode UserSave(string SaveString)
        {
            ReturnCode Code = new ReturnCode();
            StringBuilder Sql = new StringBuilder();
            // The operator ID comes from the session's UserID entry and is inlined into every log
            // insert below.
            string HrUserId = System.Web.HttpContext.Current.Session["UserID"].ToString();
            Sql.Append(@"Declare @WellName varchar(200) 
");
            // @StartDate is declared once and reused for every record, which is why it is reset at
            // the start of each record.
            Sql.Append("Declare @StartDate varchar(20) \n");
            try
            {
                // Records are separated by 'ζ'; blank records are skipped.
                string[] records = SaveString.Split('ζ');
                for (int i = 0; i < records.Length; i++)
                {
                    string record = records[i];
                    if (record.Trim().Length > 0)
                    {
                        Hashtable H = PublicFunction.Str2HashTable(record);
                        // Missing UserID, WellID or Money default to 0; a record whose UserID or
                        // WellID is not positive adds no SQL at all.
                        long UserID = H["UserID"] != null ? PublicFuction.CNullToInt64(H["UserID"]) : 0;
                        long WellID = H["WellID"] != null ? PublicFuction.CNullToInt64(H["WellID"]) : 0;
                        decimal Money = H["Money"] != null ? PublicFuction.CNullToDec(H["Money"]) : 0;
                        if (UserID > 0 && WellID > 0)
                        {
                            // The reset is needed because a SELECT assignment that matches no row
                            // leaves the variable unchanged, so without it the previous record's
                            // date would carry over.
                            Sql.Append(@"SELECT @StartDate='' 
");
                            // Picks StartDate from the latest log row (no higher ID) for this user
                            // and item, with NULL shown as 1900-01-01.
                            Sql.Append(@"SELECT @StartDate=isnull(StartDate,'1900-01-01') FROM HR_SalaryUserWellLog H WITH(NOLOCK) 
WHERE NOT EXISTS(SELECT 1 FROM HR_SalaryUserWellLog H1 WITH(NOLOCK) 
                 WHERE H1.UserID=" + UserID + @" AND H.ID<H1.ID AND H.WellID=H1.WellID) 
 AND H.UserID=" + UserID + " AND H.WellID=" + WellID + @" 
");
                            // For an existing row, a log entry is written only when the amount
                            // actually changes; for example, a stored 200 and a new 200 write no
                            // log, and the update is a no-op. For a new pair, the log row and the
                            // amount row are inserted together.
                            Sql.Append("IF Exists(Select 1 From HR_SalaryUserWell WITH(NOLOCK) Where UserID=" + UserID + " And WellID=" + WellID + @") 
Begin 
     Insert Into HR_SalaryUserWellLog(UserID,WellID,OldMoney,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime)
         Select UserID,WellID,Money," + Money.ToString() + "," + HrUserId + @",@StartDate," + HrUserId + @",GetDate() From HR_SalaryUserWell Where  UserID=" + UserID + " And WellID=" + WellID + " and  [Money] <> " + Money.ToString() + @" 
     Update HR_SalaryUserWell Set [Money]=" + Money.ToString() + "  Where UserID=" + UserID + " And WellID=" + WellID + @" 
End 
Else 
Begin 
    Insert Into HR_SalaryUserWellLog(UserID,WellID,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime)
        Select " + UserID + "," + WellID + "," + Money + "," + HrUserId + @",@StartDate," + HrUserId + @",GetDate() 
    Insert Into HR_SalaryUserWell(UserID,WellID,[Money]) 
         Select " + UserID + "," + WellID + "," + Money + @" 
End 
");
                            // Mirrors the amount into the summary table through dynamic SQL, with
                            // the item's WellName in brackets as the column name. It updates the
                            // user's existing row or inserts a new row with only that column set,
                            // so the other item columns take their defaults.
                            Sql.Append(@" Select @WellName=WellName From HR_SalaryWell Where ID=" + WellID + @" 
IF Exists(Select 1 From dbo.HR_SalaryTotalWelfare WITH(NOLOCK) Where UserID=" + UserID + @") 
Begin 
    exec('Update dbo.HR_SalaryTotalWelfare Set ['+@WellName+']=" + Money + "  Where UserID=" + UserID + @"') 
End 
Else 
Begin 
    exec('Insert Into dbo.HR_SalaryTotalWelfare(UserID,['+@WellName+']) 
         Select " + UserID + "," + Money + " ') \n End \n");

                        }
                    }
                }
                // The test always passes because the Declare lines are appended before the loop.
                if (Sql.Length > 0)
                    Code = DataSource.Execute(Sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Errors such as an unparsable number surface as code -100 with the exception
                // message, and no SQL is executed.
                Code.Code = -100;
                Code.Summary = ex.Message;
            }
            return Code;
        }

        /// <summary>
        /// 用户福利保存
        /// </summary>
        /// <param name="SaveString"></param>
        /// <param name="Remark">备注</param>
        /// <returns></returns>
        public ReturnCode UserSave(string SaveString, string Remark)
        {
            // An empty or null Remark becomes the text NULL; otherwise it goes through
            // PublicFuction.CStrToSqlStr before being placed between single quotes in the log
            // inserts.
            if (string.IsNullOrEmpty(Remark))
            {
                Remark = "NULL";
            }
            else
            {
                Remark = PublicFuction.CStrToSqlStr(Remark);
            }
            ReturnCode Code = new ReturnCode();
            StringBuilder Sql = new StringBuilder();
            // Unlike the one-argument overload, the operator ID comes from SystemUsers.UserID.
            string HrUserId = SystemUsers.UserID.ToString();
            Sql.Append(@"Declare @WellName varchar(200) 
");
            // @StartDate is a datetime here, so the max and comparison below work on dates rather
            // than text.
            Sql.Append("Declare @StartDate datetime \n");
            try
            {
                string[] records = SaveString.Split('ζ');
                for (int i = 0; i < records.Length; i++)
                {
                    string record = records[i];
                    if (record.Trim().Length > 0)
                    {
                        Hashtable H = PublicFunction.Str2HashTable(record);
                        long UserID = H["UserID"] != null ? PublicFuction.CNullToInt64(H["UserID"]) : 0;
                        long WellID = H["WellID"] != null ? PublicFuction.CNullToInt64(H["WellID"]) : 0;
                        decimal Money = H["Money"] != null ? PublicFuction.CNullToDec(H["Money"]) : 0;
                        // This reset and the lookup below are appended for every non-blank record,
                        // even ones later skipped for a non-positive UserID or WellID.
                        Sql.Append(@"SELECT @StartDate='1900-01-01' 
");
                        // Uses the largest StartDate among all logs for this user and item,
                        // defaulting to 1900-01-01.
                        Sql.AppendLine(string.Format(@"SELECT @StartDate=IsNull(Max(StartDate),'1900-01-01') FROM HR_SalaryUserWellLog H WITH(NOLOCK) WHERE H.UserID={0} AND H.WellID={1}", UserID, WellID));
                        #region 开始时间取最大值
                        // When the record supplies StartDate, quotes are stripped and the value
                        // "Null" keeps 1900-01-01; otherwise the text is converted to a date.
                        // @StartDate then becomes the later of the logged maximum and the supplied
                        // date, so a new adjustment never starts earlier than one already logged.
                        if (H["StartDate"] != null)
                        {
                            //有指定日期,判断时间是否比
                            DateTime s = DateTime.Parse("1900-01-01");
                            if (H["StartDate"].ToString().Replace("'", "") != "Null")
                            {
                                s = PublicFuction.CStrToDate((H["StartDate"].ToString().Replace("'", "")));
                            }
                            Sql.AppendLine(string.Format("Select @StartDate=Case When @StartDate>'{0}' Then @StartDate Else '{0}' End", s));
                        }
                        #endregion
                        // Same upsert as the one-argument UserSave, but the log rows also store
                        // Remark and the start date chosen above.
                        if (UserID > 0 && WellID > 0)
                        {
                            // As before, an unchanged amount writes no log row; a new user and
                            // item pair gets a log row with NewMoney only, plus its amount row.
                            Sql.Append(@"IF Exists(Select 1 From HR_SalaryUserWell WITH(NOLOCK) Where UserID=" + UserID + " And WellID=" + WellID + @") 
Begin 
     Insert Into HR_SalaryUserWellLog(UserID,WellID,OldMoney,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime,Remark)
         Select UserID,WellID,Money," + Money.ToString() + "," + HrUserId + @",@StartDate," + HrUserId + ",GetDate(),'" + Remark + "' From HR_SalaryUserWell Where  UserID=" + UserID + " And WellID=" + WellID + " and  [Money] <> " + Money.ToString() + @" 
     Update HR_SalaryUserWell Set [Money]=" + Money.ToString() + "  Where UserID=" + UserID + " And WellID=" + WellID + @" 
End 
Else 
Begin 
    Insert Into HR_SalaryUserWellLog(UserID,WellID,NewMoney,CreateUserID,StartDate,UpdateUserID,UpdateTime,Remark)
        Select " + UserID + "," + WellID + "," + Money + "," + HrUserId + @",@StartDate," + HrUserId + ",GetDate(),'" + Remark + @"' 
    Insert Into HR_SalaryUserWell(UserID,WellID,[Money]) 
         Select " + UserID + "," + WellID + "," + Money + @" 
End 
");
                            // Updates or inserts the summary cell for this item's column, as in
                            // the one-argument overload.
                            Sql.Append(@" Select @WellName=WellName From HR_SalaryWell Where ID=" + WellID + @" 
IF Exists(Select 1 From dbo.HR_SalaryTotalWelfare WITH(NOLOCK) Where UserID=" + UserID + @") 
Begin 
    exec('Update dbo.HR_SalaryTotalWelfare Set ['+@WellName+']=" + Money + "  Where UserID=" + UserID + @"') 
End 
Else 
Begin 
    exec('Insert Into dbo.HR_SalaryTotalWelfare(UserID,['+@WellName+']) 
         Select " + UserID + "," + Money + " ') \n End \n");

                        }
                    }
                }
                // The test always passes because of the leading Declare lines; the whole batch
                // runs in one Execute call.
                if (Sql.Length > 0)
                    Code = DataSource.Execute(Sql.ToString(), null);
            }
            catch (Exception ex)
            {
                Code.Code = -100;
                Code.Summary = ex.Message;
            }
            return Code;
        }



        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="WellID"></param>
        /// <returns></returns>
        public ReturnCode Del(long WellID)
        {
            // Reads the item's WellName first, because the HR_SalaryWell row is deleted at the
            // end. If the summary table has that column, the default constraint found through
            // cdefault is dropped before the column, since SQL Server will not drop a column that
            // still has a default bound to it. The user amount rows and the item follow. Log rows
            // are left in place.
            string SqlStr = @"Declare @WellName varchar(200),@name varchar(300) 
 Select @WellName=WellName From HR_SalaryWell Where ID=@WellID 
if exists( 
	select 1 from sysobjects a left join sysColumns b on a.id=b.id 
	where a.name='HR_SalaryTotalWelfare' and b.name=@WellName  
) 
 begin 
 "+
 @"select @name=object_name(cdefault) from sysobjects a 
  left join sysColumns b on a.id=b.id 
	    where a.name='HR_SalaryTotalWelfare' and b.name=@WellName
 if(@name!='')
   begin 
	    exec ('alter table HR_SalaryTotalWelfare drop CONSTRAINT ['+ @name +']') 
   end  
	exec ('alter table HR_SalaryTotalWelfare  
	drop column ['+@WellName+']  ') 
end 
Delete From HR_SalaryUserWell Where WellID=@WellID 
Delete From HR_SalaryWell Where ID=@WellID 
";
            ParameterList paras = new ParameterList();
            // WellID is bound as a BigInt parameter; the column name is taken from the database
            // inside the batch.
            paras.addParameter("@WellID", SqlDbType.BigInt, 0, WellID);
            return DataSource.Execute(SqlStr, paras);
        }
        /// <summary>
        /// 按salaryId查询
        /// </summary>
        /// <param name="salaryId"></param>
        /// <returns></returns>
        public int findBySid(string salaryId)
        {
            // Reads every column of base.TableName. A null or empty salaryId drops the filter and
            // returns all rows.
            String queryString = " SELECT * FROM " + base.TableName;
            if (salaryId != null && !salaryId.Equals(""))
            {
                // Single quotes are doubled so the value stays inside the SQL string literal.
                queryString = queryString + " WHERE salaryId = '" + salaryId.Replace("'", "''") + "'";
            }
            // Returns whatever integer base.submit reports for the query text.
            return base.submit(queryString);
        }
        /// <summary>
        /// 按salaryId查询
        /// </summary>
        /// <param name="salaryId"></param>
        /// <returns></returns>
        public DataTable findBysid(string salaryId)
        {
            // Same filter rules as findBySid, but the rows are returned as a DataTable.
            String queryString = " SELECT * FROM " + base.TableName;
            if (salaryId != null && !salaryId.Equals(""))
            {
                queryString = queryString + " WHERE salaryId = '" + salaryId.Replace("'", "''") + "'";
            }
            DataTable dt = new DataTable();
            DataSource.Query(queryString, null, dt);
            return dt;
        }
        /// <summary>
        /// Registers column values on the inherited parameter list and submits an insert with
        /// logging. A null personScale, companyScale or fastnessMoney is left out entirely, while
        /// an empty one becomes "0". The remaining values are always added, null or not.
        /// </summary>
        public int add(string salaryID, string personScale, string companyScale, string fastnessMoney, string userGroup, string userGroupName, string levelMoney, string fromLevel, string toLevel)
        {
            base.Parameters.addParameter("@salaryID", salaryID);
            if (personScale != null)
            {
                personScale = personScale.Equals("") ? "0" : personScale;
                base.Parameters.addParameter("@personScale", personScale);
            }
            if (companyScale != null)
            {
                companyScale = companyScale.Equals("") ? "0" : companyScale;
                base.Parameters.addParameter("@companyScale", companyScale);
            }
            if (fastnessMoney != null)
            {
                fastnessMoney = fastnessMoney.Equals("") ? "0" : fastnessMoney;
                base.Parameters.addParameter("@fastnessMoney", fastnessMoney);
            }
            base.Parameters.addParameter("@userGroup", userGroup);
            base.Parameters.addParameter("@userGroupName", userGroupName);
            base.Parameters.addParameter("@levelMoney", levelMoney);
            base.Parameters.addParameter("@fromLevel", fromLevel);
            base.Parameters.addParameter("@toLevel", toLevel);
            return base.submit(COSystemLib.BusinessBase.OperatorType.Insert, COSystemLib.BusinessBase.LoggerType.Log);
        }

        /// <summary>
        /// Same parameter rules as add. The row is chosen by the condition ID=&lt;id&gt;, with id
        /// converted to Int64 so only a number enters the text.
        /// </summary>
        public int update(string personScale, string companyScale, string fastnessMoney, string userGroup, string userGroupName, string levelMoney, string fromLevel, string toLevel,string id)
        {
            if (personScale != null)
            {
                personScale = personScale.Equals("") ? "0" : personScale;
                base.Parameters.addParameter("@personScale", personScale);
            }
            if (companyScale != null)
            {
                companyScale = companyScale.Equals("") ? "0" : companyScale;
                base.Parameters.addParameter("@companyScale", companyScale);
            }
            if (fastnessMoney != null)
            {
                fastnessMoney = fastnessMoney.Equals("") ? "0" : fastnessMoney;
                base.Parameters.addParameter("@fastnessMoney", fastnessMoney);
            }
            base.Parameters.addParameter("@userGroup", userGroup);
            base.Parameters.addParameter("@userGroupName", userGroupName);
            base.Parameters.addParameter("@levelMoney", levelMoney);
            base.Parameters.addParameter("@fromLevel", fromLevel);
            base.Parameters.addParameter("@toLevel", toLevel);
            base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return base.submit(COSystemLib.BusinessBase.OperatorType.Update, COSystemLib.BusinessBase.LoggerType.Log);
        }
        /// <summary>
        /// The ID is converted to Int64 before being placed in the condition. Unlike add and
        /// update, submit is called without a logger type.
        /// </summary>
        public int delete(string Id)
        {
            String deleteString = "ID=" + PublicFuction.CNullToInt64(Id);
            base.Parameters.addConditions("AND", deleteString);
            return base.submit(COSystemLib.BusinessBase.OperatorType.Delete);
        }
        /// <summary>
        /// A null salaryID becomes an empty string, and quotes are doubled for the literal.
        /// </summary>
        public int deleteBySId(string salaryID)
        {
            String deleteString = "salaryID= '" + (salaryID ?? "").Replace("'", "''") + "'";
            base.Parameters.addConditions("AND", deleteString);
            return base.submit(COSystemLib.BusinessBase.OperatorType.Delete);
        }
        /// <summary>
        /// 调整日志
        /// </summary>
        /// <param name="SaveString">日志保存参数</param>
        /// <returns></returns>
        public ReturnCode SaveLog(string SaveString)
        {
            // Adds the current user as @UserID before converting to a parameter list;
            // Hashtable.Add throws if SaveString already produced an "@UserID" key.
            ReturnCode Code = new ReturnCode();
            Hashtable HS = PublicFunction.Str2HashTable(SaveString);
            HS.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(HS);
            DataTable DT = new DataTable();
            // HR_SalaryWellLogSave signals failure by returning rows, so any row is turned into
            // code -100 with its Summary column as the message.
            Code = DataSource.RunProc("HR_SalaryWellLogSave", pl, DT);
            if (DT.Rows.Count > 0)
            {
                Code.Code = -100;
                Code.Summary = DT.Rows[0]["Summary"].ToString();
            }
            return Code;
        }
        /// <summary>
        /// 撤销日志(执行前判断是否最后一条调整)
        /// </summary>
        /// <param name="ID">日志ID</param>
        /// <returns></returns>
        public ReturnCode DeleteLog(string ID)
        {
            // Converting to Int64 and back ensures only a number is placed in the SQL text below.
            ID = PublicFuction.CNullToInt64(ID).ToString();
            ReturnCode Code = new ReturnCode();
            // Finds the row only if a later log entry (higher ID) exists for the same user and
            // item; in that case the undo is refused, so only the latest adjustment can be undone.
            string SqlStr = @"SELECT 1 FROM HR_SalaryUserWellLog A WITH(NOLOCK)
                        WHERE A.ID=" + ID + @" AND 
                        EXISTS (SELECT 1 FROM HR_SalaryUserWellLog B WITH(NOLOCK)
                            WHERE A.UserID=B.UserID AND A.WellID=B.WellID AND A.ID <B.ID)";
            DataTable DT = new DataTable();
            DataSource.Query(SqlStr, null, DT);
            if (DT.Rows.Count > 0)
            {
                Code.Code = -100;
                Code.Summary = "不是最后一条调整，不能撤销！";
                return Code;
            }
            // Restores the amount to the log row's OldMoney. A log written when the row was first
            // created has no OldMoney, so the amount becomes NULL.
            SqlStr = @"UPDATE A SET Money=B.OldMoney
                    FROM HR_SalaryUserWell A 
                    INNER JOIN dbo.HR_SalaryUserWellLog B WITH(NOLOCK) ON A.UserID=B.UserID AND A.WellID=B.WellID
                    WHERE B.ID=" + ID + @" 
";
            // The operation-log entry is written before the delete, because it reads OldMoney,
            // NewMoney, WellID and TaskID from the log row being removed; ISNULL and CONVERT keep
            // those parts non-null in the concatenated Summary.
            SqlStr += @"INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP)
                    SELECT '" + SystemUsers.UserID + @"','撤销基数调整，ID:" + ID + @",OldMoney:'+CONVERT(VARCHAR(20),ISNULL(OldMoney,0))+',NewMoney:'+CONVERT(VARCHAR(20),ISNULL(NewMoney,0))+',WellID:'+CONVERT(VARCHAR(20),ISNULL(A.WellID,0))+',WellName:'+B.WellName+',TaskID:'+CONVERT(VARCHAR(20),ISNULL(TaskID,0)),GETDATE(),'" + SystemUsers.UserHostAddress + @"' FROM HR_SalaryUserWellLog A WITH(NOLOCK)
                    LEFT JOIN dbo.HR_SalaryWell B WITH(NOLOCK) ON A.WellID=B.ID
                    WHERE A.ID=" + ID + @" 
";
            // The log row is deleted last; restore, audit and delete are sent as one batch.
            SqlStr += @" Delete From HR_SalaryUserWellLog WHERE ID=" + ID + @" 
";
            Code = DataSource.Execute(SqlStr, null);
            return Code;
        }

        /// <summary>
        /// 设置福利状态
        /// </summary>
        /// <param name="ID">福利ID</param>
        /// <param name="Status">状态</param>
        /// <returns></returns>
        public ReturnCode SetStatus(string ID,string Status)
        {
            // Both inputs are forced to numbers before being inlined, so a non-numeric Status is
            // converted rather than inserted as text.
            ID = PublicFuction.CNullToInt64(ID).ToString();
            Status = PublicFuction.CNullToInt(Status).ToString();
            ReturnCode Code = new ReturnCode();
            string SqlStr = @" Update HR_SalaryWell Set Status="+Status+@" where ID="+ID+@" 
";
            // Records the item ID and the new status with the current user and host address in
            // System_OperationLog.
            SqlStr += @"INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP)
                    SELECT '" + SystemUsers.UserID + @"','基数项目ID:" + ID + @",状态改为:" + Status + @"',GETDATE(),'" + SystemUsers.UserHostAddress + @"' 
";
            Code = DataSource.Execute(SqlStr, null);
            return Code;
        }

        /// <summary>
        /// 异动基数统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryUnUsualSalaryWell(Hashtable ht)
        {
            ReturnCode Code = new ReturnCode();
            // Adds @OpUserID to the caller's hashtable itself, so reusing the same hashtable for a
            // second call makes Hashtable.Add throw on the duplicate key.
            ht.Add("@OpUserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable DT = new DataTable();
            // The procedure's return code is not checked; only the filled table reaches the
            // caller.
            Code = DataSource.RunProc("HumanResource_Report_SalaryWellUnUsual", pl, DT);
            return DT;
        }

        /// <summary>
        /// 异动基数统计明细
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryUnUsualUserDetail(Hashtable ht)
        {
            ReturnCode Code = new ReturnCode();
            // Same in-place addition of @OpUserID as QueryUnUsualSalaryWell, with the same
            // duplicate-key rule.
            ht.Add("@OpUserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable DT = new DataTable();
            // As in QueryUnUsualSalaryWell, the return code is discarded and only the result rows
            // are returned.
            Code = DataSource.RunProc("HumanResource_Report_USerUnUsualDetail", pl, DT);
            return DT;
        }
        /// <summary>
        /// 基数福利调整记录
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public DataTable SalaryUserWellLog(string UserId)
        {
            // UserId is converted to Int64 before being inlined. Rows are grouped by item, with
            // the latest start date first and then the highest ID, and a NULL StartDate is shown
            // as 1900-01-01.
            string sql = string.Format(@"SELECT  ID,UserID,WellID,OldMoney,NewMoney,CreateUserID,CreateTime,isnull(StartDate, '1900-01-01 00:00:00.000') as StartDate,UpdateUserID,UpdateTime FROM HR_SalaryUserWellLog WITH(NOLOCK)  Where UserID = {0} order by WellID,StartDate Desc ,ID Desc ", PublicFuction.CNullToInt64(UserId));
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
