/*
 * Stores limits per salary item in HR_EscapeMoney, keyed by salaryId and postId, with usuMoney and
 * mainMoney amounts. Lookups and deletes by salary item write the salaryId into SQL text as a
 * quoted literal with single quotes doubled. add and update queue column values in the inherited
 * Parameters list and commit them through submit with business logging. Empty amount strings are
 * normalized before saving: usuMoney becomes "0", and an empty mainMoney takes the usuMoney value.
 */
using System;
using System.Transactions;
using System.Data.SqlClient;

using COSystemLib;
using COSystemLib.Base;
using PublicFuction = COSystemLib.Base.PublicFuction;
using HumanInfo = HumanResourceLib.HumanInfo ;
using Ado = COSystemLib.Ado ;
namespace HumanResourceLib.Salary
{
    public class Escape : BusinessBase
    {
        #region  初始化

        public Escape()
            : base("HR_EscapeMoney")
        {
        }
        /// <summary>
        /// 通过工资科目ID查询
        /// </summary>
        /// <param name="salaryId">科目ID</param>
        /// <returns>查询结果</returns>
        public int findBySid(string salaryId)
        {
            string strSql = " SELECT * FROM " + TableName;   
            // A null or empty salaryId returns every row. Otherwise quotes are doubled, so a'b
            // becomes the literal 'a''b'.
            if (salaryId != null && !salaryId.Equals(""))
            {
                strSql += " WHERE salaryId = '" + salaryId.Replace("'", "''") + "'";
            }
            return submit(strSql, OperatorType.QUERY);
        }
        /// <summary>
        /// 添加一条工资负数科目设置
        /// </summary>
        /// <param name="salaryID">工资科目ID</param>
        /// <param name="usuMoney">上岸金额</param>
        /// <param name="postId">岗位id</param>
        /// <param name="mainMoney">最大负数</param>
        /// <returns>1为成功0为失败</returns>
        public int add(string salaryID, string usuMoney, string postId, string mainMoney)
        {
            Parameters.addParameter("@salaryID", salaryID);         
            // A null usuMoney leaves the column out entirely, while "" is saved as "0".
            if (usuMoney != null)
            {
                usuMoney = usuMoney.Equals("") ? "0" : usuMoney;
                Parameters.addParameter("@usuMoney", usuMoney);
            }
            Parameters.addParameter("@postId", postId);
            if (mainMoney != null)
            {
                // An empty mainMoney copies the already normalized usuMoney, so "" for both saves
                // "0" twice. If usuMoney was null, null is passed instead.
                mainMoney = mainMoney.Equals("") ? usuMoney : mainMoney;
                Parameters.addParameter("@mainMoney", mainMoney);
            }
            return submit(OperatorType.ADD, LoggerType.BUSINESS);
        }
        /// <summary>
        /// 修改某条工资负数科目设置
        /// </summary>
        /// <param name="usuMoney">上岸金额</param>
        /// <param name="postId">岗位id</param>
        /// <param name="mainMoney">最大负数</param>
        /// <param name="salaryId">工资科目ID</param>
        /// <returns>1为成功0为失败</returns>
        public int update(string usuMoney, string postId, string mainMoney,string salaryId)
        {        
            if (usuMoney != null)
            {
                usuMoney = usuMoney.Equals("") ? "0" : usuMoney;
                Parameters.addParameter("@usuMoney", usuMoney);
            }
            Parameters.addParameter("@postId", postId);
            if (mainMoney != null)
            {
                mainMoney = mainMoney.Equals("") ? usuMoney : mainMoney;
                Parameters.addParameter("@mainMoney", mainMoney);
            }
            // Every row with this salaryId is updated, whatever its post. A null salaryId yields
            // salaryId='' because C# concatenates null as an empty string.
            Parameters.addConditions("AND", "salaryId='" + (salaryId == null ? null : salaryId.Replace("'", "''")) + "'");
            return submit(OperatorType.UPDATE, LoggerType.BUSINESS);
        }
        /// <summary>
        /// 删除某条工资负数科目设置
        /// </summary>
        /// <param name="Id">id</param>
        /// <returns>1为成功0为失败</returns>
        public int delete(string Id)
        {
            // The ID is converted to Int64 before being written into the condition.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return submit(OperatorType.DELETE);
        }
        /// <summary>
        /// 通过工资科目ID删除
        /// </summary>
        /// <param name="salaryID">科目ID</param>
        /// <returns>1为成功0为失败</returns>
        public int deleteBySId(string salaryID)
        {
            // Removes every row for the salary item. A null salaryID produces the condition
            // salaryID= '' in the same way as update.
            Parameters.addConditions("AND", "salaryID= '" + (salaryID == null ? null : salaryID.Replace("'", "''")) + "'");
            return submit(OperatorType.DELETE);
        }
        #endregion
    }
}
