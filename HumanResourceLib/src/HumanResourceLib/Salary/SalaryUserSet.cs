/*
 * Manages salary user sets in HR_SalaryUserSet together with their member rows in
 * HR_SalaryUserSetDetail, linked by SUID. Query passes caller filters and the current user to the
 * procedure HR_SalaryUserSetQuery. QueryMySet returns the active sets that list the current user.
 * Save writes the header row and then replaces its detail rows in one batch using a @ID variable.
 * Delete removes both levels.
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
    public class SalaryUserSet : BusinessBase
    {

        public SalaryUserSet()
            : base("HR_SalaryUserSet")
        {
        }
        public DataTable Query(Hashtable ht)
        {
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();

            // @opUserID is added after the caller's keys, so the procedure always receives the
            // current user along with whatever filters ht supplies.
            PL.addParameter("@opUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSource.RunProc("HR_SalaryUserSetQuery", PL, dt);
            return dt;
        }

        public DataTable QueryMySet()
        {
            // Only sets whose Status is NULL or 1, and which have a detail row for the current
            // user, are returned.
            string strSql = @"SELECT A.*  
FROM HR_SalaryUserSet A WITH(NOLOCK) 
WHERE  ISNULL(A.Status,1)=1 AND  
EXISTS(SELECT 1 FROM HR_SalaryUserSetDetail B WITH(NOLOCK) WHERE A.ID=B.SUID AND B.UserID=@UserID) 
";
            ParameterList PL = new ParameterList();
            DataTable dt = new DataTable();
            PL.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(strSql, PL, dt);
            return dt;
        }

        public ReturnCode Save(string SaveString)
        {
            ReturnCode returnCode = new ReturnCode();
            StringBuilder strSql = new System.Text.StringBuilder();
            ParameterList PL = new ParameterList();

            try
            {
                string[] SaveDate = SaveString.Split('ζ');
                Hashtable htSalarySet = PublicFunction.Str2HashTable(SaveDate[0]);
                //有ID,此行为修改      
                if (htSalarySet["ID"] != null)
                {
                    long ID = PublicFuction.CNullToInt64(htSalarySet["ID"]);
                    htSalarySet.Remove("ID");
                    // The update branch declares @ID in the batch, so the detail delete and insert
                    // appended below can refer to the row being saved.
                    strSql.Append("Declare @ID bigint \nSelect @ID=" + ID + " \n");
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID);
                    htSalarySet.Add("UpdateDate", "GetDate()");
                    strSql.Append(PublicFunction.GetUpdateSql(htSalarySet, "HR_SalaryUserSet", ID));
                }
                else//insert
                {
                    htSalarySet.Add("CreateUserID", SystemUsers.UserID);
                    htSalarySet.Add("UpdateUserID", SystemUsers.UserID);
                    strSql.Append(PublicFunction.GetInsertSql(htSalarySet, "HR_SalaryUserSet"));

                }

                // Detail rows are always deleted and then rebuilt from PayUserID, so a save with
                // an empty or missing PayUserID leaves the set with no members.
                strSql.Append("\nDelete From HR_SalaryUserSetDetail Where SUID=@ID \n");


                if (htSalarySet["PayUserID"] != null && htSalarySet["PayUserID"].ToString() != "")
                {
                    // Each F1 value that dbo.f_splitstr returns for @PayUserID and ',' becomes one
                    // detail row. For example, PayUserID "3,8" is passed whole as one VarChar
                    // parameter.
                    strSql.Append("\nINSERT INTO HR_SalaryUserSetDetail(SUID,UserID,CreateUserID,CreateDate) \n" +
                        "SELECT @ID,F1,'" + SystemUsers.UserID + "',GETDATE() \n" +
                "FROM dbo.f_splitstr(@PayUserID,',') A \n");
                    PL.addParameter("@PayUserID", SqlDbType.VarChar, 0, htSalarySet["PayUserID"].ToString());
                }

                // Only this final Execute receives PL, which carries @PayUserID when it was added.
                if (strSql.Length > 0)
                    returnCode = DataSource.Execute(strSql.ToString(), PL);
            }
            catch (Exception exp)
            {
                returnCode.Code = -100;
                returnCode.Summary = exp.Message;
            }
            return returnCode;
        }



        /// <summary>
        /// Detail rows are removed before the header row in the same batch. ID arrives as a string
        /// and is bound as a BigInt parameter.
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            string strSql = @" DELETE FROM dbo.HR_SalaryUserSetDetail WHERE SUID=@ID 
 DELETE From HR_SalaryUserSet WHERE ID = @ID  
";
            ParameterList PL = new ParameterList();
            PL.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            return DataSource.Execute(strSql, PL);
        }

    }
}
