/*
 * Payroll data access: each method turns the caller's Hashtable or arguments into a parameter list
 * or a SQL text, runs a stored procedure or query through DataSource, and returns the filled
 * DataTable, DataSet or ReturnCode. Most calls also pass the acting user's ID, read either from
 * COSystemLib.Ado.SystemUsers.UserID or from the ASP.NET session, so they only work inside a
 * request with a logged-in user. The export helpers reshape per-item pay lines into one row per
 * person with one decimal column per salary item. Salary2FMT sets the instance flag IsPayID before
 * GetColumnData and GetSalary read it. Two static properties cache configuration values for the
 * life of the process.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib;
using Base = COSystemLib.Base; using Ado = COSystemLib.Ado; using Tools = COSystemLib.Tools;
using System.Web;
using COSystemLib.Tools;
using System.Data.SqlTypes;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// Payroll business object; its constructor passes the table name "HR_Salary" to BusinessBase,
    /// and every method works through the DataSource member it uses for procedures and queries.
    /// </summary>
    public class Salary : BusinessBase
    {
        /// <summary>
        /// Chooses how GetSalary matches pay lines to a person: true matches on PayID, false on
        /// UserID plus DepartmentID. It starts true and is reset by Salary2FMT from the user
        /// table's columns. Because it is instance state, calls to GetSalary or GetColumnData on
        /// the same object read whatever the last Salary2FMT call left.
        /// </summary>
        private bool IsPayID = true;

		///<summary>
	    ///默认构造器
	    ///</summary>
	    public Salary():base("HR_Salary") {}

        ///<summary>
        ///查询工资进去情况
        ///</summary>
        public DataTable QueryCheckLog(Hashtable ht)
        {
            // The procedure's return code is dropped; callers get only the rows the procedure
            // wrote into dt, so a failure shows up as an empty or partial table.
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_QueryCheckSalary", pl, dt);
            return dt;
        }

        ///<summary>
        ///工资检查
        ///</summary>
        public Base.ReturnCode CheckSalary(Hashtable ht)
        {
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            Base.ReturnCode rc = DataSource.RunProc("HR_Salary_CheckSalary", pl, dt);
            // When the procedure returns rows, the first cell of the first row replaces rc.Code,
            // so the check result travels in Code. With no rows, Code keeps whatever RunProc
            // reported.
            if (dt.Rows.Count > 0)
            {
                rc.Code = Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return rc;

        }


        ///<summary>
        ///计算离职工资
        ///</summary>
        public Base.ReturnCode SalaryFire(Hashtable ht, out long CAID)
        {
            // Adds the current user as @UserID only when the caller left it out. The Add changes
            // the caller's Hashtable, so the key stays there after the call.
            if (ht["@UserID"]==null) {
                ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID );
            }
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            Base.ReturnCode rc = DataSource.RunProc("HR_Salary_FireAdd", pl, dt);
            // CAID is set before the result is read, so the out value is always assigned: 0 when
            // the procedure returns no rows, otherwise the first cell of the first row as a 64-bit
            // integer.
            CAID = 0;
            if (dt.Rows.Count > 0)
            {
                CAID = Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rc;
        }

        ///<summary>
        ///删除没有办理发放工资的部分
        ///</summary>
        public Base.ReturnCode DeleteIsCloseSalary(string UserID)
        {
            // One batch inside a transaction. It first removes the user's pay-relation rows whose
            // CAID points to an account with IsClose = 0, then the user's HR_Salary rows in such
            // accounts. @@Error is checked after each delete, and a failure rolls back both steps
            // and returns. The relation rows go first, so a failure on the second delete does not
            // leave relation rows removed while their salary lines remain.
            string strSql = @" begin transaction 
     DELETE sp FROM HR_SalaryPayRelation SP 
     WHERE Sp.ID IN(  
         SELECT A.ID FROM dbo.HR_SalaryPayRelation A  
         LEFT JOIN dbo.HR_CompanyAccount B ON A.CAID = B.ID  
         WHERE UserId = @UserID AND B.IsClose = 0  
     )  
     if @@Error<>0  
     begin  
         rollback transaction   
         return   
     end   
     Delete A  FROM dbo.HR_Salary A WHERE A.UserID = @UserID   
     AND A.CaID IN (   
         SELECT B.ID FROM dbo.HR_CompanyAccount B  
     WHERE  B.IsClose = 0 ) 
     if @@Error<>0  
     begin  
         rollback transaction   
         return   
     end   
 commit transaction ";

            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", UserID);
            // Execute runs the whole batch with the single @UserID parameter and returns its code;
            // nothing is read back, so the number of deleted rows is not reported.
            return DataSource.Execute(strSql, pl);
        }

        ///<summary>
        ///工资检查提示信息
        ///</summary>
        public Base.ReturnCode CheckSalaryWarning(Hashtable ht)
        {
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            Base.ReturnCode rc = DataSource.RunProc("HR_Salary_CheckSalaryWarning", pl, dt);
            // Data2Code receives the procedure's result table and the ReturnCode by reference; the
            // method returns rc after it, so whatever Data2Code writes into rc becomes the result.
            rc = Base.PublicFunction.Data2Code(dt, ref rc);
            return rc;

        }

		///<summary>
	    ///查询数据
	    ///</summary>
	    public DataTable Query(string Condition)
	    {
            DataTable dt = new DataTable();
            // Condition is appended verbatim after "Where 1=1 ", so it must begin with " And ..."
            // or be empty. A null Condition concatenates as an empty string and returns the whole
            // table. It may refer to the table through alias A.
            string s = "Select A.* From HR_Salary A WITH(NOLOCK) Where 1=1 " + Condition;

            DataSource.Query(s, null, dt);
		    return dt;
	    }

        ///<summary>
        ///明细查询
        ///</summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable ReportUnion(Hashtable ht)
        {
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_Report_Union", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询个人工资
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet MySalary(Hashtable ht)
        {
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataSet ds = new DataSet();
            // Filled into a DataSet so that every result set the procedure returns is kept as its
            // own table.
            DataSource.RunProc("HR_Salary_MySalary", pl, ds);
            return ds;
        }

        ///<summary>
		///查询数据
		///</summary>
		public DataTable QuerySalaryTotalTemp(string Condition)
		{
            DataTable dt = new DataTable();
            try
            {
                // Rows are limited to those created by the current user, whose ID is formatted
                // straight into the text. Condition is added only when non-empty and must start
                // with " And ..." to follow the existing WHERE.
                string strSql = string.Format("Select A.* From HR_SalaryTotalTemp A WITH(NOLOCK) Where A.CreateUserID={0} ", COSystemLib.Ado.SystemUsers.UserID);
                if (!string.IsNullOrEmpty(Condition))
                    strSql += Condition;

                DataSource.Query(strSql, null, dt);
                return dt;
            }
            catch
            {
                // Any failure, including a bad Condition, is swallowed and returns the table as it
                // stood, usually empty.
                return dt;
            }
		}
        /// <summary>
        /// 是否缓发工资SYSTEM_PARAMVALUE表的参数配置决定
        /// </summary>
        public static bool IsFireSalary
        {
            get
            {
                // _IsFireSalary holds -1 until the first read and then the parsed parameter value.
                // Any later read returns true only when that cached value is 1, so the parameter
                // is read once per process and later changes to it are not seen.
                if (_IsFireSalary >= 0)
                    return _IsFireSalary==1;
                COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
                // Only a value that converts to exactly 1 enables the feature; anything else, such
                // as 0 or 2, caches a value that makes the property false.
                _IsFireSalary = Base.PublicFuction.CNullToInt(spv.getParamValue("10402025", "1"));
                return _IsFireSalary == 1;
            }
        } static int _IsFireSalary = -1;


        /// <summary>
        /// 缓发工资的工资项目ID，这里由SYSTEM_PARAMVALUE表的参数配置决定
        /// </summary>
        public static string FireSalaryID
        {
            get
            {
                // The value is cached only once it is non-empty. While the parameter yields an
                // empty string, every read queries the parameter table again.
                if (!string.IsNullOrEmpty(_FireSalaryID))
                    return _FireSalaryID;
                COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
                _FireSalaryID = spv.getParamValue("10402025", "2");
                return _FireSalaryID;
            }
        } static string _FireSalaryID=String.Empty;
        /// <summary>
        /// 查询指定记录的缓发工资金额
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public decimal GetFireSalaryMoney(Hashtable ht)
        {
            DataTable dtData = new DataTable();
            decimal decResult = new decimal(0);
            // The deferred-pay item name becomes @SalaryName in the caller's Hashtable.
            // Hashtable.Add throws if the key is already there, so the same table cannot be passed
            // to this method twice. The caller must supply @UserID and @CAID.
            ht.Add("@SalaryName", FireSalaryID);
            string strSql = @"Select A.* From HR_Salary A WITH(NOLOCK) 
Left Join HR_SalarySet S WITH(NOLOCK) On A.SalaryID=S.SalaryID 
Where A.UserID=@UserID And A.CAID=@CAID And S.SalaryName=@SalaryName ";
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataSource.Query(strSql, pl, dtData);
            // Only the first matching row's PersonMoney is returned. With no match the result
            // stays 0.
            if (dtData.Rows.Count > 0)
            {
                decResult = Base.PublicFuction.CNullToDec(dtData.Rows[0]["PersonMoney"]);
            }
            return decResult;
        }

        /// <summary>
        /// 查询指定记录的缓发工资金额
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public string GetUserFireSalaryMoney(Hashtable ht)
        {
            DataTable dtData = new DataTable();
            string decResult =string.Empty;
            ht.Add("@SalaryName", FireSalaryID);
            // The batch first reads into @PayMonth the PayMonth of the deferred-pay line for this
            // CAID. It then unions that line with any deferred-pay lines of the same user whose
            // SalaryMonth equals that PayMonth, newest ID first. UNION removes identical rows, and
            // if the first lookup finds nothing @PayMonth stays '' and only the CAID match can
            // appear.
            string strSql = @"declare @PayMonth varchar(20)=''
            Select @PayMonth=PayMonth From HR_Salary A WITH(NOLOCK) 
            Left Join HR_SalarySet S WITH(NOLOCK) On A.SalaryID=S.SalaryID 
            Where A.UserID=@UserID And A.CAID=@CAID And S.SalaryName=@SalaryName

            Select A.* From HR_Salary A WITH(NOLOCK)
            Left Join HR_SalarySet S WITH(NOLOCK) On A.SalaryID=S.SalaryID 
            Where A.UserID=@UserID And A.CAID=@CAID And S.SalaryName=@SalaryName 
            union 
            Select A.* From HR_Salary A WITH(NOLOCK)
            Left Join HR_SalarySet S WITH(NOLOCK) On A.SalaryID=S.SalaryID 
            Where A.UserID=@UserID and A.SalaryMonth=@PayMonth And S.SalaryName=@SalaryName order by ID desc";
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataSource.Query(strSql, pl, dtData);
            if (dtData.Rows.Count > 0)
            {
                // The result is "first§second": the newest row's PersonMoney, the separator, then
                // the second row's amount when there is one. Two rows with amounts A and B give
                // "A§B"; a single row gives "A§".
                decResult = Base.PublicFuction.CNullToStr(dtData.Rows[0]["PersonMoney"]) + "§";
                if (dtData.Rows.Count > 1)
                {
                    decResult += Base.PublicFuction.CNullToStr(dtData.Rows[1]["PersonMoney"]);
                }
            }
            else
            {
                // With no rows the caller still gets the separator alone, so splitting on § always
                // yields two parts, both empty here.
                decResult = "§";
            }
            return decResult;
        }

        /// <summary>
        /// 查询是否有误离职数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="FireDate"></param>
        /// <returns></returns>
        public bool IsExistsFireSalary(long UserID, DateTime FireDate)
        {
            // Looks for pay-relation rows of the user in the given pay month whose company account
            // has FlowStatus -1. The LEFT JOIN is filtered on A.FlowStatus, so only rows with a
            // matching account can qualify.
            string strSql = @"
Select S.* From HR_SalaryPayRelation S WITH(NOLOCK)
Left Join HR_CompanyAccount A WITH(NOLOCK) On S.CAID=A.ID 
Where S.UserId=@UserID And S.PayMonth=@PayMonth And A.FlowStatus=-1
";
            DataTable dt = new DataTable();
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            // PayMonth is compared as text in "yyyyMM" form, built from FireDate's year and
            // zero-padded month; the day is ignored, so any day in the same month gives the same
            // result.
            pl.addParameter("@PayMonth", SqlDbType.VarChar, 10, FireDate.ToString("yyyyMM"));
            DataSource.Query(strSql, pl, dt);
            return dt.Rows.Count > 0;
        }

        ///<summary>
		///取未创建工资项目的人名单
		///</summary>
		public DataTable getSalaryPers()
		{
            DataTable dt = new DataTable();
            try
            {
                // Lists every row of the shared HR_SalaryTotalTemp table with the user's name,
                // department, ancestor path and post name. The two other System_ParamValue joins
                // (f, g) supply only sort keys. FindUsers.OrderByType of 1 puts the user's own
                // OrderID first; any other value sorts by department order first.
                string strSql = @"Select A.UserName,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,A.Post As PostID,
	S.*  
	From HR_SalaryTotalTemp S WITH(NOLOCK) 
	Left Join System_Users A WITH(NOLOCK) On S.UserID=A.UserID
	Left Join System_Department D WITH(NOLOCK) On S.DepartmentID=D.DepartmentID
	Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30'
	Left join system_paramvalue f WITH(NOLOCK) on A.Business = f.paramvalue and f.paramtypeid = '10400501'
	Left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'		
" + (HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1 ? @"	Order By A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate " : @"	Order By d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ");

                DataSource.Query(strSql, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
		}
        ///<summary>
		///删除工资
		///</summary>
        public Base.ReturnCode DeleteSalary(Hashtable ht)
		{
			Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            // The acting user's ID comes from the session, so this throws NullReferenceException
            // outside a request or when the session has no "UserID" entry.
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
            Base.ReturnCode rs = DataSource.RunProc("HR_Salary_DeleteSalary", pl);
			// The list is cleared only after a successful run; an exception from RunProc skips
			// this and propagates to the caller.
			pl.clareParameters();
			return rs;
		}

        ///<summary>
        ///取要创建工资项目的人名单
        ///</summary>
        public DataTable QuerySetSalaryPers(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                // Unlike QuerySetSalaryUserPers, which takes the ID from SystemUsers.UserID, this
                // one reads the session. Any exception, including a missing session, is caught and
                // returns the empty table.
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_QuerySalaryTemp", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        ///<summary>
        ///取要创建工资项目的人名单
        ///</summary>
        public DataTable QuerySetSalaryUserPers(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, Ado.SystemUsers.UserID);
                DataSource.RunProc("HR_Salary_QuerySalaryUser", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        ///<summary>
        ///添加到要生成的工资人员
        ///</summary>
        public DataTable AddUser(Hashtable ht)
        {
            // Fills @UserID with the current user only when the caller did not supply one; the
            // caller's Hashtable keeps the added key.
            if(ht["@UserID"]==null)
                ht.Add("@UserID", Ado.SystemUsers.UserID);
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_AddUser", pl, dt);

            return dt;
        }

        ///<summary>
        ///生成新工资项目列表
        ///</summary>
        public DataTable getSalaryPers(Hashtable ht)
        {
            DataTable dt = new DataTable();

            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
            Base.ReturnCode rs = DataSource.RunProc("HR_Salary_ExpSalary", pl, dt);
            // A negative procedure code is turned into an exception carrying rs.Summary, so
            // callers never receive a partial table for a failed run; the parameter list is then
            // left uncleared.
            if (rs.Code < 0) throw new Exception(rs.Summary);
            pl.clareParameters();
            return dt;
        }

        /// <summary>
        /// Same flow as getSalaryPers(Hashtable) but runs HR_Salary_ExpSalaryUser; a negative code
        /// throws with the procedure's summary.
        /// </summary>
        public DataTable getSalaryUserPers(Hashtable ht)
        {
            DataTable dt = new DataTable();

            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
            Base.ReturnCode rs = DataSource.RunProc("HR_Salary_ExpSalaryUser", pl, dt);
            if (rs.Code < 0) throw new Exception(rs.Summary);
            pl.clareParameters();
            return dt;
        }
        ///<summary>
        ///查询一个人的工资情况
        ///</summary>
        public DataTable QueryOneUser(Hashtable ht)
        {
            Base.ReturnCode rs = new Base.ReturnCode();
            DataTable dt = new DataTable();

            Base.ParameterList plTemp = Base.PublicFunction.Hashtable2Pl(ht);
            // Only the table is returned; the procedure's return code is not checked, so a failure
            // gives an empty table instead of an exception.
            plTemp.addParameter("@UserID", SqlDbType.VarChar,20, HttpContext.Current.Session["UserID"].ToString());
            rs = DataSource.RunProc("HR_Salary_QuerySalaryOneUser", plTemp, dt);
            return dt;
        }

        ///<summary>
        ///重生成工资项目
        ///</summary>
        public Base.ReturnCode Again(Hashtable ht)
        {
            DataTable dt = new DataTable();
            // The overload below already throws on a negative code, so control reaches the
            // replacement of Code only after success. When rows come back, the first cell of the
            // first row becomes the returned Code.
            Base.ReturnCode rc = Again(ht, out dt);
            if (rc.Code < 0) throw new Exception(rc.Summary);
            if(dt.Rows.Count>0)
                rc.Code = Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
            return rc;
        }
        ///<summary>
        ///重生成工资项目
        ///</summary>
        public Base.ReturnCode Again(Hashtable ht, out DataTable dt)
        {
            Base.ReturnCode rc = new Base.ReturnCode();
            dt = new DataTable();
            Base.ParameterList plTemp = Base.PublicFunction.Hashtable2Pl(ht);
            // The acting user comes from SystemUsers.UserID here, while Batch runs the same
            // procedure with the session ID.
            plTemp.addParameter("@UserID", SqlDbType.VarChar,20, Ado.SystemUsers.UserID);
            rc = DataSource.RunProc("HR_Salary_AgainExpSalary", plTemp, dt);
            Base.PublicFunction.Data2Code(dt, ref rc);
            // The check runs after Data2Code, so a negative code produced either by the procedure
            // or by the result table ends the call with an exception and leaves dt populated for
            // nobody.
            if (rc.Code < 0) throw new Exception(rc.Summary);
            plTemp.clareParameters();
            return rc;
        }

        ///<summary>
        ///重生成工资项目
        ///</summary>
        public DataTable Batch(Hashtable ht)
        {
            DataTable dt = new DataTable();

            Base.ParameterList plTemp = Base.PublicFunction.Hashtable2Pl(ht);
            plTemp.addParameter("@UserID", SqlDbType.VarChar,20, HttpContext.Current.Session["UserID"].ToString());
            // Runs the same procedure as Again but returns its table instead of a code, and does
            // not pass it through Data2Code; only the procedure's own negative code throws.
            Base.ReturnCode rs = DataSource.RunProc("HR_Salary_AgainExpSalary", plTemp, dt);
            if (rs.Code < 0) throw new Exception(rs.Summary);
            plTemp.clareParameters();
            return dt;
        }
        ///<summary>
        ///修改生成工资项目
        ///</summary>
        public DataTable EditSalaryPers(Hashtable ht)
        {
            DataTable dt = new DataTable();
            Base.ReturnCode rs = new Base.ReturnCode();
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
            // The presence of @SalaryMonth in the caller's table picks the procedure:
            // HR_Salary_EditExpSalary when given, HR_Salary_ExpSalaryEdit otherwise. Both receive
            // the same parameters, including the session user.
            if (ht["@SalaryMonth"] != null)
            {
                rs = DataSource.RunProc("HR_Salary_EditExpSalary", pl, dt);
            }
            else
            {
                rs = DataSource.RunProc("HR_Salary_ExpSalaryEdit", pl, dt);
            }
            if (rs.Code < 0) throw new Exception(rs.Summary);
            pl.clareParameters();
            return dt;
        }

        ///<summary>
        ///修改生成工资项目人员
        ///</summary>
        public Base.ReturnCode Save(Hashtable ht)
        {
            Base.ReturnCode rc = new Base.ReturnCode();
            try
            {
                // Runs HR_Salary_Save with no result table; the ReturnCode is the only output.
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", SqlDbType.VarChar,20, HttpContext.Current.Session["UserID"].ToString());
                rc = DataSource.RunProc("HR_Salary_Save", pl);
                pl.clareParameters();
                return rc;
            }
            catch
            {
                // Any exception yields the ReturnCode as first constructed, so a caller cannot
                // tell a thrown error from whatever a fresh ReturnCode holds.
                return rc;
            }
        }

		///<summary>
		///取工资内容
		///</summary>
		public DataTable QuerySalary(Hashtable ht)
		{
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                // Failures are swallowed and return the empty table, same as the other query
                // wrappers with try/catch.
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, Ado.SystemUsers.UserID);
                DataSource.RunProc("HR_Salary_QuerySalary", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
		}

        /// <summary>
        /// 查询工资发放人员异动情况
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet QueryPayUserUnusualToExcel(Hashtable ht)
        {
            DateTime tBegin = DateTime.Now;
            DataSet dsData = new DataSet();
            DataTable dtData = new DataTable();
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, Ado.SystemUsers.UserID);
            // The DataSet keeps every result set of the procedure; the table and start time
            // declared above are not part of the result.
            DataSource.RunProc("HR_Salary_QuerySalaryUserUnusual", pl, dsData);
            pl.clareParameters();
            return dsData;
        }


        /// <summary>
        /// 创建临时表
        /// </summary>
        ///<param name="salaryItems">工资项目表</param>
        /// <returns></returns>
        private DataTable CreateTempTable(DataTable salaryItems)
        {
            //初始结果的表
            DataTable dt = new DataTable();
            // Fixed text headers come first, in the order the export shows them. Each salary item
            // then adds a decimal column named by its SalaryName, and three text columns close the
            // row. DataTable column names must be unique, so a duplicate SalaryName, or one equal
            // to a fixed header, makes Columns.Add throw DuplicateNameException.
            dt.Columns.Add(new DataColumn("工号", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("姓名", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("身份证号", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("银行类别", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("银行卡号", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("部门", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("岗位", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("职位", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("用工类型", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("职员类型", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("入职日期", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("发放月份", Type.GetType("System.String")));
            // The pay-count column exists only when CompanyAccount.isPayCounts is true;
            // QueryUserSalary checks the same flag before writing to it, so both must agree.
            if (CompanyAccount.isPayCounts)
                dt.Columns.Add(new DataColumn("发放次数", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("工资月份", Type.GetType("System.String")));
            for (int i = 0; i < salaryItems.Rows.Count; i++)
            {
                DataRow dr = salaryItems.Rows[i];
                dt.Columns.Add(new DataColumn(dr["SalaryName"].ToString(), Type.GetType("System.Decimal")));
            }
            dt.Columns.Add(new DataColumn("发放形式", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("发放标志", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("备注", Type.GetType("System.String")));
            return dt;
        }

        ///<summary>
        ///计算员工的工资总数,用于并列显示的工资计划
        ///</summary>
        ///<param name="dr">人员的工资记录列表</param>
        private decimal SumSalary(DataRow[] dr)
        {
            decimal decSalary = new decimal(0);
            // Adds PersonMoney of every row; an empty array gives 0. For rows of 100.50, 20.25 and
            // a value CNullToDec converts to 0, the sum is 120.75.
            for (int i = 0, j = dr.Length; i < j; i++)
            {
                decSalary = decSalary + Base.PublicFuction.CNullToDec(dr[i]["PersonMoney"]);
            }
            return decSalary;
        }
        /// <summary>
        /// 查询员工导出EXCEL的列重新整理
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="salaryItems"></param>
        /// <returns></returns>
        public DataTable QueryUserSalary(Hashtable ht, DataTable salaryItems)
        {
            // Code-to-text maps for the pay method and pay status columns. Keys are strings
            // because the lookups below use the ToString() of the row values.
            Hashtable PayType = new Hashtable();
            PayType.Add("1", "按银行卡发");
            PayType.Add("2", "按现金发");
            Hashtable IsPay = new Hashtable();
            IsPay.Add("1", "正常");
            IsPay.Add("2", "缓发");
            IsPay.Add("3", "不发");
            IsPay.Add("4", "已发");

            DataSet ds = new DataSet();
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            // @ShowDate is forced to 1 and the acting user added after the caller's entries, so
            // this query always returns the proc's extended result.
            pl.addParameter("@ShowDate", SqlDbType.Int, 0, 1);
            pl.addParameter("@UserID", SqlDbType.VarChar,20, Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_Salary_QuerySalaryUser", pl, ds);
            pl.clareParameters();


            // The procedure must return at least two result sets: the first holds the pay lines,
            // the second one row per person. Fewer sets make Tables[1] throw
            // IndexOutOfRangeException.
            DataTable dtPay = ds.Tables[0];
            DataTable dtUser = ds.Tables[1];
            DataTable InitTable = CreateTempTable(salaryItems);

            for (int i = 0; i < dtUser.Rows.Count; i++)
            {
                DataRow dr = InitTable.NewRow();
                dr["工号"] = dtUser.Rows[i]["UserCode"];
                dr["姓名"] = dtUser.Rows[i]["UserName"];
                // The bank name column differs between result shapes, so BankTypeName is used when
                // present, then BankName, otherwise an empty string.
                dr["银行类别"] = dtUser.Columns.Contains("BankTypeName") 
                    ? dtUser.Rows[i]["BankTypeName"].ToString()
                    : dtUser.Columns.Contains("BankName") ? dtUser.Rows[i]["BankName"].ToString() : String.Empty;
                dr["银行卡号"] = dtUser.Rows[i]["BankCode"].ToString();
                dr["部门"] = dtUser.Rows[i]["AncestorName"];
                dr["岗位"] = dtUser.Rows[i]["PostName"];
                dr["职位"] = dtUser.Rows[i]["BusinessName"];
                dr["身份证号"] = dtUser.Rows[i]["PostTitle"].ToString(); //用身份证号来代替
                dr["用工类型"] = dtUser.Rows[i]["WorkTypeName"];
                dr["职员类型"] = dtUser.Rows[i]["UserTypeName"];
                dr["入职日期"] = Base.PublicFuction.CNullToDate(dtUser.Rows[i]["WorkDate"], "yyyy年MM月dd日");
                dr["发放月份"] = dtUser.Rows[i]["Syear"] + "年" + dtUser.Rows[i]["Smonth"] + "月";
                if (CompanyAccount.isPayCounts)
                    dr["发放次数"] = dtUser.Rows[i]["PayCounts"];
                // PayMonth must be a yyyyMM string: the first four characters become the year and
                // characters 4-5 the month. A value shorter than six characters makes Substring
                // throw ArgumentOutOfRangeException.
                dr["工资月份"] = dtUser.Rows[i]["PayMonth"].ToString().Substring(0, 4) + "年" + dtUser.Rows[i]["PayMonth"].ToString().Substring(4, 2) + "月";
           
            for (int j = 0, k= salaryItems.Rows.Count; j < k; j++)
                {
                    DataRow dr1 = salaryItems.Rows[j];
                    // For each person and salary item, the pay lines are picked by the person
                    // row's ID as PayID and the item's trimmed SalaryID. This runs one Select per
                    // person per item, so 200 people and 30 items mean 6000 scans of dtPay.
                    DataRow[] drPay = dtPay.Select("PayID=" + dtUser.Rows[i]["ID"].ToString() + " And SalaryID='" + dr1["SalaryID"].ToString().Trim() + "'");
                    if (drPay != null && drPay.Length > 0)
                    {
                        // Lines of the same item are summed and rounded to 2 decimals with
                        // Math.Round's default to-even rule, so 10.125 becomes 10.12 and 10.135
                        // becomes 10.14. Items with no lines keep DBNull.
                        dr[dr1["SalaryName"].ToString()] = Math.Round(SumSalary(drPay), 2);
                    }
                }
                string payTypeKey = dtUser.Rows[i]["PayType"].ToString();
                string isPayKey = dtUser.Rows[i]["IsPay"].ToString();
                // Codes missing from the maps, such as a pay type of "3", look up to null in the
                // Hashtable.
                dr["发放形式"] = PayType[payTypeKey];
                dr["发放标志"] = IsPay[isPayKey];
                dr["备注"] = dtUser.Rows[i]["Remark"].ToString(); ;

                InitTable.Rows.Add(dr);
            }
            return InitTable;

        }

        //导出Excel表格式转化
        public DataTable CreateExcelTable(DataTable SalaryItems)
        {
            // The leading text columns come from configured parameter values (queryParam(10402016,
            // "1")), one column per row named by ParamValueName. GetColumnData later fills each of
            // these by name.
            DataTable dt = new COSystemLib.Ado.SystemParamValue().queryParam(10402016, "1");
            DataTable newDt = new DataTable();
            for (int j = 0, m = dt.Rows.Count; j < m; j++)
            {
                DataRow dr2 = dt.Rows[j];
                newDt.Columns.Add(new DataColumn(dr2["ParamValueName"].ToString(), Type.GetType("System.String")));
            }
            // Salary-item columns follow as decimals, named by SalaryName; GetSalary finds the
            // item again through that same name, so column names and SalaryName values must match
            // exactly.
            for (int j = 0, m = SalaryItems.Rows.Count; j < m; j++)
            {
                newDt.Columns.Add(new DataColumn(SalaryItems.Rows[j]["SalaryName"].ToString(), Type.GetType("System.Decimal")));
            }

            newDt.Columns.Add(new DataColumn("发放形式", Type.GetType("System.String")));
            newDt.Columns.Add(new DataColumn("发放标志", Type.GetType("System.String")));
            newDt.Columns.Add(new DataColumn("备注", Type.GetType("System.String")));
            return newDt;
        }
        /// <summary>
        /// Maps pay method codes "1" and "2" to their text; any other value, such as "5" or an
        /// empty string, is returned unchanged.
        /// </summary>
        public string GetPayType(string PayType)
        {
            if (PayType == "1")
                return "按银行卡发";
            else if (PayType == "2")
                return "按现金发";
            return PayType;
        }
        /// <summary>
        /// Maps pay status codes "1" to "4" to their text and passes any other value through
        /// unchanged, the same fallback as GetPayType.
        /// </summary>
        public string GetIsPay(string IsPay)
        {
            if (IsPay == "1")
                return "正常";
            else if (IsPay == "2")
                return "缓发";
            else if (IsPay == "3")
                return "不发";
            else if (IsPay == "4")
                return "已发";
            return IsPay;
        }

        /// <summary>
        /// Fills one salary-item cell: ColumnName is looked up as a SalaryName in dtSalarySet, and
        /// when found, the matching pay lines in Data are summed and rounded to 2 decimals. Columns
        /// that are not items are left untouched, and the same row is returned.
        /// </summary>
        public DataRow GetSalary(DataRow dr, string ColumnName, DataRow User, DataTable Grid, DataTable dtSalarySet, DataTable Data)
        {
            DataRow[] drs = dtSalarySet.Select("SalaryName='" + ColumnName + "'");
            if (drs.Length > 0)
            {
                string SalaryID = drs[0]["SalaryID"].ToString();
                DataRow[] rs;
                // Which key is used depends on IsPayID, set by Salary2FMT from the user table's
                // columns; if Salary2FMT has not run on this instance, the default true means
                // PayID matching.
                if (!IsPayID)
                {
                    rs = Data.Select("UserID='" + User["UserID"].ToString()
                               + "' And DepartmentID='" + User["DepartmentID"].ToString()
                               + "' And SalaryID='" + SalaryID + "'");
                }
                else
                {
                    // Both values are quoted in the filter, so PayID is compared as text against
                    // Data's PayID column.
                    rs = Data.Select("PayID='" + User["PayID"].ToString()
                               + "' And SalaryID='" + SalaryID + "'");
                }
                if (rs.Length > 0)
                    dr[ColumnName] = Math.Round(SumSalary(rs), 2);
            }
            return dr;
        }

        public DataRow GetColumnData(DataRow dr, string ColumnName, DataRow User, DataTable Grid, DataTable dtSalarySet, DataTable Data)
        {

            // The grid configuration maps display names (ColumnCN) to user-row fields (ColumnEN).
            // A mapped column takes its text from the user row through Excel.GetDataRow; only
            // unmapped columns reach the switch below.
            DataRow[] rs = Grid.Select("ColumnCN='" + ColumnName + "'");
            if (rs.Length > 0)
            {
                dr[ColumnName] = new COSystemLib.Tools.Excel().GetDataRow(User, rs[0]["ColumnEN"].ToString()).ToString();
            }
            else
            {
                switch (ColumnName)
                {
                    case "发放月份":
                    case "发放年月":
                        // Pay month is assembled from the user row's Syear and Smonth, with no
                        // zero padding, so month 3 shows as "3月".
                        dr[ColumnName] = User["Syear"] + "年" + User["Smonth"] + "月";
                        break;
                    case "工资月份":
                    case "工资年月":
                        // Same yyyyMM split as in QueryUserSalary; PayMonth must be at least six
                        // characters.
                        dr[ColumnName] = User["PayMonth"].ToString().Substring(0, 4) + "年" + User["PayMonth"].ToString().Substring(4, 2) + "月";
                        break;
                    case "发放次数":
                        dr[ColumnName] = User["PayCounts"].ToString();
                        break;
                    case "发放形式":
                        dr[ColumnName] = GetPayType(User["PayType"].ToString());
                        break;
                    case "发放标志":
                        dr[ColumnName] = GetIsPay(User["isPay"].ToString());
                        break;
                    default:
                        // Any other unmapped column is treated as a salary item; GetSalary leaves
                        // it empty when no item has that name.
                        dr = GetSalary(dr, ColumnName, User, Grid, dtSalarySet, Data);
                        break;
                }


            }
            return dr;
        }
        public DataRow GetColumnData(DataRow dr, DataRow User, DataTable Grid, DataTable dtSalarySet, DataTable Data)
        {
            // Walks every column of the row's table in order, so one call fills a whole export
            // row; each step may replace dr, though GetColumnData returns the same row object it
            // was given.
            for (int i = 0, m = dr.Table.Columns.Count; i < m; i++)
            {
                string ColumnName = dr.Table.Columns[i].ColumnName;
                dr = GetColumnData(dr, ColumnName, User, Grid, dtSalarySet, Data);
            }
            return dr;
        }
        /// <summary>
        /// 员工工资转化为标准导出格式
        /// </summary>
        /// <param name="dtUser"></param>
        /// <param name="Data"></param>
        /// <param name="SalaryItems"></param>
        /// <returns></returns>
        public DataTable Salary2FMT(DataTable dtUser, DataTable Data, DataTable SalaryItems)
        {
            // The output shape comes from CreateExcelTable; the grid for id 104020 supplies the
            // display-to-field mapping used by GetColumnData.
            DataTable dt = CreateExcelTable(SalaryItems);
            DataTable Grid = new Tools.Grid().Query(104020, string.Empty);
            // Must be set before the loop because GetSalary reads it for every row: a user table
            // with a PayID column makes pay lines match by PayID, one without matches them by
            // UserID and DepartmentID.
            IsPayID = dtUser.Columns.Contains("PayID");
            DateTime Tbegin = DateTime.Now;
            for (int i = 0; i < dtUser.Rows.Count; i++)
            {
                DataRow dr = dt.NewRow();
                DataRow ts = dtUser.Rows[i];
                dr = GetColumnData(dr, ts, Grid, SalaryItems, Data);
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 查询人员工资进行格式化
        /// </summary>
        public DataTable UserSalaryFmt(DataSet ds, Hashtable ht)
        {
            // A missing @AccountID becomes 0 and is passed on to GetSalaryItemsTable, which
            // decides the item list for that value.
            int AccountID = ht["@AccountID"]!=null? Base.PublicFuction.CNullToInt(ht["@AccountID"]):0;

            DataTable dt = new SalaryAccountSet().GetSalaryItemsTable(AccountID);
            // The order of tables here is the reverse of QueryUserSalary: Tables[1] supplies the
            // people and Tables[0] the pay lines.
            return Salary2FMT(ds.Tables[1], ds.Tables[0], dt);

        }

        /// <summary>
        /// 查询工资发放导出的格式转化
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPayUserFmt(DataSet ds)
        {
            DataTable dtUser = ds.Tables[0];
            // Changes the PayID column to string so that it can hold a comma-joined list of IDs
            // instead of a single value.
            dtUser.Columns["PayID"].DataType = Type.GetType("System.String");
            DataTable dtSalary = ds.Tables[1];
            for (int i = 0, j = dtUser.Rows.Count; i < j; i++)
            {
                DataRow dr = dtUser.Rows[i];

                // Each person's PayID becomes the comma-joined PayIDs of all pay rows in the
                // second table with the same UserID and DepartmentID.
                dtUser.Rows[i]["PayID"] = GetPayID(dr, dtSalary);
            }
            return dtUser;
        }
        private string GetPayID(DataRow dr, DataTable Pay)
        {
            // The filter puts UserID and DepartmentID in unquoted, so they must be numeric for the
            // expression to parse.
            DataRow[] rs = Pay.Select("UserID=" + dr["UserID"] + " And DepartmentID=" + dr["DepartmentID"]);
            StringBuilder strPayID = new StringBuilder();
            for (int i = 0, j = rs.Length; i < j; i++)
            {
                // A comma goes before every ID except the first: matches 11, 12 and 15 give
                // "11,12,15"; no match gives an empty string.
                strPayID.Append((i == 0 ? string.Empty : ",") + rs[i]["PayID"].ToString());
            }
            return strPayID.ToString();
        }

        //查询人员和总工资
        public DataTable QuerySalaryTotal(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, HttpContext.Current.Session["UserID"].ToString());
                // Same pattern as the other wrappers: session user added, procedure run, any
                // exception swallowed and the empty table returned.
                DataSource.RunProc("HR_Salary_QuerySalary_Total", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        //查询异常
        public DataTable QuerySalaryTotalUnusual(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", SqlDbType.VarChar, 2000, HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_QuerySalary_TotalUnusual", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        ///<summary>
        ///取未创建工资项目的人名单
        ///</summary>
        ///<param name="LiquidateYear">工资年度</param>
        ///<param name="LiquidateMonth">工资月份</param>
        public DataTable getSalaryPers(string LiquidateYear, string LiquidateMonth)
        {
            // A one-digit month gets a leading zero, so "3" becomes "03" and the date text reads
            // Y-03-01; two-digit months pass through.
            LiquidateMonth = LiquidateMonth.Length == 1 ? "0" + LiquidateMonth : LiquidateMonth;
            string strFromDate = LiquidateYear + "-" + LiquidateMonth + "-01";
            // strFromDate2 is the first day of the previous month; for month "01" AddMonths rolls
            // back to month 12 of the prior year. The following line adds the month back, so
            // strFromDate3 equals the first day of the salary month.
            string strFromDate2 = Base.PublicFuction.CStrToDate(strFromDate).AddMonths(-1).ToString("yyyy-MM-dd");
            //新进员工名单包括15号以后的新进人员,定为到下月单位工资开始日,直到工资核算时能配置(16号~30号取17号,1号~15号取2号)
            string strFromDate3 = Base.PublicFuction.CStrToDate(strFromDate2).AddMonths(1).ToString("yyyy-MM-dd");

            DataTable dt = new DataTable();
            // The batch fills #temp with users by IsDifficulty and dates, then rewrites their
            // DepartmentId from HR_ChangeDetail TypeID 3 rows. The update for changes after the
            // reference month runs first, and the switch-controlled in-month updates can override
            // it. TotalMon counts months from the hire month to strFromDate3, a hire after day 15
            // starting next month: hired day 20 of month 1 gives 1 for month 3, hired day 10 gives
            // 2. The dates are pasted in as text literals.
            string strSql = "";
            //显示部门名单,标记部门人员
            strSql += @" create table #temp (UserId varchar(10), DepartmentId varchar(10)) 
--选人
insert into #temp select a.UserId, a.DepartmentId
from System_Users a
Where (a.IsDifficulty in (1,2) and a.WorkDate < '" + strFromDate3 + @"' ) or (a.IsDifficulty=3 and Datepart(d,a.Children)>=1  and datediff(month,a.Children,'" + strFromDate2 + @"')<=0 )
--工资月份以后有调动的，取其部门为老部门 
update #temp set DepartmentId = b.NowDep  
from #temp a, HR_ChangeDetail b , 
(select min(id) id,UserID  from HR_ChangeDetail b where DateDiff(m,b.ForceDate,'" + strFromDate2 + @"')<0 and b.typeid = 3 group by UserID 
) c  
where a.UserID = b.UserID and b.id = c.id 
	IF Exists(Select * From System_Paramvalue Where ParamTypeID=10402001 And ParamValueID=1 And ParamValue='1')  
  Begin 
--如果有调动更新工资部门
	--调动在15号后的为老部门，15号前新部门
	 update #temp set DepartmentId = case when day(b.ForceDate) >= 15 then b.NowDep  
         else b.NewDep end   
     from #temp a, HR_ChangeDetail b 
         where a.UserID = b.UserID and b.TypeId = 3 
			and DateDiff(m,b.ForceDate ,'" + strFromDate2 + @"')=0 
			And b.NowDep Is Not Null And  b.NewDep Is Not Null
	--调动在15号后的且入部也为当前15号后的为新部门	
	update #temp set DepartmentId = case when day(b.ForceDate) >= 15 And day(c.ForceDate)>=15 then b.NewDep  
          else a.DepartmentId end   
     from #temp a 
		Left Join HR_ChangeDetail b 
			ON a.UserID = b.UserID And B.TypeID=3 and DateDiff(m,b.ForceDate ,'" + strFromDate2 + @"')=0 
		Left Join HR_ChangeDetail c 
			ON a.UserID = c.UserID And c.TypeID=1 and DateDiff(m,c.ForceDate ,'" + strFromDate2 + @"')=0 
         where b.NowDep Is Not Null And  b.NewDep Is Not Null 
End 
select a.UserID, a.DepartmentID, b.UserName, b.Post, b.UserStatus, b.SalaryLevel, b.WorkType, b.IsDifficulty,
datediff(month,(case when Datepart(d,b.WorkDate) > 15 then DateAdd(mm,DateDiff(mm,0,(DateAdd(month,1,b.WorkDate))),0) else DateAdd(mm,DateDiff(mm,0,(DateAdd(month,0,b.WorkDate))),0) end),'" + strFromDate3 + @"') as TotalMon,
datepart(yy,b.WorkDate) as WorkYear, datepart(mm,B.WorkDate) as WorkDay, c.DepartmentName
from #temp a
left join System_Users b on a.UserId = b.UserId
left join System_Department c on a.DepartmentId = c.DepartmentId
 Left Join System_ParamValue g on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
order by  c.OrderStr,g.orderId,h.OrderID,i.OrderID,b.OrderID,b.workDate 
drop table #temp";

            // The whole batch, including the temporary table's creation and drop, runs as one
            // Query call and returns only the final SELECT.
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        ///<summary>
        ///取未创建工资项目的人名单
        ///</summary>
        ///<param name="SalaryDate">工资月份</param>
        ///<param name="Condition">查询条件</param>
        public DataTable getSalaryPers(DateTime SalaryDate, string Condition)
        {
            // Both dates are built from SalaryDate directly: strFromDate2 is the first day of the
            // previous month, strFromDate3 the first day of the salary month, matching the string
            // overload above.
            string strFromDate2 = SalaryDate.AddMonths(-1).ToString("yyyy-MM-01");
            //新进员工名单包括15号以后的新进人员,定为到下月单位工资开始日,直到工资核算时能配置(16号~30号取17号,1号~15号取2号)
            string strFromDate3 = SalaryDate.ToString("yyyy-MM-01");
            DataTable dt = new DataTable();
            // Same selection and department rewrite as the string overload, but the final SELECT
            // ends with "Where 1=1" so Condition can filter the listed rows through the aliases a,
            // b, c, g, h and i.
            string strSql;
            //显示部门名单,标记部门人员
            strSql = @" create table #temp (UserId varchar(10), DepartmentId varchar(10)) 
--选人
insert into #temp select a.UserId, a.DepartmentId
from System_Users a
Where (a.IsDifficulty in (1,2) and a.WorkDate < '" + strFromDate3 + @"' ) or (a.IsDifficulty=3 and Datepart(d,a.Children)>=1  and datediff(month,a.Children,'" + strFromDate2 + @"')<=0 )
--工资月份以后有调动的，取其部门为老部门 
update #temp set DepartmentId = b.NowDep  
from #temp a, HR_ChangeDetail b , 
(select min(id) id,UserID  from HR_ChangeDetail b where DateDiff(m,b.ForceDate,'" + strFromDate2 + @"')<0 and b.typeid = 3 group by UserID 
) c  
where a.UserID = b.UserID and b.id = c.id 
	IF Exists(Select * From System_Paramvalue Where ParamTypeID=10402001 And ParamValueID=1 And ParamValue='1')  
  Begin 
--如果有调动更新工资部门
	--调动在15号后的为老部门，15号前新部门
	 update #temp set DepartmentId = case when day(b.ForceDate) >= 15 then b.NowDep  
         else b.NewDep end   
     from #temp a, HR_ChangeDetail b 
         where a.UserID = b.UserID and b.TypeId = 3 
			and DateDiff(m,b.ForceDate ,'" + strFromDate2 + @"')=0 
			And b.NowDep Is Not Null And  b.NewDep Is Not Null
	--调动在15号后的且入部也为当前15号后的为新部门	
	update #temp set DepartmentId = case when day(b.ForceDate) >= 15 And day(c.ForceDate)>=15 then b.NewDep  
          else a.DepartmentId end   
     from #temp a 
		Left Join HR_ChangeDetail b 
			ON a.UserID = b.UserID And B.TypeID=3 and DateDiff(m,b.ForceDate ,'" + strFromDate2 + @"')=0 
		Left Join HR_ChangeDetail c 
			ON a.UserID = c.UserID And c.TypeID=1 and DateDiff(m,c.ForceDate ,'" + strFromDate2 + @"')=0 
         where b.NowDep Is Not Null And  b.NewDep Is Not Null 
End 
select a.UserID, a.DepartmentID, b.UserName, b.Post, b.UserStatus, b.SalaryLevel, b.WorkType, b.IsDifficulty,
datediff(month,(case when Datepart(d,b.WorkDate) > 15 then DateAdd(mm,DateDiff(mm,0,(DateAdd(month,1,b.WorkDate))),0) else DateAdd(mm,DateDiff(mm,0,(DateAdd(month,0,b.WorkDate))),0) end),'" + strFromDate3 + @"') as TotalMon,
datepart(yy,b.WorkDate) as WorkYear, datepart(mm,B.WorkDate) as WorkDay, c.DepartmentName
from #temp a
left join System_Users b on a.UserId = b.UserId
left join System_Department c on a.DepartmentId = c.DepartmentId
 Left Join System_ParamValue g on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
 Where 1=1 
";
            // Condition is inserted between the WHERE and the ORDER BY, so it must start with "
            // And ..." and must not bring its own ORDER BY. A null Condition adds nothing.
            if (Condition != null)
            {
                strSql += Condition;
            }
            // ORDER BY and the drop must follow Condition, which is why they are appended last.
            strSql += @" Order by  c.OrderStr,g.orderId,h.OrderID,i.OrderID,b.OrderID,b.workDate 
drop table #temp";
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        ///根查询计算个人工资外的员工信息
        /// </summary>
        /// <param name="departmentId"></param>
        /// <param name="userId"></param>
        /// <param name="isDifficulty"></param>
        /// <param name="payType"></param>
        /// <param name="isPay"></param>
        /// <param name="workType"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable getSalaryPersByCondition(String departmentId, String userId, String isDifficulty, String payType, String isPay, String workType, String year, String month, String condition)
        {
            // The reference point is the first day of the month after year/month. For month 12
            // AddMonths rolls into the next year, and the text built from it has no zero padding,
            // such as '-3-1'.
            DateTime tem_d = Base.PublicFuction.CStrToDate(year + "-" + month + "-1");
            tem_d = tem_d.AddMonths(1);//计算下月份先取得下一个月的数据 
            String tem_y = tem_d.Year.ToString();
            String tem_m = tem_d.Month.ToString();
            // #temp gathers HR_ChangeDetail events of TypeID 2, 4 and 5 before that point with a
            // status for each. For every user, the status of the latest event becomes the derived
            // isdifficulty, 1 when there is none, and users whose current IsDifficulty is 0 are
            // unioned in with 0. The text stops inside the subquery of "a.userid in (", so the
            // filters appended next apply to the salary lines.
            String strSql = @" select * into #temp from ( 
 select userid,ForceDate as dealdate,2 as type,2 as status from hr_changedetail where typeid=2 and ForceDate<'" + tem_y + @"-" + tem_m + @"-1' union 
 select userid,SalaryEndDate as dealdate,4 as type,3 as status from hr_changedetail where typeid=4 and SalaryEndDate<'" + tem_y + @"-" + tem_m + @"-1' union 
 select userid,ForceDate as dealdate,5 as type,userstatus as status from hr_changedetail where typeid=5 and ForceDate<'" + tem_y + @"-" + tem_m + @"-1' ) z 
 select a.*,datediff(month,(case when Datepart(d,A.workdate)>15 then DateAdd(mm,DateDiff(mm,0,(DateAdd(month,1,A.workdate))),0) 
 else DateAdd(mm,DateDiff(mm,0,(DateAdd(month,0,A.workdate))),0) end),'" + tem_y + @"-" + tem_m + @"-1') as totalMon,datepart(yy,A.workdate) as workyear,datepart(mm,A.workdate) as workday, 
 D.ParamValueName AS PostName,D.OrderId,b.DepartmentName 
 from system_users a  
 left join system_department b on a.departmentId = b.departmentId 
 Left Join System_ParamValue D on a.post = D.paramValue and D.paramTypeId=30 
 Left Join System_ParamValue gg on a.post = gg.paramValue and gg.paramTypeId=30 
 left join system_paramvalue h on a.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on a.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
 where a.userid in ( 
 select distinct q.userid from hr_salary q 
 left join HR_SalarySet e on q.salaryid=e.salaryid 
 left join HR_SalaryPayRelation f on q.syear=f.syear and q.smonth = f.smonth and q.userid=f.userid 
 left join ( 
  select q.userid,isnull(w.isdifficulty,1) as isdifficulty  from system_users q left join ( 
  select k.userid,u.status as isdifficulty from (select j.userid,max(j.dealdate) as dealdate from (select h.* from #temp h) j group by j.userid) k 
  left join (select l.* from #temp l  ) u on k.userid=u.userid and k.dealdate =u.dealdate 
  union select userid,isdifficulty from system_users where isdifficulty=0 ) w on q.userid=w.userid 
 ) g on q.userid=g.userid 
 where 1=1 and a.isdifficulty in (1,2,3) 
";
            Base.ParameterList pl = new Base.ParameterList();

            // These filters go inside the subquery and test HR_Salary's Syear and Smonth as
            // strings; the text must reach them before the closing bracket.
            if (year != null)
            {
                strSql += " AND q.Syear = @Year\n";
                pl.addParameter("@Year", SqlDbType.VarChar, 20, year);
            }
            if (month != null)
            {
                strSql += " AND q.Smonth = @Month\n";
                pl.addParameter("@Month", SqlDbType.VarChar, 20, month);
            }

            // payType, isPay, isDifficulty, departmentId, userId and workType are called with
            // Equals, so each must be non-null or the method throws NullReferenceException. "0" or
            // an empty string means no filter.
            if (!payType.Equals("0") && !payType.Equals(""))
            {
                strSql += " AND isNull(f.payType,1) = @PayType\n";
                pl.addParameter("@PayType", SqlDbType.VarChar, 20, payType);
            }

            // isPay and isDifficulty are comma-separated lists such as "1,2", handed to
            // dbo.f_splitstr with ',' as separator and matched with IN. isPay is tested against
            // the pay relation's value, missing values counting as 1.
            if (!isPay.Equals(""))
            {
                strSql += " AND isNull(f.isPay,1) in ( SELECT F1 FROM dbo.f_splitstr(@IsPay,',') )\n";
                pl.addParameter("@IsPay", SqlDbType.VarChar, 2000, isPay);
            }

            if (!isDifficulty.Equals(""))
            {
                strSql += " AND g.isDifficulty in ( SELECT F1 FROM dbo.f_splitstr(@IsDifficulty,',') )\n";
                pl.addParameter("@IsDifficulty", SqlDbType.VarChar, 2000, isDifficulty);
            }

            // condition goes last inside the subquery, so it may use q, e, f and g and must start
            // with " And ...".
            if (condition != null)
            {
                strSql = strSql + condition + "\n";
            }

            // This bracket closes the "a.userid in (" subquery; everything appended afterwards
            // filters the outer System_Users rows through alias a.
            strSql += " ) \n";
            if (!departmentId.Equals("0") && !departmentId.Equals(""))
            {
                // Matches the department and every department below it. If AncestorID holds
                // '|'-delimited IDs ending in '|', such as '|1|5|' for department 12, the tested
                // text is '|1|5|12|': searching 5 or 12 matches, while 2 does not, because the
                // pipes stop partial matches.
                strSql += " And a.DepartmentID IN( Select DepartmentID From System_Department Where AncestorID +DepartmentID+'|' like '%|' + @DepartmentID + '|%' ) \n";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, departmentId);
            }
            if (!userId.Equals("0"))
            {
                strSql += " AND A.userId = @QueryUserID\n";
                pl.addParameter("@QueryUserID", SqlDbType.VarChar, 50, userId);
            }

            if (!workType.Equals("0"))
            {
                strSql = strSql + " And a.workType = @WorkType \n";
                pl.addParameter("@WorkType", SqlDbType.VarChar, 50, workType);
            }
            //显示部门名单
            strSql += @" order by  b.OrderStr,gg.orderId,h.OrderID,i.OrderID,a.OrderID,a.workDate 
 drop table #temp 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Short form of find that passes an empty PayCounts and QueryFlag "0"; an empty PayCounts
        /// restricts pay relations to PayCounts = 1.
        /// </summary>
        public DataTable find(String departmentId, String userId, String userName, String isDifficulty, String payType, String isPay, String workType, String salaryYear, String salaryMonth, String payYear, String payMonth, String condition, String limitDepIds)
        {
            return find(departmentId, userId, userName, isDifficulty, payType, isPay, workType, salaryYear, salaryMonth, "", payYear, payMonth, condition, limitDepIds, "0");
        }
        public DataTable find(String departmentId, String userId, String userName, String isDifficulty, String payType, String isPay, String workType, String salaryYear, String salaryMonth, String PayCounts, String payYear, String payMonth, String condition, String limitDepIds, string QueryFlag)
        {
            // salaryYear and salaryMonth are used here without a null check, so both must be set.
            // The month is padded to two digits before the date is built.
            string TmpSM = salaryMonth.Length == 1 ? "0" + salaryMonth : salaryMonth;
            string SMYear = salaryYear + "-" + TmpSM + "-01";
            // SMYear becomes the first day of the previous month and strFromDate3 the first day of
            // the salary month; for month "1", SMYear falls in month 12 of the prior year. These
            // are the same reference dates as getSalaryPers.
            DateTime SalaryDate = Base.PublicFuction.CStrToDate(SMYear).AddMonths(-1);//工资月份需要上个月的数据,不需要算
            SMYear = SalaryDate.ToString("yyyy-MM-dd");
            SalaryDate=Base.PublicFuction.CStrToDate(SMYear).AddMonths(1);
            string strFromDate3 = SalaryDate.ToString("yyyy-MM-dd");
            DateTime salary = DateTime.Today;
            DateTime pay = DateTime.Today;

            // salary and pay default to today's date and are replaced only when their year and
            // month are given; pay also stays at today when payMonth is "0". Only the replaced
            // values are used, because the matching filters below check the same conditions.
            if (salaryYear != null && salaryMonth != null)
            {
                salary = new DateTime(Base.PublicFuction.CNullToInt(salaryYear), Base.PublicFuction.CNullToInt(salaryMonth), 1);
            }

            if (payYear != null && payMonth != null && !payMonth.Equals("0"))
            {
                pay = new DateTime(Base.PublicFuction.CNullToInt(payYear), Base.PublicFuction.CNullToInt(payMonth), 1);
            }
            DataTable dt = new DataTable();
            Base.ParameterList pl = new Base.ParameterList();

            // @salaryaccountset holds the ID of the account with accountflag = 1, or stays 0 when
            // none exists. condition is placed inside the WHERE that picks users into #temp, so it
            // filters System_Users through alias a and must start with " And ...".
            string strTemp = @" declare @salaryaccountset bigint
 set @salaryaccountset = 0 
 select @salaryaccountset = id from HR_SalaryAccountSet where accountflag = 1 
 create table #temp (UserId varchar(10), DepartmentId varchar(10)) 
--选人
insert into #temp select a.UserId, a.DepartmentId
from System_Users a
Where ((a.IsDifficulty in (1,2) and a.WorkDate < '" + strFromDate3 + @"' ) or (a.IsDifficulty=3 and Datepart(d,a.Children)>=1  and datediff(month,a.Children,'" + SMYear + @"')<=0 ))
" + (condition == null ? "" : (condition + @"
"));

            // Same department rewrite as getSalaryPers. #temp1 then adds the pay relation for the
            // salary year and month. Its salaryAccountSet is the flagged account when the user's
            // value is 0, 0 when null, and otherwise the user's own, so a user set to 0 with
            // account 7 flagged gets 7.
            strTemp += @"--工资月份以后有调动的，取其部门为老部门 
update #temp set DepartmentId = b.NowDep  
from #temp a, HR_ChangeDetail b , 
(select min(id) id,UserID  from HR_ChangeDetail b where DateDiff(m,b.ForceDate,'" + SMYear + @"')<0 and b.typeid = 3 group by UserID 
) c  
where a.UserID = b.UserID and b.id = c.id 
	IF Exists(Select * From System_Paramvalue Where ParamTypeID=10402001 And ParamValueID=1 And ParamValue='1')  
  Begin 
--如果有调动更新工资部门
	--调动在15号后的为老部门，15号前新部门
	 update #temp set DepartmentId = case when day(b.ForceDate) >= 15 then b.NowDep  
         else b.NewDep end   
     from #temp a, HR_ChangeDetail b 
         where a.UserID = b.UserID and b.TypeId = 3 
			and DateDiff(m,b.ForceDate ,'" + SMYear + @"')=0 
			And b.NowDep Is Not Null And  b.NewDep Is Not Null
	--调动在15号后的且入部也为当前15号后的为新部门	
	update #temp set DepartmentId = case when day(b.ForceDate) >= 15 And day(c.ForceDate)>=15 then b.NewDep  
          else a.DepartmentId end   
     from #temp a 
		Left Join HR_ChangeDetail b 
			ON a.UserID = b.UserID And B.TypeID=3 and DateDiff(m,b.ForceDate ,'" + SMYear + @"')=0 
		Left Join HR_ChangeDetail c 
			ON a.UserID = c.UserID And c.TypeID=1 and DateDiff(m,c.ForceDate ,'" + SMYear + @"')=0 
         where b.NowDep Is Not Null And  b.NewDep Is Not Null 
End 
select a.UserID, a.DepartmentID, b.UserName, b.Post,b.bankcode, b.UserStatus, b.SalaryLevel, b.WorkType, b.IsDifficulty,
datediff(month,(case when Datepart(d,b.WorkDate) > 15 then DateAdd(mm,DateDiff(mm,0,(DateAdd(month,1,b.WorkDate))),0) else DateAdd(mm,DateDiff(mm,0,(DateAdd(month,0,b.WorkDate))),0) end),'" + strFromDate3 + @"') as TotalMon,
datepart(yy,b.WorkDate) as WorkYear, datepart(mm,B.WorkDate) as WorkDay, c.DepartmentName,
isNull(d.paytype,1) as paytype,isNull(d.IsPay,1) as isPay, case when b.salaryAccountSet = 0 then @salaryAccountSet else ISNULL(b.salaryAccountSet,0) end as salaryAccountSet ,
posttab.paramValueName as PostName ,d.Remark 
into #temp1 from #temp a
left join System_Users b on a.UserId = b.UserId
left join System_Department c on a.DepartmentId = c.DepartmentId
Left Join System_ParamValue posttab on b.post = posttab.paramValue and posttab.paramTypeId=30
left join HR_SalaryPayRelation d on d.SYear = @SYear and d.SMonth = @SMonth  ";
            // @SYear and @SMonth are the raw argument strings, compared with the relation's SYear
            // and SMonth, so "3" and "03" are not interchangeable here.
            pl.addParameter("@SYear", SqlDbType.VarChar, 20, salaryYear);
            pl.addParameter("@SMonth", SqlDbType.VarChar, 20, salaryMonth);

            // A PayCounts list such as "1,2" keeps relations for those pay runs; otherwise only
            // the first run (PayCounts = 1) is joined. The @PayCounts parameter added here is used
            // again in condition1 below.
            if (PayCounts != null && !PayCounts.Equals(""))
            {
                strTemp += @" And d.PayCounts IN (SELECT F1 FROM dbo.f_splitstr(@PayCounts,',')) ";
                pl.addParameter("@PayCounts", SqlDbType.VarChar, 2000, PayCounts);
            }
            else
            {
                strTemp += @" And d.PayCounts = 1 ";
            }

            // The user match is placed after the PayCounts clause so that the LEFT JOIN keeps
            // users who have no relation for that month, with their pay type and status defaulting
            // to 1.
            strTemp += @" and a.UserId = d.UserId
where 1 = 1 
";
            if (departmentId != null && !departmentId.Equals("0") && !departmentId.Equals(""))
            {
                strTemp += " And a.DepartmentID IN( Select DepartmentID From System_Department Where AncestorID +DepartmentID+'|' like '%|' + @DepartmentID + '|%' ) \n";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, departmentId);

            }
            if (userId != null && !userId.Equals("0"))
            {
                strTemp += " AND b.userId = @QueryUserID\n";
                pl.addParameter("@QueryUserID", SqlDbType.VarChar, 50, userId);
            }

            if (userName != null && !userName.Equals(""))
            {
                strTemp += " AND b.userName like '%' + @UserName + '%'\n";
                pl.addParameter("@UserName", SqlDbType.VarChar, 200, userName);
            }

            if (workType != null && !workType.Equals("0"))
            {
                strTemp += "and b.WorkType = @WorkType" + @"
";
                pl.addParameter("@WorkType", SqlDbType.VarChar, 50, workType);
            }

            if (isDifficulty != null && isDifficulty.Length > 0)
            {
                strTemp += "and b.IsDifficulty in (SELECT F1 FROM dbo.f_splitstr(@IsDifficulty,','))" + @"
";
                pl.addParameter("@IsDifficulty", SqlDbType.VarChar, 2000, isDifficulty);
            }

            // Pay type "1" keeps users whose pay type is 1 and who have a bank code. Any other
            // code keeps users with that pay type or with no bank code, so users without a card
            // appear under the other pay type.
            if (payType != null && !payType.Equals("0"))
            {
                if (payType.Equals("1"))
                {
                    strTemp += "and (isnull(d.PayType,1) = @PayType and isnull(b.bankcode,'')<>'')" + @"
";
                }
                else
                {
                    strTemp += "and (isnull(d.PayType,1) = @PayType or isnull(b.bankcode,'')='' )" + @"
";
                }
                pl.addParameter("@PayType", SqlDbType.VarChar, 20, payType);
            }

            if (isPay != null && isPay.Length > 0)
            {
                strTemp += "and isnull(d.IsPay,1) in (SELECT F1 FROM dbo.f_splitstr(@IsPay,','))" + @"
";
                pl.addParameter("@IsPay", SqlDbType.VarChar, 2000, isPay);
            }

            if (limitDepIds != null && !limitDepIds.Equals(""))
            {
                strTemp += "and a.departmentId in (SELECT F1 FROM dbo.f_splitstr(@LimitDepIds,','))" + @"
";
                pl.addParameter("@LimitDepIds", SqlDbType.VarChar, 8000, limitDepIds);
            }

            //显示部门名单,标记部门人员
            strTemp += @"order by c.OrderStr
";

            // condition1 filters the final HR_Salary rows: SalaryMonth and PayMonth are written as
            // "yyyyMM" literals from the dates built above. The PayCounts clause reuses the
            // @PayCounts parameter, which was added under the same test.
            string condition1 = string.Empty;
            if (salaryYear != null && salaryMonth != null)
            {
                condition1 = condition1 + " AND A.salaryMonth = '" + salary.ToString("yyyyMM") + "'\n";
            }

            if (PayCounts != null && !PayCounts.Equals(""))
            {
                condition1 = condition1 + " And A.PayCounts IN( SELECT F1 FROM dbo.f_splitstr(@PayCounts,',') ) \n ";
            }

            if (payYear != null && payMonth != null && !payMonth.Equals("0"))
            {
                condition1 = condition1 + " AND A.payMonth = '" + pay.ToString("yyyyMM") + "'\n";
            }

            // Salary lines are joined to #temp1 on both user and department, so lines booked under
            // a department other than the one derived for the month are dropped. The extra joins
            // only supply sort keys.
            strTemp = strTemp + @"select A.*,B.*,c.orderid ,c.SalaryName from HR_Salary a 
 inner join #temp1 b on a.userid=b.userid and a.departmentid=b.departmentid
 left join HR_SalarySet c on a.salaryid=c.salaryid
 Left Join System_Users U On A.UserID=U.UserID 
 Left Join System_Department D On D.DepartmentID=U.DepartmentID 
 Left Join System_ParamValue g on u.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on u.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on u.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
";

            // QueryFlag "1" adds a join to HR_SalaryAccountSet; any other value leaves it out.
            if (QueryFlag == "1")
            {
                strTemp += @" left join HR_SalaryAccountSet d on b.salaryaccountset =d.id 
";
            }
            strTemp += @" where 1=1 
";

            strTemp += condition1;

            strTemp += @" ORDER BY  D.OrderStr,g.orderId,h.OrderID,i.OrderID,u.OrderID,u.workDate ,b.salaryaccountset,a.userid,c.orderId 
";
            // The batch drops both temporary tables at the end; the caller gets only the rows of
            // the last SELECT.
            strTemp += @"drop table #temp 
drop table #temp1";
            DataSource.Query(strTemp, pl, dt);
            return dt;
        }
        /// <summary>
        /// Uses the shared FindUsers.OrderByType as the sort mode, so every caller of this overload
        /// follows that global setting.
        /// </summary>
        public DataTable QuerySalary(string condition)
        {
            return QuerySalary(condition,HumanResourceLib.HumanInfo.FindUsers.OrderByType);
        }

        public DataTable QuerySalary(string condition,int OrderBy)
        {
            // Starts from pay relations and attaches their salary lines by PayID. The inner join
            // on System_UserDepartmentRight limits rows to departments the acting user has rights
            // to. The account falls back to the accountflag = 1 account when D.AccountID is null
            // or not above 0. C1 and C2 walk up two parent levels to the nearest department with
            // TypeID 1 or 2, falling back to the own department.
            string s = @" Declare @AccountID Bigint 
 Select @AccountID=ID From HR_SalaryAccountSet Where AccountFlag=1 
 Select A.*,B.SalaryName,U.UserName,U.WorkDate,
U.BeginWorkDate,U.Children,
G.ParamValueName As PostName,h.ParamValueName BusinessName, 
 IsNull(P1.ParamValueName,'') UserTypeName,
	IsNull(P2.ParamValueName,'') WorkTypeName,
	IsNull(P3.ParamValueName,'') PostTypeName,
 C.DepartmentName ,C.AncestorName,
 Case When C.TypeID IN(1,2) Then C.DepartmentID When C1.TypeID IN(1,2) Then C1.DepartmentID When C2.TypeID IN(1,2) Then C2.DepartmentID Else C.DepartmentID End As C1DepartmentID,
Case When C.TypeID IN(1,2) Then C.DepartmentName When C1.TypeID IN(1,2) Then C1.DepartmentName When C2.TypeID IN(1,2) Then C2.DepartmentName Else C.DepartmentName End As C1DepartmentName,
Case When C.TypeID IN(1,2) Then C.AncestorName When C1.TypeID IN(1,2) Then C1.AncestorName When C2.TypeID IN(1,2) Then C2.AncestorName Else C.AncestorName End As C1AncestorName, 
 U.BankCode,U.PostTitle,U.CertificateName UserCode, 
 IsNull(D.PayType,1) As PayType ,isNull(d.IsPay,1) As IsPay,D.Remark, 
 S.ID salaryAccountSet,S.AccountName 
 From HR_SalaryPayRelation D WITH(NOLOCK)  
 Left join HR_Salary A WITH(NOLOCK) on D.ID=A.PayID 
 Left join HR_SalarySet B WITH(NOLOCK) on A.SalaryID=B.SalaryID  
 Inner Join System_Users U WITH(NOLOCK) On D.UserID=U.UserID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + COSystemLib.Ado.SystemUsers.UserID + @" And DR.DepartmentID=D.DepartmentID 
 left join HR_SalaryAccountSet s WITH(NOLOCK) on Case When IsNull(D.AccountID,0)<=0 Then @AccountID Else D.AccountID End =s.id 
 Left join System_Department C WITH(NOLOCK) on D.DepartmentID=C.DepartmentID 
 Left join System_Department CT WITH(NOLOCK) on U.DepartmentID=CT.DepartmentID 
 Left join System_Department C1 WITH(NOLOCK) on C.FatherDepartmentID=C1.DepartmentID 
 Left join System_Department C2 WITH(NOLOCK) on C1.FatherDepartmentID=C2.DepartmentID 
 Left Join System_ParamValue g WITH(NOLOCK) on D.PostID = g.paramValue and g.paramTypeId=30  
 left join system_paramvalue h WITH(NOLOCK) on D.BusinessID = h.paramvalue and h.paramtypeid = '10400501'  
 left join system_paramvalue i WITH(NOLOCK) on D.SalaryLevelID = i.paramvalue and i.paramtypeid = '27'  
 Left join system_paramvalue P1 on D.UserType = P1.paramvalue and P1.paramtypeid = '10405009'
	Left join system_paramvalue P2 on D.WorkType = P2.paramvalue and P2.paramtypeid = '28'  
	Left join system_paramvalue P3 on D.PostType = P3.paramvalue and P3.paramtypeid = '10400532'  
 where 1=1 And A.PersonMoney!=0  
";
            // "A.PersonMoney!=0" in the WHERE drops zero lines, and with them relations that have
            // no salary lines. condition is appended after it and must start with " And ...".
            if (condition != null)
            {
                s += condition;
            }
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // When the parameter read with getParamValue("10402004", "1") equals "1", rows are
            // further limited to businesses the session user has rights to.
            if (spv.getParamValue("10402004", "1").Equals("1"))
            {
                s += @" And Exists( 
				Select 1 From System_UserBusinessRight UB WITH(NOLOCK) Where UB.UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" And UB.BusinessID=D.BusinessID   
		) 
";
            }
            // 1 puts the user's own order first, 2 sorts by name, 3 groups by WorkClassID with
            // missing values sorted last as 99999, and any other value sorts by department. Each
            // mode ends with UserID and the item's OrderID, which keeps one person's lines
            // together and in item order.
            switch (OrderBy)
            {
                case 1: s += " ORDER BY U.OrderID,C.OrderStr,CT.OrderStr, Case When IsNull(D.AccountID,0)<=0 Then @AccountID Else D.AccountID End,g.orderId,h.OrderID,i.OrderID,u.workDate,U.UserID,B.OrderID  \n"; break;
                case 2: s += " ORDER BY U.UserName,U.UserID,B.OrderID \n"; break;
                case 3: s += " ORDER BY IsNull(U.WorkClassID,99999),C.OrderStr,CT.OrderStr, Case When IsNull(D.AccountID,0)<=0 Then @AccountID Else D.AccountID End,g.orderId,h.OrderID,i.OrderID,u.OrderID,u.workDate,U.UserID,B.OrderID  \n"; break;
                default: s += " ORDER BY C.OrderStr,CT.OrderStr, Case When IsNull(D.AccountID,0)<=0 Then @AccountID Else D.AccountID End,g.orderId,h.OrderID,i.OrderID,u.OrderID,u.workDate,U.UserID,B.OrderID  \n"; break;
            }
            DataTable dt = new DataTable();
            DataSource.Query(s, null, dt);
            return dt;
        }

        /// <summary>
        /// Lower-case alias of QuerySalary(string) with the same shared sort mode.
        /// </summary>
        public DataTable querySalary(string condition)
        {
            return QuerySalary(condition, HumanResourceLib.HumanInfo.FindUsers.OrderByType);
        }

        /// <summary>
        /// 工资月份统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable SalaryMonthTotal(Hashtable ht)
        {
            // Uses Hashtable2PlNoTrans instead of Hashtable2Pl, and passes the acting user as a
            // BigInt.
            Base.ParameterList pl = Base.PublicFunction.Hashtable2PlNoTrans(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_Salary_Report_MonthTotal", pl, dt);
            return dt;
        }

        ///<summary>
		///取工资明细表
		///</summary>
		public DataTable FindSalaryTotalDetail(string Condition)
		{
            DataTable dtData = new DataTable();
            string c = Condition;
            // Condition is inserted twice, each time directly after the joins, so it must begin
            // with its own WHERE and may use a, b, c, d, e and f. The inner query OD gives each
            // distinct user a RowNum in department and parameter order. dense_rank over RowNum and
            // PayMonth then numbers each user-month block: a first user paid in two months gets 1
            // and 2, and the next user's first month 3.
            string strSql = @" declare @salaryaccountset bigint
 set @salaryaccountset = 0 
 select @salaryaccountset = id from HR_SalaryAccountSet where accountflag = 1 
 select OD.RowNum,a.UserID,a.UserName,a.PostTitle,a.DepartmentID,a.DepartmentName,a.SalaryMonth,a.PayMonth,Convert(varchar(20),A.PayCounts) As PayCounts,
 a.PayType,OD.PostName,a.SalaryID,a.SalaryName,
 a.SalaryAccountSet,a.PersonMoney,a.Remark 
 , dense_rank() OVER(ORDER BY  OD.RowNum,a.PayMonth ) AS 'RowNumByMonth'  from 
 ( 
 	select a.UserID,b.UserName,b.PostTitle,C.DepartmentID,C.DepartmentName,a.SalaryMonth,A.PayCounts,a.PayMonth,
 	a.SalaryID,d.PayType,E.SalaryName, a.PersonMoney,b.SalaryAccountSet,d.Remark,E.OrderID 
     from HR_Salary a WITH(NOLOCK) 
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
 	 left join System_Department c WITH(NOLOCK) on B.DepartmentID=C.DepartmentID 
      left join HR_SalaryPayRelation d WITH(NOLOCK) on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e WITH(NOLOCK) on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f WITH(NOLOCK) on IsNull(b.salaryaccountset,@salaryaccountset) =f.id 
" + c + @"      
 --and e.IsPrint = '1' 
 ) a 
 Left Join ( 
 Select A.UserID,ROW_NUMBER() OVER(ORDER BY  C.OrderStr,g.orderId,h.OrderID,i.OrderID,B.OrderID,b.workDate ) AS 'RowNum' ,g.paramValueName PostName From (
  	select distinct a.UserID  from HR_Salary a WITH(NOLOCK) 
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
      left join HR_SalaryPayRelation d WITH(NOLOCK) on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e WITH(NOLOCK) on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f WITH(NOLOCK) on IsNull(b.salaryaccountset,@salaryaccountset) =f.id 
" + c + @"     
 --and e.IsPrint = '1' 
) A  left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
 left join System_Department c WITH(NOLOCK) on b.DepartmentID=C.DepartmentID 
  Left Join System_ParamValue g on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
) OD ON A.UserID=OD.UserID 
 ORDER BY  OD.RowNum,RowNumByMonth,A.OrderID 
";
            DataSource.Query(strSql, null, dtData);
            return dtData;
		}
        /// <summary>
        /// 复制到某表
        /// </summary>
        /// <returns></returns>
        public Base.ReturnCode CopyTo(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = new Base.ParameterList();
                IDictionaryEnumerator iEnum = ht.GetEnumerator();

                while (iEnum.MoveNext())
                {
                    // Every entry becomes a VarChar(6000) parameter from its value's ToString(),
                    // so a null value throws NullReferenceException, which the catch below turns
                    // into a fresh ReturnCode.
                    pl.addParameter(iEnum.Key.ToString(), SqlDbType.VarChar, 6000, iEnum.Value.ToString());
                }

                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                Base.ReturnCode rc = DataSource.RunProc("[Salary_CopyTo]", pl, dt);
                Base.PublicFunction.Data2Code(dt, ref rc);
                pl.clareParameters();
                return rc;
            }
            catch
            {
                // Any failure, including a missing session or a failing procedure call, returns a
                // new ReturnCode instead of raising an exception.
                return  new Base.ReturnCode();
            }
        }

		public DataTable FindSalaryDetail(Hashtable ht) 
		{
			DataTable dt = new DataTable();
			try
			{
                // Uses the NoTrans conversion of the Hashtable and swallows failures, returning
                // the empty table.
                Base.ParameterList pl = Base.PublicFunction.Hashtable2PlNoTrans(ht);
				pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
				DataSource.RunProc("[Salary_SalaryDetail]", pl, dt);
				pl.clareParameters();
				return dt;
			}
			catch
			{
				return dt; 
			}
		}
        /// <summary>
        /// 工资明细
        /// </summary>
        /// <returns></returns>
        public DataTable SalaryDetail(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                Base.ParameterList pl = new Base.ParameterList();
                IDictionaryEnumerator iEnum = ht.GetEnumerator();

                while (iEnum.MoveNext())
                {
                    // Same parameter building as CopyTo: all values as VarChar(6000) text, and the
                    // session user added last as a BigInt.
                    pl.addParameter(iEnum.Key.ToString(), SqlDbType.VarChar, 6000, iEnum.Value.ToString());
                }
               
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_SalaryDetail", pl, dt);
                pl.clareParameters();
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        
		public DataTable FindSalaryDetail(string Condition) 
		{
			DataTable dtData = new DataTable();

            string c = Condition;

            // Condition is inserted four times right after the joins and is followed by " and
            // e.IsPrint = '1'", so it must open with a WHERE clause. Each union adds, per user,
            // department, month and pay count, a row with SalaryID 'zzzz' and amount 0. That ID
            // matches no HR_SalarySet row, so SalaryName falls back to '备注', d.Remark carries the
            // remark, and Isnull(e.OrderID,99999) sorts it after every item.
            string strSql = @" declare @salaryaccountset bigint
 set @salaryaccountset = 0 
 select @salaryaccountset = id from HR_SalaryAccountSet where accountflag = 1 
 select OD.RowNum,a.UserID,b.UserName,b.PostTitle,a.DepartmentID,c.DepartmentName,a.SalaryMonth,a.PayMonth,Convert(varchar(20),A.PayCounts) As PayCounts,
 d.PayType,g.paramValueName PostName,a.SalaryID,isnull(e.SalaryName,'备注') SalaryName,
 b.SalaryAccountSet,a.PersonMoney,d.Remark
 from 
 ( 
 	select a.UserID,a.DepartmentID,a.SalaryMonth,A.PayCounts,a.PayMonth,
 	a.SalaryID,a.PersonMoney from HR_Salary a WITH(NOLOCK) 
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
   left join System_Department c WITH(NOLOCK) on a.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d WITH(NOLOCK) on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f on b.salaryaccountset =f.id 
" + c + @" and e.IsPrint = '1' 
 union  
 	select distinct a.UserID,a.DepartmentID,a.SalaryMonth,A.PayCounts,a.PayMonth, 
 	'zzzz' SalaryID,0 PersonMoney 
 	from HR_Salary a WITH(NOLOCK) 
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
   left join System_Department c WITH(NOLOCK) on a.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f on b.salaryaccountset =f.id 
" + c + @" and e.IsPrint = '1' 
 ) a 
 left join System_Users b on a.UserID=b.UserID 
  left join System_Department c on a.DepartmentID=c.DepartmentID 
  left join HR_SalaryPayRelation d on   a.UserId = d.UserId and Year(Convert(DateTime,A.SalaryMonth+'01'))=d.SYear And Month(Convert(DateTime,A.SalaryMonth+'01'))=d.SMonth And A.PayCounts=D.PayCounts 
  left join HR_SalarySet e on a.salaryid=e.salaryid 
  left join HR_SalaryAccountSet f on isnull(b.salaryaccountset,@salaryaccountset) =f.id  
  Left Join System_ParamValue g on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
Left Join ( Select A.UserID,ROW_NUMBER() OVER(ORDER BY  a.OrderStr,A.SalaryMonth,A.PayMonth,g.orderId,h.OrderID,i.OrderID,B.OrderID,b.workDate ) AS 'RowNum' From (
 Select distinct  a.UserID,a.OrderStr,A.SalaryMonth,A.PayMonth  From( 
 	select a.UserID,c.OrderStr,a.SalaryMonth,A.PayCounts,a.PayMonth,
 	a.SalaryID,a.PersonMoney from HR_Salary a WITH(NOLOCK) 
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
   left join System_Department c WITH(NOLOCK) on a.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d WITH(NOLOCK) on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f on b.salaryaccountset =f.id 
" + c + @" and e.IsPrint = '1' 
 union  
 	select distinct a.UserID,c.OrderStr,a.SalaryMonth,A.PayCounts,a.PayMonth, 
 	'zzzz' SalaryID,0 PersonMoney 
 	from HR_Salary a WITH(NOLOCK)  
 	 left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
   left join System_Department c WITH(NOLOCK) on a.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d WITH(NOLOCK) on a.UserId = d.UserId And A.SYear=D.SYear And A.SMonth=D.SMonth And A.PayCounts=D.PayCounts 
 	 left join HR_SalarySet e WITH(NOLOCK) on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f WITH(NOLOCK) on b.salaryaccountset =f.id 
" + c + @" and e.IsPrint = '1' 
) A  )
 A  left join System_Users b WITH(NOLOCK) on a.UserID=b.UserID 
  Left Join System_ParamValue g WITH(NOLOCK) on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h WITH(NOLOCK) on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
) OD ON A.UserID=OD.UserID 
 ORDER BY  OD.RowNum,Isnull(e.OrderID,99999) 
";
            DataSource.Query(strSql, null, dtData);
            return dtData;
		}

        /// <summary>
        /// 按条件查询工资明细
        /// </summary>
        public DataTable FindSalaryDetail(String departmentId, String userId, String userName, String isDifficulty, String payType, String isPay, String workType, String salaryYear, String salaryMonth, String payYear, String payMonth, String condition, String limitDepIds, string QueryFlag)
        {
            DateTime salary = DateTime.Today;
            DateTime pay = DateTime.Today;

            if (salaryYear != null && salaryMonth != null)
            {
                salary = new DateTime(Base.PublicFuction.CNullToInt(salaryYear), Base.PublicFuction.CNullToInt(salaryMonth), 1);
            }

            if (payYear != null && payMonth != null && !payMonth.Equals("0"))
            {
                pay = new DateTime(Base.PublicFuction.CNullToInt(payYear), Base.PublicFuction.CNullToInt(payMonth), 1);
            }
            DataTable dt = new DataTable();
            Base.ParameterList pl = new Base.ParameterList();

            // strWhere is built once and used in both halves of the union, so every filter applies
            // to the real lines and to the extra remark rows alike. condition comes right after
            // "where 1=1" and must start with " And ...".
            string strWhere = " where 1=1 ";
            strWhere += condition == null ? "" : (condition + @"
");
            if (departmentId != null && !departmentId.Equals("0") && !departmentId.Equals(""))
            {
                strWhere += " And a.DepartmentID IN( Select DepartmentID From System_Department WITH(NOLOCK) Where AncestorID +DepartmentID+'|' like '%|' + @DepartmentID + '|%' ) \n";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, departmentId);
            }
            if (userId != null && !userId.Equals("0"))
            {
                strWhere += " AND b.userId = @QueryUserID\n";
                pl.addParameter("@QueryUserID", SqlDbType.VarChar, 50, userId);
            }
            if (userName != null && !userName.Equals(""))
            {
                strWhere += " AND b.userName like '%' + @UserName + '%'\n";
                pl.addParameter("@UserName", SqlDbType.VarChar, 200, userName);
            }
            if (workType != null && !workType.Equals("0"))
            {
                strWhere += "and b.WorkType = @WorkType" + @"
";
                pl.addParameter("@WorkType", SqlDbType.VarChar, 50, workType);
            }
            if (isDifficulty != null && isDifficulty.Length > 0)
            {
                strWhere += "and b.IsDifficulty in (SELECT F1 FROM dbo.f_splitstr(@IsDifficulty,','))" + @"
";
                pl.addParameter("@IsDifficulty", SqlDbType.VarChar, 2000, isDifficulty);
            }
            if (payType != null && !payType.Equals("0"))
            {
                if (payType.Equals("1"))
                {
                    strWhere += "and (isnull(d.PayType,1) = @PayType and isnull(b.bankcode,'')<>'')" + @"
";
                }
                else
                {
                    strWhere += "and (isnull(d.PayType,1) = @PayType or isnull(b.bankcode,'')='' )" + @"
";
                }
                pl.addParameter("@PayType", SqlDbType.VarChar, 20, payType);
            }
            if (isPay != null && isPay.Length > 0)
            {
                strWhere += "and isnull(d.IsPay,1) in (SELECT F1 FROM dbo.f_splitstr(@IsPay,','))" + @"
";
                pl.addParameter("@IsPay", SqlDbType.VarChar, 2000, isPay);
            }
            if (limitDepIds != null && !limitDepIds.Equals(""))
            {
                strWhere += "and a.departmentId in (SELECT F1 FROM dbo.f_splitstr(@LimitDepIds,','))" + @"
";
                pl.addParameter("@LimitDepIds", SqlDbType.VarChar, 8000, limitDepIds);
            }
            if (salaryYear != null && salaryMonth != null)
            {
                // SalaryMonth and PayMonth are compared with "yyyyMM" literals made from the dates
                // above; pay month "0" skips the pay filter.
                strWhere += " AND A.salaryMonth = '" + salary.ToString("yyyyMM") + "'\n";
            }
            if (payYear != null && payMonth != null && !payMonth.Equals("0"))
            {
                strWhere += " AND A.payMonth = '" + pay.ToString("yyyyMM") + "'\n";
            }

            // The outer relation join takes its year and month from salary, which is today's date
            // when salaryYear or salaryMonth is null. The ORDER BY ends with
            // isnull(e.orderId,99999999), so each user's remark row ('zzzz', no HR_SalarySet
            // match) comes after the items.
            string strSql = @" declare @salaryaccountset bigint
 set @salaryaccountset = 0 
 select @salaryaccountset = id from HR_SalaryAccountSet where accountflag = 1 
 select a.UserID,b.UserName,a.DepartmentID,c.DepartmentName,a.SalaryMonth,a.PayMonth,
 d.PayType,g.paramValueName PostName,a.SalaryID,isnull(e.SalaryName,'备注') SalaryName,
 b.SalaryAccountSet,a.PersonMoney,d.Remark
 from 
 ( 
 	select a.UserID,a.DepartmentID,a.SalaryMonth,a.PayMonth,
 	a.SalaryID,a.PersonMoney from HR_Salary a 
 	 left join System_Users b on a.UserID=b.UserID 
   left join System_Department c on b.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d on a.UserId = d.UserId 
 	 left join HR_SalarySet e on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f on b.salaryaccountset =f.id 
" + strWhere + @" and e.IsPrint = '1' 
 union  
 	select distinct a.UserID,a.DepartmentID,a.SalaryMonth,a.PayMonth, 
 	'zzzz' SalaryID,0 PersonMoney 
 	from HR_Salary a  
 	 left join System_Users b on a.UserID=b.UserID 
   left join System_Department c on b.DepartmentID=c.DepartmentID 
   left join HR_SalaryPayRelation d on a.UserId = d.UserId 
 	 left join HR_SalarySet e on a.salaryid=e.salaryid 
 	 left join HR_SalaryAccountSet f on b.salaryaccountset =f.id 
" + strWhere + @" and e.IsPrint = '1' 
 ) a 
 left join System_Users b on a.UserID=b.UserID 
  left join System_Department c on a.DepartmentID=c.DepartmentID 
  left join HR_SalaryPayRelation d on d.SYear = " + salary.ToString("yyyy") + @" and d.SMonth = " + salary.ToString("MM") + @" and a.UserId = d.UserId 
  left join HR_SalarySet e on a.salaryid=e.salaryid 
  left join HR_SalaryAccountSet f on isnull(b.salaryaccountset,@salaryaccountset) =f.id  
  Left Join System_ParamValue g on b.post = g.paramValue and g.paramTypeId=30 
 left join system_paramvalue h on b.Business = h.paramvalue and h.paramtypeid = '10400501' 
 left join system_paramvalue i on b.SalaryLevel = i.paramvalue and i.paramtypeid = '27' 
 ORDER BY  c.OrderStr,g.orderId,h.OrderID,i.OrderID,B.OrderID,b.workDate ,b.salaryaccountset,a.userid,isnull(e.orderId ,99999999)
";
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        ///<summary>
        ///工资发放人员导入到Excel的格式转化
        ///</summary>
        public DataTable GetUser(DataTable dtSalary)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add(new DataColumn("PayID", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("UserCode", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("UserID", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("UserName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("BeginWorkDate", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("WorkDate", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Children", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PostTitle", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("DepartmentID", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("DepartmentName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("AncestorName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Post", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PostName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("BusinessName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("SYear", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("SMonth", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("SalaryMonth", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PayType", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("IsPay", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("BankCode", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("SalaryAccountSet", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PayCounts", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PayMonth", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Remark", Type.GetType("System.String")));

            dt.Columns.Add(new DataColumn("UserTypeName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("WorkTypeName", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("PostTypeName", Type.GetType("System.String")));

            long UserID = 0;
            long DepartmentID = 0;

            // Emits one row per run of consecutive lines with the same UserID and DepartmentID, so
            // the input must be sorted with each person's lines together, as QuerySalary's
            // ordering does. The trackers start at 0, so a first line whose UserID and
            // DepartmentID both convert to 0 is skipped.
            for (int i = 0; i < dtSalary.Rows.Count; i++)
            {
                if (!Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["UserID"]).Equals(UserID)
                    || !Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["DepartmentID"]).Equals(DepartmentID))
                {
                    DataRow dr = dt.NewRow();
                    // Both ternaries end up storing the current line's values, which makes the
                    // next comparison test against this person.
                    UserID = Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["UserID"]) != UserID ? Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["UserID"]) : UserID;
                    DepartmentID = DepartmentID != Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["DepartmentID"]) ? Base.PublicFuction.CNullToInt64(dtSalary.Rows[i]["DepartmentID"]) : DepartmentID;

                    dr["PayID"] = dtSalary.Rows[i]["PayID"].ToString();
                    dr["UserCode"] = dtSalary.Rows[i]["UserCode"].ToString();
                    dr["UserID"] = dtSalary.Rows[i]["UserID"].ToString();
                    dr["UserName"] = dtSalary.Rows[i]["UserName"].ToString();
                    dr["WorkDate"] = Base.PublicFuction.CNullToDate(dtSalary.Rows[i]["WorkDate"], "yyyy-MM-dd");
                    dr["BeginWorkDate"] = Base.PublicFuction.CNullToDate(dtSalary.Rows[i]["BeginWorkDate"], "yyyy-MM-dd");
                    dr["Children"] = Base.PublicFuction.CNullToDate(dtSalary.Rows[i]["Children"], "yyyy-MM-dd");
                    dr["PostTitle"] = dtSalary.Rows[i]["PostTitle"].ToString();
                    dr["DepartmentID"] = dtSalary.Rows[i]["DepartmentID"].ToString();
                    dr["DepartmentName"] = dtSalary.Rows[i]["DepartmentName"].ToString();
                    dr["AncestorName"] = dtSalary.Rows[i]["AncestorName"].ToString();
                    dr["PostName"] = dtSalary.Rows[i]["PostName"].ToString();
                    dr["BusinessName"] = dtSalary.Rows[i]["BusinessName"].ToString();
                    dr["UserTypeName"] = dtSalary.Rows[i]["UserTypeName"].ToString();
                    dr["WorkTypeName"] = dtSalary.Rows[i]["WorkTypeName"].ToString();
                    dr["PostTypeName"] = dtSalary.Rows[i]["PostTypeName"].ToString();
                    dr["SYear"] = dtSalary.Rows[i]["SYear"].ToString();
                    dr["SMonth"] = dtSalary.Rows[i]["SMonth"].ToString();
                    dr["SalaryMonth"] = dtSalary.Rows[i]["SalaryMonth"].ToString();
                    dr["PayType"] = dtSalary.Rows[i]["PayType"].ToString();
                    dr["IsPay"] = dtSalary.Rows[i]["IsPay"].ToString();
                    dr["BankCode"] = dtSalary.Rows[i]["BankCode"].ToString();
                    dr["SalaryAccountSet"] = dtSalary.Rows[i]["SalaryAccountSet"].ToString();
                    dr["PayCounts"] = dtSalary.Rows[i]["PayCounts"].ToString();
                    dr["PayMonth"] = dtSalary.Rows[i]["PayMonth"].ToString();
                    dr["Remark"] = dtSalary.Rows[i]["Remark"].ToString();

                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
        ///获取要发生工资的人员
        public DataTable getSalaryPersForSy(Hashtable ht)
        {
            DataTable dt = new DataTable();

            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
            // The staging procedure's negative code becomes an exception carrying its summary; on
            // success the table it filled is returned.
            Base.ReturnCode rs = DataSource.RunProc("HR_Salary_ExpSalaryForSY", pl, dt);
            if (rs.Code < 0) throw new Exception(rs.Summary);
            pl.clareParameters();
            return dt;
        }
        ///修改工资中的重名行数据为先前历史数据（避免直接删除重复的行）
        public int UpdateRepeatUser(string UserID, string ID)
        {
            // Repoints one staging row to another UserID; both strings are sent as BigInt
            // parameters, so they must hold whole numbers. The method returns only the Execute
            // code.
            string strSql = @"Update HR_SalaryTotalTempForSY Set UserID=@UserID
                WHERE ID=@ID";
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            Base.ReturnCode rc = DataSource.Execute(strSql, pl);
            return rc.Code;
        }

        ///导入到工资表中
        public Base.ReturnCode SaveSalarySY(Hashtable ht)
        {
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, COSystemLib.Ado.SystemUsers.UserID.ToString());
            // A negative code from the transfer procedure throws with its summary, so callers only
            // receive a ReturnCode for runs that did not fail.
            Base.ReturnCode rc = DataSource.RunProc("Wygl_System_TransDataForWyglSalarySY", pl);
            if (rc.Code < 0) throw new Exception(rc.Summary);
            pl.clareParameters();
            return rc;
        }

        ///查询重名的数据
        public DataTable QuerySalarySY(string UserState)
        {
            string strSql = @"SELECT A.*,CONVERT(VARCHAR(20),B.Workdate,23) AS Workdate,B.Post,B.Business,
                            P1.ParamValueName AS PostName,P2.ParamValueName AS Businessname,
                            CASE WHEN ISNULL(A.PostTitle,'')='' THEN ISNULL(B.PostTitle,'') ELSE ISNULL(A.PostTitle,'') END PostTitleName,
                            CASE WHEN A.UserState=1 THEN '不存在' WHEN A.UserState=2 THEN '正常' WHEN  A.UserState=3 THEN '重名'
                                WHEN  A.UserState=4 THEN '导入数据重复' END AS UserStateName
                            FROM HR_SalaryTotalTempForSY A WITH(NOLOCK)
                            LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID
                            LEFT JOIN dbo.System_ParamValue P1 WITH(NOLOCK) ON B.Post = P1.ParamValue AND P1.ParamTypeID='30'
                            LEFT JOIN dbo.System_ParamValue P2 WITH(NOLOCK) ON B.Business = P2.ParamValue AND P2.ParamTypeID='10400501'
                            WHERE A.CreateUserID=@UserID ";
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, COSystemLib.Ado.SystemUsers.UserID.ToString());
            // UserState must not be null, because Length is read. A non-empty list such as "2,3"
            // keeps only those states and must fit the VarChar(20) parameter; an empty string
            // lists every staging row of the current user.
            if (UserState.Length > 0)
            {
                strSql += " And A.UserState in (SELECT F1 FROM dbo.f_splitstr(@UserState,','))";
                pl.addParameter("@UserState", SqlDbType.VarChar, 20, UserState);
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        ///查询是否有未导入数据
        public string QuerySalarySY(string PayMonth,string DepartmentID)
        {
            string strReturn = "";
            // Counts the current user's staging rows per UserState. Aggregates without GROUP BY
            // always return one row, so the else branch is not reached on success; with no staging
            // rows the SUMs are NULL and each count turns into an empty string, giving "&&&&"
            // instead of "0&0&0&0&".
            string strSql = @"SELECT SUM(CASE WHEN A.UserState=1 THEN 1 ELSE 0 END) AS NotExists,SUM(CASE WHEN A.UserState=2 THEN 1 ELSE 0 END) AS Nomal,
                            SUM(CASE WHEN A.UserState=3 THEN 1 ELSE 0 END) AS Repeat,SUM(CASE WHEN  A.UserState=4 THEN 1 ELSE 0 END) AS ExcelRepeat
                            FROM HR_SalaryTotalTempForSY A WITH(NOLOCK)
                            WHERE A.CreateUserID=@UserID ";
            DataTable dt = new DataTable();
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, COSystemLib.Ado.SystemUsers.UserID.ToString());
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                // The order of the counts is Repeat, Nomal, NotExists, ExcelRepeat, with each
                // followed by "&", and the not-sent count is appended last. Counts 2, 10, 1, 0 and
                // 3 give "2&10&1&0&3&", so callers split on "&" and read fixed positions.
                strReturn += dt.Rows[0]["Repeat"].ToString() + "&";
                strReturn += dt.Rows[0]["Nomal"].ToString() + "&";
                strReturn += dt.Rows[0]["NotExists"].ToString() + "&";
                strReturn += dt.Rows[0]["ExcelRepeat"].ToString() + "&";
            }
            else
            {
                strReturn = "0&0&0&0&";
            }

            string strSqlNotSend;
            // PayMonth must be yyyyMM text: '01' is appended to build @PayDate, and @CloseMonth is
            // year*100+month, so year Y and month 3 give Y*100+3. HR_MonthClosing_GetDate returns
            // the period bounds. The count covers users of the department with IsSalary = 1 and
            // IsDifficulty 1 or 2 hired by @EndDate, or 3 hired by @EndDate with Children on or
            // after @BeginDate, that have no staging row of the current user.
            strSqlNotSend = @"DECLARE @BeginDate varchar(20),
		                    @EndDate	varchar(20),
		                    @PayDate DateTime,
		                    @CloseMonth	INT
                    Select @PayDate=Convert(DateTime,@PayMonth+'01')
                    Select @CloseMonth=Year(@PayDate)*100+Month(@PayDate)
                    --获取账期
                    exec HR_MonthClosing_GetDate @Month=@CloseMonth,@BeginDate=@BeginDate output,@EndDate=@EndDate OUTPUT

                    SELECT COUNT(*) NotSend
	                    FROM(
	                    Select Distinct A.UserID,A.DepartmentID From (
					                    Select U.UserID,U.DepartmentID
						                    From System_Users U
							                    Where U.IsDifficulty IN(1,2) 
							                    And U.IsSalary=1
							                    And U.WorkDate<=@EndDate
							                    AND U.DepartmentID=@DepartmentID
					                    Union
					                    Select U.UserID,U.DepartmentID
						                    From System_Users U
							                    Where U.IsDifficulty =3 
							                    And U.IsSalary=1
							                    And U.WorkDate<=@EndDate
							                    And U.Children>=@BeginDate		
							                    AND U.DepartmentID=@DepartmentID			
				                    ) A ) B 
                    WHERE B.UserID NOT IN(
		                    SELECT A.UserID FROM HR_SalaryTotalTempForSY A
		                    WHERE CreateUserID='" + COSystemLib.Ado.SystemUsers.UserID.ToString() + @"' AND A.UserID Is Not Null)";

            Base.ParameterList plNotSend = new Base.ParameterList();
            plNotSend.addParameter("@PayMonth", SqlDbType.VarChar, 20, PayMonth);
            plNotSend.addParameter("@DepartmentID", SqlDbType.VarChar, 50, DepartmentID);
            DataTable dtNotSend = new DataTable();
            DataSource.Query(strSqlNotSend, plNotSend, dtNotSend);
            if (dtNotSend.Rows.Count > 0)
            {
                // A COUNT(*) query always returns one row, so this appends the not-sent count; the
                // else branch only guards an empty result.
                strReturn += dtNotSend.Rows[0]["NotSend"].ToString() + "&";
            }
            else
            {
                strReturn += "0&";
            }
            return strReturn;
        }

        /// <summary>
        /// 查询某次发放的人员统计
        /// </summary>
        /// <returns></returns>
        public DataTable QuerySalaryUsersStatistics(string CAID)
        {
            DataTable dt = new DataTable();
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 2000, Ado.SystemUsers.UserID);
            pl.addParameter("@CAID", SqlDbType.VarChar, 2000, CAID);
            // Passes the CAID and acting user as text; the procedure's return code is dropped and
            // only its table comes back.
            DataSource.RunProc("HR_Salary_SalaryUserStatistics", pl, dt);
            return dt;
        }

        ///再次导出最后一次的
        public Base.ReturnCode ExpSalaryUser(Hashtable ht)
        {
            Base.ReturnCode rs = new Base.ReturnCode();
            Base.ParameterList pl = Base.PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, COSystemLib.Ado.SystemUsers.UserID);
            // Runs the procedure without a result table, so the ReturnCode is the only outcome the
            // caller sees.
            rs = DataSource.RunProc("HR_Salary_SalaryUserAgainExp", pl);
           return rs;
        }

        ///<summary>
        ///获取个人密码
        ///</summary>
        public DataTable QueryPersonPass()
        {
            // Returns the current user's 'SalaryPersonPass' setting rows from System_UserSetting;
            // an empty table means none has been saved yet.
            string strSql = @"SELECT * FROM dbo.System_UserSetting Where UserID=@UserID AND SettingName='SalaryPersonPass'";
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 20, COSystemLib.Ado.SystemUsers.UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        ///<summary>
        ///保存密码
        ///</summary>
        public Base.ReturnCode SavePass(string NewPass)
        {
            // Updates the existing 'SalaryPersonPass' row for the current user, refreshing
            // LastDate, or inserts a new one with CreateDate and LastDate set to GETDATE().
            // SettingValue is written from @NewPass.
            string strSql = @"IF EXISTS(SELECT 1 FROM dbo.System_UserSetting WITH(NOLOCK) WHERE UserID=@UserID AND SettingName='SalaryPersonPass')
                            BEGIN
	                            UPDATE System_UserSetting SET SettingValue=@NewPass,LastDate=GETDATE()
	                            WHERE UserID=@UserID AND SettingName='SalaryPersonPass'
                            END
                            ELSE
                            BEGIN
	                            INSERT INTO System_UserSetting(UserID,SettingName,SettingValue,CreateDate,LastDate)
	                            SELECT @UserID,'SalaryPersonPass',@NewPass,GETDATE(),GETDATE()
                            END";
            Base.ParameterList pl = new Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar,20, COSystemLib.Ado.SystemUsers.UserID.ToString());
            pl.addParameter("@NewPass", SqlDbType.VarChar,200, NewPass);
            Base.ReturnCode rs = new Base.ReturnCode();
            rs = DataSource.Execute(strSql, pl);
            return rs;
        }	
    }
}
