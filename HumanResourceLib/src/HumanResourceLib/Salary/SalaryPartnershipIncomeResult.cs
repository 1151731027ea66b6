/*
 * Holds the income lines of partnership income requests in HR_SalaryPartnershipIncome, each
 * pointing to an income item through IncomeSetID and to a user through UserID. Query and
 * QueryTotal filter by TaskID and GUID using parameters. QueryIncome builds dynamic SQL that keeps
 * only lines whose request task is Running or Approved. Save checks one line by name, PostTitle
 * and income item name, then inserts it straight into the main table. SaveTemp writes unchecked
 * rows to a staging table, and SaveAll passes TaskID and GUID to
 * HR_SalaryPartnershipIncomeResult_Save.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;

namespace HumanResourceLib.Salary
{
	public class SalaryPartnershipIncomeResult : BusinessBase
	{
		public SalaryPartnershipIncomeResult() : base("HR_SalaryPartnershipIncome")
		{
		}

		//查询数据
		public System.Data.DataTable Query(string TaskID,string GUID)
		{
            DataTable dt = new DataTable();
            string Sql = @"select A.*,B.IncomeSetName from HR_SalaryPartnershipIncome A WITH(NOLOCK) 
 Left join HR_SalaryPartnershipIncomeSet B WITH(NOLOCK) ON A.IncomeSetID=B.ID 
 Where 1=1 
";
            ParameterList pal = new ParameterList();
            // An empty string skips its filter. A null still adds the filter and matches rows
            // whose value is empty.
            if (TaskID != "")
            {
                Sql = Sql + " AND A.TaskID=@TaskID ";
                pal.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID ?? "");
            }
            if (GUID != "")
            {
                Sql = Sql + " AND A.GUID=@GUID ";
                pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID ?? "");
            }
            Sql += @" Order by A.ID,B.OrderID ";
            DataSource.Query(Sql, pal, dt);
            return dt;
		}

        //查询数据
        public System.Data.DataTable QueryIncome(string Condition)
        {
            DataTable dt = new DataTable();
            // A line is returned only if it belongs to a request in BPM_SalaryPartnershipIncome
            // whose task, in the configured database's BPMInstTasks, is Running or Approved.
            // D.CreateAt adds the task's creation time.
            string Sql = @"Declare @BPMDB	varchar(200) 
 Declare @Sql	varchar(max) 
 Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 
 SELECT @Sql='select A.*,B.IncomeSetName,D.CreateAt 
 from HR_SalaryPartnershipIncome A WITH(NOLOCK) 
 Left join HR_SalaryPartnershipIncomeSet B WITH(NOLOCK) ON A.IncomeSetID=B.ID 
 Inner join BPM_SalaryPartnershipIncome C WITH(NOLOCK) ON A.TaskID = C.TaskID 
 Inner join '+@BPMDB+'..BPMInstTasks D WITH(NOLOCK) ON C.TaskID = D.TaskID AND D.State in(''Running'',''Approved'') 
 Left join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 Where 1=1  
";
            // Condition is spliced into the @Sql literal, so any quote in it must be doubled. It
            // may use the aliases A, B, C, D and U.
            if (Condition != "")
            {
                Sql = Sql + Condition;
            }
            Sql += " Order by A.ID ' \n exec(@Sql) \n";
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //保存数据
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            // Each required key must be present, because ToString on a missing key throws. The
            // checks stop at the first empty field, in the order name, PostTitle, income item.
            if (ht["UserName"].ToString() == "")
            {
                rc.Code = -100;
                rc.Summary = "未填写姓名";
                return rc;
            }

            if (ht["PostTitle"].ToString() == "")
            {
                rc.Code = -100;
                rc.Summary = "未填写证件号码";
                return rc;
            }

            if (ht["IncomeSetName"].ToString() == "")
            {
                rc.Code = -100;
                rc.Summary = "未填写收益项目";
                return rc;
            }

            //检查证件号是否存在
            System.Data.DataTable dtUser = new System.Data.DataTable();
            // Quotes are doubled before the value goes into the Condition, so a PostTitle of
            // O'Brien is sent as O''Brien.
            string Condition = " AND A.PostTitle= '" + ht["PostTitle"].ToString().Replace("'", "''") + "'";
            dtUser = new SystemUsers().Query(Condition);
            if (dtUser.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "证件号码不存在";
                return rc;
            }

            //检查身份证件和姓名是否对应
            System.Data.DataTable dt = new System.Data.DataTable();
            // The second lookup needs PostTitle and UserName on the same user row. Its first row
            // supplies UserID further down.
            Condition = " AND A.PostTitle='" + ht["PostTitle"].ToString().Replace("'", "''") + "' AND A.UserName='" + ht["UserName"].ToString().Replace("'", "''") + "'";
            dt = new SystemUsers().Query(Condition);
            if (dt.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "证件号码和姓名不匹配";
                return rc;
            }

            //检查收益项目是否存在
            System.Data.DataTable dt1 = new System.Data.DataTable();
            // The item is matched by name alone. If several items share a name, the first one in
            // OrderID, ID order decides both the stopped check and the IncomeSetID.
            Condition = " AND A.IncomeSetName='" + ht["IncomeSetName"].ToString().Replace("'", "''") + "'";
            dt1 = new SalaryPartnershipIncomeSet().Query(Condition);
            if (dt1.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "收益项目不存在";
                return rc;
            }
            if (dt1.Rows[0]["IsDel"].ToString()== "1")
            {
                rc.Code = -100;
                rc.Summary = "收益项目已停用";
                return rc;
            }
            // The name is replaced by its ID so the insert writes IncomeSetID and not a column
            // called IncomeSetName.
            string IncomeSetID = dt1.Rows[0]["ID"].ToString();
            ht.Add("IncomeSetID", IncomeSetID);
            ht.Remove("IncomeSetName");

            string UserID = dt.Rows[0]["UserID"].ToString();
            ht.Add("UserID", UserID);

            // Hashtable.Add throws if the caller already supplied IncomeSetID, UserID,
            // CreateUserID or CreateDate. The caller's table keeps these changes after the call.
            ht.Add("CreateUserID", SystemUsers.UserID);
            ht.Add("CreateDate", DateTime.Now.ToString());
            System.Text.StringBuilder Sql = new System.Text.StringBuilder();
            Sql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryPartnershipIncome"));
            rc = DataSource.Execute(Sql.ToString());
            if (rc.Code == ReturnCode.Success)
            {
                rc.Summary = "保存成功！";
            }
            return rc;
        }

        //保存数据
        public System.Data.DataTable SaveAll(string TaskID,string GUID)
        {
            ParameterList pal = new ParameterList();
            pal.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pal.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID);
            pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_SalaryPartnershipIncomeResult_Save", pal, dt);
            return dt;
        }

        //保存临时数据
        public ReturnCode SaveTemp(Hashtable ht)
        {
            // Unlike Save, no field is checked and no creator or date is added. The row goes to
            // HR_SalaryPartnershipIncomeTemp exactly as given.
            ReturnCode rc = new ReturnCode();
            System.Text.StringBuilder Sql = new System.Text.StringBuilder();
            Sql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryPartnershipIncomeTemp"));
            rc = DataSource.Execute(Sql.ToString());
            if (rc.Code == ReturnCode.Success)
            {
                rc.Summary = "保存成功！";
            }
            return rc;
        }

        //删除数据
        public ReturnCode Delete(string TaskID, string GUID)
        {
            string Sql = @"Delete from HR_SalaryPartnershipIncome Where 1=1";
            ParameterList pal = new ParameterList();
            // TaskID takes precedence over GUID. With both empty the method returns code -100
            // without running any statement.
            if (TaskID != "")
            {
                Sql = Sql + " AND TaskID=@TaskID ";
                pal.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID ?? "");
            }
            else if (GUID != "")
            {
                Sql = Sql + " AND GUID=@GUID ";
                pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID ?? "");
            }
            else
            {
                ReturnCode rcEmpty = new ReturnCode();
                rcEmpty.Code = -100;
                rcEmpty.Summary = "未指定删除条件";
                return rcEmpty;
            }
            return DataSource.Execute(Sql, pal);
        }

        //查询合计数据
        public System.Data.DataTable QueryTotal(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            // Sums Money for each TaskID and GUID pair. With both filters empty, every pair in the
            // table gets its own row.
            string Sql = @"select A.TaskID,A.GUID,SUM(A.Money) Money from HR_SalaryPartnershipIncome A WITH(NOLOCK) 
 Where 1=1 
";
            ParameterList pal = new ParameterList();
            if (TaskID != "")
            {
                Sql = Sql + " AND A.TaskID=@TaskID ";
                pal.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID ?? "");
            }
            if (GUID != "")
            {
                Sql = Sql + " AND A.GUID=@GUID ";
                pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID ?? "");
            }
            Sql += @" Group by A.GUID,A.TaskID ";
            DataSource.Query(Sql, pal, dt);
            return dt;
        }
    }
}
