/*
 * Manages salary item definitions in HR_SalarySet and the data hanging off them: level rows, level
 * list rows, per-department name mappings and generated temp data. It builds SQL text and runs it
 * through DataSource or the BusinessBase submit and Parameters helpers. Save parses a delimited
 * string into hashtables and composes one batch that writes the item and replaces its levels,
 * using GetInsertSql and GetSalaryLevelList. That batch then calls HR_Salary_CreateSalaryTemp.
 * Rows in HR_SalaryTotalTemp keyed by CreateUserID mark users editing salary data: IsSalaryEdit
 * reports them and DelUserSalaryCountog clears the current user's.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using Newtonsoft.Json.Linq;

using System.Collections;
namespace HumanResourceLib.Salary
{
    public class SalarySet : BusinessBase
    {
        /// <summary>
        /// Hands the table name HR_SalarySet to BusinessBase.
        /// </summary>
        public SalarySet()
            : base("HR_SalarySet")
        {

        }
        /// <summary>
        /// Runs HR_Salary_CheckDel with the salary ID and the UserID from the current HTTP session,
        /// filling a fresh table. Any exception, including a missing session value, returns the
        /// empty or partly filled table instead of propagating.
        /// </summary>
        public DataTable CheckDel(string SalaryID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList PL = new ParameterList();
                PL.addParameter("@SalaryID", SqlDbType.VarChar, 2000, SalaryID);
                PL.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_CheckDel", PL, dt);
                PL.clareParameters();
                return dt;
            }
            catch { return dt; }
        }
        public DataTable CheckWellDel(string WellID)
        {
            DataTable dt = new DataTable();
            try
            {
                ParameterList PL = new ParameterList();
                PL.addParameter("@WellID", SqlDbType.VarChar, 2000, WellID);
                PL.addParameter("@UserID", SqlDbType.VarChar, 2000, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_CheckDel", PL, dt);
                PL.clareParameters();
                return dt;
            }
            catch { return dt; }
        }

        /// <summary>
        /// 删除个人工资统计记录
        /// </summary>
        public ReturnCode DelUserSalaryCountog()
        {
            ParameterList PL = new ParameterList();
            PL.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Deletes the current user's HR_SalaryTotalTemp rows only if one exists. It then
            // always resets that user's Status=1 HR_SalaryOperateLog rows to 0 with the current
            // save time; both statements run as one batch.
            string strSql = @" IF Exists(Select Top 1 1 From HR_SalaryTotalTemp WITH(NOLOCK) Where CreateUserID =@UserID ) 
Begin
    Delete From HR_SalaryTotalTemp Where CreateUserID =@UserID 
End 
Update HR_SalaryOperateLog Set [Status]=0,SaveTime=GETDATE() Where [Status]=1 And UserID=@UserID 
";
            ReturnCode Code = DataSource.Execute(strSql, PL);
            PL.clareParameters();
            return Code;
        }

        public override int findAll()
        {

            // Joins parameter values of type 26 to supply SalaryTypeName beside each item, ordered
            // by OrderId.
            string strSql = @"SELECT A.* ,B.ParamValueName AS SalaryTypeName FROM HR_SalarySet A WITH(NOLOCK) 
 LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.SalaryType = B.ParamValue AND B.ParamTypeID = 26
 ORDER BY  A.OrderId";
            return this.submit(strSql, OperatorType.Query);
        }

        public DataTable Query(string Condition)
        {
            // IsExp is 1 for items that own at least one HR_SalaryLevel row and NULL otherwise.
            string strSql = @"SELECT A.* ,B.ParamValueName AS SalaryTypeName,C.IsExp FROM HR_SalarySet A WITH(NOLOCK) 
 LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.SalaryType = B.ParamValue AND B.ParamTypeID = '26'
 Left Join (Select Distinct SalaryID,1 IsExp From HR_SalaryLevel WITH(NOLOCK)) C On A.SalaryID=C.SalaryID  Where 1=1 
";
            // Condition is appended verbatim after "Where 1=1", so it must start with a connector
            // such as AND.
            if (!string.IsNullOrEmpty(Condition)) strSql += Condition;
            strSql += " ORDER BY  A.OrderId ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable findSalary(string condition)
        {
            // Returns only items with Status=1.
            string strSql = "SELECT * from HR_SalarySet WITH(NOLOCK) WHERE 1=1 And [Status]=1 \n";
            // A null condition adds nothing, while an empty string adds only a newline; any text
            // must begin with AND or OR.
            if (condition != null)
            {
                strSql = strSql + condition +"\n";
            }
            strSql += " ORDER BY OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        public ReturnCode Save(string SaveString)
        {
            ReturnCode code = new ReturnCode();//保存结果

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            try
            {
                // Segments are split on 'ζ': the first holds the item's fields and each later one
                // describes a salary level. For example "itemζlevel1ζ" gives three segments, and
                // the last is blank and skipped.
                string[] SaveDate = SaveString.Split('ζ');
                Hashtable htSalarySet = PublicFunction.Str2HashTable(SaveDate[0]);

                //有ID,此行为修改      
                if (htSalarySet["ID"] != null)
                {
                    // An ID key selects update. It is removed so it is not written as a column,
                    // and @ID is declared so the later batch can look up the item's SalaryID.
                    long SalaryID = PublicFuction.CNullToInt64(htSalarySet["ID"]);
                    htSalarySet.Remove("ID");
                    strSql.Append("Declare @ID bigint \nSelect @ID=" + SalaryID + " \n");
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID);
                    htSalarySet.Add("UpdateTime", "GetDate()");
                    strSql.Append(PublicFunction.GetUpdateSql(htSalarySet, "HR_SalarySet", SalaryID));
                }
                else//insert
                {
                    htSalarySet.Add("CreateUserID", SystemUsers.UserID);
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID);
                    strSql.Append(PublicFunction.GetInsertSql(htSalarySet, "HR_SalarySet"));
                }
                // Reads SalaryID through @ID, then deletes every existing level and its list rows
                // for that item, so the saved levels replace the old ones rather than merging with
                // them.
                strSql.Append("\nDeclare @SalaryID varchar(200),@SalaryLevelID bigint \nSelect @SalaryID=SalaryID From HR_SalarySet WITH(NOLOCK) Where ID=@ID \nDelete A From HR_SalaryLevelList A WITH(NOLOCK) Left Join HR_SalaryLevel B WITH(NOLOCK) On A.SalaryLevelID=B.ID Where B.SalaryID=@SalaryID \nDelete HR_SalaryLevel Where SalaryID=@SalaryID \n");

                //工资等级                            
                for (int i = 1; i < SaveDate.Length; i++)
                {
                    // Blank segments, such as the one after a trailing separator, produce no
                    // level.
                    if (SaveDate[i].Trim().Length > 0)
                    {
                        Hashtable ht = PublicFunction.Str2HashTable(SaveDate[i]);

                        // The value "@SalaryID" matches GetInsertSql's ^@\w+$ test, so it is
                        // emitted as the batch variable rather than a quoted literal.
                        ht.Add("SalaryID", "@SalaryID");
                        strSql.Append(GetInsertSql(ht, "HR_SalaryLevel"));

                        // Must follow the insert, because the list rows use @SalaryLevelID, which
                        // GetInsertSql sets from SCOPE_IDENTITY.
                        strSql.Append(GetSalaryLevelList(ht));

                    }
                }

                // Regenerates temp salary data for this item after its levels have been rewritten.
                strSql.Append("\n exec HR_Salary_CreateSalaryTemp @SalaryID=@SalaryID,@UserID=" + SystemUsers.UserID);

                // Always true at this point, since the batch text was appended above.
                if (strSql.Length > 0)
                    code = DataSource.Execute(strSql.ToString());
                // Logs the item name and the raw save string whatever code Execute returned.
                new SystemOperationLog().add(String.Format("工资项{0},保存结果为：{1}", (htSalarySet["SalaryName"] != null ? htSalarySet["SalaryName"].ToString() : ""), SaveString));
            }
            catch (Exception exp)
            {
                // Any exception, including a parse failure before the batch runs, becomes code
                // -100 with the exception message.
                code.Code = -100;
                code.Summary = exp.Message;
                new SystemOperationLog().add(String.Format("工资项保存失败,失败原因：{0},保存参数：{1}", exp.Message, SaveString));
            }
            return code;
        }

        //判断是否有人正在修改工资
        public ReturnCode IsSalaryEdit()
        {
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            // Any HR_SalaryTotalTemp row from any user counts, including the current user's own
            // rows.
            string StrSql = "Select A.UserName From System_Users A WITH(NOLOCK) Where A.UserID IN(Select T.CreateUserID From HR_SalaryTotalTemp T) ";

            DataTable dtUsers = new DataTable();
            DataSource.Query(StrSql, null, dtUsers);
            if (dtUsers.Rows.Count > 0)
            {

                returnCode.Code = -100;
                // Table2Str combines the UserName column into the message naming who is editing.
                returnCode.Summary = PublicFunction.Table2Str(dtUsers, "UserName") + "正在修改工资数据";
                return returnCode;

            }
            returnCode.Code = ReturnCode.Success;
            return returnCode;
        }

        /// <summary>
        /// 重载insert语句
        /// </summary>
        /// <param name="ht">哈希表</param>
        /// <param name="TableName">表名</param>
        public string GetInsertSql(Hashtable ht, string TableName)
        {
            // Emits one column per hashtable key. An empty value becomes NULL, "getdate()" in any
            // case becomes GetDate(), and a value like @Name stays unquoted as a batch variable.
            // Anything else is quoted after CStrToSqlStr.
            StringBuilder insertSql = new StringBuilder("");
            StringBuilder strField = new StringBuilder("");
            StringBuilder strValue = new StringBuilder("");

            insertSql.Append("Insert Into " + TableName + "\n(");

            System.Collections.IDictionaryEnumerator emun = ht.GetEnumerator();
            // Fields and values are appended in the same enumeration pass, so columns and values
            // stay aligned even though Hashtable order is unspecified.
            while (emun.MoveNext())
            {

                strField.Append("[" + PublicFuction.CStrToSqlStr(emun.Key.ToString()) + "],");
                if (!emun.Value.ToString().Equals(""))
                {
                    switch (emun.Value.ToString().ToLower())
                    {
                        case "getdate()":
                            strValue.Append("GetDate(),");
                            break;
                        default:
                            if (System.Text.RegularExpressions.Regex.IsMatch(emun.Value.ToString(), @"^@\w+$"))
                                strValue.Append(PublicFuction.CStrToSqlStr(emun.Value.ToString()) + ",");
                            else
                                strValue.Append("'" + PublicFuction.CStrToSqlStr(emun.Value.ToString()) + "',");
                            break;
                    }
                }
                else
                {
                    strValue.Append("NULL,");
                }
            }
            if (!strField.ToString().Equals(""))
            {
                // Substring drops the trailing comma from each list. With an empty hashtable only
                // the header and "(" are written.
                insertSql.Append(strField.ToString().Substring(0, strField.ToString().Length - 1) + "\n)" +
                    "Values(\n" + strValue.ToString().Substring(0, strValue.ToString().Length - 1) + ")\n");
            }

            // Always appended, so the surrounding batch must declare @SalaryLevelID; Save declares
            // it before inserting levels.
            insertSql.Append("Select @SalaryLevelID=SCOPE_IDENTITY() \n");
            return insertSql.ToString();
        }

        public StringBuilder GetSalaryLevelList(Hashtable ht)
        {
            StringBuilder returnValue = new StringBuilder("");

            System.Collections.IDictionaryEnumerator emun = ht.GetEnumerator();
            while (emun.MoveNext())
            {
                // Every key other than Express and SalaryID is treated as a TypeID, with its value
                // holding a comma-separated ID list.
                if (!emun.Key.ToString().Equals("Express") && !emun.Key.ToString().Equals("SalaryID"))
                {

                    // An empty result from FormatIN skips the key, so no list rows are written for
                    // it.
                    string RetStr = PublicFuction.FormatIN(emun.Value.ToString());
                    if (!string.IsNullOrEmpty(RetStr))
                    {
                        // f_splitstr splits the list on commas and its F1 column supplies one SID
                        // per row. For example, if FormatIN returns "3,5" for key Dept, two rows
                        // (Dept,3) and (Dept,5) are inserted.
                        returnValue.Append("Insert Into HR_SalaryLevelList(SalaryLevelID,TypeID,[SID])\n" +
                            "Select @SalaryLevelID,'" + PublicFuction.CStrToSqlStr(emun.Key.ToString()) + "',F1 From dbo.f_splitstr('" + RetStr + "',',')  \n");

                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 添加新的记录,包括新的工资项
        /// </summary>
        /// <param name="salaryID">工资项ID</param>
        /// <param name="salaryName">工资项名称</param>
        /// <param name="isPrint">是否打印页面显示</param>
        /// <param name="orderID">显示顺序</param>
        /// <param name="salaryType">工资类型</param>
        /// <param name="baseSalaryID">引用项</param>
        /// <param name="expressions">工资公式</param>
        /// <param name="disType">顯示類型</param>
        public int add(string salaryID, string salaryName, string isPrint, string orderID, string salaryType, string baseSalaryID, string expressions, string disType, string IsEdit)
        {
            long orderNo;
            // A non-numeric orderID becomes the text NULL. Then "orderID = NULL" matches no row
            // under standard NULL comparison, so nothing shifts.
            string orderSql = long.TryParse(orderID, out orderNo) ? orderNo.ToString() : "NULL";
            // If the requested position is taken, every item at or after it moves down by one to
            // make room. For example, inserting at 3 moves 3 to 4, 4 to 5 and so on.
            string strSql = " IF EXISTS (SELECT * FROM HR_SalarySet WITH(NOLOCK) WHERE orderID = " + orderSql + ") \n" +
                " UPDATE HR_SalarySet SET orderID = orderID + 1 WHERE orderID >= " + orderSql;

            // The shift runs as its own submit before the insert, so it has already happened even
            // if the insert fails.
            submit(strSql, OperatorType.Query);

            //传入参数
            Parameters.addParameter("@salaryID", salaryID);
            Parameters.addParameter("@salaryName", salaryName);
            Parameters.addParameter("@isPrint", isPrint);
            Parameters.addParameter("@orderID", orderID);
            Parameters.addParameter("@salaryType", salaryType);
            // A null optional value adds no parameter for that column.
            if (baseSalaryID != null)
            {
                Parameters.addParameter("@baseSalaryID", baseSalaryID);
            }
            if (expressions != null)
            {
                Parameters.addParameter("@expressions", expressions);
            }
            if (IsEdit != null)
            {
                Parameters.addParameter("@IsEdit", IsEdit);
            }
            if (disType != null)
            {
                Parameters.addParameter("@disType", disType);
            }
            return submit(OperatorType.Add, LoggerType.Add);
        }

        /// <summary>
        /// 修改一条记录
        /// </summary>
        /// <param name="salaryName">工资项名称</param>
        /// <param name="isPrint">是否打印页面显示</param>
        /// <param name="orderID">显示顺序</param>
        /// <param name="salaryType">工资类型</param>
        /// <param name="baseSalaryID">引用项</param>
        /// <param name="expressions">工资公式</param>
        /// <param name="disType">顯示類型</param>
        /// <param name="id">主键值ID</param>
        public int update(string salaryName, string isPrint, string orderID, string salaryType, string baseSalaryID, string expressions, string disType, string IsEdit, string id)
        {
            long orderNo;
            // Uses the same shift as add. The edited row may be shifted too, but the following
            // edit sets its orderID to the requested value.
            string orderSql = long.TryParse(orderID, out orderNo) ? orderNo.ToString() : "NULL";
            string strSql = " IF EXISTS (SELECT * FROM HR_SalarySet WITH(NOLOCK) WHERE orderID = " + orderSql + ") \n" +
                " UPDATE HR_SalarySet SET orderID = orderID + 1 WHERE orderID >= " + orderSql;

            submit(strSql, OperatorType.Query);

            Parameters.addParameter("@salaryName", salaryName);
            Parameters.addParameter("@isPrint", isPrint);
            Parameters.addParameter("@orderID", orderID);
            Parameters.addParameter("@salaryType", salaryType);
            if (baseSalaryID != null)
            {
                Parameters.addParameter("@baseSalaryID", baseSalaryID);
            }
            if (expressions != null)
            {
                Parameters.addParameter("@expressions", expressions);
            }
            // Unlike add, an empty IsEdit is skipped as well as a null one.
            if (IsEdit != null && !IsEdit.Equals(""))
            {
                Parameters.addParameter("@IsEdit", IsEdit);
            }
            if (disType != null)
            {
                Parameters.addParameter("@disType", disType);
            }
            // The id goes through CNullToInt64 before being placed in the condition text.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return submit(OperatorType.Edit, LoggerType.Add);

        }

        //删除
        public ReturnCode delete(string salaryId)
        {
            // Deletes dependent rows first: escape money, welfare, level list and levels, then the
            // item itself. It finally regenerates temp data with the procedure's default
            // arguments.
            string strSql = " DECLARE @salaryId  varchar(10) \n" +
                            " SELECT @salaryId= @salaryIdValue\n" +
                            " DELETE From HR_EscapeMoney WHERE salaryId =  @salaryId " +
                            " DELETE From HR_Welfare WHERE salaryId =  @salaryId " +
                            " Delete A From HR_SalaryLevelList A Left Join HR_SalaryLevel B On A.SalaryLevelID=B.ID Where B.SalaryID=@salaryId"+
                            " DELETE From HR_SalaryLevel WHERE salaryId = @salaryId " +
                            " DELETE From HR_SalarySet WHERE salaryId = @salaryId " +
                            " \n  exec HR_Salary_CreateSalaryTemp \n";

            ParameterList PL = new ParameterList();
            // A null salaryId is sent as an empty string.
            PL.addParameter("@salaryIdValue", SqlDbType.VarChar, 0, salaryId ?? "");

            return DataSource.Execute(strSql, PL);

        }

        /// <summary>
        /// 查詢工資項設置每個部門的名稱
        /// </summary>
        /// <param name="DepartmentID">部门ID</param>
        public System.Data.DataTable QueryCompareSalarySet(string DepartmentID)
        {
            // Lists only items without salary levels (IsExp NULL), each joined to that
            // department's compare row. The B columns are NULL where the department has none.
            string strSql = @"SELECT A.SalaryID,A.SalaryName,A.OrderID,C.IsExp,B.* FROM HR_SalarySet A WITH(NOLOCK)
                                LEFT JOIN (SELECT * FROM HR_SalarySetCompare WITH(NOLOCK) WHERE DepartmentID=@DepartmentID )B ON A.SalaryID = B.SalaryID
                                Left Join (Select Distinct SalaryID,1 IsExp From HR_SalaryLevel WITH(NOLOCK)) C On A.SalaryID=C.SalaryID
                                WHERE C.IsExp IS NULL 
                                 ";

            strSql += " ORDER BY A.OrderID";

            ParameterList PL = new ParameterList();
            PL.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID ?? "");

            DataTable dt = new DataTable();
            DataSource.Query(strSql, PL, dt);
            return dt;

        }

        /// <summary>
        /// 查询每一个部门临时表对应的工资名称
        /// </summary>
        /// <param name="DepartmentID">部门ID</param>
        public System.Data.DataTable QueryCompareSalaryName(string DepartmentID)
        {
            // Reads the department's current temp name mappings that SaveCompareSalarySetTemp
            // writes.
            string strSql = @"SELECT A.* FROM HR_SalarySetCompareTemp A WITH(NOLOCK)
                                WHERE A.DepartmentID=@DepartmentID ";

            ParameterList PL = new ParameterList();
            PL.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID ?? "");
           
            DataTable dt = new DataTable();
            DataSource.Query(strSql, PL, dt);
            return dt;

        }

        public ReturnCode SaveCompareSalarySetTemp(string SaveString, string DepartmentID)
        {
            ParameterList PL = new ParameterList();
            PL.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID ?? "");
            // Clears the department's temp rows first, so the batch replaces them entirely.
            string strSql = "Delete from HR_SalarySetCompareTemp where DepartmentID=@DepartmentID \n";

            string[] D1, D2;
            // Records are separated by '§' and fields by '&', in the order SalaryID, SalaryName,
            // SalaryNameSY, DepartmentID.
            D1 = SaveString.Split('§');
            // Always true, since Split returns at least one element.
            if (D1.Length > 0)
            {
                // The last segment is skipped, so each record must end with '§'. For example
                // "1&a&b&5§2&c&d&5§" splits into three parts and inserts two rows. A record with
                // fewer than four fields throws.
                for (int i = 0; i < D1.Length - 1; i++)
                {

                    D2 = D1[i].Split('&');
                    strSql += "INSERT INTO HR_SalarySetCompareTemp(SalaryID,SalaryName,SalaryNameSY,DepartmentID) \n";
                    strSql += " values(@SalaryID" + i + ",@SalaryName" + i + ",@SalaryNameSY" + i + ",@DepartmentID" + i + ")";
                    // Each row gets its own numbered parameters, and its DepartmentID comes from
                    // the record rather than the method argument.
                    PL.addParameter("@SalaryID" + i, SqlDbType.VarChar, 0, D2[0]);
                    PL.addParameter("@SalaryName" + i, SqlDbType.VarChar, 0, D2[1]);
                    PL.addParameter("@SalaryNameSY" + i, SqlDbType.VarChar, 0, D2[2]);
                    PL.addParameter("@DepartmentID" + i, SqlDbType.VarChar, 0, D2[3]);
                }
            }
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute(strSql, PL);
            return rc;

        }
    }
}
