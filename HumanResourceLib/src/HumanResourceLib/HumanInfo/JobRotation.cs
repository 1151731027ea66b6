/*
 * Stores job-rotation records in HR_JobRotation. Query joins the employee, department and
 * last-updater names. Save turns an encoded field string into an insert or update stamped with the
 * current user and time. Delete checks the ID list, reads the affected rows, deletes them, and
 * writes an operation-log entry only when the delete reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// Reads, saves and deletes all run SQL directly through DataSource. The inherited submit path
    /// is not used here.
    /// </summary>
    public class JobRotation : BusinessBase
    {
        /// <summary>
        /// 轮岗
        /// </summary>
        public JobRotation() : base("HR_JobRotation") { }

        #region 查询
        /// <summary>
        /// Condition is added after "Where 1=1" and must start with AND. Join D supplies the name
        /// of the user who last updated each row.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string cmdText = " SELECT A.*,B.UserName,C.DepartmentName,D.UserName AS UpdateUserName \n";
            cmdText += "FROM HR_JobRotation A WITH(NOLOCK) \n";
            cmdText += " LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n";
            cmdText += " LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON A.DepartmentID=C.DepartmentID  \n";
            cmdText += " LEFT JOIN dbo.System_Users D WITH(NOLOCK) ON A.UpdateUserID=D.UserID \n";

            cmdText += " Where 1=1 \n";
            if (!string.IsNullOrEmpty(Condition))
            {
                cmdText += Condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(cmdText, null, dt);
            return dt;
        }
        #endregion


        #region 保存
        /// <summary>
        /// 保存轮岗信息
        /// </summary>
        /// <param name="SaveString">set值</param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // Only the first 'ζ' segment is read, as the main-table fields.
                string[] sValue = SaveString.Split('ζ');
                Hashtable htOne = PublicFunction.Str2HashTable(sValue[0]);//主表

                long lID = 0;
                // An update stamps only UpdateUserID and UpdateDate. An insert sets both the
                // Create and Update pairs, so a new row starts with matching creator and updater
                // values.
                if (htOne["ID"] != null)
                {
                    lID = PublicFuction.CNullToInt64(htOne["ID"]);
                    htOne.Remove("ID");
                    htOne.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htOne.Add("UpdateDate", System.DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetUpdateSql(htOne, "HR_JobRotation", lID));
                }
                else
                {
                    htOne.Add("CreateUserID", SystemUsers.UserID.ToString());
                    htOne.Add("CreateDate", System.DateTime.Now.ToString());
                    htOne.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htOne.Add("UpdateDate", System.DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetInsertSql(htOne, "HR_JobRotation"));
                }


                if (sbSql.Length > 0)
                    rc = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                // Any exception, including Hashtable.Add finding a key that is already present, is
                // reported as code -100 with the exception message.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }
        #endregion 保存


        #region 删除

        /// <summary>
        /// 删除轮岗信息记录
        /// </summary>
        /// <param name="ID">轮岗信息记录的ID </param>
        /// <returns></returns>
        public ReturnCode Delete(string ID)
        {
            // The ID list is normalised before anything else, so a bad entry throws before any
            // query or delete runs.
            string idList = ToIdList(ID);
            DataTable dtTemp = new DataTable();
            // The rows are read before the delete because, once deleted, their UserID and UserName
            // could no longer be fetched for the log.
            dtTemp = Query(" AND A.ID IN(" + idList + ")");
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Delete From HR_JobRotation Where ID in(" + idList + ")");
            rc = DataSource.Execute(sbSql.ToString(), null);

            //如果删除成功则记录日志.
            if (rc.Code > 0)
            {
                // Only the first row's user is logged, even when several IDs were deleted. The ID
                // text is logged exactly as the caller passed it.
                if (dtTemp.Rows.Count > 0)
                {
                    string sqlLog = "删除轮岗信息，ID：" + ID + ",UserID:" + dtTemp.Rows[0]["UserID"].ToString() + ",UserName:" + dtTemp.Rows[0]["UserName"].ToString();
                    // The log entry is filed under the employee's UserID, converted to a long.
                    new SystemOperationLog().add(sqlLog, "104005783015", "UserID", PublicFuction.CNullToInt64(dtTemp.Rows[0]["UserID"].ToString()));
                }

            }

            return rc;
        }

        /// <summary>
        /// For example, " 4,5 " becomes "4,5". An empty entry or a value beyond the long range
        /// throws.
        /// </summary>
        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            string[] values = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                values[i] = long.Parse(parts[i].Trim()).ToString();
            }
            return string.Join(",", values);
        }

        #endregion 删除
    }
}
