/*
 * Keeps daily attendance records in HR_WorkCheck and monthly summaries in HR_WorkCheckInfo. It
 * loads, queries and pages them, writes change logs and runs the related stored procedures. Most
 * procedure calls turn a Hashtable into a parameter list and add the current user's id from
 * SystemUsers. Save is the main write path: it splits a packed string into rows, has SaveCheck and
 * SaveRemark emit INSERTs into temp tables, adds logging through GetWorkCheckOperationLog, then
 * replaces the stored rows in one batch. Two static flags cache system parameters for the life of
 * the process.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Data.SqlClient;
using HumanResourceLib;



namespace HumanResourceLib.Assess.WorkCheck
{
    public class WorkCheck : BusinessBase
    {
        /// <summary>
        /// Binds the base class to HR_WorkCheck, the table that add, add1, update and delete submit
        /// against.
        /// </summary>
        public WorkCheck() : base("HR_WorkCheck")
        {
        }

        /// <summary>
        /// 是否允许HR专员修改考勤记录数据？默认是不可以修改
        /// </summary>
        public static bool IsEditFire
        {
            // The parameter is read only on the first get; later gets reuse _IsEditFire, so a
            // changed setting is seen only after the process restarts. A value of 1 gives true;
            // any other number gives false.
            get {
                if (_IsEditFire < 0)
                {
                    _IsEditFire = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("10401510", "1"));
                    return _IsEditFire == 1;
                }
                else
                    return _IsEditFire == 1;
            }
        }

        /// <summary>
        /// -1 means not yet loaded. If the loaded value is itself negative, it is read again on
        /// every get.
        /// </summary>
        private static int _IsEditFire = -1;

        /// <summary>
        /// Uses the same load-once pattern as IsEditFire, with its own parameter and the
        /// _ShowDiffRecord cache.
        /// </summary>
        public static bool IsShowDiffRecord
        {
            get
            {
                if (_ShowDiffRecord < 0)
                {
                    _ShowDiffRecord = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("10401525", "1"));
                    return _ShowDiffRecord == 1;
                }
                else
                    return _ShowDiffRecord == 1;
            }
        }

        private static int _ShowDiffRecord = -1;

        /// <summary>
        /// Each Hashtable entry becomes a VarChar parameter named by its key as is, with the value
        /// turned to text by ToString, so a null value throws. The procedure's result rows are
        /// returned as they come.
        /// </summary>
        public DataTable QueryUserYearInfo(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 99000, ide.Value.ToString());
            }
                DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_User_YearInfo", pl, dt);
            return dt;
        }
        public ReturnCode LoadExcel(Hashtable ht)
        {
            ParameterList pl=PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkCheck_LoadExcel", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }
        /// <summary>
        /// Same flow as LoadExcel, but it calls HR_WorkCheck_LoadExcel0.
        /// </summary>
        public ReturnCode LoadExcel0(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HR_WorkCheck_LoadExcel0", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        public DataTable QueryUser(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 99000, ide.Value.ToString());
            }
            pl.addParameter("@UserID",SqlDbType.BigInt,0,SystemUsers.UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryUser", pl, dt);
            return dt;
        }
        /// <summary>
        /// Same as QueryUser, but against HR_WorkCheckAudit_QueryUser.
        /// </summary>
        public DataTable QueryAuditUser(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 99000, ide.Value.ToString());
            }
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheckAudit_QueryUser", pl, dt);
            return dt;
        }

        /// <summary>
        /// Same as QueryUser, but against HR_WorkCheck_QueryUserChange.
        /// </summary>
        public DataTable QueryUserChange(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 99000, ide.Value.ToString());
            }
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryUserChange", pl, dt);
            return dt;
        }



        /// <summary>
        /// Condition is appended right after "where 1=1", so it must start with And, or be null for
        /// all rows. Results are newest check date first. The left join keeps records whose type is
        /// missing, and their Flag then falls back to 1.
        /// </summary>
        public DataTable query(string Condition )
        {
           
            string sSQL = @" Select A.*,
 IsNull(B.Flag,1) as Flag,B.WorkCheckName, B.TypeID,B.Color,B.mark  
 From HR_WorkCheck A WITH(NOLOCK) 
 Left join HR_WorkCheckType B on A.workchecktype=B.ID 
 where 1=1 
";
            if (Condition != null) sSQL += Condition;
            sSQL += " order by A.checkDate desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// Turns a comma list into whole numbers for an IN clause. Each piece is trimmed of spaces
        /// and single quotes and kept only if it parses as a long. For example, "'5', 7,x" gives
        /// "5,7". If nothing parses, the result is "-1", so the IN list is never empty; a null ids
        /// throws on Split.
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in ids.Split(','))
            {
                long v;
                if (long.TryParse(s.Trim().Trim('\''), out v))
                    sb.Append(sb.Length > 0 ? "," : "").Append(v);
            }
            return sb.Length > 0 ? sb.ToString() : "-1";
        }

        /// <summary>
        /// UserID may hold several ids separated by commas, and only the numeric ones reach the IN
        /// list through ToIdList. Both dates are inclusive bounds bound as parameters. CheckDate is
        /// also returned as a yyyy-mm-dd string (style 121 cut to 10 characters) ahead of A.*,
        /// which repeats the column name.
        /// </summary>
        public DataTable Query(string UserID,DateTime BeginDate,DateTime EndDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, EndDate);
            string strSql = string.Format(@"Select Convert(varchar(10),A.CheckDate,121) as CheckDate,A.*,
IsNull(B.Flag,1) as Flag,B.WorkCheckName, B.TypeID,B.Color,B.Mark 
From HR_WorkCheck A WITH(NOLOCK)
Left Join HR_WorkCheckType B  on A.WorkCheckType=B.ID 
Where A.UserID IN({0})
And A.CheckDate>=@BeginDate 
And A.CheckDate<=@EndDate ", ToIdList(UserID));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns the same columns as the date-range overload, but filters by audit id and the
        /// user list instead of dates.
        /// </summary>
        public DataTable Query(string UserID, long AuditID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AuditID", SqlDbType.BigInt, 0, AuditID);
            string strSql = string.Format(@"Select Convert(varchar(10),A.CheckDate,121) as CheckDate,A.*,
                IsNull(B.Flag,1) as Flag,B.WorkCheckName, B.TypeID,B.Color,B.Mark 
                From HR_WorkCheck A WITH(NOLOCK)
                Left Join HR_WorkCheckType B  on A.WorkCheckType=B.ID 
                Where A.AuditID =@AuditID and A.UserID IN({0})", ToIdList(UserID));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        public ReturnCode LoadCard(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 8000, ide.Value.ToString());
            }
                pl.addParameter("@UserID",SqlDbType.BigInt,0,SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            rc = DataSource.RunProc("HR_WorkCheck_LoadCard", pl, dt);

            // A result with exactly one column is read as an error message: the code becomes -100
            // and the first cell becomes Summary. Otherwise Table2Str turns the table into
            // Message, using the UserID column.
            if (dt.Columns.Count == 1)
            {
                rc.Code = -100;
                rc.Summary = dt.Rows[0][0].ToString();//显示错误信息
            }
            else
            {
                rc.Message = PublicFunction.Table2Str(dt,"UserID");//返回的信息
            }
            return rc;
        }

        /// <summary>
        /// 快速加班或请假操作
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode ProcessExpress(Hashtable ht)
        {
            // Builds parameters with Hashtable2Pl and adds the current user as @CreateUserID. The
            // procedure's rows land in dt, but only its ReturnCode is returned.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            rc = DataSource.RunProc("HR_WorkCheck_Express", pl, dt);

            return rc;
        }
        public ReturnCode LoadClass(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 8000, ide.Value.ToString());
            }
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            rc = DataSource.RunProc("HR_WorkCheck_LoadClass", pl, dt);

            // When rows come back and Data2Code leaves the code at 0 or above, the first cell
            // becomes both Code and Summary; for example, a first cell of 12 gives Code 12 and
            // Summary "12".
            if (dt.Rows.Count > 0)
            {
                PublicFunction.Data2Code(dt,ref rc);
                if (rc.Code >= 0)
                {
                    rc.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    rc.Summary = PublicFuction.CNullToInt(dt.Rows[0][0]).ToString();//返回的信息
                }
            }
            else
            {
                // With no rows, the code becomes -100 with a fixed message only if the request
                // carried @TrialMonth; otherwise the procedure's own code is returned untouched.
                if (ht["@TrialMonth"] != null)
                {
                    rc.Code = -100;
                    rc.Summary = "当前部门范围内没有考勤数据可以提交审批！";//返回的信息
                }
            }
            return rc;
        }

        /// <summary>
        /// Accepts the full-width 。 and ， as decimal points before converting, so "1。5" and "1，5"
        /// both give 1.5; a null Number throws on Replace.
        /// </summary>
        public static string FormatNumber(string Number)
        {
            return PublicFuction.CNullToDec(Number.Replace("。", ".").Replace("，", ".")).ToString();
        }
        /// <summary>
        /// Returns SQL text that fills #Check, the temp table created in Save, for one person and
        /// one day. WorkCheckID, Number, Reason and TaskID are parallel lists split on ◎ and read
        /// at the same index, so the other three need at least as many items as WorkCheckID.
        /// DepartmentID, WorkCheckID, Number, Reason, TaskID and RecordID must be present, since
        /// ToString is called on each.
        /// </summary>
        public StringBuilder SaveCheck(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            string SUserID = PublicFuction.CNullToInt64(ht["UserID"]).ToString();
            string DepartmentID=PublicFuction.CStrToSqlStr(ht["DepartmentID"].ToString());
            string CheckTypes = PublicFuction.CStrToSqlStr(ht["WorkCheckID"].ToString());
            string[] ArCheckTypes = CheckTypes.Split('◎');
            string Numbers = PublicFuction.CStrToSqlStr(ht["Number"].ToString());
            string[] ArNumbers = Numbers.Split('◎');
            string Reason = PublicFuction.CStrToSqlStr(ht["Reason"].ToString());
            string[] ArReasons = Reason.Split('◎');
            string Task = PublicFuction.CStrToSqlStr(ht["TaskID"].ToString());
            string[] ArTask = Task.Split('◎');
            string Record =PublicFuction.CStrToSqlStr(ht["RecordID"].ToString()).Contains("1")?"1":"";
            string manualModify = "";
            // When ManualModify is present and non-empty, it is turned into an integer string and
            // written to IsEdited; otherwise the IsEdited column is left out of the insert.
            if (ht["ManualModify"] != null)
            {
                manualModify = PublicFuction.CNullToStr(ht["ManualModify"].ToString());
                if (manualModify != "")
                    manualModify = PublicFuction.CNullToInt(manualModify).ToString();
            }
            DateTime ADate = PublicFuction.CNullToDate(ht["Date"]);
            // A date in year 1900 or earlier, or in 9999 or later, returns an empty builder, so
            // that row writes nothing.
            if (ADate.Year <= 1900 || ADate.Year >= 9999) return sb;
            // With several types, each type id above 0 gets its own insert; ids that are 0 or not
            // numeric are skipped. For example, "3◎0◎5" produces two rows, one for type 3 and one
            // for type 5.
            if (ArCheckTypes.Length > 1)
            {
                for (int i = 0; i < ArCheckTypes.Length; i++)
                {
                    if (PublicFuction.CNullToInt(ArCheckTypes[i]) > 0)
                    {
                        if (manualModify != "")
                        {
                            sb.AppendLine("	Insert Into #Check(UserID,WorkCheckType,Number,Reason,CheckDate,TaskID,DepartmentID,IsEdited)");
                            sb.AppendLine(string.Format(@"Select {0},'{1}','{2}','{3}','{4}','{5}','{6}','{7}'", SUserID, ArCheckTypes[i], FormatNumber(ArNumbers[i]), ArReasons[i], ADate.ToString("yyyy-MM-dd"), ArTask[i], DepartmentID, manualModify));
                        }
                        else
                        {
                            sb.AppendLine("	Insert Into #Check(UserID,WorkCheckType,Number,Reason,CheckDate,TaskID,DepartmentID)");
                            sb.AppendLine(string.Format(@"Select {0},'{1}','{2}','{3}','{4}','{5}','{6}'", SUserID, ArCheckTypes[i], FormatNumber(ArNumbers[i]), ArReasons[i], ADate.ToString("yyyy-MM-dd"), ArTask[i], DepartmentID));
                        }
                    }
                }
            }
            else
            {
                // With a single type, a positive id inserts one full row.
                if (PublicFuction.CNullToInt(ArCheckTypes[0]) > 0)
                {
                    sb.Append("	Insert Into #Check(UserID,WorkCheckType,Number,Reason,CheckDate,TaskID,DepartmentID");
                    if (manualModify != "")
                    {
                        sb.Append(",IsEdited) " +
                            "\n	Select " + SUserID + ",'" + ArCheckTypes[0] + "','" + FormatNumber(ArNumbers[0]) + "','" + ArReasons[0] + "','" + ADate.ToString("yyyy-MM-dd") + "','" + ArTask[0]+"','"+DepartmentID+"',"+manualModify+"\n");
                    }
                    else
                    {
                        sb.Append(") " +
                            "\n	Select " + SUserID + ",'" + ArCheckTypes[0] + "','" + FormatNumber(ArNumbers[0]) + "','" + ArReasons[0] + "','" + ADate.ToString("yyyy-MM-dd") + "','" + ArTask[0] + "','" + DepartmentID + "' \n");
                    }
                }
                else
                {
                    // Otherwise a row with a null type, holding only the date and department, is
                    // still inserted. Save later deletes that day's stored records because of this
                    // row but inserts nothing for it, since it keeps only types above 0.
                    sb.Append("	Insert Into #Check(UserID,WorkCheckType,CheckDate,DepartmentID");
                    if (manualModify != "")
                    {
                        sb.Append(",IsEdited) " +
                            "\n	Select " + SUserID + ",Null,'" + ADate.ToString("yyyy-MM-dd") + "','" + DepartmentID + "'," +manualModify+ "\n");
                    }
                    else
                    {
                        sb.Append(") " +
                            "\n	Select " + SUserID + ",Null,'" + ADate.ToString("yyyy-MM-dd") + "','" + DepartmentID + "' \n");
                    }
                }
            }
            return sb;
        }

        /// <summary>
        /// Returns one INSERT into #Info, with the month written as yyyyMM and the counts as
        /// decimals. DepartmentID, Remark and WorkDay must be present, since ToString is called on
        /// them; the other counts default to "0" when absent.
        /// </summary>
        public StringBuilder SaveRemark(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            string SUserID = PublicFuction.CNullToInt64(ht["UserID"]).ToString();
            string DepartmentID = PublicFuction.CStrToSqlStr(ht["DepartmentID"].ToString());
            string Remark = PublicFuction.CStrToSqlStr(ht["Remark"].ToString());
            decimal WorkDay = PublicFuction.CNullToDec(ht["WorkDay"].ToString());
            DateTime CheckMonth =PublicFuction.CNullToDate(ht["CheckMonth"]);
            decimal RealDay = PublicFuction.CNullToDec(ht["RealDay"]!=null ?ht["RealDay"]:"0");//实出勤
            decimal Other0 = PublicFuction.CNullToDec(ht["Other0"] != null ? ht["Other0"] : "0");//滞留逃卡天数
            decimal Other1 = PublicFuction.CNullToDec(ht["Other1"] != null ? ht["Other1"] : "0");//代加班
            decimal OrdinaryOvertime = PublicFuction.CNullToDec(ht["OrdinaryOvertime"] != null ? ht["OrdinaryOvertime"] : "0");//平时加班
            decimal NationalOvertime = PublicFuction.CNullToDec(ht["NationalOvertime"] != null ? ht["NationalOvertime"] : "0");
            decimal WeekendOvertime = PublicFuction.CNullToDec(ht["WeekendOvertime"] != null ? ht["WeekendOvertime"] : "0");
            decimal ForgetClock = PublicFuction.CNullToDec(ht["ForgetClock"] != null ? ht["ForgetClock"] : "0");

            sb.Append("Insert Into #Info(UserID,CheckMonth,WorkDay,RealDay,Other0,Other1,OrdinaryOvertime,NationalOvertime,WeekendOvertime,ForgetClock,Remark,DepartmentID) \n\tSelect " + SUserID + ",'" + CheckMonth.ToString("yyyyMM") + "'," + WorkDay.ToString() + "," + RealDay.ToString() + "," + Other0 +"," 
+ Other1 + "," + OrdinaryOvertime + "," + NationalOvertime + "," + WeekendOvertime + "," + ForgetClock + ",'" + Remark + "','" + DepartmentID + "'\n");
            return sb;
        }


        /// <summary>
        /// Joins the Hashtable's values with commas in enumeration order, which is not fixed. Save
        /// passes its set of user ids, so {"7","9"} gives "7,9" or "9,7".
        /// </summary>
        private string ht2str(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                sb.Append(sb.Length > 0 ? "," + ide.Value.ToString() : ide.Value.ToString());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Param holds rows separated by ζ, each parsed by Str2HashTable. Rows with a Remark key
        /// are month summaries (SaveRemark, and bl is set); all other rows are daily records
        /// (SaveCheck), whose user ids are collected once in ht. All the pieces are joined into one
        /// batch and sent with a single Execute. Any exception becomes code -100 with its message.
        /// </summary>
        public ReturnCode Save(string Param)
        {
            ReturnCode rc = new ReturnCode();
            //主数据
            try
            {
                string[] Stus = Param.Split('ζ');
                StringBuilder sb = new StringBuilder();
                string date=string.Empty;
                bool bl = false;
                Hashtable ht = new Hashtable();
                // These temp tables live only for this batch: #Check receives daily rows and #Info
                // monthly ones. RecordID stays 0 unless it is matched below.
                sb.Append(@"
declare @RecordID int
Create Table #Check(UserID bigint,WorkCheckType bigint,Number Money default(0),Reason varchar(1000),CheckDate DateTime,TaskID int,RecordID int default(0),DepartmentID varchar(50),IsEdited int)
Create Table #Info(UserID bigint,CheckMonth int,WorkDay Money,RealDay Money,Other0 Money,Other1 Money,OrdinaryOvertime Money,NationalOvertime Money,WeekendOvertime Money,ForgetClock Money,Remark  varchar(1000),DepartmentID varchar(50))
");
                string OperatorID = SystemUsers.UserID.ToString();
                for (int i = 0; i < Stus.Length; i++)
                {
                    // This is break, not continue: a blank piece, such as the empty text after a
                    // trailing ζ, ends the loop and later pieces are ignored.
                    if (Stus[i].Trim().Equals(string.Empty)) break;
                    Hashtable hht = PublicFunction.Str2HashTable(Stus[i]);
                    if(hht["Remark"] != null)
                    {
                        sb.Append(SaveRemark(hht));
                        bl = true;
                    }
                    else
                    {
                        // ht serves as a set of distinct user ids; the key is checked first
                        // because Hashtable.Add throws on a duplicate.
                        if (ht[PublicFuction.CNullToInt64(hht["UserID"]).ToString()] == null)
                        {
                            ht.Add(PublicFuction.CNullToInt64(hht["UserID"]).ToString(), PublicFuction.CNullToInt64(hht["UserID"]).ToString());
                        }
                        sb.Append(SaveCheck(hht));
                        date = hht["Date"].ToString();
                    }
                }
                // #Data takes a copy of the stored rows for every user and day being saved, before
                // anything is deleted. The stored RecordID is then copied onto each incoming row
                // with the same type, so it survives the replace.
                if (ht.Count > 0)
                {
                    sb.Append(@"
Select 
b.* INTO #Data 
From #Check a 
inner join HR_WorkCheck b WITH(NOLOCK) on b.UserID =a.UserID and b.CheckDate=a.CheckDate

Update A 
Set RecordID=D.RecordID
From #Check A
Inner Join #Data D ON A.UserID=D.UserID And A.CheckDate=D.CheckDate And A.WorkCheckType=D.WorkCheckType
");
                }
                // This must come after #Data exists and before the delete, since the log compares
                // old rows (#Data) with new ones (#Check). With an empty ht it returns empty text,
                // which matches the case where #Data is never created.
                sb.Append(GetWorkCheckOperationLog(ht));
                if (ht.Count > 0)
                {
                    // An incoming row with no stored row of the same type, number and department,
                    // on a day that already has stored rows, gets IsEdited 1. A type that was
                    // already stored with IsEdited 1 keeps that mark. Both updates overwrite
                    // whatever SaveCheck wrote from ManualModify for those rows.
                    sb.Append(@"
UPDATE a set a.IsEdited = 1
from #Check a 
inner join #Data bb on bb.UserID =a.UserID and bb.CheckDate=a.CheckDate
where not exists(
select 1 from #Data b
where a.CheckDate=b.CheckDate and a.UserID = b.UserID and a.WorkCheckType=b.WorkCheckType and a.Number=b.Number and a.DepartmentID=b.DepartmentID
) 

UPDATE a Set a.IsEdited = b.IsEdited
from #Check a 
Inner join #Data b on a.CheckDate=b.CheckDate and a.UserID=b.UserID And a.WorkCheckType=b.WorkCheckType  and b.IsEdited=1
");
                }
                // The transaction covers only the deletes, the inserts and the count update; the
                // temp table setup and the logging run before it.
                sb.Append("\r\nbegin tran \r\n");
                if (ht.Count > 0)
                {
                    // Replaces whole days: every stored row for a saved user and date is deleted.
                    // Then only incoming rows with a type above 0 are inserted, with the operator
                    // stamped as CheckBy.
                    sb.Append(string.Format(@"
Delete A WITH(ROWLOCK) From HR_WorkCheck A Inner Join #Check B On A.UserID=B.UserID And A.CheckDate=B.CheckDate
Insert Into HR_WorkCheck(UserID,WorkCheckType,Number,Reason,CheckDate,CheckBy,TaskID,RecordID,DepartmentID,IsEdited)
Select UserID,WorkCheckType,Number,Reason,CheckDate,{0},TaskID,RecordID,DepartmentID,IsEdited 
From #Check Where WorkCheckType>0 
", OperatorID));
                }
                if (bl)
                {
                    // Monthly summaries are replaced per user and month in the same way, with the
                    // operator stamped as CreateUserID.
                    sb.Append(string.Format(@"
Delete A WITH(ROWLOCK) From HR_WorkCheckInfo A Inner Join #Info B On A.UserID=B.UserID And A.CheckMonth=B.CheckMonth 
Insert Into HR_WorkCheckInfo(UserID,CheckMonth,WorkDay,RealDay,Other0,Other1,OrdinaryOvertime,NationalOvertime,WeekendOvertime,ForgetClock,Remark,CreateUserID,DepartmentID)
Select UserID,CheckMonth,WorkDay,RealDay,Other0,Other1,OrdinaryOvertime,NationalOvertime,WeekendOvertime,ForgetClock,Remark,{0},DepartmentID From #Info
", OperatorID));
                }

                //将迟到次数，早退次数写入考勤记录表中
                if(ht.Count > 0 || bl)
                {
                    // Recomputes LateTimes and LeaveEarlyTimes on the month summaries from daily
                    // records whose type has IsRecord=1. Only records inside that month's date
                    // range from HR_MonthClosing count. When the system parameter checked here is
                    // set, the sums are kept per department; otherwise they are kept per user
                    // across departments. A month with no such records is not updated, because the
                    // inner join on the type drops it.
                    sb.Append(@"IF EXISTS(Select 1 From System_ParamValue A WITH(NOLOCK) Where A.ParamTypeID='10402018' And A.ParamValueID=1 AND ParamValue=1)
                                BEGIN
	                                UPDATE T SET LateTimes=ISNULL(D.LateTimes,0),LeaveEarlyTimes=ISNULL(D.LeaveEarlyTimes,0)
	                                FROM dbo.HR_WorkCheckInfo T
	                                INNER JOIN(
		                                SELECT A.CheckMonth,A.UserID,A.DepartmentID,SUM(ISNULL(C.LateTimes,0)) AS LateTimes,SUM(ISNULL(C.LeaveEarlyTimes,0)) AS LeaveEarlyTimes
		                                FROM #Info A
		                                LEFT JOIN dbo.HR_MonthClosing B ON A.CheckMonth=B.CloseMonth
		                                LEFT JOIN dbo.HR_WorkCheck C ON C.CheckDate>=B.BeginDate AND C.CheckDate<=B.EndDate 
					                                AND C.UserID=A.UserID AND A.DepartmentID=C.DepartmentID
                                        Inner Join HR_WorkCheckType E WITH(ROWLOCK) On C.WorkCheckType=E.ID And E.IsRecord=1
		                                GROUP BY A.CheckMonth,A.UserID,A.DepartmentID
	                                ) D ON T.CheckMonth=D.CheckMonth AND T.UserID=D.UserID AND T.DepartmentID=D.DepartmentID
                                END
                                ELSE
                                BEGIN
	                                UPDATE T SET LateTimes=ISNULL(D.LateTimes,0),LeaveEarlyTimes=ISNULL(D.LeaveEarlyTimes,0)
	                                FROM dbo.HR_WorkCheckInfo T
	                                INNER JOIN(
		                                SELECT A.CheckMonth,A.UserID,SUM(ISNULL(C.LateTimes,0)) AS LateTimes,SUM(ISNULL(C.LeaveEarlyTimes,0)) AS LeaveEarlyTimes
		                                FROM #Info A
		                                LEFT JOIN dbo.HR_MonthClosing B ON A.CheckMonth=B.CloseMonth
		                                LEFT JOIN dbo.HR_WorkCheck C ON C.CheckDate>=B.BeginDate AND C.CheckDate<=B.EndDate 
					                                AND C.UserID=A.UserID
                                        Inner Join HR_WorkCheckType E WITH(ROWLOCK) On C.WorkCheckType=E.ID And E.IsRecord=1
		                                GROUP BY A.CheckMonth,A.UserID
	                                ) D ON T.CheckMonth=D.CheckMonth AND T.UserID=D.UserID 
                                END");

                }

                sb.Append(@"
if(@@error != 0) rollback
else commit tran 
");
                if (ht.Count > 0)
                {
                    // This runs after the commit and outside the transaction, passing the saved
                    // user ids as a comma list together with the operator.
                    sb.Append("\n exec HR_WorkCheck_Year_Use @Users='" + ht2str(ht) + "',@UserID=" + SystemUsers.UserID + " \n");
                }
                if (sb.Length > 0)
                {
                    // sb always holds at least the temp table setup, so Execute runs once Save
                    // gets this far.
                    rc=DataSource.Execute(sb.ToString(), null);
                }
            }
            catch (Exception ee)
            {
                rc.Code = -100;
                rc.Summary = ee.Message;
            }
            return rc;
        }

        /// <summary>
        /// Builds INSERTs into HR_WorkCheckLog by comparing stored rows (#Data) with incoming rows
        /// (#Check). A stored row on a saved day with no identical incoming row is logged as
        /// OperateType 2. An incoming row with a type above 0 and no identical stored row is logged
        /// as OperateType 1. Rows match on user, date, type, number and reason, with a null reason
        /// equal to an empty one. User is read only for its Count, and an empty set returns empty
        /// text.
        /// </summary>
        public StringBuilder GetWorkCheckOperationLog( Hashtable User)
        {
            StringBuilder sb = new StringBuilder();
            if (User.Count == 0) return sb;
             sb.Append(string.Format(@"
insert into HR_WorkCheckLog(UserID,CheckDate,Summary,OperatorDate,DepartmentID,DepartmentName,AncestorName,
 WCUserID,WCUserName,WorkCheckTypeID,WorkCheckName,OperateType,Number,AncestorID,TaskID)
select distinct {0},BB.CheckDate,'[界面修改]'+IsNull(aa.Reason,''),GETDATE(),U.DepartmentID,D.DepartmentName,D.AncestorName,
AA.UserID,U.UserName,aa.WorkCheckType,TT.WorkCheckName,2,aa.Number,D.AncestorID,aa.TaskID
From #Check BB
Inner Join #Data aa WITH(NOLOCK) On aa.UserID=BB.UserID And aa.CheckDate=BB.CheckDate 
Left Join HR_WorkCheckType tt WITH(NOLOCK) on aa.WorkCheckType=tt.ID
LEFT JOIN System_Users U WITH(NOLOCK) ON AA.UserID = U.UserID
LEFT JOIN System_Department D WITH(NOLOCK) ON U.DepartmentID = D.DepartmentID
where not exists(select 1 from #Check bb where aa.UserID = bb.UserID and aa.CheckDate=bb.CheckDate and aa.WorkCheckType=bb.WorkCheckType and aa.Number=bb.Number and isnull(aa.Reason,'') = isnull(bb.Reason,''))
UNION ALL
select distinct {0},AA.CheckDate,'[界面修改]'+IsNull(aa.Reason,''),GETDATE(),U.DepartmentID,D.DepartmentName,D.AncestorName,
AA.UserID,U.UserName,aa.WorkCheckType,TT.WorkCheckName,1,aa.Number,D.AncestorID,aa.TaskID
from #Check aa
LEFT JOIN HR_WorkCheckType tt WITH(NOLOCK) on aa.WorkCheckType=tt.ID 
LEFT JOIN System_Users U WITH(NOLOCK) ON AA.UserID = U.UserID
LEFT JOIN System_Department D WITH(NOLOCK) ON U.DepartmentID = D.DepartmentID
Where aa.WorkCheckType>0
and not exists(select 1 from #Data bb where aa.UserID = bb.UserID and aa.CheckDate=bb.CheckDate and aa.WorkCheckType=bb.WorkCheckType and aa.Number=bb.Number and isnull(aa.Reason,'') = isnull(bb.Reason,''))
",SystemUsers.UserID));
            return sb;
        }

        /// <summary>
        /// Condition is appended after "WHERE 1=1", so it must start with AND. Only logs about
        /// people in departments the current user has rights to are returned, through the inner
        /// join on System_UserDepartmentRight, newest first. Numbers repeats Number as a float, and
        /// OperateType '1' shows as 新增 while anything else shows as 删除.
        /// </summary>
        public DataTable QueryLog(string Condition)
        {
            DataTable dt = new DataTable();
            string sSQL = @" SELECT A.*,
           CAST(A.Number as float) as Numbers,
           B.UserName,
           CASE WHEN A.OperateType='1' THEN '新增' ELSE '删除' END AS OperateTypeName 
           FROM HR_WorkCheckLog A WITH(NOLOCK) 
           Inner Join System_Users U WITH(NOLOCK) On A.WCUserID=U.UserID 
           Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID 
           LEFT JOIN System_Users B  WITH(NOLOCK) ON A.UserID = B.UserID
           WHERE 1=1 " + Condition;
            sSQL += " ORDER BY A.OperatorDate DESC ";
            ParameterList ParaList = new ParameterList();
            ParaList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(sSQL, ParaList, dt);
            ParaList.clare();
            return dt;
        }

        /// <summary>
        /// Matching log ids are first numbered 1, 2, 3… in newest-first order in #Temp_log. Then
        /// rows numbered Page*PageSize+1 through Page*PageSize+PageSize are returned, each carrying
        /// the total match count as Obtelix_count. Page is zero-based: Page 2 with PageSize 20
        /// gives rows 41 to 60.
        /// </summary>
        public DataTable QueryLog(string Condition,int PageSize,int Page)
        {
            DataTable dt = new DataTable();
            string sSQL = @"CREATE TABLE #Temp_log(ID	BIGINT IDENTITY(1,1),WorkCheckLogID	BIGINT) 
 DECLARE @Obtelix_count INT 
 INSERT INTO #Temp_log(WorkCheckLogID)
 SELECT A.ID
FROM HR_WorkCheckLog A WITH(NOLOCK) 
Inner Join System_Users U WITH(NOLOCK) On A.WCUserID=U.UserID 
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID 
 LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID = B.UserID 
 WHERE 1=1 " + Condition + @" 
 ORDER BY A.OperatorDate DESC 
";
            sSQL +=  @" SELECT @Obtelix_count=COUNT(*) FROM #Temp_log 
";
            sSQL += @" SELECT @Obtelix_count AS Obtelix_count,A.*,
CAST(A.Number as float) as Numbers,
B.UserName,
CASE WHEN A.OperateType='1' THEN '新增' ELSE '删除' END AS OperateTypeName 
FROM HR_WorkCheckLog A WITH(NOLOCK) 
Inner JOIN #Temp_log T ON T.WorkCheckLogID=A.ID 
LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID = B.UserID 
WHERE T.ID Between (@Page*@PageSize+1) AND (@Page*@PageSize+@PageSize)";
            sSQL += " ORDER BY A.OperatorDate DESC \n";
            sSQL += " Drop Table #Temp_log ";
            ParameterList ParaList = new ParameterList();
            ParaList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ParaList.addParameter("@Page", SqlDbType.Int, 0, Page);
            ParaList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            DataSource.Query(sSQL, ParaList, dt);
            ParaList.clare();
            return dt;
        }

        /// <summary>
        /// 考勤统计的查询
        /// </summary>
        /// <param name="userId">查询的用户</param>
        /// <param name="year">查询年份</param>
        /// <param name="month">查询月份</param>
        /// <returns></returns>
        public DataTable getTotal(string userId, string year, string month)
        {
            // Each filter is added only when its argument is neither null nor "0". Year and month
            // are compared against the parts of BeginDate. The query sums trueTime and trueDay per
            // user and type.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            string strSql = " Select A.userId,A.WorkCheckType,B.WorkCheckName,B.color,sum(A.trueTime) as r_time ,sum(A.trueDay) as r_day from HR_WorkCheck A WITH(NOLOCK) \n left join HR_WorkCheckType B WITH(NOLOCK) on A.WorkCheckType = B.ID \n Where 1=1 \n";
            if (userId != null && !userId.Equals("0"))
            {
                strSql = strSql + " AND A.userId = @QueryUserID";
                pl.addParameter("@QueryUserID", SqlDbType.VarChar, 50, userId);
            }
            if (year != null && !year.Equals("0"))
            {
                strSql = strSql + " AND DatePart(yy,A.BeginDate) = @QueryYear";
                pl.addParameter("@QueryYear", SqlDbType.VarChar, 50, year);
            }
            if (month != null && !month.Equals("0"))
            {
                strSql = strSql + " AND DatePart(mm,A.BeginDate) = @QueryMonth";
                pl.addParameter("@QueryMonth", SqlDbType.VarChar, 50, month);
            }
            strSql += " group by A.userId,A.WorkCheckType,B.WorkCheckName,B.color \n";
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 考勤报表查询结果
        /// </summary>
        /// <param name="UserID">考勤用户</param>
        /// <param name="strWhere">考勤记录查询条件</param>
        /// <returns></returns>
        public DataTable WorkCheckQuery(string UserID,string strWhere)
        {
            // Lists every user in departments the current user may see, with their attendance
            // rows. Because of the left join, a user with no records still appears once with empty
            // record columns. Rows are ordered by department, by three parameter orders, then by
            // user order and WorkDate. strWhere is appended as is and must start with And.
            DataTable dt = new DataTable();
            string sSQL = @" Select A.UserName,D.DepartmentName,B.*,DatePart(dd,B.BeginDate) AS beginDay, 
 DatePart(dd,B.EndDate) AS endDay,C.Color,C.TypeID,C.Mark ,C.WorkCheckName  From System_Users A WITH(NOLOCK) 
 Left Join HR_WorkCheck B WITH(NOLOCK) On A.UserID=B.UserID 
 Left Join HR_WorkCheckType C WITH(NOLOCK) on B.WorkCheckType = C.ID 
 Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID 
 left join system_paramvalue e on A.post = e.paramvalue and e.paramtypeid = '30'   
 left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
 left join system_paramvalue g on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And DR.DepartmentID=A.DepartmentID   Where 1=1 
";
            if (strWhere != null && !strWhere.Equals(""))
            {
                sSQL += strWhere;
            }
            sSQL += " Order By D.OrderStr,e.OrderID,f.OrderID,G.OrderID,A.OrderID,A.WorkDate ";
            DataSource.Query(sSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取人员本年度的考勤记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetWorkCheckInfo(long UserID,string workCheckTypes)
        {
            // Returns an empty table for user 0 or an empty type list. Otherwise it sums Number
            // per type for the current calendar year, from 1 January inclusive to the next 1
            // January exclusive, with the type list passed through ToIdList.
            DataTable dt=new DataTable();
            if (UserID == 0 || workCheckTypes == "") return dt;
            int year;
            year = DateTime.Now.Year;
            string sSQL = @" SELECT WorkCheckType,SUM(Number) SumNumber " +
       " FROM HR_WorkCheck WITH(NOLOCK) " +
       " WHERE UserID  = " + UserID +
       " AND  CheckDate>='" + DateTime.Now.ToString("yyyy-01-01") + "'" +
       " AND  CheckDate<'" + DateTime.Now.AddYears(1).ToString("yyyy-01-01") + "'  AND " +
       " WorkCheckType in (" + ToIdList(workCheckTypes) +
         @")  GROUP BY WorkCheckType ";

            DataSource.Query(sSQL, null, dt);
            return dt;
        }

        public ReturnCode AddCheckAudit(string DepartmentID, DateTime CurMonth)
        {
            // Inserts a pending audit row (status 0) for the department and month only if none
            // exists yet, so calling it twice leaves one row. The month is written as six digits,
            // yyyyMM.
            string sSQL = "IF Not Exists(Select * From HR_WorkCheckAudit WITH(NOLOCK) Where DepartmentID=@DepartmentID And CurrAuditMonth='" + CurMonth.ToString("yyyyMM") + "') \nInsert Into HR_WorkCheckAudit  (DepartmentID,CurrAuditMonth,AuditStatus) values(@DepartmentID,'" + CurMonth.ToString("yyyyMM") + "',0)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, DepartmentID ?? "");
            return DataSource.Execute(sSQL, pl);
        }
        /// <summary>
        /// 考勤添加
        /// </summary>
        /// <returns>0:成功，其他失败</returns>
        public int add(string userId, string workCheckType, string checkDate, string checkTime, string reason, string number, string checkBy)
        {
            // Values are passed as received. checkTime is set only when non-empty, reason only
            // when not null, and Status is always "0". submit also logs the addition
            // (LoggerType.Add).
            base.Parameters.addParameter("@userId", userId);
            base.Parameters.addParameter("@workCheckType", workCheckType);
            base.Parameters.addParameter("@checkDate", checkDate);
            base.Parameters.addParameter("@number", number);
            base.Parameters.addParameter("@checkBy", checkBy);
            base.Parameters.addParameter("@Status", "0");
            if (checkTime != null && !checkTime.Equals(""))
            {
                base.Parameters.addParameter("@checkTime", checkTime);
            }
            if (reason != null)
            {
                base.Parameters.addParameter("@reason", reason);
            }
            return base.submit(OperatorType.Add, LoggerType.Add);
        }

        /// <summary>
        /// 考勤添加
        /// </summary>
        /// <returns>0:成功，其他失败</returns>
        public int add1(string userId, string workCheckType, string beginDate, string endDate, string trueTime, string trueDay, string reason)
        {
            base.Parameters.addParameter("@userId", userId);
            base.Parameters.addParameter("@workCheckType", workCheckType);
            base.Parameters.addParameter("@beginDate", beginDate);
            base.Parameters.addParameter("@endDate", endDate);
            // A null trueTime or trueDay is left out and an empty one becomes "0"; trueTime goes
            // into the @checkTime parameter.
            if (trueTime != null)
            {
                trueTime = trueTime.Equals("") ? "0" : trueTime;
                base.Parameters.addParameter("@checkTime", trueTime);
            }
            if (trueDay != null)
            {
                trueDay = trueDay.Equals("") ? "0" : trueDay;
                base.Parameters.addParameter("@trueDay", trueDay);
            }
            if (reason != null)
            {
                base.Parameters.addParameter("@reason", reason);
            }
            return base.submit(OperatorType.Add, LoggerType.Add);
        }

        /// <summary>
        /// 考勤修改
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>0:成功，其他失败</returns>
        public int update(string workCheckType, string checkDate, string checkTime, string reason, string number, string checkBy, string id)
        {
            base.Parameters.addParameter("@workCheckType", workCheckType);
            base.Parameters.addParameter("@checkDate", checkDate);
            base.Parameters.addParameter("@number", number);
            base.Parameters.addParameter("@checkBy", checkBy);
            if (checkTime != null && !checkTime.Equals(""))
            {
                base.Parameters.addParameter("@checkTime", checkTime);
            }

            // Unlike add, this also leaves out an empty reason, so an update never writes an empty
            // reason.
            if (reason != null && !reason.Equals(""))
            {
                base.Parameters.addParameter("@reason", reason);
            }

            // The row id is converted with CNullToInt64 and written into the condition, so only a
            // number reaches it.
            base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id).ToString());
            return base.submit(OperatorType.Update);
        }

        /// <summary>
        /// 考勤记录删除
        /// </summary>
        /// <param name="Id">标识Id</param>
        /// <returns>0:成功，其他失败</returns>
        public int delete(string Id)
        {
            // Deletes by the numeric id, the same way update builds its condition.
            base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id).ToString());
            return base.submit(OperatorType.Delete);
        }

        /// <summary>
        ///考勤记录查询
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns>考勤记录</returns>
        public DataTable QueryWokcheck(string Condition)
        {
                // Same as query, but it also left-joins System_Users as U, so Condition may refer
                // to U's columns.
                string sSQL = @" Select A.*,
 IsNull(B.Flag,1) as Flag,B.WorkCheckName, B.TypeID,B.Color,B.mark  
 From HR_WorkCheck A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 Left join HR_WorkCheckType B on A.workchecktype=B.ID 
 where 1=1 
";
                if (Condition != null) sSQL += Condition;
                sSQL += " order by A.checkDate desc ";
                DataTable dt = new DataTable();
                DataSource.Query(sSQL, null, dt);
                return dt;
        }
        /// <summary>
        /// 获取考勤试算人员
        /// </summary>
        /// <param name="TrialDepartmentID"></param>
        /// <param name="TrialMonth"></param>
        /// <returns></returns>
        public DataTable CheckUsers(string TrialDepartmentID, string TrialMonth)
        {
            // Turns TrialMonth into a yyyyMM month number and asks HR_MonthClosing_GetDate for
            // that month's date range. It then lists users under TrialDepartmentID and all its
            // child departments who have no attendance record in that range. Both inputs are bound
            // as parameters, with null turned into empty text.
            string sSQL = @" declare @CloseMonth int,@BeginDate varchar(20),@EndDate varchar(20)  Select @CloseMonth=Year(Convert(DateTime,@TrialMonth))*100+Month(Convert(DateTime,@TrialMonth))  exec HR_MonthClosing_GetDate @Month=@CloseMonth,@BeginDate=@BeginDate output,@EndDate=@EndDate output  Select A.UserID,A.UserName From System_Users A WITH(NOLOCK)  Inner Join System_UserDepartmentRight UDR  WITH(NOLOCK)   ON UDR.UserID=1 And UDR.DepartmentID=A.DepartmentID    Where A.IsDifficulty in (1,2)    and A.DepartmentID in (Select DepartmentID From dbo.FN_System_Department_ChildrenAll(@TrialDepartmentID))  And (A.WorkDate<=@EndDate or(A.IsDifficulty=3 and A.Children>=@BeginDate ))  and not exists(select 1 from HR_WorkCheck wc where CheckDate>=@BeginDate and CheckDate<=@EndDate and wc.UserID=A.UserID) ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TrialMonth", SqlDbType.VarChar, 20, TrialMonth ?? "");
            pl.addParameter("@TrialDepartmentID", SqlDbType.VarChar, 50, TrialDepartmentID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sSQL, pl, dt);
            return dt;
        }


        public DataTable QueryRunningBPM(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                // Same Hashtable-to-VarChar pattern as the other procedure calls, but the current
                // user goes in as @opUserID instead of @UserID.
                pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 99000, ide.Value.ToString());
            }
            pl.addParameter("@opUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_WorkCheckRuningBPMQuery", pl, dt);
            return dt;
        }


    }
}
