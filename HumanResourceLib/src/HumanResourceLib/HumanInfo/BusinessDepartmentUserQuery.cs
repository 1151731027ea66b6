/*
 * Keeps one saved grid-query setting per user and TypeID. Query reads these rows, and
 * QueryGridSave stores the BusinessID text taken from the grid's Hashtable for the session user.
 * It updates the existing row for that UserID and TypeID, or inserts one if none exists.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib;
using COSystemLib.Base;


namespace HumanResourceLib.HumanInfo
{
    public class BusinessDepartmentUserQuery : BusinessBase
    {
        public BusinessDepartmentUserQuery()
            : base("HR_BusinessDepartmentUserQuery")
        { }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            string SQL = @"Select A.* From HR_BusinessDepartmentUserQuery A WITH(NOLOCK) 
 Where 1=1 
";
            // Condition is appended after "where 1=1", so it should start with And; null or empty
            // returns all rows.
            if (!string.IsNullOrEmpty(Condition))
                SQL += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        /// <summary>
        /// Grid查询界面保存
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public ReturnCode QueryGridSave(Hashtable ht, int TypeID)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SQL = new StringBuilder();
            // The session value is read outside the try block, so a missing UserID throws to the
            // caller rather than returning -100.
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            try
            {
                // A missing BusinessID key throws here and is returned as -100. BusinessID is
                // stored as text, and doubling single quotes keeps it within its SQL string
                // literal.
                string BusinessID = ht["BusinessID"].ToString().Replace("'", "''");
                SQL.Append(@"IF Exists(Select 1 From HR_BusinessDepartmentUserQuery WITH(NOLOCK) Where UserID=" + UserID + " And TypeID=" + TypeID + @") 
Begin 
     Update HR_BusinessDepartmentUserQuery Set [BusinessID]='" + BusinessID + @"'  Where UserID=" + UserID + " And TypeID=" + TypeID + @" 
End 
Else 
Begin 
    Insert Into HR_BusinessDepartmentUserQuery(UserID,BusinessID,[TypeID]) 
         Select " + UserID + @",'" + BusinessID + @"'," + TypeID + @" 
End 
");
                rc = DataSource.Execute(SQL.ToString(), null);
            }
            catch (Exception Exc)
            {
                rc.Code = -100;
                rc.Summary = Exc.Message;
            }
            return rc;
        }
    }

}
