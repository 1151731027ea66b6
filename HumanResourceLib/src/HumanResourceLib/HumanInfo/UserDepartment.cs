/*
 * Reads and writes a user's department assignment in System_UserDepartment and keeps a history of
 * assignments in System_UserDepartmentList; it also serves insurance, fund place, legal unit limit
 * and company area type data. Every method builds SQL text, or names a stored procedure, and hands
 * it to DataSource; no state is kept between calls. Add, Update and Del each run as one batch that
 * changes the main row and the history table together. Before each change they read the row's key
 * values into T-SQL variables, so the matching history entry can still be found afterwards. The
 * query methods append a caller's condition after "Where 1=1", so that condition must start with
 * its own "and". The two Save methods take a 'ζ'-separated string whose segments are parsed with
 * Str2HashTable.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Ado = COSystemLib.Ado;


namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 人员归属信息
    /// </summary>
    public class UserDepartment : COSystemLib.BusinessBase
    {
        public UserDepartment()
            : base("System_UserDepartment")
        {
        }

        /// <summary>
        /// Returns each assignment with its department name and ancestor name, the user name and
        /// three parameter value names. The left joins keep an assignment even when a lookup is
        /// missing; those names are then NULL. Condition is pasted verbatim after "Where 1=1", so
        /// it must start with " and ...", e.g. " and A.UserID = 12". A null or empty Condition
        /// returns every row. Rows are sorted by department OrderStr, then by business OrderId.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string SqlString = " Select A.*,D.DepartmentName ,D.AncestorName,U.UserName ,f.ParamValueName As BusinessName,g.ParamValueName AS PostName,h.ParamValueName AS GradeLevelName \n " +
                " From System_UserDepartment A WITH(NOLOCK) \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                " Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID \n" +
                  " Left Join system_paramvalue f WITH(NOLOCK) on a.BusinessID = f.paramvalue and f.paramtypeid = '10400501' \n" +
                " Left Join system_paramvalue g WITH(NOLOCK) on a.PostID = g.paramvalue and g.paramtypeid = '30' \n" +//职位
                " Left Join system_paramvalue h WITH(NOLOCK) on a.GradeLevelID = h.paramvalue and h.paramtypeid = '1040051170' \n" +//职级
                " Where 1=1 \n";
            if (!string.IsNullOrEmpty(Condition))
                SqlString += Condition;

            SqlString += " Order By D.OrderStr,f.OrderId ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        public DataTable findOther(string UserID)
        {
            string SqlString = " Select A.*,D.DepartmentName ,D.AncestorName,U.UserName ,f.ParamValueName As BusinessName From System_UserDepartmentList A WITH(NOLOCK) \n " +
             " Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID \n" +
                " Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID \n" +
             " Left Join system_paramvalue f on a.BusinessID = f.paramvalue and f.paramtypeid = '10400501' \n" +
             " Where 1=1 \n";
            ParameterList pl = new ParameterList();
            if (!string.IsNullOrEmpty(UserID))
            {
                SqlString += " and A.UserID = @UserID";
                pl.addParameter("@UserID", UserID);
            }

            SqlString += " Order By A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, pl, dt);

            return dt;
        }

        /// <summary>
        /// Updates one assignment and records the change in the history table in one batch run by
        /// DataSource.Execute, returning its ReturnCode. Each key in ht is written as a column
        /// name, and its value as a quoted string passed through CStrToSqlStr, so every key must be
        /// a column of System_UserDepartment. ht must not be null, because its enumerator is taken.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, System.Int64 ID)
        {
            if (ht != null && ht.Count < 0)
                return new ReturnCode();

            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();

            // Captures the row's key values before the update; the comparison after the update
            // needs these old values.
            SqlString.Append(" Declare @T int,@UserID bigint,@DepartmentID bigint,@BusinessID bigint,@BeginDate DATETIME,@EngageNo varchar(100),@PostID bigint \n");
            SqlString.Append(" select @UserID=UserID, @DepartmentID=DepartmentID,@BusinessID=BusinessID,@BeginDate=BeginDate,@EngageNo=EngageNo,@PostID=PostID from System_UserDepartment WITH(NOLOCK) Where ID=" + ID.ToString() + " \n");
            SqlString.Append(" Update System_UserDepartment set \n");

            System.Collections.IDictionaryEnumerator IDE = ht.GetEnumerator();
            while (IDE.MoveNext())
            {
                // Every pair ends with a comma. The fixed " @T=1" appended after the loop takes
                // the last place in the SET list, so the statement stays valid without trimming,
                // even when ht is empty.
                SqlString.Append(IDE.Key + "='" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
            }
            SqlString.Append(" @T=1 Where ID=" + ID.ToString()+" \n");

            // Reads the same columns again after the update, into the ...1 variables.
            SqlString.Append(" Declare @T1 int,@UserID1 bigint,@DepartmentID1 bigint,@BusinessID1 bigint,@BeginDate1 DATETIME,@EngageNo1 varchar(100),@PostID1 bigint \n");
            SqlString.Append(" select @UserID1=UserID, @DepartmentID1=DepartmentID,@BusinessID1=BusinessID,@BeginDate1=BeginDate,@EngageNo1=EngageNo,@PostID1=PostID from System_UserDepartment WITH(NOLOCK) Where ID=" + ID.ToString() + " \n");
            // A change of department, business or post closes the open history entry matching the
            // old values by stamping DeleteDate, then opens a new entry from the new values. Any
            // other change only copies BeginDate and EngageNo onto the history entry matching the
            // new values. If either side of a comparison is NULL, <> is not true and the else
            // branch runs.
            SqlString.Append(" if (@DepartmentID <> @DepartmentID1 or @BusinessID <> @BusinessID1 or @PostID <>@PostID1) \n");
            SqlString.Append(" begin \n");
            SqlString.Append("     update System_UserDepartmentList set DeleteDate = getdate() where UserID=@UserID and DepartmentID=@DepartmentID and BusinessID=@BusinessID And PostID=@PostID and DeleteDate is null \n");
            SqlString.Append("     insert into System_UserDepartmentList(UserID,DepartmentID,BusinessID,CreateDate,BeginDate,PostID) \n");
            SqlString.Append("     values (@UserID1,@DepartmentID1,@BusinessID1,getdate(),@BeginDate1,@PostID1) \n");
            SqlString.Append(" end \n");
            SqlString.Append(" else \n");
            SqlString.Append(" begin \n");
            SqlString.Append("     update System_UserDepartmentList set BeginDate=@BeginDate1,EngageNo=@EngageNo1 where UserID=@UserID and DepartmentID=@DepartmentID1 and BusinessID=@BusinessID1 and PostID=@PostID1 \n");
            SqlString.Append(" end \n");


            return DataSource.Execute(SqlString.ToString(), null);
        }

        /// <summary>
        /// Inserts a new assignment and its first history entry in one batch, and returns the new
        /// row's identity through ID. Each key becomes a bracketed column, and a value whose string
        /// form is empty is written as NULL. For example, {UserID:12, EngageNo:""} gives
        /// ([UserID],[EngageNo]) Values('12',NULL). Column and value lists line up because both are
        /// filled in the same loop.
        /// </summary>
        public ReturnCode Add(System.Collections.Hashtable ht, out long ID)
        {
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            System.Text.StringBuilder Cols = new System.Text.StringBuilder();
            System.Text.StringBuilder ColValues = new System.Text.StringBuilder();
            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();

            SqlString.Append(" Declare @scoID bigint ");
            SqlString.Append("Insert Into System_UserDepartment\n(");

            System.Collections.IDictionaryEnumerator IDE = ht.GetEnumerator();
            while (IDE.MoveNext())
            {
                Cols.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()) + "],");
                if (!IDE.Value.ToString().Equals(""))
                {
                    ColValues.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    ColValues.Append("NULL,");
                }
            }
            if (!Cols.ToString().Equals(""))
            {
                // Substring drops the trailing comma from both lists; the check above keeps this
                // from running on an empty list, where Length - 1 would be -1.
                SqlString.Append(Cols.ToString().Substring(0, Cols.ToString().Length - 1) + "\n)Values(\n" + ColValues.ToString().Substring(0, ColValues.ToString().Length - 1) + ")\n");
            }
            // SCOPE_IDENTITY gives the identity created by this batch's insert, so the history
            // copy and the returned ID both refer to the row just added.
            SqlString.Append("Select @scoID=SCOPE_IDENTITY() \n");

            SqlString.Append("insert into System_UserDepartmentList(UserID,DepartmentID,BusinessID,CreateDate,BeginDate,EngageNo,PostID) \n");
            SqlString.Append("    select UserID,DepartmentID,BusinessID,getdate(),BeginDate,EngageNo,PostID from System_UserDepartment WITH(NOLOCK) where id = @scoID \n");

            // This final Select is the result read into dt. Its first cell becomes ID through
            // CNullToInt64, and ID is 0 when no row comes back.
            SqlString.Append("Select @scoID \n");

            DataTable dt = new DataTable();
            returnCode = DataSource.Query(SqlString.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                ID = 0;
            }
            return returnCode;
        }

        /// <summary>
        /// Deletes one assignment after closing its open history entries; the key values must be
        /// read first because the row is gone after the Delete. History entries are matched on
        /// user, department and business only, so every open entry with those three values is
        /// closed, whatever its PostID.
        /// </summary>
        public ReturnCode Del(Int64 ID)
        {
            string SqlString = " Declare @UserID bigint,@DepartmentID bigint,@BusinessID bigint \n" +
            " select @UserID=UserID, @DepartmentID=DepartmentID,@BusinessID=BusinessID from System_UserDepartment WITH(NOLOCK) Where ID=" + ID.ToString() + " \n" +
                " update System_UserDepartmentList set DeleteDate = getdate() where UserID=@UserID and DepartmentID=@DepartmentID and BusinessID=@BusinessID and DeleteDate is null \n" +
                " Delete System_UserDepartment \n" +
                " Where ID=" + ID.ToString() + " \n";
            return DataSource.Execute(SqlString, null);
        }

        public System.Data.DataSet GetPayRelationManageList(System.Collections.Hashtable ht)
        {
            ParameterList Pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            Pl.addParameter("@opUserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_CompanyAreaTypeList", Pl, ds);

            return ds;
        }

        /// <summary>
        /// 查找指定条件的社保信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable GetInsuranceDetail(string Condition)
        {
            // Proportions are converted to decimal(18,2), so they come back rounded to two places.
            // Condition is appended unchanged after "Where 1 = 1" and must begin with " and". No
            // ORDER BY is added here.
            string SqlString = " SELECT ID,PlaceID,InsuranceID,Convert(decimal(18,2),CompanyProportion) AS CompanyProportion,Convert(decimal(18,2),PersonalProportion) AS PersonalProportion, \n" +
                " CreateUserID,CreateDate,UpdateUserID,UpdateDate FROM HR_InsuranceDetail Where 1 = 1 \n";
            if (!string.IsNullOrEmpty(Condition))
                SqlString += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// 查找指定条件的社保类型信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable GetInsuranceSetName(string Condition)
        {
            // StateName is '启用' only when State is 1; any other value, NULL included, gives '停用'.
            // B.UserName is the name of the row's last updater, not its creator.
            string SqlString = "SELECT A.ID,A.InsuranceName,A.OrderID,A.Remark,A.State,A.CreateUserID,A.CreateDate, \n"+
           " CASE A.State WHEN 1 THEN '启用' ELSE '停用' END AS StateName,A.UpdateUserID,A.UpdateDate,B.UserName  \n"+
            "FROM HR_InsuranceSet AS A WITH(NOLOCK) \n"+
            "LEFT JOIN System_Users AS B WITH(NOLOCK) ON A.UpdateUserID = B.UserID \n"+
            " Where 1=1 \n" ;

            if (!string.IsNullOrEmpty(Condition))
            {
                SqlString += Condition;
            }
            // Condition is inserted before this ORDER BY, so it must not carry one of its own.
            SqlString += "  order by A.OrderID ASC,A.UpdateDate DESC";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// 获取社保缴纳地列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet GetsocialPlaceList(System.Collections.Hashtable ht)
        {
            // Same pattern as GetPayRelationManageList, running HR_GetSocialPlaceList with
            // @opUserID added.
            ParameterList Pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            Pl.addParameter("@opUserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_GetSocialPlaceList", Pl, ds);

            return ds;
        }
        /// <summary>
        /// 获取公积金缴纳地列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet GetFundPlaceList(System.Collections.Hashtable ht)
        {
            ParameterList Pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            Pl.addParameter("@opUserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_GetFundPlaceList", Pl, ds);

            return ds;
        }
        /// <summary>
        /// 保存公积金缴纳地列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet SaveFundPlace(System.Collections.Hashtable ht)
        {
            // Despite returning a DataSet, this is the save path: parameters from ht plus
            // @opUserID go to HR_SaveFundPlace.
            ParameterList Pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            Pl.addParameter("@opUserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_SaveFundPlace", Pl, ds);

            return ds;
        }



        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Delete(string ID)
        {
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();
            // Deletes HR_CompanyAreaType rows, not assignments, for a comma-separated list of IDs.
            // Each trimmed piece is bound as its own BigInt parameter, so "5, 7" becomes "Where ID
            // in(@ID0,@ID1)" with @ID0=5 and @ID1=7. ID must not be null, since Split is called on
            // it.
            string[] ids = ID.Split(',');
            string[] names = new string[ids.Length];
            ParameterList pl = new ParameterList();
            for (int i = 0; i < ids.Length; i++)
            {
                names[i] = "@ID" + i;
                pl.addParameter(names[i], SqlDbType.BigInt, 0, ids[i].Trim());
            }
            SqlString.Append("Delete From HR_CompanyAreaType Where ID in(" + string.Join(",", names) + ")");
            returnCode = DataSource.Execute(SqlString.ToString(), pl);
            return returnCode;
        }

        /// <summary>
        /// 查找指定条件的Sys_CompanyAreaType
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataTable findCompanyAreaType(long ID)
        {
            // Returns company area type rows with the company name from BCRM_Legal_Unit, the
            // insurance place matched on AreaType, the fund place matched on fundPlace and the
            // creator's name. An ID above 0 limits the result to that row; 0 or a negative ID
            // returns all rows.
            string SqlString = " SELECT A.ID,A.CompanyID,B.Name AS CompanyName, A.AreaType AS InsurancePlaceCode,C.PlaceName AS InsurancePlaceName, \n" +
            "  D.PlaceCode AS FundPlaceCode,D.PlaceName AS FundPlaceName, A.CreateUserID,E.UserName, A.CreateTime,A.UpdateTime FROM HR_CompanyAreaType AS A \n"+
            "  LEFT JOIN BCRM_Legal_Unit AS B ON A.CompanyID = B.ID \n"+
            " LEFT JOIN HR_InsurancePlace AS C ON A.AreaType = C.PlaceCode \n"+
           " LEFT JOIN HR_FundPlace AS D ON D.PlaceCode = A.fundPlace \n"+
           " LEFT JOIN System_Users AS E ON E.UserID = A.CreateUserID \n"+
                " Where 1=1 \n";
            if (ID > 0)
                SqlString += " and  A.ID = " + ID;
            SqlString += " Order By A.ID ";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// 查找法人单位社保缴纳额
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchLegalUnitSocial(long ID)
        {
            // Lists legal units with their upper and lower limits. A unit with no limit row still
            // appears, with NULL limits and UpperLowerId 0, which is the value
            // SaveLegalUnitAndDetail treats as a new row to insert. An ID above 0 narrows the list
            // to one unit.
            string SqlString = "SELECT A.ID,A.Name, Convert(decimal(18,2),D.LowerLimit) AS LowerLimit, Convert(decimal(18,2),D.UpperLimit) AS UpperLimit,ISNULL(D.ID,0) AS  UpperLowerId \n" +
             "  FROM BCRM_Legal_Unit AS A WITH(NOLOCK) \n" +
             " LEFT JOIN HR_LegalUnit_UpperLowerLimit  AS D WITH(NOLOCK) ON D.CompanyID = A.ID \n" +
                " Where 1=1 \n";
            if (ID > 0)
                SqlString += " and  A.ID = " + ID;
            SqlString += " Order By A.ID ";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }
        /// <summary>
        /// 查找法人单位公积金缴纳额
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataTable SearchLegalUnitFundPlace(long ID)
        {
            // Joins HR_FundPlace on PlaceCode equal to the legal unit's ID, so each unit shows the
            // fund place row keyed by its own ID. Limits and proportions are rounded to two
            // decimals, and an ID above 0 narrows the list to one unit.
            string SqlString = " SELECT A.ID,A.Name,Convert(decimal(18,2),B.UpperLimit) AS UpperLimit,\nConvert(decimal(18,2),B.LowerLimit) AS LowerLimit,Convert(decimal(18,2),B.CompanyProportion) AS CompanyProportion,\nConvert(decimal(18,2),B.PersonalProportion) AS PersonalProportion, "+"\n"+"B.State,B.OrderID,B.UpdateDate,C.UserName,B.UpdateUserID FROM BCRM_Legal_Unit AS A \nLEFT JOIN HR_FundPlace AS B ON A.ID = B.PlaceCode \nLEFT JOIN System_Users  AS C ON C.UserID = B.UpdateUserID \n Where 1=1 \n";
            if (ID > 0)
                SqlString += " and  A.ID = " + ID;
            SqlString += " Order By A.ID ";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// Inserts or updates one HR_CompanyAreaType row from the first 'ζ' segment of SaveString;
        /// later segments are ignored. A non-null "ID" entry means update, and ID is removed so it
        /// is not written as a column. Without it, create fields are added as well and a row is
        /// inserted. Any exception is returned as Code -100 with its message, so callers must check
        /// the ReturnCode instead of expecting a throw.
        /// </summary>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();

            try
            {
                string[] Ary = SaveString.Split('ζ');
                System.Collections.Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(Ary[0]);
                if (ht["ID"]!=null)
                {
                    long ID = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    // DateTime.Now.ToString() formats with the current culture, so the stored text
                    // follows that format.
                    ht.Add("UpdateTime", DateTime.Now.ToString());
                    ht.Add("UpdateUserId", COSystemLib.Ado.SystemUsers.UserID.ToString());
                    SqlString.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "HR_CompanyAreaType", ID));
                }
                else
                {
                    ht.Add("UpdateTime", DateTime.Now.ToString());
                    ht.Add("UpdateUserId", COSystemLib.Ado.SystemUsers.UserID.ToString());
                    ht.Add("CreateTime", DateTime.Now.ToString());
                    ht.Add("CreateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
                    SqlString.Append(COSystemLib.Base.PublicFunction.GetInsertSql(ht, "HR_CompanyAreaType"));
                }
                if (SqlString.Length > 0)
                    returnCode = DataSource.Execute(SqlString.ToString(), null);
            }
            catch (Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// Saves one legal unit limit row and any number of insurance detail rows in a single
        /// Execute call. Segment 0 of the 'ζ'-split string is the HR_LegalUnit_UpperLowerLimit row;
        /// every later non-blank segment is one HR_InsuranceDetail row. For example,
        /// "limitsζdetail1ζ" yields one limit row and one detail row, and the empty last segment is
        /// skipped.
        /// </summary>
        public ReturnCode SaveLegalUnitAndDetail(string SaveString)
        {
            ReturnCode returnCode = new ReturnCode();
            System.Text.StringBuilder SqlString = new System.Text.StringBuilder();

            try
            {
                string[] Ary = SaveString.Split('ζ');
                System.Collections.Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(Ary[0]);
                // int.Parse needs a whole number in int range; text such as "abc" throws and ends
                // in the -100 catch before anything is executed. An ID above 0 updates that row,
                // while 0, a negative ID or no ID inserts. The ID key is removed in both cases so
                // it is never written as a column.
                if (ht["ID"]!=null&&int.Parse(ht["ID"].ToString())>0)
                {
                    long ID = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    ht.Add("UpdateUserId", COSystemLib.Ado.SystemUsers.UserID);
                    ht.Add("UpdateTime", "GetDate()");
                    SqlString.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "HR_LegalUnit_UpperLowerLimit", ID));
                }
                else
                {
                    ht.Remove("ID");
                    ht.Add("CreateUserId", COSystemLib.Ado.SystemUsers.UserID);
                    ht.Add("CreateTime", "GetDate()");
                    ht.Add("UpdateUserId", COSystemLib.Ado.SystemUsers.UserID);
                    ht.Add("UpdateTime", "GetDate()");
                    SqlString.Append(COSystemLib.Base.PublicFunction.GetInsertSql1(ht, "HR_LegalUnit_UpperLowerLimit"));
                }
                for (int i = 1; i < Ary.Length; i++)
                {
                    // Blank segments, such as the one after a trailing 'ζ', are skipped rather
                    // than parsed.
                    if (Ary[i].Trim().Length > 0)
                    {
                        System.Collections.Hashtable ht1 = COSystemLib.Base.PublicFunction.Str2HashTable(Ary[i]);
                        if (ht1["ID"]!=null&&int.Parse(ht1["ID"].ToString())>0)
                        {
                            long ID = PublicFuction.CNullToInt64(ht1["ID"]);
                            ht1.Remove("ID");
                            ht1.Add("UpdateUserID", COSystemLib.Ado.SystemUsers.UserID);
                            ht1.Add("UpdateDate", "GetDate()");
                            SqlString.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht1, "HR_InsuranceDetail", ID));
                        }
                        else
                        {
                            ht1.Remove("ID");
                            ht1.Add("CreateUserID", COSystemLib.Ado.SystemUsers.UserID);
                            ht1.Add("CreateDate", DateTime.Now);
                            ht1.Add("UpdateUserID", COSystemLib.Ado.SystemUsers.UserID);
                            ht1.Add("UpdateDate", DateTime.Now);
                            SqlString.Append(COSystemLib.Base.PublicFunction.GetInsertSql1(ht1, "HR_InsuranceDetail"));
                        }
                    }
                }
                // Statements for the limit row and all detail rows have been concatenated and are
                // sent together here, so their outcome comes back as one ReturnCode.
                if (SqlString.Length > 0)
                    returnCode = DataSource.Execute(SqlString.ToString(), null);
            }
            catch (Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }
        /// <summary>
        /// 保存实体类
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet SaveInsuranceSet(System.Collections.Hashtable ht)
        {
            // Passes ht as parameters, with @opUserID set from Ado.SystemUsers.UserID, to
            // HR_SaveInsuranceSet and returns whatever result sets it yields.
            ParameterList Pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            Pl.addParameter("@opUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataSource.RunProc("HR_SaveInsuranceSet", Pl, ds);

            return ds;
        }
    }
}
