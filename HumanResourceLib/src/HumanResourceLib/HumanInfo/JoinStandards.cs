/*
 * Maintains hiring standards per business in HR_UserJoinStandards. Query returns each standard
 * with its business name, a comma-joined list of its education-level names, and the names of the
 * users to be reminded. Save inserts or updates from an encoded field string. IsExistsBusiness and
 * QueryByBusiness look rows up by business with parameterised SQL, and Del removes one row by ID.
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
    /// All SQL runs through DataSource directly. Nothing here uses submit.
    /// </summary>
    public class JoinStandards : BusinessBase
    {
        /// <summary>
        /// 入职标准
        /// </summary>
        public JoinStandards() : base("HR_UserJoinStandards") { }

        #region 方法

        #region 查询
        public DataTable Query(string Condition)
        {
            // Subquery temp1 pairs each business with the parameter values listed in its
            // comma-separated eduLevel column, split by dbo.f_splitstr. OUTER APPLY gathers the
            // matching names with FOR XML AUTO and strips the tags. For example, <D
            // ParamValueName="A"/><D ParamValueName="B"/> becomes ",A,B", and STUFF then drops the
            // first character to give "A,B". MAX keeps one list per business. Joins d and f give
            // the names of the two reminder users.
            string cmdText = " SELECT A.*,b.ParamValueName AS BusinessName ,C.eduLevelName,d.UserName AS TopAgeUserName,f.UserName AS eduLevelUserName, \n"
            + " ROW_NUMBER() OVER(ORDER BY  A.business ) AS RowNum \n"
            + " FROM HR_UserJoinStandards A WITH(NOLOCK) \n"
            + " LEFT JOIN System_ParamValue B WITH(NOLOCK) ON A.Business = b.paramvalue AND b.ParamTypeID='10400501' \n"
            + " LEFT JOIN ( \n"
            + " SELECT  temp1.business,MAX(temp2.ParamValue) AS eduLevelName \n"
            + " FROM  ( \n"
            + "     SELECT d.ParamValue,A.business \n"
            + "      FROM HR_UserJoinStandards A,System_ParamValue D \n"
            + "      WHERE d.ParamTypeID='5' AND d.ParamValue IN (SELECT F1 FROM dbo.f_splitstr(A.eduLevel,',')))temp1 \n"
            + " OUTER APPLY( \n"
            + " SELECT ParamValue = STUFF(REPLACE(REPLACE( \n"
            + " \t(SELECT ParamValueName FROM  HR_UserJoinStandards A,System_ParamValue D WHERE d.ParamTypeID='5' AND  \n"
            + " \t A.business = temp1.business AND d.ParamValue IN (SELECT F1 FROM dbo.f_splitstr(A.eduLevel,',')) \n"
            + "  FOR XML AUTO),'<D ParamValueName=\"',','),'\"/>',''),1,1,'') \n"
            + "            )temp2 \n"
            + " GROUP BY temp1.business,temp2.ParamValue \n"
            + " )C ON c.business = A.business  \n"
            + " LEFT JOIN dbo.System_Users d WITH(NOLOCK) ON A.TopAgeRemindUserID = D.UserID \n"
            + " LEFT JOIN dbo.System_Users f WITH(NOLOCK) ON A.eduLevelRemindUserID = f.UserID \n"
            + " where 1=1 \n";
            // Condition must start with AND. It must also end with whitespace, because "order by"
            // is added right after it with no leading space.
            if (!string.IsNullOrEmpty(Condition))
            {
                cmdText +=Condition ;
            }
            cmdText += "order by A.business ";
            DataTable dt = new DataTable();
            DataSource.Query(cmdText, null, dt);
            return dt;
        }
        #endregion


        #region 保存
        /// <summary>
        /// 新增或修改
        /// </summary>
        /// <param name="SaveString">set值</param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                string[] sValue = SaveString.Split('ζ');
                Hashtable htOne = PublicFunction.Str2HashTable(sValue[0]);//主表


                long lID = 0;
                // Save adds no user or time stamps. Only the caller's fields are written, and the
                // presence of ID alone decides between update and insert.
                if (htOne["ID"] != null)
                {
                    lID = PublicFuction.CNullToInt64(htOne["ID"]);
                    htOne.Remove("ID");
                    sbSql.Append(PublicFunction.GetUpdateSql(htOne, "HR_UserJoinStandards", lID));
                }
                else
                {
                    sbSql.Append(PublicFunction.GetInsertSql(htOne, "HR_UserJoinStandards"));
                }


                if (sbSql.Length > 0)
                    rc = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                // Any exception is reported as code -100 with the exception message, and no SQL
                // runs.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }

        #endregion 保存

        #region 是否已经存在此职位

        /// <summary>
        /// Returns true when another row already uses this business. For example, when editing ID
        /// 12, a match on row 12 alone gives false.
        /// </summary>
        public bool IsExistsBusiness(string business, string ID)
        {
            string selSQL = "select A.* from HR_UserJoinStandards A WITH(NOLOCK) where A.business = @business";
            ParameterList pl = new ParameterList();
            pl.addParameter("@business", business);
            // An empty ID or an ID of "0" is treated as a new record, so every row with the same
            // business counts as a match.
            if (!string.IsNullOrEmpty(ID) && ID != "0")
            {
                selSQL += " and A.ID <> @ID";
                pl.addParameter("@ID", ID);
            }
            DataTable dt = new DataTable();
            DataSource.Query(selSQL, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion 是否已经存在

        #region 根据职位查询
        /// <summary>
        /// Returns every column of the rows for one business. An unknown business gives an empty
        /// table.
        /// </summary>
        public DataTable QueryByBusiness(string business)
        {
            string strSQL = "select A.* from HR_UserJoinStandards A WITH(NOLOCK) where A.business = @business";
            ParameterList pl = new ParameterList();
            pl.addParameter("@business", business);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
        #endregion 根据职位查询

        #region 删除
        /// <summary>
        /// 删除当前
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Del(long ID)
        {
            // The DataSource ReturnCode is returned unchanged. Deleting an ID that does not exist
            // is not treated as a separate case.
            ReturnCode rc = new ReturnCode();
            string sqlstr = "delete from HR_UserJoinStandards where ID = " + ID;
            rc = DataSource.Execute(sqlstr, null);
            return rc;

        }
        #endregion 删除
        #endregion 方法

    }
}
