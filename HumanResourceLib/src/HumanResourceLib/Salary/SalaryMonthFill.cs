/*
 * Lists monthly salary fill submissions from BPM_薪酬月度填报表 joined to workflow tasks in a database
 * whose name comes from System_ParamValue. The statement is therefore built as dynamic SQL and run
 * with exec. Only Running or Approved tasks appear, each with a derived StateName and the
 * submitter's name and department. Rows are sorted newest 发放年月 first, then newest CreateAt.
 */
using System.Data;
using COSystemLib;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// 薪酬月度填报（扣费）
    /// </summary>
    public class SalaryMonthFill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 架构函数
        /// </summary>
        public SalaryMonthFill()
            : base("BPM_薪酬月度填报表")
        {
 
        }

        /// <summary>
        /// 薪酬月度查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            string strSql = @"Declare @BPMDB	varchar(200) Declare @Sql	varchar(max) Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 " +
 @" SELECT @Sql='SELECT A.*,C.UserName,D.DepartmentName,D.AncestorName,B.Description,B.CreateAt,B.FinishAt,
 CASE WHEN B.State =''Running'' THEN ''审批中'' ELSE ''已完成'' END StateName
 FROM BPM_薪酬月度填报表 A WITH(NOLOCK) 
 INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'',''Approved'') 
 LEFT JOIN System_Users C WITH(NOLOCK) ON A.报审人Account=C.Account 
 LEFT JOIN System_Department D WITH(NOLOCK) ON A.报审部门ID=D.DepartmentID 
 WHERE 1=1 ";
            // Condition lands inside the dynamic SQL literal, so its quotes must already be
            // doubled. It should begin with AND and may use aliases A to D. An empty string adds
            // nothing.
            if (Condition != "")
            {
                strSql += Condition;
            }
            strSql += @" Order By A.发放年月 desc,B.CreateAt desc ";
            strSql += @"' exec(@Sql)";

            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        
    }
}
