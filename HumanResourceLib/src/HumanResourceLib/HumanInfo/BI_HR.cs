/*
 * Wraps the monthly HR BI data in BI_HR_Month. It lists months with their creator's name, returns
 * the newest month label, and runs the BI_HR_ComplexCalc and BI_HR_Report stored procedures,
 * adding the current user's ID as @UserID to each.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using COSystemLib;
    using System.Data.SqlClient;
    using System.Data;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Collections;

    
    public class BI_HR:COSystemLib.BusinessBase
    {
        public BI_HR() : base("BI_HR") { }

        public DataTable Query(string Condition)
        {
            DataTable Dt = new DataTable();
            string SqlStr = "Select A.*,U.UserName From BI_HR_Month A WITH(NOLOCK) \n" +
            "Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID \n" +
            "Where 1=1";
            // Condition is appended with no null check; in C# a null string concatenates as empty.
            // Any non-empty text must start with AND or OR.
            SqlStr += Condition;
            SqlStr += " Order By A.ID Desc \n";
            DataSource.Query(SqlStr, null, Dt);
            return Dt;
        }

        public string GetLastMonth()
        {
            DataTable Dt = new DataTable();
            // "Newest" means the highest ID, not the largest Month value. The method returns an
            // empty string when the table has no rows.
            string SqlStr = "Select top 1 A.[Month] From BI_HR_Month A WITH(NOLOCK)  Order By A.ID Desc \n";
            DataSource.Query(SqlStr, null, Dt);
            string Month = String.Empty;
            if (Dt.Rows.Count > 0) Month = Dt.Rows[0][0].ToString();
            return Month;
        }

        public ReturnCode Cal(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt , 0,SystemUsers.UserID);
            // The caller's Hashtable keys must be procedure parameter names, because Hashtable2Pl
            // turns each entry into a parameter.
            return DataSource.RunProc("BI_HR_ComplexCalc", pl);
        }

        //报表数据
        public DataSet Report(long MonthID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@MonthID", MonthID);
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl=PublicFunction.Hashtable2Pl(ht);
            DataSet Ds = new DataSet();
            DataSource.RunProc("BI_HR_Report",pl,Ds);
            return Ds;
        }
    }
}
