/*
 * Serves the monthly work-schedule audit. Audit passes caller values plus the session user to the
 * HR_WorkClass_Audit procedure. The query methods read audit headers (hr_WorkClassAudit), their
 * per-department list rows (HR_WorkClassAuditList) and check departments (HR_WorkCheckDepartment).
 * Most queries keep only departments the current user has rights to, through
 * System_UserDepartmentRight or F_GetUserDeparetmentRight, and append a caller-supplied SQL
 * Condition after a fixed WHERE, so that Condition must start with And. QueryTotalClassName is the
 * one query built with parameters.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace HumanResourceLib.WorkClass
{
    public class WorkClassAudit : BusinessBase
    {
        public WorkClassAudit() : base("WorkClassAudit") 
        { }

        /// <summary>
        /// Every Hashtable entry becomes a VarChar parameter named by its key as given, with the
        /// value's ToString, so a null value throws NullReferenceException. The user ID comes from
        /// the web session rather than SystemUsers, so an active session with UserID set is
        /// required.
        /// </summary>
        public ReturnCode Audit(Hashtable ht)
        {
            ParameterList ps = new ParameterList();
            System.Collections.IDictionaryEnumerator iht = ht.GetEnumerator();
            while (iht.MoveNext())
            {
                ps.addParameter(iht.Key.ToString(), SqlDbType.VarChar, 99000, iht.Value.ToString());
            }
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.RunProc("HR_WorkClass_Audit", ps);
        }

        #region 查排班计划明细数据
        /// <summary>
        /// 查所有部门排班计划明细
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable query(string Condition)
        {
            // Audit status codes 0, 1, 5 and 6 map to display names, with null counted as 0. Any
            // other code yields a null AuditStatusName because the CASE has no ELSE. The inner
            // rights join keeps only audits whose AuditDepartmentID is granted to
            // SystemUsers.UserID.
            string sql = string.Format(@" select wca.*,
                CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
                when ISNULL(wca.AuditStatus,0)=1 then '未通过'
                when ISNULL(wca.AuditStatus,0)=5 then '待审核'
                when ISNULL(wca.AuditStatus,0)=6 then '已通过'
                END as AuditStatusName,
                ISNULL(c.userName,'') as CreateUserName,              
                ISNULL(u.userName,'') as AuditUserName
                From hr_WorkClassAudit wca WITH(NOLOCK)
                left join system_users C  WITH(NOLOCK) on wca.CreateUserID=C.userid 
                Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=wca.AuditDepartmentID
                left join system_users u WITH(NOLOCK) on wca.auditUserID=u.userid 
              where 1=1 ", SystemUsers.UserID);

            if (Condition != null) sql += Condition;
            // Sorts by newest audit month first, then by newest header ID within a month.
            sql += " order by wca.AuditMonth desc,wca.id desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查审核项目类容
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryList(string Condition)
        {
            string sql = " select A.*,D.DepartmentName ,D.AncestorName From HR_WorkClassAuditList A WITH(NOLOCK)  \n" +
           "Left Join System_Department D WITH(NOLOCK)  ON A.DepartmentID=D.DepartmentID \n" +
           " Where 1=1 \n";
            // Concatenating a null Condition adds nothing. ORDER BY follows with no leading space,
            // so a non-empty Condition must end in whitespace.
            sql += Condition;
            sql += "Order By D.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 部门排班审核情况
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryDepartmentAudit(string Condition)
        {
            // DISTINCT over department, status and month gives one row per department per audit
            // state. List rows without a matching header still appear, with null status and month.
            string sql = " select Distinct A.DepartmentID,B.AuditStatus,B.AuditMonth From HR_WorkClassAuditList A WITH(NOLOCK)  \n" +
           "Left Join HR_WorkClassAudit B WITH(NOLOCK)  ON A.AuditID=B.ID \n" +
           " Where 1=1 \n";
            sql += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 合并显示排班班次审核情况
        /// </summary>
        /// <param name="AuditID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable QueryTotalClassName(long AuditID, string BeginDate, string EndDate)
        {
            // Collects the distinct ClassIDs worked from BeginDate to EndDate inclusive by users
            // of the audit's departments, then returns the matching hr_workClass rows. The WHERE
            // tests on A1 drop rows where the left joins found no match, and the inner join drops
            // class IDs that have no hr_workClass row.
            string sql = @"
select A.* From (
select Distinct A1.ClassID
From HR_WorkClassAuditList T WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK)  On T.DepartmentID=U.DepartmentID
Left join HR_UserWorkClass A1 WITH(NOLOCK)  On U.UserID=A1.UserID
where 
T.AuditID=@AuditID
And A1.Workdate>=@BeginDate
and A1.Workdate<=@EndDate
) T
Inner Join hr_workClass A WITH(NOLOCK)  On T.ClassID=A.ID";
            ParameterList parms = new ParameterList();
            // @AuditID is passed as BigInt while both dates go as VarChar, leaving SQL Server to
            // convert them when comparing with Workdate.
            parms.addParameter("@AuditID", SqlDbType.BigInt, 0, AuditID);
            parms.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate);
            parms.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parms, dt);
            return dt;
        }

        /// <summary>
        /// Lists active check departments (D.Status=1) that the current user has rights to in
        /// System_UserDepartmentRight, with the assigned user's name. Condition follows that
        /// filter, so it must start with And.
        /// </summary>
        public DataTable QueryDepartment(string Condition)
        {
            string sql = " Select A.*,U.UserName,\n" +
                         " D.DepartmentName,D.AncestorName,D.Layer,D.AncestorID \n" +
                         " From HR_WorkCheckDepartment A WITH(NOLOCK) \n" +
                         " Inner Join System_Department D WITH(NOLOCK)  ON A.DepartmentID=D.DepartmentID \n" +
                         " Inner Join System_UserDepartmentRight DR WITH(NOLOCK)  ON DR.UserID=" + SystemUsers.UserID + " And A.DepartmentID=DR.DepartmentID \n" +
                         " Left Join System_Users U WITH(NOLOCK)  ON A.UserID=U.UserID \n" +
                         " where D.Status=1 \n";
            if (Condition != null) sql += Condition;
            sql += " Order By D.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the same result shape as QueryDepartment, but rights come from
        /// F_GetUserDeparetmentRight with the fixed first argument '10401215' instead of the rights
        /// table.
        /// </summary>
        public DataTable QueryDepartmentByRight(string Condition)
        {
            string sql = " Select A.*,U.UserName,\n" +
                         " D.DepartmentName,D.AncestorName,D.Layer,D.AncestorID \n" +
                         " From HR_WorkCheckDepartment A WITH(NOLOCK) \n" +
                         " Inner Join System_Department D WITH(NOLOCK)  ON A.DepartmentID=D.DepartmentID \n" +
                         " Inner Join F_GetUserDeparetmentRight('10401215'," + SystemUsers.UserID + ") DR ON A.DepartmentID=DR.DepartmentID \n" +
                         " Left Join System_Users U WITH(NOLOCK)  ON A.UserID=U.UserID \n" +
                         " where D.Status=1 \n";
            if (Condition != null) sql += Condition;
            sql += " Order By D.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 按审核部门查排班审核明细
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable queryAprovalDepartment(string Condition)
        {
            // Returns one row per audit list row, carrying the list row's department name
            // alongside its header's status. Rights are checked against the header's
            // AuditDepartmentID, not the list department. Because that join is inner, list rows
            // without a header are dropped despite the LEFT JOIN.
            string sql = string.Format(@" select wca.ID,wca.AuditMonth,wca.AuditUserID,wca.AuditStatus,
                wca.AuditTime,wca.CreateUserID,wca.CreateTime,D.DepartmentID,wca.TaskID,
                D.DepartmentName,D.AncestorName,
                CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
                when ISNULL(wca.AuditStatus,0)=1 then '未通过'
                when ISNULL(wca.AuditStatus,0)=5 then '待审核'
                when ISNULL(wca.AuditStatus,0)=6 then '已通过'
                END as AuditStatusName,
                ISNULL(c.userName,'') as CreateUserName,              
                ISNULL(u.userName,'') as AuditUserName
                FROM hr_WorkClassAuditlist A WITH(NOLOCK) 
                LEFT JOIN hr_WorkClassAudit wca WITH(NOLOCK) ON A.AuditID = wca.ID
                left join system_users C  WITH(NOLOCK) on wca.CreateUserID=C.userid 
                Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=wca.AuditDepartmentID
                left join system_users u WITH(NOLOCK)  on wca.auditUserID=u.userid 
                left join System_Department D WITH(NOLOCK)  on A.DepartmentID=D.DepartmentID 
              where 1=1 ", SystemUsers.UserID);

            if (Condition != null) sql += Condition;
            sql += " order by wca.AuditMonth desc,wca.id desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 按权限查审核部门排班审核明细
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable queryAprovalDepartmentByRight(string Condition)
        {
            // Identical to queryAprovalDepartment, except that rights come from
            // F_GetUserDeparetmentRight with the fixed argument '10401215'.
            string sql = string.Format(@" select wca.ID,wca.AuditMonth,wca.AuditUserID,wca.AuditStatus,
                wca.AuditTime,wca.CreateUserID,wca.CreateTime,D.DepartmentID,wca.TaskID,
                D.DepartmentName,D.AncestorName,
                CASE when ISNULL(wca.AuditStatus,0)=0 then '未报审'
                when ISNULL(wca.AuditStatus,0)=1 then '未通过'
                when ISNULL(wca.AuditStatus,0)=5 then '待审核'
                when ISNULL(wca.AuditStatus,0)=6 then '已通过'
                END as AuditStatusName,
                ISNULL(c.userName,'') as CreateUserName,              
                ISNULL(u.userName,'') as AuditUserName
                FROM hr_WorkClassAuditlist A WITH(NOLOCK) 
                LEFT JOIN hr_WorkClassAudit wca WITH(NOLOCK) ON A.AuditID = wca.ID
                left join system_users C  WITH(NOLOCK) on wca.CreateUserID=C.userid 
                Inner Join F_GetUserDeparetmentRight('10401215',{0}) DR ON DR.DepartmentID=wca.AuditDepartmentID
                left join system_users u WITH(NOLOCK)  on wca.auditUserID=u.userid 
                left join System_Department D WITH(NOLOCK)  on A.DepartmentID=D.DepartmentID 
              where 1=1 ", SystemUsers.UserID);

            if (Condition != null) sql += Condition;
            sql += " order by wca.AuditMonth desc,wca.id desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion
    }
}
