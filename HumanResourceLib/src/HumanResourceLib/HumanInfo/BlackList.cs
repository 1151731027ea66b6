/*
 * Manages a blacklist kept in two places: the IsBlackList flag on System_Users for employees, and
 * rows in HR_BlackList for outside people. QueryForBlack unions both into one list, with
 * isInnerUser 0 for employees and 1 for HR_BlackList entries. Its paged overload passes the same
 * conditions to the System_BlackUsers_Query procedure. AddBlackList and DelBlackList set or clear
 * the flag for comma-separated user IDs. Add, Edit and DelNew write HR_BlackList rows, with
 * Hashtable values placed directly into the SQL text.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using System.Linq;
    using System.Text;
    using COSystemLib;
    using System.Data.SqlClient;
    using System.Data;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Collections;

    public class BlackList : COSystemLib.BusinessBase
    {
        public BlackList()
            : base("HR_BlackList")
        {
        }

        /// <summary>
        /// In this overload only whether condition4 is empty matters. When it is empty, rows are
        /// limited to departments the current user has rights to; otherwise any department with
        /// Status 0 is allowed. condition1 filters the employee branch, condition2 the HR_BlackList
        /// branch, and condition3 the combined result by its dtBlack column names.
        /// </summary>
        public DataTable QueryForBlack(string condition1, string condition2, string condition3, string condition4)
        {
            string tempSQL="";
            if(string.IsNullOrEmpty(condition4))
            {
                tempSQL=" INNER JOIN System_UserDepartmentRight DR with(nolock) on DR.UserID="+SystemUsers.UserID+" And DR.DepartmentID=A.DepartmentID ";
            }
            else
            {
                tempSQL=" INNER JOIN System_Department SD WITH(NOLOCK) ON SD.DepartmentID = A.DepartmentID AND SD.Status IN (0) ";                
            }            
            // The employee branch keeps users with isDifficulty '3' who have a row in
            // HR_ChangeDetail_view. It drops those whose isCancleWorkNo maps to a ParamTypeID 22
            // value whose name matches the LIKE pattern in the NOT EXISTS.
            string SqlStr = " select * from (  "+
                //内部员工
  " SELECT 0 as isInnerUser, A.ID,A.UserID,A.IsDifficulty,A.UserName,A.WorkDate,A.Children,A.OrderID as AOrderID ,A.PostTitle,cd.summary as Remark," +
  "A.IsblackList, CASE when A.IsblackList='1' THEN '是' WHEN A.IsblackList='0' THEN '否' END AS IsblackListStr," +
  "A.CertificateName, D.DepartmentName,D.AncestorName,P.ParamValueName As PostName, f.ParamValueName As BusinessName,g.ParamValueName As SalaryLevelName,  " +
 "CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,  "+
 "case when a.isDifficulty in (1,2,3) then s.paramvalueName else '新进'  end as isDifficultyName,"+
 " D.OrderStr as dOrderStr,P.OrderId as POrderId,f.OrderID as fOrderID,g.OrderID as gOrderID, \n" +
 " z.ParamValue As fireType,z.ParamValueName As fireTypeName, \n" +
 "  cd.DimissionReasonID,cd.DimissionReason \n" +
 " FROM System_Users A  WITH(NOLOCK) \n" +
 " inner join HR_ChangeDetail_view cd on cd.UserId = A.UserID \n" +
 " LEFT JOIN System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n" +
 " Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' \n" +
 " left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n"+
 " left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n"+
 " left join system_paramvalue s  WITH(NOLOCK) on a.isDifficulty = s.paramvalue and s.paramtypeid = 31 \n" +
 " left join System_ParamValue z  WITH(NOLOCK) on cd.isCancleWorkNo = z.paramvalue and z.paramtypeid = 22 \n" +
 tempSQL+
 " WHERE A.isDifficulty='3'  and not exists(select 1 from System_ParamValue spv WITH(NOLOCK) where spv.paramtypeid = 22 and  spv.paramvalueName like '%商调%' and spv.paramvalue = cd.isCancleWorkNo) \n";
 //黑名单
            if(condition1!=null)
            {
                SqlStr += condition1 + "\n";
            }            
            // This SELECT must match the first branch column for column. OrderID lands in
            // AOrderID, most lookup columns are NULL, and IsblackListStr is always '是'. A column
            // added to the employee branch needs a NULL added here at the same position.
            SqlStr += " union all select 1 as isInnerUser,   ID,null,null,UserName,null,null,OrderID,PostTitle,Remark,null,'是',null, " +
                      "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null  " +
                      "from  HR_BlackList A WITH(NOLOCK) where 1=1 ";
            if(condition2!=null)
            {
                SqlStr += condition2 + "\n";
            }
            SqlStr += " ) dtBlack where 1=1  ";
            if(condition3!=null)
            {
                SqlStr += condition3 + "\n";
            }
            SqlStr += "  order by isInnerUser,";
            // isInnerUser sorts first, so employees come before HR_BlackList entries. OrderByType
            // 1 then sorts by the user's own order ID first; any other value sorts by department
            // order first.
            SqlStr += FindUsers.OrderByType == 1 ? " dtBlack.AOrderID,dtBlack.dOrderStr,dtBlack.POrderId,dtBlack.fOrderID,dtBlack.gOrderID,dtBlack.workDate " : " dtBlack.dOrderStr,dtBlack.POrderId,dtBlack.fOrderID,dtBlack.gOrderID,dtBlack.AOrderID,dtBlack.workDate ";
            DataTable Dt = new DataTable();
            DataSource.Query(SqlStr, null, Dt);
            return Dt;
        }

        /// <summary>
        /// All conditions go to the procedure as NVarChar parameters, up to 2000 characters each,
        /// with condition4 limited to 200. The sort string here names OrderID rather than AOrderID.
        /// </summary>
        public DataTable QueryForBlack(string condition1, string condition2, string condition3, string condition4, int PageSize, int PageIndex)
        {
            string orderStr = FindUsers.OrderByType == 1 ? " isInnerUser,OrderID,dOrderStr,POrderId,fOrderID,gOrderID,workDate " : " isInnerUser,dOrderStr,POrderId,fOrderID,gOrderID,OrderID,workDate ";
            ParameterList PLL = new ParameterList();
            PLL.addParameter("@UserID", SqlDbType.BigInt ,0, SystemUsers.UserID );
            PLL.addParameter("@PageSize", SqlDbType.Int ,0,PageSize);
            PLL.addParameter("@PageIndex", SqlDbType.BigInt ,0,PageIndex);
            PLL.addParameter("@condition1", SqlDbType.NVarChar ,2000,condition1);
            PLL.addParameter("@condition2", SqlDbType.NVarChar, 2000, condition2);
            PLL.addParameter("@condition3", SqlDbType.NVarChar, 2000, condition3);
            PLL.addParameter("@condition4", SqlDbType.NVarChar, 200, condition4);
            PLL.addParameter("@OrderStr", SqlDbType.NVarChar,200,orderStr);
            DataTable Dt = new DataTable();
            DataSource.RunProc("System_BlackUsers_Query", PLL, Dt);
            return Dt;
        }

        public DataTable Query(string condition)
        {
            // The condition is appended verbatim after "where 1=1" and may use alias A for
            // HR_BlackList.
            string SqlStr = " select A.* from HR_BlackList A WITH(NOLOCK) where 1=1 " + condition + " ";
            DataTable Dt = new DataTable();
            DataSource.Query(SqlStr, null, Dt);
            return Dt;
        }

        public ReturnCode DelBlackList(string UserID)
        {
            ReturnCode RC = new ReturnCode();
            // UserID is a comma list such as "10,11", which f_splitstr expands; AddBlackList below
            // does the same but sets the flag to 1.
            string sqlName = " update System_Users set IsBlackList = 0  \r\n" +
                        " Where UserID in (Select F.F1 From f_splitstr(@UserID,',') F) \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", UserID);
            RC = DataSource.Execute(sqlName, pl);
            return RC;
        }
        //设置黑名单
        public ReturnCode AddBlackList(string UserID)
        {
            ReturnCode RC = new ReturnCode();
            string sqlName = " update System_Users set IsBlackList = 1  \r\n" +
                        " Where UserID in (Select F.F1 From f_splitstr(@UserID,',') F) \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", UserID);
            RC = DataSource.Execute(sqlName, pl);
            return RC;
        }

        public ReturnCode Add(Hashtable ht, Hashtable htItem)
        {
            ReturnCode RC = new ReturnCode();
            StringBuilder sbSaveKey = new StringBuilder();
            StringBuilder sbSaveValue = new StringBuilder();

            string temp
            = "Begin Transaction \n"
            + "Insert Into HR_BlackList \n("
            ;
            // Each key becomes a bracketed column name with ']' doubled. Each value is quoted as
            // N'...' through CStrToSqlStr, and an empty string becomes NULL. Values must not be
            // null, because ToString is called on each one.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                sbSaveKey.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sbSaveValue.Append("N'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbSaveValue.Append("NULL,");
                }
            }
            // With an empty Hashtable only Begin and Commit Transaction run, so nothing is
            // inserted.
            if (!sbSaveKey.ToString().Equals(""))
            {
                // Substring removes the trailing comma left by the loop from both the column list
                // and the value list.
                temp += sbSaveKey.ToString().Substring(0, sbSaveKey.ToString().Length - 1) + "\n)Values(\n";
                temp += sbSaveValue.ToString().Substring(0, sbSaveValue.ToString().Length - 1) + ")\n";
            }

            temp += "Commit Transaction";

            RC = DataSource.Execute(temp, null);
            return RC;
        }

        public ReturnCode Edit(Hashtable ht, Hashtable htItem, long ID)
        {
            StringBuilder sbUpdate = new StringBuilder();
            string tempSQL = "Begin Transaction \n" +
                        "Update HR_BlackList Set ";
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                sbUpdate.Append("\n [" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Add, values are trimmed before the test, so whitespace-only values also
                // become NULL. Single quotes are doubled inline.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbUpdate.Append("N'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sbUpdate.Append("Null,");
                }
            }
            if (!sbUpdate.ToString().Equals(""))
            {
                // The WHERE clause is added only when at least one column was set; an empty
                // Hashtable runs an empty transaction.
                tempSQL += sbUpdate.ToString().Substring(0, sbUpdate.ToString().Length - 1) + " \n Where ID=" + ID + " \n";
            }
            tempSQL += "Commit Transaction";
            return DataSource.Execute(tempSQL, null);
        }

        //删除新增未保存记录
        public ReturnCode DelNew(long ID)
        {
            ReturnCode RC = new ReturnCode();
            // ID is a long, so the condition text can only contain a number.
            string sqlName = " delete from HR_BlackList \n" +
                        " Where ID = " + ID + " \n";
            RC = DataSource.Execute(sqlName, null);
            return RC;

        }


    }
}
