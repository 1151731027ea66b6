/*
 * Manages the departments enrolled for monthly work checks in HR_WorkCheckDepartment. It adds,
 * deletes and edits enrolment rows and lists enrolled departments within the current user's
 * department rights. It also pages through enrolled departments that have no status 5 or 6 audit
 * for a month. To decide whether a department's check may be edited, it walks up the parent chain
 * and takes the enrolled department with the highest Layer. All SQL is built as text and run
 * through DataSource.
 */
using System;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// 部门考核设置
    /// </summary>
    public class WorkCheckDepartment:BusinessBase
    {
        public WorkCheckDepartment():base("HR_WorkCheckDepartment")
        { }

        /// <summary>
        /// 月份未报审部门列表（分页）
        /// </summary>
        public DataTable NoAduit(string Month,string DepartmentID,int PageSize,int PageIndex) 
        {
            // Runs one batch of two statements that repeat the same joins and filter. The first
            // stores the total count in @SumCount; the second numbers the same rows by D.OrderStr
            // and returns one page, with that total on every row. A department is listed when it
            // is enrolled, has D.Status=1, is within the user's rights, and has no audit-list row
            // for the month whose audit status is 5 or 6. A department whose audit has status 0 or
            // 1 therefore still appears.
            string sql = string.Format(@"  declare @SumCount bigint 
                  Select @SumCount=count(1) From System_Department D WITH(NOLOCK) 
Inner Join HR_WorkCheckDepartment A WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
Inner Join F_GetUserDeparetmentRight('10401515',@UserID) DR ON A.DepartmentID=DR.DepartmentID 
Left Join (
	Select L.DepartmentID 
	From HR_WorkCheckAuditList L WITH(NOLOCK) 
	Left Join HR_WorkCheckAudit C WITH(NOLOCK) ON L.AuditID=C.ID  
	Where L.AuditMonth = '{0}' And C.AuditStatus IN(5,6)
) L ON  L.DepartmentID=A.DepartmentID
Where L.DepartmentID Is Null and D.Status=1 ", PublicFuction.CNullToDate(Month, "yyyy-MM-dd"));
            // The optional department filter is appended identically to both statements; changing
            // one without the other makes SumCount disagree with the paged rows.
            if(!String.IsNullOrEmpty(DepartmentID))
            {
                 sql=sql+" and A.DepartmentID in ("+ PublicFuction.FormatIN(DepartmentID)+") ";
            }
            sql +=string.Format(@" select * from ( Select row_number() over( Order By D.OrderStr ) RowIndex,@SumCount as SumCount,A.*,
D.DepartmentName,D.AncestorName,D.Layer,D.AncestorID 
From System_Department D WITH(NOLOCK) 
Inner Join HR_WorkCheckDepartment A WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
Inner Join F_GetUserDeparetmentRight('10401515',@UserID) DR ON A.DepartmentID=DR.DepartmentID 
Left Join (
	Select L.DepartmentID 
	From HR_WorkCheckAuditList L WITH(NOLOCK) 
	Left Join HR_WorkCheckAudit C WITH(NOLOCK) ON L.AuditID=C.ID  
	Where L.AuditMonth = '{0}' And C.AuditStatus IN(5,6)
) L ON  L.DepartmentID=A.DepartmentID
Where L.DepartmentID Is Null and D.Status=1 ", PublicFuction.CNullToDate(Month, "yyyy-MM-dd"));
            if (!String.IsNullOrEmpty(DepartmentID))
            {
                sql = sql + " and A.DepartmentID in (" + PublicFuction.FormatIN(DepartmentID) + ") ";
            }
            // PageIndex is 1-based. PageIndex 3 with PageSize 20 keeps RowIndex 41 to 60, while
            // PageIndex 0 asks for -19 to 0 and returns nothing.
            sql += ") t  where( RowIndex between ((" + PageIndex + "-1)*" + PageSize + "+1) and (" + PageIndex + "*" + PageSize + ")) ";

             ParameterList pl = new ParameterList();
             // The single @UserID parameter serves both F_GetUserDeparetmentRight calls in the
             // batch.
             pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql,pl, dt);
            return dt ;
        }

        public DataTable Query(string Condition)
        {
            // Lists enrolled departments granted to the user in System_UserDepartmentRight, in
            // department OrderStr order. UserName belongs to A.UserID, which Add sets to the
            // enrolling user. Condition follows "where 1=1" and needs a leading connective; null
            // adds nothing.
            string Sql = @" Select A.*,U.UserName,
 D.DepartmentName,D.AncestorName,D.Layer,D.AncestorID 
 From HR_WorkCheckDepartment A WITH(NOLOCK) 
 Inner Join System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And A.DepartmentID=DR.DepartmentID 
 Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 where 1=1 
";
            if (Condition != null) Sql += Condition;
            Sql += " Order By D.OrderStr ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        public DataTable QueryByRight(string Condition)
        {
            // Same as Query, except the visible departments come from F_GetUserDeparetmentRight
            // with the same fixed code NoAduit uses.
            string Sql = @" Select A.*,U.UserName,
 D.DepartmentName,D.AncestorName,D.Layer,D.AncestorID 
 From HR_WorkCheckDepartment A WITH(NOLOCK) 
 Inner Join System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
 Inner Join F_GetUserDeparetmentRight('10401515'," + SystemUsers.UserID + @") DR ON A.DepartmentID=DR.DepartmentID 
 Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 where 1=1 
";
            if (Condition != null) Sql += Condition;
            Sql += " Order By D.OrderStr ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 统一设置部门考核选项
        /// </summary>
        public ReturnCode Add(string DepartmentID)
        {
            // Enrols the listed departments in one batch. The table variable keeps those that
            // exist in System_Department and are not yet enrolled; these are inserted with the
            // current user as UserID, and the final SELECT returns how many were added. Repeated,
            // already-enrolled or unknown IDs are skipped, so sending the same list twice reports
            // 0 the second time.
            string Sql = @"Declare @Table Table(DepartmentID bigint) 
Insert Into @Table(DepartmentID)
Select D.DepartmentID From System_Department D WITH(NOLOCK) Where D.DepartmentID IN(" + PublicFuction.FormatIN(DepartmentID) + @") 
And Not Exists(Select 1 From HR_WorkCheckDepartment W WITH(NOLOCK) Where W.DepartmentID=D.DepartmentID ) 
Insert Into HR_WorkCheckDepartment(DepartmentID,UserID) 
Select DepartmentID," + SystemUsers.UserID + @" From @Table 
Select Count(*) C From @Table ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            ReturnCode Rc = new ReturnCode();
            // Success depends on whether the count row came back, not on the count, so a count of
            // 0 still gives Success with "0" in the summary.
            if (Temp.Rows.Count > 0)
            {
                Rc.Code = ReturnCode.Success;
                Rc.Summary = "成功设置" + Temp.Rows[0][0].ToString() + "个部门";
            }
            else
            {
                Rc.Code = -100;
            }
            return Rc;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public ReturnCode Del(string ID)
        {
            // ID holds HR_WorkCheckDepartment row IDs, not department IDs, and
            // PublicFuction.FormatIN expands them into the IN list.
            string Sql = "Delete HR_WorkCheckDepartment Where ID IN(" + PublicFuction.FormatIN(ID) + ") ";
            return DataSource.Execute(Sql, null);
        }

        /// <summary>
        /// 编辑考核选项
        /// </summary>
        public ReturnCode Edit(Hashtable ht,long ID)
        {

            // PublicFunction.GetUpdateSql builds an UPDATE of the row with this ID from the
            // hashtable, and Execute's ReturnCode is returned unchanged.
            string Sql = PublicFunction.GetUpdateSql(ht, "HR_WorkCheckDepartment", ID);
            ReturnCode Out = DataSource.Execute(Sql, null);

            return Out;
        }

        /// <summary>
        /// 查询部门能不能审核
        /// </summary>
        public DataTable QueryCanEdited(string DepartmentID)
        {
            long DeptID;
            long.TryParse(DepartmentID, out DeptID);
            // The recursive CTE starts at the department and repeatedly joins each row's
            // FatherDepartmentID to its parent, which yields the department and all its ancestors.
            // Only enrolled ones are kept, with CanEdited, highest Layer first. A non-numeric
            // DepartmentID parses to 0.
            string Sql = string.Format(@"
;with cte as(  
select A.DepartmentID,A.FatherDepartmentID,A.Layer,A.AncestorID,A.DepartmentName from System_Department A  WITH(NOLOCK) where A.DepartmentID={0} 
union all  
select A.DepartmentID,A.FatherDepartmentID,A.Layer,A.AncestorID,A.DepartmentName from System_Department a  WITH(NOLOCK)
join cte b on a.DepartmentID=b.FatherDepartmentID ) 
select a.Layer,a.AncestorID,a.DepartmentID,a.DepartmentName,b.CanEdited from cte a 
inner join HR_WorkCheckDepartment b  WITH(NOLOCK) on a.DepartmentID=b.DepartmentID 
order by Layer desc ", DeptID);
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 部门考核能否审核 递归查找本部门及父级部门的考核设置，按层级取第一条的审核选项
        /// </summary>
        public bool IsCanEdited(string DepartmentID)
        {
            long DeptID;
            long.TryParse(DepartmentID, out DeptID);
            // Walks the same ancestor chain as QueryCanEdited but keeps only the first enrolled
            // row by descending Layer. Example: a Layer 3 department that is not enrolled, whose
            // Layer 2 parent is enrolled with CanEdited 0, returns false.
            string Sql = string.Format(@"
;with cte as(  
select A.DepartmentID,A.FatherDepartmentID,A.Layer from System_Department A WITH(NOLOCK) where A.DepartmentID={0} 
union all  
select A.DepartmentID,A.FatherDepartmentID,A.Layer from System_Department A WITH(NOLOCK) 
join cte b on A.DepartmentID=b.FatherDepartmentID ) 
select top 1 b.CanEdited from cte a 
inner join HR_WorkCheckDepartment b WITH(NOLOCK) on a.DepartmentID=b.DepartmentID 
order by A.Layer desc ", DeptID);
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            // With no enrolled department in the chain the table is empty and the result is true.
            // The result is false only when CNullToInt of CanEdited is not 1, so a null CanEdited
            // also returns false if CNullToInt maps it to something other than 1.
            if (Temp.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(Temp.Rows[0]["CanEdited"]) != 1)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
