/*
 * Reads, saves and deletes batch salary adjustment detail rows in BPM_薪酬批量调整_明细表, which lives in a
 * separate database whose name is read at run time from System_ParamValue. Query and Delete build
 * dynamic SQL around that database name and run it with exec. Set hands every submitted field,
 * plus the session user, to the stored procedure HR_SalaryBatchAdjust_Set.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;
using System.Web;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// 新版薪酬批量调整
    /// </summary>
    public class SalaryBatchAdjust : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 架构函数
        /// </summary>
        public SalaryBatchAdjust() : base("BPM_薪酬批量调整_明细表")
        {
 
        }

        /// <summary>
        /// 薪酬批量调整查询
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public DataTable Query(string TaskID, string GUID)
        {
            DataTable dt = new DataTable();
            // The database name can't be supplied as a parameter in a FROM clause, so the
            // statement is assembled in @Sql and run with exec. Filter values therefore sit inside
            // a literal nested within another literal.
            string strSql = @"Declare @BPMDB	varchar(200) Declare @Sql	varchar(max) Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2 " +
 @" SELECT @Sql='SELECT A.* FROM '+@BPMDB+'..BPM_薪酬批量调整_明细表 A WHERE 1=1 ";
            // Each single quote in a value becomes four, so it survives both levels of quoting.
            // Both filters apply when both are non-empty. A null value still adds its clause and
            // compares against an empty string.
            if (TaskID != "")
                strSql += " AND TaskID=''" + (TaskID ?? "").Replace("'", "''''") + "'' ";
            if (GUID != "")
                strSql += " AND GUID=''" + (GUID ?? "").Replace("'", "''''") + "'' ";
            strSql += @"' exec(@Sql)";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Set(Hashtable ht)
        {
            ParameterList paramList = new ParameterList();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();    //实例化枚举型
            while (enumerator.MoveNext())
            {
                // Each hashtable key is used unchanged as the parameter name, and every value is
                // sent as VarChar of size 99000. A null value throws at ToString.
                paramList.addParameter(enumerator.Key.ToString(), SqlDbType.VarChar, 99000, enumerator.Value.ToString());
            }
            // The session must hold UserID; without an HTTP context or that session entry, this
            // line throws.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0,  HttpContext.Current.Session["UserID"].ToString());

            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode returnCode = COSystemLib.DataSource.RunProc("HR_SalaryBatchAdjust_Set", paramList, dt);

            // When the procedure returns a row, its Code and Summary replace the values RunProc
            // reported.
            if (dt.Rows.Count > 0)
            {
                returnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["Code"]);
                returnCode.Summary = dt.Rows[0]["Summary"].ToString();
            }

            return returnCode;
        }

        /// <summary>
        /// 删除临时表数据
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string TaskID,string GUID)
        {
            string strSql = @"Declare @BPMDB	varchar(200)
Declare @sql	varchar(max)
Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2
SELECT @sql = 'DELETE FROM '+@BPMDB+'..BPM_薪酬批量调整_明细表 Where 1=1 ";
            // TaskID takes precedence; GUID is used only when TaskID is empty.
            if (TaskID != "")
                strSql += " AND TaskID=''" + (TaskID ?? "").Replace("'", "''''") + "''' ";
            else if (GUID != "")
                strSql += " AND GUID=''" + (GUID ?? "").Replace("'", "''''") + "''' ";

           strSql += "exec(@sql)";
            return COSystemLib.DataSource.Execute(strSql, null);
        }

    }
}
