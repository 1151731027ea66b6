/*
 * Finds active departments whose name, abbreviation or full ancestor name contains the given text.
 * The caller can narrow the result with an SQL fragment, and optionally to departments the current
 * user holds rights on. Results are ordered by OrderStr, then DepartmentID.
 */
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 部门（System_Department：DepartmentID 部门号，DepartmentName 名称，FatherDepartmentID 上级部门，AncestorName 全称）
    /// </summary>
    public class SystemDepartment
    {
        /// <summary>
        /// 按名称或简称模糊查找在用的部门；extWhere 为附加条件（以 And 开头，别名 A）；
        /// power 为 "1" 时只取当前用户有权管辖的部门（System_UserDepartmentRight）
        /// </summary>
        public DataTable queryDepartmentLike(string value, string extWhere, string power)
        {
            ParameterList pl = new ParameterList();
            // A null or empty value becomes "%%", which lists every active department with at
            // least one of the three names filled in.
            pl.addParameter("@Value", "%" + (value ?? string.Empty) + "%");
            string sql = "Select A.DepartmentID,A.DepartmentName,A.FatherDepartmentID,A.AncestorName,A.deptAbbreviation From System_Department A With(NoLock) \n"
                + " Where IsNull(A.Status,1)=1 And (A.DepartmentName Like @Value Or A.deptAbbreviation Like @Value Or A.AncestorName Like @Value) \n"
                + (extWhere ?? string.Empty);
            // Any other power value, null included, skips the rights filter. With no one signed
            // in, UserID is 0 and only rights rows for user 0 match.
            if (power == "1")
            {
                pl.addParameter("@UserID", SystemUsers.UserID);
                sql += " And A.DepartmentID In(Select DepartmentID From System_UserDepartmentRight Where UserID=@UserID) \n";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql + " Order By A.OrderStr,A.DepartmentID", pl, dt);
            return dt;
        }
    }
}
