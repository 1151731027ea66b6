/*
 * Lists partnership income workflow requests from BPM_SalaryPartnershipIncome. Each request is
 * joined to its workflow task in the database named by System_ParamValue, and to the submitting
 * user and department.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
	public class SalaryPartnershipIncome : BusinessBase
	{
		public SalaryPartnershipIncome() : base("BPM_SalaryPartnershipIncome")
		{
		}

		//查询数据
		public System.Data.DataTable Query(string Condition)
		{
            DataTable dt = new DataTable();
            // After the join a task can only be Running or Approved, so StateName marks Running
            // tasks one way and all others the other way. Condition lands inside the @Sql literal,
            // so any quotes in it must be doubled.
            string Sql = @"Declare @BPMDB	varchar(200) Declare @Sql	varchar(max) Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2  SELECT @Sql='SELECT A.*,C.UserName,D.DepartmentName,D.AncestorName,B.Description,B.CreateAt,B.FinishAt,  CASE WHEN B.State =''Running'' THEN ''审批中'' ELSE ''已完成'' END StateName  FROM BPM_SalaryPartnershipIncome A WITH(NOLOCK)  INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'',''Approved'')  LEFT JOIN System_Users C WITH(NOLOCK) ON A.报审人Account=C.Account  LEFT JOIN System_Department D WITH(NOLOCK) ON A.报审部门ID=D.DepartmentID  WHERE 1=1 ";
            if (Condition != "")
            {
                Sql = Sql + Condition;
            }
            Sql += "' exec(@Sql)";
            DataSource.Query(Sql, null, dt);
          return dt;
		}
        
	}
}
