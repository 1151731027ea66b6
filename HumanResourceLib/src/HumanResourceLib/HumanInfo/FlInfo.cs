/*
 * Reads and writes hr_FLInfo records by building SQL directly, without the BusinessBase submit
 * path. Both readers share one select list that formats FLDate as year-month-day and joins the
 * name of the registering user. Save parses an encoded field string into a Hashtable, stamps the
 * current user and time, and has PublicFunction build an insert or update. Delete removes a
 * comma-separated batch of IDs after each one has been parsed as a number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// Holds no state; every call builds its own SQL and runs it at once.
    /// </summary>
    public class FLInfo
    {
        public FLInfo()
        {
           
        }

        /// <summary>
        /// 获取劳动合同
        /// </summary>
        /// <param name="userId">员工编号</param>
        /// <returns>DataTable</returns>
        public DataTable findByUserID(string userId)
        {
            string cmdTxt = "select A.ID,A.FLKind,CONVERT(varchar(10),A.FLDate,120) as FLDate,A.FLDescription,A.RegisterDateTime,D.UserName as RegisterPersonName from hr_FLInfo A WITH(NOLOCK) ";
            cmdTxt += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
            ParameterList pl = null;
            // A null or empty userId returns all records. Otherwise the id is passed as a
            // parameter.
            if (userId != null && !userId.Equals(""))
            {
                cmdTxt += " WHERE A.userId = @userId";
                pl = new ParameterList();
                pl.addParameter("@userId", userId);
            }
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, pl, dt);

            return dt;
        }

        /// <summary>
        /// 劳动合同查询
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable Query(string Condition)
        {
            string cmdTxt = "select A.ID,A.FLKind,CONVERT(varchar(10),A.FLDate,120) as FLDate,A.FLDescription,A.RegisterDateTime,D.UserName as RegisterPersonName from hr_FLInfo A WITH(NOLOCK) ";
            cmdTxt += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
            cmdTxt += " Where 1=1 \n";
            // Condition is added after "Where 1=1", so it must begin with AND. A null value also
            // passes this check, but adding null to a string adds nothing, so null and empty both
            // mean no filter.
            if (Condition != "")
            {
                cmdTxt += Condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, null, dt);
            return dt;
        }


        /// <summary>
        /// 保存临时工信息
        /// </summary>
        /// <param name="SaveString">set值</param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // The string is split on 'ζ', and only the first segment is used, as the
                // main-table fields.
                string[] sValue = SaveString.Split('ζ');
                Hashtable htOne = PublicFunction.Str2HashTable(sValue[0]);//主表

                // Whether the ID key is present decides between update and insert. ID is removed
                // so it is not written as a column. If the string already contains RegisterPerson
                // or RegisterDateTime, Hashtable.Add throws and the catch block turns that into
                // code -100.
                if (htOne["ID"] != null)
                {
                    long lID = PublicFuction.CNullToInt64(htOne["ID"]);
                    htOne.Remove("ID");
                    htOne.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    // DateTime.Now.ToString() uses the current culture's date format.
                    htOne.Add("RegisterDateTime", System.DateTime.Now.ToString());
                   
                    sbSql.Append(PublicFunction.GetUpdateSql(htOne, "hr_FLInfo", lID));
                }
                else
                {
                    htOne.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    htOne.Add("RegisterDateTime", System.DateTime.Now.ToString());
                    
                    sbSql.Append(PublicFunction.GetInsertSql(htOne, "hr_FLInfo"));
                }

                // Nothing runs when no SQL was produced.
                if (sbSql.Length > 0)
                    rc = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                // Any exception, including a parse failure or a duplicate key, is reported as code
                // -100 with the exception message, and no SQL is executed.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }


        /// <summary>
        /// 删除临时工信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ID)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            // The IDs are normalised first. An unparsable entry throws out of Delete, because this
            // method has no catch.
            sbSql.Append("Delete From hr_FLInfo Where ID in(" + ToIdList(ID) + ")");
            rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Turns "1, 2,3" into "1,2,3". An empty entry, such as the one left by a trailing comma,
        /// makes long.Parse throw FormatException, and a value beyond the long range throws
        /// OverflowException.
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
    }
}
