/*
 * Reads and updates job seekers in WEB_JobSeeker for the recruiting pool, returning query results
 * as DataTables filled through DataSource.Query. Every read joins the same lookup, department and
 * user tables, plus the newest HR_Recruitting_Entrant row per ID card. Most reads first check
 * whether the current SystemUsers.UserID holds a role right on a fixed menu ID, and show full ID
 * card and mobile numbers only if it does; otherwise they mask them. Writes take comma-separated
 * ID lists that the database splits with f_splitstr, or they call stored procedures with a 1/0
 * flag. Caller conditions are appended as-is after a WHERE clause, so they must start with " and
 * ".
 */
using System.Collections;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// 人员池
    /// </summary>
    public class Pool : BusinessBase
    {
        /// <summary>
        /// Binds the base class to WEB_JobSeeker, the table that every query and update below works
        /// on.
        /// </summary>
        public Pool() : base("WEB_JobSeeker") { }

        /// <summary>
        /// 在查询的时候，如果该人员被发起录用，需要列入到录用表中去，这样，方便去查询，
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Returns one row per matching role right held by the current user on menu
            // '1040102010'. Any row at all grants the unmasked view; the row contents are never
            // read.
            string sqls = @"select * from System_RoleRight sr with(nolock) 
                              inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                              where sr.MenuID='1040102010' and su.UserID=" + SystemUsers.UserID;
            DataTable dtAd = new DataTable();
            DataSource.Query(sqls, null, dtAd);

            // With at least one matching role right, the ID card and mobile columns come back in
            // full; with none, the else branch masks them.
            if (dtAd.Rows.Count > 0)
            {
                // Lists only audited seekers, because a null CheckStatus counts as 1. Sex falls
                // back to '男' when no lookup row matches. Age is a DATEDIFF in years, which counts
                // year boundaries crossed, so it can be one higher before this year's birthday.
                // Subquery R keeps the highest entrant ID per ID card and joins it by JobSeekerID.
                // RecruittingStatus is therefore -1 when that newest row is missing or belongs to
                // another seeker.
                string sql = @"SELECT A.Id,A.Name,A.IDCard,A.Mobile,A.School,A.speciality,A.CreateTime,
                A.ReportStatus,A.IsLocked, A.LockUpdateUserID,A.TaskID,A.IsBlacklist,A.IsLocked,
                isnull(P.paramValueName,'男') As SexName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName, 
                U.UserName As CreateUserName ,F.paramvalueName AS IDTypeName,
                ISNULL(R.ReportStatus,-1) AS RecruittingStatus
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5' 
                left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID 
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                Where isnull(A.CheckStatus,1)=1 ";
                // Condition is glued directly after the WHERE filter, so it must begin with " and
                // " and use the aliases above (A, C, U, D, E, F, R, P).
                if (!string.IsNullOrEmpty(Condition))
                {
                    sql += Condition;
                }

                // Orders by descending ID so the newest records come first.
                sql += " Order By A.ID Desc ";
                 DataTable dt = new DataTable();
                 DataSource.Query(sql, null, dt);
                 return dt;
            }
            else
            {
                // Same query as the full-view branch, except for masking. An 18-character ID card
                // becomes the first 4 characters, six asterisks and the last 4 (14 characters). An
                // 11-digit mobile becomes the first 3, three asterisks and the last 3 (9
                // characters).
                string sql = @"SELECT A.Id,A.Name,
                         LEFT(A.IDCard,4) + '******' + RIGHT(A.IDCard,4) AS IDCard,
                         LEFT(A.Mobile,3) + '***' + RIGHT(A.Mobile,3) AS Mobile,A.School,A.speciality,A.CreateTime,
                        A.ReportStatus,A.IsLocked, A.LockUpdateUserID,A.TaskID,A.IsBlacklist,A.IsLocked,
                isnull(P.paramValueName,'男') As SexName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName, 
                U.UserName As CreateUserName ,F.paramvalueName AS IDTypeName,
                ISNULL(R.ReportStatus,-1) AS RecruittingStatus
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5' 
                left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                Where isnull(A.CheckStatus,1)=1 ";
                if (!string.IsNullOrEmpty(Condition))
                {
                    sql += Condition;
                }

                sql += " Order By A.ID Desc ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                return dt;
            }
            
        }

        /// <summary>
        /// 简历待审核
        /// </summary>
        public DataTable QueryResume(string Condition, string state)
        {
            // Same role-right test as Query, but against menu '1040101810', so visibility on this
            // resume screen is granted separately.
            string sqls = @"select * from System_RoleRight sr with(nolock) 
                              inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                              where sr.MenuID='1040101810' and su.UserID=" + SystemUsers.UserID;
            DataTable dtAd = new DataTable();
            DataSource.Query(sqls, null, dtAd);

            if (dtAd.Rows.Count > 0)
            {
                // Has no CheckStatus filter (Where 1=1), so both audited and pending resumes
                // appear. CheckStatusName reads '已审核' when CheckStatus is null or 1 and '待审核' for
                // any other value. AuditUserName comes from a second join to System_Users on
                // AuditUserID.
                string sql = @"Select A.Id,A.Name,A.IDCard,A.Mobile, A.School,A.speciality,A.CreateTime,A.AuditTime,A.CheckStatus,
                isnull(P.paramValueName,'男') As SexName,
                Case When isnull(A.CheckStatus,1)=1 Then '已审核' Else '待审核' End CheckStatusName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName,F.paramvalueName AS IDTypeName,
                U.UserName As CreateUserName,SU.UserName As AuditUserName
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E on A.eduLevel = e.paramvalue and e.paramTypeid = '5'
                left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID
                left join System_Users SU WITH(NOLOCK) on A.AuditUserID= SU.UserID 
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                Where 1=1 ";
                if (!string.IsNullOrEmpty(Condition))
                {
                    sql += Condition;
                }
                // Stays null when no state is given, so the query then runs without parameters.
                ParameterList parameter = null;
                // state is a comma-separated list of check statuses, passed as a bound parameter
                // and split server-side. Null CheckStatus is compared as 1, so state "1" matches
                // both explicitly audited rows and rows never given a status.
                if (!string.IsNullOrEmpty(state))
                {
                    sql += " and isnull(A.CheckStatus,1) in (Select F.F1 From f_splitstr(@State,',') F )";
                    parameter = new ParameterList();
                    parameter.addParameter("@State", SqlDbType.VarChar, 8000, state);
                }

                sql += " Order By A.ID Desc ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, parameter, dt);
                return dt;
            }
            else
            {
                // Masked variant of the resume query. It applies the same 4/4 ID card and 3/3
                // mobile masking as Query and is otherwise identical.
                string sql = @"Select A.Id,A.Name,
		                         LEFT(A.IDCard,4) + '******' + RIGHT(A.IDCard,4) AS IDCard, LEFT(A.Mobile,3) + '***' + RIGHT(A.Mobile,3) AS Mobile,
		                         A.School,A.speciality,A.CreateTime,A.AuditTime,A.CheckStatus,
                isnull(P.paramValueName,'男') As SexName,
                Case When isnull(A.CheckStatus,1)=1 Then '已审核' Else '待审核' End CheckStatusName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName,F.paramvalueName AS IDTypeName,
                U.UserName As CreateUserName,SU.UserName As AuditUserName
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E on A.eduLevel = e.paramvalue and e.paramTypeid = '5'
                left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID 
                left join System_Users SU WITH(NOLOCK) on A.AuditUserID= SU.UserID 
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                Where 1=1 ";
                // Condition is appended before the state filter, so it must also start with " and
                // ".
                if (!string.IsNullOrEmpty(Condition))
                {
                    sql += Condition;
                }
                ParameterList parameter = null;
                // Bound through @State exactly as in the full-view branch.
                if (!string.IsNullOrEmpty(state))
                {
                    sql += " and isnull(A.CheckStatus,1) in (Select F.F1 From f_splitstr(@State,',') F )";
                    parameter = new ParameterList();
                    parameter.addParameter("@State", SqlDbType.VarChar, 8000, state);
                }

                sql += " Order By A.ID Desc ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, parameter, dt);
                return dt;
            }
        }
                
        /// <summary>
        /// Unpaged pool listing filtered by a state code. It returns every WEB_JobSeeker column
        /// (A.*), with no role check or masking, and is limited to audited rows.
        /// </summary>
        public System.Data.DataTable Query(string Condition, int state, long UserID)
        {
            string sql = @"Select A.*,
                isnull(P.paramValueName,'男') As SexName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName, 
                U.UserName As CreateUserName ,F.paramvalueName AS IDTypeName,
                ISNULL(R.ReportStatus,-1) AS RecruittingStatus
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5' 
                left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID 
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                Where  isnull(A.CheckStatus,1)=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            string where = "";
            // Codes that are not listed, such as 0 or 4, add no extra filter and return every
            // audited row that matches Condition.
            switch (state)
            {
                // Keeps seekers locked by the given UserID; UserID is written into the SQL as a
                // number.
                case 1:
                    where = " and a.IsLocked=1 and LockUpdateUserID= " + UserID  ;
                    break;
                // Codes 2 and 3 test the joined entrant row, so seekers with no matching newest
                // entrant row are excluded, because NULL never equals 0 or 1.
                case 2:
                    where = " and R.ReportStatus=0";
                    break;
                case 3:
                    where = " and R.ReportStatus=1";
                    break;
                // Keeps only blacklisted seekers.
                case 5:
                    where = " and a.IsBlacklist=1";
                    break;
                // Keeps seekers that are unlocked or locked by this user, not blacklisted, and
                // whose own ReportStatus is -1. It reads a.ReportStatus on the seeker row, not
                // R.ReportStatus.
                case 6:
                    where = " and ((a.IsLocked=1 and LockUpdateUserID= " + UserID + ") or a.IsLocked=0) and a.ReportStatus=-1 and a.IsBlacklist=0";
                    break;
            }
            sql += where;
            sql += " Order By A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public System.Data.DataTable Query(string Condition, int state, long UserID, int PageSize, int PageIndex)
        {
            // The count statement joins only C, U, D, E, F and R. Condition and the state filter
            // are applied to both statements, so they may reference only those aliases and A, not
            // P or U1.
            string sql = @" declare @SumCount bigint 
                  Select @SumCount=count(1) From WEB_JobSeeker A WITH(NOLOCK) left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                  left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid ='30' 
                  left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5'  
                  left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                  Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                    INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID
                  Where isnull(A.CheckStatus,1)=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            // State codes mean the same as in the unpaged overload: 1 locked by UserID, 2 and 3
            // entrant ReportStatus 0 and 1, 5 blacklisted, 6 available to this user.
            string where = "";
            switch (state)
            {
                case 1:
                    where = " and a.IsLocked=1 and LockUpdateUserID= " + UserID;
                    break;
                case 2:
                    where = " and R.ReportStatus=0";
                    break;
                case 3:
                    where = " and R.ReportStatus=1";
                    break;
                case 5:
                    where = " and a.IsBlacklist=1";
                    break;
                case 6:
                    where = " and ((a.IsLocked=1 and LockUpdateUserID= " + UserID + ") or a.IsLocked=0) and a.ReportStatus=-1 and a.IsBlacklist=0";
                    break;
            }
            // Completes the count statement; the same where text is appended again to the page
            // statement.
            sql += where;
            // Decides masking for the page columns, using the same menu right as the unpaged
            // Query(string).
            string sqls = @"select * from System_RoleRight sr with(nolock) 
                              inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                              where sr.MenuID='1040102010' and su.UserID=" + SystemUsers.UserID;
            DataTable dtAd = new DataTable();
            DataSource.Query(sqls, null, dtAd);
            // Chooses between raw and masked ID card/mobile expressions, which are spliced into
            // the select list below.
            string idCardMobile = dtAd.Rows.Count > 0 ? "A.IDCard,A.Mobile," : "LEFT(A.IDCard,4) + '******' + RIGHT(A.IDCard,4) AS IDCard,LEFT(A.Mobile,3) + '***' + RIGHT(A.Mobile,3) AS Mobile,";
            // row_number is computed after filtering, so RowIndex runs 1..N over matching rows in
            // descending ID order and matches the ordering used by the unpaged queries.
            sql += " \n select * from ( Select row_number() over( Order By A.ID Desc ) RowIndex,@SumCount as SumCount,A.ID,A.TaskID,A.LockUpdateUserID,A.Name," + idCardMobile + "A.Post,A.CreateTime,A.speciality,A.School,";
            sql += " A.LockDepartmentID,A.IsBlacklist,A.IsLocked,isnull(P.paramValueName,'男') As SexName,DateDiff(Year,A.Birthday,GetDate()) Age, \n";
            sql += " C.AncestorName,C.departmentName,D.paramvalueName as StationName,E.paramValueName as eduLevelName,U.UserName As CreateUserName ,F.paramvalueName AS IDTypeName,ISNULL(R.ReportStatus,-1) AS RecruittingStatus, ";
            // IsUser is 1 when the seeker's UserID matches an existing System_Users row (via join
            // U1), else 0.
            sql += " A.UserID,CASE WHEN ISNULL(U1.ID,0)=0 THEN 0 ELSE 1 END AS IsUser ";
            sql += " From WEB_JobSeeker A WITH(NOLOCK) left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID ";
            sql += " left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5' ";
            sql += " left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6' ";
            sql += " LEFT JOIN System_Users U1 WITH(NOLOCK) ON A.UserID=U1.UserID ";
            sql += " left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216'";
            sql += " Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK) \n ";
            sql += "  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID  \n";
             // Repeats the count statement's filter so that SumCount and the numbered rows
             // describe the same set.
             sql += " Where isnull(A.CheckStatus,1)=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += where;
            // Selects a 1-based page: PageIndex 3 with PageSize 20 gives RowIndex 41 to 60.
            // PageIndex 0 gives the range -19 to 0, which returns no rows.
            sql += @") t  where( RowIndex between ((" + PageIndex + @"-1)*" + PageSize + @"+1) and (" + PageIndex + @"*" + PageSize + @")) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 简历待审核
        /// </summary>
        public System.Data.DataTable Query(string Condition, string state, int PageSize, int PageIndex)
        {
            
           // Paged resume listing built like the paged pool query: a count into @SumCount, then
           // one numbered page. It has no CheckStatus restriction and no role check, and it
           // returns A.* with raw ID card and mobile values.
           string sql = @" declare @SumCount bigint 
                  Select @SumCount=count(1) From WEB_JobSeeker A WITH(NOLOCK) left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                  left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid ='30' 
                  left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5'  
                  left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' 
                  Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK)
                    INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID
                  Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            string where = "";
            ParameterList parameter = null;
            // The single @State parameter serves both statements in the batch, because the same
            // where text is appended to each.
            if (!string.IsNullOrEmpty(state))
            {
                where = " and isnull(A.CheckStatus,1) in (Select F.F1 From f_splitstr(@State,',') F )";
                parameter = new ParameterList();
                parameter.addParameter("@State", SqlDbType.VarChar, 8000, state);
            }
           
            // Filters the count statement; the identical text is appended again to the page
            // statement.
            sql += where;
            sql += " \n select * from ( Select row_number() over( Order By A.ID Desc ) RowIndex,@SumCount as SumCount,A.*,isnull(P.paramValueName,'男') As SexName,DateDiff(Year,A.Birthday,GetDate()) Age, ";
            sql += " C.AncestorName,C.departmentName,D.paramvalueName as StationName,E.paramValueName as eduLevelName,U.UserName As CreateUserName,F.paramvalueName AS IDTypeName,ISNULL(R.ReportStatus,-1) AS RecruittingStatus ";
            // Adds AuditUserName and the same CheckStatusName labels as QueryResume.
            sql += " ,SU.UserName As AuditUserName ,Case When isnull(A.CheckStatus,1)=1 Then '已审核' Else '待审核' End CheckStatusName ";
            sql += " From WEB_JobSeeker A WITH(NOLOCK) left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID ";
            sql += " left join system_paramValue D WITH(NOLOCK) on A.station = D.paramvalue and D.paramTypeid = '30' left join system_paramValue E WITH(NOLOCK) on A.eduLevel = e.paramvalue and e.paramTypeid = '5' ";
            sql += " left join system_paramValue F WITH(NOLOCK) on A.IDType = F.paramvalue and F.paramTypeid = '1040051216' ";
            sql += " Left JOIN ( SELECT HC.* FROM HR_Recruitting_Entrant HC WITH(NOLOCK) \n ";
            sql += "  INNER JOIN ( SELECT MAX(ID) ID FROM HR_Recruitting_Entrant WITH(NOLOCK) GROUP BY IDCard )T ON HC.ID=T.ID ) R ON A.Id=R.JobSeekerID  \n";
            sql += " left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6' ";
            // The page statement restarts from Where 1=1, so Condition and the state filter follow
            // it exactly as in the count statement.
            sql += " left join System_Users SU WITH(NOLOCK) on A.AuditUserID= SU.UserID  Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += where;
            // Same 1-based page window as the other paged overload: PageIndex 2 with PageSize 50
            // gives rows 51 to 100.
            sql += @") t  where( RowIndex between ((" + PageIndex + @"-1)*" + PageSize + @"+1) and (" + PageIndex + @"*" + PageSize + @")) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameter, dt);
            return dt;
        }

        /// <summary>
        /// 加入人员池
        /// </summary>
        public ReturnCode Save(Hashtable ht)
        {
            // The caller's hashtable must already hold @IsPool and @CID under those exact names.
            // This adds @UserID, changing the caller's hashtable, and Hashtable.Add throws if
            // @UserID is already present.
            ht.Add("@UserID", SystemUsers.UserID);
            // @CID is a comma-separated ID list. Every listed seeker gets the same IsPool value,
            // the server's current time and the current user as pool user.
            string Sql = "Update WEB_JobSeeker \n  Set IsPool=@IsPool,PoolTime=GetDate(),PoolUserID=@UserID Where ID IN(Select F.F1 From f_splitstr(@CID,',') F ) ";
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            // Returns the ReturnCode from DataSource.Execute.
            return DataSource.Execute(Sql, pl);
        }

         /// <summary>
        /// 锁定人员 
        /// </summary>
        public ReturnCode Lock(long id, string remark,long UserID)
        {

            // Locks through HR_JobSeeker_Lock with @IsLock set to 1, on behalf of the given UserID
            // rather than the session user. Size 0 is passed for the fixed-size numeric types; the
            // remark is declared up to 1000 characters.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@JobSeekerID", SqlDbType.BigInt, 0, id);
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parameter.addParameter("@IsLock", SqlDbType.Int, 0, 1);
            parameter.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);
            DataTable result = new DataTable();
            return DataSource.RunProc("HR_JobSeeker_Lock", parameter, result);
        }

        /// <summary>
        /// 解锁人员
        /// </summary>
        public ReturnCode UnLock(long id, string remark, long UserID)
        {
            // Calls the same procedure as Lock with @IsLock set to 0. The remark is still sent.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@JobSeekerID", SqlDbType.BigInt, 0, id);
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parameter.addParameter("@IsLock", SqlDbType.Int, 0, 0);
            parameter.addParameter("@Remark", SqlDbType.VarChar, 1000, remark);
            DataTable result = new DataTable();
            return DataSource.RunProc("HR_JobSeeker_Lock", parameter, result);
        }

        public ReturnCode SetBlackList(long id, string blackListCause, long UserID)
        {
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@JobSeekerID", SqlDbType.BigInt, 0, id);
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parameter.addParameter("@IsBlackList", SqlDbType.Int, 0, 1);
            parameter.addParameter("@BlackListCause", SqlDbType.VarChar, 1000, blackListCause);
            DataTable result = new DataTable();
            return DataSource.RunProc("HR_JobSeeker_BlackList", parameter, result);
        }

        public ReturnCode UnBlackList(long id, string blackListCause, long UserID)
        {
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@JobSeekerID", SqlDbType.BigInt, 0, id);
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parameter.addParameter("@IsBlackList", SqlDbType.Int, 0, 0);
            parameter.addParameter("@BlackListCause", SqlDbType.VarChar, 1000, blackListCause);
            DataTable result = new DataTable();
            return DataSource.RunProc("HR_JobSeeker_BlackList", parameter, result);
        }

        /// <summary>
        /// 审核人员简历
        /// </summary>
        public ReturnCode Audit(string id,string CheckStatus)
        {
            // id is a comma-separated list, so one call audits many seekers with the same
            // CheckStatus. The audit user is the session user from SystemUsers, not a parameter.
            ParameterList parameter = new ParameterList();
            ReturnCode rc = new ReturnCode();
            parameter.addParameter("@CheckStatus", SqlDbType.VarChar, 50, CheckStatus);
            parameter.addParameter("@ID", SqlDbType.VarChar, 8000, id);
            string result = "update Web_JobSeeker set CheckStatus=@CheckStatus,AuditUserID=" +SystemUsers.UserID +
                                ",AuditTime=getdate() Where ID in (Select F.F1 From f_splitstr(@ID,',') F )";


            // The update runs through Query; its ReturnCode is returned, and the table filled
            // stays empty.
            DataTable dtb = new DataTable();
            return DataSource.Query(result,parameter,dtb);

        }

        /// <summary>
        /// Deletes a comma-separated list of seekers in two steps, a check followed by the delete.
        /// If any listed seeker already has a TaskID, it returns Code -100 and deletes none of
        /// them.
        /// </summary>
        public ReturnCode Del(string id)
        {
            ReturnCode rc = new ReturnCode();

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.VarChar, 8000, id);
            string sql = "select * from Web_JobSeeker WITH(NOLOCK) Where ID in (Select F.F1 From f_splitstr(@ID,',') F )";
            DataTable dt = new DataTable();
            // Loads every listed row so the TaskID of each one can be checked before anything is
            // removed.
            DataSource.Query(sql, parameter, dt);
            foreach (DataRow row in dt.Rows)
            {
                 // A null TaskID comes back as DBNull, whose ToString is empty, so it counts as no
                 // task and does not block deletion.
                 if (row["TaskID"].ToString()!="")
                {
                    rc.Code = -100;
                    rc.Summary = "该人员已经发起录用流程，不能删除！";
                    return rc;
                }
                 
            }

            // The delete gets its own parameter list holding the same ID string, instead of
            // reusing the list from the check.
            ParameterList deleteParameter = new ParameterList();
            deleteParameter.addParameter("@ID", SqlDbType.VarChar, 8000, id);
            sql = " delete Web_JobSeeker where ID in (Select F.F1 From f_splitstr(@ID,',') F )";
            // Runs only when no listed seeker has a task; the ReturnCode from Execute is returned.
            return DataSource.Execute(sql, deleteParameter);

        }

        /// <summary>
        /// 后去录用表 HR_Recruitting_Entrant 中的人员、
        /// </summary>
        public DataTable QueryRecruitting(string Condition)
        {
            // Reads entrant records directly from HR_Recruitting_Entrant with alias A, no joins
            // and no ordering.
            string sql = @"select * from HR_Recruitting_Entrant A WITH(NOLOCK) Where 1=1";
            // Condition must start with " and " like the other methods. Both an empty string and
            // null leave the base query unchanged, because appending null to a string adds
            // nothing.
            if(Condition!="")
            {
                sql += Condition;

            }

            DataTable dt = new DataTable();
            // Passes no parameters, so any values in Condition must already be written into the
            // text.
            DataSource.Query(sql, null, dt);
            return dt;
        }

    }
}
