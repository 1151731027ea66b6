/*
 * Builds T-SQL batches and stored-procedure calls that read and write per-day shift assignments in
 * HR_UserWorkClass, employees' default shift in System_Users, and monthly remarks in
 * HR_WorkClassInfo. Save and CheckSave take one string of 'ζ'-separated records, turn each record
 * into a Hashtable, and append the SQL fragment from SaveWorkClass, SaveRemark, SaveClass or
 * SaveCheckClass. Each batch then runs as a single DataSource call. Other methods copy, generate,
 * query or reset schedules through fixed stored procedures. The acting operator comes from either
 * HttpContext.Current.Session["UserID"] or SystemUsers.UserID, so most calls need a live web
 * request.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using COSystemLib;
using COSystemLib.Ado;//ado访问类(DataTable方式起到对象的作用
using COSystemLib.Base;

using HumanResourceLib;
//参考:Ado调用对数据库操作公共类;DataSource调用数据库操作

namespace HumanResourceLib.WorkClass
{
    /// <summary>
    /// 班制 的摘要说明
    /// </summary>

    public class UserWorkClass
    {
        /// <summary>
        /// Stateless: every method builds its own SQL and parameter list, so one instance can serve
        /// any number of calls.
        /// </summary>
        public UserWorkClass()
        {
        }

        /// <summary>
        /// 只保留ID列表中的数字、逗号和负号
        /// </summary>
        private static string ToIdList(string Ids)
        {
            // Strips every character other than digits, commas and minus signs, so "12, 3a;4"
            // becomes "12,34"; null passes through unchanged as null.
            return Ids == null ? null : Regex.Replace(Ids, "[^0-9,\\-]", "");
        }

        #region function Save(保存)

        /// <summary>
        /// 功能:保存 
        /// 日期:2012.11.01
        /// </summary>
        public ReturnCode Save(string Param)
        {
            // A fresh ReturnCode is what comes back when every record is empty and nothing is
            // executed.
            ReturnCode rc = new ReturnCode();
            try
            {
                // Records are separated by 'ζ'; each record is a string that
                // PublicFunction.Str2HashTable turns into key/value pairs.
                string[] arrdata = Param.Split('ζ');
                StringBuilder Sql = new StringBuilder();
                for (int i = 0; i < arrdata.Length; i++)
                {
                    // The first blank record ends the loop, so a trailing separator is harmless,
                    // but any records after a blank one are ignored.
                    if (arrdata[i].Trim().Equals(string.Empty))
                    {
                        break;
                    }
                    else
                    {
                        Hashtable ht = PublicFunction.Str2HashTable(arrdata[i]);
                        // Dispatch is by key presence: a WorkClassID key wins over Remark, and a
                        // record with neither is treated as a per-day shift cell for SaveClass.
                        if (ht["WorkClassID"] != null)
                        {
                            Sql.Append(this.SaveWorkClass(ht));
                        }
                        else if (ht["Remark"] != null)
                        {
                            Sql.Append(SaveRemark(ht));
                        }
                        else
                        {
                            Sql.Append(this.SaveClass(ht));
                        }
                    }
                }
                // All fragments run together as one batch, and only when at least one produced
                // SQL; SaveWorkClass returns nothing for a UserID that is not positive.
                if (Sql.Length > 0)
                    rc = DataSource.Execute(Sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Any exception while parsing or executing becomes Code -100 with the exception
                // message instead of propagating.
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// 功能:保存员工默认班制
        /// 日期:2012.11.01
        /// </summary>
        public StringBuilder SaveWorkClass(Hashtable ht)
        {
            StringBuilder Sql = new StringBuilder();
            // Both keys must be present in the table because ToString() is called on the looked-up
            // values directly.
            long UserID = COSystemLib.Base.PublicFuction.CNullToInt64(ht["UserID"].ToString());
            long WorkClassID = COSystemLib.Base.PublicFuction.CNullToInt64(ht["WorkClassID"].ToString());
            if (UserID > 0)
            {
                // A WorkClassID of 0 or less writes SQL Null, which clears the employee's default
                // shift instead of setting it.
                Sql.Append(" Update System_Users \n" +
                           "\t\tSet WorkClassID=" + (WorkClassID > 0 ? WorkClassID.ToString() : "Null") + " \n" +
                           "\tWhere UserID=" + UserID + "  \n");
            }
            return Sql;
        }

        /// <summary>
        /// 功能:保存班制
        /// 日期:2012.11.01
        /// </summary>
        public StringBuilder SaveClass(Hashtable ht)
        {
            StringBuilder Sql = new StringBuilder();
            // UserID and PostID go through ToIdList after CStrToSqlStr, so only digits, commas and
            // minus signs reach the statement; DepartmentID is embedded quoted, and BusinessID
            // goes through PublicFunction.IsNull.
            string UserID = ToIdList(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["UserID"].ToString()));
            string DepartmentID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["DepartmentID"].ToString());
            string BusinessID = PublicFunction.IsNull(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["BusinessID"].ToString()));
            string PostID = ToIdList(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["PostID"].ToString()));
            string ClassID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["ClassID"].ToString());
            // CycIDX is stored as CycIndex, the record's position within a cycle.
            int Cycidx = COSystemLib.Base.PublicFuction.CNullToInt(ht["CycIDX"].ToString());
            // The date is formatted as yyyy-MM-dd and serves, with UserID, as the key of the
            // upsert below.
            string Date = COSystemLib.Base.PublicFuction.CNullToDate(ht["Date"], "yyyy-MM-dd");
            // Falls back to -1 as UpdateUserID when the session has no UserID.
            string UUserID = (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "-1");

            // A ClassID above zero upserts the row for this user and date; zero or a non-number
            // deletes that day's assignment instead.
            if (COSystemLib.Base.PublicFuction.CNullToInt(ClassID) > 0)
            {
                // IF EXISTS chooses between UPDATE and INSERT, so at most one row per user and
                // date is written by this fragment.
                Sql.Append(@"IF Exists(select 1 From HR_UserWorkClass WITH(NOLOCK) Where UserID=" + UserID + " And WorkDate='" + Date + "' ) \n" +
                           "Begin \n" +
                           " Update HR_UserWorkClass \n" +
                           "\t\tSet ClassID=" + ClassID + ",CycIndex=" + Cycidx + ",\n" +
                           "          DepartmentID='" + DepartmentID + "',BusinessID=" + BusinessID + ",PostID=" + PostID + ",\n" +
                           "          UpdateDate=GetDate(),UpdateUserID=" + UUserID + "\n" +
                           "\tWhere UserID=" + UserID + "  And WorkDate='" + Date + "'  \n" +
                           "End \n" +
                           "Else \n" +
                           "Begin\n" +
                           "\tInsert Into HR_UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycIndex,WorkDate,UpdateUserID,UpdateDate) \n" +
                           "\tSelect " + UserID + ",'" + DepartmentID + "'," + PostID + "," + BusinessID + "," + ClassID + "," + Cycidx + ",'" + Date + "'," + UUserID + ",GetDate() \n" +
                           "End \n");
            }
            else
            {
                Sql.Append(@"Delete HR_UserWorkClass Where UserID=" + UserID + " And WorkDate='" + Date + "'  \n");
            }
            return Sql;
        }

        /// <summary>
        /// 功能:保存备注
        /// 日期:2012.11.01
        /// </summary>
        public StringBuilder SaveRemark(Hashtable ht)
        {
            StringBuilder Sql = new StringBuilder();
            // The monthly remark row is keyed by UserID, DepartmentID and CheckMonth, with both
            // IDs reduced to digits, commas and minus signs.
            string UserID = ToIdList(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["UserID"].ToString()));
            string DepartmentID = ToIdList(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["DepartmentID"].ToString()));
            string Remark = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["Remark"].ToString());
            decimal WorkDay = COSystemLib.Base.PublicFuction.CNullToDec(ht["WorkDay"].ToString());
            // CheckMonth is stored as yyyyMM, so any day within April 2013 maps to '201304'.
            DateTime dtCheckMonth = PublicFuction.CNullToDate(ht["CheckMonth"]);
            // Unlike SaveClass, the operator here is SystemUsers.UserID, not the session value.
            long UUserID = SystemUsers.UserID;
            // Upserts the remark and WorkDay count; the update branch also overwrites CreateUserID
            // and CreateTime with the current operator and time.
            Sql.Append(@"IF Exists(select 1 From HR_WorkClassInfo WITH(NOLOCK) Where UserID=" + UserID + " AND DepartmentID=" + DepartmentID + " And CheckMonth='" + dtCheckMonth.ToString("yyyyMM") + "' ) \n" +
                           "Begin \n" +
                           " Update HR_WorkClassInfo \n" +
                           "\t\tSet Remark='" + Remark + "',WorkDay=" + WorkDay.ToString() + ",CreateUserID=" + UUserID + ",CreateTime=GetDate()\n" +
                           "\tWhere UserID=" + UserID + " AND DepartmentID=" + DepartmentID + " And CheckMonth='" + dtCheckMonth.ToString("yyyyMM") + "' \n" +
                           "End \n" +
                           "Else \n" +
                           "Begin\n" +
                           "\tInsert Into HR_WorkClassInfo(UserID,CheckMonth,WorkDay,Remark,CreateUserID,DepartmentID) \n" +
                           "\tSelect " + UserID + ",'" + dtCheckMonth.ToString("yyyyMM") + "'," + WorkDay.ToString() + ",'" + Remark + "'," + UUserID + "," + DepartmentID + " \n" +
                           "End \n");

            return Sql;
        }
        #endregion

        #region function Query

        /// <summary>
        /// 功能:查询
        /// 日期:2012.09.07
        /// </summary>
        public DataTable Query(string UserID, DateTime BeginDate, DateTime EndDate)
        {
            // An empty list becomes -1 so the IN clause always has at least one value.
            UserID = ToIdList(UserID);
            // Left joins keep every assignment row even when its ClassID has no HR_WorkClass row
            // or that class has no department; the shift and department columns are then null.
            string Sql = "Select A.UserID,A.DepartmentID,A.PostID,A.BusinessID,\n" +
                                "A.WorkDate,A.ClassID,A.CycIndex,A.IsCheck,\n" +
                                "W.ClassShortName,W.ClassName,W.TypeID, \n" +
                                "W.OnTime1,W.OffTime1,D.AncestorName,D.DepartmentName,W.OnTime2, \n" +
                                "W.OffTime2,W.OnTime3,W.OffTime3,W.OnTime1Type,W.OffTime1Type,W.OnTime2Type, \n" +
                                "W.OffTime2Type,W.OnTime3Type,W.OffTime3Type \n" +
                                "From HR_UserWorkClass A WITH(NOLOCK) \n" +
                                "Left Join HR_WorkClass W WITH(NOLOCK) On A.ClassID=W.ID \n" +
                                "Left Join System_Department D WITH(NOLOCK) On W.DepartmentID=D.DepartmentID \n" +
                                "Where 1=1 And A.UserID IN(" + (UserID.Length > 0 ? UserID : "-1") + ") \n" +
                                "And A.WorkDate>='" + BeginDate.ToString("yyyy-MM-dd") + "' And A.WorkDate<='" + EndDate.ToString("yyyy-MM-dd") + "' \n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(Sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 功能:导入
        /// 日期:2012.09.20
        /// </summary>
        public ReturnCode LoadExcel(Hashtable ht)
        {
            // All Hashtable entries become procedure parameters, and the operator is added as
            // @UserID.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            return DataSource.RunProc("HR_WorkClass_LoadExcel", pl);
        }

        /// <summary>
        /// 功能:查询
        /// 日期:2012.09.07
        /// </summary>
        public DataTable Query(string Condition)
        {
            string Sql
                = "Select A.* From HR_UserWorkClass A WITH(NOLOCK) \n Where 1=1 \n";

            // Condition is appended verbatim after "Where 1=1", so callers must start it with
            // "And" and may refer to alias A.
            Sql += Condition;
            DataTable dtTemp = new DataTable();
            DataSource.Query(Sql, null, dtTemp);
            return dtTemp;

        }


        /// <summary>
        /// 功能:返回班次Datatable
        /// 日期:2012.11.01
        /// </summary>
        public DataTable QueryWorkClass(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            // Each entry becomes a VarChar parameter of size 99000 named by its key, so keys must
            // already carry the '@' prefix that the procedure expects.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
                pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 99000, myEnumerator.Value.ToString());
            // The session's UserID is read without a null check, so a missing session value throws
            // here.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dtTemp = new DataTable();
            DataSource.RunProc("HR_WorkClass_Query", pl, dtTemp);
            return dtTemp;
        }
        #endregion

        #region function Copy

        /// <summary>
        /// 单个用户复制排班,返回结果记录
        /// 日期:2012.11.01
        /// </summary>
        public ReturnCode CopyUser(Hashtable ht, out DataTable dt)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkClass_CopyUser", pl, dt);
            // Only a single-row result is passed to PublicFunction.Data2Code to fill rc; otherwise
            // rc is the procedure's own return and dt holds the rows for the caller.
            if (dt.Rows.Count == 1)
                PublicFunction.Data2Code(dt, ref rc);

            return rc;
        }

        /// <summary>
        /// 排班复制
        /// 日期:2013.04.16
        /// </summary>
        public ReturnCode Copy(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            // Builds parameters the same way as QueryWorkClass, one VarChar parameter per key.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
                pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 99000, myEnumerator.Value.ToString());
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkClass_Copy", pl, dt);
            // A single-row result is handed to Data2Code; any other row count leaves rc as
            // returned by RunProc.
            if (dt.Rows.Count == 1)
                PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        /// 功能:生效
        /// 日期:2013.04.08
        /// </summary>
        public ReturnCode LoadClass(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
                pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 99000, myEnumerator.Value.ToString());
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            // Uses the same procedure as Copy; this method reads a different outcome from the
            // result table.
            ReturnCode rc = DataSource.RunProc("HR_WorkClass_Copy", pl, dt);
            if (dt.Rows.Count > 0)
            {
                // After Data2Code, a non-negative code is replaced by the integer in the first
                // cell of the first row, which is also copied into Summary as text.
                PublicFunction.Data2Code(dt, ref rc);
                if (rc.Code >= 0)
                {
                    rc.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    rc.Summary = PublicFuction.CNullToInt(dt.Rows[0][0]).ToString();
                }
            }
            else
            {
                // With no rows, -100 and a "nothing in the department to submit for approval"
                // message are set only when the table contains the key "@ TrialMonth", spelled
                // with the space; otherwise rc is returned as RunProc left it.
                if (ht["@ TrialMonth"] != null)
                {
                    rc.Code = -100;
                    rc.Summary = "当前部门范围内没有排班数据可以提交审批！";
                }
            }
            return rc;
        }

        /// <summary>
        /// 功能:转正
        /// 日期:2013.04.25
        /// </summary>
        public ReturnCode CopyProcess(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            // The operator is passed as @CreateUserID here, not @UserID as in the other procedure
            // calls.
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dtTemp = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkClass_CopyProcess", pl, dtTemp);
            // Data2Code runs whatever the row count, unlike CopyUser and Copy.
            PublicFunction.Data2Code(dtTemp, ref rc);
            return rc;
        }
        #endregion
        #region function SaveCopy  (保存批量周期排班)
        /// <summary>
        /// 功能:保存批量周期排班
        /// 日期:2012.12.11
        /// </summary>
        public ReturnCode AddWorkClass(string BeginCyc, string CycClassID, string CycID, DateTime BeginDate, DateTime EndDate, string UserID)
        {
            ReturnCode rc = new ReturnCode();
            UserID = ToIdList(UserID);
            // CycID is written into CycWorkClassID of every inserted row, so it should be a single
            // ID after the filtering.
            CycID = ToIdList(CycID);
            //删除日期范围内的排班
            StringBuilder Sql = new StringBuilder();
            // First clears all assignments of the listed users whose WorkDate lies in
            // BeginDate..EndDate inclusive; the DateDiff tests compare whole days.
            Sql.Append("Delete HR_UserWorkClass Where UserID IN(" + UserID + ") " +
                       "\nAnd DateDiff(Day,WorkDate,'" + BeginDate.ToString("yyyy-MM-dd") + "')<=0 " +
                       "\nAnd  DateDiff(Day,WorkDate,'" + EndDate.ToString("yyyy-MM-dd") + "')>=0 \n");

            // BeginCyc is a comma list of ClassIDs, one per leading day, placed before the
            // repeating cycle starts.
            string[] arrBeginCyc = BeginCyc.Split(',');
            // Each non-empty entry uses one day, stopping early if EndDate is reached. Example
            // "5,,0,7" from the 1st: class 5 on the 1st, the empty entry uses no day, 0 leaves the
            // 2nd unassigned, and class 7 goes on the 3rd.
            for (int i = 0; i < arrBeginCyc.Length && BeginDate <= EndDate; i++)
            {
                // Only a positive ClassID inserts a row; the department, post and business come
                // from each user's current System_Users row.
                if (!arrBeginCyc[i].Equals(string.Empty) && PublicFuction.CNullToInt(arrBeginCyc[i]) > 0)
                {
                    string ClassID = arrBeginCyc[i].Trim();
                    Sql.Append("Insert Into HR_UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycWorkClassID,WorkDate,UpdateUserID)\n" +
                            "Select A.UserID,A.DepartmentID,A.Post,A.Business, \n" +
                            ClassID + "," + CycID + ",'" + BeginDate.ToString("yyyy-MM-dd") + "'," + (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0") + " \n" +
                            " From System_Users A WITH(NOLOCK) Where A.UserID IN(" + UserID + ") \n");
                }
                // An empty entry does not advance the date, but a zero or non-numeric entry does,
                // leaving a day with no assignment.
                if (!arrBeginCyc[i].Equals(string.Empty)) BeginDate = BeginDate.AddDays(1);
            }
            // The trailing comma is trimmed so the cycle has no empty last slot. Example "3,4,0,"
            // gives slots 3, 4 and 0, repeated until EndDate.
            string[] cycClassID = CycClassID.TrimEnd(',').Split(',');
            int j = 0;
            while (BeginDate <= EndDate)
            {
                string ClassID = cycClassID[j];

                // A slot of 0 still uses up a day, which is how rest days in the cycle are kept
                // without a row.
                if (PublicFuction.CNullToInt(ClassID) > 0)
                {
                    Sql.Append("Insert Into HR_UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycWorkClassID,WorkDate,UpdateUserID)\n" +
                               "Select A.UserID,A.DepartmentID,A.Post,A.Business, \n" +
                               ClassID + "," + CycID + ",'" + BeginDate.ToString("yyyy-MM-dd") + "'," + (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0") + " \n" +
                               " From System_Users A WITH(NOLOCK) Where A.UserID IN(" + UserID + ") \n");
                }
                BeginDate = BeginDate.AddDays(1);
                // Wraps the slot index to 0 after the last slot; with three slots, j runs
                // 0,1,2,0,1,...
                j = j < cycClassID.Length - 1 ? j + 1 : 0;
            }
            // The delete and every insert run in one batch.
            rc = DataSource.Execute(Sql.ToString(), null);
            return rc;
        }
        #endregion

        #region function Copy  (单个员工所有日期批量复制)
        /// <summary>
        /// 功能:单个员工所有日期批量复制
        /// 日期:2012.12.11
        /// </summary>
        public ReturnCode Copy(DateTime FromBeginDate, DateTime FromEndDate, DateTime ToBeginDate, DateTime ToEndDate, string UserID)
        {
            ReturnCode rc = new ReturnCode();
            UserID = ToIdList(UserID);
            StringBuilder Sql = new StringBuilder();
            // Copies the source range onto the target range shifted by @DiffDays, truncated to the
            // shorter span. Example: from 1st–10th (9) onto 15th–20th (5): @FromDays becomes 5,
            // @FromEndDate the 6th, @DiffDays 14, so rows from the 1st–6th land on the 15th–20th.
            Sql.Append(" Declare @FromDays int,@ToDays int,@DiffDays int\n" +
                       "Select @FromDays=DateDiff(Day,@FromBeginDate,@FromEndDate),@ToDays=DateDiff(Day,@ToBeginDate,@ToEndDate),@DiffDays=DateDiff(Day,@FromBeginDate,@ToBeginDate) \n" +
                       "Select @FromDays=Case When @FromDays>@ToDays Then @ToDays Else @FromDays End \n" +
                       "Select @FromEndDate=DateAdd(Day,@FromDays,@FromBeginDate) \n" +
                       "Delete HR_UserWorkClass Where UserID IN(" + UserID + ") And  DateDiff(Day,WorkDate,@ToBeginDate)<=0 And  DateDiff(Day,WorkDate,@ToEndDate)>=0 \n" +
                       "Insert Into HR_UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycWorkClassID,WorkDate,UpdateUserID) \n" +
                       " Select  A.UserID,A.DepartmentID,A.Post,A.Business,D.ClassID,D.CycWorkClassID,DateAdd(Day,@DiffDays,D.WorkDate),@UserID \n" +
                       " From HR_UserWorkClass D WITH(NOLOCK) \nLeft Join System_Users A WITH(NOLOCK) On D.UserID=A.UserID \n" +
                       " Where D.UserID IN(" + UserID + ")  \n And D.WorkDate>=@FromBeginDate And  D.WorkDate<=@FromEndDate \n");
            ParameterList pl = new ParameterList();
            pl.addParameter("@FromBeginDate", SqlDbType.VarChar, 0, FromBeginDate.ToString("yyyy-MM-dd"));
            pl.addParameter("@FromEndDate", SqlDbType.VarChar, 0, FromEndDate.ToString("yyyy-MM-dd"));
            pl.addParameter("@ToBeginDate", SqlDbType.VarChar, 0, ToBeginDate.ToString("yyyy-MM-dd"));
            pl.addParameter("@ToEndDate", SqlDbType.VarChar, 0, ToEndDate.ToString("yyyy-MM-dd"));
            // @UserID here is the operator written to UpdateUserID, with 0 when the session has
            // none; the copied users are the ones in the literal IN lists.
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0"));
            rc = DataSource.Execute(Sql.ToString(), pl);
            // Parameters are cleared only after Execute has returned.
            pl.clareParameters();
            return rc;
        }
        #endregion

        #region function QueryWorkClass(返回班制)
        /// <summary>
        /// 功能:返回班制
        /// 日期:2012.11.01
        /// </summary>
        public DataTable QueryWorkClass(string Condition)
        {
            string Sql
                = "Select B.* From HR_UserWorkClass A WITH(NOLOCK) \n LEFT JOIN HR_WorkClass B WITH(NOLOCK) ON A.ClassID=B.ID \n Where 1=1 \n";
            // Condition must begin with "And" and may refer to aliases A and B.
            Sql += Condition;
            DataTable dtTemp = new DataTable();
            DataSource.Query(Sql, null, dtTemp);
            return dtTemp;
        }
        #endregion

        #region function CheckSave  (检查保存)

        /// <summary>
        /// 功能:检查保存
        /// 日期:2012.11.05
        /// </summary>
        public DataTable CheckSave(string Param,string Month)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                // Month is reduced to yyyyMM as an integer, e.g. "2013-04-15" gives 201304, which
                // the closing-period procedure uses to find the date range.
                int DataMonth = PublicFuction.CNullToDate(Month).Year*100 + PublicFuction.CNullToDate(Month).Month;
                string[] arrdata = Param.Split('ζ');
                StringBuilder Sql = new StringBuilder();
                // A temp table collects the submitted cells and the neighbouring saved shifts; R
                // and C are set only for submitted cells, TypeID marks rows loaded from the
                // database, and IsError marks rest conflicts.
                Sql.Append("CREATE TABLE #UserWorkClass ( \n" +
                           " ID\t\t\t\tBIGINT IDENTITY(1,1), \n" +
                           " UserID\t\t\tBIGINT, \n" +
                           " DepartmentID\tvarchar(50), \n" +
                           " BusinessID\t\tvarchar(50), \n" +
                           " PostID\t\t\tvarchar(50), \n" +
                           " WorkDate\t\tDATETIME, \n" +
                           " ClassID\t\t\tBIGINT, \n" +
                           " CycIndex\t\tBIGINT, \n" +
                           " ontime1\t\t\tDATETIME, \n" +
                           " ontime2\t\t\tDATETIME, \n" +
                           " ontime3\t\t\tDATETIME, \n" +
                           " offtime1\t\tDATETIME, \n" +
                           " offtime2\t\tDATETIME, \n" +
                           " offtime3\t\tDATETIME, \n" +
                           " ontime\t\t\tDATETIME, \n" +
                           " offtime\t\t\tDATETIME, \n" +
                           " R\t\t\t\tINT, \n" +
                           " C\t\t\t\tINT, \n" +
                           " TypeID          INT DEFAULT 0, \n" +
                           " IsError\t\t\tINT DEFAULT 0 \n" +
                           " )\n");
                // The unique index rejects two cells with the same user, date and class in one
                // submission, which fails the whole batch.
                Sql.Append("create unique index UserWorkClass_idx1 on #UserWorkClass ( UserID,WorkDate,ClassID)");
                for (int i = 0; i < arrdata.Length; i++)
                {
                    // As in Save, the first blank record ends the input.
                    if (arrdata[i].Trim().Equals(string.Empty))
                    {
                        break;
                    }
                    else
                    {
                        Hashtable ht = PublicFunction.Str2HashTable(arrdata[i]);
                        Sql.Append(this.SaveCheckClass(ht));
                    }
                }

                //取考勤月前后范围内未提交的员工已有班次
                Sql.Append("Declare @Sql Varchar(max)='' \n");
                Sql.Append("Declare @BeginDate Varchar(20)='' \n");
                Sql.Append("Declare @EndDate Varchar(30)='' \n");
				// HR_MonthClosing_GetDate returns the closing period's bounds for DataMonth
				// through the two output variables.
				Sql.Append("exec HR_MonthClosing_GetDate @Month="+DataMonth+",@BeginDate=@BeginDate output,@EndDate=@EndDate output  \n");
                // Dynamic SQL loads saved shifts from one day before the period to one day after,
                // for users in the submission, on dates the submission does not cover.
                Sql.Append("Select @Sql='SELECT A.UserID,A.ClassID,A.WorkDate,1 \n" +
                            " FROM HR_UserWorkClass A WITH(NOLOCK) \n" +
                            " LEFT JOIN #UserWorkClass B on A.UserID=B.UserID and A.WorkDate=B.WorkDate \n" +
                           " Where A.WorkDate >= DATEADD(D,-1,'''+@BeginDate+''') And A.WorkDate <=DATEADD(D,1,'''+@EndDate+''') \n" +
                            " and B.ID is null and A.UserID in(select distinct UserID from #UserWorkClass )' \n");
                // These rows get TypeID 1, so they take part in the conflict check but are never
                // inserted, updated or deleted by the steps below.
                Sql.Append("Insert Into #UserWorkClass(UserID,ClassID,WorkDate,TypeID) \nExec(@Sql) \n");

                // Turns each shift's clock times into full datetimes on the work date plus the day
                // offset in the *Type column. Missing on-times become 9999-12-31 and missing
                // off-times 1900-01-01, so they never win the min or max below.
                Sql.Append(" Update A set  \n" +
                            " ontime1=CASE WHEN B.OnTime1 IS NULL THEN '9999-12-31' ELSE DATEADD(D,B.OnTime1Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OnTime1) END, \n" +
                            " ontime2=CASE WHEN B.OnTime2 IS NULL THEN '9999-12-31' ELSE DATEADD(D,B.OnTime2Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OnTime2) END, \n" +
                            " ontime3=CASE WHEN B.OnTime3 IS NULL THEN '9999-12-31' ELSE DATEADD(D,B.OnTime3Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OnTime3) END, \n" +
                            " offtime1=CASE WHEN B.OffTime1 IS NULL THEN '1900-01-01' ELSE DATEADD(D,B.OffTime1Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OffTime1) END, \n" +
                            " offtime2=CASE WHEN B.OffTime2 IS NULL THEN '1900-01-01' ELSE DATEADD(D,B.OffTime2Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OffTime2) END, \n" +
                            " offtime3=CASE WHEN B.OffTime3 IS NULL THEN '1900-01-01' ELSE DATEADD(D,B.OffTime3Type,CONVERT(VARCHAR(20),A.WorkDate,23) + ' ' + B.OffTime3) END \n" +
                            " From #UserWorkClass A \n" +
                            " LEFT JOIN dbo.HR_WorkClass B WITH(NOLOCK) ON A.ClassID=B.ID \n" +
                            " Where ISNULL(A.ClassID,0)>0 ");

                // ontime is the earliest of the three on-times and offtime the latest of the three
                // off-times, giving one span per row.
                Sql.Append("Update #UserWorkClass Set \n" +
                            " ontime= case when ontime1<ontime2 and ontime1<ontime3 then ontime1 \n" +
                            " when ontime2<ontime1 and ontime2<ontime3 then ontime2 \n" +
                            " when ontime3<ontime1 and ontime3<ontime2 then ontime3 end, \n" +
                            " offtime= case when offtime1>offtime2 and offtime1>offtime3 then offtime1 \n" +
                            " when offtime2>offtime1 and offtime2>offtime3 then offtime2 \n" +
                            " when offtime3>offtime1 and offtime3>offtime2 then offtime3 end \n" +
                            " Where ISNULL(ClassID,0)>0 ");

                // Flags both rows of any same-user pair where the later-or-same-dated row starts
                // fewer than 480 minutes after the other row's latest off-time. Example: off at
                // 22:00 and next on at 05:00 is 420 minutes, so both are flagged.
                Sql.Append("UPDATE #UserWorkClass SET IsError=1 \n" +
                            " WHERE ID IN( \n" +
                            " SELECT A.ID FROM #UserWorkClass A \n" +
                            " LEFT JOIN #UserWorkClass B ON A.UserID=B.UserID AND A.ID <> B.ID AND A.WorkDate<=B.WorkDate \n" +
                            " WHERE DATEDIFF(Minute,A.offtime,B.ontime) < 480 AND ISNULL(A.CLassID,0)>0 AND ISNULL(B.ClassID,0)>0  \n" +
                            " union \n" +
                            " SELECT B.ID FROM #UserWorkClass A \n" +
                            " LEFT JOIN #UserWorkClass B ON A.UserID=B.UserID AND A.ID <> B.ID AND A.WorkDate<=B.WorkDate \n" +
                            " WHERE DATEDIFF(Minute,A.offtime,B.ontime) < 480 AND ISNULL(A.CLassID,0)>0 AND ISNULL(B.ClassID,0)>0 \n" +
                            ") \n");
                // Inserts submitted, unflagged cells with a positive class that have no saved row
                // for that user and date.
                Sql.Append("Insert Into HR_UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycIndex,WorkDate,UpdateUserID,UpdateDate) \n" +
                            "\tSelect A.UserID,A.DepartmentID,A.PostID,A.BusinessID,A.ClassID,A.CycIndex,A.WorkDate, \n" + SystemUsers.UserID.ToString() + ",GetDate() \n" +
                            " From  #UserWorkClass A \n" +
                            " LEFT JOIN HR_UserWorkClass B ON A.UserID=B.UserID AND A.WorkDate=B.WorkDate \n" +
                            " Where ISNULL(A.ClassID,0)>0 AND ISNULL(A.TypeID,0)=0 AND ISNULL(A.IsError,0)=0 AND B.ID IS NULL \n");
                // Overwrites saved rows that match a submitted, unflagged cell with a positive
                // class.
                Sql.Append(" Update A \n" +
                           "\t\tSet ClassID=B.ClassID ,CycIndex=B.CycIndex ,\n" +
                           "          DepartmentID=B.DepartmentID,BusinessID=B.BusinessID,PostID=B.PostID,\n" +
                           "          UpdateDate=GetDate(),UpdateUserID=" + SystemUsers.UserID.ToString() + "\n" +
                           " From  HR_UserWorkClass A \n" +
                           " inner JOIN #UserWorkClass B ON A.UserID=B.UserID AND A.WorkDate=B.WorkDate \n" +
                           "\tWhere ISNULL(B.ClassID,0)>0 AND ISNULL(B.TypeID,0)=0 AND ISNULL(B.IsError,0)=0 \n");

                // A submitted, unflagged cell with ClassID 0 or null deletes the saved row for
                // that user and date.
                Sql.Append("Delete From HR_UserWorkClass Where ID in( \n" +
                           "\tSelect B.ID \n" +
                           " From  #UserWorkClass A \n" +
                           " inner JOIN HR_UserWorkClass B ON A.UserID=B.UserID AND A.WorkDate=B.WorkDate \n" +
                           " Where ISNULL(A.ClassID,0)=0 AND ISNULL(A.TypeID,0)=0 AND ISNULL(A.IsError,0)=0 )\n");

                // Only flagged submitted cells are returned; R and C above zero exclude rows
                // loaded from the database, whose R and C are null.
                Sql.Append("select * from #UserWorkClass Where IsError=1 and isnull(R,0)>0 and Isnull(C,0)>0 \n");
                // The temp table is dropped at the end of the same batch.
                Sql.Append("Drop Table #UserWorkClass \n");
                if (Sql.Length > 0)
                {
                    // The batch runs as a query, so its final SELECT fills dt.
                    rc = DataSource.Query(Sql.ToString(),null, dt);
                }
            }
            catch (Exception ex)
            {
                // The exception is recorded only in the local rc; the caller receives dt, which
                // may be empty.
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            // Returns the conflict rows, not the ReturnCode, so a failed batch cannot be told
            // apart from a clean one by this result alone.
            return dt;
        }

        /// <summary>
        /// 功能:保存班制
        /// 日期:2012.11.01
        /// </summary>
        public StringBuilder SaveCheckClass(Hashtable ht)
        {
            StringBuilder Sql = new StringBuilder();
            // Values are embedded quoted, unlike SaveClass, so SQL Server converts them to the
            // temp table's column types; a non-numeric UserID or ClassID makes the batch fail.
            string UserID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["UserID"].ToString());
            string DepartmentID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["DepartmentID"].ToString());
            string BusinessID = PublicFunction.IsNull(COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["BusinessID"].ToString()));
            string PostID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["PostID"].ToString());
            string ClassID = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["ClassID"].ToString());
            int Cycidx = COSystemLib.Base.PublicFuction.CNullToInt(ht["CycIDX"].ToString());
            string Date = COSystemLib.Base.PublicFuction.CNullToDate(ht["Date"], "yyyy-MM-dd");
            // R and C are the cell's position as supplied by the caller; CheckSave returns them so
            // flagged cells can be located.
            string R = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["R"].ToString());
            string C = COSystemLib.Base.PublicFuction.CStrToSqlStr(ht["C"].ToString());
            // Only inserts into the #UserWorkClass table, so this fragment is valid only inside
            // the batch that CheckSave builds.
            Sql.Append("\tInsert Into #UserWorkClass(UserID,DepartmentID,PostID,BusinessID,ClassID,CycIndex,WorkDate,R,C) \n" +
                       "\tSelect '" + UserID + "','" + DepartmentID + "','" + PostID + "'," + BusinessID + ",'" + ClassID + "','" + Cycidx + "','" + Date + "','" + R + "','" + C + "' \n");

            return Sql;
        }
        #endregion

        #region function Del (离职删除班制)

        /// <summary>
        /// 功能:离职删除班制
        /// 日期:2012.11.01
        /// </summary>
        public ReturnCode Del(Hashtable ht)
        {
            StringBuilder Sql = new StringBuilder();
            // The employee whose shifts are removed comes from the table, and ForceDate sets where
            // the removal applies.
            long UserID = COSystemLib.Base.PublicFuction.CNullToInt64(ht["UserID"].ToString());
            DateTime ForceDate = COSystemLib.Base.PublicFuction.CNullToDate(ht["ForceDate"].ToString());
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            // ForceDate is sent as a yyyy-MM-dd string.
            pl.addParameter("@ForceDate", SqlDbType.VarChar, 0, ForceDate.ToString("yyyy-MM-dd"));
            // The employee goes in @UUserID and the operator in @UserID, the reverse of how the
            // names read elsewhere in this class.
            pl.addParameter("@UUserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            rc=DataSource.RunProc("HR_Resign_DelWorkClass", pl);
            pl.clareParameters();
            return rc;
        }
        #endregion

        #region function WorkClassInfoReset  (重新计算员工出勤)

        /// <summary>
        /// 功能:重新计算员工出勤
        /// 日期:2012.09.07
        /// </summary>
        public ReturnCode WorkClassInfoReset(string Users,string BeginDate, string EndDate)
        {
            ParameterList pl = new ParameterList();
            // Users, BeginDate and EndDate are passed as given; the dates are limited to 20
            // characters and the procedure interprets the Users list.
            pl.addParameter("@Users", SqlDbType.VarChar, 0, Users);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("HR_WorkClassInfoReset", pl);
        }
        #endregion
    }
}
