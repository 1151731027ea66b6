/*
 * Reads and saves per-department monthly allocation numbers in HR_WorkClassAllocation.
 * QueryWorkClassAllocation returns only rows in departments that Get_UserDepartmentRightFather
 * yields for the current user, with a caller's SQL filter appended. Save parses a delimited string
 * into department, month and number entries. It turns them into one batch of update-or-insert
 * statements and runs the batch in a single Execute call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Text;
using System.Collections;

namespace HumanResourceLib.WorkClass
{
    public class WorkClassAllocation : BusinessBase
    {
        public WorkClassAllocation()
            : base("HR_WorkClassAllocation")
        {

        }
        /// <summary>
        /// 查数据
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryWorkClassAllocation(string Condition)
        {
            // Joining on the rights function keeps only departments it returns for
            // SystemUsers.UserID, and a null DepartmentID is compared as 0.
            string sql = "Select B.* From HR_WorkClassAllocation B WITH(NOLOCK)  \n Inner Join Get_UserDepartmentRightFather(" + SystemUsers.UserID + ") DR On IsNull(B.DepartmentID,0)=DR.DepartmentID \n " +
                "LEFT JOIN dbo.System_Department A WITH(NOLOCK)  ON A.DepartmentID=B.DepartmentID Where 1=1 \n";
            // Condition is appended verbatim after "Where 1=1", so a non-empty filter must begin
            // with And or Or. A null Condition also passes this test but concatenates as nothing.
            if (Condition != "")
            {
                sql += Condition;
            }
            sql += " Order By B.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString, string Year)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            string CreateUserID = SystemUsers.UserID.ToString();
            try
            {
                // Entries are separated by 'ζ'. Blank segments are skipped, as are entries lacking
                // DepartmentID or Month, and a missing Number is saved as 0.
                string[] sa = SaveString.Split('ζ');
                for (int i = 0; i < sa.Length; i++)
                {
                    string sr = sa[i];
                    if (sr.Trim().Length > 0)
                    {
                        Hashtable ht = PublicFunction.Str2HashTable(sr);
                        string DepartmentID = ht["DepartmentID"] != null ? PublicFuction.CNullToStr(ht["DepartmentID"]).Replace("'", "''") : "";
                        string WorkMonth = ht["Month"] != null ? PublicFuction.CNullToStr(ht["Month"]) : "";
                        decimal Number = ht["Number"] != null ? PublicFuction.CNullToDec(ht["Number"]) : 0;
                        if (DepartmentID != "" && WorkMonth != "")
                        {
                            // WorkMonth is the first day of the month built from Year and Month,
                            // with no zero padding: Month "3" gives Year + "-3-01".
                            string Workdate = (Year + "-" + WorkMonth + "-01").Replace("'", "''");
                            // Each entry becomes an upsert keyed on DepartmentID plus WorkMonth.
                            // An existing row gets Number and its update fields overwritten;
                            // otherwise a row is inserted with the current user as both creator
                            // and updater.
                            sb.Append("IF Exists(Select 1 From HR_WorkClassAllocation WITH(NOLOCK)  Where DepartmentID='" + DepartmentID + "' And WorkMonth='" + Workdate + "') \n" +
                                "Begin \n" +
                                "     Update HR_WorkClassAllocation Set [Number]=" + Number + ",UpdateUserID='" + CreateUserID + "',UpdateDate=GETDATE() Where DepartmentID='" + DepartmentID + "' And WorkMonth='" + Workdate + "' \n" +
                                "End \n" +
                                "Else \n" +
                                "Begin \n" +
                                "    Insert Into HR_WorkClassAllocation(DepartmentID,WorkMonth,[Number],CreateUserID,UpdateUserID) \n" +
                                "         Select '" + DepartmentID + "','" + Workdate + "'," + Number + ",'" + CreateUserID + "','" + CreateUserID + "' \n" +
                                "End \n");
                        }
                    }
                }
                // If no entry was valid, nothing runs and the default ReturnCode is returned. Any
                // exception, including one from parsing, becomes Code -100 with the exception
                // message as Summary.
                if (sb.Length > 0) rc = DataSource.Execute(sb.ToString(), null);
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
    }
}
