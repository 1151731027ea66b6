/*
 * Records HR procedure entries in HR_ProcedureInfo. Query joins a type name and the registrant's
 * name, and turns the in/out code into a label. Save turns an encoded field string into an insert
 * or update stamped with the current user and time. Delete removes a comma-separated batch of IDs
 * after each one has been parsed as a number.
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
    /// All SQL runs through DataSource directly, not through submit.
    /// </summary>
    public class ProcedureInfo : BusinessBase
    {
        /// <summary>
        /// 人事手续办理
        /// </summary>
        public ProcedureInfo() : base("HR_ProcedureInfo") { }


        #region 查询
        public DataTable Query(string Condition)
        {
            // InOrOut codes 1 to 4 become fixed labels, and any other value becomes an empty
            // string, not NULL.
            string cmdText = " SELECT A.*,B.ParamValueName AS TypeName,C.UserName AS RegisterPersonName, \n";
            cmdText += " CASE WHEN A.InOrOut=1 THEN '转入' WHEN A.InOrOut=2 THEN '转出'  \n";
            cmdText += " WHEN A.InOrOut=3 THEN '终结' WHEN A.InOrOut=4 THEN '其他' ELSE '' END AS InOrOutName  \n";
            cmdText += " FROM HR_ProcedureInfo A WITH(NOLOCK) \n";
            cmdText += " LEFT JOIN dbo.System_ParamValue B WITH(NOLOCK) ON A.TypeId=B.ParamValue AND B.ParamTypeID='10400506' \n";
            cmdText += " LEFT JOIN dbo.System_Users C WITH(NOLOCK) ON A.RegisterPerson=C.UserID \n";

            // Condition is added after "Where 1=1" and must start with AND.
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
        /// 保存人事手续信息
        /// </summary>
        /// <param name="SaveString">set值</param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // Only the first 'ζ' segment is used. RegisterPerson and RegisterTime are set on
                // both the update and insert paths, so saving an existing entry replaces its
                // registrant with the current user.
                string[] sValue = SaveString.Split('ζ');
                Hashtable htOne = PublicFunction.Str2HashTable(sValue[0]);//主表

                long lID = 0;
                if (htOne["ID"] != null)
                {
                    lID = PublicFuction.CNullToInt64(htOne["ID"]);
                    htOne.Remove("ID");
                    htOne.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    htOne.Add("RegisterTime", System.DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetUpdateSql(htOne, "HR_ProcedureInfo", lID));
                }
                else
                {
                    htOne.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    htOne.Add("RegisterTime", System.DateTime.Now.ToString());
                    sbSql.Append(PublicFunction.GetInsertSql(htOne, "HR_ProcedureInfo"));
                }

                if (sbSql.Length > 0)
                    rc = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                // Any exception, including a duplicate key when the input already contains
                // RegisterPerson or RegisterTime, becomes code -100 with the exception message.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }


        /// <summary>
        /// Errors from parsing the ID list are not caught here and reach the caller as exceptions,
        /// not as a ReturnCode.
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Delete From HR_ProcedureInfo Where ID in(" + ToIdList(ID) + ")");
            rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Each comma-separated entry is trimmed and parsed as a long. For example, "3, 8" becomes
        /// "3,8", and an empty entry throws FormatException.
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

        #endregion 保存
    }
}
