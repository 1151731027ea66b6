/*
 * Reads and changes employees' annual and compensatory leave kept in HR_WorkCheckYear. Most
 * methods turn a Hashtable into parameters and call a stored procedure, adding the session UserID
 * as @UserID. The query family uses PublicFunction.Hashtable2Pl for this; Add, Set and Reset send
 * every entry as a VarChar parameter. QueryDetail and QueryUseDetail run inline SQL and take
 * @UserID from the Hashtable instead, so there it names the employee being viewed. The two Query
 * overloads are unrelated: one filters with a condition string, the other calls a totals
 * procedure.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Newtonsoft.Json;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    ///  员工年休假
    /// </summary>
    public class WorkYear : BusinessBase
    {
        public WorkYear()
            : base("HR_WorkCheckYear")
        {
        }
        /// <summary>
        /// 查询员工年休假
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryYear(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            // @UserID here is the logged-in user from the session, not an employee taken from the
            // Hashtable; a missing session throws.
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryYear", parms, dt);
            return dt;
        }
        /// <summary>
        /// 查询汇总年休假
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryYearSummary(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryYearSummary", parms, dt);
            return dt;
        }
        /// <summary>
        /// 查询汇总年休假明细
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryYearSummaryDetail(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryYearSummaryDetail", parms, dt);
            return dt;
        }
        /// <summary>
        /// 查询汇总年休假请假情况
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryYearSummaryQingjia(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryYearSummaryQingjia", parms, dt);
            return dt;
        }
        public DataTable Query(string Condition)
        {
            DataTable ts = new DataTable();
            string strSql = @"Select A.*,U.UserName From HR_WorkCheckYear A 
Left Join System_Users U On A.UserID=U.UserID 
Where 1=1 
";
            // Condition must start with AND/OR and should end in whitespace, as UserAnnualLeave's
            // does, because "Order By" is appended with no leading space.
            strSql += Condition;
            strSql += "Order By A.CheckYear Desc ";

            DataSource.Query(strSql, null, ts);
            return ts;
        }
        public DataTable UserAnnualLeave(long UserID, int Year)
        {
            string filter;
            // Both values are numeric types, so the filter holds only numbers, for example " And
            // A.CheckYear=3 And A.UserID=12 ".
            filter = " And A.CheckYear=" + Year + " And A.UserID=" + UserID + " ";
            return Query(filter);
        }

        /// <summary>
        /// 员工年休假操作(增加年休假or调休加)
        /// </summary>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            ParameterList parms = new ParameterList();
            foreach (DictionaryEntry de in ht)
            {
                // Keys must be full parameter names including '@'. A null value throws on
                // ToString, and every value is sent as text.
                parms.addParameter(de.Key.ToString(), SqlDbType.VarChar, 99000, de.Value.ToString());
            }
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.RunProc("HR_WorkCheck_Year_Add", parms);
        }

        public ReturnCode Set(Hashtable ht)
        {
            ParameterList parms = new ParameterList();
            foreach (DictionaryEntry de in ht)
            {
                parms.addParameter(de.Key.ToString(), SqlDbType.VarChar, 99000, de.Value.ToString());
            }
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            // The procedure's result row, when present, replaces the Code and Summary that RunProc
            // returned. With no rows, RunProc's own ReturnCode is returned.
            ReturnCode r = DataSource.RunProc("HR_WorkCheck_Year_Set", parms, dt);
            if (dt.Rows.Count > 0)
            {
                r.Code = PublicFuction.CNullToInt(dt.Rows[0]["Code"]);
                r.Summary = dt.Rows[0]["Summary"].ToString();
            }
            return r;
        }

        /// <summary>
        /// 员工年休假操作(重新设置)
        /// </summary>
        /// <returns></returns>
        public ReturnCode Reset(Hashtable ht)
        {
            ParameterList parms = new ParameterList();
            foreach (DictionaryEntry de in ht)
            {
                // Parameters are built the same way as in Add, with every value sent as VarChar.
                parms.addParameter(de.Key.ToString(), SqlDbType.VarChar, 99000, de.Value.ToString());
            }
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.RunProc("HR_WorkCheck_Year_Reset", parms);
        }

        /// <summary>
        /// 员工年休假统计(仅用于显示总数)
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            // Unlike Query(string), this calls the totals procedure and uses none of the inline
            // SQL.
            DataSource.RunProc("HR_WorkCheck_Year_Query_Total", parms, dt);
            return dt;
        }

        /// <summary>
        /// 员工年休假统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet QueryNew(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataSet ds = new DataSet();
            // A DataSet is used so that every result set the procedure returns is kept.
            DataSource.RunProc("HR_WorkCheck_Year_Query", parms, ds);
            return ds;
        }

        /// <summary>
        /// 查询年休假、调休假明细(不含请假、调休假使用情况)
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryDetail(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            // @UserID must come from the Hashtable; no session value is added here.
            string sql = "Select A.*,U.UserName From HR_WorkCheckYear A WITH(NOLOCK) \n" +
                          "Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                          "Where A.UserID=@UserID \n" +
                          "Order By A.CheckYear Desc ";
            DataSource.Query(sql, parms, dt);
            return dt;
        }

        /// <summary>
        /// 查询使用明细
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryUseDetail(Hashtable ht)
        {
            string type = "";
            // "@type" is removed before Hashtable2Pl runs, so it only picks the filter and is
            // never sent as a parameter; this changes the caller's Hashtable.
            if (ht.Contains("@type"))
            {
                type = ht["@type"].ToString();
                ht.Remove("@type");
            }
            string filter = "";
            // "2" and "3" filter on ExchangingHolidayType 1 and 2, and "4" filters on IsRecord=2.
            // A missing or other value falls back to IsYear=1.
            if (type == "2")
            {
                filter = " And W.ExchangingHolidayType=1 \n";
            }
            else if (type == "3")
            {
                filter = " And W.ExchangingHolidayType=2 \n";
            }
            else if (type == "4")
            {
                filter = " And W.IsRecord=2 \n";
            }
            else
            {
                filter = " And W.IsYear=1 \n";
            }
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            // CloseMonth must lie between @Year*100 and @Year*100+12, which matches values formed
            // as year*100+month. Checks that fall in no closing period fail this WHERE even though
            // M is a LEFT JOIN, and Number sums as 0 where it is NULL.
            string sql = "Select U.UserName,A.UserID,W.WorkCheckName,M.CloseMonth,Sum(IsNull(A.Number,0)) UseSum From HR_WorkCheck A WITH(NOLOCK) \n" +
                          "Left Join HR_WorkCheckType W WITH(NOLOCK) On A.WorkCheckType=W.ID \n" +
                          "Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                          "Left Join HR_MonthClosing M WITH(NOLOCK) On A.CheckDate>=M.BeginDate And A.CheckDate<=M.EndDate \n" +
                          "Where M.CloseMonth>=@Year*100 And M.CloseMonth<=(@Year*100+12) \n" +
                          "And A.UserID=@UserID \n" + filter +
                          "Group By A.UserID,U.UserName,W.WorkCheckName,M.CloseMonth \n" +
                          "Order By M.CloseMonth Desc \n";
            DataSource.Query(sql, parms, dt);
            return dt;
        }


        /// <summary>
        /// 人员年假初始化
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryClearUser(Hashtable ht)
        {
            ParameterList parms = PublicFunction.Hashtable2Pl(ht);
            // @UserID here is SystemUsers.UserID, the current user, and it is added after the
            // Hashtable's own entries.
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_Year_QueryClearUser", parms, dt);
            return dt;
        }
    }
}
