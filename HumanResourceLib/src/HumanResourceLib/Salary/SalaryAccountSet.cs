/*
 * Manages salary account sets in HR_SalaryAccountSet. Each set stores a '|'-delimited list of
 * salary item IDs in SalaryItems and an AccountFlag that marks the default set. Reads go through
 * find or through raw queries. add, update and delete fill the inherited Parameters list and hand
 * it to the inherited submit. When a row is made default, the flag is first cleared on every row.
 * When no other default would remain, the row being written is forced to default. Item lookups
 * resolve a set's stored ID list against HR_SalarySet rows.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// Bound to HR_SalaryAccountSet through the base constructor. add, update, delete and Del each
    /// write into the inherited Parameters list before they submit.
    /// </summary>
    public class SalaryAccountSet:BusinessBase
    {
        /// <summary>
        /// 架构函数
        /// </summary>
        public SalaryAccountSet():base("HR_SalaryAccountSet")
        {
            
        }

        /// <summary>
        /// 取个人账套定义
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetUserSalarySet(long UserID)
        {
            // The user's own set from System_Users.SalaryAccountSet wins. When that is null or
            // below 1, the set with AccountFlag=1 is used instead. That set's SalaryItems text is
            // passed to dbo.f_splitstr with '|', and HR_SalarySet rows whose SalaryID is among the
            // returned F1 values are kept. Only rows with Status=1 are returned, ordered by
            // OrderID.
            string sql = @"Declare @AccountID  int, 
@SalaryItems varchar(max)
Select @AccountID=SalaryAccountSet From System_Users WITH(NOLOCK) where UserID=@UserID 
IF(IsNull(@AccountID,0)<1)
Begin
Select @AccountID=ID From HR_SalaryAccountSet WITH(NOLOCK) Where AccountFlag=1 
End
Select @SalaryItems=SalaryItems From HR_SalaryAccountSet WITH(NOLOCK) Where ID=@AccountID 
Select A.* From HR_SalarySet A WITH(NOLOCK) 
Where A.SalaryID IN(Select F1 From dbo.f_splitstr(@SalaryItems,'|'))  
And A.[Status]=1	Order By OrderID 
";

            ParameterList paramList = new ParameterList();
            // UserID is bound as a BigInt parameter, not spliced into the SQL text.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 查询所有账套
        /// </summary>
        /// <returns></returns>
        public override int findAll()
        {
            // IsDefault is derived from AccountFlag: one display text for 0, another for 1, and
            // NULL for any other value. Rows are ordered by id. The int result is whatever the
            // inherited submit returns for this SQL.
            string sql = @"SELECT * ,case when AccountFlag=0 then '否' when AccountFlag=1 then '是' end as IsDefault" +
                                           @" FROM HR_SalaryAccountSet WITH(NOLOCK) 
 ORDER BY id";
            return this.submit(sql);
        }


        /// <summary>
        /// 绑定账套
        /// </summary>
        /// <param name="ddlTmp"></param>
        public void BindItem(HtmlSelect ddlTmp,string SelectID)
        {
            // Every account set is loaded. When there are none, the list still gets the
            // placeholder item added below.
            DataTable tmp = this.find(string.Empty);
            if (tmp.Rows != null && tmp.Rows.Count > 0)
            {
                ddlTmp.DataSource = tmp;
                ddlTmp.DataValueField = "ID";
                ddlTmp.DataTextField = "accountName";
                ddlTmp.DataBind();
            }

            // The placeholder with value "0" is added after DataBind, so it sits after the bound
            // sets.
            ListItem item = new ListItem("---请选择---", "0");
            ddlTmp.Items.Add(item);


            // A SelectID that converts to a positive int is looked up among the item values.
            // FindByValue returns null when no item has that value, and the resulting exception is
            // swallowed, so nothing is selected. Any other SelectID selects the placeholder.
            if (PublicFuction.CNullToInt(SelectID) > 0)
            {
                try
                {
                    ddlTmp.Items.FindByValue(SelectID).Selected = true;
                }
                catch
                {
                }
            }
            else
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// 查询账套
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable find(string condition)
        {
            // WHERE 1=1 lets callers append filters that begin with AND, as GetSalaryItemsTable
            // and GetSalaryItems do. The condition is added verbatim, and a null condition adds
            // nothing, so every row is returned.
            String sql = @"SELECT * from HR_SalaryAccountSet WITH(NOLOCK) WHERE 1=1 
";
            if (condition != null)
            {
                sql += condition + "\n";
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取薪酬项目表：改版  2016-08-11
        /// </summary>
        /// <returns></returns>
        public DataTable GetSalaryItemsTable(int AccountID)
        {
            // The full item list is loaded first. It is the fallback result for AccountID <= 0 and
            // also the source of the rows copied into the filtered result.
            DataTable dtAllSalaryItem = new SalarySet().findSalary(string.Empty);  //获取所有的项目列表

            DataTable dtAccount = new DataTable();

            if (AccountID > 0)
            {
                dtAccount = this.find(" And ID=" + AccountID + " \n");
            }
            else
            {
                return dtAllSalaryItem;     //默认返回所有项目
            }

            // Copy followed by Rows.Clear leaves an empty table with the same columns. The result
            // therefore keeps the full list's schema even when the account is missing or lists no
            // known items.
            DataTable dtReturn = new DataTable();
            dtReturn = dtAllSalaryItem.Copy();
            dtReturn.Rows.Clear();

            if (dtAccount.Rows.Count > 0)
            {
                // Splitting "|3|1|" on '|' gives "", "3", "1", "". Blank tokens are skipped, so
                // rows for items 3 and then 1 are emitted, following the account's list order
                // rather than the full table's order. Tokens that match no SalaryID are dropped,
                // and a repeated token yields a repeated row.
                string[] strSalaryItems = dtAccount.Rows[0]["SalaryItems"].ToString().Split('|');
                for (int i = 0; i < strSalaryItems.Length; i++)
                {
                    if (strSalaryItems[i].Trim().Length > 0)
                    {
                        DataRow[] rows = dtAllSalaryItem.Select(" SalaryID='" + strSalaryItems[i] + "' ");
                        if (rows.Length > 0)
                        {
                            DataRow dr = dtReturn.NewRow();
                            // Values are copied column by column because a DataRow that belongs to
                            // one table can't be added to another. Positions line up because
                            // dtReturn was copied from dtAllSalaryItem.
                            for (int j = 0; j < dtReturn.Columns.Count; j++)
                            {
                                dr[j] = rows[0][j];
                            }
                            dtReturn.Rows.Add(dr);
                        }
                    }
                }
            }
            return dtReturn;
        }

        /// <summary>
        /// 获取薪酬项目表：用于取出指定账套薪酬项的ItemID号集合，格式："|1|2|3|4|"
        /// </summary>
        /// <returns></returns>
        public String GetSalaryItems(int AccountID)
        {
            // Returns the raw stored string, which add and update always wrap in '|'. An ID with
            // no row gives an empty string.
            DataTable rt = find(" And ID=" + AccountID);
            if (rt.Rows.Count > 0)
            {
                return rt.Rows[0]["SalaryItems"].ToString();
            }
            else return string.Empty;
        }

        /// <summary>
        /// 新增账套
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="salaryItems"></param>
        /// <param name="accountFlag"></param>
        /// <returns></returns>
        public int add(string accountName, string salaryItems, string accountFlag,string WorkCompanyID)
        {
            // Choosing "1" first clears the flag on every row, so the new row becomes the only
            // default. Otherwise, if no row is currently default, the new row is promoted, so a
            // default exists after the insert.
            if (accountFlag.Equals("1"))
            {
                COSystemLib.DataSource.Execute("update hr_salaryAccountSet set accountFlag=0 ", null);
            }
            else
            {
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query("select * from hr_salaryAccountSet where accountFlag=1 ", null, dt);
                if (dt.Rows == null || dt.Rows.Count <= 0)
                {
                    accountFlag = "1";
                }
            }

            // The list is padded on both sides, so "1|2" becomes "|1|2|". An empty string becomes
            // "|", because after the leading pad it already ends with '|'.
            if (!salaryItems.StartsWith("|"))
            {
                salaryItems = "|" + salaryItems;
            }

            if (!salaryItems.EndsWith("|"))
            {
                salaryItems += "|";
            }
            // These named parameters go to the inherited submit together with OperatorType.Add and
            // LoggerType.Operate.
            Parameters.addParameter("@accountName", accountName);
            Parameters.addParameter("@salaryItems", salaryItems);
            Parameters.addParameter("@WorkCompanyID", WorkCompanyID);
            Parameters.addParameter("@accountFlag", accountFlag);
            return this.submit(OperatorType.Add, LoggerType.Operate);
        }

        /// <summary>
        /// 更新账套
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="salaryItems"></param>
        /// <param name="accountFlag"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string accountName, string salaryItems, 
            string accountFlag, string WorkCompanyID, string id)
        {
            // Same default-flag rule as add, except the existence check excludes this row's own
            // ID. Clearing the flag on the only default set therefore keeps it at "1", and update
            // never leaves the table without a default.
            if (accountFlag.Equals("1"))
            {
                COSystemLib.DataSource.Execute("update hr_salaryAccountSet set accountFlag=0 ", null);
            }
            else
            {
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query("select * from hr_salaryAccountSet where accountFlag=1 and ID<>" + PublicFuction.CNullToInt64(id), 
                    null, dt);
                if (dt.Rows == null || dt.Rows.Count <= 0)
                {
                    accountFlag = "1";
                }
            }

            if (!salaryItems.StartsWith("|"))
            {
                salaryItems = "|" + salaryItems;
            }

            if (!salaryItems.EndsWith("|"))
            {
                salaryItems += "|";
            }

            Parameters.addParameter("@accountName", accountName);
            Parameters.addParameter("@salaryItems", salaryItems);
            Parameters.addParameter("@accountFlag", accountFlag);
            Parameters.addParameter("@WorkCompanyID", WorkCompanyID);
            // The id is converted to Int64 before it is concatenated, so only a number reaches the
            // WHERE condition.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));

            return this.submit(OperatorType.Update, LoggerType.Operate);
        }

        public int delete(string id)
        {

        
            // Deletes without checking whether any user still references the set; Del performs
            // that check.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return this.submit( OperatorType.Delete);
        }



        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Del(string id)
        {
            // The check and the delete run in one batch. A set referenced by any
            // System_Users.SalaryAccountSet is kept and returns Code -1. Otherwise the row is
            // deleted and Code 100 is returned. Either way the result is a one-row table with a
            // Summary text.
            string strSql = @"IF Exists(Select Top 1 1 From System_Users Where SalaryAccountSet=@ID) 
Begin 
Select -1 As Code,'当前账套已经被使用' As Summary 
End 
Else 
Begin 
Delete From hr_salaryAccountSet Where ID=@ID 
Select 100 As Code,'删除成功' As Summary
End";
            // id is passed as a parameter here, whereas delete embeds the converted number in its
            // condition.
            base.Parameters.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, base.Parameters, dt);
            return dt;
        }


       
    }
}
