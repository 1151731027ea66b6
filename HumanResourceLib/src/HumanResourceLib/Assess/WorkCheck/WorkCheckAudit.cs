/*
 * Reads and updates monthly work-check audit records. One method passes a submitted action to a
 * stored procedure. Several methods build SELECT text that joins the audit list, the audit row,
 * department tables and user tables. Two methods look up an audit's workflow task in a separate
 * BPM database whose name is read from System_ParamValue at run time. Each list is limited to the
 * current user's departments, through either System_UserDepartmentRight or
 * F_GetUserDeparetmentRight, and the methods share nothing but the DataSource they call, so they
 * can run in any order.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// 月份考核汇总信息
    /// </summary>
    public class WorkCheckAudit:BusinessBase
    {
        public WorkCheckAudit():base("WorkCheckAudit")
        { }

        public ReturnCode Audit(Hashtable ht)
        {
            ParameterList Pl = new ParameterList();
            IDictionaryEnumerator Ide = ht.GetEnumerator();
            while (Ide.MoveNext())
            {
                // Every value is turned into a string and sent as VarChar, whatever its real type,
                // and the same declared size of 99000 is used for all of them.
                Pl.addParameter(Ide.Key.ToString(), SqlDbType.VarChar, 99000, Ide.Value.ToString());
            }
            Pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.RunProc("HR_WorkCheck_Audit", Pl);
        }

        /// <summary>
        /// 按部门审核权限获取列表
        /// </summary>
        public DataTable Audit(string Month)
        {
            // Lists up to 200 audits of the given month with status 5 or 6, newest audit id first,
            // for the departments granted to the current user in System_UserDepartmentRight.
            // HR_WorkCheckAudit is left-joined, but the WHERE tests on wca.AuditMonth and
            // wca.AuditStatus drop list rows that have no audit, so only departments with a
            // matching audit come back. Month goes through PublicFuction.CNullToDate with the
            // "yyyy-MM-dd" pattern and is embedded as a quoted literal.
            string Sql = string.Format(@"
     Select top 200 
D.DepartmentID,
D.DepartmentName,
D.AncestorName,
A.AuditID,
wca.CreateDate,
wca.AuditDate,
wca.TaskID,
wca.AuditMonth,
wca.AuditStatus,
CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
when ISNULL(wca.AuditStatus,0)=1 then '未通过'
when ISNULL(wca.AuditStatus,0)=5 then '待审核'
when ISNULL(wca.AuditStatus,0)=6 then '已通过'
END as AuditStatusName,
ISNULL(createUser.userName,'') as CreateByName,
ISNULL(auditUser.userName,'') as AuditByName,
U1.UserName CheckUserName,U2.UserName AuditUserName
From HR_WorkCheckAuditList A WITH(NOLOCK)
Inner Join HR_WorkCheckDepartment WD WITH(NOLOCK) on A.DepartmentID=WD.DepartmentID
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID
Left Join HR_WorkCheckAudit wca WITH(NOLOCK) ON A.AuditID=wca.ID
left join system_users createUser WITH(NOLOCK) on wca.createBy=createUser.userid 
left join system_users auditUser WITH(NOLOCK) on wca.auditBy=auditUser.userid
left join system_users u1 WITH(NOLOCK) on wca.CheckUserID=U1.UserID 
left join system_users u2 WITH(NOLOCK) on wca.AuditUserID=U2.UserID
left join System_Department D WITH(NOLOCK) on A.DepartmentID=D.DepartmentID                
where 1=1
And wca.AuditMonth='{1}' And wca.AuditStatus IN(5,6)
order by wca.id desc
", SystemUsers.UserID, PublicFuction.CNullToDate(Month, "yyyy-MM-dd"));
            // The table is created here and filled by Query, so a month with no matches returns an
            // empty table rather than null.
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 按报表权限获取列表
        /// </summary>
        public DataTable AuditByRight(string Month)
        {
            // Gives the same columns and the same month and status filter as Audit(string). The
            // department scope comes instead from F_GetUserDeparetmentRight, called with a fixed
            // code and the current user id, so the two lists can differ for the same user.
            string Sql = string.Format(@"
     Select top 200 
D.DepartmentID,
D.DepartmentName,
D.AncestorName,
A.AuditID,
wca.CreateDate,
wca.AuditDate,
wca.TaskID,
wca.AuditMonth,
wca.AuditStatus,
CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
when ISNULL(wca.AuditStatus,0)=1 then '未通过'
when ISNULL(wca.AuditStatus,0)=5 then '待审核'
when ISNULL(wca.AuditStatus,0)=6 then '已通过'
END as AuditStatusName,
ISNULL(createUser.userName,'') as CreateByName,
ISNULL(auditUser.userName,'') as AuditByName,
U1.UserName CheckUserName,U2.UserName AuditUserName
From HR_WorkCheckAuditList A WITH(NOLOCK)
Inner Join HR_WorkCheckDepartment WD WITH(NOLOCK) on A.DepartmentID=WD.DepartmentID
Inner Join F_GetUserDeparetmentRight('10401515',{0}) DR ON A.DepartmentID=DR.DepartmentID
Left Join HR_WorkCheckAudit wca WITH(NOLOCK) ON A.AuditID=wca.ID
left join system_users createUser WITH(NOLOCK) on wca.createBy=createUser.userid 
left join system_users auditUser WITH(NOLOCK) on wca.auditBy=auditUser.userid
left join system_users u1 WITH(NOLOCK) on wca.CheckUserID=U1.UserID 
left join system_users u2 WITH(NOLOCK) on wca.AuditUserID=U2.UserID
left join System_Department D WITH(NOLOCK) on A.DepartmentID=D.DepartmentID                
where 1=1
And wca.AuditMonth='{1}' And wca.AuditStatus IN(5,6)
order by wca.id desc
", SystemUsers.UserID, PublicFuction.CNullToDate(Month, "yyyy-MM-dd"));
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// Uses the same columns and rights as Audit(string), but with no TOP, month or status
        /// filter. Because nothing in the WHERE touches wca, list rows without an audit still
        /// appear; their AuditStatus is NULL, and ISNULL(...,0) gives them the status-0 label.
        /// </summary>
        public DataTable QueryAudit(string Condition)
        {
            string Sql = string.Format(@"
    Select D.DepartmentID,D.DepartmentName,D.AncestorName,
             A.AuditID,wca.CreateDate,wca.AuditDate,wca.TaskID,wca.AuditMonth,wca.AuditStatus,
                 CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
                  when ISNULL(wca.AuditStatus,0)=1 then '未通过'
                  when ISNULL(wca.AuditStatus,0)=5 then '待审核'
                  when ISNULL(wca.AuditStatus,0)=6 then '已通过'
                 END as AuditStatusName,
                 ISNULL(createUser.userName,'') as CreateByName,
                 ISNULL(auditUser.userName,'') as AuditByName,
                 U1.UserName CheckUserName,U2.UserName AuditUserName
                 From HR_WorkCheckAuditList A WITH(NOLOCK)
                Inner Join HR_WorkCheckDepartment WD WITH(NOLOCK) ON A.DepartmentID=WD.DepartmentID
                Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID
                Left Join HR_WorkCheckAudit wca WITH(NOLOCK) ON A.AuditID=wca.ID
                left join system_users createUser WITH(NOLOCK) on wca.createBy=createUser.userid 
                left join system_users auditUser WITH(NOLOCK) on wca.auditBy=auditUser.userid
                left join system_users u1 WITH(NOLOCK) on wca.CheckUserID=U1.UserID 
                left join system_users u2 WITH(NOLOCK) on wca.AuditUserID=U2.UserID
                left join System_Department D WITH(NOLOCK) on A.DepartmentID=D.DepartmentID                
                where 1=1 ", SystemUsers.UserID);
            // Condition is appended right after "where 1=1", so it must begin with a connective
            // such as "And". A null Condition adds nothing and returns every row the user may see.
            if (Condition != null) Sql += Condition;
            Sql += " order by wca.id desc ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 查询日期范围内最近的考核信息
        /// </summary>
        public DataTable QueryLastCheck(DateTime Month,string DepartmentID)
        {
            // Returns the HR_WorkCheck row with the highest ID whose employee is in one of the
            // listed departments and whose CheckDate falls in Month's calendar month, together
            // with the checker's name. The range is half-open: it starts at the first of Month's
            // month and stops before the first of the next month, and AddMonths(1) carries
            // December into January of the next year. Only Month's year and month are used; its
            // day is ignored.
            string Sql= @"Select Top 1 A.*,U1.UserName From HR_WorkCheck A  WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
Left Join System_Users U1 WITH(NOLOCK) ON A.CheckBy=U1.UserID 
Where U.DepartmentID IN(" + PublicFuction.FormatIN(DepartmentID) + @") 
 And A.CheckDate>='" + Month.ToString("yyyy-MM-01") + @"' And A.CheckDate<'" + Month.AddMonths(1).ToString("yyyy-MM-01") + @"' 
 Order By A.ID Desc 
";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// Loads one audit by ID with its status label and user names. CheckUserName takes the
        /// CheckUserID user and falls back to the auditBy user when CheckUserID is null or 0; if
        /// neither is positive it is NULL. The ORDER BY only matters if several rows share the ID.
        /// </summary>
        public DataTable GetAudit(long ID)
        {
            string Sql = @" select wca.*, 
 CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'  when ISNULL(wca.AuditStatus,0)=1 then '未通过'  when ISNULL(wca.AuditStatus,0)=5 then '待审核'  when ISNULL(wca.AuditStatus,0)=6 then '已通过' END as AuditStatusName,
 ISNULL(createUser.userName,'') as CreateByName,
 ISNULL(auditUser.userName,'') as AuditByName,
 case when isnull(wca.CheckUserID,0)>0 then U1.UserName when isnull(wca.auditBy,0)>0 then auditUser.UserName end as CheckUserName,U2.UserName AuditUserName 
 From hr_WorkCheckAudit wca  WITH(NOLOCK) 
 left join system_users createUser WITH(NOLOCK) on wca.createBy=createUser.userid 
 left join system_users auditUser WITH(NOLOCK) on wca.auditBy=auditUser.userid 
 left join system_users u1  WITH(NOLOCK) on wca.CheckUserID=U1.UserID 
 left join system_users u2  WITH(NOLOCK) on wca.AuditUserID=U2.UserID 
 where 1=1 And wca.ID=" + ID + @" 
";
            Sql += " order by wca.CurrAuditMonth desc,wca.id desc ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// Lists audits the user may see through F_GetUserDeparetmentRight, matched on the audit's
        /// own DepartmentID, newest CurrAuditMonth first and then newest id. AncestorName comes
        /// from TrialDepartmentID, not DepartmentID, so it can describe a different department.
        /// Condition follows "where 1=1" and needs a leading connective; null adds nothing.
        /// </summary>
        public DataTable query(string Condition)
        {
            string Sql = @" select wca.*, 
D.AncestorName  , CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'  when ISNULL(wca.AuditStatus,0)=1 then '未通过'  when ISNULL(wca.AuditStatus,0)=5 then '待审核'  when ISNULL(wca.AuditStatus,0)=6 then '已通过' END as AuditStatusName,
 ISNULL(createUser.userName,'') as CreateByName,
 ISNULL(auditUser.userName,'') as AuditByName,
 U1.UserName CheckUserName,U2.UserName AuditUserName 
 From hr_WorkCheckAudit wca WITH(NOLOCK) 
 left join System_Department D WITH(NOLOCK) on wca.TrialDepartmentID=D.DepartmentID 
 left join system_users createUser WITH(NOLOCK) on wca.createBy=createUser.userid 
 left join system_users auditUser WITH(NOLOCK) on wca.auditBy=auditUser.userid 
 left join system_users u1 WITH(NOLOCK) on wca.CheckUserID=U1.UserID 
 left join system_users u2 WITH(NOLOCK) on wca.AuditUserID=U2.UserID 
 Inner Join F_GetUserDeparetmentRight('10401525','" + SystemUsers.UserID + @"') DR ON wca.DepartmentID=DR.DepartmentID 
 where 1=1 
"; 
            if (Condition != null) Sql += Condition;
            Sql += " order by wca.CurrAuditMonth desc,wca.id desc ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// Returns audit-list rows with the department name and ancestor path, in department
        /// OrderStr order, and applies no user rights. Condition is concatenated even when null,
        /// which adds nothing in C#, so a null Condition lists every row.
        /// </summary>
        public DataTable QueryList(string Condition)
        {
            string Sql = @" select A.*,D.DepartmentName ,D.AncestorName From HR_WorkCheckAuditList A WITH(NOLOCK) 
Left Join System_Department D ON A.DepartmentID=D.DepartmentID 
 Where 1=1 
";
            Sql +=Condition;
            Sql+="Order By D.OrderStr ";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 查询当前月份所有部门报审情况
        /// </summary>
        public DataTable QueryDepartmentAudit(string Condition)
        {
            // Returns each distinct combination of department, audit status and CurrAuditMonth. A
            // list row whose AuditID has no audit gives NULL status and month. string.Format
            // inserts Condition after "Where 1=1", so it needs a leading connective; a null
            // Condition formats as empty and returns every row.
            string Sql = string.Format(@"Select Distinct 
A.DepartmentID,B.AuditStatus,B.CurrAuditMonth From HR_WorkCheckAuditList A WITH(NOLOCK)
Left Join HR_WorkCheckAudit B ON A.AuditID=B.ID 
Where 1=1 
{0}", Condition);
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 是否已经走完流程
        /// </summary>
        /// <param name="ID">审核ID</param>
        public string IsFinish(string ID)
        {
            // If ID is not a number, TryParse leaves AuditID at 0 and the lookup runs with ID 0.
            long AuditID;
            long.TryParse(ID, out AuditID);
            // The BPM database name is read from System_ParamValue and spliced into dynamic SQL
            // run by exec, because T-SQL cannot take a database name from a variable in a static
            // query. The task State comes from that database's BPMInstTasks, matched on the
            // audit's TaskID.
            string sql = @" Declare @BPMDB  varchar(200)=''
                            Select @BPMDB=ParamValue From System_ParamValue where ParamTypeID='100801' and ParamValueID=2
                            Declare @sql  varchar(max)=''
                            SELECT @sql='SELECT B.State,A.* FROM HR_WorkCheckAudit A WITH(NOLOCK)
                            LEFT JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID
                            WHERE A.ID='+CONVERT(VARCHAR(20),"+AuditID+") exec(@sql) \n";
            DataTable Temp = new DataTable();
            DataSource.Query(sql, null, Temp);
            // Returns "-100" only when the trimmed State is "Running", and "100" otherwise. That
            // includes no audit row, or an audit with no task, because a DBNull State converts to
            // an empty string. Example: "Running " gives "-100", and "Approved" gives "100".
            string Result = "100";
            string State = "";
            if (Temp.Rows.Count > 0)
            {
                State = Temp.Rows[0]["State"].ToString();
            }
            if (State.Trim() == "Running")
            {
                Result = "-100";
            }
            return Result;
        }

        /// <summary>
        /// 已经提交审批或者审批通过的月份考核不能做取消操作
        /// </summary>
        public ReturnCode CheckDel(string AuditID)
        {
            ReturnCode rc = new ReturnCode();
            // The audit is checked only if WF_Business has a Status=1 row for BusinessCode '1010'.
            // With no such row the method returns Success without looking at the audit.
            string wfSql = @"Select A.* From WF_Business A 
 Where A.BusinessCode='1010' And A.Status=1 
";
            DataTable wfTemp = new DataTable();
            DataSource.Query(wfSql, null, wfTemp);
            if (wfTemp.Rows.Count > 0)
            {
                long AuditKey;
                long.TryParse(AuditID, out AuditKey);
                // Yields a row only when the audit's TaskID matches a BPMInstTasks row whose State
                // is Running or Approved; the IS NOT NULL test makes the left join require that
                // match. Quotes inside the dynamic text are doubled because the statement sits
                // inside a string literal. A non-numeric AuditID becomes 0.
                wfSql = @"Declare @BPMDB	varchar(200)
Declare @Sql	varchar(max)
Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2
SELECT @Sql='SELECT Top 1 1 
 FROM HR_WorkCheckAudit A WITH(NOLOCK) 
 Left JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'',''Approved'') 
 WHERE B.TaskID IS NOT NULL AND A.ID= " + AuditKey + "' exec(@Sql)";
                DataTable auditTable = new DataTable();
                DataSource.Query(wfSql, null, auditTable);
                if (auditTable.Rows.Count > 0)
                {
                    // Any such task blocks cancelling, giving code -100 and a message instead of
                    // Success.
                    rc.Code = -100;
                    rc.Summary = "该部门已经报审或者审核已通过，不能撤销！";
                    return rc;
                }
            }
            rc.Code = ReturnCode.Success;
            return rc;
        }
    }
}
