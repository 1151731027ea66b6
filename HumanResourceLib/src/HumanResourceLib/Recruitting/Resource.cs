/*
 * Stores and reads WEB_Resource items: a permission list per item, a read log per user, kinds
 * arranged in a tree, and a validity window counted from StartDate. Most methods assemble T-SQL
 * text and pass it to DataSource.Query, DataSource.RunProc or DataSource.Execute. The add, delete
 * and update methods instead queue values on base.Parameters and call the base submit. All the
 * list queries repeat one visibility rule over Office_RelateUser rows: TypeID 0 matches everyone,
 * 1 a user, 2 a department, 3 a role and 8 a grade level, and an item with no relate rows is
 * visible to all. The current user comes either from the session value "UserID" or from
 * SystemUsers.UserID, and SafeIdList reduces caller id lists to numbers before they go into SQL.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// Resource 的摘要说明
    /// </summary>
    public class Resource : BusinessBase
    {
        #region  构造functions
        /// <summary>
        /// Binds this instance to the WEB_Resource table through the base constructor. Methods that
        /// use this.TableName and the base submit calls work on the name given here.
        /// </summary>
        public Resource()
            : base("WEB_Resource")
        {
        }
        #endregion
        /// <summary>
        /// Sends one transaction batch. It inserts a row built from ht, gives the row the next
        /// business ResourceID, attaches the current user's pending files, replaces the item's
        /// read-log and relate-user rows, and selects the new ResourceID back. The out value stays
        /// 0 and Code becomes -100 when that final select returns no row.
        /// </summary>
        public ReturnCode Add(Hashtable ht, Hashtable Power, out long ResourceID)
        {
            ResourceID = 0;
            // Writes a placeholder ResourceID into the caller's Hashtable, so the insert always
            // has this column; the batch replaces the value later. Hashtable.Add throws
            // ArgumentException if the caller already put a ResourceID key in ht.
            ht.Add("ResourceID", 0);
            ReturnCode ReturnInfo = new ReturnCode();
            StringBuilder FildName = new StringBuilder();
            StringBuilder FildValue = new StringBuilder();
            StringBuilder ExcString = new StringBuilder();
            //开始
            ExcString.Append("Begin Transaction \n");
            ExcString.Append("Insert Into WEB_Resource\n(");
            //自定义字段
            System.Collections.IDictionaryEnumerator it = ht.GetEnumerator();
            // Column names and values are appended in the same pass, so they stay paired even
            // though Hashtable enumeration order is not defined.
            while (it.MoveNext())
            {
                FildName.Append("[" + PublicFuction.CStrToSqlStr(it.Key.ToString()) + "],");

                // Only an exact empty string becomes NULL here. A whitespace-only value is stored
                // as a quoted literal, which differs from Edit, where it is trimmed first. A null
                // value in ht throws on ToString.
                if (!it.Value.ToString().Equals(""))
                {
                    FildValue.Append("'" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    FildValue.Append("NULL,");
                }
            }
            // ht always holds at least the ResourceID key, so this branch always runs. It drops
            // the trailing comma from both lists and closes the VALUES clause.
            if (!FildName.ToString().Equals(""))
            {
                ExcString.Append(FildName.ToString().Substring(0, FildName.ToString().Length - 1) + "\n)Values(\n" + FildValue.ToString().Substring(0, FildValue.ToString().Length - 1) + ")\n");
            }

            // These variables live only inside the batch. @ID takes SCOPE_IDENTITY, the identity
            // created by the insert above in the same scope. The session value "UserID" must be
            // present, or ToString throws before anything is sent.
            ExcString.Append("Declare @ResourceID bigint,@RID bigint,@FileID bigint,@ID bigint ,@UserID bigint \n");
            ExcString.Append("Select @ID=SCOPE_IDENTITY(),@UserID=" + HttpContext.Current.Session["UserID"].ToString() + "\n");
            // Reads back the FileID just stored in the new row, so the uploaded-file link below
            // uses the value the caller supplied.
            ExcString.Append("Select @FileID=FileID From WEB_Resource Where ID=@ID \n");
            // The business id is the table maximum plus one. For example, with an existing maximum
            // of 41 the new row gets 42. The new row still holds 0 at this point, so it never
            // raises the maximum.
            ExcString.Append("Select @ResourceID=IsNull(Max(ResourceID),0)+1 From WEB_Resource \n");
            // Any System_File rows the current user created with FileID 0 or below are taken over
            // by the new row's FileID.
            ExcString.Append("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0\n");
            ExcString.Append("Update WEB_Resource Set ResourceID=@ResourceID Where ID= @ID \n");
            // @RID is computed once, so every relate row inserted in this batch shares the same
            // RID.
            ExcString.Append("Select @RID=IsNull(Max(RID),0)+1 From Office_RelateUser \n");
            // Clears any read-log and relate rows already keyed by the new ResourceID before the
            // permission rows are inserted, so the item starts with no readers and only the
            // permissions given now.
            ExcString.Append("Delete Office_ReadLog Where DataTable='WEB_Resource' And CID=@ResourceID \n");

            ExcString.Append("Delete Office_RelateUser Where TableName='WEB_Resource' And RelateID=@ResourceID \n");
            // A missing PowerType defaults to "0", the everyone type in the visibility queries. A
            // missing PowerUser produces no relate rows at all, and that also leaves the item
            // visible to every user.
            string type = Power["PowerType"] == null ? "0" : Power["PowerType"].ToString();
            string RelateUsers = Power["PowerUser"] == null ? "" : Power["PowerUser"].ToString();
            // Empty segments are skipped and single quotes are removed. For example, PowerUser
            // "5,,9" with PowerType "2" inserts two rows with TypeID 2, one with CID 5 and one
            // with CID 9.
            foreach (string cid in RelateUsers.Split(','))
            {
                if (!cid.Equals(""))
                {
                    ExcString.Append("Insert Into Office_RelateUser(RID,TableName,RelateID,TypeID,CID)" +
                        "values(@RID,'WEB_Resource',@ResourceID,'" + type.Replace("'", "") + "','" + cid.Replace("'", "") + "')\n");
                }
            }
            // This select is the batch's only result set, so dt receives one row holding the new
            // ResourceID.
            ExcString.Append(" Select @ResourceID\n");
            ExcString.Append("Commit Transaction");
            DataTable dt = new DataTable();
            ReturnInfo = DataSource.Query(ExcString.ToString(), null, dt);

            // An empty dt means the batch gave no id, so the method marks the result with Code
            // -100 and leaves ResourceID at 0.
            if (dt.Rows.Count > 0)
            {
                ResourceID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                ReturnInfo.Code = -100;
            }
            return ReturnInfo;
        }
        /// <summary>
        /// Updates the row with primary key ID from ht and then rebuilds its relate-user rows in
        /// one transaction. Unlike Add, it keeps the read log. The returned ReturnCode is whatever
        /// DataSource.Query gives back; dt is never inspected.
        /// </summary>
        public ReturnCode Edit(Hashtable ht, Hashtable Power, long ID)
        {
            ReturnCode ReturnInfo = new ReturnCode();
            StringBuilder FildName = new StringBuilder();
            StringBuilder ExcString = new StringBuilder();
            //开始

            ExcString.Append("Begin Transaction \n");
            ExcString.Append("Declare @ID bigint \n");
            // ID is a long, so only digits or a minus sign can reach the SQL text here.
            ExcString.Append("Set @ID=" + ID + " \n");
            ExcString.Append("Update WEB_Resource Set ");
            //自定义字段
            System.Collections.IDictionaryEnumerator ite = ht.GetEnumerator();
            while (ite.MoveNext())
            {
                FildName.Append("\n [" + ite.Key.ToString() + "]=");
                // Here the value is trimmed before the test, so a whitespace-only value is stored
                // as NULL. Non-empty values have their single quotes doubled.
                if (!ite.Value.ToString().Trim().Equals(""))
                {
                    FildName.Append("'" + ite.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    FildName.Append("Null,");
                }
            }
            if (!FildName.ToString().Equals(""))
            {
                // Drops the trailing comma and limits the update to the single row with this
                // primary key.
                ExcString.Append(FildName.ToString().Substring(0, FildName.ToString().Length - 1) + " \n Where ID=@ID \n");
            }

            ExcString.Append("Declare @ResourceID bigint,@RID bigint,@FileID bigint,@UserID bigint \n");
            // ResourceID and FileID are read after the update, so new values supplied in ht are
            // the ones used for the file link and the relate rows.
            ExcString.Append("Select @ResourceID=ResourceID,@FileID=FileID,@UserID=" + HttpContext.Current.Session["UserID"].ToString() + " From WEB_Resource Where ID=@ID \n");
            ExcString.Append("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0\n");
            ExcString.Append("Select @RID=IsNull(Max(RID),0)+1 From Office_RelateUser \n");


            // The relate rows are replaced completely. Passing no PowerUser leaves the item with
            // none, which makes it visible to every user.
            ExcString.Append("Delete Office_RelateUser Where TableName='WEB_Resource' And RelateID=@ResourceID \n");
            string type = Power["PowerType"] == null ? "0" : Power["PowerType"].ToString();
            string RelateUsers = Power["PowerUser"] == null ? "" : Power["PowerUser"].ToString();
            foreach (string cid in RelateUsers.Split(','))
            {
                if (!cid.Equals(""))
                {
                    ExcString.Append("Insert Into Office_RelateUser(RID,TableName,RelateID,TypeID,CID)" +
                        "values(@RID,'WEB_Resource',@ResourceID,'" + type.Replace("'", "") + "','" + cid.Replace("'", "") + "')\n");
                }
            }
            ExcString.Append("Commit Transaction");
            DataTable dt = new DataTable();
            ReturnInfo = DataSource.Query(ExcString.ToString(), null, dt);
            return ReturnInfo;
        }
        /// <summary>
        /// 查找最大序号
        /// </summary>
        /// <returns></returns>
        public override long getMaxBusinessId()
        {
            // MAX of the business ResourceId column, or 0 when the table is empty. An aggregate
            // without GROUP BY returns exactly one row.
            string excString = " SELECT ISNULL(MAX(ResourceId),0) AS MaxID FROM " + this.TableName;
            
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            // Falls back to the base implementation only when dt comes back without rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }
        public DataTable geResource(string ID)
        {
            // SafeIdList keeps only the numeric parts of ID, so an input such as "'12'" becomes
            // 12. The left join adds the creator's UserName as CreateUserName.
            string ExcString = " SELECT A.*,B.UserName As CreateUserName FROM WEB_Resource A  WITH(NOLOCK) \n Left Join System_Users B  WITH(NOLOCK) On A.CreateBy=B.UserID \n  Where A.ID=" + SafeIdList(ID) + "\n";
            DataTable dt = new DataTable();
            DataSource.Query(ExcString, null, dt);
            return dt;
        }
        /// <summary>
        /// Returns the row with primary key ID only when the current user passes the visibility
        /// rule. It adds a per-user ReadCount, dates formatted as yyyy-mm-dd text, a state label
        /// and an expiry Status.
        /// </summary>
        public DataTable getResource(long ID)
        {
            // Status is the normal label when LimitDay is 0. Otherwise StartDate plus LimitDay is
            // compared with today as style-120 text, which sorts in date order. With LimitDay 7,
            // an item that started 7 days ago is still normal today, and one that started 8 days
            // ago is expired.
            string ExcString = @"
            Select TOP 8 
            A.* ,
            B.UserName As CreateUserName,
            H.HouseName,
            IsNull(R.ReadCount,0) As ReadCount,
            CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,
            CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, 
            case when A.state=2 then '内网'
            when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, 
            case When A.LimitDay=0 Then '正常' when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status 
            From WEB_Resource A WITH(NOLOCK)
            Left Join System_Users B WITH(NOLOCK) On A.CreateBy=B.UserID 
            Left Join CRM_HouseInfo H WITH(NOLOCK) On  A.PrecinctID=convert(varchar, H.ID)
            Left Join (
            Select CID,Count(*) As ReadCount From Office_ReadLog WITH(NOLOCK)
            Where DataTable='WEB_Resource' And ReadUserID=@UserID  
            Group By CID 
            ) R ON A.ResourceID=R.CID
            Where 
            A.ResourceID IN(
                Select RelateID 
                From Office_RelateUser A WITH(NOLOCK)
                Where  A.TableName='WEB_Resource' And 
                    (
                        A.TypeID=0
                        Or (A.TypeID=1 And A.CID=@UserID)
                        Or (A.TypeID=2 And A.CID IN(Select DepartmentID From System_Users WITH(NOLOCK) Where UserID=@UserID))
                        Or (A.TypeID=3 And A.CID IN(Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID=@UserID))
                       	Or (A.TypeID=8 And A.CID IN(Select GradeLevel From System_Users WITH(NOLOCK) Where UserID=@UserID))
                    )
                    Union  
                    Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK)
                    Where Not Exists(Select 1 From Office_RelateUser B WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )
            )
            And  A.ID =@ID
            Order By A.StartDate Desc,A.ID Desc ";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The user comes from SystemUsers.UserID here and is passed as a typed parameter,
            // unlike the session-based methods.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataSource.Query(ExcString, pl, dt);
            return dt;
        }


        /// <summary>
        /// 查找最大序号
        /// </summary>
        /// <returns></returns>
        public string getMaxShedule()
        {
            // Takes the largest existing linkurl value, or 0 when the table is empty. The add and
            // update methods use it as the LinkUrl when the caller passes an empty string.
            string excString = " SELECT ISNULL(MAX(linkurl),0) AS MaxShedule FROM " + this.TableName;

            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            // Returns the value as text, or null when dt has no rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0].ItemArray[0].ToString();
            }
            return null;
        }


        /// <summary>
        /// 按类型和来源查找记录
        /// </summary>
        /// <returns></returns>
        public DataTable juge(string typeId, string fromBy)
        {
            // Each filter is added only when its argument is not null, with single quotes doubled.
            // With both arguments null the whole table comes back.
            string excString = "SELECT * FROM " + this.TableName + "  WITH(NOLOCK)  WHERE 1=1";

            if (typeId != null)
            {
                excString += " AND typeId = '" + typeId.Replace("'", "''") + "' ";
            }
            if (fromBy != null)
            {
                excString += " AND fromBy = '" + fromBy.Replace("'", "''") + "' ";
            }
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }
        /// <summary>
        /// 查找所有记录的KindID对应名称字符串
        /// </summary>
        /// <param name="IDs">ID数组，用,组合</param>
        /// <returns></returns>
        public string QuerysKindNames(string IDs)
        {
            string memo = "";
            // Builds one string of titles wrapped in 《》 and separated by commas. It includes only
            // the requested resources whose kind has a non-empty PowerUsersID list that does not
            // contain the current user. When nothing matches, the variable keeps its initial empty
            // string.
            string excString = "DECLARE @KindName NVARCHAR(MAX)='' \n"
                             + " SELECT @KindName= CASE WHEN @KindName = '' THEN '《' + A.Title + '》' \n"
                             + "           ELSE @KindName + ',《' + A.Title + '》' END FROM WEB_Resource A  WITH(NOLOCK) \n"
                             + " LEFT JOIN WEB_ResourceKind B  WITH(NOLOCK) ON A.KindId=B.KindId \n"
                             + "   WHERE CHARINDEX('," + SystemUsers.UserID + ",',','+B.PowerUsersID+',') = 0 AND ISNULL(B.PowerUsersID,'')<>'' \n"
                             + "  AND A.ResourceID IN(" + SafeIdList(IDs) + ") \n"
                             + "  SELECT @KindName AS KindName \n";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            memo = "";
            if (dt.Rows.Count > 0)
            {
                // Returns the concatenated titles, or an empty string when dt has no rows.
                memo = dt.Rows[0]["KindName"].ToString();
            }
            return memo;
        }
        public override int findAll()
        {
            // Selects every row, newest start first, with formatted dates, the state label and the
            // expiry Status, and hands the text to submit with OperatorType.Other. The int result
            // is whatever submit returns.
            string excString = " SELECT *,CONVERT(VARCHAR(10),CreateDate,120) AS CDateTime,CONVERT(VARCHAR(10),StartDate,120) AS FStartData, \n"
            + " case when state=2 then '内网' when state=1 then '外网' when state=3 then '内、外网' end AS TypeName, \n"
            + " case When LimitDay=0 Then '正常' when  Convert(VARCHAR(10),DATEADD(day,LimitDay,StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
            + " FROM " + this.TableName + " Order By StartDate  Desc ";

            return submit(excString, OperatorType.Other);
        }
        public int findAvail()
        {
            // Keeps only items that have not expired (LimitDay 0 means no limit) and whose state
            // is 2 or 3, the two states labelled as intranet.
            string excString = " SELECT *,CONVERT(VARCHAR(10),CreateDate,120) AS CDateTime,CONVERT(VARCHAR(10),StartDate,120) AS FStartData, \n"
            + " case when state=2 then '内网' when state=1 then '外网' when state=3 then '内、外网' end AS TypeName \n"
            + " FROM " + this.TableName + " \n"
            + " where (LimitDay=0  or Convert(VARCHAR(10),DATEADD(day,LimitDay,StartDate),120)>=Convert(VARCHAR(10),getDate(),120) ) \n"
            + " and state in (2,3) \n"
            + " Order By StartDate  Desc ";

            return submit(excString, OperatorType.Other);
        }

        public DataTable queryKind()
        {
            // Lists top-level kinds only (Layer 1, Flag 2, Status 1), ordered by orderid and then
            // by the AncestorID plus KindID path.
            string excString = " Select * From WEB_ResourceKind  WITH(NOLOCK) Where Layer IN(1) And Flag IN (2) And Status=1 Order By orderid asc, AncestorID + KindID ";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        /// <summary>
        /// 管理统计
        /// </summary>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            // The indexer returns null both when the key is missing and when it maps to null. In
            // the second case Add throws ArgumentException on the duplicate key.
            if(ht["@UserID"] ==null)
                ht.Add("@UserID",SystemUsers.UserID);
            // Every Hashtable entry becomes a parameter of the Office_Resource_HomePage procedure,
            // whose result fills dt.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("Office_Resource_HomePage", pl, dt);
            return dt;
        }


        public DataTable QueryList(string Conditon)
        {
            string excString = "Select A.ID,A.TypeId,A.Title,A.TopPoint,A.KindID,A.FileID,A.ImgFileID,A.PublicDate,A.Hits,A.FromBy,A.Keywords,K.KindName\n" +
                 " From WEB_Resource A  WITH(NOLOCK) \n" +
                    " Left Join WEB_ResourceKind K  WITH(NOLOCK) On A.KindID=K.KindID \n" +
                    " Where 1=1\n";
            // Conditon is appended raw after "Where 1=1", so it must begin with AND or OR. Null
            // means no extra filter.
            if (Conditon != null)
                excString += Conditon;

            excString += " Order By A.TopPoint desc, A.PublicDate Desc,A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }
        public DataTable Query(string Conditon)
        {
            // Same query as QueryList, but returns every resource column instead of the fixed
            // list.
            string excString = "Select A.*,K.KindName\n" +
                 " From WEB_Resource A  WITH(NOLOCK) \n" +
                    " Left Join WEB_ResourceKind K  WITH(NOLOCK) On A.KindID=K.KindID \n" +
                    " Where 1=1\n";
            if (Conditon != null)
                excString += Conditon;

            excString += " Order By A.TopPoint desc, A.PublicDate Desc,A.ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        /// <summary>
        /// Builds the home-page feed. For each kind with Flag 2 it takes up to 10 visible, current
        /// items with state 2 or 3 from a kind whose Status is 1, then returns all of them ordered
        /// by TopPoint and ID.
        /// </summary>
        public DataTable queryIndex()
        {
            // The INSERT into #Resource has no column list, so the SELECT inside the loop must
            // produce exactly the columns of #Resource in the same order; adding a column means
            // changing both. Each pass deletes the kind it handled from #Kind, which is what ends
            // the WHILE loop. An item is current when it started on or before today and either
            // LimitDay is 0 or no more than LimitDay days have passed; with LimitDay 3, an item
            // started 3 days ago is kept and one started 4 days ago is not. Both temp tables are
            // dropped at the end.
            string excString = " \n"
                 + "Declare @UserID bigint \n"
                 + "Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n\n"
                 + "Create Table #Resource(\n"
                 + "	ID bigint,\n"
                 + "	ResourceID	bigint,\n"
                 + "	TypeID	int,\n"
                 + "	KindID	varchar(20),\n"
                 + "	Title	varchar(1000),\n"
                 + "	Keywords	varchar(1000),\n"
                 + "	LinkUrl	varchar(300),\n"
                 + "	Summary	text,\n"
                 + "	[Content]	text,\n"
                 + "	CreateBy	varchar(10),\n"
                 + "	TasterBy	varchar(10),\n"
                 + "	PublicDate	DateTime,\n"
                 + "	CreateDate	DateTime,\n"
                 + "	TasterDate	DateTime,\n"
                 + "	StartDate	DateTime,\n"
                 + "	LimitDay	int,\n"
                 + "	State	Char(2),\n"
                 + "	FromBy	varchar(200),\n"
                 + "	Hits	int,\n"
                 + "	FileID	bigint,\n"
                 + "	TopPoint	int,\n"
                 + "	ShowNewImage	int,\n"
                 + "	ReadCount	bigint,\n"
                 + "	KID	bigint,\n"
                 + "	KindName	varchar(300),\n"
                 + "	AncestorKindID	varchar(1000)\n)\n\n"

                 + "Select * Into #Kind From WEB_ResourceKind  WITH(NOLOCK) Where Flag IN (2) \n"
                 + "Declare @KID bigint, @KindID varchar(50)\n\n"
                 + "While exists(Select * From #Kind  )\n"
                 + "Begin \n"
                 + "	Select Top 1 @KID=ID,@KindID=KindID From #Kind Order by ID\t\n"
                 + "	Insert Into #Resource\n"
                 + "	Select TOP 10 \n"
                 + "	A.ID,A.ResourceID,A.TypeID,A.KindID,A.Title,A.Keywords,A.LinkUrl,\n"
                 + "	A.Summary,A.[Content],A.CreateBy,A.TasterBy,\n"
                 + "	A.PublicDate,A.CreateDate,A.TasterDate,A.StartDate,A.LimitDay,A.State,\n"
                 + "	A.FromBy,A.Hits,A.FileID,A.TopPoint,\n"
                 + @"case  when A.isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1  else 0 end as ShowNewImage,"
                 + "	IsNull(R.ReadCount,0) As ReadCount,\n"
                 + "	K.ID,K.KindName,K.AncestorID + K.KindID+'|' AncestorKindID  From WEB_Resource A WITH(NOLOCK) \n"
                 + "Left Join (\n"
                 + "	Select CID,Count(*) As ReadCount From Office_ReadLog WITH(NOLOCK) \n"
                 + "	Where DataTable='WEB_Resource' And ReadUserID=@UserID  \n"
                 + "	Group By CID \n"
                 + ") R ON A.ResourceID=R.CID\n"
                 + "Left Join WEB_ResourceKind K On A.KindID=K.KindID and K.Flag=2 \n"
                 + "Where \n"
                 + "A.ResourceID IN(\n"
                 + "	Select RelateID From Office_RelateUser A WITH(NOLOCK) \n"
                 + "	Where  A.TableName='WEB_Resource' And \n"
                 + "	(\n"
                 + "		A.TypeID=0\n"
                 + "		Or (A.TypeID=1 And A.CID=@UserID)\n"
                 + "		Or (A.TypeID=2 And A.CID IN(Select DepartmentID From System_Users  WITH(NOLOCK) Where UserID=@UserID))\n"
                 + "		Or (A.TypeID=3 And A.CID IN(Select RoleID From System_RoleUser  WITH(NOLOCK) Where UserID=@UserID))\n"
                 + "		Or (A.TypeID=8 And A.CID IN(Select GradeLevel From System_Users WITH(NOLOCK) Where UserID=@UserID))\n"
                 + "	) \n"
                 + "Union  \n"
                 + "Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK) \n"
                 + "	Where Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                 + ")\n"
                 + " And A.KindID = @KindID\n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0  And ( DateDiff(day,A.StartDate,getDate())<=A.LimitDay or A.LimitDay=0) \n"
                 + "And A.state In (2,3) And K.Status = 1 \n"
                 + "Order By A.StartDate Desc,A.ID Desc \n"
                 + "	Delete #Kind Where ID IN(@KID)\n"
                 + "End\n"
                 + "--Select * From WEB_ResourceKind  WITH(NOLOCK) Where Layer=1 Order By KindID\n"
                 + "Select * From #Resource Order By TopPoint Desc, ID Desc\n"
                 + "Drop Table #Kind\n"
                 + "Drop Table #Resource\n\n";
            // Only the final SELECT from #Resource produces rows; the inserts and deletes before
            // it return none.
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取滚动的新闻
        /// </summary>
        /// <returns></returns>
        public DataTable GetScroll()
        {
            // Uses the current user, leaves out items already read, and passes 3. Any isCommon
            // other than 1 takes the non-common path.
            return GetScroll(false, SystemUsers.UserID, 3);
        }

        /// <summary>
        /// 获取滚动的新闻
        /// </summary>
        /// <param name="includeReaded">是否包含已读信息</param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetScroll(bool includeReaded, long userID, int isCommon)
        {
            SystemParamValue spv = new SystemParamValue();
            // The system parameter value is compared with "1" to pick between the two non-common
            // group modes.
            bool isoa = spv.getParamValue("10000000", "203", 1).Equals("1");
            // type ends as 4 when isCommon is 1, as 1 when the parameter equals "1", and as 3
            // otherwise.
            int type = 3;
            if (isCommon == 1)
            {
                type = 4;
            }
            else
            {
                if (isoa)
                {
                    type = 1;
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Declare @UserID bigint");
            sb.AppendLine("Set @UserID=" + userID);
            // The default check requires the kind's GroupID to equal @GroupID exactly, so kinds
            // with no group are excluded. Cases 3 and 4 widen it to also accept an empty GroupID.
            string extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID)";
            sb.AppendLine("DECLARE @GroupID VARCHAR(100)");
            switch (type)
            {
                case 0://所有站点的都显示
                    sb.AppendLine("SELECT @GroupID = '' ");
                    break;
                case 1://指定站点
                    // A user without OwnerGroupID gets '-1'. A kind with no group becomes '' and
                    // does not equal '-1', so that user sees only kinds whose GroupID is actually
                    // '-1'.
                    sb.AppendLine("SELECT @GroupID=isnull(OwnerGroupID,'-1') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID ");
                    break;
                case 2://子站点
                    break;
                case 3://我的站点
                    // In this mode a user without OwnerGroupID gets '', and the widened check then
                    // accepts only kinds with no group.
                    sb.AppendLine("SELECT @GroupID=ISNULL(OwnerGroupID,'') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
                case 4:
                    string groupId = spv.getParamValue("10050503", "1");
                    // The group comes from a system parameter rather than from the user's own
                    // record. A null value becomes '' and single quotes are doubled.
                    sb.AppendLine("SELECT @GroupID='" + (groupId ?? "").Replace("'", "''") + "'");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
            }
            sb.AppendLine("SELECT *,");
            sb.AppendLine("     case  when isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1");
            sb.AppendLine("           else 0 end as ShowNewImage");
            sb.AppendLine("FROM WEB_Resource A  With(NOLOCK) ");
            sb.AppendLine("left join  WEB_ResourceKind B  With(NOLOCK)  On B.KindID=A.KindID ");
            sb.AppendLine("Where 1=1 ");
            sb.AppendLine("     and IsScroll=1 --滚动的");
            sb.AppendLine("     and DateDiff(dd,A.StartDate,getDate())>=0 ----今天以前生效时间的");
            sb.AppendLine("     and (A.LimitDay=0 or DateDiff(day,A.StartDate,getDate())<=A.LimitDay) ---有效天数内");
            // A ScrollDays of 0 or NULL means no scroll limit. Otherwise the item scrolls for that
            // many days after StartDate, counted in whole days.
            sb.AppendLine("     and (A.ScrollDays=0 or A.ScrollDays is null or DateDiff(day,A.StartDate,getDate())<=ISNULL(A.ScrollDays,0)) ---滚动天数内");
            sb.AppendLine("     And A.state In (2,3)--内网，内外网");
            // When read items are excluded, any read-log entry by this user removes the item,
            // whatever the count.
            if (!includeReaded)
            {
                sb.AppendLine("     and ResourceID Not in(select CID From Office_ReadLog  With(NOLOCK) where datatable='WEB_Resource' and   ReadUserID=@UserID)  ---未读过的");
            }
            sb.AppendLine("     and A.ResourceID IN ");
            sb.AppendLine("         (");
            sb.AppendLine("             Select RelateID From Office_RelateUser A  With(NOLOCK)  ");
            sb.AppendLine("             Where  A.TableName='WEB_Resource' And ");
            sb.AppendLine("               (");
            sb.AppendLine("                 A.TypeID=0");
            sb.AppendLine("                 Or (A.TypeID=1 And A.CID=@UserID)");
            sb.AppendLine("                 Or (A.TypeID=2 And A.CID IN(Select DepartmentID From System_Users  With(NOLOCK) Where UserID=@UserID))");
            sb.AppendLine("                 Or (A.TypeID=3 And A.CID IN(Select RoleID From System_RoleUser  With(NOLOCK) Where UserID=@UserID))");
            sb.AppendLine("                 Or (A.TypeID=8 And A.CID IN(Select GradeLevel From System_Users WITH(NOLOCK) Where UserID=@UserID))");
            sb.AppendLine("               )");
            sb.AppendLine("             Union ");
            sb.AppendLine("            Select ResourceID As RelateID From  WEB_Resource A  With(NOLOCK) \n\tWhere Not Exists(Select 1 From Office_RelateUser B  With(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )");
            sb.AppendLine("         )");
            // The group check is appended after the closing parenthesis of the visibility test, so
            // it applies to the outer query on WEB_Resource A and its kind B.
            sb.AppendLine(extendCheck);
            sb.AppendLine("Order By StartDate Desc ,a.ID Desc");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查找当前登录者今天内容
        /// </summary>
        public DataTable findByDay()
        {


            // Returns the top 8 items visible to the session user, started and within LimitDay, in
            // state 2 or 3, with a per-user ReadCount. Here LimitDay 0 is not treated as
            // unlimited, so such an item passes only on its StartDate day.
            string excString = "Declare @UserID bigint \n"
                 + "Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n"
                 + "Select TOP 8 A.* ,IsNull(R.ReadCount,0) As ReadCount  From WEB_Resource A WITH(NOLOCK) \n"
                 + "Left Join (\n"
                 + "	Select CID,Count(*) As ReadCount From Office_ReadLog WITH(NOLOCK) \n"
                 + "	Where DataTable='WEB_Resource' And ReadUserID=@UserID  \n"
                 + "	Group By CID \n"
                 + ") R ON A.ResourceID=R.CID\n"
                 + "Where \n"
                 + "A.ResourceID IN(\n"
                 + "	Select RelateID From Office_RelateUser A WITH(NOLOCK) \n"
                 + "	Where  A.TableName='WEB_Resource' And \n"
                 + "	(\n"
                 + "		A.TypeID=0\n"
                 + "		Or (A.TypeID=1 And A.CID=@UserID)\n"
                 + "		Or (A.TypeID=2 And Exists(Select 1 From System_Users U  WITH(NOLOCK) Where U.UserID=@UserID And U.DepartmentID=A.CID))\n"
                 + "		Or (A.TypeID=3 And  Exists(Select 1 From System_RoleUser RU  WITH(NOLOCK) Where RU.UserID=@UserID And RU.RoleID=A.CID))\n"
                 + "		Or (A.TypeID=8 And  Exists(Select 1 From System_Users ub  With(NOLOCK)  Where ub.UserID=@UserID And ub.GradeLevel=A.CID))\n"
                 + "	)\n"
                 + "Union  \n"
                 + "Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK) \n"
                 + "	Where Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                 + ")\n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0 And DateDiff(day,A.StartDate,getDate())<=A.LimitDay \n"
                 + "And A.state In (2,3)\n"
                 + "Order By A.TopPoint desc,A.StartDate Desc,A.ID Desc \n"
                 + " \n";

            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }


        /// <summary>
        /// 通过上级类别查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable query(int Top, string Condition, string OrderBy)
        {
            // Top above 0 adds TOP n; 0 or a negative value returns every row. HasImg is 1 when
            // any System_File row has the item's ImgFileID, otherwise 0. CommentCount counts
            // Office_Comment rows for the item's primary ID.
            string excString = "Declare @UserID bigint \n"
                 + "Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n"
                 + "Select " + (Top > 0 ? " top " + Top : "") + " A.* ,IsNull(R.ReadCount,0) As ReadCount,\n"
                 + "ISNULL((SELECT top 1 1 FROM System_File WHERE FileID = A.ImgFileID),0) AS HasImg,"
                 + "ISNULL((SELECT COUNT(*) FROM Office_Comment where TableName='WEB_Resource' AND CID=A.id),0) AS CommentCount,"
                 + @"case  when A.isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1  else 0 end as ShowNewImage,"
                 + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,"
                 + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                 + " case when A.state=2 then '内网'\n"
                 + "when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName,"
                 + "b.AncestorName, \n"
                 + " case When A.LimitDay=0 Then '正常'  when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                 + "From WEB_Resource A With(NOLOCK) \n"
                 + "Left Join (\n"
                 + "	Select CID,Count(*) As ReadCount,Max(ReadDate) as ReadDate From Office_ReadLog  With(NOLOCK) \n"
                 + "	Where DataTable='WEB_Resource' And ReadUserID=@UserID  \n"
                 + "	Group By CID \n"
                 + ") R ON A.ResourceID=R.CID\n"
                 + "Left Join WEB_ResourceKind B  With(NOLOCK) On B.KindID=A.KindID \n"
                 + "Where \n"
                 + " Exists(Select 1 From(\n"
                 + "	Select RelateID From Office_RelateUser A  With(NOLOCK) \n"
                 + "	Where  A.TableName='WEB_Resource' And \n"
                 + "	(\n"
                 + "		A.TypeID=0\n"
                 + "		Or (A.TypeID=1 And A.CID=@UserID)\n"
                 + "		Or (A.TypeID=2 And Exists(Select 1 From System_Users U  With(NOLOCK)  Where U.UserID=@UserID And U.DepartmentID=A.CID))\n"
                 + "		Or (A.TypeID=3 And  Exists(Select 1 From System_RoleUser RU  With(NOLOCK)  Where RU.UserID=@UserID And RU.RoleID=A.CID))\n"
                 + "		Or (A.TypeID=8 And  Exists(Select 1 From System_Users ub  With(NOLOCK)  Where ub.UserID=@UserID And ub.GradeLevel=A.CID))\n"
                 + "	)\n"
                 + "Union  \n"
                 + "Select ResourceID As RelateID From  WEB_Resource A  With(NOLOCK) \n"
                 + "	Where Not Exists(Select 1 From Office_RelateUser B  With(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                 + ") R1 Where R1.RelateID=A.ResourceID )\n";

            // Condition is inserted raw right after the closing parenthesis of the visibility
            // test, so it must start with AND or OR.
            if (Condition != null)
            {
                excString += Condition;
            }
            // B.Status=1 also drops items whose KindID has no matching kind, because the
            // left-joined Status is then NULL. The LimitDay test that follows is behind "--" in
            // the SQL text, so expired items are still returned and carry the expired Status
            // label.
            excString += " And B.Status=1 \n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0 -- And DateDiff(day,A.StartDate,getDate())<=A.LimitDay \n"
                 + "And A.state In (2,3)\n";
            // An empty or null OrderBy gives the default order: the Status label first, then
            // TopPoint, StartDate and ID, all descending. Any other value is used as the ORDER BY
            // text as is.
            if (string.IsNullOrEmpty(OrderBy))
            {
                excString += "Order By  Status desc,  A.TopPoint desc, A.StartDate Desc,A.ID Desc \n";

            }
            else
            {
                excString += "Order By " + OrderBy;
            }
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        /// <summary>
        /// 通过上级类别查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable query(string Condition)
        {
            // No TOP limit and the default ordering.
            return query(-1, Condition, "");
        }
        /// <summary>
        /// 通过上级类别查询
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="kindID"></param>
        /// <returns></returns>
        public DataTable query(string Condition, string kindID, int IsCommon)
        {
             // Same listing as query(int, string, string) without TOP, HasImg or CommentCount. It
             // adds an optional kind subtree and always applies the group check that also accepts
             // kinds with no group.
             StringBuilder initSql = new StringBuilder();
            string res = string.Empty;
            initSql.AppendLine("Declare @UserID bigint");
            initSql.AppendLine("Set @UserID=" + SystemUsers.UserID);
            initSql.AppendLine("DECLARE @GroupID VARCHAR(100)");
             if (IsCommon == 1)
             {
                 // The common mode takes the group from a system parameter, with single quotes
                 // doubled. Otherwise the user's OwnerGroupID is used, and NULL becomes ''.
                 res = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("10050503", "1"));
                 initSql.AppendLine("SELECT @GroupID = '" + (res ?? "").Replace("'", "''") + "'");
             }
             else
             {
                 initSql.AppendLine("SELECT @GroupID=OwnerGroupID FROM dbo.System_Users WHERE UserID=@UserID");
                 initSql.AppendLine("SELECT @GroupID = ISNULL(@GroupID,'')");
             }
             // The recursive CTE collects kindID and every kind beneath it through Parent. For
             // example, kind A with child A1 and grandchild A1x yields all three. The leading
             // semicolon ends the previous statement, as WITH requires, and the CTE is only in
             // scope for the SELECT that directly follows it, so no statement may be placed
             // between them.
             if (!string.IsNullOrEmpty(kindID))
             {
                 initSql.AppendLine(";WITH kind AS(");
                 initSql.AppendLine(" SELECT KindId FROM WEB_ResourceKind  WITH(NOLOCK) WHERE KindId='" + kindID.Replace("'", "''") + "'");
                 initSql.AppendLine(" UNION ALL");
                 initSql.AppendLine(" SELECT a.KindId FROM WEB_ResourceKind a WITH(NOLOCK) ");
                 initSql.AppendLine(" INNER JOIN kind b ON a.Parent=b.KindId");
                 initSql.AppendLine(")");
             }
             string excString = initSql.ToString() + "Select A.* ,IsNull(R.ReadCount,0) As ReadCount,\n"
                + @"case  when A.isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1  else 0 end as ShowNewImage,"
                + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,"
                + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                + " case when A.state=2 then '内网'\n"
                + "when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName,"
                + "b.AncestorName, \n"
                + " case When A.LimitDay=0 Then '正常' when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                + "From WEB_Resource A WITH(NOLOCK) \n"
                + "Left Join (\n"
                + "	Select CID,Count(*) As ReadCount,Max(ReadDate) as ReadDate From Office_ReadLog WITH(NOLOCK) \n"
                + "	Where DataTable='WEB_Resource' And ReadUserID=@UserID  \n"
                + "	Group By CID \n"
                + ") R ON A.ResourceID=R.CID\n"
                + "Left Join WEB_ResourceKind B  WITH(NOLOCK) On B.KindID=A.KindID \n";
                if (!string.IsNullOrEmpty(kindID))
                {
                     // The inner join keeps only items whose KindId is in the collected subtree.
                     excString += " INNER JOIN kind cc ON cc.KindId=a.KindId \n";
                }
            excString += "Where \n"
                + " Exists(Select 1 From(\n"
                + "\tSelect RelateID From Office_RelateUser A WITH(NOLOCK) \n"
                + "\tWhere A.TableName='WEB_Resource' And \n"
                + "\t(\n"
                + "\t\tA.TypeID=0\n"
                + "\t\tOr (A.TypeID=1 And A.CID=@UserID)\n"
                + "\t\tOr (A.TypeID=2 And Exists(Select 1 From System_Users U  WITH(NOLOCK) Where U.UserID=@UserID And U.DepartmentID=A.CID))\n"
                + "\t\tOr (A.TypeID=3 And  Exists(Select 1 From System_RoleUser RU  WITH(NOLOCK) Where RU.UserID=@UserID And RU.RoleID=A.CID))\n"
                + "\t\tOr (A.TypeID=8 And  Exists(Select 1 From System_Users ub  With(NOLOCK)  Where ub.UserID=@UserID And ub.GradeLevel=A.CID))\n"
                + "\t)\n"
                + "Union \n"
                + "Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK) \n"
                + "\tWhere Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                + ") R1 Where R1.RelateID=A.ResourceID )\n";
           

            if (Condition != null)
            {
                excString += Condition;
            }
            excString += " And B.Status=1 \n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0 And A.state In (2,3)\n";
            // A kind with no group always passes. A kind with a group passes only when it equals
            // @GroupID.
            excString += " AND ISNULL(B.GroupID,'') IN(@GroupID,'') \r\n";
            excString += " Order By  Status desc, A.TopPoint desc, A.StartDate Desc,A.ID Desc \n";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        public override ReturnCode find(string condition)
        {
            // Passing an empty kindID and type 0 means no kind subtree and no group check.
            return find(condition, "", 0);
        }

        /// <summary>
        /// Fills the base's dataSet with items from active kinds (B.Status=1), newest first after
        /// TopPoint. A non-empty kindID limits the result to that kind's subtree. A type above 0
        /// keeps kinds matching the user's OwnerGroupID or with no group.
        /// </summary>
        public ReturnCode find(string condition, string kindID, int type)
        {
            StringBuilder initSql = new StringBuilder();
            //相关站点
            
            
            if (type > 0)
            {
                // The group variable is declared only when type is above 0, and the matching
                // filter at the end is added under the same test, so the two must stay in step.
                initSql.AppendLine("DECLARE @GroupID VARCHAR(100)");
                initSql.AppendLine("SELECT @GroupID=OwnerGroupID FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=" + SystemUsers.UserID);
                initSql.AppendLine("SELECT @GroupID = ISNULL(@GroupID,'')");
            }
            if (!string.IsNullOrEmpty(kindID))
            {
                initSql.AppendLine(";WITH kind AS(");
                initSql.AppendLine(" SELECT KindId FROM WEB_ResourceKind  WITH(NOLOCK) WHERE KindId='" + kindID.Replace("'", "''") + "'");
                initSql.AppendLine(" UNION ALL");
                initSql.AppendLine(" SELECT a.KindId FROM WEB_ResourceKind a WITH(NOLOCK) ");
                initSql.AppendLine(" INNER JOIN kind b ON a.Parent=b.KindId");
                initSql.AppendLine(")");
            }
            string excString = initSql.ToString();
            excString = excString + " SELECT A.*,\n"
                 + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,\n"
                 + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                 + "U.UserName As CreateUserName,\n"
                 + " case when A.state=2 then '内网' when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, \n"
                 + " B.KindName,B.KindId,\n"
                 + " B.AncestorName,B.AncestorID, \n"
                 + " case When A.LimitDay=0 Then '正常' when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                 + " FROM " + this.TableName + " A  WITH(NOLOCK) \n"
                 + "Left Join System_Users U  WITH(NOLOCK) On A.CreateBy=U.UserID \n"
                 + "Left Join WEB_ResourceKind B  WITH(NOLOCK) On B.KindID=A.KindID \n";
            if (!string.IsNullOrEmpty(kindID))
            {
                excString += " INNER JOIN kind cc ON cc.KindId=a.KindId \n";
            }
            excString += "Where 1=1 And B.Status=1 \n";

            // condition is appended raw after the Status filter, so it must start with AND or OR.
            // Null or empty adds nothing.
            if (condition != null && !condition.Equals(""))
            {
                excString += condition;
            }
            if (type > 0)
            {
                excString += " AND ISNULL(b.GroupID,'') IN(@GroupID,'')";
            }
            excString += " Order By A.TopPoint desc,A.StartDate Desc ,A.ID Desc ";


            return DataSource.Query(excString, null, dataSet);
        }

        /// <summary>
        /// Same as find(condition, kindID, type), except that a type above 0 keeps only items whose
        /// creator is in the current user's department. A user without a department gives '', which
        /// then matches only creators whose DepartmentID is ''.
        /// </summary>
        public ReturnCode FindByDepartment(string condition, string kindID, int type)
        {
            StringBuilder initSql = new StringBuilder();
            //相关站点


            if (type > 0)
            {
                initSql.AppendLine("DECLARE @DepartmentID VARCHAR(100)");
                initSql.AppendLine("SELECT @DepartmentID=DepartmentID FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=" + SystemUsers.UserID);
                initSql.AppendLine("SELECT @DepartmentID = ISNULL(@DepartmentID,'')");
            }
            if (!string.IsNullOrEmpty(kindID))
            {
                initSql.AppendLine(";WITH kind AS(");
                initSql.AppendLine(" SELECT KindId FROM WEB_ResourceKind  WITH(NOLOCK) WHERE KindId='" + kindID.Replace("'", "''") + "'");
                initSql.AppendLine(" UNION ALL");
                initSql.AppendLine(" SELECT a.KindId FROM WEB_ResourceKind a WITH(NOLOCK) ");
                initSql.AppendLine(" INNER JOIN kind b ON a.Parent=b.KindId");
                initSql.AppendLine(")");
            }
            string excString = initSql.ToString();
            excString = excString + " SELECT A.*,\n"
                 + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,\n"
                 + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                 + "U.UserName As CreateUserName,\n"
                 + " case when A.state=2 then '内网' when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, \n"
                 + " B.KindName,B.KindId,\n"
                 + " B.AncestorName,B.AncestorID, \n"
                 + " case When A.LimitDay=0 Then '正常' when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                 + " FROM " + this.TableName + " A  WITH(NOLOCK) \n"
                 + "Left Join System_Users U  WITH(NOLOCK) On A.CreateBy=U.UserID \n"
                 + "Left Join WEB_ResourceKind B  WITH(NOLOCK) On B.KindID=A.KindID \n";
            if (!string.IsNullOrEmpty(kindID))
            {
                excString += " INNER JOIN kind cc ON cc.KindId=a.KindId \n";
            }
            excString += "Where 1=1 And B.Status=1 \n";

            if (condition != null && !condition.Equals(""))
            {
                excString += condition;
            }
            if (type > 0)
            {
                // U is the left-joined creator. An item whose CreateBy matches no user has a NULL
                // DepartmentID and fails this test.
                excString += " AND U.DepartmentID=@DepartmentID";
            }
            excString += " Order By A.TopPoint desc,A.StartDate Desc ,A.ID Desc ";


            return DataSource.Query(excString, null, dataSet);
        }

        /// <summary>
        /// 通过类别查询+招聘专业类别查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public ReturnCode find(string condition, string cateId)
        {
            // A non-empty cateId joins the distinct ResourceIDs of training classes that have a
            // term in that category, matched against the item's primary ID. This variant joins no
            // kind, so it applies no kind Status filter.
            string excString = " SELECT A.*,CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                + "U.UserName As CreateUserName,\n"
                + " case when A.state=2 then '内网' when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, \n"
                + " case When A.LimitDay=0 Then '正常' when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                + " FROM " + this.TableName + " A  WITH(NOLOCK) \n"
                + "Left Join System_Users U WITH(NOLOCK)  On A.CreateBy=U.UserID \n"
                + (!string.IsNullOrEmpty(cateId) ? "inner join (select distinct R.ResourceID from Register_TrainingClass R inner join Register_TrainingTerm RT on R.ID = RT.TrainingClassID where RT.TrainingCategoryID=" + SafeIdList(cateId) + ") T on T.ResourceID=A.ID" : "")
                + " Where 1=1 \n";
            if (condition != null && !condition.Equals(""))
            {
                excString += condition;
            }
            excString += " Order By A.StartDate Desc ,A.ID Desc ";


            return DataSource.Query(excString, null, dataSet);
        }

        //显示首页大图片新闻
        public DataTable GetHomePicNews()
        {
            // Takes up to five IsHomePic items and builds an image URL from ImgFileID. Joining
            // only the System_File row with the smallest ID for that FileID keeps one row per item
            // even when several files share it. An item with no file fails the IN test and is left
            // out.
            string excString = "select top 5 a.*,'OfficeManagement/SystemManager/system/imgShow.aspx?fileID='+cast(a.ImgFileID as varchar(100))  as ImgUrl from WEB_Resource a " +
                " left join System_File b  WITH(NOLOCK) on a.ImgFileID=b.FileID " +
                " where a.IsHomePic=1 and b.ID in (select MIN(ID) from System_File t  WITH(NOLOCK) where t.FileID=a.ImgFileID)";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        public DataTable GetMobileHomePicNews()
        {
            // Mobile variant: uses MobileImgFileID and IsMobileHomePic, applies the visibility
            // rule, the start date and LimitDay window, and a NewLastDays window where 0 means no
            // limit, then orders newest first.
            string excString = " Declare @UserID bigint \n"
                +" Set @UserID="+SystemUsers.UserID+" \n"
                + " select top 5 a.*,'OfficeManagement/SystemManager/system/imgShow.aspx?fileID='+cast(a.MobileImgFileID as varchar(100))  as ImgUrl from WEB_Resource a " +
                " left join System_File b  WITH(NOLOCK) on a.MobileImgFileID=b.FileID " +
                " where a.IsMobileHomePic=1 and b.ID in (select MIN(ID) from System_File t where t.FileID=a.MobileImgFileID) and DateDiff(dd,A.StartDate,getDate())>=0  and (A.LimitDay=0 or DateDiff(day,A.StartDate,getDate())<=A.LimitDay)   and (a.NewLastDays=0 or DateDiff(day,A.StartDate,getDate())<=A.NewLastDays)  and A.ResourceID IN "
                + "  (     Select RelateID From Office_RelateUser A   WITH(NOLOCK)      Where  A.TableName='WEB_Resource' And       (        A.TypeID=0        Or (A.TypeID=1 And A.CID= @UserID)        Or (A.TypeID=2 And A.CID IN(Select DepartmentID From System_Users  WITH(NOLOCK) Where UserID= @UserID))      Or (A.TypeID=3 And A.CID IN(Select RoleID From System_RoleUser  WITH(NOLOCK) Where UserID= @UserID)) "
                + "\t\tOr (A.TypeID=8 And A.CID IN(Select GradeLevel From System_Users WITH(NOLOCK) Where UserID=@UserID))\n"
                + "      )    Union    Select ResourceID As RelateID From  WEB_Resource A   WITH(NOLOCK)  Where Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )  )  "
                + " Order By StartDate Desc ,ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }


        /// <summary>
        /// Same group-mode selection and visibility rule as GetScroll, combined with the listing
        /// columns of query and restricted to IsHomePic items. Condition is appended before the
        /// group check, so it must start with AND or OR.
        /// </summary>
        public DataTable GetHomePicNews(int Top, string Condition, string OrderBy, long userID, int isCommon)
        {
            SystemParamValue spv = new SystemParamValue();
            bool isoa = spv.getParamValue("10000000", "203", 1).Equals("1");
            int type = 3;
            if (isCommon == 1)
            {
                type = 4;
            }
            else
            {
                if (isoa)
                {
                    type = 1;
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Declare @UserID bigint");
            sb.AppendLine("Set @UserID=" + userID);
            string extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID)";
            sb.AppendLine("DECLARE @GroupID VARCHAR(100)");
            switch (type)
            {
                case 0://所有站点的都显示
                    sb.AppendLine("SELECT @GroupID = '' ");
                    break;
                case 1://指定站点
                    sb.AppendLine("SELECT @GroupID=isnull(OwnerGroupID,'-1') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID ");
                    break;
                case 2://子站点
                    break;
                case 3://我的站点
                    sb.AppendLine("SELECT @GroupID=ISNULL(OwnerGroupID,'') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
                case 4:
                    string groupId = spv.getParamValue("10050503", "1");
                    sb.AppendLine("SELECT @GroupID='" + (groupId ?? "").Replace("'", "''") + "'");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
            }

            string excString = sb.ToString()+ " Select " + (Top > 0 ? " top " + Top : "") + " A.* ,\n"
                + @"case  when A.isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1  else 0 end as ShowNewImage,"
                + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,"
                + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                + " case when A.state=2 then '内网'\n"
                + "when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, \n"
                + " case When A.LimitDay=0 Then '正常'  when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                + "From WEB_Resource A WITH(NOLOCK) \n"
                + "Left Join WEB_ResourceKind B WITH(NOLOCK)  On B.KindID=A.KindID \n"
                + "Where \n"
                + " Exists(Select 1 From(\n"
                + "	Select RelateID From Office_RelateUser A WITH(NOLOCK) \n"
                + "	Where  A.TableName='WEB_Resource' And \n"
                + "	(\n"
                + "		A.TypeID=0\n"
                + "		Or (A.TypeID=1 And A.CID=@UserID)\n"
                + "		Or (A.TypeID=2 And Exists(Select 1 From System_Users U  WITH(NOLOCK) Where U.UserID=@UserID And U.DepartmentID=A.CID))\n"
                + "		Or (A.TypeID=3 And  Exists(Select 1 From System_RoleUser RU  WITH(NOLOCK) Where RU.UserID=@UserID And RU.RoleID=A.CID))\n"
                + "		Or (A.TypeID=8 And  Exists(Select 1 From System_Users ub  With(NOLOCK)  Where ub.UserID=@UserID And ub.GradeLevel=A.CID))\n"
                + "	)\n"
                + "Union  \n"
                + "Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK) \n"
                + "	Where Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                + ") R1 Where R1.RelateID=A.ResourceID )\n";
            if (Condition != null)
            {
                excString += Condition;
            }
            excString += extendCheck;
            excString += " And B.Status=1 \n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0 -- And DateDiff(day,A.StartDate,getDate())<=A.LimitDay \n"
                 + "And A.state In (2,3)\n" + " and a.IsHomePic=1  ";
            if (string.IsNullOrEmpty(OrderBy))
            {
                excString += "Order By A.TopPoint desc, A.StartDate Desc,A.ID Desc \n";
            }
            else
            {
                excString += "Order By " + OrderBy;
            }
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }


        /// <summary>
        /// Identical to the GetHomePicNews overload above, except that the final flag test keeps
        /// IsBar items.
        /// </summary>
        public DataTable GetBarNews(int Top, string Condition, string OrderBy, long userID, int isCommon)
        {
            SystemParamValue spv = new SystemParamValue();
            bool isoa = spv.getParamValue("10000000", "203", 1).Equals("1");
            int type = 3;
            if (isCommon == 1)
            {
                type = 4;
            }
            else
            {
                if (isoa)
                {
                    type = 1;
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Declare @UserID bigint");
            sb.AppendLine("Set @UserID=" + userID);
            string extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID)";
            sb.AppendLine("DECLARE @GroupID VARCHAR(100)");
            switch (type)
            {
                case 0://所有站点的都显示
                    sb.AppendLine("SELECT @GroupID = '' ");
                    break;
                case 1://指定站点
                    sb.AppendLine("SELECT @GroupID=isnull(OwnerGroupID,'-1') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID ");
                    break;
                case 2://子站点
                    break;
                case 3://我的站点
                    sb.AppendLine("SELECT @GroupID=ISNULL(OwnerGroupID,'') FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID=@UserID");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
                case 4:
                    string groupId = spv.getParamValue("10050503", "1");
                    sb.AppendLine("SELECT @GroupID='" + (groupId ?? "").Replace("'", "''") + "'");
                    extendCheck = "AND ISNULL(B.GroupID,'') IN(@GroupID,'')";
                    break;
            }

            string excString = sb.ToString() + " Select " + (Top > 0 ? " top " + Top : "") + " A.* ,\n"
                + @"case  when A.isNew=1 and Convert(VARCHAR(10),DATEADD(day,isnull(NewLastDays,0),StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then 1  else 0 end as ShowNewImage,"
                + "CONVERT(VARCHAR(10),A.CreateDate,120) AS CDateTime,"
                + "CONVERT(VARCHAR(10),A.StartDate,120) AS FStartData, \n"
                + " case when A.state=2 then '内网'\n"
                + "when A.state=1 then '外网' when A.state=3 then '内、外网' end AS TypeName, \n"
                + " case When A.LimitDay=0 Then '正常'  when Convert(VARCHAR(10),DATEADD(day,A.LimitDay,A.StartDate),120)>=Convert(VARCHAR(10),getDate(),120) then '正常' else '过期' end as Status \n"
                + "From WEB_Resource A WITH(NOLOCK) \n"
                + "Left Join WEB_ResourceKind B  WITH(NOLOCK) On B.KindID=A.KindID \n"
                + "Where \n"
                + " Exists(Select 1 From(\n"
                + "	Select RelateID From Office_RelateUser A WITH(NOLOCK) \n"
                + "	Where  A.TableName='WEB_Resource' And \n"
                + "	(\n"
                + "		A.TypeID=0\n"
                + "		Or (A.TypeID=1 And A.CID=@UserID)\n"
                + "		Or (A.TypeID=2 And Exists(Select 1 From System_Users U  WITH(NOLOCK) Where U.UserID=@UserID And U.DepartmentID=A.CID))\n"
                + "		Or (A.TypeID=3 And  Exists(Select 1 From System_RoleUser RU  WITH(NOLOCK) Where RU.UserID=@UserID And RU.RoleID=A.CID))\n"
                + "		Or (A.TypeID=8 And  Exists(Select 1 From System_Users ub  With(NOLOCK)  Where ub.UserID=@UserID And ub.GradeLevel=A.CID))\n"
                + "	)\n"
                + "Union  \n"
                + "Select ResourceID As RelateID From  WEB_Resource A  WITH(NOLOCK) \n"
                + "	Where Not Exists(Select 1 From Office_RelateUser B  WITH(NOLOCK) Where  B.TableName='WEB_Resource' And A.ResourceID=B.RelateID )\n"
                + ") R1 Where R1.RelateID=A.ResourceID )\n";
            if (Condition != null)
            {
                excString += Condition;
            }
            excString += extendCheck;
            excString += " And B.Status=1 \n"
                 + " And DateDiff(day,A.StartDate,getDate())>=0 -- And DateDiff(day,A.StartDate,getDate())<=A.LimitDay \n"
                 + "And A.state In (2,3)\n"
                 + " and a.IsBar=1  ";
            if (string.IsNullOrEmpty(OrderBy))
            {
                excString += "Order By A.TopPoint desc, A.StartDate Desc,A.ID Desc \n";
            }
            else
            {
                excString += "Order By " + OrderBy;
            }
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }


        /// <summary>
        /// 添加资源信息
        /// </summary>
        /// <returns></returns>
        public long @add(string typeId, string kindId, string keywords,
                    string title, string linkURL, string summary,
                    string content, string createBy, string startDate,
                    string limitDay, string state, string fromBy,
                    string hits, out long outFileId)
        {
            // The ResourceID is taken before the insert as the table maximum plus one; a maximum
            // of 41 gives 42.
            long resourceId = this.getMaxBusinessId() + 1;
            string shedule = getMaxShedule();
            // A fresh file id is reserved and stored with the row through @fileId.
            long fileId = new SystemFile().getFileId();
            outFileId = -1;
            base.Parameters.addParameter("@resourceId", PublicFuction.CNullToStr(resourceId));
            base.Parameters.addParameter("@typeId", typeId);
            base.Parameters.addParameter("@kindId", kindId);
            // Null optional arguments leave their parameter out of the insert entirely, while an
            // empty string is still sent.
            if (keywords != null)
            {
                base.Parameters.addParameter("@keywords", keywords);
            }
            base.Parameters.addParameter("@title", title);
            if (linkURL != null)
            {
                // An empty linkURL is replaced by the largest existing linkurl value from
                // getMaxShedule. A null linkURL leaves the column out.
                linkURL = (linkURL.Equals("")) ? shedule : linkURL;
                base.Parameters.addParameter("@linkURL", linkURL);
            }
            if (summary != null)
            {
                base.Parameters.addParameter("@summary", summary);
            }
            if (content != null)
            {
                base.Parameters.addParameter("@content", content);
            }
            base.Parameters.addParameter("@createBy", createBy);
            // The creation time is always the server's current time, converted by CDateToStr, not
            // supplied by the caller.
            base.Parameters.addParameter("@createDate", PublicFuction.CDateToStr(DateTime.Now));
            base.Parameters.addParameter("@startDate", startDate);
            base.Parameters.addParameter("@limitDay", limitDay);
            base.Parameters.addParameter("@state", state);
            if (fromBy != null)
            {
                base.Parameters.addParameter("@fromBy", fromBy);
            }
            base.Parameters.addParameter("@hits", hits);
            base.Parameters.addParameter("@fileId", PublicFuction.CNullToStr(fileId));

            long l = 0;
            l = submit(OperatorType.Add);
            // A value of 0 or more from submit is treated as success and replaced by the business
            // ResourceID.
            if (l >= 0)
            {
                outFileId = fileId;
                l = resourceId;
            }

            return l;
        }


        /// <summary>
        /// 添加资源信息
        /// </summary>
        /// <returns></returns>
        public long @add(string typeId, string kindId, string keywords,
                    string title, string createBy, string startDate,
                    string limitDay, string state, string fromBy,
                    string hits)
        {
            long resourceId = this.getMaxBusinessId() + 1;
            base.Parameters.addParameter("@resourceId", PublicFuction.CNullToStr(resourceId));
            base.Parameters.addParameter("@typeId", typeId);
            base.Parameters.addParameter("@kindId", kindId);
            if (keywords != null)
            {
                base.Parameters.addParameter("@keywords", keywords);
            }
            base.Parameters.addParameter("@title", title);
            base.Parameters.addParameter("@createBy", createBy);
            base.Parameters.addParameter("@createDate", PublicFuction.CDateToStr(DateTime.Now));
            base.Parameters.addParameter("@startDate", startDate);
            base.Parameters.addParameter("@limitDay", limitDay);
            base.Parameters.addParameter("@state", state);
            if (fromBy != null)
            {
                base.Parameters.addParameter("@fromBy", fromBy);
            }
            base.Parameters.addParameter("@hits", hits);

            long l = 0;
            l = submit(OperatorType.Add);
            if (l >= 0)
            {
                l = resourceId;
            }

            return l;
        }

        /// <summary>
        /// 通知删除
        /// </summary>
        public int delete(String id)
        {
            // Only numeric ids survive SafeIdList, and they are written into the condition on the
            // primary key id.
            base.Parameters.addConditions("AND", "id=" + SafeIdList(id));
            return submit(OperatorType.Delete);
        }
        /// <summary>
        /// 通知删除
        /// </summary>
        public int del(String ID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Delete Office_ReadLog Where DataTable='WEB_Resource' And CID IN(" + SafeIdList(ID) + ") \n");
            sb.Append("AND EXISTS(SELECT * FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindId=B.KindId \n");
            sb.Append("WHERE (CHARINDEX('," + SystemUsers.UserID.ToString() + ",',','+B.PowerUsersID+',') > 0 \n");
            sb.Append("OR ISNULL(B.PowerUsersID,'')='')  AND A.id=CID) \n");

            sb.Append("Delete Office_RelateUser Where TableName='WEB_Resource' And RelateID IN(" + SafeIdList(ID) + ") \n");
            sb.Append("AND EXISTS(SELECT * FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindId=B.KindId \n");
            sb.Append("WHERE (CHARINDEX('," + SystemUsers.UserID.ToString() + ",',','+B.PowerUsersID+',') > 0 \n");
            sb.Append("OR ISNULL(B.PowerUsersID,'')='')  AND A.id=RelateID) \n");
            // The count runs just before the final delete with the same filter, so DelRows is the
            // number of resource rows that delete removes.
            sb.Append("SELECT COUNT(*) AS DelRows FROM WEB_Resource Where ResourceID IN(" + SafeIdList(ID) + ") \n");
            sb.Append("AND EXISTS(SELECT 1 FROM WEB_ResourceKind A WHERE (CHARINDEX('," + SystemUsers.UserID.ToString());
            sb.Append(",',','+A.PowerUsersID+',') > 0 OR ISNULL(A.PowerUsersID,'')='') AND A.KindId = WEB_Resource.KindId) \n");
            sb.Append("Delete WEB_Resource Where ResourceID IN(" + SafeIdList(ID) + ") \n");
            sb.Append("AND EXISTS(SELECT 1 FROM WEB_ResourceKind A WHERE (CHARINDEX('," + SystemUsers.UserID.ToString());
            sb.Append(",',','+A.PowerUsersID+',') > 0 OR ISNULL(A.PowerUsersID,'')='') AND A.KindId = WEB_Resource.KindId) \n");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            int DelRows = 0;
            // Takes DelRows from the first result row, or 0 when dt has no rows.
            if (dt.Rows.Count > 0) DelRows = PublicFuction.CNullToInt(dt.Rows[0]["DelRows"]);
            return DelRows;
        }

        /// <summary>
        /// 通知更新
        /// </summary>
        public int update(String kindId, String keywords, String title, String linkURL, String summary,
            String content, String startDate, String limitDay, String state, String fromBy, String id)
        {
            //linkURLg赋值处理
            string shedule = getMaxShedule();
            base.Parameters.addParameter("@kindId", kindId);
            if (keywords != null)
            {
                base.Parameters.addParameter("@keywords", keywords);
            }
            base.Parameters.addParameter("@title", title);
            if (linkURL != null)
            {
                // An empty linkURL is replaced by the largest existing linkurl value, as in add.
                // getMaxShedule runs on every call, even when this value is not needed.
                linkURL = (linkURL.Equals("")) ? shedule : linkURL;
                base.Parameters.addParameter("@linkURL", linkURL);
            }
            if (summary != null)
            {
                base.Parameters.addParameter("@summary", summary);
            }
            if (content != null)
            {
                base.Parameters.addParameter("@content", content);
            }

            base.Parameters.addParameter("@startDate", startDate);
            base.Parameters.addParameter("@limitDay", limitDay);
            base.Parameters.addParameter("@state", state);
            if (fromBy != null)
            {
                base.Parameters.addParameter("@fromBy", fromBy);
            }
            base.Parameters.addConditions("AND", "id=" + SafeIdList(id));
            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 只保留数字ID，用,组合
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // A null input gives an empty string.
            if (ids == null)
            {
                return "";
            }
            List<string> list = new List<string>();
            foreach (string item in ids.Split(','))
            {
                long value;
                // Each comma-separated part is trimmed of spaces and single quotes and kept only
                // if it parses as a long. For example, " 3, '7',x,,12" becomes "3,7,12". Values
                // that overflow a long fail to parse and are dropped.
                if (long.TryParse(item.Trim().Trim('\''), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

        #region 自建平台权限
        /// <summary>
        /// 创建出题审核权限
        /// </summary>
        /// <param name="values"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public ReturnCode AddInfoReleasePermission(string values, long roleId)
        {
            // Inserts the role's TypeID 70 row, or updates its TypeValue if the row already
            // exists. RoleID and the values go in as typed parameters.
            StringBuilder sb = new StringBuilder();
            sb.Append("if not exists(select 1 from System_RoleSpecialValue where RoleID = @RoleID and TypeID = 70)\r\n");
            sb.Append("begin\r\n");
            sb.Append("insert into System_RoleSpecialValue(RoleID,TypeID,TypeValue)\r\n");
            sb.Append(" values(@RoleID,70,@Values)\r\n");
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("update System_RoleSpecialValue set TypeValue = @Values\r\n");
            sb.Append("where RoleID = @RoleID and TypeID = 70\r\n");
            sb.Append("end");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@RoleID", SqlDbType.BigInt, 1, roleId);
            // The VarChar size is the length of values but never below 20. A null values still
            // gets size 20.
            parameterList.addParameter("@Values", SqlDbType.VarChar, values == null ? 20 : Math.Max(values.Length, 20), values);

            return DataSource.Execute(sb.ToString(), parameterList);
        }

        /// <summary>
        /// 获取出题审核权限
        /// </summary>
        /// <returns></returns>
        public DataTable GetInfoReleasePermission(long roleId)
        {
            // roleId is a long, so string.Format writes only digits or a minus sign into the
            // query.
            string excString = string.Format("select * from System_RoleSpecialValue where TypeID = 70 and RoleID = {0}",roleId);
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据用户ID获取出题审核权限
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetInfoReleasePermissionByUserId(long userId)
        {
            string values = string.Empty;
            string finalValue = string.Empty;
            // Collects the TypeID 70 rows of every role the user holds.
            string excString = string.Format("select * from System_RoleSpecialValue where TypeID = 70 and RoleID in (select RoleID from System_RoleUser where UserID = {0})", userId);
            DataTable dt = new DataTable();
            DataSource.Query(excString, null, dt);
            if(dt!=null && dt.Rows.Count>0)
            {
                // Joins all non-empty TypeValue strings, each followed by a comma.
                for(int i = 0;i<dt.Rows.Count;i++)
                {
                    string tempValue = dt.Rows[i]["TypeValue"].ToString();
                    if(!string.IsNullOrEmpty(tempValue))
                    {
                        values = values + tempValue + ",";
                    }
                }
                if(!string.IsNullOrEmpty(values))
                {
                    // Splits the joined text again and keeps each non-empty entry once, in
                    // first-seen order. Role values "3,5" and "5,9" give the list 3, 5, 9.
                    string[] tempValues = values.Split(',');
                    List<string> list = new List<string>();
                    foreach (string item in tempValues)
                    {
                        if(!list.Contains(item) && !string.IsNullOrEmpty(item))
                        {
                            list.Add(item);
                        }
                    }
                    for(int i = 0;i<list.Count;i++)
                    {
                        finalValue = finalValue + list[i] + ",";
                    }
                    // Removes the trailing comma, so the example above returns "3,5,9". When dt
                    // has no rows, or every TypeValue is empty, the method returns an empty
                    // string.
                    finalValue = finalValue.Substring(0, finalValue.Length - 1);
                }
            }
            return finalValue;
        }
        #endregion
    }
}
