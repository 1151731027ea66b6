/*
 * Manages salary warning settings per department: it lists the warning departments the current
 * user may see, runs the warning statistics procedure, saves range or amount-list warnings for a
 * salary item, registers departments and deletes them with their settings. Save splits its input
 * into nodes, and GetSave turns each node into inserts into the table variables @Del, @Set and
 * @List. Save then appends the statements that apply those variables to HR_SalaryWarningSetting
 * and its list table, and runs everything as one batch. SystemUsers.UserID drives both the rights
 * filtering and the audit columns.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
    public class SalaryWarning : BusinessBase
    {
        public SalaryWarning()
            : base("HR_SalaryWarningDepartment")
        { }

        /// <summary>
        /// 工资预警
        /// </summary>
        public DataTable Query(string Condition)
        {
            // The inner join to System_UserDepartmentRight keeps only departments the current user
            // has rights to, and "where 1=1" lets any appended condition begin with And.
            string sql = @" Select A.*,U.UserName,
 D.DepartmentName,D.AncestorName 
 From HR_SalaryWarningDepartment A WITH(NOLOCK) 
 Inner Join System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + @" And A.DepartmentID=DR.DepartmentID 
 Left Join System_Users U WITH(NOLOCK) ON A.CreateUserID=U.UserID 
 where 1=1 
";
            // Condition is appended verbatim before the ordering, so it must be a SQL fragment
            // that starts with And or Or; null adds nothing.
            if (Condition != null) sql=sql+Condition;
            sql+=" Order By D.OrderStr ";
            DataTable SalarySetTable = new DataTable();
            DataSource.Query(sql, null, SalarySetTable);
            return SalarySetTable;

        }
        /// <summary>
        /// 预警统计
        /// </summary>
        public DataSet Query(Hashtable ht)
        {
            // A caller-supplied @UserID is kept; when it is absent, the current user is added so
            // the procedure receives a user.
            if (ht["@UserID"] == null) ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataSet Ds = new DataSet();
            DataSource.RunProc("HR_Salary_WarningQuery", pl, Ds);
            return Ds;
        }

        /// <summary>
        /// Builds the SQL for one saved node using the keys SID, DepartmentID, BusinessID,
        /// WarningType and Val. The fragment refers to the table variables declared in Save and is
        /// valid only inside that batch.
        /// </summary>
        private string GetSave(string Node)
        {
            StringBuilder Sql = new StringBuilder();
            Hashtable ht = PublicFunction.Str2HashTable(Node);

            long ID = PublicFuction.CNullToInt64(ht["SID"]);
            long DepartmentID = PublicFuction.CNullToInt64(ht["DepartmentID"]);
            long BusinessID = PublicFuction.CNullToInt64(ht["BusinessID"]);
            int WarningType = PublicFuction.CNullToInt(ht["WarningType"]);
            string Val = ht["Val"].ToString().Trim();
            // An empty Val on an existing setting (SID above 0) marks that setting for deletion.
            // An empty Val with SID 0 falls through to the insert branches.
            if (string.IsNullOrEmpty(Val) && ID > 0)
            {
                Sql.AppendLine(string.Format("Insert Into @Del(SID) Select {0}", ID));//删除

            }
            else
            {
                // For type 0, Val holds "min-max": "3000-8000" gives MinMoney 3000 and MaxMoney
                // 8000. Any other number of parts leaves both at 0.
                if (WarningType == 0)
                {
                    double MinVal = 0;
                    double MaxVal = 0;
                    string[] MinMaxArray = Val.Split('-');
                    if (MinMaxArray.Length == 2)
                    {
                        MinVal = Convert.ToDouble(MinMaxArray[0]);
                        MaxVal = Convert.ToDouble(MinMaxArray[1]);
                    }
                    Sql.AppendLine(string.Format(@"Insert @Set(SID,DepartmentID,BusinessID,WarningType,MinMoney,MaxMoney)
Select {0},{1},{2},{3},{4},{5}", ID, DepartmentID, BusinessID, WarningType, MinVal, MaxVal));
                }
                else if (WarningType == 1)
                {
                    // A type 1 setting is stored without limits, and its amounts go to @List
                    // instead.
                    Sql.AppendLine(string.Format(@"Insert Into @Set(SID,DepartmentID,BusinessID,WarningType)
Select {0},{1},{2},{3}", ID, DepartmentID, BusinessID, WarningType));
                    string[] MinMaxArray = Val.Split(',');
                    for (int i = 0, len = MinMaxArray.Length; i < len; i++)
                    {
                        double Money;
                        // Entries that are not numeric are skipped, so "100,abc,200" yields two
                        // list rows.
                        if (!double.TryParse(MinMaxArray[i], out Money)) continue;
                        // Each amount is tied to the identity ID of the @Set row with the same
                        // department and business. If that pair appears twice in @Set, the amount
                        // is linked to both rows.
                        Sql.AppendLine(string.Format(@"Insert Into @List(SID,[Money])
Select A.ID,{2} From @Set A Where A.DepartmentID={0} And A.BusinessID={1} ", DepartmentID, BusinessID, Money));
                    }
                }
            }

            return Sql.ToString();
        }

        /// <summary>
        /// 工资预警保存
        /// </summary>
        public ReturnCode Save(string SalaryID, string SaveString)
        {
            StringBuilder Sql = new StringBuilder();
            // These declarations must come before the GetSave fragments, because those fragments
            // insert into these table variables.
            Sql.AppendLine("Declare @Del Table(SID bigint)");
            Sql.AppendLine("Declare @Set Table(ID int identity,SID bigint,DepartmentID bigint,BusinessID bigint,WarningType int,MinMoney Money,MaxMoney Money)");
            Sql.AppendLine("Declare @List Table(SID bigint,[Money] Money)");
            string[] SaveArray = SaveString.Split(PublicFunction.ars);
            for (int i = 0, len = SaveArray.Length; i < len; i++)
            {
                Sql.AppendLine(GetSave(SaveArray[i]));
            }

            // Existing list rows are cleared for every deleted or resubmitted setting, so a type 1
            // list is replaced as a whole rather than merged.
            Sql.AppendLine("Delete HR_SalaryWarningSettingList Where SID IN(Select A.SID From @Del A Union Select A.SID From @Set A )");
            Sql.AppendLine("Delete HR_SalaryWarningSetting Where ID IN(Select A.SID From @Del A)");

            Sql.AppendLine("Insert Into HR_SalaryWarningSetting(SalaryID,DepartmentID,BusinessID,WarningType,MinMoney,MaxMoney,CreateUserID)");
            // Rows whose SID is 0 or null are new settings and are stamped with @SalaryID and
            // @UserID.
            Sql.AppendLine("Select @SalaryID,A.DepartmentID,A.BusinessID,A.WarningType,A.MinMoney,A.MaxMoney,@UserID From @Set A Where IsNull(A.SID,0)=0");

            // Rows with an SID rewrite the type and limits of that setting and refresh its creator
            // and time; DepartmentID and BusinessID stay unchanged.
            Sql.AppendLine(@"Update HR_SalaryWarningSetting 
Set WarningType=A.WarningType,MinMoney=A.MinMoney,MaxMoney=A.MaxMoney,CreateUserID=@UserID,CreateTime=GetDate()
From HR_SalaryWarningSetting T Inner Join @Set A On A.SID=T.ID ");

            Sql.AppendLine("Insert Into HR_SalaryWarningSettingList(SID,[Money])");
            // List amounts are matched back to stored settings by salary, department and business
            // rather than by ID. This covers settings that were just inserted as well as those
            // that were updated.
            Sql.AppendLine("Select S.ID,A.[Money]  From @List A " + "\n" +
                "Inner Join @Set B ON A.SID=B.ID " + "\n" +
                "Inner Join HR_SalaryWarningSetting S ON S.SalaryID=@SalaryID And S.DepartmentID=B.DepartmentID And S.BusinessID=B.BusinessID " + "\n"
                );

            ReturnCode rcode = new ReturnCode();
            ParameterList Param = new ParameterList();
            Param.addParameter("@UserID", SqlDbType.BigInt,0, SystemUsers.UserID);
            Param.addParameter("@SalaryID", SqlDbType.VarChar,200, SalaryID);
            DataTable Dt = new DataTable();
            // The complete batch text is logged before it runs.
            new SystemOperationLog().add("工资项["+SalaryID+"]预警设置"+Sql.ToString());
            rcode = DataSource.Query(Sql.ToString(), Param, Dt);
            return rcode;
        }

        /// <summary>
        /// 添加工资预警部门
        /// </summary>
        public ReturnCode Add(string DepartmentID)
        {
            // The left join with "W.ID Is Null" keeps only departments not yet registered, so
            // repeated IDs are skipped. The final count reports how many were actually inserted.
            string sql = "Declare @Table Table(DepartmentID bigint) " + "\n" +
                    "Insert Into @Table(DepartmentID)" + "\n" +
                    "Select D.DepartmentID From System_Department D WITH(NOLOCK) " + "\n" +
                    "Left Join HR_SalaryWarningDepartment W WITH(NOLOCK) ON W.DepartmentID=D.DepartmentID " + "\n" +
                    "Where D.DepartmentID IN(" + PublicFuction.FormatIN(DepartmentID) + ") " + "\n" +
                    "And W.ID Is Null " + "\n" +
                    "Insert Into HR_SalaryWarningDepartment(DepartmentID,CreateUserID) " + "\n" +
                    "Select DepartmentID," + SystemUsers.UserID + " From @Table " + "\n" +
                    "Select Count(*) C From @Table ";
            DataTable Dt = new DataTable();
            DataSource.Query(sql, null, Dt);
            ReturnCode r = new ReturnCode();
            // When the batch succeeds, the count query returns exactly one row; an empty table
            // leads to code -100.
            if (Dt.Rows.Count > 0)
            {
                r.Code = ReturnCode.Success;
                r.Summary = "成功设置" + Dt.Rows[0][0].ToString() + "个部门";
            }
            else
            {
                r.Code = -100;
            }
            new SystemOperationLog().add("设置工资预警部门:" + DepartmentID);
            return r;
        }

        /// <summary>
        /// 判断部门是否被使用
        /// </summary>
        public bool ExistsWarningDepartment(string ID)
        {
            // Returns true when any of the listed departments has at least one warning setting.
            string sql = " Select top 1 1 From HR_SalaryWarningSetting A WITH(NOLOCK) Where A.DepartmentID IN(" + PublicFuction.FormatIN(ID) + ") ";
            DataTable Dt = new DataTable();
            DataSource.Query(sql, null, Dt);
            return Dt.Rows.Count > 0;
        }

        /// <summary>
        /// 删除工资预警部门
        /// </summary>
        public ReturnCode Del(string ID)
        {
            // Deletes in dependency order: list rows first, then settings, then the department
            // registrations.
            string sql = 
                "Delete HR_SalaryWarningSettingList Where SID IN(Select ID From HR_SalaryWarningSetting Where DepartmentID IN(" + PublicFuction.FormatIN(ID) + ") ) " + "\n" + 
                "Delete HR_SalaryWarningSetting Where DepartmentID IN(" + PublicFuction.FormatIN(ID) + ") " + "\n" +
                "Delete HR_SalaryWarningDepartment Where DepartmentID IN(" + PublicFuction.FormatIN(ID) + ") " + "\n";
            new SystemOperationLog().add("删除工资预警部门:"+ID );
            return DataSource.Execute(sql, null);
        }
    }
}
