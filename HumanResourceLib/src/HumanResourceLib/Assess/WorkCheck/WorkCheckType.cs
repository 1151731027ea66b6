/*
 * Stores and maintains attendance-check types in HR_WorkCheckType through two write paths. The
 * Hashtable-based Add, Edit and Del build whole T-SQL batches and run them with DataSource. The
 * parameter-based add, update and delete fill this.Parameters and call BusinessBase.submit. Every
 * write except delete then runs the stored procedure HR_Salary_CreateSalaryTemp, and Add also
 * gives two salary temp tables a Money column named after the new type. VaildCheckSetName and
 * CheckMark only read data; they report name and abbreviation clashes through a ReturnCode or a
 * bool.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Web;
using COSystemLib.Ado;
using Newtonsoft.Json;
using System.Collections;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    ///  考勤种类
    /// </summary>
    public class WorkCheckType : BusinessBase
    {
        /// <summary>
        /// Passes HR_WorkCheckType to BusinessBase; getMaxBusinessId later reads it back through
        /// this.TableName to build its MAX query.
        /// </summary>
        public WorkCheckType()
            : base("HR_WorkCheckType")
        {
        }
        /// <summary>
        /// 检查考勤种类
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable CheckDel(string ID)
        {
            // The table is created before the try so the catch has an empty table to return.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList parms = new ParameterList();
                parms.addParameter("@WorkCheckID", SqlDbType.VarChar, 2000, ID);
                // If there is no HttpContext, no session or no UserID in it, the exception lands
                // in the catch. The caller then gets the empty table, just as when the procedure
                // returns no rows.
                parms.addParameter("@UserID", SqlDbType.VarChar, 2000, HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("HR_Salary_CheckDel", parms,Dt);
                parms.clareParameters();
                return Dt;
            }
            catch
            {
                return Dt;
            }
        }
        /// <summary> 
        /// 查询考勤种类表形成datatable 
        /// </summary> 
        /// <param name="Condition"></param> 
        /// <returns></returns> 
        public DataTable Query(string Condition)
        {
            // "Where 1=1" lets Condition be appended as is, so it must be empty or start with
            // AND/OR; a null Condition concatenates as nothing.
            string strSql = @" Select A.* From HR_WorkCheckType A Where 1=1  " + "\n";
            strSql += Condition;
            // Rows with the same OrderID are ordered by ID, which keeps the order stable.
            strSql += " Order By A.OrderID ,A.ID";
            DataTable TypeTable = new DataTable();
            DataSource.Query(strSql, null, TypeTable);
            return TypeTable;
        }
        /// <summary>
        ///  查询所有考勤种类
        /// </summary>
        /// <returns></returns>
        public DataTable findAll()
        {
            // The CASE turns Units 0, 1 and 2 into a text label in unitsname; with no ELSE, any
            // other value gives NULL. There is no ORDER BY, so the server decides the row order.
            string strSql = " SELECT *,case when units=0 then '次数' when units=1 then '工作日' when units=2 then '工时' end as unitsname from HR_WorkCheckType Where 1=1 \n";
            DataTable TypeTable = new DataTable();
            DataSource.Query(strSql, null, TypeTable);
            return TypeTable;
        }

        /// <summary> 
        /// 返回考勤种类表的ID
        /// </summary> 
        /// <returns></returns> 
        public new long getMaxBusinessId()
        {
            // ISNULL makes an empty table return 0, so the query yields one row even when there is
            // no data; with a highest WorkCheckID of 7 this returns 7 and add uses 8.
            string strSql = " SELECT ISNULL(MAX(WorkCheckID),0) AS MaxID FROM " + this.TableName;
            DataTable dtMaxBusinessId = new DataTable();
            DataSource.Query(strSql, null, dtMaxBusinessId);
            if (dtMaxBusinessId != null && dtMaxBusinessId.Rows.Count > 0)
            {
                return Convert.ToInt64(dtMaxBusinessId.Rows[0].ItemArray[0]);
            }
            // The base version runs only when the query produced no rows. Because the method is
            // declared with new, a call through a BusinessBase reference also reaches the base
            // version.
            return base.getMaxBusinessId();
        }

        public ReturnCode Add(Hashtable ht)
        {
            string sql = string.Empty;
            // The next WorkCheckID is worked out inside the same batch as the insert: the highest
            // existing value plus one, or 1 when the table is empty.
            sql += "Declare @WorkCheckID bigint \n" +
                   "Select @WorkCheckID=Max(WorkCheckID) From HR_WorkCheckType \n" +
                   "Select @WorkCheckID=IsNull(@WorkCheckID,0)+1 \n";
            // The value stored is the SQL variable name, so the generated insert can refer to the
            // batch variable. This changes the caller's Hashtable, and Hashtable.Add throws if it
            // already holds a WorkCheckID key.
            ht.Add("WorkCheckID", "@WorkCheckID");
            sql += COSystemLib.Base.PublicFunction.GetInsertSql1(ht, "HR_WorkCheckType");
            string name = ht["WorkCheckName"] != null ? ht["WorkCheckName"].ToString() : "";
            // With no WorkCheckName, or an empty one, no salary columns are added and only the
            // insert and the procedure run.
            if (name != "")
            {
                // nameValue doubles single quotes for the string literals in the existence checks.
                // nameColumn brackets the identifier and doubles any ']', so a]b becomes [a]]b].
                string nameValue = name.Replace("'", "''");
                string nameColumn = "[" + name.Replace("]", "]]") + "]";
                // Each ALTER runs only when sysColumns has no column of that name on the table, so
                // adding a type whose name already exists as a column does not alter the table a
                // second time.
                sql += "\n if not exists(select 1 from sysobjects a left join sysColumns b on a.id=b.id WHERE a.name='HR_SalaryTotalTemp' and b.name='" + nameValue + "') \n";
                sql += "Begin alter table HR_SalaryTotalTemp add " + nameColumn + " Money default(0) END \n";
                sql += "if not exists(select 1 from sysobjects a left join sysColumns b on a.id=b.id WHERE a.name='HR_SalaryTotalTempForSY' and b.name='" + nameValue + "') \n";
                sql += "Begin alter table HR_SalaryTotalTempForSY add " + nameColumn + " Money default(0) END \n";
            }
            // The procedure runs last in the batch, after the insert and any new columns.
            sql += " \n exec HR_Salary_CreateSalaryTemp \n";
            DataTable dtAdd = new DataTable();
            // The insert, the column changes and the procedure all go to the server in one Execute
            // call, and its ReturnCode is returned.
            return DataSource.Execute(sql.ToString());
        }
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            ReturnCode result = new ReturnCode();
            // The update is keyed on ID. Unlike Add, this path adds no salary temp column when
            // WorkCheckName changes.
            string sql = COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "HR_WorkCheckType", ID);
            sql += " \n exec HR_Salary_CreateSalaryTemp \n";
            DataTable dtResult = new DataTable();
            // This runs through DataSource.Query rather than Execute, and Query's ReturnCode is
            // the result.
            result = DataSource.Query(sql.ToString(), null, dtResult);
            return result;
        }
        /// <summary>
        /// add
        /// </summary>
        /// <param name="workCheckName"></param>
        /// <param name="color"></param>
        /// <param name="summary"></param>
        /// <param name="typeID"></param>
        /// <param name="Mark"></param>
        /// <param name="units"></param>
        /// <returns></returns>
        public int add(string workCheckName, string color, string summary, string typeID, string Mark, string units)
        {
            
            // The ID is computed in C# from getMaxBusinessId before the insert is submitted, not
            // inside the insert batch as Add does.
            long  newId = getMaxBusinessId() + 1;
            this.Parameters.addParameter("@workCheckId", Convert.ToString(newId));
            this.Parameters.addParameter("@workCheckName", workCheckName);
            // TypeID "2" stores Mark and no color. Any other value, null included, stores TypeID 1
            // with color and leaves Mark unset.
            if (typeID!=null && typeID.Equals("2"))
            {
                this.Parameters.addParameter("@TypeID", "2");
                this.Parameters.addParameter("@Mark", Mark);
            }
            else
            {
                this.Parameters.addParameter("@TypeID", "1");
                this.Parameters.addParameter("@color", color);
            }
            // Units is sent only when it is non-empty. Summary is sent whenever it is not null, so
            // an empty summary is still written.
            if (units != null && !units.Equals(""))
            {
                this.Parameters.addParameter("@Units", units);
            }
            if (summary != null)
            {
                this.Parameters.addParameter("@summary", summary);
            }
            int operResult = this.submit(OperatorType.Add);
            // The procedure runs whatever submit returned, and its ReturnCode is discarded; the
            // method returns submit's result.
            DataSource.Execute("exec HR_Salary_CreateSalaryTemp");
            return operResult;
        }

        public int update(string workCheckName, string color, string summary, string TypeID, string Mark, string units, string id)
        {
            this.Parameters.addParameter("@workCheckName", workCheckName);
            // Unlike add, both Mark and color are written whatever the TypeID.
            this.Parameters.addParameter("@TypeID", TypeID != null && TypeID.Equals("2") ? "2" : "1");
            this.Parameters.addParameter("@Mark", Mark);
            this.Parameters.addParameter("@color", color);
            if (units != null && !units.Equals(""))
            {
                this.Parameters.addParameter("@Units", units);
            }
            if (summary != null)
            {
                this.Parameters.addParameter("@summary", summary);
            }
            // The id goes through CNullToInt64 before being placed in the condition text, so only
            // a number reaches the WHERE clause.
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            int operResult = this.submit(OperatorType.Update);
            DataSource.Execute("exec HR_Salary_CreateSalaryTemp");
            return operResult;
        }

        public int delete(string Id)
        {
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            // This path does not run HR_Salary_CreateSalaryTemp, unlike Del.
            return this.submit(OperatorType.Delete);
        }

        public ReturnCode Del(string ID)
        {
            // FormatIN builds the IN list from ID, so one call can remove several rows, and the
            // procedure runs in the same batch.
            string sql = " Delete HR_WorkCheckType Where ID IN(" + PublicFuction.FormatIN(ID) + ") " + "\n" + "exec HR_Salary_CreateSalaryTemp" + "\n";
            return DataSource.Execute(sql);
        }

        /// <summary>
        /// 验证考勤种类名称是否被占用并且与其它项目名称同名
        /// </summary>
        /// <param name="id">考勤种类名称ID</param>
        /// <param name="workCheckName">考勤种类名称</param>
        /// <param name="mark">缩写</param>
        /// <returns></returns>
        public ReturnCode VaildCheckSetName(long id, string workCheckName, string mark)
        {
            // The result starts as Success and changes only when the script returns a non-empty
            // message.
            ReturnCode r = new ReturnCode
            {
                Code = ReturnCode.Success
            };
            // The checks run in order and the first hit wins. First comes the same name on a row
            // with a different ID, so a row keeps its own name when edited. Then comes a salary
            // item with the same name; for example, renaming ID 5 to a name held by ID 9 reports
            // the first message.
            string sqlStr = @"DECLARE @error VARCHAR(100)=''
                IF EXISTS (SELECT 1 FROM HR_WorkCheckType WHERE WorkCheckName=@WorkCheckName AND ID<>@ID)
	                SET @error='考勤种类名称【'+@WorkCheckName+'】已经存在！'
                ELSE IF	EXISTS (SELECT 1 FROM HR_SalarySet WHERE SalaryName=@WorkCheckName)
	                SET @error='考勤种类名称【'+@WorkCheckName+'】同名工资项已经存在！'
                SELECT @error ";
            ParameterList parms = new ParameterList();
            parms.addParameter("@WorkCheckName", SqlDbType.VarChar, 100, workCheckName);
            parms.addParameter("@Mark", SqlDbType.VarChar, 10, mark);
            parms.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, parms, dt);
            // The script ends with one SELECT, so one row is expected; any other row count leaves
            // the result as Success.
            if (dt.Rows.Count == 1)
            {
                string strErrorResult = dt.Rows[0][0].ToString();
                if (strErrorResult.Length > 0)
                {
                    r.Code = -1;
                    r.Summary = strErrorResult;
                }
            }
            return r;
        }

        /// <summary>
        /// 检查缩写是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mark"></param>
        /// <returns></returns>
        public bool CheckMark(long id, string mark)
        {
            // ID<>@ID keeps the row being edited from matching itself. "@Mark <> ''" means an
            // empty abbreviation never counts as taken.
            string sqlStr = @" SELECT 1 FROM HR_WorkCheckType WHERE Mark=@Mark AND ID<>@ID AND @Mark <> '' ";
            ParameterList parms = new ParameterList();
            parms.addParameter("@Mark", SqlDbType.VarChar, 10, mark);
            parms.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, parms, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
