/*
 * Manages HR_CompanyAccount rows, each describing one pay period by SYear, SMonth and PayCounts
 * with an isClose flag, and wraps the stored procedures that check or list salary data for a
 * period. The SQL queries add the text columns isCloseName and actionName derived from isClose,
 * then either run through the inherited submit or fill a DataTable through DataSource. The
 * procedure wrappers add the current user's ID as @UserID when the caller's Hashtable lacks it.
 * Where a status is needed, they then turn the result table into a ReturnCode through Data2Code.
 * The static isPayCounts switch is read once from system parameters and also controls filtering in
 * BankSet.discover.
 */
using System;
using System.Transactions;
using System.Data;
using System.Collections;
using System.Data.SqlClient;

using COSystemLib;
using COSystemLib.Base;

using PublicFuction = COSystemLib.Base.PublicFuction;
using HumanInfo = HumanResourceLib.HumanInfo ;
using Ado = COSystemLib.Ado ;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// Each instance targets HR_CompanyAccount through the base constructor. add, update and delete
    /// queue values in the inherited Parameters list before calling submit.
    /// </summary>
    public class CompanyAccount : BusinessBase
    {
        #region  初始化

        public CompanyAccount()
            : base("HR_CompanyAccount")
        {
        }
        #endregion

        //多发放月月结 多发放变量
        private static string _isPayCounts = string.Empty;
        /// <summary>
        /// An empty string means the parameter has not been loaded yet. After the first read the
        /// field holds "1" or "0" for the life of the process, shared by all instances, and the
        /// shown code never resets it, so later parameter changes are not seen here.
        /// </summary>
        public static bool isPayCounts
        {
            get
            {
                if (_isPayCounts.Equals(string.Empty))
                {
                    // Any returned value other than "1" is stored as "0", so the switch is on only
                    // for an exact "1".
                    _isPayCounts = new COSystemLib.Ado.SystemParamValue().getParamValue("10402010", "1").Equals("1") ? "1" : "0"; ;
                }

                return _isPayCounts.Equals("1") ? true : false;
            }
        }

        /// <summary>
        /// 查找所有月结信息
        /// </summary>
        /// <returns>查询结果</returns>
        public override int findAll()
        {
            // Overrides the base findAll to add the two status text columns. Because the CASE has
            // no ELSE, an isClose other than 0 or 1 gives NULL labels. Rows come out in ascending
            // period order.
            string strSql = "SELECT * ,case when isClose=1 then '已月结' when isClose=0 then '未月结' end as isCloseName, case when isClose=1 then '取消月结' when isClose=0 then '月结' end as actionName FROM HR_CompanyAccount WITH(NOLOCK)  \n" +
                            "ORDER BY Syear ,Smonth ";
            return base.submit(strSql, OperatorType.QUERY);
        }
        /// <summary>
        /// 查询最大发薪年月日的公司月结数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetMaxAccount()
        {
            // Returns the single latest period, ordered by year, then month, then pay count, or an
            // empty table when none exists. This query carries no NOLOCK hint.
            string SQL = "Select Top 1 * from HR_CompanyAccount order by sYear desc ,Smonth desc ,PayCounts desc ";
             DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询  期间内的数据
        /// </summary>
        /// <param name="beginYear"></param>
        /// <param name="beginMonth"></param>
        /// <param name="endYear"></param>
        /// <param name="endMonth"></param>
        /// <returns></returns>
        public int findByYearAndMonth(int beginYear, int beginMonth, int endYear, int endMonth)
        {
            string strSql = "SELECT * ,case when isClose=1 then '已月结' when isClose=0 then '未月结' end as isCloseName, case when isClose=1 then '取消月结' when isClose=0 then '月结' end as actionName FROM HR_CompanyAccount WITH(NOLOCK)  \n" +
                             "where 1=1 ";
            // Year and month are packed as year*100+month, so month 3 of a year sorts before month
            // 11 of the same year and after every month of the year before. Passing 0 and 0 for
            // either end leaves that side of the range open.
            if ((beginYear * 100 + beginMonth) > 0)
            {
                strSql += " and syear*100+smonth>=" + (beginYear * 100 + beginMonth);
            }
            if ((endYear * 100 + endMonth) > 0)
            {
                strSql += " and syear*100+smonth<=" + (endYear * 100 + endMonth);
            }
            // The newest period comes first.
            strSql += " ORDER BY (Syear*100+Smonth) desc";
           return base.submit(strSql, OperatorType.QUERY);
        }

        /// <summary>
        /// 查询基本工资信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryCA(Hashtable ht)
        {
            // Only an absent @UserID is filled in, and it is added to the caller's own Hashtable,
            // so the key is still there after the call returns.
            if (ht["@UserID"] == null) ht.Add("@UserID", Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_QueryCA", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询监控工资比较超出预期
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QuerySalaryCheckLog(Hashtable ht)
        {
            // Same pattern as QueryCA, but it runs HR_Salary_CheckQuery.
            if (ht["@UserID"] == null) ht.Add("@UserID", Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_CheckQuery", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询检查是否有考勤部门未审核
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode CheckWorkCheckDepartmentAudit(Hashtable ht)
        {
            if (ht["@UserID"] == null) ht.Add("@UserID", Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkCheck_CheckDepartmentAudit", pl, dt);
            // Data2Code sets rc from the result table. The row-based message below is applied only
            // when that leaves a Code other than 88.
            PublicFunction.Data2Code(dt, ref rc);
            if (rc.Code != 88)
            {
                if (dt.Rows.Count > 0)
                {
                    // Any returned row counts as an unaudited department and gives Code -100. The
                    // message names the first row's AncestorName and adds "等" when there is more
                    // than one row, so three rows produce the first name followed by "等".
                    rc.Code = -100;
                    rc.Summary = string.Format("\"{0}\"{1}部门存在未经审核的考勤数据！\n请先审核后再进行本操作！", dt.Rows[0]["AncestorName"].ToString(), dt.Rows.Count > 1 ? "等" : string.Empty);
                }
            }
            return rc;
        }

        /// <summary>
        /// 判断工资发放预期是否已经审核
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode CheckSalaryMonth(Hashtable ht)
        {
            // rc is returned exactly as Data2Code leaves it, with no row interpretation. It runs
            // the same procedure as QuerySalaryCheckUser.
            if (ht["@UserID"] == null) ht.Add("@UserID", Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_Salary_CheckSalaryUser", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        /// 查询工资监控员工明细
        /// </summary>
        /// <param name="CheckID"></param>
        /// <returns></returns>
        public DataTable QueryCheckLogList(Int64 CheckID)
        {
            // The department and the lookup ordering are taken from the user's current record
            // (A.DepartmentID, A.Post and so on), not from the log row. OrderByType 1 puts the
            // user's own order first, as in BankSet.Query.
            string sSql = "Select A.UserName,D.DepartmentName,D.AncestorName,\n"+
                          "	T.*  \n"+
                          "	From HR_SalaryMonthCheckLogList T WITH(NOLOCK)  \n"+
                          "	Left Join System_Users A WITH(NOLOCK)  On T.UserID=A.UserID\n"+
                          "	Left Join System_Department D WITH(NOLOCK)  On A.DepartmentID=D.DepartmentID\n"+
                          "	Left join System_ParamValue P WITH(NOLOCK)  on A.Post = P.ParamValue and P.ParamTypeId='30'\n"+
                          "	Left join system_paramvalue f WITH(NOLOCK)  on A.Business = f.paramvalue and f.paramtypeid = '10400501'\n"+
                          "	Left join system_paramvalue g WITH(NOLOCK)  on A.SalaryLevel = g.paramvalue and g.paramtypeid = '27'\t\t\n"+
                          "Where T.CheckID=@CheckID \n" +
                          ((HumanInfo.FindUsers.OrderByType == 1) ? "	Order By A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate " : "	Order By d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckID", SqlDbType.BigInt, 0, CheckID);
            DataTable dt = new DataTable();
            DataSource.Query(sSql, pl, dt);
            return dt;

        }

        /// <summary>
        /// 查询公司月结
        /// </summary>
        /// <returns>HR_CompanyAccount信息DataTable形式</returns>
        public DataTable find(string condition)
        {
            // User departments are mapped through HR_Department_View to DDepartmentID, and that
            // department's names are returned.
            string strSql = " Select A.*,\n"+
                            "case when isClose=1 then '已月结' when isClose=0 then '未月结' end as isCloseName, case when isClose=1 then '取消月结' when isClose=0 then '月结' end as actionName, \n"+
                            "U.UserName ActionUserName ,D.AncestorName,D.DepartmentName \n"+
                            " From HR_CompanyAccount A  WITH(NOLOCK) \n"+
                            " Left Join  System_Users U WITH(NOLOCK)  On A.ActionUserID=U.UserID \n"+
                            " Left Join  HR_Department_View DV On U.DepartmentID=DV.DepartmentID \n"+
                            " Left Join  System_Department D WITH(NOLOCK)  On DV.DDepartmentID=D.DepartmentID \n";

            string backIsoverValve = new COSystemLib.Ado.SystemParamValue().getParamValue("10402003", "1");
            if (backIsoverValve.Equals("1"))
            {  //判断是否开启部门权限管理            
                // The rights join filters on the department that performed the month-end action
                // (ActionDepartmentID), not on the acting user's department.
                strSql += " Inner Join System_UserDepartmentRight DR ON DR.UserID=" + Ado.SystemUsers.UserID + " And A.ActionDepartmentID=DR.DepartmentID \n";
            }

            strSql += " WHERE 1=1 ";

            // A null condition is skipped. Any non-null fragment is appended verbatim and must
            // begin with a connector such as AND.
            if (condition != null)
            {
                strSql += condition + "\n";
            }
            strSql += " Order By A.SYear Desc,A.SMonth Desc ,A.PayCounts Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        //报表
        public DataTable Query(Hashtable ht)
        {
            //判断是否已经月结            
            string strSql = " Select A.*,\n"+
                            "case when isClose=1 then '已月结' when isClose=0 then '未月结' end as isCloseName, case when isClose=1 then '取消月结' when isClose=0 then '月结' end as actionName, \n"+
                            "U.UserName ActionUserName \n"+
                            " From HR_CompanyAccount A WITH(NOLOCK) \n"+
                            " Left Join  System_Users U WITH(NOLOCK) On A.ActionUserID=U.UserID \n"+
                            " WHERE A.SYear=@SYear And A.SMonth=@SMonth And A.PayCounts=@PayCounts "; 

            strSql += " Order By A.SYear Desc,A.SMonth Desc ,A.PayCounts Desc ";
            DataTable dt = new DataTable();
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        public DataTable Query(string Condition)
        {
            string strSql =
                " Select A.*,\n"+
                "case when isClose=1 then '已月结' when isClose=0 then '未月结' end as isCloseName, case when isClose=1 then '取消月结' when isClose=0 then '月结' end as actionName, \n"+
                "U.UserName ActionUserName \n"+
                " From HR_CompanyAccount A WITH(NOLOCK) \n"+
                " Left Join System_Users U WITH(NOLOCK) On A.ActionUserID=U.UserID \n"+
                " WHERE 1=1 ";
            // Null or empty Condition adds nothing. Any other value is appended verbatim after
            // "WHERE 1=1", so it must begin with a connector.
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }
            strSql += " Order By A.SYear Desc,A.SMonth Desc ,A.PayCounts Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 取最大的次数
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public int MaxPayCounts(string year, string month)
        {
            // Year and month are converted to integers before being written into the text, so only
            // numbers reach the WHERE clause.
            string strSql = "Select Max(PayCounts) From  HR_CompanyAccount WITH(NOLOCK) Where SYear=" + PublicFuction.CNullToInt(year) + " And SMonth=" + PublicFuction.CNullToInt(month);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // The aggregate returns one row even when the period has no records, and its NULL
            // value is handed to CNullToInt. The else branch returns 0 for an empty table.
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }

        /// <summary>
        /// 增加查询员工未关联员工姓名的月结信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QuerySalaryNoUser(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // Every Hashtable entry becomes a VarChar(2000) parameter named by its key. A null
                // value makes ToString throw, which lands in the catch below.
                IDictionaryEnumerator keys = ht.GetEnumerator();
                while (keys.MoveNext())
                {
                    pl.addParameter(keys.Key.ToString(), SqlDbType.VarChar, 2000, keys.Value.ToString());
                }
                // The user ID here is read from the web Session, not from Ado.SystemUsers, so this
                // call needs a current HTTP request with a session. Without one, an exception is
                // thrown and ends in the catch.
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_QuerySalaryNoUser", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                // Every exception is swallowed and the table is returned as it stands, so callers
                // cannot tell a failure from an empty result.
                return dt;
            }
        }

        /// <summary>
        /// 查询工资核对的员工信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QuerySalaryCheckUser(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                // Same flow as QuerySalaryNoUser, including the Session-based @UserID and the
                // silent catch. It differs only in the procedure it runs, which is the one
                // CheckSalaryMonth uses.
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator keys = ht.GetEnumerator();
                while (keys.MoveNext())
                {
                    pl.addParameter(keys.Key.ToString(), SqlDbType.VarChar, 2000, keys.Value.ToString());
                }
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_CheckSalaryUser", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="SYear"></param>
        /// <param name="SMonth"></param>
        /// <param name="isClose"></param>
        /// <returns></returns>
        public int add(string SYear, string SMonth, string isClose)
        {
            Parameters.addParameter("@SYear", SYear);
            Parameters.addParameter("@SMonth", SMonth);
            // A plain add always records pay count 1. OpDate is stamped with the current time
            // through CDateToStr, and the insert is submitted with business logging.
            Parameters.addParameter("@PayCounts", "1");
            Parameters.addParameter("@isClose", isClose);
            Parameters.addParameter("@OpDate", PublicFuction.CDateToStr(DateTime.Now));
            return submit(OperatorType.ADD, LoggerType.BUSINESS);
        }

        /// <summary>
        /// 添加加多发时候使用
        /// </summary>
        /// <param name="SYear"></param>
        /// <param name="SMonth"></param>
        /// <param name="PayCounts"></param>
        /// <param name="isClose"></param>
        /// <returns></returns>
        public int add(string SYear, string SMonth,string PayCounts, string isClose)
        {
            Parameters.addParameter("@SYear", SYear);
            Parameters.addParameter("@SMonth", SMonth);
            // The caller supplies the pay count here, which lets a second or later payout be
            // recorded for the same year and month.
            Parameters.addParameter("@PayCounts", PayCounts);
            Parameters.addParameter("@isClose", isClose);
            Parameters.addParameter("@OpDate", PublicFuction.CDateToStr(DateTime.Now));
            return submit(OperatorType.ADD, LoggerType.BUSINESS);
        }
        /// <summary>
        /// 删除一条公司月结
        /// </summary>
        /// <param name="Id">id</param>
        /// <returns>1为成功0为失败</returns>
        public int delete(string Id)
        {
            // The ID is converted to Int64 before being written into the delete condition.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return submit(OperatorType.DELETE);
        }
        /// <summary>
        /// 修改一条公司月结
        /// </summary>
        /// <param name="isClose">是否已月结</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <returns>1为成功0为失败</returns>
        public int update(string isClose, string year, string month)
        {
            Parameters.addParameter("@isClose", isClose);
            // Only year and month are matched, so every pay count of that month receives the same
            // isClose value.
            Parameters.addConditions("AND", "SYear=" + PublicFuction.CNullToInt(year));
            Parameters.addConditions("AND", "SMonth=" + PublicFuction.CNullToInt(month));
            return submit(OperatorType.UPDATE, LoggerType.BUSINESS);
        }

    }
}
