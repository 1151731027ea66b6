/*
 * Stores allocation values per department and business and reads them back. The three save methods
 * follow one pattern: they split the posted string on 'ζ' into records, parse each record into a
 * Hashtable, and skip records without a positive DepartmentID and BusinessID. For each remaining
 * record they append an IF Exists update-or-insert block, then run the whole batch in one Execute
 * call. UserSave writes Amount and logs the old and new value to HR_BusinessDepartmentLog, which
 * QueryUserWellLog reads back. UserSave1 writes Rated and UserSave2 writes Salary, and neither of
 * them logs.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using HumanResourceLib.HumanInfo;


namespace HumanResourceLib.HumanInfo
{
    public class BusinessDepartmentList : BusinessBase
    {

        public BusinessDepartmentList()
            : base("HR_BusinessDepartmentList")
        { }
        /// <summary>
        /// 查询日志表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserWellLog(string Condition)
        {
            // Each log row is joined to its department, its creator's name and the business name
            // found in System_ParamValue under type '10400501'; left joins keep log rows whose
            // lookups find nothing.
            string SQL = @"Select A.*,
C.UserName CreateUserName,D.DepartmentName,D.AncestorName,D.DepartmentID,W.ParamValueName BusinessName 
  From HR_BusinessDepartmentLog A WITH(NOLOCK) 
Left Join System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
Left Join System_ParamValue W ON W.ParamTypeID='10400501' And A.BusinessID=W.ParamValue 
Left Join System_Users C WITH(NOLOCK) ON A.CreateUserID=C.UserID 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
                SQL += Condition;
            // Condition is inserted before this Order By, so it must hold only filter terms
            // starting with And.
            SQL += " Order By A.ID Desc \n";
            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询业务费信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // A null or empty Condition returns every allocation row, unordered.
            string SQL = @"Select A.* From HR_BusinessDepartmentList A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
                SQL += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 保存业务费分配
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode UserSave(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SQL = new StringBuilder();
            // The session UserID is read before the try block, so if it is missing the exception
            // leaves the method instead of becoming a -100 result.
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            try
            {

                // Blank segments, such as the one after a trailing separator, are skipped.
                string[] Str = SaveString.Split('ζ');
                for (int i = 0; i < Str.Length; i++)
                {
                    string str = Str[i];
                    if (str.Trim().Length > 0)
                    {
                        Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(str);
                        // A missing key defaults to 0, which the check below then rejects.
                        long DepartmentID = (ht["DepartmentID"] != null) ? PublicFuction.CNullToInt64(ht["DepartmentID"]) : 0;
                        long BusinessID = (ht["BusinessID"] != null) ? PublicFuction.CNullToInt64(ht["BusinessID"]) : 0;//ParamValue值
                        // A Money of "兼" is stored as the marker -1, and a missing Money becomes
                        // 0; for example "Money" = "兼" writes Amount -1 and logs NewMoney -1.
                        int Money = (ht["Money"] != null) ? (ht["Money"].ToString().Equals("兼") ? -1 : PublicFuction.CNullToInt(ht["Money"])) : 0;
                        // Records without a positive department or business are dropped silently,
                        // and the rest of the batch still runs.
                        if (BusinessID > 0 && DepartmentID > 0)
                        {
                            // For an existing pair, the log insert runs before the Update so that
                            // OldMoney captures the current Amount; a new pair logs only NewMoney,
                            // leaving OldMoney unset.
                            SQL.Append(@"IF Exists(Select 1 From HR_BusinessDepartmentList WITH(NOLOCK) Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @") 
Begin 
     Insert Into HR_BusinessDepartmentLog(DepartmentID,BusinessID,OldMoney,NewMoney,CreateUserID)
         Select DepartmentID,BusinessID,Amount," + Money.ToString() + @"," + UserID + @" From HR_BusinessDepartmentList Where  DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @"
     Update HR_BusinessDepartmentList Set [Amount]=" + Money.ToString() + @"  Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @" 
End 
Else 
Begin 
    Insert Into HR_BusinessDepartmentLog(DepartmentID,BusinessID,NewMoney,CreateUserID)
        Select " + DepartmentID + "," + BusinessID + "," + Money + "," + UserID + @"
    Insert Into HR_BusinessDepartmentList(DepartmentID,BusinessID,[Amount]) 
         Select " + DepartmentID + "," + BusinessID + "," + Money + @" 
End 
");
                        }
                    }
                }
                // If no record qualifies, nothing is executed and the default ReturnCode is
                // returned.
                if (SQL.Length > 0)
                    rc = DataSource.Execute(SQL.ToString(), null);
            }
            catch (Exception Exc)
            {
                // Failures in parsing or in the database are returned as code -100 with the
                // exception message instead of being thrown.
                rc.Code = -100;
                rc.Summary = Exc.Message;
            }
            return rc;
        }
        /// <summary>
        /// 保存系数分配
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode UserSave1(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SQL = new StringBuilder();
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            try
            {
                string[] Str = SaveString.Split('ζ');
                for (int i = 0; i < Str.Length; i++)
                {
                    string str = Str[i];
                    if (str.Trim().Length > 0)
                    {
                        Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(str);
                        long DepartmentID = (ht["DepartmentID"] != null) ? PublicFuction.CNullToInt64(ht["DepartmentID"]) : 0;
                        long BusinessID = (ht["BusinessID"] != null) ? PublicFuction.CNullToInt64(ht["BusinessID"]) : 0;//ParamValue值
                        if (BusinessID > 0 && DepartmentID > 0)
                        {
                            // Money is parsed with CNullToDec into a decimal here, unlike the int
                            // used by UserSave, and the "兼" marker is likewise -1.
                            decimal Money = (ht["Money"] != null) ? (ht["Money"].ToString().Equals("兼") ? -1 : PublicFuction.CNullToDec(ht["Money"])) : 0;

                            // Only Rated and UserID are written, so Amount and Salary on an
                            // existing row stay unchanged, and no log row is added.
                            SQL.Append(@"IF Exists(Select 1 From HR_BusinessDepartmentList WITH(NOLOCK) Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @") 
Begin 
     Update HR_BusinessDepartmentList Set [Rated]=" + Money.ToString() + @",UserID=" + SystemUsers.UserID + @"  Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @" 
End 
Else 
Begin 
    Insert Into HR_BusinessDepartmentList(DepartmentID,BusinessID,[Rated],UserID) 
         Select " + DepartmentID + "," + BusinessID + "," + Money + "," + SystemUsers.UserID + @" 
End 
");
                        }
                    }
                }
                if (SQL.Length > 0)
                    rc = DataSource.Execute(SQL.ToString(), null);
            }
            catch (Exception Exc)
            {
                // Failures are returned as code -100 with the exception message, as in UserSave.
                rc.Code = -100;
                rc.Summary = Exc.Message;
            }
            return rc;
        }
        /// <summary>
        /// 保存薪资折算分配
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode UserSave2(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder SQL = new StringBuilder();
            string UserID = HttpContext.Current.Session["UserID"].ToString();
            try
            {
                string[] Str = SaveString.Split('ζ');
                for (int i = 0; i < Str.Length; i++)
                {
                    string str = Str[i];
                    if (str.Trim().Length > 0)
                    {
                        Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(str);
                        long DepartmentID = (ht["DepartmentID"] != null) ? PublicFuction.CNullToInt64(ht["DepartmentID"]) : 0;
                        long BusinessID = (ht["BusinessID"] != null) ? PublicFuction.CNullToInt64(ht["BusinessID"]) : 0;//ParamValue值
                        if (BusinessID > 0 && DepartmentID > 0)
                        {
                            decimal Money = (ht["Money"] != null) ? (ht["Money"].ToString().Equals("兼") ? -1M : PublicFuction.CNullToDec(ht["Money"])) : 0M;

                            // The same upsert as UserSave1, but the value goes into Salary; Amount
                            // and Rated are left untouched.
                            SQL.Append(@"IF Exists(Select 1 From HR_BusinessDepartmentList WITH(NOLOCK) Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @") 
Begin 
     Update HR_BusinessDepartmentList Set [Salary]=" + Money.ToString() + @",UserID=" + SystemUsers.UserID + @"  Where DepartmentID=" + DepartmentID + " And BusinessID=" + BusinessID + @" 
End 
Else 
Begin 
    Insert Into HR_BusinessDepartmentList(DepartmentID,BusinessID,[Salary],UserID) 
         Select " + DepartmentID + "," + BusinessID + "," + Money + "," + SystemUsers.UserID + @" 
End 
");
                        }
                    }
                }
                if (SQL.Length > 0)
                    rc = DataSource.Execute(SQL.ToString(), null);
            }
            catch (Exception Exc)
            {
                // Failures are returned as code -100 with the exception message.
                rc.Code = -100;
                rc.Summary = Exc.Message;
            }
            return rc;
        }
    }
}
