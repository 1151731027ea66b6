/*
 * Maintains HR_SalarySubsidySet, the list of subsidy items that HR_SalarySubsidyDetail rows refer
 * to through SubsidyID. Query lists items ordered by OrderID and adds a display column derived
 * from IsDel. Stop sets that flag, and Del removes an item only when no detail row uses it. Save
 * inserts or updates an item from an encoded string. After a successful save, it runs the
 * procedure HR_SalarySubsidy_CreateView.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace HumanResourceLib.Salary
{
    public class SalarySubsidySet : BusinessBase
    {


        public SalarySubsidySet()
            : base("HR_SalarySubsidySet")
        {
        }


        public DataTable Query(string Condition)
        {
            // Isnull maps a NULL IsDel to 0. Rows with IsDel NULL or 0 get the second label in
            // IsDelName, and only IsDel = 1 gets the first.
            string strSql = @"Select A.*,Case When Isnull(IsDel,0)=1 then '停用' else '启用' end IsDelName 
 From HR_SalarySubsidySet A WITH(NOLOCK) 
 Where 1=1 
";
            // Both null and empty Condition are skipped here. Any non-empty text is appended after
            // "Where 1=1", so it must start with AND.
            if (!string.IsNullOrEmpty(Condition)) strSql += Condition;
            strSql += @" Order By A.OrderID,A.ID 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        public ReturnCode Del(long ID)
        {
            ReturnCode returnCode = new ReturnCode();


            // Any detail row whose SubsidyID equals this ID blocks the delete. The WHERE on B.ID
            // means only matched rows count, despite the LEFT JOIN.
            string strSql = @"Select 1 From HR_SalarySubsidyDetail A WITH(NOLOCK) 
 LEFT JOIN HR_SalarySubsidySet B WITH(NOLOCK) ON A.SubsidyID=B.ID 
 Where B.ID=@ID 
";
            ParameterList PL = new ParameterList();
            PL.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, PL, dt);
            if (dt.Rows.Count > 0)
            {
                // The item is left in place and the caller gets Code -100 with a message; the
                // DELETE below is never reached.
                returnCode.Code = -100;
                returnCode.Summary = "该补贴项已经被使用，不能删除！";
                return returnCode;
            }

            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            //执行SQL
            strSql = @" DELETE FROM HR_SalarySubsidySet WHERE ID =@ID 
";

            returnCode = DataSource.Execute(strSql, ParamList);

            return returnCode;
        }

        /// <summary>
        /// IsDel is stored exactly as given. For example, Stop(12, 1) makes Query show item 12 with
        /// the first IsDelName label, and Stop(12, 0) turns it back to the second.
        /// </summary>
        public ReturnCode Stop(long ID, long IsDel)
        {
            ReturnCode returnCode = new ReturnCode();
            //执行SQL
            string strSql = @"Update HR_SalarySubsidySet Set IsDel=@IsDel 
 Where ID=@ID 
";
            ParameterList PL = new ParameterList();
            PL.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            PL.addParameter("@IsDel", SqlDbType.Int, 0, IsDel);

            returnCode = DataSource.Execute(strSql, PL);
            return returnCode;
        }

        public ReturnCode Save(string SaveString)
        {
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            try
            {
                // As in SalarySubsidy.Save, only the first ζ-separated segment is parsed, and an
                // ID key selects update over insert.
                string[] SaveDate = SaveString.Split('ζ');
                Hashtable htSalarySet = PublicFunction.Str2HashTable(SaveDate[0]);
                //有ID,此行为修改      
                if (htSalarySet["ID"] != null)
                {
                    long SalarySubsidyID = PublicFuction.CNullToInt64(htSalarySet["ID"]);
                    htSalarySet.Remove("ID");

                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("UpdateDate", System.DateTime.Now.ToString());
                    strSql.Append(PublicFunction.GetUpdateSql(htSalarySet, "HR_SalarySubsidySet", SalarySubsidyID));
                }
                else//insert
                {
                    htSalarySet.Add("CreateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("CreateDate", System.DateTime.Now.ToString());
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("UpdateDate", System.DateTime.Now.ToString());
                    strSql.Append(PublicFunction.GetInsertSql(htSalarySet, "HR_SalarySubsidySet"));
                }

                if (strSql.Length > 0)
                    returnCode = DataSource.Execute(strSql.ToString());
                // The view procedure runs only when Execute reports a Code above 0. It is skipped
                // if the write fails, or if no SQL was built, because returnCode then keeps its
                // initial value.
                if (returnCode.Code > 0)
                {
                    DataSource.RunProc("HR_SalarySubsidy_CreateView",null);
                }
            }
            catch (Exception exp)
            {
                // An exception thrown by HR_SalarySubsidy_CreateView also lands here as -100, even
                // though the row write has already been executed.
                returnCode.Code = -100;
                returnCode.Summary = exp.Message;
            }
            return returnCode;
        }


    }
}
