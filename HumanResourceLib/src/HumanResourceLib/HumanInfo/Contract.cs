/*
 * Provides data access for employment contracts stored in HR_Contract, on top of BusinessBase.
 * Read methods join contracts to users, departments and System_ParamValue rows to add display
 * names, then return DataTables. Writes take one of two routes: the inherited Parameters list
 * followed by submit, or hand-built SQL batches that end by running HR_Contract_CheckError for the
 * affected employee and the current operator. Many queries take caller text that is appended after
 * "Where 1=1", so that text must begin with AND and already be valid SQL. The Parameters-based
 * methods add their values and then call submit on the same instance, so those calls must run in
 * that order.
 */
using System;
using System.Web;
using System.Collections;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    public class Contract : BusinessBase
    {
        /// <summary>
        /// Gives the base class the HR_Contract table name, which this.TableName returns in
        /// findbyContractId and getMaxBusinessId.
        /// </summary>
        public Contract() : base("HR_Contract") { }

        /// <summary>
        /// 查询合同编号，判断是否存在
        /// </summary>
        /// <param name="contractId">合同编号</param>
        public int findbyContractId(string contractId)
        {
            // With a null or empty contractId no WHERE is added, so the statement covers every
            // contract row.
            string sql = " SELECT * FROM " + this.TableName;
            if (contractId != null && !contractId.Equals(""))
            {
                // The value sits inside single quotes, so it first goes through CStrToSqlStr
                // before being joined into the statement.
                sql += " WHERE contractId = '" + PublicFuction.CStrToSqlStr(contractId) + "'";
            }
            // The int comes from the inherited submit in CustomSql mode, so callers read it as
            // that method's result code, not as rows.
            return this.submit(sql, OperatorType.CustomSql);
        }

        /// <summary>
        /// 合同信息,如果userId为空,查询所有人的合同信息
        /// </summary>
        /// <param name="userId">员工编号</param>
        /// <returns>合同列表</returns>
        public DataTable find(string userId)
        {
            // DISTINCT removes duplicates that appear when several type-4 HR_ChangeDetail rows
            // match one contract. The CASE tests run in order: IsDifficulty 3 gives 解除 first, then
            // a change record whose ForceDate falls after SignDate and BeginDate and before
            // EndDate, then EndDate compared with now. Example: a contract with no such change row
            // and an EndDate of yesterday gets 无效. A NULL EndDate matches no WHEN, so IsValid is
            // NULL. CONVERT style 120 cut to 10 characters gives yyyy-mm-dd text.
            string sql = " SELECT DISTINCT A.*,CONVERT(VARCHAR(10),A.SignDate,120) AS SignDateTime, \n"
                        + "CONVERT(VARCHAR(10),A.BeginDate,120) AS BeginDateTime,CONVERT(VARCHAR(10),A.EndDate,120) AS EndDateTime, \n"
                        + "B.UserName AS UserName,B.IsDifficulty,C.paramValueName as StatusName,\n"
                        + "d.paramValueName as ContractTypeName, \n"
                        + "  Case When (B.IsDifficulty IN (3)) THEN '解除' \n"
                        + " When (BB.ID Is Not Null) Then '解除' \n"
                        + " WHEN EndDate >= getDate() THEN '有效' \n"
                        + "WHEN EndDate < getDate() THEN '无效' \n"
                        + "END AS IsValid FROM HR_Contract A WITH(NOLOCK) \n"
                        + " Left Join HR_ChangeDetail BB WITH(NOLOCK) On A.UserID=BB.UserID And BB.TypeID=4 \n"
                        + " And A.SignDate<BB.ForceDate And A.EndDate>BB.ForceDate And A.BeginDate<BB.ForceDate \n"
                        + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                        + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                        + "left join system_paramValue d on a.ContractType = d.paramValue and d.paramTypeId=10405011 \n";
            ParameterList pl = new ParameterList();
            // The employee filter is bound as @QueryUserID. A null or empty userId returns the
            // contracts of every employee.
            if (userId != null && !userId.Equals(""))
            {
                sql += " WHERE A.userId = @QueryUserID";
                pl.addParameter("@QueryUserID", userId);
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);
            return table;
        }

        /// <summary>
        /// Runs the HR_Contract_CheckError procedure using the caller's hashtable keys as procedure
        /// parameters, so the keys must carry the @ prefix.
        /// </summary>
        public ReturnCode CheckContract(Hashtable ht)
        {
            // When the caller gives no @UserID, the current operator's ID is used.
            if (ht["@UserID"] == null) ht.Add("@UserID", SystemUsers.UserID);
            ParameterList parameter = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("HR_Contract_CheckError", parameter, dt);
            // Data2Code merges the procedure's result table into the ReturnCode before it is
            // returned.
            PublicFunction.Data2Code(dt, ref code);
            return code;
        }

        /// <summary>
        /// Reads HR_Contract_View with status, sign-status and contract-type names. Condition is
        /// appended as-is after "Where 1=1", no parameters are bound, and rows come back in ID
        /// order.
        /// </summary>
        public DataTable QueryContractView(string Condition)
        {
            string sql = " SELECT A.*,\n"
                        + "B.UserName AS UserName,\n"
                        + " C.paramValueName as StatusName,\n"
                        + " P.paramValueName as SignStatusName,\n"
                        + " d.paramValueName as ContractTypeName \n"
                        + "  FROM HR_Contract_View A WITH(NOLOCK) \n"
                        + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                        + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                        + "left join system_paramValue d on a.ContractType = d.paramValue and d.paramTypeId=10405011 \n"
                        + "left join system_paramValue P on P.paramTypeId=10400509 And a.SignStatus = P.paramValue  \n"
                        + " Where 1=1 \n";
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            sql += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Does the same as QueryContractView but reads the HR_Contract table directly. It also
        /// resolves ContractWorkType to WorkTypeName.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string sql = " SELECT A.*,\n"
                        + "B.UserName AS UserName,\n"
                        + " C.paramValueName as StatusName,\n"
                        + " P.paramValueName as SignStatusName,\n"
                        + " d.paramValueName as ContractTypeName, \n"
                        + "  E.paramValueName as WorkTypeName \n"
                        + "  FROM HR_Contract A WITH(NOLOCK) \n"
                        + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                        + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                        + "left join system_paramValue d on a.ContractType = d.paramValue and d.paramTypeId=10405011 \n"
                        + "left join system_paramValue P on P.paramTypeId=10400509 And a.SignStatus = P.paramValue  \n"
                        + "left join system_paramValue E on E.paramTypeId=28 And a.ContractWorkType = E.paramValue  \n"
                        + " Where 1=1 \n";
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            sql += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Returns the employee's contracts with Status 1 or 2 that were signed on or after both
        /// the last resignation ForceDate and the WorkDate. Rows are sorted newest first, so row 0
        /// is the latest contract. SumCount, from COUNT over(), puts the total row count on every
        /// row.
        /// </summary>
        public DataTable findLastContract(string UserID, string ID)
        {
            // Both dates start at 1900-01-01. If the employee has no type-4 change record or no
            // user row, the SELECT assigns nothing and that bound lets every contract through. The
            // top-1-by-ID-desc choice uses the most recently inserted change record.
            string sql = "Declare @Resign DateTime,@WorkDate DateTime \n"
                        + "Select @Resign='1900-01-01',@WorkDate='1900-01-01' \n"
                        + "Select Top 1 @Resign=ForceDate From HR_ChangeDetail Where UserID=@ContractUserID And TypeID=4 Order By ID Desc  \n"
                        + "Select @WorkDate=WorkDate From System_Users Where UserID=@ContractUserID \n"
                        + "SELECT  COUNT(a.ID) over() SumCount,A.*, \n"
                        + "B.UserName AS UserName,\n"
                        + " C.paramValueName as StatusName,\n"
                        + " P.paramValueName as SignStatusName,\n"
                        + " d.paramValueName as ContractTypeName \n"
                        + "  FROM HR_Contract A WITH(NOLOCK) \n"
                        + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                        + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                        + "left join system_paramValue d on a.ContractType = d.paramValue and d.paramTypeId=10405011 \n"
                        + "left join system_paramValue P on P.paramTypeId=10400509 And a.SignStatus = P.paramValue  \n"
                        + " WHERE A.UserID = @ContractUserID And A.SignDate>=@Resign And A.SignDate>=@WorkDate And A.Status IN (1,2) \n";
            ParameterList pl = new ParameterList();
            // A null UserID is sent as an empty string.
            pl.addParameter("@ContractUserID", UserID ?? "");
            // ID is a comma list of contract IDs to leave out, and each one becomes its own BigInt
            // parameter. Example: "'12', 34" splits into "'12'" and " 34", which are trimmed to 12
            // and 34 and appended as "Not In (@ExcludeID0,@ExcludeID1)".
            if (ID != null && !ID.Equals(""))
            {
                string[] ids = ID.Split(',');
                StringBuilder names = new StringBuilder();
                for (int i = 0; i < ids.Length; ++i)
                {
                    // Spaces are trimmed before quotes, so quoted items parse. An empty or
                    // non-numeric item makes Convert.ToInt64 throw a FormatException before any
                    // query runs.
                    long value = Convert.ToInt64(ids[i].Trim().Trim('\''));
                    string name = "@ExcludeID" + i;
                    if (i > 0) names.Append(",");
                    names.Append(name);
                    pl.addParameter(name, SqlDbType.BigInt, 0, value);
                }
                sql += " And A.ID Not In (" + names.ToString() + ") \n";
            }
            sql += " Order by A.SignDate Desc,A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Join must be a SELECT that yields an ID column; it becomes the derived table T, which
        /// picks which contracts appear. The inner join to System_UserDepartmentRight keeps only
        /// employees in departments the current operator holds a right for. Condition is appended
        /// without a null check, and a null adds nothing to the string.
        /// </summary>
        public DataTable QueryUserContract(string Join, string Condition)
        {
            string sql = string.Empty;
            SystemParamValue sys = new SystemParamValue();
            // A setting value of "1" makes showDepartment the department's AncestorName. Any other
            // value makes it the DepartmentName.
            String Show = sys.getParamValue("10400552", "1");//0部门1机构
            sql += "SELECT \n"
                +"A.*,\n"
                +"CONVERT(VARCHAR(10),B.Birthday,120) AS BirthdayDateTime,\n"
                +"f.paramValueName as BusinessName,d.DepartmentName as DepartmentName,d.AncestorName,p.paramValueName AS PostName,Py.paramValueName AS SexName,\n"
                +"CONVERT(VARCHAR(10),A.SignDate,120) AS SignDateTime, \n"
                +"CONVERT(VARCHAR(10),A.BeginDate,120) AS BeginDateTime,CONVERT(VARCHAR(10),A.EndDate,120) AS EndDateTime, \n"
                +"B.UserName AS UserName,B.IsDifficulty,SS.paramValueName as StatusName,ct.paramValueName as ContractTypeName,\n"
                +"h.paramValueName as IsSecretName,\n";
            if (Show == "1")
                sql += "d.AncestorName as showDepartment, \n ";
            else
                sql += "d.DepartmentName as showDepartment, \n ";
            // In this query IsValid is only the status name from parameter type 10400505. It is
            // not the date-based CASE used in find.
            sql += " C.paramValueName AS IsValid \n"
                + "FROM (\n" + Join + "\n) T \n"
                + " Inner Join HR_Contract A WITH(NOLOCK) On T.ID=A.ID \n"
                + "Inner JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                + "Inner JOIN System_Department d WITH(NOLOCK) on B.DepartmentID = d.DepartmentID  \n"
                + "Inner JOIN System_UserDepartmentRight DR WITH(NOLOCK) on DR.UserID=" + SystemUsers.UserID +
                " And DR.DepartmentID = d.DepartmentID \n"
                + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                + "left join system_paramValue SS on a.SignStatus = SS.paramValue and SS.paramTypeId=10400509 \n"
                + " Left join System_ParamValue P on B.Post = P.ParamValue and P.ParamTypeId=30 \n"
                + " left join system_paramvalue f on B.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                + " left join system_paramvalue g on B.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                + " Left Join System_paramValue PY On B.sex = PY.ParamValue and PY.paramTypeId = 6 \n"
                + "left join system_paramValue ct on a.ContractType = ct.paramValue and ct.paramTypeId=10405011 \n"
                + "left join system_paramValue h on a.IsSecret = h.paramValue and h.paramTypeId='3' \n"
                + " Where 1=1 \n";
            sql += Condition;
            // Rows sort by department OrderStr, then post, business, salary level, user order and
            // work date. The last three use columns from f, g and P, which are joined for ordering
            // even where they are not selected.
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,b.OrderID,B.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // After the query, each row's three date strings are passed through CNullToDate with
            // the yyyy-MM-dd format and written back.
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                DataRow dr = dt.Rows[i];
                dr["SignDateTime"] = dr["SignDateTime"].CNullToDate("yyyy-MM-dd");
                dr["BeginDateTime"] = dr["BeginDateTime"].CNullToDate("yyyy-MM-dd");
                dr["EndDateTime"] = dr["EndDateTime"].CNullToDate("yyyy-MM-dd");
            }
            return dt;
        }
        /// <summary>
        /// Builds the same result shape as QueryUserContract, but over all of HR_Contract and
        /// limited to departments with Status 1. WhereStr is optional and followed by a newline.
        /// </summary>
        public DataTable findContract(string WhereStr)
        {
            SystemParamValue sys = new SystemParamValue();
            String str = sys.getParamValue("10400552", "1");//0部门1机构
            // The prelude reads UserID from the current HTTP session. With no session, or no
            // UserID key, ToString throws before any SQL is built. It then picks one WakeType '2'
            // System_WakeSetup row out of two candidates, the newest row whose Roles matches one
            // of the user's roles and the newest row overall, preferring the role match, and
            // copies its BeForeDays and TimeType into variables.
            String sqlStr = "Declare  @BeForeDays int ,@TimeType int ,@UserID bigint\nSelect @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                            "  Select top 1 @BeForeDays=BeForeDays ,@TimeType=TimeType FROM System_WakeSetup Where ID IN( \n" +
                            "	Select ID From (Select top 1 ID From System_WakeSetup Where WakeType='2'  And Roles IN(Select  cast (RoleID as varchar(50)) From System_RoleUser Where  UserID=@UserID)   Order By ID Desc) R1  \n" +
                            "	UNION \n" +
                            "	Select ID From (Select top 1 ID From System_WakeSetup Where WakeType='2'  Order By ID Desc) R2 \n" +
                            ") Order By CASE WHEN Roles IN(Select  cast (RoleID as varchar(50)) From System_RoleUser Where  UserID=@UserID) THEN 0 ELSE 1 END, ID Desc \n";
            sqlStr += "SELECT A.*,CONVERT(VARCHAR(10),B.Birthday,120) AS BirthdayDateTime,f.paramValueName as BusinessName,d.DepartmentName as DepartmentName,d.AncestorName,p.paramValueName AS PostName,Py.paramValueName AS SexName,\n"
                        + "CONVERT(VARCHAR(10),A.SignDate,120) AS SignDateTime, \n"
                        + "CONVERT(VARCHAR(10),A.BeginDate,120) AS BeginDateTime,CONVERT(VARCHAR(10),A.EndDate,120) AS EndDateTime, \n"
                        + "B.UserName AS UserName,B.IsDifficulty,SS.paramValueName as StatusName,ct.paramValueName as ContractTypeName,\n"
                        + "h.paramValueName as IsSecretName,\n";
            if (str == "1")
                sqlStr += "d.AncestorName as showDepartment, \n ";
            else
                sqlStr += "d.DepartmentName as showDepartment, \n ";
            sqlStr += " C.paramValueName AS IsValid FROM HR_Contract A WITH(NOLOCK) \n"
                    + "Inner JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                    + "Inner JOIN System_Department d WITH(NOLOCK) on B.DepartmentID = d.DepartmentID And d.Status =1 \n"
                    + "Inner JOIN System_UserDepartmentRight DR WITH(NOLOCK) on DR.UserID=" + SystemUsers.UserID +
                    " And DR.DepartmentID = d.DepartmentID \n"
                    + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                    + "left join system_paramValue SS on a.SignStatus = SS.paramValue and SS.paramTypeId=10400509 \n"
                    + " Left join System_ParamValue P on B.Post = P.ParamValue and P.ParamTypeId=30 \n"
                    + " left join system_paramvalue f on B.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                    + " left join system_paramvalue g on B.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                    + " Left Join System_paramValue PY On B.sex = PY.ParamValue and PY.paramTypeId = 6 \n"
                    + "left join system_paramValue ct on a.ContractType = ct.paramValue and ct.paramTypeId=10405011 \n"
                    + " left join system_paramvalue h on A.IsSecret = h.paramvalue and h.paramtypeid = '3' \n"
                    + " Where 1=1 \n";
            if (WhereStr != null && !WhereStr.Equals(""))
            {
                sqlStr += WhereStr + " \n";
            }
            sqlStr += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,b.OrderID,B.workDate ";

            // The rows get the same CNullToDate pass as in QueryUserContract.
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                DataRow dr = dt.Rows[i];
                dr["SignDateTime"] = dr["SignDateTime"].CNullToDate("yyyy-MM-dd");
                dr["BeginDateTime"] = dr["BeginDateTime"].CNullToDate("yyyy-MM-dd");
                dr["EndDateTime"] = dr["EndDateTime"].CNullToDate("yyyy-MM-dd");
            }
            return dt;

        }
       
        /// <summary>
        /// 合同解除
        /// </summary>
        /// <param name="BalkDate">解除日期</param>
        /// <param name="UserID">员工ID</param>
        /// <returns>错误码</returns>
        public int Balk(string BalkDate,string UserID)
        {
            // Terminates every contract of the employee whose Status is 1 or NULL, setting Status
            // 3, the date, and the fixed cause 离职自动解除. Contracts already in another status are
            // left alone. Both values arrive as parameters and are converted inside the batch, so
            // an unparseable date or a non-integer UserID makes the batch fail. A null argument is
            // sent as an empty string.
            string sql = " Declare @BalkDate DateTime ,@UserID int \n"
                       + " Select  @BalkDate=Convert(DateTime,@BalkDateValue), @UserID=@UserIDValue \n"
                       + " Update HR_Contract Set BalkDate=@BalkDate,Status=3,BalkCause='离职自动解除'  \n"
                       + " Where UserID=@UserID and IsNull(Status,1) =1 \n" 
                       + " \n"; 
            ParameterList pl = new ParameterList();
            pl.addParameter("@BalkDateValue", BalkDate ?? "");
            pl.addParameter("@UserIDValue", UserID ?? "");
            // Only the Code of the Execute result is returned.
            return DataSource.Execute(sql, pl).Code;
        }

        #region 数据库 增加修改 删除操作
        /// <summary>
        /// 获取当前数据表最大编号
        /// </summary>
        /// <returns>当前编号</returns>
        public override long getMaxBusinessId()
        {
            // ISNULL turns an empty table into 0, so the first contractId handed out by add is 1.
            string sql = " SELECT ISNULL(MAX(contractId),0) AS MaxID FROM " + this.TableName + " WITH(NOLOCK) ";
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table != null && table.Rows.Count > 0)
            {
                return Convert.ToInt64(table.Rows[0].ItemArray[0]);
            }
            // The base implementation is used only when the query returns no table rows.
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// 合同信息
        /// </summary>
        /// <param name="WhereStr">查询条件</param>
        /// <returns>合同列表</returns>
        public DataTable findProbationDate(string WhereStr)
        {
            // Uses the same session prelude and operator department-right join as findContract. It
            // does not filter on department Status, omits birthday and secrecy columns, sorts by
            // newest ID, and returns the date strings without the CNullToDate pass.
            String sqlStr = "Declare  @BeForeDays int ,@TimeType int ,@UserID bigint\nSelect @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                            "  Select top 1 @BeForeDays=BeForeDays ,@TimeType=TimeType FROM System_WakeSetup Where ID IN( \n" +
                            "	Select ID From (Select top 1 ID From System_WakeSetup Where WakeType='2'  And Roles IN(Select  cast (RoleID as varchar(50)) From System_RoleUser Where  UserID=@UserID)   Order By ID Desc) R1  \n" +
                            "	UNION \n" +
                            "	Select ID From (Select top 1 ID From System_WakeSetup Where WakeType='2'  Order By ID Desc) R2 \n" +
                            ") Order By CASE WHEN Roles IN(Select  cast (RoleID as varchar(50)) From System_RoleUser Where  UserID=@UserID) THEN 0 ELSE 1 END, ID Desc \n";
            sqlStr += "SELECT A.*,d.DepartmentName as DepartmentName,d.AncestorName,p.paramValueName AS PostName,Py.paramValueName AS SexName,\n"
                        + "CONVERT(VARCHAR(10),A.SignDate,120) AS SignDateTime, \n"
                        + "CONVERT(VARCHAR(10),A.BeginDate,120) AS BeginDateTime,CONVERT(VARCHAR(10),A.EndDate,120) AS EndDateTime, \n"
                        + "B.UserName AS UserName,B.IsDifficulty,SS.paramValueName as StatusName,ct.paramValueName as ContractTypeName,\n"
                        + " C.paramValueName AS IsValid FROM HR_Contract A WITH(NOLOCK) \n"
                        + "Inner JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                        + "Inner JOIN System_Department d WITH(NOLOCK) on B.DepartmentID = d.DepartmentID \n"
                        + "Inner JOIN System_UserDepartmentRight DR WITH(NOLOCK) on DR.UserID=" + SystemUsers.UserID +
                        " And DR.DepartmentID = d.DepartmentID \n"
                        + "left join system_paramValue c on a.status = c.paramValue and c.paramTypeId=10400505 \n"
                        + "left join system_paramValue SS on a.SignStatus = SS.paramValue and SS.paramTypeId=10400509 \n"
                        + " Left join System_ParamValue P on B.Post = P.ParamValue and P.ParamTypeId=30 \n"
                        + " left join system_paramvalue f on B.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                        + " left join system_paramvalue g on B.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                        + " Left Join System_paramValue PY On B.sex = PY.ParamValue and PY.paramTypeId = 6 \n"
                        + "left join system_paramValue ct on a.ContractType = ct.paramValue and ct.paramTypeId=10405011 \n"
                        + " Where 1=1 \n";
            if (WhereStr != null && !WhereStr.Equals(""))
            {
                sqlStr += WhereStr + " \n";
            }
            sqlStr += " ORDER BY A.ID desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);
            return dt;
        }

        /// <summary>
        /// Fills a contract-code template with the sign status and contract type, each one only if
        /// its ID exists in System_ParamValue; when an ID is missing, its placeholders stay in the
        /// text. Braced tokens are replaced before bare ones, because the reverse order would leave
        /// the braces around the value. Example: "HT-{SignStatusID}-{ContractTypeName}" with status
        /// 2 and a type named Fixed becomes "HT-2-Fixed". If a lookup finds a row and Code is null,
        /// Replace throws.
        /// </summary>
        public string GetCode(string SignStatusID, string ContractType, string Code)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@SignStatusID", SignStatusID ?? "");
            DataSource.Query("Select ParamValue,ParamValueName From System_ParamValue Where ParamTypeID='10400509' And ParamValue=@SignStatusID", pl, dt);
            if (dt.Rows.Count > 0)
            {
                Code = Code.Replace("{SignStatusID}", SignStatusID);
                Code = Code.Replace("SignStatusID", SignStatusID);
                Code = Code.Replace("{SignStatusName}", dt.Rows[0]["ParamValueName"].ToString());
                Code = Code.Replace("SignStatusName", dt.Rows[0]["ParamValueName"].ToString());
            }
            // The table and parameter list are recreated so the second lookup neither shares
            // @SignStatusID nor adds to the first result.
            dt = new DataTable();
            pl = new ParameterList();
            pl.addParameter("@ContractType", ContractType ?? "");
            DataSource.Query("Select ParamValue,ParamValueName From System_ParamValue Where ParamTypeID='10405011' And ParamValue=@ContractType", pl, dt);
            if (dt.Rows.Count > 0)
            {
                Code = Code.Replace("{ContractTypeID}", ContractType);
                Code = Code.Replace("ContractTypeID", ContractType);
                Code = Code.Replace("{ContractTypeName}", dt.Rows[0]["ParamValueName"].ToString());
                Code = Code.Replace("ContractTypeName", dt.Rows[0]["ParamValueName"].ToString());
            }
            return Code;
        }

        /// <summary>
        /// Returns true when some contract already uses ContractCode. A single-item IN works as
        /// equality.
        /// </summary>
        public bool TestCode(string ContractCode, string OldContractCode)
        {
            string sql = " Select Top 1 ContractCode From HR_Contract \n"
                       + " Where ContractCode In (@ContractCode) \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractCode", ContractCode ?? "");
            // Giving the contract's current code excludes it, so saving a contract with its own
            // unchanged code is not reported as taken.
            if (OldContractCode != null && !OldContractCode.Equals(""))
            {
                sql += " And ContractCode Not In(@OldContractCode) \n ";
                pl.addParameter("@OldContractCode", OldContractCode);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs HR_ContractRemind with the current operator's ID passed as a string and returns the
        /// procedure's result rows.
        /// </summary>
        public DataTable QueryRemind()
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SystemUsers.UserID.ToString());
            DataSource.RunProc("HR_ContractRemind", pl, dt); 
            return dt;
        }

        public DataTable QueryContractRemind(Hashtable ht)
        {
            var pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            pl.addParameter("@opUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_ContractRemindQuery", pl, dt);
            return dt;
        }

        /// <summary>
        /// Builds one transaction batch: an INSERT whose columns and values come from the
        /// hashtable, SCOPE_IDENTITY, then HR_Contract_CheckError for the inserted employee. The
        /// hashtable must contain a "UserID" key, and no value may be null, because ToString is
        /// called on each value.
        /// </summary>
        public ReturnCode Add(Hashtable ht, out long ID)
        {

            ReturnCode rCode = new ReturnCode();
            ID = 0;
            StringBuilder Name = new StringBuilder();
            StringBuilder Value = new StringBuilder();
            string sql = "Begin Transaction \nInsert Into HR_Contract\n(";
            IDictionaryEnumerator ine = ht.GetEnumerator();
            // Keys and values are appended in the same pass, so each value lines up with its
            // column even though Hashtable order is not fixed. Every value is sent as a quoted
            // string for the server to convert, and an empty string becomes NULL.
            while (ine.MoveNext())
            {
                Name.Append("[" + PublicFuction.CStrToSqlStr(ine.Key.ToString()) + "],");
                if (!ine.Value.ToString().Equals(""))
                {
                    Value.Append("'" + PublicFuction.CStrToSqlStr(ine.Value.ToString()) + "',");
                }
                else
                {
                    Value.Append("NULL,");
                }
            }
            if (!Name.ToString().Equals(""))
            {
                // Substring drops the trailing comma left by the loop from each list.
                sql += Name.ToString().Substring(0, Name.ToString().Length - 1) + "\n)Values(\n" + Value.ToString().Substring(0, Value.ToString().Length - 1) + ")\n";
            }
            sql += "Select SCOPE_IDENTITY() \n"
                + "Exec HR_Contract_CheckError @Users='" + PublicFuction.CStrToSqlStr(ht["UserID"].ToString()) + "',@UserID=" + SystemUsers.UserID + " \n"
                + "Commit Transaction";
            DataTable dt = new DataTable();
           // The first result set of the batch is the SCOPE_IDENTITY row, so dt holds the new
           // identity.
           rCode =COSystemLib.DataSource.Query(sql,null, dt);
           // The operation log entry and the output ID are written only when the returned code is
           // positive. Otherwise ID stays 0.
           if (rCode.Code > 0)
           {
               SystemOperationLog oLog = new SystemOperationLog();
               oLog.add("新增员工合同,员工编号:" + ht["UserID"].ToString());
               ID = dt.Rows[0][0].CNullToInt64();
           }
           return rCode;
        }
       
        /// <summary>
        /// 增加合同
        /// </summary>
        /// <param name="contractCode">合同编号</param>
        /// <param name="userID">员工编号</param>
        /// <param name="contractType">合同类型</param>
        /// <param name="signDate">签订日期</param>
        /// <param name="beginDate">合同开始日期</param>
        /// <param name="endDate">合同结束日期</param>
        /// <param name="operatorUserID">经办人</param>
        /// <param name="remark">备注</param>
        /// <returns>错误码</returns>
        public int add(string contractCode, string userID, string SignStatus, string signDate, string beginDate, string endDate, string operatorUserID,
                        string remark, string contractType, string contractTimeType, string isAgreement, string probationDate)
        {
            // The new contractId is the current maximum plus one; for example, a maximum of 41
            // gives 42. It is computed before the insert is submitted.
            long contractID = this.getMaxBusinessId() + 1;
            this.Parameters.addParameter("@contractId", Convert.ToString(contractID));
            // Optional arguments that are null are left out of the parameter list, so those
            // columns are not written by this insert. endDate and probationDate are also skipped
            // when they are empty or blank.
            if (contractCode != null) this.Parameters.addParameter("@contractCode", contractCode);
            this.Parameters.addParameter("@userID", userID);
            this.Parameters.addParameter("@SignStatus", SignStatus);
            this.Parameters.addParameter("@signDate", signDate);
            this.Parameters.addParameter("@beginDate", beginDate);
            if (endDate != null && !endDate.Equals(""))
            {
                this.Parameters.addParameter("@endDate", endDate);
            }
            this.Parameters.addParameter("@operatorUserID", operatorUserID);
            this.Parameters.addParameter("@registerDateTime", DateTime.Now.CDateToStr());
            if (remark != null) this.Parameters.addParameter("@remark", remark);
            if (contractType != null) this.Parameters.addParameter("@contractType", contractType);
            if (contractTimeType != null) this.Parameters.addParameter("@contractTimeType", contractTimeType);
            if (isAgreement != null) this.Parameters.addParameter("@isAgreement", isAgreement);
            if (probationDate != null && !probationDate.Trim().Equals(""))
                this.Parameters.addParameter("@probationDate", probationDate);
            // New contracts always start with Status 1, which Balk(string,string) and
            // findLastContract treat as active.
            this.Parameters.addParameter("@Status", "1");
            return this.submit(OperatorType.Insert, LoggerType.HR);
        }

        /// <summary>
        /// 删除合同
        /// </summary>
        /// <param name="Id">合同ID</param>
        /// <returns>错误码</returns>
        public int delete(long Id)
        {
            // The UserID is read before the DELETE because the row is gone afterwards, and
            // HR_Contract_CheckError needs that employee. The operator ID is concatenated, while
            // the contract ID is bound as BigInt.
            string sql = "Declare @UserID varchar(20)\n"
                       +"Select @UserID=Convert(varchar(20),A.UserID) From HR_Contract A Where A.ID=@ID \n"
                       + "Delete HR_Contract Where ID=@ID \n"
                       + "Exec HR_Contract_CheckError @Users=@UserID,@UserID=" + SystemUsers.UserID + " \n";
            ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, Id);
           
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, pl, dt);
            // The procedure's result table is merged into the code, so the int returned can carry
            // the check's outcome and not only the delete status.
            PublicFunction.Data2Code(dt, ref code);
            return code.Code;
        }

        public ReturnCode Save(Hashtable ht, string ID)
        {
            string sql = "Begin Transaction \nUpdate HR_Contract Set ";
            sql += PublicFunction.HashTable2UpdateSql(ht);
            sql += " Where ID=@ID \n";
            sql += "Declare @Users varchar(20)\nSelect @Users=Convert(varchar(20),A.UserID) From HR_Contract A Where A.ID=@ID \n"
             + "Exec HR_Contract_CheckError @Users=@Users,@UserID=" + SystemUsers.UserID + " \n" ;
            sql += "Commit Transaction";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            ReturnCode code = DataSource.Execute(sql, parms);
            // The local parameter list is cleared once Execute has returned.
            parms.clareParameters();
            return code;
        }
        /// <summary>
        /// 修改合同
        /// </summary>
        /// <param name="status">合同状态</param>
        /// <param name="beginDate">起始日期</param>
        /// <param name="endDate">截止日期</param>
        /// <param name="remark">备注</param>
        /// <param name="Id">合同主记录</param>
        /// <returns>错误码</returns>
        public int update(string contractCode, string status, string signDate, string beginDate, string endDate, string remark, string contractType, string contractTimeType, string isAgreement, string probationDate, string Id)
        {
            // A null status leaves the stored status unchanged. An empty endDate or probationDate
            // leaves the existing column value, so this method cannot clear those dates.
            if (contractCode != null) this.Parameters.addParameter("@contractCode", contractCode);
            if (status != null)
            {
                this.Parameters.addParameter("@status", status);
            }
            this.Parameters.addParameter("@signDate", signDate);
            this.Parameters.addParameter("@beginDate", beginDate);
            if (endDate != null && !endDate.Equals(""))
            {
                this.Parameters.addParameter("@endDate", endDate);
            }
            if (remark != null) this.Parameters.addParameter("@remark", remark);
            if (contractType != null) this.Parameters.addParameter("@contractType", contractType);
            if (contractTimeType != null) this.Parameters.addParameter("@contractTimeType", contractTimeType);
            if (isAgreement != null) this.Parameters.addParameter("@isAgreement", isAgreement);
            if (probationDate != null && !probationDate.Trim().Equals(""))
                this.Parameters.addParameter("@probationDate", probationDate);
            // Convert.ToInt64 throws a FormatException for a non-numeric Id before anything is
            // submitted, so only a number reaches the condition text.
            this.Parameters.addConditions("AND", "ID=" + Convert.ToInt64(Id));
            return this.submit(OperatorType.Update, LoggerType.HR);
        }
        #endregion

        #region 业务相关
        /// <summary>
        /// 解除指定合同
        /// </summary>
        /// <param name="BalkDate">解除日期</param>
        /// <param name="remark">备注</param>
        /// <param name="ID">合同主记录</param>
        /// <returns>错误码</returns>
        public int Balk(string BalkDate, string remark, string ID)
        {
            // Terminates one contract by ID, setting Status 3 and the given BalkDate. Unlike
            // Balk(string,string), it ignores the current status and touches no other contracts.
            // It calls the submit overload that takes no LoggerType.
            this.Parameters.addParameter("@status", "3");
            this.Parameters.addParameter("@BalkDate", BalkDate);
            if (remark != null) this.Parameters.addParameter("@remark", remark);
            this.Parameters.addConditions("AND", "ID=" + Convert.ToInt64(ID));
            return this.submit(OperatorType.Update);
        }
         #endregion
    }
}
