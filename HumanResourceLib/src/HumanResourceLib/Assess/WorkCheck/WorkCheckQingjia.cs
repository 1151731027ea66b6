/*
 * Wraps queries for attendance-related records. Most methods copy the caller's hashtable into a
 * parameter list, add the current user as @opUserID, and fill a DataTable from one stored
 * procedure per record kind. QueryExistsChange instead runs dynamic SQL against the BPM database
 * named in System_ParamValue, and relies on EscapeNested to keep the values it embeds inside their
 * nested quotes.
 */
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// 考勤请假信息
    /// </summary>
    public class WorkCheckQingjia : BusinessBase
    {
        public WorkCheckQingjia() : base("HR_BPM_WorkCheckQingjia")
        { }

        /// <summary>
        /// 请假查询
        /// </summary>
        public DataTable Query(Hashtable ht)
        {
            // PublicFunction.Hashtable2Pl turns the caller's entries into parameters, and
            // @opUserID is always added on top, so each procedure gets the current user along with
            // the filters. The other procedure-based methods differ only in the procedure they
            // call.
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkCheckQingjiaQuery", PL, Temp);
            return Temp;
        }
        /// <summary>
        /// 出差查询
        /// </summary>
        public DataTable QueryGoOut(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkCheckGoOutQuery", PL, Temp);
            return Temp;
        }
        /// <summary>
        /// 异常考勤
        /// </summary>
        public DataTable QueryUnualCheck(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkCheckUnualQuery", PL, Temp);
            return Temp;
        }
        /// <summary>
        /// 异动查询
        /// </summary>
        public DataTable QueryChange(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkCheckChangeQuery", PL, Temp);
            return Temp;
        }

        /// <summary>
        /// 查询存在的考勤异动
        /// </summary>
        public DataTable QueryExistsChange(string UserID, string CheckDate, string WorkCheckType)
        {
            // Returns change records for the user whose BeginDate-to-EndDate span includes
            // CheckDate and whose ChangeID equals WorkCheckType, but only while the linked BPM
            // task is Running. The values sit inside a literal that is itself inside the @Sql
            // literal, so they pass through two rounds of quote parsing before EXEC compares them.
            string Sql = @"DECLARE @BPMDB VARCHAR(MAX) 
 DECLARE @Sql VARCHAR(MAX) 
 Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 
 SELECT @Sql='SELECT A.*  
 FROM dbo.HR_BPM_WorkCheckChange A WITH(NOLOCK) 
 INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State=''Running'' 
 WHERE A.UserID=''" + EscapeNested(UserID) + @"'' AND A.BeginDate<=''" + EscapeNested(CheckDate) + @"'' AND A.EndDate>=''" + EscapeNested(CheckDate) + @"'' AND A.ChangeID=''" + EscapeNested(WorkCheckType) + @"''' 
 EXEC(@Sql) 
";
            DataTable Temp = new DataTable();
            DataSource.Query(Sql, null, Temp);
            return Temp;
        }

        /// <summary>
        /// 转义嵌套在动态SQL字符串中的单引号
        /// </summary>
        private static string EscapeNested(string Value)
        {
            // Each single quote becomes four: the outer batch reads four quotes as two inside
            // @Sql, and EXEC reads those two as one. Example: a'b is sent as a''''b, held in @Sql
            // as a''b and compared as a'b. A null Value stays null, and concatenating it adds
            // nothing.
            return Value == null ? null : Value.Replace("'", "''''");
        }

        /// <summary>
        /// 加班查询
        /// </summary>
        public DataTable QueryOverTime(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkCheckOverTimeQuery", PL, Temp);
            return Temp;
        }

        /// <summary>
        /// 排班调整查询
        /// </summary>
        public DataTable QueryWorkClassAdjust(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable Temp = new DataTable();
            PL.addParameter("@opUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BPM_WorkClassAdjustQuery", PL, Temp);
            return Temp;
        }
    }
}
