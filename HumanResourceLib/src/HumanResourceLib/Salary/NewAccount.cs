/*
 * Computes one month's payroll into an in-memory DataTable. The constructor loads the salary item
 * definitions and every lookup table once. StartAccount then builds one row per employee, with a
 * decimal column per salary item and per work-check type. It fills those rows in a fixed order:
 * user info, then basic, welfare and seniority items, then attendance totals, compensation items
 * and finally tax, because later steps read columns that earlier steps wrote. The result is left
 * in the static salaryTable, and formula errors collected in message are shown together at the
 * end.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;

using COSystemLib;



namespace HumanResourceLib.Salary
{
    public class NewAccount
    {
        private string t_year;
        private string t_month;
        private System.Data.DataTable dtLevel = new DataTable(); //等级表
        private System.Data.DataTable dtScale = new DataTable(); //福利等级表 
        public System.Data.DataTable dtSet = new DataTable();		//工资条目表
        private System.Data.DataTable dtWorkLen = new DataTable(); //工龄表
        private System.Data.DataTable dtTx = new DataTable();			//税率表
        private System.Data.DataTable dtWorkCheck = new DataTable();//考勤情况

        private System.Data.DataTable dtEscape = new DataTable(); //离职补偿
        private DataTable dtCheckType = new DataTable();
        /// <summary>
        /// Shared by every NewAccount instance; each StartAccount call replaces it with a freshly
        /// built table.
        /// </summary>
        public static DataTable salaryTable;

        private ArrayList compareSalaryItems = new ArrayList();

        /// <summary>
        /// Texts added by Error while formulas are attached in CreateTempTable; StartAccount clears
        /// it first and joins it into one popup at the end.
        /// </summary>
        public ArrayList message = new ArrayList();

        /// <summary>
        /// Read once from PerUser.NOTAX. AddTax subtracts it from the tax base, and AddEscape uses
        /// it as the threshold below which no compensation is paid.
        /// </summary>
        private static decimal NOTAX = PerUser.NOTAX;

        public NewAccount()
        {
            // Lookup tables are read only here, so an instance keeps working from this snapshot.
            // Ordering by OrderId fixes both the column order of salaryTable and the order in
            // which AddBasic, AddEscape and AddTax process items.
            DataSource.Query("Select * From HR_SalarySet Order By OrderId ", null, dtSet);
            DataSource.Query("Select * From HR_SalaryLevel", null, dtLevel);
            DataSource.Query("Select * From HR_Welfare", null, dtScale);
            DataSource.Query("Select * From HR_WorkLength", null, dtWorkLen);
            DataSource.Query("Select * From HR_TaxSet", null, dtTx);
            DataSource.Query("Select * From HR_WorkCheckType", null, dtCheckType);
            // Compensation rules are ordered by their salary item's OrderId through the left join.
            // Only the first rule per SalaryId is used by AddEscape.
            DataSource.Query("select A.* from HR_EscapeMoney A left join HR_SalarySet B on A.SalaryId=B.SalaryId Order by B.OrderId",null, dtEscape);
        }

        /**
         * 开始计算
         * */
        public void StartAccount(string year, string month, DataTable dt)
        {
            // Cleared so errors from a previous run are not reported again.
            message.Clear();
            t_year = year;
            t_month = month;
            string msg;
            ParameterList PL = new ParameterList();
            PL.addParameter("@Year", System.Data.SqlDbType.NVarChar, 20, t_year);
            PL.addParameter("@Month", System.Data.SqlDbType.NVarChar, 20, t_month);
            // Sums trueTime and trueDay per user and check type for the month, matched on the year
            // and month parts of beginDate. AddCheck reads these totals later.
            DataSource.Query("Select A.userId,A.WorkCheckType,B.WorkCheckName,sum(A.trueTime) as r_time ,sum(A.trueDay) as r_day from HR_WorkCheck A  left join HR_WorkCheckType B on A.WorkCheckType = B.ID \n"
            + " where datepart(yy,A.beginDate)=@Year and datepart(mm,A.beginDate)=@Month  group by A.userId,A.WorkCheckType,B.WorkCheckName  ", PL, dtWorkCheck);
            PL.clareParameters();

            // CreateTempTable must come first because the other steps write into its columns.
            // AddUserInfo must precede AddBasic, which addresses salaryTable rows by the same
            // index as the rows of dt. AddTax runs last so that every value written before it is
            // visible to its base columns.
            salaryTable = CreateTempTable();
            AddUserInfo(dt);
            AddBasic(dt);
            AddCheck();
            AddEscape();
            AddTax();

            msg = "";
            foreach (string item in message)
            {
                msg += item;
            }
            // msg is never null here, because it starts as an empty string. An empty or blank
            // result means no formula failed, so no popup is shown.
            if (msg == null || msg.Trim().Equals(""))
            {
                return;
            }
            PublicFuction.PopMsg(msg);
        }

        //添加用户信息
        private void AddUserInfo(DataTable dt)
        {
            // Rows are appended in dt order onto an empty table, so salaryTable row i corresponds
            // to dt row i; AddBasic depends on this.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = salaryTable.NewRow();
                row["Id"] = i;
                row["UserId"] = dt.Rows[i]["UserId"].ToString();
                row["UserName"] = dt.Rows[i]["UserName"].ToString();
                row["DepartmentName"] = dt.Rows[i]["DepartmentName"].ToString();
                row["PostName"] = dt.Rows[i]["PostName"].ToString();
                salaryTable.Rows.Add(row);
            }
        }


        /**
         * 添加基本计算
         * */
        private void AddBasic(DataTable dt)
        {
            string basicValue = "0";
            string basicValue2 = "0";
            string salaryId, salaryType, disType;
            // Types 1, 2 and 5 are computed per employee here. The other types are filled by later
            // steps or by column expressions.
            DataRow[] rows = dtSet.Select(" SalaryType in (1,2,5)");

            foreach (DataRow dataRow in rows)
            {
                salaryId = dataRow["SalaryId"].ToString();
                salaryType = dataRow["salaryType"].ToString();
                disType = dataRow["disType"].ToString();

                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (salaryType.Equals("1"))
                    {
                        //基础工资
                        basicValue = AccountBasic(dt.Rows[j], salaryId);
                    }
                    else if (salaryType.Equals("2"))
                    {
                        //保险福利
                        basicValue = AccountWelfare(dt.Rows[j], salaryId, true);
                        // Welfare items get two values. The personal share goes to the salaryId
                        // column; the company share goes to the "_1" column, which CreateTempTable
                        // creates only for type 2.
                        basicValue2 = AccountWelfare(dt.Rows[j], salaryId, false);
                        salaryTable.Rows[j][salaryId + "_1"] = PublicFuction.CStrToDec(basicValue2);
                    }
                    else
                    {
                        //工龄计算
                        basicValue = AccountWorkLength(dt.Rows[j], disType);
                    }

                    // Every branch assigns basicValue, so no value carries over from the previous
                    // item or employee.
                    salaryTable.Rows[j][salaryId] = PublicFuction.CStrToDec(basicValue);
                }

            }



        }

        /// <summary>
        /// Copies each user's monthly attendance totals into the column named after the check type.
        /// </summary>
        private void AddCheck()
        {
            string checktypename, userId, workchecktype;
            foreach (DataRow dtRow in dtWorkCheck.Rows)
            {
                checktypename = dtRow["WorkCheckName"].ToString();
                userId = dtRow["userId"].ToString();
                workchecktype = dtRow["r_time"].ToString();
                // Uses the hours total unless it converts to zero or is the literal ".0"; then it
                // falls back to the day total. Example: r_time "0" and r_day "2.5" writes 2.5.
                workchecktype = PublicFuction.CStrToDec(workchecktype) == 0 || workchecktype.Equals(".0") ? dtRow["r_day"].ToString() : workchecktype;
                // Every salaryTable row with this userId receives the value. A WorkCheckName with
                // no matching column makes the DataRow indexer throw.
                DataRow[] dataRows = salaryTable.Select("userId='" + userId + "'");
                foreach (DataRow d in dataRows)
                {
                    d[checktypename] = PublicFuction.CStrToDec(workchecktype);
                }
            }
        }
        /**
         * 添加扣税计算
         * */
        public void AddTax()
        {
            decimal taxBase = 0;
            string tax = "0";
            string salaryId, baseSalaryId;
            // Type 3 items are taxes. BaseSalaryId names the column whose value is taxed.
            DataRow[] rows = dtSet.Select(" SalaryType in (3)");
            foreach (DataRow dataRow in rows)
            {
                baseSalaryId = dataRow["BaseSalaryId"].ToString();
                salaryId = dataRow["SalaryId"].ToString();
                for (int tempS = 0; tempS < salaryTable.Rows.Count; tempS++)
                {
                    // Only the amount above NOTAX is taxed. A result of exactly 0 still goes
                    // through the bracket lookup.
                    taxBase = PublicFuction.CStrToDec(salaryTable.Rows[tempS][baseSalaryId].ToString()) - NOTAX;
                    if (taxBase < 0)
                    {
                        tax = "0.00";
                    }
                    else
                    {
                        // A bracket includes its lower bound and excludes its upper one. If
                        // brackets overlap, the first returned row wins; if none matches, the tax
                        // is 0.
                        DataRow[] taxRows = dtTx.Select("BeginMoney<=" + taxBase + " and EndMoney>" + taxBase + " ");
                        if (taxRows.Length == 0)
                        {
                            tax = "0.00";
                        }
                        else
                        {
                            // Example: taxBase 2000 in a bracket with Scale 10 and KMoney 105
                            // gives 2000*10/100-105 = 95.
                            tax = PublicFuction.CNullToStr(taxBase * PublicFuction.CStrToDec(taxRows[0]["Scale"].ToString()) / 100 - PublicFuction.CStrToDec(taxRows[0]["KMoney"].ToString()));
                        }
                    }
                    salaryTable.Rows[tempS][salaryId] = PublicFuction.CStrToDec(tax);
                }
            }
        }
        public void AddEscape()
        {
            string temp = "0";
            string tempEscape = "0";
            string salaryId, baseSalaryId;
            // Type 7 items are compensation. For each employee they are processed in OrderId order
            // and share the running totalBase, so together they never pay more than the base above
            // NOTAX.
            DataRow[] rows = dtSet.Select(" SalaryType in (7)");
            for (int tempS = 0; tempS < salaryTable.Rows.Count; tempS++)
            {
                string userName=salaryTable.Rows[tempS]["UserName"].ToString();
                decimal taxBase = 0;
                decimal totalBase = 0;
                foreach (DataRow dataRow in rows)
                {
                    baseSalaryId = dataRow["BaseSalaryId"].ToString();
                    salaryId = dataRow["SalaryId"].ToString();
                    temp = salaryTable.Rows[tempS][baseSalaryId].ToString();
                    // Below NOTAX the item pays 0, and totalBase is left unchanged.
                    if (PublicFuction.CStrToDec(temp) < NOTAX)
                    {
                        tempEscape = "0";
                    }
                    else
                    {
                        taxBase = PublicFuction.CStrToDec(temp) - NOTAX;
                        //判断职务
                        DataRow[] escapeRows = dtEscape.Select("SalaryId='" + salaryId + "' ");
                        // With no rule for this item, 0 is written directly. continue then skips
                        // the write at the end of the loop, and totalBase is unchanged.
                        if (escapeRows.Length == 0)
                        {
                            salaryTable.Rows[tempS][salaryId] = 0m;
                            continue;
                        }
                        string postIds=escapeRows[0]["PostId"].ToString();
                        // PostId is a comma-separated list. Each entry is compared exactly with
                        // this row's UserName, so spaces around commas prevent a match.
                        string[] myPosts = postIds.Split(new[] { ',' });
                        decimal mEscape=0;
                        if (Array.IndexOf(myPosts,userName)>-1)
                        {
                        //主管
                            mEscape=PublicFuction.CStrToDec(escapeRows[0]["MainMoney"].ToString());                                
                        }
                        else
                        {
                            mEscape=PublicFuction.CStrToDec(escapeRows[0]["UsuMoney"].ToString());    
                        }
                        //计算
                        decimal escapeTop=taxBase-totalBase;
                        if (escapeTop>0)
                        {
                            // Pays the remainder when it fits within the standard, otherwise the
                            // standard. Example: remainder 500 with standard 300 pays 300; the
                            // next item then sees 200 and pays 200; a third item pays 0.
                            if (escapeTop-mEscape <= 0)
                            {
                                tempEscape=escapeTop.ToString();//工资-标准，有多少次
                            }
                            else
                            {
                                tempEscape= mEscape.ToString();//超出标准，以标准计算
                            }
                        }
                        else
                        {
                            tempEscape="0";
                        }
                        totalBase += PublicFuction.CStrToDec(tempEscape);
                    }

                    salaryTable.Rows[tempS][salaryId] = PublicFuction.CStrToDec(tempEscape);
                }
            }

        }

        //基础工资
        public string AccountBasic(DataRow dataRow, string salaryId)
        {
            // Returns LevelMoney for the employee from the first filter, tried from most to least
            // specific, that yields any row. Only that result's first row is used; if no filter
            // matches, the result is "0.00".
            string money = "0";

            // A DBNull value gives "" from ToString, so it is caught here too. Writing 0 back
            // changes the caller's row and keeps the FromLevel/ToLevel comparisons in the filters
            // valid.
            if (dataRow["salarylevel"] == null || dataRow["salarylevel"].ToString().Equals("") || dataRow["salarylevel"].ToString().Equals("null"))
            {
                dataRow["salarylevel"] = 0;
            }


            // userGroup holds user ids wrapped in commas, so ",12," matches user 12 but not user
            // 123. A user listed in a group overrides every post, work type and level rule.
            DataRow[] rows = dtLevel.Select("SalaryId ='" + salaryId 
                + "' And userGroup is not null And userGroup <>'' And userGroup like '%," + dataRow["userId"] + ",%' ");
            
            // Fallback order: post, work type and level; post and level; work type and level; post
            // and work type; level only; post only; work type only.
            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And Post='" + dataRow["post"] 
                    + "' and WorkType ='" + dataRow["worktype"] + "' and FromLevel<=" 
                    + dataRow["salarylevel"] + " and ToLevel>=" + dataRow["salarylevel"]);

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And Post='" + dataRow["post"] + "' and FromLevel<=" + dataRow["salarylevel"] + " and ToLevel>=" + dataRow["salarylevel"] + " ");

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' and WorkType ='" + dataRow["worktype"] + "' and FromLevel<=" + dataRow["salarylevel"] + " and ToLevel>=" + dataRow["salarylevel"] + " ");

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And Post='" + dataRow["post"] + "' and WorkType ='" + dataRow["worktype"] + "' ");

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And FromLevel<=" + dataRow["salarylevel"] + " and ToLevel>=" + dataRow["salarylevel"] + " ");

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And Post='" + dataRow["post"] + "' ");

            if (!(rows.Length > 0))
                rows = dtLevel.Select("SalaryId ='" + salaryId + "' And WorkType ='" + dataRow["worktype"] + "' ");





            if (rows.Length == 0)
            {
                money = "0.00";
            }
            else
            {
                money = rows[0]["LevelMoney"].ToString();
            }

            return money;
        }


        //保险福利
        private string AccountWelfare(DataRow dataRow, string salaryId, bool isPerson)
        {

            // First looks for a userGroup rule that lists the user, then falls back to the level
            // range; with neither, the result is "0.00".
            string money = "0";

            if (dataRow["salarylevel"] == null || dataRow["salarylevel"].ToString().Equals("") || dataRow["salarylevel"].ToString().Equals("null"))
            {
                dataRow["salarylevel"] = 0;
            }

            DataRow[] rows = dtScale.Select("SalaryID='" + salaryId + "' And userGroup is not null And userGroup <>'' And userGroup like '%," + dataRow["userId"] + ",%' ");
            if (!(rows.Length > 0))
                rows = dtScale.Select("SalaryId ='" + salaryId + "' And FromLevel<=" + dataRow["salarylevel"] + " and ToLevel>=" + dataRow["salarylevel"] + " ");


            if (rows.Length == 0)
            {
                money = "0.00";
            }
            else
            {
                if (isPerson)
                {
                    // Personal share is a percentage of LevelMoney plus a fixed amount. Example:
                    // LevelMoney 3000, PersonScale 8 and FastnessMoney 10 give 250.
                    money = PublicFuction.CNullToStr(PublicFuction.CStrToDec(rows[0]["LevelMoney"].ToString()) * PublicFuction.CStrToDec(rows[0]["PersonScale"].ToString()) / 100 + PublicFuction.CStrToDec(rows[0]["FastnessMoney"].ToString()));
                }
                else
                {
                    // Company share has no fixed part. Example: LevelMoney 3000 with CompanyScale
                    // 20 gives 600.
                    money = PublicFuction.CNullToStr(PublicFuction.CStrToDec (rows[0]["LevelMoney"].ToString()) * PublicFuction.CStrToDec (rows[0]["CompanyScale"].ToString()) / 100);
                }


            }
            return money;
        }



        //工龄计算
        private string AccountWorkLength(DataRow dataRow, string disType)
        {
            // Both values stay -1 when totalMon is missing or not positive. The band lookups then
            // see -1 years.
            double totalWorkLenghth = -1;
            int totalMon = -1;
            if (dataRow["totalMon"] != null && !dataRow["totalMon"].ToString().Equals(""))
            {
                //总月数
                totalMon = PublicFuction.CNullToInt(dataRow["totalMon"].ToString());
            }
            string workLengthMoney = "0";
            DataRow[] rows;
            // disType 1 pays a twelfth of the yearly seniority amount every month, but only to
            // employees whose IsDifficulty is "2". disType 2 pays the full amount only in
            // whole-year months. Any other disType returns "0".
            if (disType.Equals("1"))
            {
                //按月
                if (dataRow["IsDifficulty"].ToString().Equals("2"))
                {
                    //用工性质
                    if (totalMon > 0)
                    {
                        totalWorkLenghth = totalMon * 1.0 / 12;
                    }
                    // This band excludes its lower bound and includes its upper one. Example:
                    // totalMon 30 is 2.5 years; a band (2,5] with WorkMoney 600 pays 50.
                    rows = dtWorkLen.Select("BeginWorkLength<" + totalWorkLenghth + " and EndWorkLength>=" + totalWorkLenghth);
                    if (rows.Length == 0)
                    {
                        workLengthMoney = "0.00";
                    }
                    else
                    {
                        workLengthMoney = PublicFuction.CNullToStr(PublicFuction.CStrToDec(rows[0]["WorkMoney"].ToString()) / 12);
                    }
                }
                else
                {
                    workLengthMoney = "0.00";
                }
            }
            else if (disType.Equals("2"))
            {
                //按年
                if ((totalMon > 0) && totalMon % 12 == 0)
                {
                    totalWorkLenghth = totalMon * 1.0 / 12;
                    // Unlike the monthly branch, both bounds are inclusive here, so a year count
                    // equal to BeginWorkLength also matches.
                    rows = dtWorkLen.Select("BeginWorkLength<=" + totalWorkLenghth + " and EndWorkLength>=" + totalWorkLenghth);
                    if (rows.Length == 0)
                    {
                        workLengthMoney = "0.00";
                    }
                    else
                    {
                        workLengthMoney = rows[0]["WorkMoney"].ToString() ;
                    }
                }
                else
                {
                    workLengthMoney = "0.00";
                }
            }
            return workLengthMoney;
        }

        /// <summary>
        /// Builds the empty result table. It holds the text columns for user info, then one decimal
        /// column per salary item named by SalaryId with SalaryName as caption, then one per check
        /// type named by WorkCheckName. All of them default to 0.
        /// </summary>
        private DataTable CreateTempTable()
        {
            DataTable dataTable = new DataTable();

            dataTable.Columns.Add(new DataColumn("Id", Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("UserId", Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("UserName", Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("DepartmentName", Type.GetType("System.String")));
            dataTable.Columns.Add(new DataColumn("PostName", Type.GetType("System.String")));
            DataColumn dataColumn;
            for (int i = 0; i < dtSet.Rows.Count; i++)
            {
                dataColumn = new DataColumn(dtSet.Rows[i]["SalaryId"].ToString(), Type.GetType("System.Decimal"));
                dataColumn.Caption = dtSet.Rows[i]["SalaryName"].ToString();
                dataColumn.DefaultValue = 0; 
                // A SalaryId that repeats, or a check type whose name equals an existing column
                // name, makes Columns.Add throw; that exception is not caught here.
                dataTable.Columns.Add(dataColumn);

                if (dtSet.Rows[i]["SalaryType"].ToString().Equals("2"))
                {
                    DataColumn dataColumn2 = new DataColumn(dtSet.Rows[i]["SalaryId"].ToString() + "_1", Type.GetType("System.Decimal"));
                    dataColumn2.Caption = dtSet.Rows[i]["SalaryName"].ToString() + "(公司)";
                    dataColumn2.DefaultValue = 0; 
                    dataTable.Columns.Add(dataColumn2);
                }
            }
            for (int i = 0; i < dtCheckType.Rows.Count; i++)
            {
                dataColumn = new DataColumn(dtCheckType.Rows[i]["WorkCheckName"].ToString(), Type.GetType("System.Decimal"));
                dataColumn.Caption = dtCheckType.Rows[i]["WorkCheckName"].ToString();
                dataColumn.DefaultValue = 0;
                dataTable.Columns.Add(dataColumn);
            }
            // Formulas are attached only after every column exists, so a formula may reference any
            // item or check column regardless of its OrderId.
            for (int i = 0; i < dtSet.Rows.Count; i++)
            {
                //加入表达式
                if (dtSet.Rows[i]["Expressions"] != null
                    && !dtSet.Rows[i]["Expressions"].ToString().Equals("NULL")
                    && !dtSet.Rows[i]["Expressions"].ToString().Equals(""))
                {
                    string salaryId = dtSet.Rows[i]["SalaryId"].ToString();
                    string salaryName = dtSet.Rows[i]["SalaryName"].ToString();
                    dataColumn = dataTable.Columns[salaryId];
                    string trueExpressions = dtSet.Rows[i]["Expressions"].ToString();
                    try
                    {
                        // "%" is rewritten so that "10%" becomes "10*0.01" for the DataColumn
                        // expression syntax. If the expression is rejected, the column keeps no
                        // formula and the error is recorded instead.
                        dataColumn.Expression = trueExpressions.Replace("%", "*0.01");
                    }
                    catch
                    {
                        Error(salaryId, salaryName, trueExpressions);
                    }
                }
            }


            return dataTable;
        }



        private void Error(string salaryId, string salaryName, string trueExpressions)
        {
            string msg2 = salaryName + "[" + salaryId + "]";
            msg2 = msg2 + "公式：" + trueExpressions + "错误";
            // Adds the text only if it is not already present, so each broken formula is reported
            // once per run.
            if (message.IndexOf(msg2) < 0)
            {
                message.Add(msg2);
            }
        }
    }
}
