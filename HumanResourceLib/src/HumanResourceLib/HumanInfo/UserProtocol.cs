/*
 * Reads and writes contract records in HR_Protocol; Query resolves the user, updater and contract
 * type names. Add and Update stamp audit columns into the caller's Hashtable and let
 * PublicFunction build the INSERT or UPDATE text, while Delete removes one row by ID.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Ado = COSystemLib.Ado;


namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 合同信息
    /// </summary>
    public class UserProtocol : COSystemLib.BusinessBase
    {
        public UserProtocol()
            : base("HR_Protocol")
        {
        }

        /// <summary>
        /// Condition is appended verbatim after "Where 1=1", so it must begin with " and"; null or
        /// empty returns every contract, ordered by ID.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string SqlString = " SELECT A.*,\n"+
                                "B.UserName AS UserName,D.UserName AS UpdateUserName, \n"+
                                " C.paramValueName as ProtocolTypeName \n "+
                                " FROM HR_Protocol A WITH(NOLOCK) \n"+
                                " LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"+
                                " left join system_paramValue C WITH(NOLOCK) on a.ProtocolType = C.paramValue and C.paramTypeId=1040051236 \n"+
                                " LEFT JOIN System_users D WITH(NOLOCK) on A.UpdateUserID = D.UserID \n"+
                                " Where 1=1 \n";
            if (Condition != null && !Condition.Equals(""))
            {
                SqlString += Condition;
            }
            SqlString += " Order By A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// Adds creator and updater IDs and the current time to ht before building the INSERT, so
        /// the caller's ht is changed. Hashtable.Add throws ArgumentException if ht already holds
        /// any of these keys.
        /// </summary>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            ReturnCode returnCode = new ReturnCode();

            ht.Add("CreateUserID", Ado.SystemUsers.UserID);
            ht.Add("CreateDate", DateTime.Now.ToString());
            ht.Add("UpdateUserID", Ado.SystemUsers.UserID);
            ht.Add("UpdateDate", DateTime.Now.ToString());

            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();
            SqlString.Append(COSystemLib.Base.PublicFunction.GetInsertSql(ht, "HR_Protocol"));

            returnCode = DataSource.Execute(SqlString.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// Adds only the updater ID and time, leaving the create columns untouched. ID selects the
        /// row, and the same ArgumentException rule applies to duplicate keys.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, Int64 ID)
        {
            ReturnCode returnCode = new ReturnCode();

            ht.Add("UpdateUserID", Ado.SystemUsers.UserID);
            ht.Add("UpdateDate", DateTime.Now.ToString());

            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();
            SqlString.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "HR_Protocol", ID));

            returnCode = DataSource.Execute(SqlString.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// The string ID is bound as a BigInt parameter, so at most the one row with that ID is
        /// removed.
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            ReturnCode returnCode = new ReturnCode();

            string SqlString = "Delete from HR_Protocol Where ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            returnCode = DataSource.Execute(SqlString, pl);
            return returnCode;
        }
    }
}
