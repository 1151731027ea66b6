/*
 * Reads and writes monthly salary fill records in HR_SalaryMonthFIll, each linked to a fill item
 * in HR_SalaryMonthFillSet through FillSetID. There are two styles of query. The overloads that
 * take TaskID and GUID build parameterized filters. The overloads that take a Condition string
 * build a dynamic statement. That statement keeps only rows whose workflow task is Running or
 * Approved, in a database whose name is read from System_ParamValue. Save writes single rows to
 * HR_SalaryMonthFillTemp, and SaveAll passes TaskID and GUID to the stored procedure
 * HR_SalaryMonthFillResult_Save. Delete clears the main table and DeleteTemp clears the staging
 * table.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;

namespace HumanResourceLib.Salary
{
    public class SalaryMonthFillResult : BusinessBase
    {
        public SalaryMonthFillResult()
            : base("HR_SalaryMonthFIll")
        {
        }

        //查询数据
        public System.Data.DataTable Query(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            string Sql = @"select A.*,B.FillSetName from HR_SalaryMonthFIll A 
 Left join HR_SalaryMonthFillSet B ON A.FillSetID=B.ID 
 Where 1=1 
";
            ParameterList pal = new ParameterList();
            // An empty string skips its filter, so passing both as empty returns every row. A null
            // passes the != "" test, so the filter is still added with an empty value and matches
            // only rows whose TaskID is empty.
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
            // A.ID sorts first, so the fill item's OrderID only decides the order among rows that
            // share the same A.ID.
            Sql += @" Order by A.ID,B.OrderID ";
            DataSource.Query(Sql, pal, dt);
            return dt;
        }

        //查询数据
        public System.Data.DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            // The statement is built in two stages. It reads the database name into @BPMDB, then
            // assembles @Sql as a string literal that puts that name before BPMInstTasks, and
            // finally runs it with exec. The inner join keeps only rows whose task is Running or
            // Approved.
            string Sql = @"Declare @BPMDB	varchar(200) 
 Declare @Sql	varchar(max) 
 Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 
 SELECT @Sql='Select  A.*,B.FillSetName  
 From HR_SalaryMonthFill A 
 Left join HR_SalaryMonthFillSet B ON A.FillSetID=B.ID 
 Inner join '+@BPMDB+'..BPMInstTasks D WITH(NOLOCK) ON A.TaskID = D.TaskID AND D.State in(''Running'',''Approved'') 
 Left join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 Where 1=1  
";
            // Condition is pasted inside the quoted @Sql literal. It must start with AND or
            // similar, and any single quote in it must already be written as two, as in
            // ''Running''. It may use the aliases A, B, D and U.
            if (Condition != "")
            {
                Sql = Sql + Condition;
            }
            // This quote closes the @Sql literal and the newline separates the exec call. The
            // whole batch is sent with no parameters.
            Sql += " Order by A.ID,B.OrderID' \n exec(@Sql)";
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //查询数据
        public System.Data.DataTable QueryFillSetName(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            // Returns each distinct fill item (ID, name, OrderID) used by the matching rows,
            // sorted by OrderID then ID. Through the left join, a row with no matching item adds
            // one row of nulls.
            string Sql = @"select DISTINCT B.ID,B.FillSetName,B.OrderID from HR_SalaryMonthFIll A 
 Left join HR_SalaryMonthFillSet B ON A.FillSetID=B.ID 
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
            Sql += @" Order by B.OrderID,B.ID ";
            DataSource.Query(Sql, pal, dt);
            return dt;
        }

        //查询数据
        public System.Data.DataTable QueryFillSet(string Condition)
        {
            DataTable dt = new DataTable();
            string Sql = @"select A.* from HR_SalaryMonthFillSet A 
 Where 1=1 
";
            if (Condition != "")
            {
                Sql += Condition;
            }
            Sql += @" Order by A.OrderID,A.ID ";
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //查询数据
        public System.Data.DataTable QueryUser(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            // Grouping on every selected column collapses the per-item rows into one row per
            // person per task. A person whose descriptive columns differ between rows appears once
            // for each variant.
            string Sql = @"Select TaskID,SalaryMonth,PayMonth,GUID,UserName,Departmentname, 
 PostTitle,Remark,UserID,CertificateName 
 From HR_SalaryMonthFill A 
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
            Sql += @"GROUP BY TaskID,SalaryMonth,PayMonth,GUID,UserName,Departmentname,PostTitle,Remark,UserID,CertificateName";
            // Grouping drops A.ID from the output, so each person is ordered by the lowest row ID
            // in their group.
            Sql += @" Order by min(A.ID) ";
            DataSource.Query(Sql, pal, dt);
            return dt;
        }

        //查询数据
        public System.Data.DataTable QueryUser(string Condition)
        {
            DataTable dt = new DataTable();
            // Uses the same two-stage dynamic build as the Condition overload of Query, but
            // returns one row per person. CertificateName comes from System_Users, not from the
            // fill table.
            string Sql = @"Declare @BPMDB	varchar(200) 
 Declare @Sql	varchar(max) 
 Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 
 SELECT @Sql='Select A.TaskID,A.GUID,A.SalaryMonth,A.PayMonth,A.UserName,A.Departmentname, 
 A.PostTitle,A.Remark,A.UserID,U.CertificateName 
 From HR_SalaryMonthFill A 
 Inner join '+@BPMDB+'..BPMInstTasks D WITH(NOLOCK) ON A.TaskID = D.TaskID AND D.State in(''Running'',''Approved'') 
 Left join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID 
 Where 1=1  
";
            if (Condition != "")
            {
                Sql = Sql + Condition;
            }
            // GROUP BY, ORDER BY, the closing quote of @Sql and exec are all appended here.
            // Condition must therefore contain no GROUP BY or ORDER BY of its own.
            Sql += "GROUP BY A.TaskID,A.SalaryMonth,A.PayMonth,A.GUID,A.UserName,A.Departmentname,A.PostTitle,A.Remark,A.UserID,U.CertificateName \n Order by min(A.ID) ' \n exec(@Sql) \n";
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //保存数据
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            // Hashtable.Add throws if the caller already supplied CreateUserID or CreateDate.
            // These keys stay in the caller's table after the call.
            ht.Add("CreateUserID", SystemUsers.UserID);
            ht.Add("CreateDate", DateTime.Now.ToString());
            System.Text.StringBuilder Sql = new System.Text.StringBuilder();
            // The row goes to the staging table HR_SalaryMonthFillTemp, not to HR_SalaryMonthFIll.
            // PublicFunction.GetInsertSql builds the insert from the table's keys and values.
            Sql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryMonthFillTemp"));
            rc = DataSource.Execute(Sql.ToString());
            return rc;
        }

        //保存数据
        public System.Data.DataTable SaveAll(string TaskID, string GUID)
        {
            ParameterList pal = new ParameterList();
            // The current user's ID, TaskID and GUID are the only inputs to
            // HR_SalaryMonthFillResult_Save. Whatever result set the procedure returns is handed
            // back as the table.
            pal.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pal.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID);
            pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_SalaryMonthFillResult_Save", pal, dt);
            return dt;
        }

        //删除数据
        public ReturnCode Delete(string TaskID, string GUID)
        {
            string Sql = @"Delete from HR_SalaryMonthFIll Where 1=1";
            ParameterList pal = new ParameterList();
            // TaskID wins when both are given, and GUID is used only when TaskID is empty. With
            // both empty, the 1=0 clause makes the statement delete nothing rather than the whole
            // table.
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
                Sql = Sql + " AND 1=0 ";
            }
            return DataSource.Execute(Sql, pal);
        }

        //删除数据
        public ReturnCode DeleteTemp(string GUID)
        {
            string Sql = @"Delete from HR_SalaryMonthFillTemp Where 1=1";
            ParameterList pal = new ParameterList();
            // With an empty GUID no filter is added, so every row in HR_SalaryMonthFillTemp is
            // deleted. A null GUID instead deletes only the rows whose GUID is empty.
            if (GUID != "")
            {
                Sql = Sql + " AND GUID=@GUID ";
                pal.addParameter("@GUID", SqlDbType.VarChar, 0, GUID ?? "");
            }
            return DataSource.Execute(Sql, pal);
        }
    }
}
