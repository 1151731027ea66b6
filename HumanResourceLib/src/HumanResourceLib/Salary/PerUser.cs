/*
 * Computes one payroll period's salary rows for employees from salary, welfare, seniority, tax and
 * attendance settings held in the database. Reset must be called first: it caches the setting
 * tables and builds the result table, whose columns come from the salary items, the attendance
 * types and the items' formula columns. Each StartLiquidate call points the shared CurrRow at one
 * employee's row. In add mode it fills base, welfare, seniority and attendance values; in modify
 * mode it reuses an existing row. It then runs the confidential pay, tax and formula passes in a
 * fixed order. Results are read back as the whole table or, for the current row, as an id=value
 * string.
 */
using System;
using System.Data;



using COSystemLib;
using COSystemLib.Base;
using System.ComponentModel;


namespace HumanResourceLib.Salary
{
	public class PerUser:COSystemLib.BusinessBase
	{
		/// <summary>
		/// Salary item settings ordered by OrderId; each item becomes a decimal column of the
		/// result table, and its SalaryType decides which calculation fills that column.
		/// </summary>
		public DataTable dtSet;
		private DataTable dtLevel;//* 保存资薪标准表    *//
		private DataTable dtScale;//* 保存福利标准表    *//
		private DataTable dtWorkLen;// * 保存工龄标准表   *//
		private DataTable dtTax;//* 保存税率表  *//
		private DataTable dtWorkCheck;//* 保存考勤统计表  *//
		private DataTable dtEscape;//* 保存税后保密工资设置表  *//
		private DataTable dtCheckType;//* 保存考勤类型  *//
		/// <summary>
		/// Its columns are fixed when Reset builds it; setModify can replace it with a caller's
		/// table, which must carry the same column names.
		/// </summary>
		private DataTable SalaryTable;//* 保存每个人的结算结果，作为最终结果输出  *//

		/// <summary>
		/// Evaluated once when the type is first used and then shared by every instance, so a later
		/// change of the database parameter is not seen unless the field is reassigned.
		/// </summary>
		public static decimal NOTAX = GetNoTax();//* 员工收入的起征点，默认为2000  *//

		/// <summary>
		/// Shared by the Add* methods, ExpColumn and GetModifiedResult; each StartLiquidate
		/// overload sets it before any of them runs, and it keeps pointing at the last employee
		/// processed.
		/// </summary>
		private  DataRow CurrRow;//* 保存每个人的计算结果  *//

		private DataRow UserInfo;//* 保存每个人的基本信息  *//


		/// <summary>
		///* 个人工资修改界面有一部分数据列需要绑定数据源到一个模板列上， CurrColnum属性保存这个模板列的名称  *//
		/// </summary>
		private string _CurrColnum;
		private string LiquidateYear;
		private string LiquidateMonth;
		private string PayCounts;
		private string _AccountID;
		/// <summary>
		/// ADD creates a fresh row per employee; setModify switches to MODIFY, and no member here
		/// switches it back.
		/// </summary>
		private string Model="ADD";//* MODIFY *//
	
		public PerUser()
		{
		}
		/// <summary>
		/// Sets only the period; Reset must still be called before any calculation.
		/// </summary>
		public PerUser(string LiquidateYear,string LiquidateMonth)
		{
			this.LiquidateYear =LiquidateYear;
			this.LiquidateMonth =LiquidateMonth;
		}
		/// <summary>
		/// * 个人工资修改界面有一部分数据列需要绑定数据源到一个模板列上， CurrColnum属性保存这个模板列的名称  *//
		/// </summary>
		public string CurrColnum
		{
			set
			{
               _CurrColnum = value;
			}
			get{
				  return  _CurrColnum;
					}
		}

		public string AssessID
		{
			set
			{
				_AccountID = value;
			}
			get
			{
				return _AccountID;
			}
		}
		/// <summary>
		/// Reads the first System_ParamValue row for the threshold parameter; when the query
		/// returns no row the built-in 2000.00 stays.
		/// </summary>
		private static decimal GetNoTax()
		{
			decimal NOTAX = 2000.00m;
			DataTable dt = new DataTable();
			DataSource.Query("select top 1 ParamValue from System_ParamValue where ParamTypeID = '10405020'", null, dt);
			if (dt != null && dt.Rows.Count > 0)
			{
				NOTAX = PublicFuction.CStrToDec(dt.Rows[0]["ParamValue"].ToString());
			}
			return NOTAX;
		}
		public void SetPayCounts(string PayCounts)
		{
			this.PayCounts = PayCounts;
		}

		public void SetLiquidateDate(string LiquidateYear, string LiquidateMonth)
		{
			this.LiquidateYear = LiquidateYear;
			this.LiquidateMonth = LiquidateMonth;
		}
		/// <summary>
  ///* 请求执行计算时必须调用的函数，用以读取数据库中的信息 *//
  /// </summary>
  /// 
		public void Reset()
	    {
		  // Every setting table is reloaded from scratch, so calling Reset again discards cached
		  // settings and any result rows.
		  dtSet = new DataTable();
		  DataSource.Query("Select * From HR_SalarySet Order By OrderId ", null, dtSet);

		  dtLevel = new DataTable();
		  DataSource.Query("Select * From HR_SalaryLevel", null, dtLevel);

		  dtScale = new DataTable();
		  DataSource.Query("Select * From HR_Welfare", null, dtScale);

		  dtWorkLen = new DataTable();
		  DataSource.Query("Select * From HR_WorkLength", null, dtWorkLen);

		  dtTax = new DataTable();
		  DataSource.Query("Select * From HR_TaxSet", null, dtTax);

		  dtCheckType = new DataTable();
		  // Only distinct attendance type names are kept, since each name becomes one result
		  // column.
		  DataSource.Query("Select WorkCheckName From HR_WorkCheckType Group By WorkCheckName ", null, dtCheckType);

		  dtEscape = new DataTable();
		  DataSource.Query("select A.* from HR_EscapeMoney A left join HR_SalarySet B on A.SalaryId = B.SalaryId Order by B.OrderId", null, dtEscape);
		  dtWorkCheck = new DataTable();
		  DateTime PostDate;
		  // Without a period the current date is used; a year or month that is not a number, or a
		  // month outside 1 to 12, makes this throw.
		  if (LiquidateYear != null && LiquidateMonth != null)
		  {
			  PostDate = new DateTime(Convert.ToInt16(LiquidateYear), Convert.ToInt16(LiquidateMonth), 1);
		  }
		  else
		  {
			  PostDate = DateTime.Now;
		  }
		  // Attendance is summed per user and type for the calendar month before the settlement
		  // month: settling month 3 reads month 2, and settling month 1 reads December of the
		  // previous year.
		  DataSource.Query(@"Select A.UserID,B.WorkCheckName,sum(A.number) as SumNum from HR_WorkCheck A 
 left join HR_WorkCheckType B on A.WorkCheckType = B.ID 
 where DateDiff(m,A.checkDate,'" + PostDate.AddMonths(-1).ToString("yyyy-MM-dd") + @"') =0 
 group by A.UserID,B.WorkCheckName",
		   null, dtWorkCheck);
		  // Must come last, because the result columns are built from dtSet and dtCheckType loaded
		  // above.
		  SalaryTable = CreateSalaryTable();
	     }
	/// <summary>
	/// * 如果当前处于修改状态，则会传入一个被修改后的结果表，这将作为此次结算的结果输出 *//
	/// </summary>
	/// <param name="ModifiedSalaryTable"></param>
		
	public void setModify(DataTable ModifiedSalaryTable)
	     {
		 // Later StartLiquidate calls look up each employee's existing row in this table instead
		 // of adding one, so it must hold a row for every UserID to be recalculated.
		 Model="MODIFY";
		 SalaryTable =ModifiedSalaryTable;
	     }

		public void ClearLiquidateWorkCheck(string LiquidateYear, string LiquidateMonth)
		{
			// Attendance is reloaded only when the period changes. This throws if no period was
			// set earlier. The table is replaced with the rows of the new period.
			if(!this.LiquidateYear.Equals( LiquidateYear) || !this.LiquidateMonth.Equals(LiquidateMonth))
			{
				this.LiquidateYear =LiquidateYear;
				this.LiquidateMonth =LiquidateMonth;
				DateTime PostDate;
				if (LiquidateYear != null && LiquidateMonth != null)
				{
					PostDate = new DateTime(Convert.ToInt16(LiquidateYear), Convert.ToInt16(LiquidateMonth), 1);
				}
				else
				{
					PostDate = DateTime.Now;
				}
				dtWorkCheck = new DataTable();
				DataSource.Query(@"Select A.UserID,B.WorkCheckName,sum(A.number) as SumNum from HR_WorkCheck A 
 left join HR_WorkCheckType B on A.WorkCheckType = B.ID 
 where DateDiff(m,A.checkDate,'" + PostDate.AddMonths(-1).ToString("yyyy-MM-dd") + @"') =0 
 group by A.UserID,B.WorkCheckName",
					null, dtWorkCheck);
			}
		}
		/// <summary>
  ///* 结算完后，可能会对其他部门人员修改，需要重新计算， 调用此函数可以实现数据清空和重新调用Reset函数  *//
  /// </summary>
		public void ClearLiquidateResult()
	    {
		// Keeps the column layout and cached settings and drops only the rows; before the first
		// Reset there is no table, so a full Reset runs instead.
		if (SalaryTable !=null)
		{
			SalaryTable.Clear();
		}
		else{
		Reset();
		}
	    }
/// <summary>
/// * 结算完后统一调用此函数读取结果表  *//
/// </summary>
/// <returns></returns>
	    public DataTable GetLiquidatedResult()
	    {
		// Returns the live table itself, so later calculations keep changing what the caller
		// holds.
		return SalaryTable;
	    }
/// <summary>
/// * 修改页面结算完后,用户做出修改后调用此函数读取要更新数据库的数据,返回值的格式: SalaryID = Value|SalaryID = Value|.....  *//
/// </summary>
/// <returns></returns>
	   public string GetModifiedResult()
	   {
		string Result=string.Empty;
		// Walks salary items in OrderId order but reads every value from CurrRow, so the string
		// describes only the last employee calculated; with no items it is empty. Math.Round on
		// decimals rounds midpoints to even, so 1.005 becomes 1.00.
		for (int i=0 ; i<dtSet.Rows.Count;i++)
		{
		 string SalaryID =dtSet.Rows[i]["SalaryID"].ToString();
		 Result =Result+SalaryID+"="+Math.Round(PublicFuction.CStrToDec(CurrRow[SalaryID].ToString()),2)+"|"  ;
		}
		if (Result.Length >0)
		{
			// Drops the trailing separator.
			Result = Result.Substring(0,Result.Length-1);
		}
		return Result;
	   }
	   /// <summary>
	   /// * 开始结算一个员工的工资  *//
	   /// </summary>
	   /// <param name="UserID"></param>
		public void StartLiquidate(string UserID)
	   {
		// Looks the employee up for the current period; unless exactly one row comes back, nothing
		// is calculated and no error is raised.
		DataTable userdt=new Salary().getSalaryPersByCondition("0",UserID,string.Empty,"0",string.Empty,"0",LiquidateYear, LiquidateMonth,null); 
		if (userdt.Rows.Count ==1)
		{
			StartLiquidate(userdt.Rows[0]);
		}
	   }
	   /// <summary>
	   /// * 开始结算多个员工的工资  *//
	   /// </summary>
	   /// <param name="UserInfos"></param>
	   public void StartLiquidate(DataTable UserInfos)
	   {
		// Rows are handled in turn, so CurrRow ends on the last one.
		foreach (DataRow UserRow  in UserInfos.Rows)
		{
			StartLiquidate(UserRow);
		}
	   }
  /// <summary>
  ///* 开始结算一个员工的工资，修改状态下取结果表中已有的记录  *//
  /// </summary>
  /// <param name="UserInfo"></param>
	    public void StartLiquidate(DataRow UserInfo)
	    {
		this.UserInfo =UserInfo;
		if (Model.Equals("ADD"))
		{
		AddUserInfo();
		AddBasic();
		AddCheck();
		}
		else
		{
			// Index 0 of an empty match throws, so modify mode needs an existing row for each
			// employee passed in.
			CurrRow =SalaryTable.Select( "UserID = '" +UserInfo["UserID"].ToString()+"'")[0];
		}
		AddEscape();//* 这两个是要最后计算的，因为如果是修改状态之前计算的也必须加上 *//
		ExpColumn();//* 先对表达式计算一次来为税费计算做准备 *//
	    AddTax();
		ExpColumn();//* 再对表达式计算一次产生此结果 *//
	       }
	            /// <summary>
	            /// * 开始结算多个员工的指定数据列对应的工资  *//
	            /// </summary>
	            /// <param name="UserInfos"></param>
	            /// <param name="SalaryItems">指定SalaryID的数组</param>
     public void StartLiquidate(DataTable UserInfos,string[] SalaryItems)
		{
		 foreach (DataRow UserRow  in UserInfos.Rows)
		 {
			 StartLiquidate(UserRow,SalaryItems);
		 }
		}
     /// <summary>
     ///* 开始结算一个员工的的指定数据列对应的工资 *//
     /// </summary>
     /// <param name="UserInfo"></param>
     /// <param name="SalaryItems">指定SalaryID的数组</param>
    public void StartLiquidate(DataRow UserInfo, string[] SalaryItems)
	    {
		this.UserInfo = UserInfo;
		// This overload reuses an existing row whatever the mode, and runs a single formula pass,
		// after tax.
		CurrRow = SalaryTable.Select("UserID = '" + UserInfo["UserID"].ToString() + "'")[0];
		ModifyBasic(SalaryItems);
        AddEscape();//* 这两个是要最后计算的，因为如果是修改状态之前计算的也必须加上 *//
	    AddTax();
	    ExpColumn();
    	  	}
        /// <summary>
        /// * 初始化结果表中的部门信息 *//
        /// </summary>
	    private void AddUserInfo()
	{
	 // The new row takes the column default of zero for every item; PostName and payMonth are left
	 // unset here.
	 CurrRow = SalaryTable.NewRow();
	 CurrRow["UserId"]=UserInfo["UserId"].ToString();
	 CurrRow["UserName"]=UserInfo["UserName"].ToString();
	 CurrRow["DepartmentId"]=UserInfo["DepartmentId"].ToString();
	 CurrRow["DepartmentName"]=UserInfo["DepartmentName"].ToString();
     SalaryTable.Rows.Add(CurrRow);
     }
        /// <summary>
        /// * 结算类型1.基本工资 2.福利 5.工龄工资 的工资计算  *//
        /// </summary>
	private void AddBasic()
	{
	 // Each SalaryType selected below sets Value in one of the branches, so no value carries over
	 // between items.
	 string Value="0";
	 DataRow [] SetSelectDataRow=dtSet.Select( "SalaryType in (1,2,5)");//*选出工资类型为基本工资、福利和工龄工资的工资标准设置  *//
    foreach( DataRow dr in SetSelectDataRow)
	   {
	     string SalaryID =dr["SalaryId"].ToString();
	     string SalaryType =dr["SalaryType"].ToString();
	     string DisType =dr["DisType"].ToString();
	      if (SalaryType.Equals( "1"))
	      {
		      Value= AccountBasic(SalaryID);
	      }
	      else if (SalaryType.Equals("2"))
	      {
		      Value= AccountWelfare(SalaryID,true);
			  string CompanyValue = AccountWelfare(SalaryID, false);
			  // The employer share goes to the companion "<id>Company" column that
			  // CreateSalaryTable adds only for type 2 items.
			  CurrRow[SalaryID + "Company"] = PublicFuction.CStrToDec(CompanyValue);
	      }
	      else if (SalaryType.Equals("5"))
	      {
		      Value= AccountWorkLength(DisType);
	     }
         CurrRow[SalaryID]=PublicFuction.CStrToDec(Value);
	   }
	 }
        /// <summary>
        /// * 结算指定的结果数据列  *//
        /// </summary>
        /// <param name="SalaryItems"></param>
        private void ModifyBasic(string[] SalaryItems)
        {
            string Value = "0";
            // Only base salary items named in SalaryItems are recomputed; all other columns keep
            // their stored values.
            DataRow[] SetSelectDataRow = dtSet.Select("SalaryType = 1");//*选出工资类型为基本工资的工资标准设置  *//
            foreach (DataRow dr in SetSelectDataRow)
            {
                string SalaryID = dr["SalaryId"].ToString();
                if (!(Array.IndexOf(SalaryItems, SalaryID) == -1))
                {
                    Value = AccountBasic(SalaryID);
                    CurrRow[SalaryID] = PublicFuction.CStrToDec(Value);
                }
            }
        }
        /// <summary>
        /// * 加载考勤数据  *//
        /// </summary>
	private void AddCheck()
	{
	// Each matched attendance type writes into the column named after it; an empty sum counts as
	// zero, and types with no records stay at the column default.
	DataRow[]SearchResults = dtWorkCheck.Select("UserID = '" + UserInfo["UserID"]+"'");
	foreach (DataRow dr in SearchResults)
	{
	   string SalaryID =dr["WorkCheckName"].ToString();
	   decimal Value =!dr["SumNum"].ToString().Equals("")?PublicFuction.CNullToDec(dr["SumNum"]):0;
	   CurrRow[SalaryID] =Value;
	}
	}
        /// <summary>
        /// *计算个人所得税  *//
        /// </summary>
	public void AddTax()
	{
    	string Value="0";
		DataRow[] SetSelectDataRow = dtSet.Select(" SalaryType in (3)");
    foreach( DataRow dr in SetSelectDataRow)
	{
	    string BaseSalaryID =dr["BaseSalaryId"].ToString();
	    string SalaryID =dr["SalaryId"].ToString();
	    // The threshold is subtracted from the base column first, so a base at or below it yields
	    // zero tax.
	    decimal TaxBase =PublicFuction.CStrToDec(CurrRow[BaseSalaryID].ToString())-NOTAX;
	    if (TaxBase <=0)
	    {
		Value="0.00";
	    }
	    else
	    {
		   // Brackets are half-open: a base equal to BeginMoney falls in that bracket, one equal
		   // to EndMoney in the next; a base outside every bracket gets zero tax.
		   DataRow [] TaxRate =dtTax.Select( "BeginMoney <= "+ TaxBase+ " and EndMoney > " +TaxBase);
		   if (TaxRate.Length ==0)
		   {
			Value="0.00";
		   }
		   else
		   {
		     // Percentage rate minus a fixed deduction: with Scale 10 and KMoney 25, a taxable
		     // 3000 gives 3000*10/100-25 = 275.
		     Value =PublicFuction.CNullToStr(TaxBase*PublicFuction.CStrToDec(TaxRate[0]["Scale"].ToString())/100-PublicFuction.CStrToDec(TaxRate[0]["KMoney"].ToString()));
    	   }
		}
     CurrRow[SalaryID]=PublicFuction.CStrToDec(Value);
	}
	}
/// <summary>
/// * 计算保密工资  *//
/// </summary>
	public void AddEscape()
	{
     string Value="0";
	 DataRow[] SetSelectDataRow=dtSet.Select(" SalaryType in (7) ");//* 选出保密工资  *//
	 // The user's UserName is what gets compared against the entitled list below.
	 string PostName =UserInfo["UserName"].ToString();
	 // TotalReal accumulates what earlier confidential items of this employee already granted, so
	 // each item can take only what its own base above the threshold leaves after those grants.
	 decimal TotalShow=0,TotalReal=0;
	foreach( DataRow dr in SetSelectDataRow)
	{
	     string BaseSalaryID =dr["BaseSalaryId"].ToString();
	     string SalaryID =dr["SalaryId"].ToString();
	     string TaxBase=CurrRow[BaseSalaryID].ToString(); //* 保密工资缴税的基数  *//
	      // A base exactly at the threshold continues, but then leaves nothing to grant, so it
	      // also ends at zero.
	      if (PublicFuction.CStrToDec( TaxBase)<NOTAX)
	      {
		      Value="0";
	       }
	      else
	       {
		      TotalShow=PublicFuction.CStrToDec(TaxBase)- NOTAX;//* 表面工资  *//
		      DataRow [] EscapeMoney=dtEscape.Select( "SalaryId = '"+SalaryID+"'");
		      if (EscapeMoney.Length >0)
		      {
		      // Commas on both ends make a name match only a whole list entry: ",X," is found in
		      // ",Y,X," but not in ",XY,".
		      string PostList =","+PublicFuction.CNullToStr(EscapeMoney[0]["PostId"])+",";//* 允许领取的职位清单  *//
		       decimal MayTotal=0;//* 符合资格的保密工资数  *//
		       // Names missing from the list get UsuMoney as the cap; listed names get MainMoney.
		       if (  PostList.IndexOf(","+PostName+",") == -1)
		       {
				   MayTotal = PublicFuction.CStrToDec(EscapeMoney[0]["UsuMoney"].ToString());
		       }
		       else
		       {
				   MayTotal = PublicFuction.CStrToDec(EscapeMoney[0]["MainMoney"].ToString());
		       }
		       // Example: a base of 5000 with threshold 2000 leaves 3000; a first item capped at
		       // 1000 grants 1000, a second capped at 2500 gets the remaining 2000, and a third
		       // gets 0.
		       decimal RealMaybeCanGet=TotalShow-TotalReal;
		       if (  RealMaybeCanGet >0)
		       {
				   if (RealMaybeCanGet - MayTotal <= 0)
			           {
                           Value = RealMaybeCanGet.ToString();
			           }
			           else
			          {
				          Value = MayTotal.ToString();
				      }
		      }
		       else
		       {
				   Value = "0";
		       }
               TotalReal += PublicFuction.CStrToDec(Value);
		      }
		      else
		      {
			  Value="0";
		      }
			}
		 CurrRow[SalaryID] = PublicFuction.CStrToDec(Value);
	 }
	}

	/// <summary>
	/// * 计算累加更新记录  *//
	/// </summary>
	public void ExpColumn()
	{
	// Items run in OrderID order; because formula columns recalculate when the plain columns they
	// read change, a value stored earlier in this pass feeds the formulas of later items.
	DataRow[] SetSelectDataRow=dtSet.Select(" SalaryType in (4,6,7) And " +" " +   " Len(Expressions)>0 " ," OrderID ");
	   foreach( DataRow dr in SetSelectDataRow)
	   {
		  String SalaryID=dr["SalaryId"].ToString();
	   if (CurrRow[SalaryID]!=null && CurrRow[SalaryID+"_Exp"]!=null)
	   {
		   // The column being edited on the template (CurrColnum) keeps the value typed in instead
		   // of being overwritten by its formula.
		   if (SalaryID.Equals(CurrColnum))
		   {
		   CurrRow[SalaryID]=CurrRow[SalaryID];
		   }
		   else{
		   // The computed _Exp value is stored in the plain column so tax and other formulas read
		   // it as an ordinary value.
		   CurrRow[SalaryID]=CurrRow[SalaryID+"_Exp"];
		   }
	   }
	   }
	}
	/// <summary>
	/// * 按薪资标准计算基本工资  *//
	/// </summary>
	/// <param name="SalaryId"></param>
	/// <returns></returns>
        public string AccountBasic(string SalaryId)
        {
            string Value = "0";
            DataRow[] RowsResults = null;
            // Without a salary level every base item is 0, even when a personal rule exists.
            // Otherwise rules are tried from most to least specific, and the first non-empty match
            // wins, taking its first row.
            string level = PublicFuction.CNullToStr(UserInfo["SalaryLevel"]);
            // The personal rule expects UserGroup to hold IDs wrapped in commas, so ",5," matches
            // ID 5 but not 15.
            if (level.Length > 0)
            {
                /*专人专用*/
                RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And  UserGroup <> '' And UserGroup like '%," + UserInfo["UserID"] + ",%' ");

                /*4个条件都满足*/
                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And Post = '" + UserInfo["post"] + "' and WorkType = '" + UserInfo["worktype"] + "' and FromLevel <= " + UserInfo["salarylevel"] + " and ToLevel >= " + UserInfo["salarylevel"]);

                /*比较拥挤的匹配*/
                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And Post = '" + UserInfo["post"] + "' and FromLevel <= " + UserInfo["salarylevel"] + " and ToLevel >= " + UserInfo["salarylevel"]);

                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' and WorkType = '" + UserInfo["worktype"] + "' and FromLevel <= " + UserInfo["salarylevel"] + " and ToLevel >= " + UserInfo["salarylevel"]);

                /*比较规范的匹配*/
                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And Post = '" + UserInfo["post"] + "' and WorkType = '" + UserInfo["worktype"] + "'");

                // Level range alone, ignoring post and work type.
                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And FromLevel <= " + level + " and ToLevel >= " + level);

                // Then post alone, then work type alone.
                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And Post = '" + UserInfo["post"] + "'");

                if (!(RowsResults.Length > 0)) RowsResults = dtLevel.Select("SalaryId = '" + SalaryId + "' And WorkType = '" + UserInfo["worktype"] + "'");
                // No matching rule at all yields 0.00.
                if (RowsResults.Length == 0)
                {
                    Value = "0.00";
                }
                else
                {
                    Value = RowsResults[0]["LevelMoney"].ToString();
                }
            }
            return Value;
        }
        /// <summary>
        /// Uses the same personal-then-level lookup as base salary, but a missing level counts as
        /// level 0. The employee share is a percentage of LevelMoney plus a fixed amount; the
        /// employer share is the percentage only. LevelMoney 3000, PersonScale 8 and FastnessMoney
        /// 50 give 290; CompanyScale 20 gives 600.
        /// </summary>
        private string AccountWelfare(string SalaryId, bool IsPerson)
        {
            string Value = "0";
            String level = PublicFuction.CNullToStr(UserInfo["SalaryLevel"]);
            if (level.Length == 0)
            {
                level = "0";
            }
            DataRow[] RowsResults = dtScale.Select("SalaryId = '" + SalaryId + "' And UserGroup <> '' And UserGroup like '%," + UserInfo["UserID"] + ",%'");
            if (!(RowsResults.Length > 0)) RowsResults = dtScale.Select("SalaryId = '" + SalaryId + "' And FromLevel <= " + level + " and ToLevel >= " + level);
            if (RowsResults.Length == 0)
            {
                Value = "0";
            }
            else
            {
                if (IsPerson)
                {
                    Value = PublicFuction.CNullToStr(PublicFuction.CStrToDec(RowsResults[0]["LevelMoney"].ToString()) * PublicFuction.CStrToDec(RowsResults[0]["PersonScale"].ToString()) / 100 + PublicFuction.CStrToDec(RowsResults[0]["FastnessMoney"].ToString()));
                }
                else
                {
                    Value = PublicFuction.CNullToStr(PublicFuction.CStrToDec(RowsResults[0]["LevelMoney"].ToString()) * PublicFuction.CStrToDec(RowsResults[0]["CompanyScale"].ToString()) / 100);
                }
            }
            return Value;
        }
        /// <summary>
        /// * 计算工龄工资 *//
        /// </summary>
        /// <param name="DisType"></param>
        /// <returns></returns>
        private string AccountWorkLength(string DisType)
        {
            double Counter =0.0;
            int WorkMon=0;
            // totalMon is service length in months; an empty value counts as 0.
            String mon=PublicFuction.CNullToStr(UserInfo["totalMon"]);
			if (mon.Length >0)
			{
                WorkMon =PublicFuction.CNullToInt(mon);
			}
            string Value = "0";
            DataRow[] RowsResults;
            if (DisType.Equals("1"))//* 年度发放工龄工资月份数 *//
            {
				// The monthly payout applies only when IsDifficulty is "2"; otherwise it is 0.
				if (UserInfo["IsDifficulty"].ToString().Equals("2"))
				{
					if (WorkMon > 0)
					{
						// Years may be fractional, and brackets are open at Begin and closed at
						// End: 30 months gives 2.5 years, which falls in a (2,3] bracket, so a
						// yearly WorkMoney of 1200 pays 100 this month.
						Counter = WorkMon * 1.0 / 12.0;
					}
					RowsResults = dtWorkLen.Select("BeginWorkLength < " + Counter + " and EndWorkLength >= " + Counter + "");
					if (RowsResults.Length == 0)
					{
						Value = "0.00";
					}
					else
					{
						Value = PublicFuction.CNullToStr(PublicFuction.CStrToDec(RowsResults[0]["WorkMoney"].ToString()) / 12);
					}
				}
				else
				{
					Value = "0";
				}
            }
            else if (DisType.Equals("2"))//* 一次性一致发放 *//
            {
				// Paid once in full, and only when service is a whole, positive number of years:
				// 36 months selects year 3, while 30 months pays 0.
				if (WorkMon > 0 && (WorkMon % 12 == 0))
				{
					Counter = WorkMon/12 ;
					RowsResults = dtWorkLen.Select("BeginWorkLength < " + Counter + " and EndWorkLength >= " + Counter + "");
					if (RowsResults.Length == 0)
					{
						Value = "0.00";
					}
					else
					{
						Value = RowsResults[0]["WorkMoney"].ToString();
					}
				}
				else
				{
					Value = "0";
				}
            }
            // Any DisType other than 1 or 2 returns 0.
            return Value;
        }
        /// <summary>
        /// * 把最终结果表所需要的数据列结构都生成  *//
        /// </summary>
        /// <returns></returns>
        private DataTable CreateSalaryTable()
        {
            DataTable SalaryDT = new DataTable();
            DataColumn myDataColumn;
            // Fixed identity columns come first.
            myDataColumn = new DataColumn("UserId", System.Type.GetType("System.String"));
            myDataColumn.Caption = "员工编号";
            SalaryDT.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("UserName", System.Type.GetType("System.String"));
            myDataColumn.Caption = "姓名";
            SalaryDT.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("DepartmentId", System.Type.GetType("System.String"));
            myDataColumn.Caption = "部门编号";
            SalaryDT.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("DepartmentName", System.Type.GetType("System.String"));
            myDataColumn.Caption = "部门";
            SalaryDT.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn("PostName", System.Type.GetType("System.String"));
            myDataColumn.Caption = "岗位";
            SalaryDT.Columns.Add(myDataColumn);

            // One decimal column per salary item, named by its SalaryId and defaulting to 0, so
            // unset items count as zero in formulas.
            for (int i = 0; i < dtSet.Rows.Count; i++)
            {
                string Col_no = dtSet.Rows[i]["SalaryId"].ToString();
                string Col_name = dtSet.Rows[i]["SalaryName"].ToString();
                string Col_type = dtSet.Rows[i]["SalaryType"].ToString();

                myDataColumn = new DataColumn(Col_no, System.Type.GetType("System.Decimal"));
                myDataColumn.Caption = Col_name;
                myDataColumn.DefaultValue = 0m;
                SalaryDT.Columns.Add(myDataColumn);

                if (Col_type.Equals("2"))
                {
                    myDataColumn = new DataColumn(Col_no + "Company", System.Type.GetType("System.Decimal"));
                    myDataColumn.Caption = Col_name + "（公司）";
                    myDataColumn.DefaultValue = 0m;
                    SalaryDT.Columns.Add(myDataColumn);
                }
            }

            // Attendance columns are named by type name; a name that clashes with an existing
            // column makes Add throw, and the empty catch skips that column.
            for (int i = 0; i < dtCheckType.Rows.Count; i++)
            {
                try
                {
                    string Col_Name = dtCheckType.Rows[i]["WorkCheckName"].ToString();
                    myDataColumn = new DataColumn(Col_Name, System.Type.GetType("System.Decimal"));
                    myDataColumn.Caption = Col_Name;
                    myDataColumn.DefaultValue = 0.00;
                    SalaryDT.Columns.Add(myDataColumn);
                }
                catch
                { }
            }

            // Formula columns are added after every item and attendance column so their
            // expressions can name any of them; "%" is rewritten so that "10%" reads as 10*0.01.
            for (int i = 0; i < dtSet.Rows.Count; i++)
            {
                string Expressions = PublicFuction.CNullToStr(dtSet.Rows[i]["Expressions"]);
                string Col_type = dtSet.Rows[i]["SalaryType"].ToString();
                if (Expressions.Length > 0)
                {
                    string Col_no = dtSet.Rows[i]["SalaryId"].ToString();
                    myDataColumn = new DataColumn(Col_no + "_Exp", System.Type.GetType("System.Decimal"));
                    myDataColumn.Caption = SalaryDT.Columns[Col_no].Caption + "_计算列";
                    myDataColumn.DefaultValue = 0.00;
					myDataColumn.Expression = Expressions.Replace("%", "*0.01");
                    SalaryDT.Columns.Add(myDataColumn);
                }

            }

            // Nothing in this class fills this column.
            myDataColumn = new DataColumn("payMonth", System.Type.GetType("System.String"));
            myDataColumn.Caption = "发放月份";
            SalaryDT.Columns.Add(myDataColumn);

            return SalaryDT;
        }
	}
}
