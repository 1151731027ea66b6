/*
 * Builds and runs SQL Server queries over employee records in System_Users and returns the results
 * as DataTables through COSystemLib.DataSource. The queries join System_ParamValue and
 * System_Department to add readable names for post, business, salary level, status and similar
 * codes. Saved roster searches live in HR_UserRosterSearch and are read, added and deleted by
 * owner or ID. Record codes and certificate names are produced by scanning existing values for the
 * first free number or the next number. Many methods read the logged-in user's ID from
 * SystemUsers.UserID or the ASP.NET session, so they expect a live request, and OrderByType caches
 * one setting that picks the roster sort order.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using System.Data;
    using System.Collections;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using System.Web;
    using COSystemLib;
    using COSystemLib.Log;

    /// <summary>
    /// Built on BusinessBase for the System_Users table: the constructor passes that table to the
    /// base, and findByConditions relies on the inherited submit to run its query.
    /// </summary>
    public class FindUsers : COSystemLib.BusinessBase
    {
        //绩效年限和工龄排序类型
        private static int _OrderByType = -1;
        /// <summary>
        /// Reads system parameter 10400520 (default "1") through SystemParamValue the first time it
        /// is asked for and keeps the converted value in the static field. Every instance in the
        /// process shares that value, and nothing in this class clears the cache, so later changes
        /// to the parameter are not seen. A value of 1 makes QuerySmart and Query(string) sort by
        /// A.OrderID first; any other value sorts by department order first.
        /// </summary>
        public static int OrderByType
        {
            get
            {
                // The field starts at -1 to mean "not yet loaded"; because the test is >= 0, a
                // parameter that converts to a negative number is read from the database again on
                // every access.
                if (_OrderByType >= 0)
                    return _OrderByType;
                _OrderByType  = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("10400520", "1"));
                return _OrderByType;
            }
        }
        /// <summary>
        /// 用于花名册查询器
        /// </summary>
        public FindUsers()
            : base(COSystemLib.Ado.SystemTable.System_Users)
        {
        }

        /// <summary>
        // 查询器查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable FindUserRosterSearchs(string UserID)
        {
            //查询花名册
            string strSql = " SELECT ID,UserID,SearchName,Condition,CreateTime FROM  HR_UserRosterSearch WHERE 1=1 ";

            // The filter is added only when a value is given: a null or empty UserID leaves the
            // WHERE 1=1 clause bare, and every user's saved searches are returned.
            ParameterList pl = new ParameterList();
            if (UserID != null && UserID != "")
            {
                strSql = strSql + " and UserID =@UserID  \n";
                pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            }

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, pl, dt);
            return dt;

        }

        /// <summary>
        /// 根据当前用户查询器查询
        /// </summary>
        /// <returns></returns>
        public DataTable FindUserRosterSearchs()
        {
            // Renames ID, SearchName and Condition to ParamValueID, ParamValueName and ParamValue,
            // the same column names System_ParamValue uses in the joins elsewhere in this class,
            // so the saved searches come back in the shape of a parameter-value list.
            string strSql = " SELECT ID  AS ParamValueID ,UserID,SearchName AS ParamValueName,Condition AS ParamValue,CreateTime FROM  HR_UserRosterSearch WHERE 1=1 ";
            // Unlike the overload above, this one always filters, taking the owner from the
            // logged-in user's SystemUsers.UserID, which is written straight into the SQL text.
            strSql = strSql + " and UserID =" + COSystemLib.Ado.SystemUsers.UserID + "  \n";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable FindUserRosterSearchsByID(long ID)
        {
            // Uses the same aliases as the current-user overload, except that Condition keeps its
            // own name; the row is picked by ID alone.
            string strSql = " SELECT ID  AS ParamValueID ,UserID,SearchName AS ParamValueName,Condition ,CreateTime FROM  HR_UserRosterSearch WHERE 1=1 ";
            // ID is a long, so concatenating it can only put digits and a possible minus sign into
            // the statement.
            strSql = strSql + " and ID =" + ID + "  \n";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;

        }

        /// <summary>
        ///  查询器删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode DelNew(long ID)
        {
            // The ReturnCode built here is replaced by whatever Execute returns, so the caller
            // sees Execute's outcome for the DELETE; an ID with no matching row gets no special
            // handling here.
            ReturnCode rc = new ReturnCode();
            string strSql =
            "DELETE FROM  HR_UserRosterSearch \n " +
            "Where ID = " + ID + " \n";
            rc = COSystemLib.DataSource.Execute(strSql, null);
            return rc;
        }
        /// <summary>
        /// Passes the logged-in user, the search name and its condition text to the stored
        /// procedure HR_UserRosterSearch_Query and returns the first table it yields; indexing
        /// Tables[0] throws if the procedure produces no result set.
        /// </summary>
        public DataTable AddUserRosterSearchs(string SearchName, string Condition)
        {
            // The keys are written with the '@' prefix of SQL parameter names before Hashtable2Pl
            // builds the ParameterList from them.
            Hashtable htCon = new Hashtable();
            htCon.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            htCon.Add("@SearchName", SearchName);
            htCon.Add("@Condition", Condition);
            ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2Pl(htCon);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("HR_UserRosterSearch_Query", pl, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 临时工花名册查询
        /// </summary>
        /// <param name="departmentId">部门</param>
        /// <param name="postId">岗位</param>
        /// <param name="userName">姓名</param>
        /// <returns>查询数据集</returns>
        public DataTable find(string UserID, string departmentId, string postId, string userName, string rules, string limitDepartmentIds)
        {
            //查询花名册
            string strSql = " SELECT A.*,CASE WHEN UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS 'StatusName' , " +
                            " b.paramvalueName as postname,b.orderId,c.paramvalueName as worktypename, f.paramvalueName as BusinessName , g.paramvalueName as SalaryLevelName , " +
                            " case when a.isDifficulty in (1,2,3) then d.paramvalueName else '新进'  end as isDifficultyName,e.departmentName , " +
                            " case when a.WorkCheckRules=0 then '按行政班次考勤' when a.WorkCheckRules=1 then '按排班班次考勤' end as WorkCheckRulesName " +
                            " FROM System_Users A WITH(NOLOCK) " +
                            " left join system_paramvalue b WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = 30 " +
                            " left join system_paramvalue c on a.worktype = c.paramvalue and c.paramtypeid = 28 " +
                            " left join system_paramvalue d on a.isDifficulty = d.paramvalue and d.paramtypeid = 31 " +
                            " left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' " +
                            " left join system_department e on a.departmentid = e.departmentid " +
                            " left join system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' " +
                            " where 1=1 and a.isDifficulty IN(1,2,3) \n";
            // Each optional filter is appended only when it is given. "0" means no filter for
            // departmentId, limitDepartmentIds and postId, while an empty string means the same
            // for rules and userName. The base query already keeps only rows whose isDifficulty is
            // 1, 2 or 3.
            ParameterList pl = new ParameterList();
            if (departmentId != null && !departmentId.Equals("0"))
            {
                strSql = strSql + " and A.DepartmentID =@departmentId  \n";
                pl.addParameter("@departmentId", SqlDbType.VarChar, 0, departmentId);
            }

            // A comma list such as "3,'7',,9" becomes
            // "@limitDepartmentId0,@limitDepartmentId1,@limitDepartmentId2", with the values 3, 7
            // and 9 added to the same ParameterList, so the IN list holds only parameter names.
            if (limitDepartmentIds != null && !limitDepartmentIds.Equals("0"))
            {
                strSql = strSql + " and A.DepartmentID in (" + InParameters(pl, "@limitDepartmentId", limitDepartmentIds) + ")  \n";
            }

            if (postId != null && !postId.Equals("0"))
            {
                strSql = strSql + " and A.post =@postId  \n";
                pl.addParameter("@postId", SqlDbType.VarChar, 0, postId);
            }

            if (rules != null && !rules.Equals(""))
            {
                // The "@rule" prefix differs from "@limitDepartmentId", so the numbered names from
                // the two lists cannot collide in the one ParameterList.
                strSql = strSql + " and A.workcheckrules in (" + InParameters(pl, "@rule", rules) + ")  \n";
            }

            if (userName != null && !userName.Equals(""))
            {
                // The '%' wildcards are concatenated around the parameter inside SQL, which gives
                // a substring match; a '%' or '_' typed in userName still acts as a LIKE wildcard.
                strSql = strSql + " and a.userName like '%' + @userName + '%'  \n";
                pl.addParameter("@userName", SqlDbType.VarChar, 0, userName);
            }



            DataTable dtFind = new DataTable();
            COSystemLib.DataSource.Query(strSql, pl, dtFind);

            return dtFind;
        }

        private static string InParameters(ParameterList pl, string name, string values)
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (string item in values.Split(','))
            {
                string value = item.Trim().Trim('\'').Trim();
                if (value.Length == 0) continue;
                // Counting with names.Count instead of the loop position keeps the suffixes dense,
                // so a skipped blank item leaves no gap: the third kept item always gets suffix 2.
                string parameterName = name + names.Count;
                pl.addParameter(parameterName, SqlDbType.VarChar, 0, value);
                names.Add(parameterName);
            }
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// Splits and trims like InParameters, but returns quoted SQL literals for statements built
        /// without a ParameterList, doubling any single quote left inside a value. For example, "1,
        /// '2',x'y" gives "'1','2','x''y'".
        /// </summary>
        private static string InLiterals(string values)
        {
            System.Collections.Generic.List<string> literals = new System.Collections.Generic.List<string>();
            foreach (string item in values.Split(','))
            {
                string value = item.Trim().Trim('\'').Trim();
                if (value.Length == 0) continue;
                literals.Add("'" + value.Replace("'", "''") + "'");
            }
            return string.Join(",", literals.ToArray());
        }
        /// <summary>
        /// Returns users in departments the logged-in user has rights to, through the inner join on
        /// System_UserDepartmentRight keyed by SystemUsers.UserID. Unlike Query(string), it adds no
        /// isDifficulty limit, so rows are not restricted by isDifficulty unless Condition does it.
        /// </summary>
        public DataTable QuerySmart(string Condition)
        {
            string strSql = "SELECT A.*,\n" +
                            "D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,  CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,  "
                          + "case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,h.ParamValueName as GradeLevelName, m.ParamValueName as userTypeName \n "
                          + "FROM " + SystemTable.System_Users + " A WITH(NOLOCK) \n"
                          + "Inner Join System_UserDepartmentRight DR WITH(NOLOCK)  ON DR.UserID=" + COSystemLib.Ado.SystemUsers.UserID + " And DR.DepartmentID=A.DepartmentID \n"
                          + "LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n"
                          + "Left join System_ParamValue P on A.Post = P.ParamValue and P.ParamTypeId='30' \n"
                          + "left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                          + "left join system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                           + "left join system_paramvalue s on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \n"
                           + "left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = 10405009 \n"
                           + "left join system_paramvalue h on a.GradeLevel = h.paramvalue and h.paramtypeid = 1040051170 \n";
            strSql += "WHERE 1=1 ";

            // Condition is pasted in as SQL text right after WHERE 1=1, so it has to begin with
            // AND; a null or empty value leaves the department-rights join as the only filter.
            if (!string.IsNullOrEmpty(Condition)) { strSql += Condition; }
            // With OrderByType 1, the user's own OrderID decides first and department OrderStr
            // only breaks ties. Otherwise department, post, business and salary-level order come
            // first. A.workDate is the last key either way.
            if (OrderByType == 1)
                strSql += "  ORDER BY A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate";
            else
                strSql += "  ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 用于花名册查询
        /// </summary>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            // Fills in the logged-in user's ID only when the caller left @UserID out, and does so
            // by adding to the caller's own Hashtable, which holds the key afterwards. A key that
            // is present with a null value also reads as null here, and Hashtable.Add then throws
            // because the key already exists.
            if (ht["@UserID"] == null) ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("System_Users_Query", pl, dt);
            return dt;
        }

        /// <summary>
        /// 用于用户临时会话信息查询
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryForUser(Hashtable ht)
        {
            // Defaults @UserID the same way as Query(Hashtable), but runs
            // System_Users_QueryForUserInfo instead.
            if (ht["@UserID"] == null) ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("System_Users_QueryForUserInfo", pl, dt);
            return dt;
        }
        /// <summary>
        /// 用于辞退员工查询
        /// </summary>
        /// <returns></returns>
        public DataTable QueryFire(Hashtable ht)
        {
            if (ht["@UserID"] == null) ht.Add("@UserID", COSystemLib.Ado.SystemUsers.UserID);
            // Adds @IsFirelist = "1" for the same procedure that Query(Hashtable) uses;
            // Hashtable.Add throws if the caller already put @IsFirelist in the table, so callers
            // leave it out.
            ht.Add("@IsFirelist", "1");
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("System_Users_Query", pl, dt);
            return dt;
        }
        /// <summary>
        /// 用于花名册查询
        /// </summary>
        /// <returns></returns>
        public DataTable Query(string condition)
        {
            // The left join to HR_ChangeDetail_View returns one row per matching view row, so a
            // user with several rows there appears several times in the result.
            string sql = "SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,  CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,  "
                + "case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName, D.OrderStr,P.OrderId,f.OrderID,g.OrderID, \n "
                + "m.ParamValueName as userTypeName, \n "
                + "cd.DimissionReasonID,cd.DimissionReason \n "
                + "FROM " + SystemTable.System_Users + " A WITH(NOLOCK) \n "
                + "LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n"
                + "Left join System_ParamValue P on A.Post = P.ParamValue and P.ParamTypeId='30' \n"
                + "left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                + "left join system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                + "left join system_paramvalue s on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \n"
                + "left join system_paramvalue m on a.userType = m.paramvalue and m.paramtypeid = 10405009 \n"
                + "left join HR_ChangeDetail_View cd on cd.UserId = A.UserID \n";

            // The session value is stripped of single quotes and passed through FormatIN, but the
            // result is only tested for emptiness. When the session holds ManageDepartmentsID,
            // rows are limited to the departments in the user's System_UserDepartmentRight; when
            // it is missing, no department limit is added. HttpContext.Current must be non-null,
            // so this runs only within a web request.
            string sManageDepartments = System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null
                                         ? PublicFuction.FormatIN(System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Replace("'", ""))
                                         : string.Empty;

            if (!string.IsNullOrEmpty(sManageDepartments))
            {
                // The join must be appended before the WHERE keyword added next; appending it
                // afterwards would put a JOIN inside the WHERE clause and break the statement.
                sql += string.Format(" Inner Join System_UserDepartmentRight DR WITH(NOLOCK) On DR.UserID={0} And DR.DepartmentID=A.DepartmentID ", COSystemLib.Ado.SystemUsers.UserID);
            }

            sql += " WHERE 1=1 ";

            // A non-null condition is pasted in after WHERE 1=1 and must begin with AND. The
            // isDifficulty limit appended after it always applies, so rows with other values, such
            // as 0, are excluded.
            if (condition != null) { sql = sql + condition + "\n"; }
            sql += " And A.isDifficulty IN(-1,1,2,3) \n";
            if (OrderByType == 1)
                sql += "  ORDER BY A.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.workDate";
            else
                sql += "  ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Builds one SELECT from many optional filters and hands it to the inherited submit with
        /// OperatorType.select, returning the int that submit gives back rather than the rows
        /// themselves.
        /// </summary>
        public int findByConditions(string UserID, string condition, string departmentId, string beginDate, string endDate, string userName, string postTitle, string isDifficulty)
        {
            // The statement written here ends with the joins and has no WHERE keyword. Every
            // filter added afterwards begins with "and", so the text passed as condition is what
            // opens the WHERE clause.
            String strSql = " SELECT \r\n                A.*,\r\n                CASE WHEN UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS 'StatusName' , \r\n                b.paramvalueName as postname,b.orderId,c.paramvalueName as worktypename, f.paramvalueName as BusinessName , g.paramvalueName as SalaryLevelName ,\r\n                case when a.isDifficulty in (1,2,3) then d.paramvalueName else '新进'  end as isDifficultyName,e.departmentName ,e.AncestorName As DepartmentNameL,\r\n                case when a.WorkCheckRules=0 then '按行政班次考勤' when a.WorkCheckRules=1 then '按排班班次考勤' end as WorkCheckRules \r\n                FROM System_Users A WITH(NOLOCK)\r\n                left join System_Department dd WITH(NOLOCK) on a.DepartmentID = dd.DepartmentID \r\n                 left join system_paramvalue b WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = 30 \r\n                 left join system_paramvalue c WITH(NOLOCK) on a.worktype = c.paramvalue and c.paramtypeid = 28\r\n                 left join system_paramvalue d WITH(NOLOCK) on a.isDifficulty = d.paramvalue and d.paramtypeid = 31 \r\n                 left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \r\n                 left join system_department e WITH(NOLOCK) on a.departmentid = e.departmentid \r\n                 left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' ";
            // As in Query(string), only the presence of ManageDepartmentsID in the session decides
            // whether the department-rights join is added.
            string sManageDepartments = System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null
                                         ? PublicFuction.FormatIN(System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Replace("'", ""))
                                         : string.Empty;

            if (!string.IsNullOrEmpty(sManageDepartments))
            {
                strSql += string.Format(" Inner Join System_UserDepartmentRight DR WITH(NOLOCK) On DR.UserID={0} And DR.DepartmentID=A.DepartmentID ", COSystemLib.Ado.SystemUsers.UserID);
            }
            if (condition != null) { strSql = strSql + condition + "\n"; }
            if (departmentId != null && departmentId != "" && departmentId != "0")
            {
                // A comma after the first character marks a list: each ID becomes a quoted literal
                // through InLiterals, and users match by primary department or by a
                // System_UserDepartment row. A single ID goes through CNullToInt64, so only a
                // number enters the text. It then matches every department d1 whose
                // AncestorID+DepartmentID+'|' begins with the chosen one's
                // AncestorID+DepartmentID+'|'. Because '%' can match nothing, the chosen
                // department itself is included along with those beneath it, again through both
                // the primary and the extra-department paths.
                if (departmentId.IndexOf(",")>0)
                {
                    strSql += string.Format(" and A.UserID IN(  \r\nSelect A.UserID From System_Users A WITH(NOLOCK) Where A.DepartmentID In ({0})\r\n                    Union \r\nSelect UserID From System_UserDepartment WITH(NOLOCK) Where DepartmentID In ({0}) \r\n)  ", InLiterals(departmentId));
                }
                else
                {
                    //按人员归属查看下属人员
                    strSql += string.Format(" and A.UserID IN(  \r\nSelect UserID From  System_Users A WITH(NOLOCK) Where A.DepartmentID IN(                \r\n    Select \r\n    d1.DepartmentID \r\n    From System_department d WITH(NOLOCK)\r\n    left join System_department d1 WITH(NOLOCK) on d1.AncestorID+d1.departmentid+'|' like d.AncestorID+d.DepartmentID+'|%'\r\n    where d.DepartmentID={0} \r\n    )\r\nUnion\r\nSelect UserID From System_UserDepartment WITH(NOLOCK) Where DepartmentID IN(                    \r\n    Select \r\n    d1.DepartmentID \r\n    From System_department d WITH(NOLOCK)\r\n    left join System_department d1 WITH(NOLOCK) on d1.AncestorID+d1.departmentid+'|' like d.AncestorID+d.DepartmentID+'|%'\r\n    where d.DepartmentID={0} \r\n)\r\n) ", PublicFuction.CNullToInt64(departmentId));
                }
            }
            if (beginDate != null && beginDate != "")
            {
                // Dates go in as quoted literals with single quotes doubled, and SQL Server's own
                // conversion rules apply when they are compared with workDate; both bounds are
                // inclusive.
                strSql = strSql + " and a.workDate >='" + beginDate.Replace("'", "''") + "'   \n";
            }
            if (endDate != null && endDate != "")
            {
                strSql = strSql + " and a.workDate <='" + endDate.Replace("'", "''") + "'   \n";
            }
            if (userName != null && userName != "")
            {
                // Gives a substring match on userName; doubling single quotes keeps a name that
                // contains a quote inside the literal, and postTitle below works the same way.
                strSql = strSql + " and a.userName like '%" + userName.Replace("'", "''") + "%'  \n";
            }
            if (postTitle != null && postTitle != "")
            {
                strSql = strSql + " and a.postTitle like '%" + postTitle.Replace("'", "''") + "%'  \n";
            }
            // isDifficulty must not be null, since Equals is called on it. An empty string applies
            // the default set -1, 1, 2, 3; otherwise a list such as "1,2" becomes IN ( '1','2' )
            // through InLiterals.
            if (!isDifficulty.Equals(""))
            {
                strSql = strSql + " AND (a.isDifficulty in ( " + InLiterals(isDifficulty) + " ) )\n";
            }
            else
            {
                strSql += " And A.isDifficulty IN(-1,1,2,3) \n";
            }
            // The sort keys are the dd department order, then post, business and salary-level
            // order, then the user's own OrderID and workDate; OrderByType is not consulted here.
            strSql += " ORDER BY dd.OrderStr,b.orderId,f.OrderID,g.OrderID,A.OrderID,a.workDate \n";

            return submit(strSql, OperatorType.select);
        }
        /// <summary>
        /// Reads one user by ID with department, post, business, salary-level and education-level
        /// names. UserID is a long, so concatenation can only put a number into the WHERE clause,
        /// and an unknown ID gives an empty table.
        /// </summary>
        public DataTable Query(long UserID)
        {
            string strSql = "Select A.*,\n"
                              + "d.DepartmentName,D.AncestorName,b.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName, e.ParamValueName EduLevelName From " + SystemTable.System_Users + " A WITH(NOLOCK) \n"
                              + "left join system_department d WITH(NOLOCK) on a.departmentid = d.departmentid \n"
                              + "left join system_paramvalue b WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = '30' \n"
                              + "left join system_paramvalue c WITH(NOLOCK) on a.worktype = c.paramvalue and c.paramtypeid = '28' \n"
                              + "left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                              + "left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                              + "left join system_paramvalue e WITH(NOLOCK) on a.eduLevel = e.paramvalue and e.paramtypeid = '5' \n"
                              + "Where A.UserID=" + UserID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 取最后的调薪时间
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable LastBusiness(long UserID)
        {
            // Returns the newest HR_ChangeDetail row for the user, by highest ID, among rows where
            // NowBusiness differs from NewBusiness (nulls counted as 0) or where TypeID is 6. The
            // UNION of IDs feeds the EXISTS test, and Top 1 with ORDER BY ID DESC keeps one row.
            // With no such row, the table is empty.
            string sql = "Select Top 1 A.* From HR_ChangeDetail A Where Exists(\n" +
                         "Select 1 From (\n" +
                         "Select A.ID From HR_ChangeDetail A WITH(NOLOCK) \n" +
                         "Where IsNull(A.NowBusiness,0)<>IsNull(A.NewBusiness,0) And A.UserID=@UserID \n" +
                         "Union \n" +
                         "Select A.ID From HR_ChangeDetail A WITH(NOLOCK) Where TypeID=6 And A.UserID=@UserID \n" +
                         ") B Where B.ID=A.ID ) \n" +
                         "Order By ID Desc ";

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 绩效年限权限判断
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool IsBusinessRight(long UserID)
        {
            // Placeholder {0} is the user being checked and {1} is the logged-in user. A row
            // exists only when the logged-in user has a System_UserBusinessRight entry for the
            // checked user's Business value, so an unknown user or a null Business gives false.
            string sql = string.Format("Select 1 From System_Users A WITH(NOLOCK) \n" +
                                       "Inner Join System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID={1} And UB.BusinessID=A.Business \n" +
                                       "Where A.UserID={0}"
                                       , UserID, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);

            return dt.Rows.Count > 0;
        }
        /// <summary>
        /// 取工龄
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string GetWorkYear(long UserID)
        {
            // Reads a SQL expression stored as the ParamValue of type 10400516, ID 1, and runs it
            // with EXEC as the column list of a SELECT over the user's System_Users row. The first
            // column is returned as text, or an empty string when no row comes back. UserID is
            // written into the EXEC text because the dynamic batch cannot see variables from the
            // outer batch.
            string sql = "Declare @Express varchar(max) \n" +
                        "  Select @Express=ParamValue From System_ParamValue Where ParamTypeID='10400516' And ParamValueID=1 Exec('Select '+@Express+' From " + SystemTable.System_Users + " WITH(NOLOCK) Where UserID=" + UserID + "') ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return string.Empty;
        }
        /// <summary>
        /// 流水号
        /// </summary>
        /// <param name="sdepartmentId"></param>
        /// <returns></returns>
        public string GetRecordCode(string sdepartmentId)
        {
            SystemParamValue paramValue = new SystemParamValue();
            // When parameter 10400530 (default "1") is "0", numbering is switched off, and an
            // empty string is returned without a query.
            if (paramValue.getParamValue("10400530", "1") == "0")
            {
                return string.Empty;
            }
            else
            {
                // The batch looks up the department's deptAbbreviation, then checks whether any
                // user's RecordCode starts with it. If none does, it returns one row with
                // RecordCode 0; otherwise it returns every matching RecordCode in text order, each
                // beside the abbreviation. If the department has no abbreviation, '' + NULL + '%'
                // is NULL, so nothing matches and the single-row branch runs.
                string sql = @"Declare @Abbreviation varchar(max) ,@newAbbreviation varchar(max),@RecoreCode varchar(500)
                 Select @Abbreviation=deptAbbreviation From " + SystemTable.System_Department +
                             @" WITH(NOLOCK) Where DepartmentID=@sdepartmentId 
                 Select Top 1 @RecoreCode=RecordCode From " + SystemTable.System_Users +
                             @" WITH(NOLOCK) Where RecordCode like '' + @Abbreviation + '%' order by RecordCode
                 if( IsNull(@RecoreCode,'-1') IN('-1') )
                 begin 
                     Select @Abbreviation as deptAbbreviation ,0 as RecordCode
                 end
                 Else                
                 begin
                     Select @Abbreviation as deptAbbreviation,ISNULL(RecordCode,'0') RecordCode  From " + SystemTable.System_Users +
                             @" WITH(NOLOCK) Where RecordCode like '' + @Abbreviation + '%' order by RecordCode 
                 end 
                ";
                ParameterList pl = new ParameterList();
                pl.addParameter("@sdepartmentId", SqlDbType.Int, 0, sdepartmentId);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, pl, dt);
                if (dt.Rows.Count > 0)
                {

                    // One row holding "0" means no code with this prefix exists yet, so numbering
                    // starts at 001: abbreviation "AB" gives "AB001". With a null abbreviation,
                    // ToString gives an empty string, and the result is "001".
                    if (dt.Rows.Count == 1 && dt.Rows[0]["RecordCode"].ToString() == "0")
                    {
                        return dt.Rows[0]["deptAbbreviation"].ToString() + "001";
                    }
                    else
                    {
                        int s_recordcode = 0;
                        int s_count = 0;
                        int exit_flag = 0;
                        

                                // Tries the numbers 1 to 10000 in order and returns the first
                                // whose code, the abbreviation plus GetCodeFormat(n, 3), equals no
                                // returned RecordCode. Gaps are therefore filled before higher
                                // numbers: if the codes for 1 and 2 exist and the one for 3 does
                                // not, the code for 3 is returned. Matching is exact string
                                // equality, so a code written in another format never counts as
                                // taken.
                                for (s_recordcode = 1; s_recordcode <= 10000; s_recordcode++)
                                {
                                    for (s_count = 1; s_count <= dt.Rows.Count; s_count++)
                                    {
                                        // Blank codes are skipped rather than compared with the
                                        // candidate.
                                        if (dt.Rows[s_count - 1]["RecordCode"].ToString() == "")
                                        {
                                            continue;
                                        }
                                        if (dt.Rows[s_count - 1]["RecordCode"].ToString() == dt.Rows[0]["deptAbbreviation"].ToString() + PublicFuction.GetCodeFormat(s_recordcode, 3))
                                        {
                                            exit_flag = 1;
                                            break;
                                        }
                                    }
                                    // exit_flag marks that the current candidate was found in the
                                    // list. It is reset so the next candidate starts unmarked, and
                                    // only a candidate that stays unmarked is returned.
                                    if (exit_flag == 1)
                                    {
                                        exit_flag = 0;
                                    }
                                    else
                                    {
                                        return dt.Rows[0]["deptAbbreviation"].ToString() + PublicFuction.GetCodeFormat(s_recordcode, 3);
                                    }
                                }
                        // Reached only when every number from 1 to 10000 is already taken.
                        return string.Empty;
                    }

                }
                else return string.Empty;
            }
        }
        /// <summary>
        ///  自编码查重
        /// </summary>
        /// <param name="RecordCode"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string CheckRecordCode(string RecordCode, string UserID)
        {
            // Counts users other than UserID that already hold RecordCode and returns the count as
            // text, so "0" means the code is free; null arguments are sent as empty strings.
            // COUNT(*) always yields one row, so Rows[0] always exists.
            string sql = " Select count(*) CntSum From " + SystemTable.System_Users + " WITH(NOLOCK) Where RecordCode=@RecordCode" +
                         " and UserID <> @UserID \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RecordCode", SqlDbType.VarChar, 200, RecordCode ?? string.Empty);
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID ?? string.Empty);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt.Rows[0]["CntSum"].ToString();
        }
        /// <summary>
        /// 部门壳头
        /// </summary>
        /// <param name="sdepartmentId"></param>
        /// <returns></returns>
        public string GetdeptAbb(string sdepartmentId)
        {
            // Returns the department's deptAbbreviation, or an empty string both when the
            // department is missing and when the column is null, since DBNull.ToString() gives an
            // empty string.
            string sql = " Select deptAbbreviation From " + SystemTable.System_Department + " WITH(NOLOCK) Where DepartmentID=@sdepartmentId \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@sdepartmentId", SqlDbType.Int, 0, sdepartmentId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["deptAbbreviation"].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public string GetdeptAbb(string sdepartmentId, out string KindID)
        {
            // Also looks up the department's kind: KindID is the ParamValue of the type-90104001
            // entry whose ParamValueID equals the department's kindid, and it is empty when the
            // department or that entry is missing.
            string sql = string.Format(@" Select a.deptAbbreviation,sp.paramvalue as KindID  From {0} A WITH(NOLOCK) 
            left join system_paramvalue sp with(nolock) on paramtypeid='90104001' and sp.paramvalueid=A.kindid
            Where A.DepartmentID=@sdepartmentId", SystemTable.System_Department);
            ParameterList pl = new ParameterList();
            pl.addParameter("@sdepartmentId", SqlDbType.Int, 0, sdepartmentId);
            // The out parameter is set before the query, so it holds an empty string on the path
            // where no row is found.
            KindID = string.Empty;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                KindID = dt.Rows[0]["KindID"].ToString();
                return dt.Rows[0]["deptAbbreviation"].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// TempNumber is a template split on '&amp;' into at least three parts: the text before the
        /// number, a part whose length sets the digit count, and the text after. "{deptAbb}" in the
        /// first and last parts is replaced by strdeptAbb. For "{deptAbb}-&amp;0000&amp;" and
        /// abbreviation "AB", names take the form "AB-" plus four digits. A user's current name is
        /// kept when it still fits; otherwise the number after the largest one found is tried and
        /// raised until SystemUsers.IsExistsWorkNo reports it unused. Fewer than three parts throws
        /// when preSplit[1] or preSplit[2] is read.
        /// </summary>
        public string GetcertificateName(string UserID, string strdeptAbb, string TempNumber)
        {
            SystemParamValue paramValue = new SystemParamValue();
            string Con = paramValue.getParamValue("10400560", "2");
            string preNumber = TempNumber;
            string[] preSplit = preNumber.Split('&');
            string Prefix = preSplit[0].Replace("{deptAbb}", strdeptAbb);
            // The query sets @MaxNum from the certificate names that LIKE matches against '' +
            // @Prefix + '%', and MAX compares those values as strings.
            string sql = " \n declare @MaxNum varchar(20) \n declare @NowcertificateName varchar(20) \n" +
                            " Select @MaxNum=max(replace(ltrim(replace(REPLACE(certificateName,'" + "''+@Prefix+''" + "',''),'0',' ')),' ','0')) from " + SystemTable.System_Users + " a WITH(NOLOCK) \n"
                          + "     left join System_Department b on a.DepartmentID = b.DepartmentID \n"
                          + "     where a.certificateName LIKE '" + "'+@Prefix+'" + "%' \n";
            // A UserID of "0" or empty means a user not yet saved: the batch returns an empty
            // certificateName, and no @UserID parameter is added below, matching text that never
            // mentions it. Otherwise the user's current name is read next to @MaxNum.
            if (UserID == "0" || UserID == "")
            {
                sql += " Select @MaxNum MaxName,'' certificateName  \n";
            }
            else
            {
                sql += " Select @MaxNum MaxName,certificateName From " + SystemTable.System_Users + " WITH(NOLOCK) Where UserID=@UserID \n";
            }

            ParameterList parameterList = new ParameterList();
            if (UserID != "0" && UserID != "")
            {
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            }
            parameterList.addParameter("@Prefix", SqlDbType.VarChar, 0, Prefix);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, parameterList, dt);

            if (dt.Rows.Count > 0)
            {

                string MaxName = dt.Rows[0]["MaxName"].ToString();
                string certificateName = dt.Rows[0]["certificateName"].ToString();
                // The user's existing name is kept when it contains the abbreviation and
                // IsExistsWorkNo returns false for it with this UserID; an empty strdeptAbb
                // matches any name, because IndexOf of an empty string returns 0.
                if (certificateName.IndexOf(strdeptAbb) >= 0)
                {
                    if (!new SystemUsers().IsExistsWorkNo(certificateName, UserID))
                    {
                        return certificateName;
                    }
                }

                // When Con is non-zero, the abbreviation must have exactly that many characters,
                // or an empty string is returned; with the default "2", "AB" passes and "ABC" does
                // not.
                if (strdeptAbb.Length != PublicFuction.CNullToInt(Con) && PublicFuction.CNullToInt(Con) != 0) return "";
                // The abbreviation is removed from MaxName, the rest is converted with CNullToInt,
                // and one is added to give the first number tried.
                int number = PublicFuction.CNullToInt(MaxName.Replace(strdeptAbb, "")) + 1;
                int prefixCount = preSplit[1].Length;
                // Left-pads with eleven zeros and keeps the last prefixCount characters. For
                // example, number 13 with width 4 gives "0000000000013" and then "0013", so the
                // name becomes prefix + "0013" + suffix. A width greater than the padded length
                // throws from Substring.
                certificateName = "00000000000" + PublicFuction.CNullToStr(number);

                string newCertificateName = "";
                newCertificateName = preSplit[0].Replace("{deptAbb}", strdeptAbb)
                    + certificateName.Substring(certificateName.Length - prefixCount)
                    + preSplit[2].Replace("{deptAbb}", strdeptAbb);
                // Each clash raises the number by one and rebuilds the name the same way, so the
                // loop ends at the first name that IsExistsWorkNo reports as unused.
                while (new SystemUsers().IsExistsWorkNo(newCertificateName , UserID))
                {
                    number++;
                    certificateName = "00000000000" + PublicFuction.CNullToStr(number);

                    newCertificateName = preSplit[0].Replace("{deptAbb}", strdeptAbb)
                    + certificateName.Substring(certificateName.Length - prefixCount)
                    + preSplit[2].Replace("{deptAbb}", strdeptAbb);
                }
                return newCertificateName;
            }
            else return string.Empty;

        }

        /// <summary>
        /// 用于花名册查询 查询打印的记录
        /// </summary>
        /// <returns></returns>
        public DataTable QueryForPrint(string condition)
        {
            // Like Query(string), but adds personal-detail names, the first three characters of
            // the constellation name and a relative picture path (empty when EmployeePicPath is
            // null or empty). The inner join always limits rows to departments the logged-in user
            // has rights for. There is no ORDER BY, so row order is not fixed by this query.
            string sql = "SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,  E.ParamValueName SexName, \n "
                + "CONVERT(VARCHAR(10),A.Birthday,120) BirthdayDateTime,\n "
                + "Ff.ParamValueName NationName,\n "
                + "h.ParamValueName marriedName,\n "
                + "j.ParamValueName FertilityPlanningName,\n "
                + "k.ParamValueName polityName,\n "
                + "l.ParamValueName bloodName,\n "
                + "SUBSTRING(cl.ParamValueName,1,3) constellationName,\n "
                + "m.ParamValueName teachDutyClassName,\n "
                + "n.ParamValueName eduLevelName,\n "
                + "case when (EmployeePicPath is null or EmployeePicPath='') then '' else '../../../upload/user/'+ EmployeePicPath end as EmployeePicFullPath,\n "
                + "CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,  "
                + "case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName, D.OrderStr,P.OrderId,f.OrderID,g.OrderID \n "
                + "FROM " + SystemTable.System_Users + " A WITH(NOLOCK) \n "
                + "LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n"
                + "Left join System_ParamValue E WITH(NOLOCK) on A.Sex = E.ParamValue and E.ParamTypeId='6' \n"
                + "Left join System_ParamValue Ff on A.Nation = Ff.ParamValue and Ff.ParamTypeId='10400502' \n"   //民族
                + "left join system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"
                + "Left join System_ParamValue h on A.married = h.ParamValue and h.ParamTypeId='7' \n"  //婚姻状况
                + "Left join System_ParamValue j on A.FertilityPlanning = j.ParamValue and j.ParamTypeId='10405016' \n"  //生育意愿
                + "Left join System_ParamValue k on A.polity = k.ParamValue and k.ParamTypeId='16' \n"  //政治面貌
                + "Left join System_ParamValue l on A.blood = l.ParamValue and l.ParamTypeId='4' \n"  //血型
                + "Left join System_ParamValue m on A.teachDutyClass = m.ParamValue and m.ParamTypeId='17' \n"  //职称类别
                + "Left join System_ParamValue n on A.eduLevel = n.ParamValue and n.ParamTypeId='5' \n"  //学历
                + "Left join System_ParamValue cl on A.constellation = cl.ParamValue and cl.ParamTypeId='10400512' \n"  //星座
                 + "Left join System_ParamValue P on A.Post = P.ParamValue and P.ParamTypeId='30' \n"
                + "left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n"
                + "left join system_paramvalue s on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \n"
                + "Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + COSystemLib.Ado.SystemUsers.UserID
                + " And DR.DepartmentID=A.DepartmentID \n"
                 + "WHERE 1=1 ";

            // condition must begin with AND, and the isDifficulty limit to -1, 1, 2, 3 is appended
            // after it in every case.
            if (condition != null)
            {
                sql = sql + condition + "\n";
            }

            sql += " And A.isDifficulty IN(-1,1,2,3) \n";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 用于检查名称重复
        /// </summary>
        /// <returns></returns>
        public DataTable QueryUsers(string condition)
        {
            // Returns only UserName for rows matching condition, which is pasted after Where 1=1
            // and must begin with AND; a null condition concatenates as nothing, so every user is
            // returned.
            string sql = "Select A.UserName "
                        + "From " + SystemTable.System_Users + " A WITH(NOLOCK) "
                        + "Where 1=1 " + condition;

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 转正提醒
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryZZRemind(Hashtable ht)
        {
            // Converts the caller's Hashtable, then adds @opUserID, a BigInt taken from the
            // logged-in user, before calling HR_ZhuanzhengRemindQuery.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();

            pl.addParameter("@opUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            COSystemLib.DataSource.RunProc("HR_ZhuanzhengRemindQuery",pl, dt);
            return dt;
        }

        /// <summary>
        ///  用于退休的提醒
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet QueryUserTuiXiuList(Hashtable ht)
        {
            // Follows the same pattern with HR_QueryUserTuiXiuList, but fills a DataSet, so every
            // result set the procedure returns is kept.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataSet ds = new DataSet();

            pl.addParameter("@opUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            COSystemLib.DataSource.RunProc("HR_QueryUserTuiXiuList", pl, ds);
            return ds;
        }

        /// <summary>
        /// 考勤考核部门员工
        /// </summary>
        /// <param name="Roles"></param>
        /// <param name="DepartmentID"></param>
        public DataTable QueryWorkCheckDepUsers(string Roles,string DepartmentID)
        {
            #region 查询部门用户

            // Finds users who hold any role from the comma list Roles, split by dbo.f_splitstr,
            // and whose IsDifficulty is 0, 1 or 2. The search widens in up to three steps and
            // stops at the first step that returns rows. The first step matches users whose
            // primary department or System_UserDepartment row is DepartmentID itself. The second
            // matches departments in its BelongToDepId group, and the third matches its
            // SalaryDepartmentID group. In each step, the UNION merges primary and
            // extra-department matches so a user appears once, and the outer joins add display
            // names.
            string sql = @"
                SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                g.ParamValueName as SalaryLevelName,
                CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                FROM(
                    SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                    INNER JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                    WHERE A.DepartmentID=@DepartmentID
	                    AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                        AND A.IsDifficulty IN(0,1,2)

                    UNION

                    SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                    LEFT JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                    LEFT JOIN dbo.System_UserDepartment D WITH(NOLOCK) ON A.UserID=D.UserID
                    WHERE D.DepartmentID=@DepartmentID AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                        AND A.IsDifficulty IN(0,1,2)
                ) T
                LEFT JOIN  System_Users A WITH(NOLOCK) ON T.UserID=A.UserID
                Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate
                ";

            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();
            
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
            pl.addParameter("@Roles", SqlDbType.VarChar, 0, Roles);
            // In the second branch of the union, the WHERE tests on D and B discard rows the left
            // joins leave unmatched, so only users with both an extra-department row and a listed
            // role pass.
            COSystemLib.DataSource.Query(sql,pl ,dt);

            #endregion

            #region 查询部门的上级分支用户
            // The second step runs only when the exact department gave nothing.
            // ISNULL(BelongToDepId, DepartmentID) is the group key, and a department with no
            // BelongToDepId is keyed by its own ID. For example, if department 8 has BelongToDepId
            // 5 and department 5 has none, both have key 5, and their users are found together.
            if (dt.Rows.Count == 0)
            {
                sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM(
                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        INNER JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(D.BelongToDepId,D.DepartmentID)=ISNULL(C.BelongToDepId,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID
	                        AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                        UNION

                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        LEFT JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_UserDepartment D WITH(NOLOCK) ON A.UserID=D.UserID
                        LEFT JOIN dbo.System_Department E WITH(NOLOCK) ON E.DepartmentID=D.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(E.BelongToDepId,E.DepartmentID)=ISNULL(C.BelongToDepId,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                    ) T
                    LEFT JOIN  System_Users A WITH(NOLOCK) ON T.UserID=A.UserID
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate
                    ";

                pl = new ParameterList();
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
                pl.addParameter("@Roles", SqlDbType.VarChar, 0, Roles);
                // Filling the same dt works because it is empty at this point, so its rows come
                // only from this step.
                COSystemLib.DataSource.Query(sql, pl, dt);
            }

            // The third step groups by ISNULL(SalaryDepartmentID, DepartmentID) in the same way
            // and is reached only when both earlier steps returned no rows.
            if (dt.Rows.Count == 0)//上级分支
            {
                sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM(
                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        INNER JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(D.SalaryDepartmentID,D.DepartmentID)=ISNULL(C.SalaryDepartmentID,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID
	                        AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,',')) AND A.IsDifficulty IN(0,1,2)

                        UNION

                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        LEFT JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_UserDepartment D WITH(NOLOCK) ON A.UserID=D.UserID
                        LEFT JOIN dbo.System_Department E WITH(NOLOCK) ON D.DepartmentID=E.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(E.SalaryDepartmentID,E.DepartmentID)=ISNULL(C.SalaryDepartmentID,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                    ) T
                    LEFT JOIN  System_Users A WITH(NOLOCK) ON T.UserID=A.UserID
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate
                    ";

                pl = new ParameterList();
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
                pl.addParameter("@Roles", SqlDbType.VarChar, 0, Roles);
                COSystemLib.DataSource.Query(sql, pl, dt);

            }

            #endregion

            // Returns the rows of the first step that found anyone, or an empty table when all
            // three steps find no one.
            return dt;
        }

        /// <summary>
        /// 公司考核部门
        /// </summary>
        /// <param name="Roles"></param>
        /// <param name="DepartmentID"></param>
        public DataTable QueryWorkCheckCompanyUsers(string Roles, string DepartmentID)
        {
            #region 公司


            // Starts from the SalaryDepartmentID group, the widest test in QueryWorkCheckDepUsers,
            // and falls back only once; the same role, IsDifficulty and UNION rules apply.
            string sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM(
                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        INNER JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(D.SalaryDepartmentID,D.DepartmentID)=ISNULL(C.SalaryDepartmentID,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID
	                        AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                        UNION

                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        LEFT JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_UserDepartment D WITH(NOLOCK) ON A.UserID=D.UserID
                        LEFT JOIN dbo.System_Department E WITH(NOLOCK) ON D.DepartmentID=E.DepartmentID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON ISNULL(E.SalaryDepartmentID,E.DepartmentID)=ISNULL(C.SalaryDepartmentID,C.DepartmentID)
                        WHERE C.DepartmentID=@DepartmentID AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                    ) T
                    LEFT JOIN  System_Users A WITH(NOLOCK) ON T.UserID=A.UserID
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate
                    ";

            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();

            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
            pl.addParameter("@Roles", SqlDbType.VarChar, 0, Roles);
            COSystemLib.DataSource.Query(sql, pl, dt);

            #endregion

            #region 一级部门

            // The fallback chains two groupings: the user's department C matches any department E
            // in the same BelongToDepId group, and E matches D by SalaryDepartmentID group, with D
            // required to be DepartmentID. Users reached through one hop of each grouping are
            // therefore included.
            if (dt.Rows.Count == 0)
            {
                sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM(
                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        INNER JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON A.DepartmentID=C.DepartmentID
                        LEFT JOIN dbo.System_Department E WITH(NOLOCK) ON ISNULL(C.BelongToDepId,C.DepartmentID)=ISNULL(E.BelongToDepId,E.DepartmentID)
                        LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON ISNULL(E.SalaryDepartmentID,E.DepartmentID)=ISNULL(D.SalaryDepartmentID,D.DepartmentID)
                        WHERE D.DepartmentID=@DepartmentID
	                        AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                        UNION

                        SELECT DISTINCT A.UserID FROM System_Users A WITH(NOLOCK)
                        LEFT JOIN dbo.System_RoleUser B WITH(NOLOCK) ON A.UserID=B.UserID
                        LEFT JOIN dbo.System_UserDepartment D WITH(NOLOCK) ON A.UserID=D.UserID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON D.DepartmentID=C.DepartmentID
                        LEFT JOIN dbo.System_Department F WITH(NOLOCK) ON ISNULL(C.BelongToDepId,C.DepartmentID)=ISNULL(F.BelongToDepId,F.DepartmentID)
                        LEFT JOIN dbo.System_Department E WITH(NOLOCK) ON ISNULL(F.SalaryDepartmentID,F.DepartmentID)=ISNULL(E.SalaryDepartmentID,E.DepartmentID)
                        WHERE E.DepartmentID=@DepartmentID AND B.RoleID IN(SELECT F1 FROM dbo.f_splitstr(@Roles,','))
                            AND A.IsDifficulty IN(0,1,2)
                    ) T
                    LEFT JOIN  System_Users A WITH(NOLOCK) ON T.UserID=A.UserID
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate
                    ";

                pl = new ParameterList();
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
                pl.addParameter("@Roles", SqlDbType.VarChar, 0, Roles);
                COSystemLib.DataSource.Query(sql, pl, dt);
            }

            #endregion

            // Returns the first query's rows if there are any; otherwise it returns the fallback's
            // rows, which may also be empty.
            return dt;
        }        

        /// <summary>
        /// 用于查询员工角色
        /// </summary>
        /// <returns></returns>
        public DataTable QueryUsersRole(string Condition)
        {
             //取该员工角色
            string sql = @"SELECT A.*
            FROM dbo.System_RoleUser A WITH(NOLOCK)
            WHERE 1=1 ";

            // Only the empty string skips the append. A null Condition passes the test, and adding
            // null to a string adds nothing, so both cases return every System_RoleUser row. A
            // non-empty Condition is pasted after WHERE 1=1 and must begin with AND.
            if (Condition!= "")
            {
                sql +=Condition;
            }

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
