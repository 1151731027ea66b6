/*
 * Reads import logs from HR_SalaryImportLogForSy in two ways. QueryLastLog returns one latest row
 * per department, with a count of that department's imports. QueryLogDetail returns every log row
 * with its department, user and attached file. Both append a raw condition after WHERE 1=1, so the
 * condition must start with AND and can use the aliases of its query.
 */
using System;
using System.Data;

namespace HumanResourceLib.Salary
{
    public class SalaryImportLogForSy : COSystemLib.BusinessBase
    {
        public SalaryImportLogForSy()
            : base("HR_SalaryImportLogForSy")
        {

        }

        /// <summary>
        /// 获取各部门最近一次导入记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryLastLog(String Condition)
        {
            DataTable dt = new DataTable();
            // Subquery B keeps, for each DepartmentID, the row count and the highest ID. Joining
            // on that ID returns one row per department: logs with IDs 4, 9 and 7 give the row
            // with ID 9 and Counts 3. rowIndex orders by the department's OrderStr, then
            // DepartmentID. Left joins keep logs whose department or user row is missing.
            string strSql = @"SELECT ROW_NUMBER() OVER(order BY C.OrderStr,C.DepartmentID) AS rowIndex,
                            A.*,B.Counts,C.DepartmentName,U.UserName
                        FROM HR_SalaryImportLogForSy A WITH(NOLOCK)
                        INNER JOIN (SELECT DepartmentID,COUNT(*) Counts,MAX(ID) ID 
                                    FROM HR_SalaryImportLogForSy WITH(NOLOCK)
                                    GROUP BY DepartmentID) B ON A.ID = B.ID
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON A.DepartmentID=C.DepartmentID
                        LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.UserID=U.UserID
                        WHERE 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }

            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取明细记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryLogDetail(String Condition)
        {
            DataTable dt = new DataTable();
            // Every matching log is returned, numbered by ImportDate. IsDelName is derived from
            // IsDel=1, and URL and FileName come from System_File when FileID matches.
            string strSql = @"SELECT ROW_NUMBER() OVER(order BY A.ImportDate) AS rowIndex,
                            A.*,C.DepartmentName,U.UserName,CASE WHEN A.IsDel=1 THEN '是' ELSE '否' END IsDelName,
                            F.URL,F.FileName  
                        FROM HR_SalaryImportLogForSy A WITH(NOLOCK)
                        LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON A.DepartmentID=C.DepartmentID
                        LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.UserID=U.UserID
                        LEFT JOIN dbo.System_File F WITH(NOLOCK) ON A.FileID=F.FileID
                        WHERE 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }

            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }




    }
}
