/*
 * Maintains the work-day calendar in HR_WorkDay and two tables keyed by WorkID:
 * HR_WorkDayCheckTime, holding one check-time row per WorkID, and HR_WorkDayPost, linking posts to
 * a WorkID. CheckSave upserts the check-time row, and SavePost makes the post links for one WorkID
 * match a given list. Save passes a Hashtable to the procedure HR_WorkCheck_WorkDay, while add,
 * update and delete use BusinessBase.submit. The two QueryCheckTime overloads do different things:
 * one lists check-time rows by condition, the other returns them only when a user's post has no
 * work-day entry on a date.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Web;
using COSystemLib.Ado;
using Newtonsoft.Json;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    ///  工作日
    /// </summary>
    public class WorkDay : BusinessBase
    {
        public WorkDay()
            : base("HR_WorkDay")
        {
        }

        public DataTable QueryCheckTime(string Condition)
        {
            string strSql = @"Select * From HR_WorkDayCheckTime A WITH(NOLOCK) 
 
 Where 1=1 ";
            // A null or empty Condition is skipped. Otherwise it is appended after "Where 1=1" and
            // must start with AND/OR.
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }

            // The newest check-time rows, by ID, come first.
            strSql += " Order By A.ID Desc ";
            DataTable TypeTable = new DataTable();
            DataSource.Query(strSql, null, TypeTable);
            return TypeTable;
        }

        public ReturnCode CheckSave(Hashtable ht)
        {
            // A missing WorkID becomes 0. The number is written straight into the script as the
            // value of @WorkID.
            long WorkID = ht["WorkID"] != null ? PublicFuction.CNullToInt64(ht["WorkID"]) : 0;
            StringBuilder sb = new StringBuilder();
            sb.Append("Declare @WorkID bigint \n" +
                "Select @WorkID=" + WorkID + "\n");
            // The same Hashtable feeds both branches: an insert when the WorkID has no check-time
            // row yet, otherwise an update of that row's columns.
            sb.Append("IF Not Exists(Select 1 From HR_WorkDayCheckTime WITH(NOLOCK) Where WorkID=@WorkID) \n" +
                "Begin \n");
            sb.Append(COSystemLib.Base.PublicFunction.GetInsertSql1(ht, "HR_WorkDayCheckTime"));
            sb.Append("\nEnd\nElse \nBegin \n");
            sb.Append("Update HR_WorkDayCheckTime Set \n" + COSystemLib.Base.PublicFunction.HashTable2UpdateSql(ht) + " Where WorkID=@WorkID \n" + "End \n");
           
            return DataSource.Execute(sb.ToString());
        }

        /// <summary> 
        /// 查询工作日表形成datatable 
        /// </summary> 
        /// <param name="Condition"></param> 
        /// <returns></returns> 
        public DataTable Query(string Condition)
        {
            // WorkTypeName comes from the parameter value whose ParamValueID matches WorkTypeID
            // under parameter type '10401502'; with no match it is NULL.
            string strSql = @"  Select a.*,p.paramvalueName as WorkTypeName
 From HR_WorkDay A WITH(NOLOCK)
Left join system_paramvalue p on a.WorkTypeID=P.ParamValueID and p.paramtypeid='10401502'
 Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }

            strSql += " order by A.WorkDate ";
            DataTable TypeTable = new DataTable();
            DataSource.Query(strSql, null, TypeTable);
            return TypeTable;
        }

        public DataTable QueryPost(int WorkID)
        {
            string strSql = @"Select A.*,P.ParamValueName PostName
From HR_WorkDayPost A WITH(NOLOCK) 
Left Join System_ParamValue P On P.ParamTypeID='30' And A.PostID=P.ParamValue
Where A.WorkID=@WorkID
Order By P.OrderID
";
            DataTable strtable = new DataTable();
            ParameterList parms = new ParameterList();
            // WorkID is bound as a parameter. PostName is NULL for a post with no type '30'
            // parameter value, and rows are ordered by that value's OrderID.
            parms.addParameter("@WorkID", SqlDbType.Int, 0, WorkID);
            DataSource.Query(strSql, parms, strtable);
            return strtable;
        }

        public ReturnCode SavePost(string SaveString)
        {
            ReturnCode r = new ReturnCode();
            Hashtable ht = PublicFunction.Str2HashTable(SaveString);

            // PostID holds a comma-separated list; a missing key becomes an empty string, which
            // Split still turns into one element.
            string PostList = ht["PostID"] != null ? ht["PostID"].ToString() : string.Empty;
            string[] PostArray = PostList.Split(',');
            int WorkID = PublicFuction.CNullToInt(ht["WorkID"]);

            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < PostArray.Length; j++)
            {
                // The existence check has no WorkID filter. A post already linked to any WorkID is
                // moved to this one, so a post ends up under one WorkID. With PostID "3,7" and
                // WorkID 2, post 3 held by WorkID 1 moves to 2 and post 7, if new, is inserted.
                sb.Append("IF Exists(Select 1 From HR_WorkDayPost WITH(NOLOCK) Where PostID=" + PublicFuction.CNullToInt(PostArray[j]) + ")\n" +
                    "Begin \n" +
                    "Update HR_WorkDayPost Set WorkID=@WorkID,CreateUserID=@UserID,CreateTime=GetDate() " +
                    "Where PostID=" + PublicFuction.CNullToInt(PostArray[j]) + " \n" +
                    "End \n" +
                    "Else \n" +
                    "Begin \n" +
                    "Insert Into HR_WorkDayPost(WorkID,PostID,CreateUserID) \n" +
                    "Select @WorkID," + PublicFuction.CNullToInt(PostArray[j]) + ",@UserID \n" +
                    "End \n");
            }
            // Trim makes a blank list count as empty.
            string HasUnitList = ht["PostID"] != null ? ht["PostID"].ToString().Trim() : string.Empty;

            // This removes this WorkID's posts that are not in the list. When the list is empty
            // there is no NOT IN filter, so every post of the WorkID is removed.
            sb.Append("Delete HR_WorkDayPost Where WorkID=@WorkID " + (!HasUnitList.Equals(string.Empty) ? " And PostID Not IN(" + string.Join(",", Array.ConvertAll(PostArray, p => PublicFuction.CNullToInt(p).ToString())) + ")" : "") + " ");

            ParameterList parms = new ParameterList();
            parms.addParameter("@WorkID", SqlDbType.Int, 0, WorkID);
            parms.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);

            // All upserts and the final delete run as one batch, with @WorkID and @UserID bound
            // once.
            r = DataSource.Execute(sb.ToString(), parms);
            return r;
        }
        public DataTable query(string year, string month)
        {
            DataTable dt = new DataTable();
            // The DatePart columns split WorkDay into year, month and day numbers. workDayType is
            // the parameter value whose name equals summary under type '10401502'.
            string sql = " Select wd.*,DatePart(yy,WorkDay) AS WorkYear,DatePart(mm,WorkDay) AS WorkMonth,DatePart(dd,WorkDay) AS WorkDate,sp.paramvalue as workDayType \n"
               + " from " + this.TableName + @" wd WITH(NOLOCK) 
 left join system_paramvalue sp on wd.summary=sp.paramvaluename and sp.paramtypeid='10401502'
 Where 1=1 
" + "\n";
            // null or "0" leaves the year unfiltered, and the same rule applies to month, so
            // query(null, null) returns every day.
            if (year != null && !year.Equals("0"))
            {
                sql = sql + " AND DatePart(yy,WorkDay) = " + PublicFuction.CNullToInt(year);
            }
            if (month != null && !month.Equals("0"))
            {
                sql = sql + " AND DatePart(mm,WorkDay) = " + PublicFuction.CNullToInt(month);
            }

            sql += " order by workday ";

            DataSource.Query(sql, null, dt);
            return dt;
        }

        public string countTotal(string year)
        {
            // COUNT(*) with no GROUP BY always returns one row, so reading Rows[0] below holds
            // even when nothing matches.
            string sql = "SELECT countTotal=ISNULL(count(*),0) FROM HR_WorkDay WITH(NOLOCK) \n" +
                        " WHERE 1=1 ";

            // A null year counts every row. Otherwise the year is compared as a quoted string with
            // its single quotes doubled.
            if (year != null)
            {
                sql = sql + "  AND DatePart(yy,WorkDay) = '" + year.Replace("'", "''") + "' \n";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt.Rows[0]["countTotal"].ToString();
        }

        public ReturnCode Save(Hashtable ht)
        {
            ParameterList parms = new ParameterList();
            foreach (DictionaryEntry de in ht)
            {
                // Each key becomes a parameter name as is, so keys must carry the '@' and match
                // the procedure's parameters. A null value throws on ToString.
                parms.addParameter(de.Key.ToString(), SqlDbType.VarChar, 99000, de.Value.ToString());
            }
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.RunProc("HR_WorkCheck_WorkDay", parms);
        }

        /// <summary>
        /// 验证增加年休假或调休假时，所指定的工作日是否为免打卡人员
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="WorkDate"></param>
        /// <returns></returns>
        public DataTable QueryCheckTime(string UserID, string WorkDate)
        {
            // HR_WorkDayCheckTime is returned in full, unfiltered, only when the user's post is
            // not linked to a work day with that WorkDate. Otherwise no result set is produced and
            // the table stays empty.
            string SqlCount = "IF NOT EXISTS(Select 1 From HR_WorkDay D WITH(NOLOCK) \n" +
                                " Inner Join HR_WorkDayPost A WITH(NOLOCK) ON A.WorkID=D.WorkID \n" +
                                " LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.PostID=U.Post \n" +
                                " Where U.UserID=@UserID AND D.WorkDate=@WorkDate ) \n" +
                                " BEGIN \n" +
                                " \tSELECT * FROM HR_WorkDayCheckTime \n" +
                                " END \n";
            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            parms.addParameter("@WorkDate", SqlDbType.VarChar, 0, WorkDate);
            DataSource.Query(SqlCount, parms, dt);
            return dt;

        }

        public int add(string workDay, string summary)
        {
            this.Parameters.addParameter("@workDay", workDay);
            // Summary is optional; when it is null, the column is left out of the insert.
            if (summary != null)
            {
                this.Parameters.addParameter("@summary", summary);
            }
            return this.submit(OperatorType.Add);
        }

        public int update(string workDay, string summary, string id)
        {
            this.Parameters.addParameter("@workDay", workDay);
            if (summary != null)
            {
                this.Parameters.addParameter("@summary", summary);
            }
            // The id goes through CNullToInt64 before entering the condition text.
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return this.submit(OperatorType.Update);
        }

        public int delete(string Id)
        {
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.Delete);
        }
    }
}
