/*
 * Handles monthly performance scores in HR_SalaryMonthAssessFill. It queries rows by TaskID or
 * GUID, queries them with workflow state from a separate database, validates and inserts single
 * rows, stages rows in a Temp table, and totals scores. Save checks the submitted name and
 * PostTitle against system users before inserting. SaveAll hands the batch identified by TaskID
 * and GUID to HR_SalaryMonthAssessFillResult_Save. Delete and QueryTotal address the same
 * TaskID/GUID batches.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// 月度绩效
    /// </summary>
    public class SalaryMonthAssessFillResult : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 架构函数
        /// </summary>
        public SalaryMonthAssessFillResult()
            : base("HR_SalaryMonthAssessFill")
        {
 
        }

        /// <summary>
        /// 月度绩效填报明细查询
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable Query(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            string strSql = @"select A.* from HR_SalaryMonthAssessFill A with(nolock) 
 Where 1=1 
";
            // Both filters apply when both are set. A null value still adds its clause and
            // compares against an empty string. Rows come back in ID order.
            if (TaskID != "")
                strSql += " AND A.TaskID='" + (TaskID ?? "").Replace("'", "''") + "' ";
            if (GUID != "")
                strSql += " AND A.GUID='" + (GUID ?? "").Replace("'", "''") + "' ";
            strSql += @" Order by A.ID ";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 月度绩效查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            // Uses the same dynamic-SQL pattern over the BPM database. The department comes from
            // the user's current DepartmentID in System_Users, not from a value stored on the
            // score row. Condition must carry its quotes already doubled for the nested literal.
            string strSql = @"Declare @BPMDB	varchar(200) Declare @Sql	varchar(max) Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 " +
 @" SELECT @Sql='SELECT A.*,C.UserName,D.DepartmentName AS UserDepartmentName,D.AncestorName,
 CASE WHEN B.State =''Running'' THEN ''审批中'' ELSE ''已完成'' END StateName
 FROM HR_SalaryMonthAssessFill A WITH(NOLOCK) 
 INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'',''Approved'') 
 LEFT JOIN System_Users C WITH(NOLOCK) ON A.UserID=C.UserID 
 LEFT JOIN System_Department D WITH(NOLOCK) ON C.DepartmentID=D.DepartmentID 
 WHERE 1=1 ";
            if (Condition != "")
            {
                strSql += Condition;
            }
            strSql += @"' exec(@Sql)";

            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存月度绩效分数
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            COSystemLib.Base.ReturnCode returnCode = new ReturnCode();

            // Checks run in this order: UserName present, PostTitle present, some user has that
            // PostTitle, and that user has the given UserName. The first failure returns Code -100
            // with its own message. A missing key throws, since ToString is called on null.
            if (ht["UserName"].ToString() == "")
            {
                returnCode.Code = -100;
                returnCode.Summary = "姓名未填写";
                return returnCode;
            }
            else if (ht["PostTitle"].ToString() == "")
            {
                returnCode.Code = -100;
                returnCode.Summary = "证件号码未填写";
                return returnCode;
            }
            else
            {
                COSystemLib.Ado.SystemUsers du = new COSystemLib.Ado.SystemUsers();
                DataTable dtUser = new DataTable();
                // Looking up PostTitle alone first lets the result tell an unknown PostTitle apart
                // from a name mismatch.
                string sqlWhere = " AND A.PostTitle= '" + ht["PostTitle"].ToString().Replace("'", "''") + @"'";
                dtUser = du.Query(sqlWhere);
                if (dtUser.Rows.Count == 0)
                {
                    returnCode.Code = -100;
                    returnCode.Summary = "证件号码不存在";
                    return returnCode;
                }
                else
                {
                    COSystemLib.Ado.SystemUsers dtUser2 = new COSystemLib.Ado.SystemUsers();
                    DataTable dtParm = new DataTable();
                    string sqlWhere2 = " AND A.PostTitle='" + ht["PostTitle"].ToString().Replace("'", "''") + @"' AND A.UserName='" + ht["UserName"].ToString().Replace("'", "''") + @"'";
                    dtParm = dtUser2.Query(sqlWhere2);
                    if (dtParm.Rows.Count == 0)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = "证件号码和姓名不匹配";
                        return returnCode;
                    }
                    else
                    {
                        // The UserID of the first user matching both values is used.
                        string UserID = dtParm.Rows[0]["UserID"].ToString();
                        // Hashtable.Add throws on an existing key, so ht must not already contain
                        // UserID, CreateUserID or CreateDate.
                        ht.Add("UserID", UserID);
                        ht.Add("CreateUserID", COSystemLib.Ado.SystemUsers.UserID);
                        // CreateDate is stored as text: the current local time formatted by the
                        // thread's culture.
                        ht.Add("CreateDate", DateTime.Now.ToString());

                        System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                        sbSql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryMonthAssessFill"));

                        returnCode = DataSource.Execute(sbSql.ToString(), null);
                        if (returnCode.Code == ReturnCode.Success)
                        {
                            returnCode.Summary = "保存成功！";
                        }

                        return returnCode;
                    }
                }
            }
        }

        /// <summary>
        /// 保存到临时表月度绩效分数
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SaveTemp(Hashtable ht)
        {
            COSystemLib.Base.ReturnCode returnCode = new ReturnCode();

            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // No validation is done here. The fields go straight into an insert on
            // HR_SalaryMonthAssessFillTemp, and only the success summary is changed.
            sbSql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryMonthAssessFillTemp"));
            returnCode = DataSource.Execute(sbSql.ToString(), null);
            if (returnCode.Code == ReturnCode.Success)
            {
                returnCode.Summary = "保存成功！";
            }
            return returnCode;
        }
        /// <summary>
        /// 显示绩效月度统计
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable SaveAll(string TaskID,string GUID)
        {
            COSystemLib.Base.ParameterList paramList = new ParameterList();
            // The procedure receives the current user, TaskID and GUID. The caller gets only the
            // table the procedure returns.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            paramList.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID);
            paramList.addParameter("@GUID", SqlDbType.VarChar, 0, GUID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("HR_SalaryMonthAssessFillResult_Save", paramList, dt);

            return dt;
        }

        /// <summary>
        /// 删除临时表数据
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string TaskID,string GUID)
        {
            string strSql = @"Delete from HR_SalaryMonthAssessFill Where 1=1";
            // TaskID wins over GUID. When both are empty, AND 1=0 is added, so the statement
            // deletes nothing rather than every row.
            if (TaskID != "")
                strSql += " AND TaskID='" + (TaskID ?? "").Replace("'", "''") + "' ";
            else if (GUID != "")
                strSql += " AND GUID='" + (GUID ?? "").Replace("'", "''") + "' ";
            else
                strSql += " AND 1=0 ";
            return COSystemLib.DataSource.Execute(strSql, null);
        }


        /// <summary>
        /// 月度绩效填报汇总查询
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable QueryTotal(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            // Sums Score and Reward per TaskID and GUID pair, counting NULL as 0. With neither
            // filter set, every batch gets its own total row.
            string strSql = @"select TaskID,GUID,Sum(ISNULL(Score,0)) Score,Sum(ISNULL(Reward,0)) Reward from HR_SalaryMonthAssessFill A with(nolock) 
 Where 1=1 
";
            if (TaskID != "")
                strSql += " AND A.TaskID='" + (TaskID ?? "").Replace("'", "''") + "' ";
            if (GUID != "")
                strSql += " AND A.GUID='" + (GUID ?? "").Replace("'", "''") + "' ";
            strSql += @" Group By A.GUID,A.TaskID ";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
