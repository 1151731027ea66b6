/*
 * Manages the tree of partnership income items in HR_SalaryPartnershipIncomeSet. ParentID links a
 * child to its parent, 0 marks a top-level item, and AncestorID stores the path of IDs above an
 * item. Query returns flat lists with the parent's name, while QueryTree returns one level at a
 * time with a flag for children. Del refuses items used by income lines and Stop toggles IsDel.
 * Save works out the ancestor path and file ID, writes the row, then runs
 * HR_SalaryPartnershipIncome_CreateView.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Collections;

namespace HumanResourceLib.Salary
{
    public class SalaryPartnershipIncomeSet : BusinessBase
    {
        public SalaryPartnershipIncomeSet()
            : base("HR_SalaryPartnershipIncomeSet")
        {
        }

        //查询数据
        public System.Data.DataTable Query(string Condition)
        {
            // The self join on ParentID adds the parent's name as ParentName. Top-level items have
            // ParentID 0, so they get a null ParentName unless a row with ID 0 exists.
            string Sql = @"Select A.*,Case When Isnull(A.IsDel,0)=1 then '停用' else '启用' end IsDelName, 
 B.IncomeSetName AS ParentName 
 From HR_SalaryPartnershipIncomeSet A WITH(NOLOCK) 
 Left Join HR_SalaryPartnershipIncomeSet B WITH(NOLOCK) ON A.ParentID=B.ID 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition)) Sql += Condition;
            Sql += " Order By A.OrderID,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        //树形查询数据
        public System.Data.DataTable QueryTree(string ParentID, string IsDel)
        {
            // HasChild counts children of any status. An item whose children are all stopped still
            // reports 1, even when those children are filtered out.
            string Sql = @"Select A.*,Case When Isnull(A.IsDel,0)=1 then '停用' else '启用' end IsDelName, 
 CASE WHEN EXISTS(SELECT 1 FROM HR_SalaryPartnershipIncomeSet B WHERE A.ID = B.ParentID ) THEN 1 ELSE 0 END AS HasChild
 From HR_SalaryPartnershipIncomeSet A WITH(NOLOCK) 
 Where 1=1 AND A.ParentID=@ParentID 
";
            // Only the exact string 0 hides stopped items. Any other value, including null,
            // returns items in both states.
            if (IsDel == "0")
            {
                Sql += " AND Isnull(A.IsDel,0)=0 \n";
            }
            Sql += " Order By A.OrderID,A.ID \n";
            ParameterList pal = new ParameterList();
            pal.addParameter("@ParentID", SqlDbType.VarChar, 0, ParentID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pal, dt);
            return dt;
        }

        //删除数据
        public ReturnCode Del(long ID)
        {
            ReturnCode rc = new ReturnCode();
            // Because the WHERE clause tests B.ID, the left join acts as an inner join. The delete
            // is refused only when an income line references this item; child items are not
            // checked.
            string sql = @"Select 1 From HR_SalaryPartnershipIncome A WITH(NOLOCK) 
 LEFT JOIN HR_SalaryPartnershipIncomeSet B WITH(NOLOCK) ON A.IncomeSetID=B.ID 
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
            sql = " DELETE FROM HR_SalaryPartnershipIncomeSet WHERE ID =@ID \n";
            rc = DataSource.Execute(sql, pl);
            return rc;
        }

        //停用工资填报项
        public ReturnCode Stop(long ID, long IsDel)
        {
            ReturnCode rc = new ReturnCode();

            // IsDel is written as passed, so 0 re-enables an item as well as 1 stopping it. Child
            // items are left unchanged.
            string sql = @"Update HR_SalaryPartnershipIncomeSet Set IsDel=@IsDel 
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
                string[] items = SaveString.Split('ζ');
                Hashtable ht = PublicFunction.Str2HashTable(items[0]);

                // A missing ParentID or 0 makes a top-level item with path |0|. If the string
                // already held AncestorID, Hashtable.Add throws and the catch returns -100.
                if (ht["ParentID"] == null || ht["ParentID"].ToString() == "0")
                {//上级菜单
                    ht["ParentID"] = "0";
                    ht.Add("AncestorID", "|0|");
                }
                else
                {//下级菜单
                    string ParentID = ht["ParentID"].ToString();
                    DataTable dt = new DataTable();
                    // For a child, the path is the parent's path plus the parent's ID between
                    // bars. For example, parent 5 with path |0| gives |0||5|, and a child of 8
                    // whose path is |0||5| gives |0||5||8|.
                    dt = Query(" AND A.ID='" + ParentID.Replace("'", "''") + "'");
                    if (dt.Rows.Count > 0)
                    {
                        ht.Add("AncestorID", dt.Rows[0]["AncestorID"].ToString() + "|" + dt.Rows[0]["ID"] + "|");
                    }
                    else
                    {
                        rc.Code = -100;
                        rc.Summary = "上级项目不存在！";
                        return rc;
                    }
                }
                // A new file ID is generated only when the string supplies none.
                if (ht["FileID"] == null)
                {
                    ht.Add("FileID", new SystemFile().getFileId());
                }
                // Every System_File row of the current user whose FileID is zero or below gets
                // this FileID. This update runs before the item is saved and is not undone if that
                // save fails.
                ParameterList pal = new ParameterList();
                pal.addParameter("@FileID", SqlDbType.VarChar, 0, ht["FileID"].ToString());
                DataSource.Execute("Update System_File Set FileID=@FileID Where FileID<=0 And CreateUserID=" + SystemUsers.UserID + " \n", pal);
                // An ID key means update, with ID removed from the columns. Otherwise the row is
                // inserted, with creator and date added only when missing. On update the ancestor
                // path is recomputed from the current ParentID.
                if (ht["ID"] != null)
                {
                    long ID = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    Sql.Append(PublicFunction.GetUpdateSql(ht, "HR_SalaryPartnershipIncomeSet", ID));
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
                    Sql.Append(PublicFunction.GetInsertSql(ht, "HR_SalaryPartnershipIncomeSet"));
                }

                if (Sql.Length > 0) rc = DataSource.Execute(Sql.ToString());
                // The view procedure runs only after a positive result code. Exceptions are turned
                // into code -100 with their message.
                if (rc.Code > 0)
                {
                    //运算数据视图
                    DataSource.RunProc("HR_SalaryPartnershipIncome_CreateView");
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
