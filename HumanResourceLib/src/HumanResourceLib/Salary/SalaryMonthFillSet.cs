/*
 * Maintains the monthly salary fill items in HR_SalaryMonthFillSet that SalaryMonthFillResult rows
 * point to through FillSetID. Items are listed with a status label and can be stopped or restarted
 * through IsDel. An item can be deleted only while no fill row uses it. Items are created or
 * updated from a serialized string, and after a successful save the stored procedure
 * HR_SalaryMonthFill_CreateView is run.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;

namespace HumanResourceLib.Salary
{
    public class SalaryMonthFillSet : BusinessBase
    {
        public SalaryMonthFillSet()
            : base("HR_SalaryMonthFillSet")
        {
        }

        //查询数据
        public System.Data.DataTable Query(string Condition)
        {
            // A null IsDel counts as 0, so only a stored 1 produces the stopped text in IsDelName.
            // Condition is appended after Where 1=1 and must begin with AND.
            string Sql = @"Select A.*,Case When Isnull(IsDel,0)=1 then '停用' else '启用' end IsDelName 
 From HR_SalaryMonthFillSet A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition)) Sql += Condition;
            Sql += " Order By A.OrderID,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //删除数据
        public ReturnCode Del(long ID)
        {
            ReturnCode rc = new ReturnCode();
            // Because the WHERE clause tests B.ID, the left join behaves as an inner join. A row
            // is found only when some fill record uses this item. The check and the delete run as
            // separate statements.
            string sql = @"Select 1 From HR_SalaryMonthFill A WITH(NOLOCK) 
 LEFT JOIN HR_SalaryMonthFillSet B WITH(NOLOCK) ON A.FillSetID=B.ID 
 Where B.ID=@ID 
";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterList, dt);

            if (dt.Rows.Count > 0)
            {
                rc.Code = -100;
                rc.Summary = "该填报项已经被使用，不能删除！";
                return rc;
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            sql = " DELETE FROM HR_SalaryMonthFillSet WHERE ID =@ID \n";
            rc = DataSource.Execute(sql, pl);
            return rc;
        }

        //停用工资月填报项
        public ReturnCode Stop(long ID, long IsDel)
        {
            ReturnCode rc = new ReturnCode();

            // IsDel is written exactly as given, so the same call restores an item with 0 as well
            // as stopping it with 1.
            string sql = @"Update HR_SalaryMonthFillSet Set IsDel=@IsDel 
 Where ID=@ID 
";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            parameterList.addParameter("@IsDel", SqlDbType.Int, 0, IsDel);

            rc = DataSource.Execute(sql, parameterList);
            return rc;
        }

        //保存数据
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            System.Text.StringBuilder Sql = new System.Text.StringBuilder();
            try
            {
                // Only the part before the first ζ is read. Str2HashTable turns it into
                // column-value pairs.
                string[] items = SaveString.Split('ζ');
                Hashtable ht = PublicFunction.Str2HashTable(items[0]);
                // An ID key means update: the ID is removed so it is not written as a column, and
                // is passed as the row key instead. Without an ID a new row is inserted, with the
                // creator and time filled in only when they are missing.
                if (ht["ID"] != null)
                {
                    long ID = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    Sql.Append(PublicFunction.GetUpdateSql(ht, "HR_SalaryMonthFillSet", ID));
                }
                else
                {
                    if (ht["CreateUserID"] == null)
                    {
                        ht.Add("CreateUserID", SystemUsers.UserID.ToString());
                    }
                    if (ht["CreateDate"] == null)
                    {
                        ht.Add("CreateDate", DateTime.Now.ToString());
                    }
                    Sql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryMonthFillSet"));
                }

                if (Sql.Length > 0) rc = DataSource.Execute(Sql.ToString());
                // The view procedure runs only when the save returns a positive code. Any
                // exception, including one from parsing, comes back as code -100 with its message.
                if (rc.Code > 0)
                {
                    //运算数据视图
                    DataSource.RunProc("HR_SalaryMonthFill_CreateView");
                }
            }
            catch (Exception exp)
            {
                rc.Code = -100;
                rc.Summary = exp.Message;
            }
            return rc;
        }
    }
}
