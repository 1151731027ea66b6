/*
 * Reads and writes HR_ChangeDetail rows, which record a person's department, post, business type,
 * salary level and grade level changes, along with some lookups against workflow tables. The read
 * methods build SQL text, quote values with SqlStr and SqlInList, and run it through DataSource.
 * Results go into a new DataTable, or into the inherited dataSet for the find methods. Most add
 * and update overloads instead put values on the inherited Parameters list and end with submit, so
 * each value must be added before submit runs. FireApp, Add, Update and Edit write their own SQL,
 * and four write paths first clear System_Users.RecordCode when a system setting allows it.
 */
using System;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 人员变动详细资料
    /// </summary>
    public class ChangeDetail : BusinessBase
    {
        /// <summary>
        /// Passes HR_ChangeDetail to the base constructor. The methods below that call submit never
        /// name a table themselves, so the base gets its target from here.
        /// </summary>
        public ChangeDetail()
            : base("HR_ChangeDetail")
        {
        }
        /// <summary>
        /// 获取人员最后一次部门调配的时间
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DateTime GetLastDepartmentChange(string UserID)
        {
            // Takes the highest-ID row with a non-null NewDep, so the most recently entered
            // transfer wins even if another row has a later ForceDate; LastChargeDetail orders by
            // ForceDate instead. WITH(NOLOCK) reads without shared locks and can see rows not yet
            // committed.
            string sql = " Select top 1  ForceDate from HR_ChangeDetail WITH(NOLOCK) Where UserID ='" + SqlStr(UserID) + "' And NewDep Is Not Null Order By ID Desc ";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            // Only the first column of the first row is read. Any non-null NewDep counts as a
            // department change, whatever else the row changed.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToDate( dt.Rows[0][0]);
            }
            // With no transfer row, a fixed floor date string goes through the same converter, so
            // the method also returns a DateTime on empty results and callers can compare against
            // that floor.
            return PublicFuction.CNullToDate("1900-01-01");
        }
        /// <summary>
        /// 判断某业务类型是否已经存在BPM审核数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="BusinessCode"></param>
        /// <returns></returns>
        public bool IsExistsBPM(string UserID, string BusinessCode)
        {
            string sql = "";
            // BusinessCode may be a comma list, which SqlInList expands into quoted items. A row
            // counts only while its Status is 0, and 'top 1 1' just tests whether any such row
            // exists.
            sql += " select top 1 1 from WF_BusinessUserBPM a WITH(NOLOCK) "
                    + " where a.UserID = '" + SqlStr(UserID) + "' and BusinessCode in (" + SqlInList(BusinessCode) + ") and Status = 0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否存在未执行的离职数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool IsExistsFire(string UserID)
        {
            string sql = "";
            // TypeId 4 is the type FireApp writes for the resignation row itself. IsRun 0 is what
            // the add methods store when ForceDate is still in the future, so this tests for a
            // resignation waiting to take effect.
            sql += " SELECT * FROM dbo.HR_ChangeDetail WITH(NOLOCK) WHERE UserId='" + SqlStr(UserID) + "' AND TypeId=4 AND IsRun=0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否存在未执行的入职数据,并返回当前未执行的的入职数据的TaskID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string IsExistsJoin(string UserID)
        {
            string sql = "";
            // Keeps only type 1 rows that have not run and whose ForceDate is now or later, so a
            // row whose date has passed but still has IsRun 0 is not reported. With several
            // matches there is no ORDER BY, so which TaskID comes back is not fixed.
            sql += " SELECT TaskID FROM dbo.HR_ChangeDetail WITH(NOLOCK) WHERE UserId='" + SqlStr(UserID) + "' AND TypeId=1 AND IsRun=0 AND ForceDate>=getdate()";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // "0" is the no-match value, the same sentinel GetBPMTaskID returns, so callers
            // compare strings rather than numbers.
            string taskID = "0";
            if (dt.Rows.Count > 0)
            {
                // TaskID is read by column name and returned as its text form.
                taskID = dt.Rows[0]["TaskID"].ToString();
            }
            return taskID;
        }
        /// <summary>
        /// 获取业务类型是否已经存在BPM审核数据的TaskID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="BusinessCode"></param>
        /// <returns></returns>
        public string GetBPMTaskID(string UserID, string BusinessCode)
        {
            string taskID = "0";
            string sql = "";
            // Uses the same filter as IsExistsBPM(UserID, BusinessCode), so this returns a real
            // TaskID exactly when that method returns true.
            sql += " select top 1 TaskID from WF_BusinessUserBPM a WITH(NOLOCK) "
                    + " where a.UserID = '" + SqlStr(UserID) + "' and BusinessCode in (" + SqlInList(BusinessCode) + ") and Status = 0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                taskID = dt.Rows[0]["TaskID"].ToString();
            }
            return taskID;
        }
        /// <summary>
        /// 判断BPM引擎数据库中是否存在未执行的流程数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="BusinessCode"></param>
        /// <returns></returns>
        public bool isExistsBPMInBPMDB(string UserID, string BusinessCode)
        {
            string bpmMainTbl = "";
            string bpmMatterTeTbl = "";
            // Only business code 1007 maps to workflow main and detail table names. The names are
            // spliced into the dynamic query below.
            switch (BusinessCode)
            { 
                case "1007":
                    bpmMainTbl = "BPM_人事变动";
                    bpmMatterTeTbl = "BPM_人事变动_明细";
                    break;
                default:
                    bpmMainTbl = "";
                    bpmMatterTeTbl = "";
                    break;
            }

            // The whole batch runs on the server. It reads the workflow database name from
            // System_ParamValue (type 100801, value ID 2, the same pair BPMSort reads through
            // getParamValue), then builds and EXECs a second query, because a database name cannot
            // come from a variable in a plain SELECT.
            string sql = " DECLARE @BPMDB VARCHAR(20)   \n";
            sql += " DECLARE @SQL  VARCHAR(4000)  \n";
            sql += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            sql += " SELECT @SQL=' SELECT TOP 1 1 FROM ' ";
            sql += " \t+@BPMDB+'.." + bpmMainTbl + " A INNER JOIN ' ";
            sql += " \t+@BPMDB+'.." + bpmMatterTeTbl + " B ON A.TaskID=B.TaskID ' ";
            // UserID is escaped twice because it sits in a string literal inside the @SQL string
            // literal. For example, a'b becomes a''''b in the batch text, a''b inside @SQL, and
            // a'b again when exec runs the inner query.
            sql += "    +'WHERE A.IsRun=0 AND B.UserID=''" + SqlStr(SqlStr(UserID)) + "''' ";
            sql += " exec(@SQL) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // A match needs a workflow main row with IsRun 0 that has at least one detail row for
            // the user.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否入职的最后一条记录
        /// </summary>
        /// <param name="UserID">查询条件：用户ID</param>
        /// <returns></returns>
        public bool IsJoin(string UserID)
        {
            // The subquery finds the user's highest ID over all types. The outer filter returns a
            // row only when that latest row is type 1, so a later row of any other type makes this
            // false. Example: IDs 8 of type 1 and 9 of type 3 give false.
            string sql = "  \nSelect 1 From HR_ChangeDetail WITH(NOLOCK)  Where ID IN(Select Max(ID) As ID from HR_ChangeDetail Where UserID ='" + SqlStr(UserID) + "') And TypeID=1 ";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否有过入职记录
        /// </summary>
        /// <param name="UserID">查询条件：用户ID</param>
        /// <returns></returns>
        public bool IsReJoin(string UserID)
        {
            // Unlike IsJoin, any type 1 row in the user's history counts here, however old it is
            // or whatever came after it.
            string sql = "  \nSelect * From HR_ChangeDetail WITH(NOLOCK)  Where TypeID=1 And UserID='" + SqlStr(UserID) + "'\n";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 取得最后一次离职记录,按ID排序
        /// </summary>
        /// <returns></returns>
        public virtual ReturnCode findLastFire(string UserID)
        {
            // Picks the user's latest row by ID and returns it only when it is type 4, with
            // System_Users.IsBlackList added. If the latest row is any other type, the result is
            // empty. Rows go into the inherited dataSet, and the ReturnCode from Query is
            // returned.
            string sql = "Select A.*,B.IsBlackList From HR_ChangeDetail A WITH(NOLOCK) left join System_Users B WITH(NOLOCK)  on A.UserID = B.UserID Where A.ID IN( Select Top 1 ID from HR_ChangeDetail WITH(NOLOCK)   \n Where UserID='" + SqlStr(UserID) + "'  Order By ID Desc ) And A.TypeID='4' \n";
            return DataSource.Query(sql, null, this.dataSet);
        }
        /// <summary>
        /// get取得最后一次离职申请时间降序排序
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public virtual ReturnCode findLastFireApp(string UserID)
        {
            // Orders type 6 rows by OperatorDate rather than ID, so the one most recently operated
            // on is returned, again into this.dataSet.
            string sql = "Select Top 1 * from HR_ChangeDetail WITH(NOLOCK) \n Where TypeID='6' And UserID='" + SqlStr(UserID) + "' Order By OperatorDate Desc \n";
            return DataSource.Query(sql, null, this.dataSet);
        }
        /// <summary>
        /// get取得最后一次离职申请时间降序排序
        /// </summary>
        /// <param name="UserID"></param>
        /// 离职申请排除本身已离职的操作
        /// <returns></returns>
        public virtual ReturnCode findLastFireApp1(string UserID)
        {
            // Skips any type 6 row that has a type 4 row with a higher ID for the same user, so an
            // application already followed by a resignation is ignored. Example: rows ID 10 type
            // 6, ID 11 type 4 and ID 15 type 6 leave only ID 15. Among the remaining rows, the
            // latest OperatorDate wins.
            string sql = "Select Top 1 * from HR_ChangeDetail A \n Where A.TypeID='6' And A.UserID='" + SqlStr(UserID) + "' AND NOT EXISTS(SELECT 1 FROM HR_ChangeDetail B WHERE B.TypeId='4' And B.UserID=A.UserId AND A.ID<B.ID)  Order By OperatorDate Desc \n";
            return DataSource.Query(sql, null, this.dataSet);
        }
        /// <summary>
        /// Returns change rows with display names resolved for the user, the operator, both
        /// departments, posts, business types, salary levels, change type and grade levels.
        /// Condition is appended raw after 'Where 1=1', so it must begin with AND or OR and carry
        /// its own quoting.
        /// </summary>
        public DataTable AdvQuery(string Condition)
        {
            // Each System_ParamValue join is pinned to one ParamTypeId, because the same
            // ParamValue code can occur in several categories. LEFT JOINs keep rows whose codes
            // have no match, with null names. CONVERT style 120 cut to VARCHAR(10) gives
            // ForceDateTime as yyyy-mm-dd.
            string sql = " SELECT A.*,B.UserName,Ac.UserName As OperatorUserName,\nG.paramValueName As TypeName,B.IsDifficulty,\n"
            + "C.AncestorName as NowDepartmentName,D.AncestorName as NewDepartmentName, \n"
            + "e.paramValueName as NowPostName,f.paramValueName as NewPostName, \n"
            + "C1.paramValueName as NowBusinessName,D1.paramValueName as NewBusinessName, \n"
            + "E1.paramValueName as NowSalaryLevelName,F1.paramValueName as NewSalaryLevelName, \n"
            + "CONVERT(VARCHAR(10),A.ForceDate,120) AS ForceDateTime, \n"
            + "H.paramValueName as NowGradeLevelName,H1.paramValueName as NewGradeLevelName \n"
                + " From HR_ChangeDetail A WITH(NOLOCK) \n"
                + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                + "LEFT JOIN System_users AC WITH(NOLOCK) on A.OperatorUser = AC.UserID \n"
                + "LEFT JOIN System_department C WITH(NOLOCK) on A.NowDep = C.DepartmentID \n"
                + "LEFT JOIN System_department D WITH(NOLOCK) on A.NewDep = D.DepartmentID \n"
                + "Left Join System_ParamValue E WITH(NOLOCK) on A.NowPost =e.ParamValue and e.ParamTypeId=30 \n"
                + "Left Join System_ParamValue F WITH(NOLOCK) on A.NewPost =f.ParamValue and f.ParamTypeId=30 \n"
                + "Left Join System_ParamValue C1 on A.NowBusiness =C1.ParamValue and C1.ParamTypeId=10400501 \n"
                + "Left Join System_ParamValue D1 on A.NewBusiness =D1.ParamValue and D1.ParamTypeId=10400501 \n"
                + "Left Join System_ParamValue E1 on A.NowSalaryLevel =E1.ParamValue and E1.ParamTypeId=27 \n"
                + "Left Join System_ParamValue F1 on A.NewSalaryLevel =F1.ParamValue and F1.ParamTypeId=27 \n"
                + "Left Join System_ParamValue G on A.TypeID =G.ParamValue and G.ParamTypeId=10400507 \n"
                + "Left Join System_ParamValue H on A.NowGradeLevel =H.ParamValue and H.ParamTypeId=1040051170 \n"
                + "Left Join System_ParamValue H1 on A.NewGradeLevel =H1.ParamValue and H1.ParamTypeId=1040051170 \n"
                + " Where 1=1 ";
            // A null or empty Condition leaves only the 1=1 filter, so every change row of every
            // user is returned, in ID order.
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order by A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询变动记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable find(string userId)
        {
            // Same projection as AdvQuery plus B.PostType, but filtered by one user instead of a
            // condition built by the caller.
            string sql = " SELECT A.*,B.UserName,Ac.UserName As OperatorUserName,\nG.paramValueName As TypeName,B.IsDifficulty,\n"
            + "C.AncestorName as NowDepartmentName,D.AncestorName as NewDepartmentName, \n"
            + "e.paramValueName as NowPostName,f.paramValueName as NewPostName, \n"
            + "C1.paramValueName as NowBusinessName,D1.paramValueName as NewBusinessName, \n"
            + "E1.paramValueName as NowSalaryLevelName,F1.paramValueName as NewSalaryLevelName, \n"
            + "CONVERT(VARCHAR(10),A.ForceDate,120) AS ForceDateTime,B.PostType, \n"
            + "H.paramValueName as NowGradeLevelName,H1.paramValueName as NewGradeLevelName \n"
                + " From HR_ChangeDetail A WITH(NOLOCK) \n"
                + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                + "LEFT JOIN System_users AC WITH(NOLOCK) on A.OperatorUser = AC.UserID \n"
                + "LEFT JOIN System_department C WITH(NOLOCK) on A.NowDep = C.DepartmentID \n"
                + "LEFT JOIN System_department D WITH(NOLOCK) on A.NewDep = D.DepartmentID \n"
                + "Left Join System_ParamValue E on A.NowPost =e.ParamValue and e.ParamTypeId=30 \n"
                + "Left Join System_ParamValue F on A.NewPost =f.ParamValue and f.ParamTypeId=30 \n"
                + "Left Join System_ParamValue C1 on A.NowBusiness =C1.ParamValue and C1.ParamTypeId=10400501 \n"
                + "Left Join System_ParamValue D1 on A.NewBusiness =D1.ParamValue and D1.ParamTypeId=10400501 \n"
                + "Left Join System_ParamValue E1 on A.NowSalaryLevel =E1.ParamValue and E1.ParamTypeId=27 \n"
                + "Left Join System_ParamValue F1 on A.NewSalaryLevel =F1.ParamValue and F1.ParamTypeId=27 \n"
                + "Left Join System_ParamValue G on A.TypeID =G.ParamValue and G.ParamTypeId=10400507 \n"
                + "Left Join System_ParamValue H on A.NowGradeLevel =H.ParamValue and H.ParamTypeId=1040051170 \n"
                + "Left Join System_ParamValue H1 on A.NewGradeLevel =H1.ParamValue and H1.ParamTypeId=1040051170 \n"
                + " Where 1=1 ";
            // A null or empty userId drops the filter, so every user's rows are returned, ordered
            // by ID.
            if (userId != null && !userId.Equals(""))
            {
                sql += " And A.userId = '" + SqlStr(userId) + "'";
            }
            sql += " Order by A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Returns full rows with the newest ID first. Condition is appended unchanged and must
        /// start with AND or OR.
        /// </summary>
        public DataTable QueryLastDetail(string Condition)
        {
            string sql = " Select A.* \n"
                + " From HR_ChangeDetail A WITH(NOLOCK) Where 1=1 \n";
            // Concatenating null in C# adds nothing, so a null Condition returns the whole table.
            sql += Condition;
            sql += " Order By A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询人员最后一次调配的详细资料
        /// </summary>
        /// <param name="UserID">查询条件：用户ID</param>
        /// <returns></returns>
        public DataTable LastChargeDetail(string UserID)
        {
            // Takes the top row by ForceDate, then by ID, so the change with the latest effective
            // date wins and ID only breaks ties. Example: ID 5 with a later ForceDate beats ID 7
            // with an earlier one.
            string sql = " Select Top 1 A.* \n"
                + " From HR_ChangeDetail A WITH(NOLOCK) \n";
            // Without a UserID, the newest row of any user is returned.
            if (UserID != null && !UserID.Equals(""))
            {
                sql += " Where A.UserID='" + SqlStr(UserID) + "' \n";
            }
            sql += " Order By A.ForceDate Desc ,A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Works like the one-argument overload, but can also restrict results to a comma list of
        /// type IDs that SqlInList expands. Each filter is skipped when null or empty, and sorting
        /// is again by ForceDate, then ID.
        /// </summary>
        public DataTable LastChargeDetail(string UserID, string TypeID)
        {
            string sql = " Select Top 1 A.* \n"
                + " From HR_ChangeDetail A WITH(NOLOCK) Where 1=1 \n";
            if (UserID != null && !UserID.Equals(""))
            {
                sql += " And UserID ='" + SqlStr(UserID) + "' \n";
            }
            if (TypeID != null && !TypeID.Equals(""))
            {
                sql += " And TypeID IN (" + SqlInList(TypeID) + ") \n";
            }
            sql += " Order By A.ForceDate Desc ,A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询调配记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition, when not null, is appended after 1=1 and must start with AND or OR. Rows
            // come grouped by user, in effective-date order, with ID breaking ties.
            string sql = " SELECT A.* \n"
            + "From HR_ChangeDetail A WITH(NOLOCK) \n"
            + " Where 1=1 \n";
            if (Condition != null)
            {
                sql += Condition;
            }
            sql += " order by A.UserID,A.ForceDate,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据离职人员条件进行筛选
        /// </summary>
        /// <param name="condition">筛选条件</param>
        /// <returns>筛选结果</returns>
        public DataTable query(string condition)
        {
            // Unlike Query, the condition replaces the 1=1 instead of following it, so it must be
            // a complete predicate without a leading AND. Type 4 is then forced, and rows are
            // sorted by NowDepDate newest first; NowDepDate is also returned as NewWorkEndDate.
            string sql = " SELECT A.*,B.UserName,C.DepartmentName,D.ParamValueName,CONVERT(VARCHAR(10),A.NowDepDate,120) AS NewWorkEndDate \n"
             + "From HR_ChangeDetail A WITH(NOLOCK) \n"
             + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
             + "LEFT JOIN System_department C WITH(NOLOCK) on A.NowDep = C.DepartmentID \n"
             + "LEFT JOIN System_ParamValue D on A.NewPost = D.ParamValue AND D.ParamTypeID=22";
            // The ?? operator applies only to null, and a null condition becomes 1=1, which keeps
            // every type 4 row.
            sql += " WHERE " + (condition ?? "1=1");
            sql += " and A.typeId=4 order by A.NowDepDate desc \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }
        /// <summary>
        /// 查询离职人员工资成本需要的数据
        /// </summary>
        /// <param name="condition">筛选条件</param>
        /// <returns>筛选结果</returns>
        public DataTable queryForFirerCost(string condition)
        {
            // Results are always limited to type 4 rows. The condition is appended after that
            // filter and must start with AND. ForceDate is returned under the alias Children, and
            // post, sex and work type names come from System_ParamValue joins.
            string sql = " SELECT A.SalaryMoney,A.LastSalaryMoney,A.summary,B.UserName,C.DepartmentName,C.AncestorName, D.ParamValueName PostName,B.workDate,A.ForceDate Children ,E.ParamValueName SexName,F.ParamValueName WorkTypeName  \n"
             + "From HR_ChangeDetail A WITH(NOLOCK) \n"
            + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
            + "LEFT JOIN System_department C WITH(NOLOCK) on A.NowDep = C.DepartmentID \n"
            + "LEFT JOIN System_ParamValue D on A.NowPost = D.ParamValue AND D.ParamTypeID=30 \n"
            + "LEFT JOIN System_ParamValue E on B.Sex = E.ParamValue AND E.ParamTypeID=6 \n"
            + "LEFT JOIN System_ParamValue F on B.WorkType = F.ParamValue AND F.ParamTypeID=28 \n"
            + " where A.TypeId = 4 \n";
            if (condition != null)
            {
                sql += condition;
            }
            // FindUsers.OrderByType picks the sort. A value of 1 puts the user's own OrderID
            // first; any other value sorts by department and post order first. BPMSort uses the
            // same switch.
            if (FindUsers.OrderByType == 1)
            {
                sql += "  ORDER BY B.OrderID,C.OrderStr,D.OrderId,B.workDate";
            }
            else
            {
                sql += "  ORDER BY C.OrderStr,D.OrderId,B.OrderID,B.workDate";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 变更人员级别
        /// </summary>
        /// <param name="ht">参数容器</param>
        /// <returns>操作代码</returns>
        public ReturnCode ChangeSalaryLevel(System.Collections.Hashtable ht)
        {
            // @UserID is filled from COSystemLib.Ado.SystemUsers.UserID only when absent, so a
            // value the caller supplies is kept. Keys carry the @ prefix, as this default shows.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            }
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            System.Data.DataTable dt = new System.Data.DataTable();
            // The Hashtable entries become the procedure's parameter list, and the procedure's
            // result rows land in dt.
            ReturnCode rc = DataSource.RunProc("HR_User_ChangeDetail_SalaryLevel", pl, dt);
            // rc is passed by reference to Data2Code together with the procedure's result table,
            // so the code returned can be changed by what that table contains.
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }
        #region 常用操作
        /// <summary>
        /// 新添员工变动记录,不需要参数ID
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="title"></param>
        /// <param name="userID"></param>
        /// <param name="nowDepID"></param>
        /// <param name="nowPostID"></param>
        /// <param name="newDepID"></param>
        /// <param name="newPostID"></param>
        /// <param name="newBusinessID"></param>
        /// <param name="newSalaryLevelID"></param>
        /// <param name="summary"></param>
        /// <param name="userStatus"></param>
        /// <param name="isCancleWorkNo"></param>
        /// <param name="forceDate"></param>
        /// <param name="operatorUser"></param>
        /// <returns></returns>
        public int add(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string forceDate, string operatorUser)
        {
            // Each of p1 to p4 becomes one character of ChangeFlag, in the order department, post,
            // business type, salary level. A 1 means that new value was supplied.
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            Parameters.addParameter("@typeId", typeId);
            if (title != null)
                Parameters.addParameter("@title", title);
            Parameters.addParameter("@userID", userID);
            // Current values are written whenever they are not null, even when empty or 0. New
            // values below need a non-empty value other than 0.
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            // A new value that is null, empty or 0 counts as no change: the parameter is left out
            // and its flag stays 0.
            if (newDep != null && !newDep.Equals("0") && !newDep.Equals(""))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("0") && !newPost.Equals(""))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("0") && !newBusiness.Equals(""))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("0") && !newSalaryLevel.Equals(""))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            Parameters.addParameter("@ForceDate", forceDate);
            // IsRun is 1 when the effective date has already arrived, time of day included. A
            // ForceDate of today with no time means midnight, which is not after now, so the
            // change runs at once; any later date gives 0 and leaves the row pending.
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            // Example: newDep 12, newPost 0, newBusiness null and newSalaryLevel 3 give ChangeFlag
            // 1001.
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4);
            Parameters.addParameter("@operatorUser", operatorUser);
            // operatorDate joins the current culture's short date and long time strings with a
            // space, so its text follows the machine's regional settings.
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // The parameters gathered above are sent by submit as an insert, with
            // LoggerType.Insert for the log entry.
            return submit(BusinessBase.OperatorType.INSERT, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// Same as the first add, plus grade levels. NowGradeLevel is written whenever it is
        /// non-empty, 0 included. NewGradeLevel must also differ from 0 and sets a fifth ChangeFlag
        /// character, so a change that only moves the grade gives flag 00001.
        /// </summary>
        public int add1(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string forceDate, string operatorUser,string NowGradeLevel,string NewGradeLevel)
        {
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            string p5 = "0";
            Parameters.addParameter("@typeId", typeId);
            if (title != null)
                Parameters.addParameter("@title", title);
            Parameters.addParameter("@userID", userID);
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            if (newDep != null && !newDep.Equals("0") && !newDep.Equals(""))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("0") && !newPost.Equals(""))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("0") && !newBusiness.Equals(""))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("0") && !newSalaryLevel.Equals(""))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            if (!string.IsNullOrEmpty(NowGradeLevel))
            {
                Parameters.addParameter("@NowGradeLevel", NowGradeLevel);
            }
            // Only NewGradeLevel affects the flag; NowGradeLevel never does.
            if (!string.IsNullOrEmpty(NewGradeLevel) && !NewGradeLevel.Equals("0"))
            {
                Parameters.addParameter("@NewGradeLevel", NewGradeLevel);
                p5 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            Parameters.addParameter("@ForceDate", forceDate);
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4 + p5);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            return submit(BusinessBase.OperatorType.INSERT, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 新添员工工号变更或工号刷新记录,不需要参数ID
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="title"></param>
        /// <param name="userID"></param>
        /// <param name="nowDepID"></param>
        /// <param name="nowPostID"></param>
        /// <param name="newDepID"></param>
        /// <param name="newPostID"></param>
        /// <param name="newBusinessID"></param>
        /// <param name="newSalaryLevelID"></param>
        /// <param name="summary"></param>
        /// <param name="userStatus"></param>
        /// <param name="isCancleWorkNo"></param>
        /// <param name="forceDate"></param>
        /// <param name="operatorUser"></param>
        /// <returns></returns>
        public int add(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string forceDate, string salaryEndDate, string operatorUser)
        {
            // Extends the first add with workNo and salaryEndDate and uses the same four-character
            // flag and IsRun rule.
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            Parameters.addParameter("@typeId", typeId);
            if (title != null)
                Parameters.addParameter("@title", title);
            Parameters.addParameter("@userID", userID);

            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            if (newDep != null && !newDep.Equals("0") && !newDep.Equals(""))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("0") && !newPost.Equals(""))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("0") && !newBusiness.Equals(""))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("0") && !newSalaryLevel.Equals(""))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            // workNo is written whenever it is not null, even when empty.
            if (workNo != null) Parameters.addParameter("@workNo", workNo);
            Parameters.addParameter("@ForceDate", forceDate);
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            // An empty salaryEndDate is treated like a missing one and left out.
            if (salaryEndDate != null && salaryEndDate != "") Parameters.addParameter("@salaryEndDate", salaryEndDate);
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4);
            Parameters.addParameter("@operatorUser", operatorUser);
            // This overload writes operatorDate in a fixed yyyy-MM-dd HH:mm:ss form instead of the
            // culture-formatted text the other add overloads use.
            Parameters.addParameter("@operatorDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            return submit(BusinessBase.OperatorType.INSERT, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 新添员工工号变更或工号刷新记录,不需要参数ID
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="title"></param>
        /// <param name="userID"></param>
        /// <param name="nowDepID"></param>
        /// <param name="nowPostID"></param>
        /// <param name="newDepID"></param>
        /// <param name="newPostID"></param>
        /// <param name="newBusinessID"></param>
        /// <param name="newSalaryLevelID"></param>
        /// <param name="summary"></param>
        /// <param name="userStatus"></param>
        /// <param name="isCancleWorkNo"></param>
        /// <param name="forceDate"></param>
        /// <param name="operatorUser"></param>
        /// <returns></returns>
        public int add(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string forceDate, string salaryEndDate, string OtherInfo, string operatorUser,string DimissionReasonID,string DimissionReason,string NowGradeLevel,string NewGradeLevel)
        {
            // For a type 4 row whose ForceDate is not after now, the user's RecordCode in
            // System_Users is cleared first, but only when parameter type 10400530, value ID 1
            // reads "1". DateTime.Now goes through ToString and CStrToDate, which drops fractional
            // seconds, so both sides of the comparison are converted the same way.
            if (typeId == "4" && COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= COSystemLib.Base.PublicFuction.CStrToDate(DateTime.Now.ToString()))
            {
                COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
                string IsClear = paramValue.getParamValue("10400530", "1");
                if (IsClear == "1")
                {
                    COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
                    System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // The RecordCode update runs as its own batch and commits before the change
                    // row below is inserted.
                    sb.Append("Begin Transaction \n");
                    sb.Append("Update System_Users Set RecordCode = null \n where userID = '" + SqlStr(userID) + "'");
                    sb.Append("Commit Transaction");
                    rc = DataSource.Execute(sb.ToString(), null);
                }
            }
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            string p5 = "0";
            Parameters.addParameter("@typeId", typeId);
            if (title != null)
                Parameters.addParameter("@title", title);
            Parameters.addParameter("@userID", userID);
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            if (newDep != null && !newDep.Equals("0") && !newDep.Equals(""))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("0") && !newPost.Equals(""))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("0") && !newBusiness.Equals(""))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("0") && !newSalaryLevel.Equals(""))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            // Here a NowGradeLevel of 0 is left out too, unlike add1, which writes it.
            if (!string.IsNullOrEmpty(NowGradeLevel) && !NowGradeLevel.Equals("0"))
            {
                Parameters.addParameter("@NowGradeLevel", NowGradeLevel);
            }
            if (!string.IsNullOrEmpty(NewGradeLevel) && !NewGradeLevel.Equals("0"))
            {
                Parameters.addParameter("@NewGradeLevel", NewGradeLevel);
                p5 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            // An empty DimissionReasonID is left out, but an empty DimissionReason is still
            // written, because only null skips it.
            if (DimissionReasonID != null && DimissionReasonID != "")
            {
                Parameters.addParameter("@DimissionReasonID", DimissionReasonID);
            }
            if (DimissionReason != null)
            {
                Parameters.addParameter("@DimissionReason",DimissionReason);
            }
            // workNo, like the other optional text fields, is written whenever it is not null.
            if (workNo != null) Parameters.addParameter("@workNo", workNo);
            Parameters.addParameter("@ForceDate", forceDate);
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            if (salaryEndDate != null && salaryEndDate != "") Parameters.addParameter("@salaryEndDate", salaryEndDate);
            // Five characters, with the grade level last, as in add1.
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4 + p5);
            // OtherInfo is written whenever it is not null.
            if (OtherInfo != null) Parameters.addParameter("@OtherInfo", OtherInfo);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            return submit(BusinessBase.OperatorType.INSERT, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 申请离职
        /// </summary>
        /// <param name="UserName">申请人名称</param>
        /// <param name="FireTypeName">离职类别</param>
        /// <param name="userID"></param>
        /// <param name="nowDep"></param>
        /// <param name="nowPost"></param>
        /// <param name="nowBusiness"></param>
        /// <param name="nowSalaryLevel"></param>
        /// <param name="newDep"></param>
        /// <param name="newPost"></param>
        /// <param name="newBusiness"></param>
        /// <param name="newSalaryLevel"></param>
        /// <param name="summary"></param>
        /// <param name="userStatus"></param>
        /// <param name="isCancleWorkNo"></param>
        /// <param name="workNo"></param>
        /// <param name="forceDate"></param>
        /// <param name="salaryEndDate"></param>
        /// <param name="OtherInfo"></param>
        /// <param name="operatorUser"></param>
        /// <param name="DimissionReasonID"></param>
        /// <param name="DimissionReason"></param>
        /// <returns></returns>
        public int FireApp(string UserName,string FireTypeName,string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string forceDate, string salaryEndDate, string OtherInfo, string operatorUser, string DimissionReasonID, string DimissionReason, string NowGradeLevel, string NewGradeLevel)
        {

            #region 申请离职时判断立即生效的人员编号是否为空

            // This check does not test a type, because the two rows written below are always the
            // fixed pair of types 6 and 4. RecordCode is cleared whenever ForceDate is not after
            // now and setting 10400530 reads "1", and that update commits before the insert batch.
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= COSystemLib.Base.PublicFuction.CStrToDate(DateTime.Now.ToString()))
            {
                COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
                string IsClear = paramValue.getParamValue("10400530", "1");
                if (IsClear == "1")
                {
                    COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
                    System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("Begin Transaction \n");
                    sb.Append("Update System_Users Set RecordCode = null \n where userID = '" + SqlStr(userID) + "'");
                    sb.Append("Commit Transaction");
                    rc = DataSource.Execute(sb.ToString(), null);
                }
            }

            #endregion

            #region 两张表加入离职申请及离职两条数据

            // Two INSERT statements are built side by side: the affair strings for the type 6
            // application row and the operator strings for the type 4 row. Each optional field
            // appends its column and quoted value to both at once, which keeps each column list
            // aligned with its value list.
            string affairSQL = "insert into HR_ChangeDetail(";
            string affairValue = "values(";
            string operatorSQL = "insert into HR_ChangeDetail(";
            string operatorValue = "values(";
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";

            affairSQL += "typeId,title,userID";
            // Each title joins the user name, a fixed label and FireTypeName. The two rows differ
            // only in type, title and the summary marker.
            affairValue += "'6','" + SqlStr(UserName) + "离职申请" + SqlStr(FireTypeName) + "','" + SqlStr(userID) + "'";
            operatorSQL += "typeId,title,userID";
            operatorValue += "'4','" + SqlStr(UserName) + "离职" + SqlStr(FireTypeName) + "','" + SqlStr(userID) + "'";
            if (nowDep != null)
            {
                affairSQL += ",nowDep";
                affairValue += ",'" + SqlStr(nowDep) + "'";
                operatorSQL += ",nowDep";
                operatorValue += ",'" + SqlStr(nowDep) + "'";
            }
            if (nowPost != null)
            {
                affairSQL += ",nowPost";
                affairValue += ",'" + SqlStr(nowPost) + "'";
                operatorSQL += ",nowPost";
                operatorValue += ",'" + SqlStr(nowPost) + "'";
            }
            if (nowBusiness != null)
            {
                affairSQL += ",NowBusiness";
                affairValue += ",'" + SqlStr(nowBusiness) + "'";
                operatorSQL += ",NowBusiness";
                operatorValue += ",'" + SqlStr(nowBusiness) + "'";
            }
            if (nowSalaryLevel != null)
            {
                affairSQL += ",NowSalaryLevel";
                affairValue += ",'" + SqlStr(nowSalaryLevel) + "'";
                operatorSQL += ",NowSalaryLevel";
                operatorValue += ",'" + SqlStr(nowSalaryLevel) + "'";
            }
            // New values follow the add rule: null, empty or 0 is left out and its flag stays 0.
            if (newDep != null && !newDep.Equals("0") && !newDep.Equals(""))
            {
                affairSQL += ",newDep";
                affairValue += ",'" + SqlStr(newDep) + "'";
                operatorSQL += ",newDep";
                operatorValue += ",'" + SqlStr(newDep) + "'";
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("0") && !newPost.Equals(""))
            {
                affairSQL += ",newPost";
                affairValue += ",'" + SqlStr(newPost) + "'";
                operatorSQL += ",newPost";
                operatorValue += ",'" + SqlStr(newPost) + "'";
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("0") && !newBusiness.Equals(""))
            {
                affairSQL += ",NewBusiness";
                affairValue += ",'" + SqlStr(newBusiness) + "'";
                operatorSQL += ",NewBusiness";
                operatorValue += ",'" + SqlStr(newBusiness) + "'";
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("0") && !newSalaryLevel.Equals(""))
            {
                affairSQL += ",NewSalaryLevel";
                affairValue += ",'" + SqlStr(newSalaryLevel) + "'";
                operatorSQL += ",NewSalaryLevel";
                operatorValue += ",'" + SqlStr(newSalaryLevel) + "'";
                p4 = "1";
            }
            if (summary != null)
            {
                affairSQL += ",summary";
                affairValue += ",'" + SqlStr(summary) + "'";
                operatorSQL += ",summary";
                // The type 4 copy of summary has any existing [申请离职] marker removed and one
                // appended, so a summary already carrying it is not marked twice: A[申请离职] stays
                // A[申请离职].
                operatorValue += ",'" + SqlStr(summary.Replace("[申请离职]", "")) + "[申请离职]'";
            }
            affairSQL += ",userStatus";
            // userStatus goes into both rows unconditionally.
            affairValue += ",'" + SqlStr(userStatus) + "'";
            operatorSQL += ",userStatus";
            operatorValue += ",'" + SqlStr(userStatus) + "'";
            if (isCancleWorkNo != null)
            {
                affairSQL += ",isCancleWorkNo";
                affairValue += ",'" + SqlStr(isCancleWorkNo) + "'";
                operatorSQL += ",isCancleWorkNo";
                operatorValue += ",'" + SqlStr(isCancleWorkNo) + "'";
            }
            if (DimissionReasonID != null && DimissionReasonID != "")
            {
                affairSQL += ",DimissionReasonID";
                affairValue += ",'" + SqlStr(DimissionReasonID) + "'";
                operatorSQL += ",DimissionReasonID";
                operatorValue += ",'" + SqlStr(DimissionReasonID) + "'";
            }
            if (DimissionReason != null)
            {
                affairSQL += ",DimissionReason";
                affairValue += ",'" + SqlStr(DimissionReason) + "'";

                operatorSQL += ",DimissionReason";
                operatorValue += ",'" + SqlStr(DimissionReason) + "'";
            }
            if (workNo != null)
            {
                affairSQL += ",workNo";
                affairValue += ",'" + SqlStr(workNo) + "'";
                operatorSQL += ",workNo";
                operatorValue += ",'" + SqlStr(workNo) + "'";
            }
            affairSQL += ",ForceDate";
            affairValue += ",'" + SqlStr(forceDate) + "'";
            operatorSQL += ",ForceDate";
            operatorValue += ",'" + SqlStr(forceDate) + "'";
            // IsRun is chosen once and given to both rows, so the application and the resignation
            // are either both run or both pending.
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                affairSQL += ",IsRun";
                affairValue += ",'1'";
                operatorSQL += ",IsRun";
                operatorValue += ",'1'";
            }
            else
            {
                affairSQL += ",IsRun";
                affairValue += ",'0'";
                operatorSQL += ",IsRun";
                operatorValue += ",'0'";
            }
            if (salaryEndDate != null && salaryEndDate != "")
            {
                affairSQL += ",salaryEndDate";
                affairValue += ",'" + SqlStr(salaryEndDate) + "'";
                operatorSQL += ",salaryEndDate";
                operatorValue += ",'" + SqlStr(salaryEndDate) + "'";
            }
            affairSQL += ",ChangeFlag";
            // The same four-character flag, in add's order, goes into both rows.
            affairValue += ",'" + p1 + p2 + p3 + p4 + "'";
            operatorSQL += ",ChangeFlag";
            operatorValue += ",'" + p1 + p2 + p3 + p4 + "'";
            if (OtherInfo != null)
            {
                affairSQL += ",OtherInfo";
                affairValue += ",'" + SqlStr(OtherInfo) + "'";
                operatorSQL += ",OtherInfo";
                operatorValue += ",'" + SqlStr(OtherInfo) + "'";
            }
            affairSQL += ",operatorUser,operatorDate)";
            // The operator user and a culture-formatted timestamp close both column lists.
            affairValue += ",'" + SqlStr(operatorUser) + "','" + COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()) + "')";
            operatorSQL += ",operatorUser,operatorDate)";
            operatorValue += ",'" + SqlStr(operatorUser) + "','" + COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()) + "')";
            // Both inserts go into one transaction batch, and the method returns only the Code of
            // that execution, not a new ID.
            string sql = "Begin Transaction \n " + affairSQL + affairValue + " \n " + operatorSQL + operatorValue + "\n Commit Transaction";
            return DataSource.Execute(sql, null).Code;

            #endregion
        }
        /// <summary>
        /// 删除人员变动信息,调用存储过程
        /// </summary>
        /// <param name="Id">人员变动ID</param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // Deletion goes through the HumanResource_ChangeDetail_Del procedure, which also
            // receives the current user's ID from SystemUsers.UserID as a BigInt.
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Id);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            return DataSource.RunProc("HumanResource_ChangeDetail_Del", plist).Code;


        }
        /// <summary>
        /// Adds a userId condition and submits a delete. That is the only condition, so it covers
        /// every change row of the user, not a single record.
        /// </summary>
        public int delete(string userId)
        {
            Parameters.addConditions("AND", "userId='" + SqlStr(userId) + "'");
            return submit(BusinessBase.OperatorType.DELETE);
        }
        /// <summary>
        /// 添加员工变动记录
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public long Add(System.Collections.Hashtable ht)
        {
            // operatorUser defaults to the UserID in the current web session, and operatorDate
            // defaults to now. When the caller omits the user, this method needs an HttpContext
            // with a session.
            if (ht["operatorUser"] == null)
                ht.Add("operatorUser", System.Web.HttpContext.Current.Session["UserID"].ToString());
            if (ht["operatorDate"] == null)
                ht.Add("operatorDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            System.Text.StringBuilder sbColumn = new System.Text.StringBuilder();
            System.Text.StringBuilder sbValue = new System.Text.StringBuilder();
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            sbSQL.Append("Insert Into HR_ChangeDetail\n(");
            // Columns and values are appended in one pass over the same enumeration, so they stay
            // paired even though Hashtable order is not fixed. Keys are bracketed as column names,
            // and each value must be non-null because ToString is called on it.
            System.Collections.IDictionaryEnumerator CurEnumerator = ht.GetEnumerator();
            while (CurEnumerator.MoveNext())
            {
                sbColumn.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(CurEnumerator.Key.ToString()) + "],");
                // An empty string becomes NULL. Example: typeId 1 with an empty summary yields
                // [typeId],[summary] against '1',NULL, in whatever order the table enumerates
                // them.
                if (!CurEnumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(CurEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("NULL,");//数据库中存成null值
                }
            }
            // The trailing comma left by the loop is cut from both lists. After the two defaults
            // above, there is always at least one column.
            if (!sbColumn.ToString().Equals(""))
            {
                sbSQL.Append(sbColumn.ToString().Substring(0, sbColumn.ToString().Length - 1) + "\n)Values(\n" + sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + ")\n");
            }
            // SCOPE_IDENTITY in the same batch returns the identity generated by this insert,
            // which becomes the return value.
            sbSQL.Append("Select SCOPE_IDENTITY() \n");
            DataTable dt = new DataTable();
            DataSource.Query(sbSQL.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                // The identity is converted to long; 0 is returned if no row comes back.
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return 0;
        }
        /// <summary>
        /// 更新员工变动记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int Update(System.Collections.Hashtable ht, string ID)
        {
            // Builds one [key]=value pair per entry, escaping keys and values with CStrToSqlStr.
            System.Text.StringBuilder sbColumnValue = new System.Text.StringBuilder();
            string sbSQL = "Update HR_ChangeDetail Set ";
            System.Collections.IDictionaryEnumerator CurEnumerator = ht.GetEnumerator();
            while (CurEnumerator.MoveNext())
            {
                sbColumnValue.Append("\n [" + COSystemLib.Base.PublicFuction.CStrToSqlStr(CurEnumerator.Key.ToString()) + "]=");
                // Values that are empty after trimming become Null, so whitespace-only text clears
                // a column here but is stored as-is by Add.
                if (!CurEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbColumnValue.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(CurEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbColumnValue.Append("Null,");
                }
            }
            if (!sbColumnValue.ToString().Equals(""))
            {
                // The last comma is removed and the row is chosen by ID alone.
                sbSQL += sbColumnValue.ToString().Substring(0, sbColumnValue.ToString().Length - 1) + " \n Where ID='" + SqlStr(ID) + "'";
            }
            else
            {
                // -100 marks an empty Hashtable; nothing is sent to the database.
                return -100;
            }
            return DataSource.Execute(sbSQL, null).Code;
        }
        /// <summary>
        /// 更新人员变动记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Edit(System.Collections.Hashtable ht, long ID, long UserID)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            // An ID of zero or less is resolved inside the batch to the user's highest-ID row, so
            // Edit(ht, 0, userId) updates that user's latest change.
            sbSQL.Append("Begin Transaction \nDeclare @ID bigint ,@UserID bigint\n"
                + "Select @ID=" + ID + " ,@UserID=" + UserID + "\n"
                + "IF(@ID<=0)\n"
                + "Select Top 1 @ID=ID From HR_ChangeDetail Where UserID=@UserID Order By ID Desc \n"
                + "Update HR_ChangeDetail Set ");
            ParameterList pl = new ParameterList();
            System.Collections.IDictionaryEnumerator CurEnumerator = ht.GetEnumerator();
            while (CurEnumerator.MoveNext())
            {
                sb.Append("\n [" + CurEnumerator.Key.ToString() + "]=");
                if (!CurEnumerator.Value.ToString().Trim().Equals(""))
                {
                    //如果是保存过程,相应的字段加了"()"(在个性化设置的页面),只取当前时间getdate()
                    if (CurEnumerator.Value.ToString().Trim().Equals("getdate()", StringComparison.OrdinalIgnoreCase))
                    {
                        sb.Append("getdate(),");
                    }
                    else
                    {
                        // Values are sent as numbered parameters. pl.Count is read before each
                        // add, so the first value is @p0 and the next @p1, and the names in the
                        // SQL text match the list.
                        sb.Append("@p" + pl.Count + ",");
                        pl.addParameter("@p" + pl.Count, CurEnumerator.Value.ToString());
                    }
                }
                else
                {
                    // Empty or whitespace values set the column to Null instead of binding a
                    // parameter.
                    sb.Append("Null,");
                }
            }
            if (!sb.ToString().Equals(""))
            {
                // The SET list loses its trailing comma and is limited to the one resolved @ID.
                sbSQL.Append(sb.ToString().Substring(0, sb.ToString().Length - 1) + " \n Where ID=@ID \n");
            }
            sbSQL.Append("Commit Transaction");
            rc = DataSource.Execute(sbSQL.ToString(), pl);
            return rc;
        }
        /// <summary>
        /// 更新人员变动详细资料
        /// </summary>
        /// <param name="nowDep">原部门</param>
        /// <param name="nowPost">原职务</param>
        /// <param name="nowDepDate">原所部日期</param>
        /// <param name="newDep">目前所属部门</param>
        /// <param name="newPost">目前职务</param>
        /// <param name="newDepDate">目前职务日期</param>
        /// <param name="summary">备注</param>
        /// <param name="userStatus">变动时的人员状态</param>
        /// <param name="workNo">版本号</param>
        /// <param name="isCancleWorkNo">是否取消原工号</param>
        /// <param name="operatorUser">操作人</param>
        /// <param name="Id">员工变动表Id</param>
        /// <returns>操作代码代码</returns>
        public int update(string nowDep, string nowPost, string nowDepDate, string newDep, string newPost, string newDepDate, string summary, string userStatus, string workNo, string isCancleWorkNo, string operatorUser, string Id)
        {
            // Only non-null arguments become columns in the update, so null means keep the stored
            // value.
            if (nowDep != null)
                Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowDepDate != null) Parameters.addParameter("@nowDepDate", nowDepDate);
            if (newDep != null) Parameters.addParameter("@newDep", newDep);
            if (newPost != null) Parameters.addParameter("@newPost", newPost);
            if (newDepDate != null) Parameters.addParameter("@newDepDate", newDepDate);
            if (summary != null) Parameters.addParameter("@summary", summary);
            if (userStatus != null) Parameters.addParameter("@userStatus", userStatus);
            if (workNo != null) Parameters.addParameter("@workNo", workNo);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            // newDepDate is written both as newDepDate and as ForceDate.
            if (newDepDate != null) Parameters.addParameter("@ForceDate", newDepDate);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // The row is chosen by ID alone, and the operator fields are always refreshed.
            Parameters.addConditions("AND", "ID='" + SqlStr(Id) + "'");
            return submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 更新人员变动详细资料
        /// </summary>
        /// <param name="typeId">变动类别</param>
        /// <param name="title">变动标题</param>
        /// <param name="userID">员工编号</param>
        /// <param name="nowDep">原部门</param>
        /// <param name="nowPost">原职务</param>
        /// <param name="nowBusiness">原业务类型ID</param>
        /// <param name="nowSalaryLevel">原薪资级别ID</param>
        /// <param name="newDep">目前所属部门</param>
        /// <param name="newPost">目前职务</param>
        /// <param name="newBusiness">目前职务类型ID</param>
        /// <param name="newSalaryLevel">目前薪资级别ID</param>
        /// <param name="summary">备注</param>
        /// <param name="userStatus">变动时的人员状态</param>
        /// <param name="isCancleWorkNo">是否取消原工号</param>
        /// <param name="workNo">版本号</param>
        /// <param name="nowDepDate">现部门日期</param>
        /// <param name="forceDate">变动生效日期</param>
        /// <param name="operatorUser">操作人</param>
        /// <param name="Id">人员变动ID</param>
        /// <returns></returns>
        public int update(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string nowDepDate, string forceDate, string operatorUser, string Id)
        {
            // Unlike add, every non-null new value here is written and flagged, even empty or 0.
            // For example, newDep 0 with the other new values null gives ChangeFlag 1000.
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            if (title != null) Parameters.addParameter("@title", title);
            Parameters.addParameter("@userID", userID);
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            if (newDep != null)
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null)
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null)
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null)
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            if (nowDepDate != null) Parameters.addParameter("@nowDepDate", nowDepDate);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            if (workNo != null) Parameters.addParameter("@workNo", workNo); 
            // ForceDate and ChangeFlag are always added, whatever the other arguments hold.
            Parameters.addParameter("@ForceDate", forceDate);
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // The update is limited to the row with this ID.
            Parameters.addConditions("AND", "ID='" + SqlStr(Id) + "'");
            return submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 更新人员变动详细资料
        /// </summary>
        /// <param name="typeId">变动类别</param>
        /// <param name="title">变动标题</param>
        /// <param name="userID">员工编号</param>
        /// <param name="nowDep">原部门</param>
        /// <param name="nowPost">原职务</param>
        /// <param name="nowBusiness">原业务类型ID</param>
        /// <param name="nowSalaryLevel">原薪资级别ID</param>
        /// <param name="newDep">目前所属部门</param>
        /// <param name="newPost">目前职务</param>
        /// <param name="newBusiness">目前职务类型ID</param>
        /// <param name="newSalaryLevel">目前薪资级别ID</param>
        /// <param name="summary">备注</param>
        /// <param name="userStatus">变动时的人员状态</param>
        /// <param name="isCancleWorkNo">是否取消原工号</param>
        /// <param name="workNo">版本号</param>
        /// <param name="forceDate">变动生效日期</param>
        /// <param name="salaryEndDate">最后核薪日期</param>
        /// <param name="operatorUser">操作人</param>
        /// <param name="ID">人员变动ID</param>
        /// <returns></returns>
        public int update(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string forceDate, string salaryEndDate, string OtherInfo, string operatorUser, string ID, string DimissionReasonID, string DimissionReason)
        {
            // Same RecordCode clearing rule as the large add: a type 4 row, a ForceDate not after
            // now, and setting 10400530 equal to "1".
            if (typeId == "4" && COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= COSystemLib.Base.PublicFuction.CStrToDate(DateTime.Now.ToString()))
            {
                COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
                string IsClear = paramValue.getParamValue("10400530", "1");
                if (IsClear == "1")
                {
                    COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
                    System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("Begin Transaction \n");
                    sb.Append("Update System_Users Set RecordCode = null \n where userID = '" + SqlStr(userID) + "'");
                    sb.Append("Commit Transaction");
                    rc = DataSource.Execute(sb.ToString(), null);
                }
            }
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            // Unlike the shorter update overloads, typeId and userID are also written when
            // supplied, so a row can change type here.
            if (typeId != null) Parameters.addParameter("@typeId", typeId);
            if (title != null) Parameters.addParameter("@title", title);
            if (userID != null) Parameters.addParameter("@userID", userID);
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            // New values follow the add rule: null, empty or 0 leaves the column out and its flag
            // at 0.
            if (newDep != null && !newDep.Equals("") && !newDep.Equals("0"))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            if (newPost != null && !newPost.Equals("") && !newPost.Equals("0"))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            if (newBusiness != null && !newBusiness.Equals("") && !newBusiness.Equals("0"))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("") && !newSalaryLevel.Equals("0"))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            if (userStatus != null) Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            // A missing DimissionReasonID or DimissionReason is passed explicitly as null instead
            // of being left out, unlike the optional fields above. salaryEndDate below is handled
            // the same way.
            if (DimissionReasonID != null && DimissionReasonID != "")
            {
                Parameters.addParameter("@DimissionReasonID", DimissionReasonID);
            }
            else
            {
                Parameters.addParameter("@DimissionReasonID", null);
            }
            if (DimissionReason != null)
            {
                Parameters.addParameter("@DimissionReason", DimissionReason);
            }
            else
            {
                Parameters.addParameter("@DimissionReason", null);
            }
            if (workNo != null) Parameters.addParameter("@workNo", workNo);
            Parameters.addParameter("@ForceDate", forceDate);
            // IsRun is recomputed from the new ForceDate, so moving the date into the future marks
            // the row pending (0) again, and moving it to now or earlier marks it run.
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            if (salaryEndDate != null && salaryEndDate != "") Parameters.addParameter("@salaryEndDate", salaryEndDate);
            else Parameters.addParameter("@salaryEndDate", null);
            // Four-character flag, built only from the new values accepted above.
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4);
            if (OtherInfo != null) Parameters.addParameter("@OtherInfo", OtherInfo);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            Parameters.addConditions("AND", "ID='" + SqlStr(ID) + "'");
            return submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.Insert);
        }
        public int update1(string typeId, string title, string userID, string nowDep, string nowPost, string nowBusiness, string nowSalaryLevel, string newDep, string newPost, string newBusiness, string newSalaryLevel, string summary, string userStatus, string isCancleWorkNo, string workNo, string forceDate, string salaryEndDate, string OtherInfo, string operatorUser, string ID, string DimissionReasonID, string DimissionReason,string NowGradeLevel,string NewGradeLevel)
        {
            if (typeId == "4" && COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= COSystemLib.Base.PublicFuction.CStrToDate(DateTime.Now.ToString()))
            {
                COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
                string IsClear = paramValue.getParamValue("10400530", "1");
                if (IsClear == "1")
                {
                    COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
                    System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("Begin Transaction \n");
                    sb.Append("Update System_Users Set RecordCode = null \n where userID = '" + SqlStr(userID) + "'");
                    sb.Append("Commit Transaction");
                    rc = DataSource.Execute(sb.ToString(), null);
                }
            }
            string p1 = "0";
            string p2 = "0";
            string p3 = "0";
            string p4 = "0";
            string p5 = "0";
            if (typeId != null) Parameters.addParameter("@typeId", typeId);
            if (title != null) Parameters.addParameter("@title", title);
            if (userID != null) Parameters.addParameter("@userID", userID);
            if (nowDep != null) Parameters.addParameter("@nowDep", nowDep);
            if (nowPost != null) Parameters.addParameter("@nowPost", nowPost);
            if (nowBusiness != null) Parameters.addParameter("@NowBusiness", nowBusiness);
            if (nowSalaryLevel != null) Parameters.addParameter("@NowSalaryLevel", nowSalaryLevel);
            if (newDep != null && !newDep.Equals("") && !newDep.Equals("0"))
            {
                Parameters.addParameter("@newDep", newDep);
                p1 = "1";
            }
            else if (newDep != null)
            {
                Parameters.addParameter("@newDep", null);
            }
            if (newPost != null && !newPost.Equals("") && !newPost.Equals("0"))
            {
                Parameters.addParameter("@newPost", newPost);
                p2 = "1";
            }
            else if (newPost != null)
            {
                Parameters.addParameter("@newPost", null);
            }
            if (newBusiness != null && !newBusiness.Equals("") && !newBusiness.Equals("0"))
            {
                Parameters.addParameter("@NewBusiness", newBusiness);
                p3 = "1";
            }
            else if (newBusiness != null)
            {
                Parameters.addParameter("@NewBusiness", null);
            }
            if (newSalaryLevel != null && !newSalaryLevel.Equals("") && !newSalaryLevel.Equals("0"))
            {
                Parameters.addParameter("@NewSalaryLevel", newSalaryLevel);
                p4 = "1";
            }
            else if (newSalaryLevel != null)
            {
                Parameters.addParameter("@NewSalaryLevel", null);
            }
            // NewGradeLevel follows the same three-way rule and controls the fifth flag character.
            if (!string.IsNullOrEmpty(NewGradeLevel) && !NewGradeLevel.Equals("0"))
            {
                Parameters.addParameter("@NewGradeLevel", NewGradeLevel);
                p5 = "1";
            }
            else if (NewGradeLevel != null)
            {
                Parameters.addParameter("@NewGradeLevel", null);
            }
            // NowGradeLevel is written only when non-empty and not 0; it has no branch that writes
            // null.
            if (!string.IsNullOrEmpty(NowGradeLevel) && !NowGradeLevel.Equals("0"))
            {
                Parameters.addParameter("@NowGradeLevel", NowGradeLevel);
            }
            if (summary != null) Parameters.addParameter("@summary", summary);
            if (userStatus != null) Parameters.addParameter("@userStatus", userStatus);
            if (isCancleWorkNo != null) Parameters.addParameter("@isCancleWorkNo", isCancleWorkNo);
            if (DimissionReasonID != null && DimissionReasonID != "")
            {
                Parameters.addParameter("@DimissionReasonID", DimissionReasonID);
            }
            else
            { 
                 Parameters.addParameter("@DimissionReasonID", null);
            }
            if (DimissionReason != null)
            {
                Parameters.addParameter("@DimissionReason", DimissionReason);
            }
            else
            {
                Parameters.addParameter("@DimissionReason", null);
            }
            if (workNo != null) Parameters.addParameter("@workNo", workNo);
            Parameters.addParameter("@ForceDate", forceDate);
            if (COSystemLib.Base.PublicFuction.CStrToDate(forceDate) <= DateTime.Now)
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 1);
            }
            else
            {
                Parameters.addParameter("@IsRun", System.Data.SqlDbType.Bit, 1, 0);
            }
            if (salaryEndDate != null && salaryEndDate != "") Parameters.addParameter("@salaryEndDate", salaryEndDate);
            else Parameters.addParameter("@salaryEndDate", null);
            // Five characters, with the grade level last, as in add1.
            Parameters.addParameter("@ChangeFlag", p1 + p2 + p3 + p4+p5);
            if (OtherInfo != null) Parameters.addParameter("@OtherInfo", OtherInfo);
            Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // The update is limited to the row with this ID, as in the other ID-based updates.
            Parameters.addConditions("AND", "ID='" + SqlStr(ID) + "'");
            return submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.Insert);
        }
        /// <summary>
        /// 更新工号，刷新
        /// </summary>
        /// <param name="newDep"></param>
        /// <param name="newPost"></param>
        /// <param name="ForceDate"></param>
        /// <param name="summary"></param>
        /// <param name="operatorUser"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int update(string newDep,string newPost,string ForceDate,string summary,string operatorUser,string typeId,string userId)
        {
            // Refreshes ForceDate, summary and the operator on every row matching both typeId and
            // userId, which can be more than one row.
            if (ForceDate != null) Parameters.addParameter("@ForceDate", ForceDate);
            if (summary != null) Parameters.addParameter("@summary", summary);
            if (operatorUser != null)Parameters.addParameter("@operatorUser", operatorUser);
            Parameters.addParameter("@operatorDate", COSystemLib.Base.PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // Both conditions are joined with AND, so only rows of that type for that user change.
            Parameters.addConditions("AND", "typeId='" + SqlStr(typeId) + "'");
            Parameters.addConditions("AND", "userId='" + SqlStr(userId) + "'");
            return submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.Insert);
        }
        #endregion
        /// <summary>
        /// 返回排序的数据
        /// </summary>
        /// <param name="TaskID">任务Id</param>
        /// <param name="StepID">对应的活动Id</param>
        /// <returns></returns>
        public DataTable BPMSort(string TaskID, string StepID)
        {
           // Reads the workflow database name from parameter type 100801, value ID 2, and uses it
           // as the prefix for the workflow tables.
           COSystemLib.Ado.SystemParamValue paramValue = new COSystemLib.Ado.SystemParamValue();
           string businessDb = paramValue.getParamValue("100801", "2");

           string sql = "";
           sql = sql + " select rsbd.TaskID,bips.StepID,rsbdmx.sCnt SumCount from " + businessDb + "..BPM_人事变动 rsbd ";
           // StepID and TaskID may both be comma lists. A task appears once for each of its steps
           // that matches.
           sql += " INNER JOIN " + businessDb + "..BPMInstProcSteps bips WITH(NOLOCK) on rsbd.TaskID= bips.TaskID and bips.StepID in(" + SqlInList(StepID) + ") and rsbd.TaskID in(" + SqlInList(TaskID) + ")  ";
           // The subquery counts detail rows with [审核状态]=1 across every listed TaskID. Joining it
           // on 1=1 gives each result row that same total as SumCount, not a count per task.
           sql += " LEFT JOIN (select COUNT(TaskID) sCnt from " + businessDb + "..BPM_人事变动_明细 WITH(NOLOCK) where TaskID in(" + SqlInList(TaskID) + ") And [审核状态]=1) rsbdmx on  1=1 ";
           // System_Users and the department and parameter joins supply only sort keys; none of
           // their columns are selected.
           sql += " LEFT JOIN System_Users a WITH(NOLOCK) on rsbd.DraftUserID= a.UserID  LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n LEFT JOIN System_ParamValue P on A.Post = P.ParamValue and P.ParamTypeId='30' \n LEFT JOIN system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n LEFT JOIN system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n";
           // Same OrderByType switch as queryForFirerCost, with business type and salary level
           // order added.
           if (FindUsers.OrderByType == 1)
           {
               sql += "  ORDER BY A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate";
           }
           else
           {
               sql += "  ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";
           }
          
           DataTable dt = new DataTable();
           // The returned ReturnCode is held in rc, and the method hands back the filled table.
           ReturnCode rc = DataSource.Query(sql, null, dt);
           return dt;
        }

        /// <summary>
        /// 获取最后一次核薪日期
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>最后一次核薪日期</returns>
        public string GetFixSalaryDate(string UserID)
        {
            string FixSalaryDate = "";
            // Finds the user's highest-ID row whose NewSalaryLevel is neither null, empty nor 0:
            // the NOT EXISTS rejects any such row that has a later qualifying row. Example:
            // qualifying rows with IDs 3 and 9 leave only ID 9, whose ForceDate is used.
            string sql = @"SELECT A.* FROM dbo.HR_ChangeDetail A WITH(NOLOCK)
                     WHERE ISNULL(A.NewSalaryLevel,'')<>'' AND ISNULL(A.NewSalaryLevel,'')<>'0'
                     AND NOT EXISTS(SELECT 1 FROM HR_ChangeDetail B WITH(NOLOCK) WHERE A.UserId=B.UserId
                     AND ISNULL(B.NewSalaryLevel,'')<>'' AND ISNULL(B.NewSalaryLevel,'')<>'0'
                     AND A.ID<B.ID)AND A.UserId='" + SqlStr(UserID) + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                FixSalaryDate = dt.Rows[0]["ForceDate"].ToString();
            }
            else
            {
                // Without such a row, the date falls back to HR_ChangeDetail_View, and that query
                // is run into the same table object.
                sql = "SELECT * FROM dbo.HR_ChangeDetail_View WHERE UserId='" + SqlStr(UserID) + "'";
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    FixSalaryDate = dt.Rows[0]["ForceDate"].ToString();
                }
            }
            // The text, empty if neither query found a row, is passed to CNullToDate with a
            // yyyy-MM-dd pattern, and the method returns a string.
            return COSystemLib.Base.PublicFuction.CNullToDate(FixSalaryDate, "yyyy-MM-dd");
        }
        /// <summary>
        /// 判断是否存在BPM里的流程
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>操作代码</returns>
        public bool IsExistsBPM(string UserID)
        {
            // Uses a fixed business code list, 1001 to 1006, with Status 0; the two-argument
            // overload takes the codes from the caller instead.
            string sql = "";
            sql += " select top 1 1 from WF_BusinessUserBPM a WITH(NOLOCK) "
                    + "where a.UserID = '" + SqlStr(UserID) + "' and BusinessCode in ('1001','1002','1003','1004','1005','1006') and Status = 0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        public DataTable LastChargeDetailUsers(string UserID)
        {
            // The inner query finds each user's highest ID over all rows, so every user
            // contributes only their latest change. The UserID list filters the outer rows, not
            // the inner grouping.
            string sql = " select a.* from HR_ChangeDetail a WITH (NOLOCK) \n  inner join (select MAX(id) id,UserId from HR_ChangeDetail group by userid) b on b.id=a.ID  \n ";
            if (UserID != null && !UserID.Equals(""))
            {
                // UserID may be a comma list; a null or empty value returns the latest row of
                // every user, sorted by user.
                sql += " Where A.UserID in (" + SqlInList(UserID) + ") \n";
            }
            sql += " Order By a.UserId ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles each single quote so a value can sit inside a '...' literal: a'b becomes
            // a''b. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的值列表转换为带引号的SQL字符串列表
        /// </summary>
        private static string SqlInList(string value)
        {
            if (value == null) return null;
            StringBuilder sb = new StringBuilder();
            // Each comma-separated item is trimmed, and blank items are skipped. Example: 1001,
            // '1002',,x'y gives '1001','1002','x''y'. If no item remains, the result is an empty
            // string.
            foreach (string item in value.Split(','))
            {
                string v = item.Trim();
                if (v.Length == 0) continue;
                // An item already wrapped in quotes is unwrapped and its doubled quotes undone, so
                // quoted and bare input both end up quoted exactly once. A lone quote is too short
                // to unwrap and is escaped as text.
                if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                if (sb.Length > 0) sb.Append(",");
                // A comma goes before every item except the first, and each item is escaped with
                // SqlStr and wrapped in quotes.
                sb.Append("'").Append(SqlStr(v)).Append("'");
            }
            return sb.ToString();
        }
    }
}
