/*
 * Keeps a history of employee bank account changes in HR_BankChangeDetail, while System_Users
 * holds each employee's current bank type and code. Add first asks IsLastTime whether a
 * later-dated change already exists. If not, it copies the user's current values into a new detail
 * row as the old side and then overwrites System_Users with the new values. Back reverses only a
 * user's newest change by restoring the old values and deleting that row, then writes an operation
 * log. Report and Query read the history, resolving bank type names under ParamTypeID 29 and user
 * names from System_Users.
 */
namespace HumanResourceLib.HumanInfo
{
    using System;
    using System.Linq;
    using COSystemLib;
    using System.Data.SqlClient;
    using System.Data;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Collections;


    public class BankChange : COSystemLib.BusinessBase
    {
        public BankChange()
            : base("HR_BankChangeDetail") { }

        public DataTable Report(Hashtable ht)
        {
            string SqlStr = "Select A.*,Convert(varchar(10),A.ChangeDate,121) ChangeD,P1.ParamValueName NewBankTypeName,P.ParamValueName OldBankTypeName,\n" +
                "U.UserName ,U1.UserName ActionUserName ,UD.DepartmentName,UD.AncestorName,Convert(varchar(10),U.WorkDate,121) WorkDate\n" +
                "From HR_BankChangeDetail A WITH(NOLOCK) \n" +
                "Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='29' And A.OldBankType=P.ParamValue " +
                "Left Join System_ParamValue P1 WITH(NOLOCK) On P1.ParamTypeID='29' And A.NewBankType=P1.ParamValue " +
                "Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                "Left Join System_Department UD WITH(NOLOCK) On UD.DepartmentID=U.DepartmentID \n" +
                "Left Join System_Users U1 WITH(NOLOCK) On A.ActionUserID=U1.UserID \n" +
                " Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID  " +
                " Where 1=1 ";
            if (ht["@BeginDate"] != null && !String.IsNullOrEmpty(ht["@BeginDate"].ToString()))
            {
                SqlStr += " And A.ChangeDate>=@BeginDate \n";
            }
            if (ht["@EndDate"] != null && !String.IsNullOrEmpty(ht["@EndDate"].ToString()))
            {
                SqlStr += " And A.ChangeDate<=@EndDate \n";
            }
            if (ht["@DepartmentID"] != null && !String.IsNullOrEmpty(ht["@DepartmentID"].ToString()))
            {
                // A comma after the first character means a list, matched exactly against the
                // user's department. A single ID instead matches that department and all of its
                // descendants: "12,15" keeps departments 12 and 15 only, while "12" keeps 12 and
                // everything below it.
                if (ht["@DepartmentID"].ToString().IndexOf(",") > 0)
                {
                    SqlStr += " And Exists(Select 1 From f_splitstr(@DepartmentID,',') F Where F.F1=U.DepartmentID) \n";
                }
                else
                {
                    SqlStr += " And Exists(\n" +
                        "Select 1 From System_Department D WITH(NOLOCK)  \n" +
                        "Left Join System_Department D1 WITH(NOLOCK) ON  D1.AncestorID+Convert(varchar(20),D1.DepartmentID)+'|' Like D.AncestorID +Convert(varchar(20),D.DepartmentID)+'|%' \n" +
                        "Where D.DepartmentID=@DepartmentID And D1.DepartmentID=U.DepartmentID )\n";
                }
            }

            if (ht["@Users"] != null && !String.IsNullOrEmpty(ht["@Users"].ToString()))
            {
                SqlStr += " And Exists(Select 1 From f_splitstr(@Users,',') F Where F.F1= A.UserID )  \n";
            }

            if (ht["@UserName"] != null && !String.IsNullOrEmpty(ht["@UserName"].ToString()))
            {
                // The name filter is a substring match, with the value still passed as a
                // parameter.
                SqlStr += " And U.UserName Like '%'+@UserName+'%'  \n";
            }
            // Report lists changes oldest first, while Query below lists them newest first.
            SqlStr += " Order By A.ChangeDate,A.ID ";
            ParameterList PL = COSystemLib.Base.PublicFunction.Hashtable2Pl(ht);
            DataTable Dt = new DataTable();
            DataSource.Query(SqlStr, PL, Dt);
            return Dt;
        }
        /// <summary>
        /// HR查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended verbatim after "Where 1=1", so it must begin with AND or OR
            // and use the aliases A, P, P1, U and U1.
            string SqlStr
                = "Select A.*,P1.ParamValueName NewBankTypeName,P.ParamValueName OldBankTypeName,\n" +
                "U.UserName ,U1.UserName ActionUserName \n" +
                "From HR_BankChangeDetail A WITH(NOLOCK)\n" +
                "Left Join System_ParamValue P On P.ParamTypeID='29' And A.OldBankType=P.ParamValue " +
                "Left Join System_ParamValue P1 On P1.ParamTypeID='29' And A.NewBankType=P1.ParamValue " +
                "Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                "Left Join System_Users U1 WITH(NOLOCK) On A.ActionUserID=U1.UserID \n" +
                " Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                SqlStr += Condition;
            }
            SqlStr += " Order By A.ID Desc";
            DataTable Dt = new DataTable();
            DataSource.Query(SqlStr, null, Dt);
            return Dt;
        }

        public ReturnCode Back(long ID)
        {
            // The row is read before the batch below can delete it, so the log message can still
            // describe it afterwards.
            string SqlStr1 = " select a.*,isnull(b.ParamValueName,'<空>') as OldBankName,isnull(c.ParamValueName,'<空>') as NewBankName,d.userName as UserName,e.username as ActionUserName from HR_BankChangeDetail a WITH(NOLOCK) "
                + " left join System_ParamValue b WITH(NOLOCK) on a.OldBankType = b.ParamValue and b.ParamTypeID=29"
                + " left join System_ParamValue c WITH(NOLOCK) on a.NewBankType = c.ParamValue and c.ParamTypeID=29"
                + " left join System_Users d WITH(NOLOCK) on a.UserID = d.UserID left join System_Users e WITH(NOLOCK) on a.ActionUserID = e.UserID where a.ID=@ID ";
            ParameterList pl1 = new ParameterList();
            pl1.addParameter("@ID",SqlDbType.BigInt ,0,ID);
            DataTable Dt = new DataTable();
            ReturnCode RC = DataSource.Query(SqlStr1, pl1, Dt);
            //重新修改成该用户最新的银行变动记录
            string SqlStr
                = "Declare @MaxID bigint \n"
                + "Select  @MaxID=Max(ID) From HR_BankChangeDetail WITH(NOLOCK) Where UserID IN( Select UserID From HR_BankChangeDetail WITH(NOLOCK) Where ID=@ID) \n"
                + "IF(IsNull(@MaxID,0)!=@ID)\n"
                + "Begin \n"
                + "Select -1 Code,'您要撤消的变动记录不是最新的变动记录！' Summary \n"
                + "End \n"
                + "Else \n"
                + "Begin \n"
                + " Update System_Users Set BankType=B.OldBankType,BankCode=B.OldBankCode \n"
                + " From System_Users A \n"
                + " Left Join HR_BankChangeDetail B On A.UserID=B.UserID  \n"
                + " Where B.ID=@MaxID \n"
                + "Delete HR_BankChangeDetail Where ID=@MaxID \n"
                + "End \n";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt ,0,ID);
            DataTable Dt1 = new DataTable();
            // The batch finds the highest ID among the user's changes. If the given ID is not that
            // one, including an unknown ID where @MaxID becomes 0, it selects a single
            // Code/Summary row and changes nothing. Otherwise it restores BankType and BankCode
            // from the row's Old values, deletes the row and returns no rows. With changes 5 and
            // 9, Back(5) is refused and Back(9) succeeds; after that, Back(5) succeeds.
            ReturnCode RC1 = DataSource.Query(SqlStr, pl, Dt1);
            // A returned row means the batch refused, so its Summary text is passed back with Code
            // -1.
            if (Dt1.Rows.Count > 0)
            {
                RC1.Code = -1;
                RC1.Summary = Dt1.Rows[0]["Summary"].ToString();
            }
            else
            { 
                 string strCount = "";
                 // The log text is built only when the first query found the row; otherwise an
                 // empty string is logged.
                 if(Dt.Rows.Count>0)
                 {
                    strCount = "撤消员工【" + Dt.Rows[0]["UserName"] + "】,UserID：" + Dt.Rows[0]["UserID"] + "  的银行卡变动记录：" +
                    "原银行：" + Dt.Rows[0]["OldBankName"] + ",卡号： " + Dt.Rows[0]["OldBankCode"].ToString() + ";" +
                    "新银行：" + Dt.Rows[0]["NewBankName"] + ",卡号： " + Dt.Rows[0]["NewBankCode"].ToString() + ";" +
                    "变动日期：" + PublicFuction.CNullToDateString(Dt.Rows[0]["ChangeDate"].ToString()) + ",备注：" + Dt.Rows[0]["Remark"].ToString() + ";" +
                    "操作时间：" + PublicFuction.CNullToDate(Dt.Rows[0]["ActionTime"].ToString(), "yyyy-MM-dd HH:mm:ss") + ",操作员：" + Dt.Rows[0]["ActionUserName"].ToString() + ";";
               }
               new SystemOperationLog().add(strCount);
            }
            return RC1;
        }

        /// <summary>
        /// 增加银行变动记录
        /// </summary> 
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode RC = new ReturnCode();
            // IsLastTime reads the same Hashtable, so ht must hold @UserID and @ChangeDate. A
            // change dated the same as an existing one passes, because the check is strictly
            // later.
            if (!IsLastTime(ht))
            {
                RC.Code = -100;
                RC.Summary = "已经存在大于当前变动日期的银行卡变动记录！";
                return RC;
            }
            // This adds to the caller's Hashtable. The same table cannot be passed to Add again
            // without removing @ActionUserID, because Hashtable.Add rejects a duplicate key.
            ht.Add("@ActionUserID", SystemUsers.UserID);
            // The INSERT reads the old bank values from System_Users before the UPDATE overwrites
            // them, so the two statements must stay in this order. If @UserID matches no user, the
            // INSERT adds nothing and the UPDATE changes nothing.
            string Sql
                = "Begin Transaction \n"
                + "Insert Into HR_BankChangeDetail\n"
                + "(OldBankType,OldBankCode,NewBankType,NewBankCode,ChangeDate,Remark,UserID,ActionUserID)\n"
                + "Select BankType,BankCode,@NewBankType,@NewBankCode,@ChangeDate,@Remark,UserID,@ActionUserID From System_Users Where UserID=@UserID \n"
                + "Update System_Users Set BankType=@NewBankType,BankCode=@NewBankCode Where UserID=@UserID \n"
                + "Commit Transaction";


            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Dt = new DataTable();

            RC = DataSource.Query(Sql, pl, Dt);

            return RC;
        }
        //判断是否为最新的变动记录
        public bool IsLastTime(Hashtable ht)
        {
            string SqlStr
                = "Select top 1 1 From HR_BankChangeDetail Where UserID=@UserID And ChangeDate>@ChangeDate \n"
               ;

            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Dt = new DataTable();

            DataSource.Query(SqlStr, pl, Dt);

            // True only when no row for this user has a ChangeDate later than @ChangeDate.
            return Dt.Rows.Count <= 0;

        }

        public ReturnCode Save(Hashtable ht, string ID)
        {
            string temp
                = "Begin Transaction \n"
                + "Update HR_BankChangeDetail Set ";
            // The SET list comes from HashTable2UpdateSql built over ht. Only @ID is bound as a
            // parameter, and it is sent as BigInt.
            temp += PublicFunction.HashTable2UpdateSql(ht);
            temp += " Where ID=@ID \n";
            temp += "Commit Transaction";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID",SqlDbType.BigInt, 0, ID);
            ReturnCode RC = DataSource.Execute(temp, pl);
            pl.clareParameters();
            return RC;
        }
    }
}
