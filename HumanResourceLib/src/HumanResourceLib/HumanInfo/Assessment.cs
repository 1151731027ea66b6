/*
 * Reads and writes assessment records in HR_Assessment. The two read methods build joined SELECTs
 * that turn the assessment kind into its parameter name and the register person into a user name.
 * Delete removes one or more rows given as a comma-separated ID list. Save turns an encoded string
 * into either an UPDATE or an INSERT and stamps audit columns from SystemUsers.UserID and the
 * current time, so a current user must be set before it is called. The constructor binds the base
 * class to HR_Assessment, which is the table findAll's Select works against.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using COSystemLib;
    using System.Data.SqlClient;
    using System.Data;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Collections;

    public class Assessment : COSystemLib.BusinessBase
    {
        public Assessment()
            : base("HR_Assessment")
        {
        }

        public DataTable findByUserID(string userId)
        {
            String str = " SELECT  A.*,C.ParamValueName AS AssessmentKindName,D.UserName AS RegisterPersonName FROM  HR_Assessment A WITH(NOLOCK) \n";
                
            // Restricting C to one ParamTypeID keeps values that belong to other parameter types
            // from matching AssessmentKindID.
            str += " LEFT JOIN System_ParamValue C ON A.AssessmentKindID = C.ParamValue AND C.ParamTypeID = 1040051140 \n";
            str += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
            ParameterList cmdParameters = new ParameterList();
            if (!String.IsNullOrEmpty(userId))
            {
                str += " WHERE A.UserID = @userId ";
                cmdParameters.addParameter("userId", userId);
            }
            DataTable temp = new DataTable();
            DataSource.Query(str, cmdParameters, temp);
            return temp;
        }

        public override int findAll()
        {
            return base.submit(COSystemLib.BusinessBase.OperatorType.Select);
        }

        /// <summary>
        /// HR查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended verbatim after "Where 1=1", so it must begin with AND or OR
            // and may use aliases A to E, e.g. " AND A.UserID=5 ". Any values it needs are literal
            // text, which is why no parameter list is passed below.
            string SqlStr
                = " SELECT  A.*,B.UserName,C.ParamValueName AS AssessmentKindName,D.UserName AS RegisterPersonName,E.DepartmentName \n";
            SqlStr += " FROM  HR_Assessment A WITH(NOLOCK) \n";
            SqlStr += " LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n";
            SqlStr += " LEFT JOIN System_ParamValue C WITH(NOLOCK) ON A.AssessmentKindID = C.ParamValue AND C.ParamTypeID = 1040051140 \n";
            SqlStr += " LEFT JOIN System_Users D WITH(NOLOCK) ON A.RegisterPerson = D.UserID \n";
            // E is reached through B, so DepartmentName is the assessed employee's department, not
            // the register person's.
            SqlStr += " LEFT JOIN System_Department E ON B.DepartmentID=E.DepartmentID \n";
            SqlStr += " Where 1=1 \n";
            if (!string.IsNullOrEmpty(Condition))
            {
                SqlStr += Condition;
            }
            DataTable Dt = new DataTable();
            DataSource.Query(SqlStr, null, Dt);
            return Dt;
        }

        public ReturnCode Delete(string ID)
        {
            ReturnCode RC = new ReturnCode();
            StringBuilder SqlStr = new StringBuilder();
            // f_splitstr expands the comma list into rows with column F1, so an ID of "3,7"
            // deletes rows 3 and 7 in one statement.
            SqlStr.Append("Delete From HR_Assessment Where ID in(Select F.F1 From f_splitstr(@ID,',') F)");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", ID);
            RC = DataSource.Execute(SqlStr.ToString(), pl);
            return RC;
        }
        /// <summary>
        /// 导入考核记录
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode RC = new ReturnCode();
            StringBuilder SqlStr = new StringBuilder();
            try
            {
                string[] StrArray;
                // Only the first segment before the 'ζ' separator is used; a string without the
                // separator yields the whole string as StrArray[0].
                StrArray = SaveString.Split('ζ');
                Hashtable ht;
                // The first segment becomes a column-to-value Hashtable that the update and insert
                // builders below turn into SQL.
                ht = PublicFunction.Str2HashTable(StrArray[0]);
                // Whether ID is present decides between update and insert; ID is removed so it is
                // not written as a column, and is used as the row key instead.
                if (ht["ID"] != null)
                {
                    long ID = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    ht.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    ht.Add("UpdateTime", DateTime.Now.ToString());
                    SqlStr.Append(PublicFunction.GetUpdateSql(ht, "HR_Assessment", ID));
                }
                else
                {
                    //新增
                    ht.Add("RegisterPerson", SystemUsers.UserID.ToString());
                    // The register person and time are set only on insert, so an update never
                    // passes them.
                    ht.Add("RegisterDateTime", DateTime.Now.ToString());
                    ht.Add("UpdateUserID", SystemUsers.UserID.ToString());
                    ht.Add("UpdateTime", DateTime.Now.ToString());
                    SqlStr.Append(PublicFunction.GetInsertSql(ht, "HR_Assessment"));
                }
                if (SqlStr.Length > 0)
                    RC = DataSource.Execute(SqlStr.ToString(), null);
            }
            catch (Exception ex)
            {
                // Any exception, such as a malformed string or a failed conversion, becomes Code
                // -100 with the exception message, so callers check RC instead of catching.
                RC.Code = -100;
                RC.Summary = ex.Message;
            }
            return RC;
        }


    }
}
