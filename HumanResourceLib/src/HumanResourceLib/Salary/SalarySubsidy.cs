/*
 * Reads, saves and deletes rows of HR_SalarySubsidyDetail on behalf of the user in
 * SystemUsers.UserID. Query joins each row to its subsidy item, its user and that user's
 * department, and keeps only users whose department is listed in System_UserDepartmentRight for
 * the current user. Save turns an encoded string into a Hashtable and issues one insert or update.
 * Del removes a list of IDs in one statement. All database access goes through DataSource from
 * BusinessBase.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace HumanResourceLib.Salary
{
    public class SalarySubsidy:BusinessBase
    {

        public SalarySubsidy()
            : base("HR_SalarySubsidyDetail")
        { 
        }

        /// <summary>
        /// Condition is pasted directly after "Where 1=1", so it must be empty or begin with AND. A
        /// null Condition passes the check, and appending null adds nothing.
        /// </summary>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();

            // The INNER JOIN to System_Users drops any detail row whose UserID has no matching
            // user, even though the join to the subsidy set is a LEFT JOIN.
            string StrSql = @"SELECT A.*,B.SubsidyName,U.UserName,D.DepartmentName,D.AncestorName 
 FROM HR_SalarySubsidyDetail A WITH(NOLOCK) 
 LEFT JOIN HR_SalarySubsidySet B WITH(NOLOCK) ON A.SubsidyID=B.ID 
 INNER JOIN dbo.System_Users U WITH(NOLOCK) ON A.UserID=U.UserID  
 LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON U.DepartmentID=D.DepartmentID 
 INNER JOIN dbo.System_UserDepartmentRight UR WITH(NOLOCK) ON UR.UserID="
    + SystemUsers.UserID
    + @" AND U.DepartmentID=UR.DepartmentID 
 Where 1=1  
";
            if (Condition != "")
            {
                StrSql += Condition;
            }

            StrSql += @" Order by A.ID Desc,B.OrderID 
";

            DataSource.Query(StrSql, null, dt);
            return dt;
        }

        public ReturnCode Save(string SaveString)
        {
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            try
            {
                // Only the first ζ-separated segment of SaveString is read; any later segments are
                // ignored.
                string[] SaveDate = SaveString.Split('ζ');
                Hashtable htSalarySet = PublicFunction.Str2HashTable(SaveDate[0]);
                //有ID,此行为修改      
                if (htSalarySet["ID"] != null)
                {
                    // ID is taken out of the table, so only the remaining keys plus the update
                    // audit fields reach GetUpdateSql, and the row to change is passed separately.
                    long ID = PublicFuction.CNullToInt64(htSalarySet["ID"]);
                    htSalarySet.Remove("ID");

                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("UpdateDate", System.DateTime.Now.ToString());
                    strSql.Append(PublicFunction.GetUpdateSql(htSalarySet, "HR_SalarySubsidyDetail", ID));
                }
                else//insert
                {
                    htSalarySet.Add("CreateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("CreateDate", System.DateTime.Now.ToString());
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    htSalarySet.Add("UpdateDate", System.DateTime.Now.ToString());
                    strSql.Append(PublicFunction.GetInsertSql(htSalarySet, "HR_SalarySubsidyDetail"));
                }

                if (strSql.Length > 0)
                    returnCode = DataSource.Execute(strSql.ToString());
            }
            catch (Exception exp)
            {
                // Any exception in parsing or executing is returned as Code -100 with its message
                // instead of being thrown.
                returnCode.Code = -100;
                returnCode.Summary = exp.Message;
            }
            return returnCode;
        }


        public ReturnCode Del(string ID)
        {
            ReturnCode rc = new ReturnCode();
            //执行SQL
            string strSql = @" DELETE FROM HR_SalarySubsidyDetail WHERE ID in(SELECT F1 FROM dbo.f_splitstr(@ID,',')) 
";
            // ID is one comma-separated string, for example "4,9". The whole string goes in as a
            // single VarChar parameter, and every F1 value that dbo.f_splitstr returns from it is
            // deleted.
            ParameterList PL = new ParameterList();
            PL.addParameter("@ID", SqlDbType.VarChar, 0, ID);

            rc = DataSource.Execute(strSql, PL);
            return rc;
        }

    }

    
}
