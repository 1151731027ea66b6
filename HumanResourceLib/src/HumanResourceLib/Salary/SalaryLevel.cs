/*
 * Maintains rows of HR_SalaryLevel, each tied to a salary item by SalaryID and carrying post, work
 * type, level range, amount and an Express text. One query finds salary items whose level
 * expressions reference another item by a bracketed name. Save applies a batch of rows from one
 * delimited string, turning each segment into an insert or an update. add, update and delete go
 * through the inherited Parameters list and submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
    public class SalaryLevel : BusinessBase
    {
        #region 构造函数 + SalaryLevel():base("HR_SalaryLevel")

        public SalaryLevel()
            : base("HR_SalaryLevel")
        {
            
        }
        #endregion

        #region 查询+DataTable findBysid(string salaryId)
        /// <summary>
        /// 按照薪酬主键查询
        /// </summary>
        /// <returns></returns>
        public DataTable findBysid(string salaryId)
        {
            // TableName comes from the base class, which the constructor sets to HR_SalaryLevel. A
            // null or empty salaryId returns every level row.
            string sql = " SELECT * FROM " + TableName;
            if (salaryId != null && !salaryId.Equals(""))
            {
                // Single quotes are doubled so the value stays inside the SQL literal.
                sql += " WHERE salaryId = '" + salaryId.Replace("'", "''") + "'";
            }

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取引用指定薪酬项目的所有薪酬项目
        /// </summary>
        /// <param name="SalaryName"></param>
        /// <returns></returns>
        public DataTable QueryLinkSalary(string SalaryName)
        {
            // In LIKE, [[] matches a literal '[', so the pattern finds Express text containing
            // "[Name]"; for SalaryName "Base" it matches "[Base]". EXISTS returns each referencing
            // HR_SalarySet row once, ordered by OrderID, even when several of its level rows
            // match.
            string strSql = @"Select S.* From HR_SalarySet S WITH(NOLOCK) Where Exists( SELECT A.SalaryID FROM HR_SalaryLevel A Where 1=1  
 And A.Express Like '%[[]" + (SalaryName ?? "").Replace("'", "''") + @"]%' 
 And A.SalaryID=S.SalaryID ) Order By OrderID 
";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        #endregion

        #region 2016-06-06
        public DataTable findRt()
        {
            // The left join yields one row per matching level. A salary item with no levels still
            // appears once, with NULL LevelMoney.
            string sql = @" Select B.LevelMoney From HR_SalarySet A WITH(NOLOCK) 
 left join HR_SalaryLevel B on A.SalaryId=B.SalaryId 
";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public ReturnCode Save(String Param)
        {
            ReturnCode returnCode = new ReturnCode();

            try
            {
                // Segments are separated by 'ζ'. The loop stops at the first blank segment, so a
                // trailing separator ends it and anything after an empty segment is ignored.
                string[] arr1 = Param.Split('ζ');
                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                for (int i = 0; i <= arr1.Length - 1; i++)
                {
                    if (arr1[i].Trim().Equals(string.Empty)) { break; }

                    Hashtable ht = PublicFunction.Str2HashTable(arr1[i]);

                    // A positive ID marks an existing row. ID is removed from the fields so it
                    // isn't written as a column, and an UPDATE for that ID is generated. Otherwise
                    // an INSERT is built from all fields.
                    if (ht["ID"] != null && PublicFuction.CNullToInt64(ht["ID"]) > 0)
                    {
                        long lngID = PublicFuction.CNullToInt64(ht["ID"]);
                        ht.Remove("ID");
                        sbSql.Append(PublicFunction.GetUpdateSql(ht, "HR_SalaryLevel", lngID));
                    }
                    else
                    {
                        sbSql.Append(PublicFunction.GetInsertSql1(ht, "HR_SalaryLevel"));
                    }
                }
                // All generated statements go out in one Execute call. When nothing was built, the
                // fresh ReturnCode is returned unchanged.
                if (sbSql.Length > 0)
                    returnCode = COSystemLib.DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing or from execution, becomes Code -100 with
                // the exception message instead of propagating.
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }


            return returnCode;
        }

        public int add(String salaryID, String post, String workType, String fromLevel, String toLevel,
                String levelMoney, String summary, String userGroup, String userGroupName)
        {
            Parameters.addParameter("@salaryID", salaryID);
            Parameters.addParameter("@post", post);
            Parameters.addParameter("@workType", workType);
            Parameters.addParameter("@fromLevel", fromLevel);
            Parameters.addParameter("@toLevel", toLevel);
            Parameters.addParameter("@levelMoney", levelMoney);
            Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userGroup", userGroup);
            Parameters.addParameter("@userGroupName", userGroupName);

            return this.submit(OperatorType.Add, LoggerType.Operate);

        }

        public int update(String post, String workType, String fromLevel, String toLevel,
        String levelMoney, String summary, String userGroup, String userGroupName, String id)
        {
            Parameters.addParameter("@post", post);
            Parameters.addParameter("@workType", workType);
            Parameters.addParameter("@fromLevel", fromLevel);
            Parameters.addParameter("@toLevel", toLevel);
            Parameters.addParameter("@levelMoney", levelMoney);
            Parameters.addParameter("@summary", summary);
            Parameters.addParameter("@userGroup", userGroup);
            Parameters.addParameter("@userGroupName", userGroupName);
            // The id is converted to Int64 before it enters the WHERE condition, so only a number
            // is concatenated.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));


            return this.submit(OperatorType.Update, LoggerType.Operate);

        }

        public int delete(String Id)
        {

            // Deletes the single row whose ID matches the converted number.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));

            return this.submit( OperatorType.Delete);

        }


    }
}
