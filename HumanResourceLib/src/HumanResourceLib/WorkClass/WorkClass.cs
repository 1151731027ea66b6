/*
 * Reads and writes shift records in HR_WorkClass and in its link tables for posts,
 * apply-departments and per-user favourite shifts. Every method builds its own ParameterList and
 * DataTable and hands either SQL text or a stored-procedure name to DataSource. Most reads join
 * Get_UserDepartmentRightFather on the current user, taken from SystemUsers.UserID or from the
 * session's "UserID" entry, so users see only shifts in departments they have rights to. Paged
 * reads number the matching IDs into a table variable, count them, and return one page with that
 * total repeated on every row as ObteLixCount. Writes stamp the current user and time before
 * running. Deletes check two kinds of use first and log the removal in the same batch.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;


namespace HumanResourceLib.WorkClass
{
    /// <summary>
    /// Declares no fields, so no state is shared between calls and an instance can be created per
    /// request or reused.
    /// </summary>
    public class WorkClass
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkClass()
        {
        }


        public DataTable QueryUser(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator id_Enum = ht.GetEnumerator();
            while (id_Enum.MoveNext())
            {
                // Value.ToString() is called on every entry, so a null value in the Hashtable
                // throws NullReferenceException before the procedure runs.
                pl.addParameter(id_Enum.Key.ToString(), SqlDbType.VarChar, 6000, id_Enum.Value.ToString());
            }
            // Needs a live HttpContext with session state holding "UserID"; outside a web request,
            // or with that entry missing, this line throws.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new System.Data.DataTable();
            DataSource.RunProc("HR_WorkClass_QueryUser", pl, dt);
            return dt;
        }
        public DataTable QueryPlan(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            IDictionaryEnumerator id_Enum = ht.GetEnumerator();
            while (id_Enum.MoveNext())
            {
                pl.addParameter(id_Enum.Key.ToString(), SqlDbType.VarChar, 6000, id_Enum.Value.ToString());
            }
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new System.Data.DataTable();
            DataSource.RunProc("HR_WorkCheck_QueryPlan", pl, dt);
            return dt;
        }

            /// <summary>
        /// 加载班次记录
        /// </summary>
        public DataTable QueryWorkClass(string Condition)
        {
            // Condition is appended after "Where 1=1", so it must begin with a connective such as
            // " And ...", and an empty string returns every shift the rights function allows.
            // Because the join uses IsNull(A.DepartmentID,0), a shift with no department appears
            // only if the function returns a row with DepartmentID 0.
            string strSql = @"Select A.* From HR_WorkClass A WITH(NOLOCK)
 Inner Join Get_UserDepartmentRightFather(" + SystemUsers.UserID + @") DR On IsNull(A.DepartmentID,0)=DR.DepartmentID 
 Where 1=1 
" + Condition;
            // ORDER BY is appended after Condition, so Condition must not bring its own ORDER BY
            // clause.
            strSql += " Order By A.ClassID \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 加载班次记录（根据分页参数）
        /// </summary>
        public DataTable QueryWorkClass(int Page, int PageSize)
        {
            // Page is 1-based and both bounds are inclusive row numbers. For example, Page 3 with
            // PageSize 20 gives Begin 41 and End 60, while Page 0 gives Begin -19 and End 0, which
            // matches no row.
            int Begin = (Page - 1) * PageSize + 1;
            int End = Page * PageSize;
            // The batch numbers the permitted shifts by ClassID into @Temp, counts them into
            // @NS_Count, then returns only the rows numbered Begin..End with that count as
            // ObteLixCount. The total can only be read from a returned row, so a page past the end
            // yields no rows and no count.
            string strSql = @"
Declare @Temp Table(RowIndex int,ID bigint)
Insert Into @Temp(RowIndex,ID)
Select ROW_NUMBER() OVER(Order By A.ClassID) RowIndex,A.ID 
From HR_WorkClass A WITH(NOLOCK)
Inner Join Get_UserDepartmentRightFather(@UserID) DR On IsNull(A.DepartmentID,0)=DR.DepartmentID 
Declare @NS_Count int
Select @NS_Count=Count(*) From @Temp
Select 
@NS_Count As ObteLixCount, 
A.*,
D.AncestorName
From @Temp T
Left Join HR_WorkClass A WITH(NOLOCK) On T.ID=A.ID
Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID
Where T.RowIndex Between @Begin And @End
Order By T.RowIndex
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Begin", SqlDbType.BigInt, 0, Begin);
            pl.addParameter("@End", SqlDbType.BigInt, 0, End);
            DataTable dt = new DataTable();
            DataSource.Query(strSql,pl, dt);
            return dt;
        }

        /// <summary>
        /// 加载班次记录（根据分页参数和条件）
        /// </summary>
        public DataTable QueryWorkClass(string Condition, int Page, int PageSize)
        {
            // Uses the same 1-based arithmetic as the unconditioned overload: Page 2 with PageSize
            // 10 gives rows 11 to 20.
            int Begin = (Page - 1) * PageSize + 1;
            int End = Page * PageSize;
            string strSql = @"
                Declare @Temp Table(RowIndex int,ID bigint)
                Insert Into @Temp(RowIndex,ID)
                Select ROW_NUMBER() OVER(Order By A.ClassID) RowIndex,A.ID 
                From HR_WorkClass A WITH(NOLOCK)
                Inner Join Get_UserDepartmentRightFather(@UserID) DR On IsNull(A.DepartmentID,0)=DR.DepartmentID 
                Where 1=1 ";
            // Condition is added before numbering, so both ObteLixCount and the page reflect the
            // filter; it must start with " And". A null Condition passes this test, but C#
            // concatenates null as an empty string, so it behaves like "".
            if (Condition != "")
            {
                strSql += Condition;
            }
            // From here the batch matches the unconditioned overload: count, then join back to
            // HR_WorkClass and System_Department for the requested rows only.
            strSql += @" Declare @NS_Count int
                Select @NS_Count=Count(*) From @Temp
                Select 
                @NS_Count As ObteLixCount, 
                A.*,
                D.AncestorName
                From @Temp T
                Left Join HR_WorkClass A WITH(NOLOCK) On T.ID=A.ID
                Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID
                Where T.RowIndex Between @Begin And @End
                Order By T.RowIndex
                ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Begin", SqlDbType.BigInt, 0, Begin);
            pl.addParameter("@End", SqlDbType.BigInt, 0, End);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 加载常用班次记录（根据分页参数和条件）
        /// </summary>
        public DataTable QueryCommonWorkClass(string Condition, int Page, int PageSize)
        {
            // Same paging as QueryWorkClass(Condition, Page, PageSize), with Begin and End
            // computed the same way.
            int Begin = (Page - 1) * PageSize + 1;
            int End = Page * PageSize;
            // The extra inner join to HR_WorkClass_UserCommon keeps only shifts that the current
            // user has marked through AddCommon, so the count and the page cover favourites alone.
            string strSql = @"
                Declare @Temp Table(RowIndex int,ID bigint)
                Insert Into @Temp(RowIndex,ID)
                Select ROW_NUMBER() OVER(Order By A.ClassID) RowIndex,A.ID 
                From HR_WorkClass A WITH(NOLOCK)
                Inner Join Get_UserDepartmentRightFather(@UserID) DR On IsNull(A.DepartmentID,0)=DR.DepartmentID 
                Inner Join HR_WorkClass_UserCommon UC WITH(NOLOCK) ON A.ID=UC.ClassID AND UC.UserID=@UserID
                Where 1=1 ";
            if (Condition != "")
            {
                strSql += Condition;
            }
            strSql += @" Declare @NS_Count int
                Select @NS_Count=Count(*) From @Temp
                Select 
                @NS_Count As ObteLixCount, 
                A.*,
                D.AncestorName
                From @Temp T
                Left Join HR_WorkClass A WITH(NOLOCK) On T.ID=A.ID
                Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID
                Where T.RowIndex Between @Begin And @End
                Order By T.RowIndex
                ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Begin", SqlDbType.BigInt, 0, Begin);
            pl.addParameter("@End", SqlDbType.BigInt, 0, End);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }


        /// <summary>
        /// 根据ID获取班次
        /// </summary>
        public DataTable QueryWorkClassByID(string condition)
        {
            // Unlike QueryWorkClass(string), this method inserts " and " itself, so condition must
            // be a bare predicate such as "A.ID=5". No ORDER BY is applied, and the user ID is
            // placed into the text instead of being passed as a parameter.
            string strSql = @"Select A.*,D.AncestorName From HR_WorkClass A WITH(NOLOCK) 
 Inner Join Get_UserDepartmentRightFather(" + SystemUsers.UserID + @") DR On IsNull(A.DepartmentID,0)=DR.DepartmentID 
 Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID 
 Where  1 = 1 
 ";
            if (condition != "")
            {
                strSql += " and " + condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 根据用户ID获取班次ID和计划安排日期
        /// </summary>
        public DataTable Query(string UserID, DateTime BeginDate, DateTime EndDate)
        {
            // Returns HR_UserWorkClass schedule rows for a comma-separated list of user IDs with
            // WorkDate between the two dates inclusive. Each row carries the shift short name and
            // the updater's name. Only the yyyy-MM-dd part of each DateTime is written into the
            // SQL, so times of day are dropped.
            string strSql = "SELECT  \r\n a.*,\r\n b.ClassShortName,c.UserName UpdateUserName FROM  HR_UserWorkClass a WITH(NOLOCK) " +
                            " LEFT JOIN HR_WorkClass b WITH(NOLOCK) on a.ClassID = b.ID \r\n LEFT JOIN System_Users c WITH(NOLOCK) on a.UpdateUserID = c.UserID \r\n WHERE A.UserID IN(SELECT F1 FROM dbo.f_splitstr(@Users,',')) " +
                            "And A.WorkDate>='" + BeginDate.ToString("yyyy-MM-dd") + "'" +
                            " And A.WorkDate<='" + EndDate.ToString("yyyy-MM-dd") + "' ";
            ParameterList pl = new ParameterList();
            // An empty UserID is replaced by "-1" so f_splitstr always receives a non-empty list.
            pl.addParameter("@Users", SqlDbType.VarChar, 0, UserID.Length > 0 ? UserID : "-1");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }


        /// <summary>
        /// 添加班次
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {
            // Mutates the caller's Hashtable. Hashtable.Add throws ArgumentException on an
            // existing key, so the caller must not already supply CreateUserID, UpdateDate or
            // UpdateUserID.
            ht.Add("CreateUserID", SystemUsers.UserID);
            ht.Add("UpdateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("UpdateUserID", SystemUsers.UserID);
            // GetInsertSql receives every key still in ht, including PostID and ApplyDepartmentID
            // when present; its script is the start of the batch the statements below extend.
            string SqlContent = PublicFunction.GetInsertSql(ht, "HR_WorkClass");
            ParameterList pl = new ParameterList();
            // Post links are written only when PostID is present and non-empty. @ID is never added
            // to pl here, so this INSERT depends on the script from GetInsertSql defining @ID. A
            // list such as "3,7" produces two HR_WorkClass_Post rows.
            if (ht["PostID"] != null && ht["PostID"].ToString() != "")
            {
                SqlContent += @" INSERT INTO HR_WorkClass_Post(ClassID,PostID,CreateUserID,CreateDate) 
 Select @ID,F1,'" + SystemUsers.UserID + @"',GETDATE() FROM dbo.f_splitstr(@PostIDList,',') ";
                pl.addParameter("@PostIDList", SqlDbType.VarChar, 0, ht["PostID"].ToString());
            }
            // Works the same way as the post block, splitting the comma-separated
            // ApplyDepartmentID into one HR_WorkClass_ApplyDepartment row per element, with the
            // same reliance on @ID.
            if (ht["ApplyDepartmentID"] != null && ht["ApplyDepartmentID"].ToString() != "")
            {
                SqlContent += @" INSERT INTO HR_WorkClass_ApplyDepartment(ClassID,DepartmentID,CreateUserID,CreateDate) 
 Select @ID,F1,'" + SystemUsers.UserID + @"',GETDATE() FROM dbo.f_splitstr(@ApplyDepartmentIDList,',') ";
                pl.addParameter("@ApplyDepartmentIDList", SqlDbType.VarChar, 0, ht["ApplyDepartmentID"].ToString());
            }

            // The shift insert and both link inserts go to DataSource.Execute as one batch with
            // one parameter list.
            return DataSource.Execute(SqlContent, pl);
        }

        /// <summary>
        /// 编辑班次
        /// </summary>
        public ReturnCode Edit(Hashtable ht, Int64 ID)
        {
            // Adds the same audit keys as Add(Hashtable), with the same ArgumentException if the
            // caller already put them in ht.
            ht.Add("UpdateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("UpdateUserID", SystemUsers.UserID);
            string SqlContent = PublicFunction.GetUpdateSql(ht, "HR_WorkClass", ID);
            ParameterList pl = new ParameterList();
            // Only a missing key skips this block; Add also skips empty strings. The script
            // deletes links whose PostID is not in the new list, then inserts list entries not yet
            // linked. Links kept from before therefore keep their original CreateUserID and
            // CreateDate.
            if (ht["PostID"] != null)
            {
                SqlContent += @" DELETE FROM HR_WorkClass_Post 
 WHERE ClassID='" + ID + @"' AND PostID NOT IN(SELECT F1 FROM dbo.f_splitstr(@PostIDList,',')) 
 INSERT INTO HR_WorkClass_Post(ClassID,PostID,CreateUserID,CreateDate) 
 Select '" + ID + @"',F1,'" + SystemUsers.UserID + @"',GETDATE() FROM dbo.f_splitstr(@PostIDList,',') 
 WHERE F1 NOT IN(SELECT B.PostID FROM HR_WorkClass_Post B WITH(NOLOCK) WHERE F1=B.PostID AND B.ClassID='" + ID + "') \n";
                pl.addParameter("@PostIDList", SqlDbType.VarChar, 0, ht["PostID"].ToString());
            }
            // Syncs department links to ApplyDepartmentID in the same delete-then-insert-missing
            // way, and it too runs whenever the key exists.
            if (ht["ApplyDepartmentID"] != null)
            {
                SqlContent += @" DELETE FROM HR_WorkClass_ApplyDepartment 
 WHERE ClassID='" + ID + @"' AND DepartmentID NOT IN(SELECT F1 FROM dbo.f_splitstr(@ApplyDepartmentIDList,',')) 
 INSERT INTO HR_WorkClass_ApplyDepartment(ClassID,DepartmentID,CreateUserID,CreateDate) 
 Select '" + ID + @"',F1,'" + SystemUsers.UserID + @"',GETDATE() FROM dbo.f_splitstr(@ApplyDepartmentIDList,',') 
 WHERE F1 NOT IN(SELECT B.DepartmentID FROM HR_WorkClass_ApplyDepartment B WITH(NOLOCK) WHERE F1=B.DepartmentID AND B.ClassID='" + ID + "') \n";
                pl.addParameter("@ApplyDepartmentIDList", SqlDbType.VarChar, 0, ht["ApplyDepartmentID"].ToString());
            }
            // The update and both syncs run as a single batch.
            return DataSource.Execute(SqlContent, pl);
        }

        /// <summary>
        /// 添加班次
        /// </summary>
        public ReturnCode Add(string ClassID, string ClassName, string ClassShortName, 
                              string OnTime1, string OffTime1, string OnTime2, string OffTime2, 
                              string OnTime3, string OffTime3, string RestTime, string WorkCheckID, 
                              string Remark,string PostID)
        {

            // Inserts one shift from positional values, all sent as named parameters, and sets
            // UpdateUserID from the session. It does not set CreateUserID or DepartmentID, unlike
            // Add(Hashtable). Any exception is caught and its message is put in Summary, while
            // Code keeps whatever new ReturnCode() gave it, so callers should check Summary.
            ReturnCode r = new ReturnCode();
            try
            {
                // The tab characters inside the column and value lists are plain whitespace to SQL
                // Server.
                string Sql = "INSERT INTO HR_WorkClass (  \n" +
                             "ClassID,ClassName,ClassShortName,OnTime1,OffTime1,OnTime2\t,OffTime2,OnTime3\t,OffTime3,RestTime,WorkCheckID,PostID,UpdateDate,UpdateUserID,Remark"+
                             ")VALUES ( \n" +
                             "@ClassID,@ClassName,@ClassShortName,@OnTime1,@OffTime1" +
                             ",@OnTime2,@OffTime2,@OnTime3,@OffTime3," +
                             "@RestTime,@WorkCheckID,@PostID,getdate(),@UpdateUserID,@Remark)";
                 ParameterList pl = new ParameterList();
                 pl.addParameter("@ClassID", ClassID);
                 pl.addParameter("@ClassName", ClassName);
                 pl.addParameter("@ClassShortName", ClassShortName);
                 pl.addParameter("@OnTime1", OnTime1);
                 pl.addParameter("@OffTime1", OffTime1);
                 pl.addParameter("@OnTime2", OnTime2);
                 pl.addParameter("@OffTime2", OffTime2);
                 pl.addParameter("@OnTime3", OnTime3);
                 pl.addParameter("@OffTime3", OffTime3);
                 pl.addParameter("@RestTime", RestTime);
                 pl.addParameter("@WorkCheckID", WorkCheckID);
                 pl.addParameter("@PostID", PostID);
                 pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                 pl.addParameter("@Remark", Remark);
                 r = DataSource.Execute(Sql,pl);
            }
            catch (Exception e)
            {
                r.Summary = e.Message;
            }
            return r;
        }

        /// <summary>
        /// 删除班次
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            // ID is a comma-separated list of shift IDs. Any failure, including the two in-use
            // checks below, throws inside the try and ends in the catch, so nothing is logged or
            // deleted unless every check passes.
            ReturnCode r = new ReturnCode();
            try
            {
                string Sql = "";
                DataTable Dt = new DataTable();
                // Checks every ID against the comma lists in HR_CycWorkClass.CycClassID. A comma
                // is prefixed and ",item," is searched for, so an item matches only when a comma
                // follows it. For example, stored "5,12," becomes ",5,12," and matches item "12"
                // but not "2", while stored "5,12" does not match "12".
                foreach (string item in ID.Split(','))
                {
                    Sql = "SELECT CycClassName FROM HR_CycWorkClass WHERE ','+CycClassID LIKE '%,' + @Item + ',%' \n";
                    ParameterList itemPl = new ParameterList();
                    itemPl.addParameter("@Item", SqlDbType.VarChar, 0, item);
                    r = DataSource.Query(Sql, itemPl, Dt);
                    if (Dt.Rows.Count > 0)
                    {
                        DataRow dr = Dt.Rows[0];
                        r.Code = 0;
                        // The first cyclic shift found aborts the whole delete, and its name goes
                        // into the message.
                        throw new Exception(String.Format("当前选中班次已被倒班\"{0}\"使用，不能删除！", dr["CycClassName"].ToString()));
                    }
                }


               //查询班次使用状况
                Sql = @"Select Top 1 D.AncestorName,U.UserName From HR_UserWorkClass A WITH(NOLOCK) " +
                      @"Left Join System_Users U WITH(NOLOCK) " +
                      @" On A.UserID=U.UserID "+
                      @"Left Join System_Department D WITH(NOLOCK) " +
                      @" On U.DepartmentID=D.DepartmentID "+
                      @"Where " +
                      @" A.ClassID IN(SELECT F1 FROM dbo.f_splitstr(@ID,',')) \n";
                // Second check: if any HR_UserWorkClass row references any of the IDs, TOP 1
                // supplies one department path and user name for the error message.
                ParameterList usePl = new ParameterList();
                usePl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                DataSource.Query(Sql, usePl, Dt);

                if (Dt.Rows.Count > 0)
                {
                    DataRow dr = Dt.Rows[0];
                    throw new Exception(String.Format("班次已经被{0}->{1}使用，不能删除！", dr["AncestorName"].ToString(), dr["UserName"].ToString()));
                }
                //--插入日志记录sql语句
                Sql = " insert into System_OperationLog(UserID,Summary,IP,OperatorDate) SELECT  " + 
                    SystemUsers.UserID + ",'删除班次ID：'+ Convert(varchar(10), W.ID) + '，班次名称：'+ W.ClassName +'，部门名称：'+ isnull(D.DepartmentName,'所有部门') + "+
                    "'，部门ID：'+CONVERT(VARCHAR(10),isnull(W.DepartmentID,'0')), @IP,getdate() from HR_WorkClass W  \n "+
                    "  LEFT JOIN System_Department D ON D.DepartmentID=W.DepartmentID WHERE W.ID IN (SELECT F1 FROM dbo.f_splitstr(@ID,',')) \n ";

                // The log INSERT is placed before the DELETE in the same batch so it can still
                // read each shift's name and department. A shift with no department is logged with
                // the fixed text given there and department ID 0.
                Sql = Sql + "DELETE FROM HR_WorkClass WHERE ID IN (SELECT F1 FROM dbo.f_splitstr(@ID,','))";
                ParameterList delPl = new ParameterList();
                delPl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                // The client address comes from SystemUsers.UserHostAddress, and an empty string
                // is used when it is null.
                delPl.addParameter("@IP", SqlDbType.VarChar, 0, SystemUsers.UserHostAddress == null ? "" : SystemUsers.UserHostAddress.ToString());
                r = DataSource.Query(Sql, delPl, Dt);
            }
            catch (Exception E)
            {
                // Every caught failure returns Code -100, with the exception message, such as an
                // in-use message above, in Summary.
                r.Code = -100;
                r.Summary = E.Message;
            }
            return r;
        }

        /// <summary>
        /// 编辑班次
        /// </summary>
        public ReturnCode Edit(string ClassID, string ClassName, string ClassShortName, string OnTime1, string OffTime1, string OnTime2, string OffTime2, string OnTime3, string OffTime3, string RestTime, string WorkCheckID, string Remark,string PostID, string ID)
        {

            // Overwrites the editable columns of the row whose numeric ID matches, and stamps
            // UpdateDate and the session user. As in the positional Add, exceptions only fill
            // Summary and Code is left as constructed.
            ReturnCode r = new ReturnCode();
            try
            {
                string Sql = "UPDATE HR_WorkClass SET  \n" + 
                                                  "ClassID = @ClassID,ClassName = @ClassName,ClassShortName = " + 
                                                "@ClassShortName,OnTime1 = @OnTime1,OffTime1 = @OffTime1,OnTime2\t = @OnTime2" + 
                                                ",OffTime2 = @OffTime2,OnTime3\t = @OnTime3,OffTime3 = @OffTime3,RestTime = " + 
                                                "@RestTime,WorkCheckID = @WorkCheckID,PostID = @PostID,UpdateDate = getdate() ,UpdateUserID = @UpdateUserID" + 
                                                ",Remark  = @Remark\n FROM HR_WorkClass  WHERE ID = @ID";
                 ParameterList pl = new ParameterList();
                 pl.addParameter("@ClassID", ClassID);
                 pl.addParameter("@ClassName", ClassName);
                 pl.addParameter("@ClassShortName", ClassShortName);
                 pl.addParameter("@OnTime1", OnTime1);
                 pl.addParameter("@OffTime1", OffTime1);
                 pl.addParameter("@OnTime2", OnTime2);
                 pl.addParameter("@OffTime2", OffTime2);
                 pl.addParameter("@OnTime3", OnTime3);
                 pl.addParameter("@OffTime3", OffTime3);
                 pl.addParameter("@RestTime", RestTime);
                 pl.addParameter("@WorkCheckID", WorkCheckID);
                 pl.addParameter("@PostID", PostID);
                 pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                 pl.addParameter("@Remark", Remark);
                 pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                 r = DataSource.Execute(Sql,pl);
            }
            catch (Exception e)
            {
                r.Summary = e.Message;
            }
            return r;
        }
          #region --根据条件查询班次

        /// <summary>
        /// 根据条件查询班制文件
        /// </summary>
        public DataTable Query(string Condition)
        {

            // Unlike the other reads, this one applies no department-rights join. Condition must
            // start with " And", and the result is ordered by department OrderStr, then by newest
            // ID. Errors are caught into a local ReturnCode only, so callers get the table as it
            // stood and cannot tell a failure from no matches.
            DataTable dt = new DataTable();
            ReturnCode r = new ReturnCode();
            try
            {
                string strSql = "SELECT  \n" +
                                "a.*,\r\n" +
                                "b.WorkCheckName,c.UserName UpdateUserName,d.DepartmentName,d.AncestorName \n"+
                                " FROM  HR_WorkClass a WITH(NOLOCK)  \n" +
                                " LEFT JOIN HR_WorkCheckType b WITH(NOLOCK)  on a.WorkCheckID = b.ID \n" +
                                " LEFT JOIN System_Users c WITH(NOLOCK) on a.UpdateUserID = c.UserID \n" +
                                " LEFT JOIN System_Department d WITH(NOLOCK) on a.DepartmentID = d.DepartmentID \n" +
                                " WHERE 1=1 ";
                if (Condition != "") strSql += Condition;
                strSql += " \n ORDER BY d.OrderStr,a.ID DESC";

                r = DataSource.Query(strSql, null, dt);
            }
            catch (Exception f)
            {
                r.Summary = f.Message;
            }
            return dt;
        }
        /// <summary>
        /// Two rights sources apply here. Get_UserDepartmentRightFather limits visibility, and the
        /// inner join to F_GetUserDeparetmentRight keeps only shifts whose DepartmentID it returns,
        /// so a shift with a null DepartmentID never appears. IsEdit is 1 when that department ID
        /// is positive, or else when the current user created the shift, and 0 otherwise. Status
        /// shows the first label when IsDel is 1 and the second otherwise, with a null IsDel
        /// counted as 0.
        /// </summary>
        public DataTable QueryMyManage(string Condition)
        {
            string strSql = "SELECT  \n" +
                            "a.*,\r\n" +
                            "b.WorkCheckName,c.UserName UpdateUserName,su.UserName CreateUserName,d.DepartmentName,d.AncestorName, \r\n" +
                            "P.ParamValueName As CheckTypeName,\r\n" +
                            "Case When UDR.DepartmentID>0 Then 1 \r\n" +
                            "When A.CreateUserID="+SystemUsers.UserID+" Then 1 \r\n" +
                            "Else 0 End As IsEdit, \r\n" +
                            "Case When ISNULL(a.IsDel,0)=1 Then '停用' Else '正常' End As Status \n" +
                            " FROM  HR_WorkClass a WITH(NOLOCK)  \n" +
                            " Inner Join Get_UserDepartmentRightFather(" + SystemUsers.UserID + ") DR On IsNull(A.DepartmentID,0)=DR.DepartmentID \n" +
                            " LEFT JOIN HR_WorkCheckType b WITH(NOLOCK)  on a.WorkCheckID = b.ID \n" +
                            " LEFT JOIN System_ParamValue P WITH(NOLOCK)  on P.ParamTypeID='10401521' And IsNull(A.TypeID,0) = P.ParamValueID \n" +
                            " LEFT JOIN System_Users c WITH(NOLOCK)  on a.UpdateUserID = c.UserID \n" +
                            " LEFT JOIN System_Users su WITH(NOLOCK) on a.CreateUserID = su.UserID \n" +
                            " LEFT JOIN System_Department d WITH(NOLOCK)  on a.DepartmentID = d.DepartmentID \n"+
                            "inner Join F_GetUserDeparetmentRight('10401205'," + SystemUsers.UserID + ") UDR ON A.DepartmentID=UDR.DepartmentID  WHERE 1=1 ";
            // Condition is inserted after "WHERE 1=1" and before the ORDER BY, so it must start
            // with " And" and must not order by itself.
            if (Condition != "") strSql += Condition;
            strSql += " \n ORDER BY d.OrderStr,a.ID DESC";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion
        public DataTable QueryMyManage(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Dt = new DataTable();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_WorkClass_QueryMyManage", pl, Dt);
            return Dt;
        }


        /// <summary>
        /// Passes a null user list, which the three-argument overload turns into "-1".
        /// </summary>
        public DataTable QueryChanges(string BeginDate, string EndDate)
        {
            return QueryChanges(null, BeginDate, EndDate);
        }
        public DataTable QueryChanges(string Users, string BeginDate, string EndDate)
        {
            // Collects distinct HR_ChangeDetail rows with TypeId 3, a non-null NowDep and
            // ForceDate inside the inclusive range, one per user, department, post, business and
            // date. It adds user and cyclic-shift data, post and business names from
            // System_ParamValue, the department's own name and the name of the department that
            // HR_Department_View maps it to, then orders by user and date.
            string strSql = @"select t.UserID,U.UserName,t.DepartmentID,U.WorkDate,U.IsDifficulty,t.ForceDate,D.DepartmentName FDepartmentName,D.AncestorName,D2.DepartmentName, 
p.ParamValueName PostName,f.ParamValueName BusinessName,U.WorkClassID,B.CycClassName,t.PostID,t.BusinessID,ISNULL(W.WorkDay,0) as WorkDay,u.Children from 
(
Select Distinct UserId,NowDep DepartmentID,NowPost PostID,NowBusiness BusinessID,ForceDate 
from HR_ChangeDetail WITH(NOLOCK)  where UserID IN(SELECT F1 FROM dbo.f_splitstr(@Users,',')) And TypeId=3 and NowDep is not null and ForceDate>=@BeginDate And ForceDate<=@EndDate) t 
Left Join HR_WorkClassInfo W WITH(NOLOCK)  On t.UserId = W.UserID AND t.DepartmentID=W.DepartmentID
Left Join System_Users U WITH(NOLOCK)  On t.UserId = U.UserID 
Left Join HR_CycWorkClass B WITH(NOLOCK)  On U.WorkClassID=B.ID 
Left join System_ParamValue P on T.PostID = P.ParamValue and P.ParamTypeId='30' 
Left join system_paramvalue f on T.BusinessID = f.paramvalue and f.paramtypeid = '10400501' 
Left Join HR_Department_View DV On t.DepartmentID=DV.DepartmentID 
Left Join System_Department D WITH(NOLOCK)  On DV.DDepartmentID=D.DepartmentID 
Left Join System_Department D2 WITH(NOLOCK)  On t.DepartmentID=D2.DepartmentID 
Order By U.UserID,t.ForceDate Asc";
            ParameterList pl = new ParameterList();
            // An empty or null user list becomes "-1"; null dates become empty strings and are
            // compared against ForceDate as text parameters.
            pl.addParameter("@Users", SqlDbType.VarChar, 0, !string.IsNullOrEmpty(Users) ? Users : "-1");
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate ?? "");
            pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        public DataTable QueryChangesDep(string Users, string BeginDate, string EndDate)
        {
            // Same query as QueryChanges, plus a filter that keeps only changes where department
            // or business differs from the New values. Under SQL NULL rules, a row whose New value
            // is NULL passes only if the other comparison is true.
            string strSql = @"select t.UserID,U.UserName,t.DepartmentID,U.WorkDate,U.IsDifficulty,t.ForceDate,D.DepartmentName FDepartmentName,D.AncestorName,D2.DepartmentName, 
p.ParamValueName PostName,f.ParamValueName BusinessName,U.WorkClassID,B.CycClassName,t.PostID,t.BusinessID,ISNULL(W.WorkDay,0) as WorkDay,u.Children from 
(
Select Distinct UserId,NowDep DepartmentID,NowPost PostID,NowBusiness BusinessID,ForceDate 
from HR_ChangeDetail WITH(NOLOCK)  where UserID IN(SELECT F1 FROM dbo.f_splitstr(@Users,',')) And TypeId=3 and NowDep is not null" + " And ForceDate>=@BeginDate And ForceDate<=@EndDate" +
                     @" And (NowDep <> NewDep OR NowBusiness <> NewBusiness)) t 
Left Join HR_WorkClassInfo W WITH(NOLOCK)  On t.UserId = W.UserID AND t.DepartmentID=W.DepartmentID 
Left Join System_Users U WITH(NOLOCK)  On t.UserId = U.UserID 
Left Join HR_CycWorkClass B WITH(NOLOCK)  On U.WorkClassID=B.ID 
Left join System_ParamValue P on T.PostID = P.ParamValue and P.ParamTypeId='30' 
Left join system_paramvalue f on T.BusinessID = f.paramvalue and f.paramtypeid = '10400501' 
Left Join HR_Department_View DV On t.DepartmentID=DV.DepartmentID 
Left Join System_Department D WITH(NOLOCK)  On DV.DDepartmentID=D.DepartmentID 
Left Join System_Department D2 WITH(NOLOCK)  On t.DepartmentID=D2.DepartmentID 
Order By U.UserID,t.ForceDate Asc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Users", SqlDbType.VarChar, 0, !string.IsNullOrEmpty(Users) ? Users : "-1");
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate ?? "");
            pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 复制
        /// </summary>
        public ReturnCode Copy(string ID)
        {
            ReturnCode r = new ReturnCode();
            try
            {
                // Duplicates the single row with the given ID, appending "_复制" to ClassName and
                // setting the current user as creator with CreateTime set to now. Columns not
                // listed, such as IsDel, and the post and department link rows are not copied. An
                // ID that matches nothing inserts zero rows without an error.
                string Sql = "insert into HR_WorkClass(ClassID,ClassName,ClassShortName,OnTime1,OffTime1,OnTime2,OffTime2,OnTime3,OffTime3,RestTime,WorkCheckID,Remark,PostID,OnTime1Begin,OnTime1End,OffTime1Begin,OffTime1End,OnTime2Begin,OnTime2End,OffTime2Begin,OffTime2End,OnTime3Begin,OnTime3End,OffTime3Begin,OffTime3End,Express,Number,TypeID,DepartmentID,OnTime1Type,OffTime1Type,OnTime1BeginType,OnTime1EndType,OffTime1BeginType,OffTime1EndType,OnTime2Type,OffTime2Type,OnTime2BeginType,OnTime2EndType,OffTime2BeginType,OffTime2EndType,OnTime3Type,OffTime3Type,OnTime3BeginType,OnTime3EndType,OffTime3BeginType,OffTime3EndType,CreateUserID,CreateTime,LengthTime)" + 
                             " select ClassID,ClassName+'_复制',ClassShortName,OnTime1,OffTime1,OnTime2,OffTime2,OnTime3,OffTime3,RestTime,WorkCheckID,Remark,PostID,OnTime1Begin,OnTime1End,OffTime1Begin,OffTime1End,OnTime2Begin,OnTime2End,OffTime2Begin,OffTime2End,OnTime3Begin,OnTime3End,OffTime3Begin,OffTime3End,Express,Number,TypeID,DepartmentID,OnTime1Type,OffTime1Type,OnTime1BeginType,OnTime1EndType,OffTime1BeginType,OffTime1EndType,OnTime2Type,OffTime2Type,OnTime2BeginType,OnTime2EndType,OffTime2BeginType,OffTime2EndType,OnTime3Type,OffTime3Type,OnTime3BeginType,OnTime3EndType,OffTime3BeginType,OffTime3EndType,"
                             + SystemUsers.UserID + ",GETDATE(),LengthTime  from HR_WorkClass WITH(NOLOCK)   where ID=@ID";

                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                r = DataSource.Execute(Sql,pl);
            }
            catch (Exception E)
            {
                r.Code = -100;
                r.Summary = E.Message;
            }
            return r;
        }
        /// <summary>
        /// 设置状态
        /// </summary>
        public ReturnCode Status(string ID,string IsDel)
        {
            ReturnCode r = new ReturnCode();
            try
            {
                // Sets IsDel on every ID in the comma-separated list and stamps the updater. IsDel
                // is sent as text and converted by SQL Server, and QueryMyManage shows the value 1
                // as the stopped status.
                string Sql = "UPDATE HR_WorkClass SET IsDel=@IsDel,UpdateDate=GETDATE(),UpdateUserID='"+SystemUsers.UserID.ToString()+"' WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@ID,',')) ";
                ParameterList pl = new ParameterList();
                pl.addParameter("@IsDel", SqlDbType.VarChar, 0, IsDel ?? "");
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID ?? "");
                 r = DataSource.Execute(Sql,pl);
            }
            catch (Exception E)
            {
                r.Code = -100;
                r.Summary = E.Message;
            }
            return r;
        }



        public DataTable QueryCheckUsersDep(string Users,string ClassID)
        {
            // The recursive CTE starts from the shift's apply departments and adds every
            // descendant through FatherDepartmentID. It returns the names of listed users whose
            // department is outside that set. For example, if the shift applies to department 10,
            // and 11's father is 10 and 12's father is 11, users in 10, 11 or 12 pass and a user
            // in 20 is returned. With no apply departments at all, every listed user is returned.
            string strSql = @"WITH dep AS( 
SELECT DepartmentID FROM HR_WorkClass_ApplyDepartment WITH(NOLOCK)
WHERE ClassID=@ClassID
UNION ALL
SELECT CONVERT(VARCHAR(50),A.DepartmentID) AS DepartmentID
FROM dbo.System_Department A WITH(NOLOCK)
INNER JOIN dep B ON A.FatherDepartmentID=B.DepartmentID) 
SELECT A.UserName FROM dbo.System_Users A WITH(NOLOCK)
LEFT JOIN dep C ON A.DepartmentID=C.DepartmentID
WHERE UserID in(SELECT F1 FROM dbo.f_splitstr(@Users,',')) AND C.DepartmentID IS NULL
";
            // The recursive member converts to VARCHAR(50) because SQL Server requires its column
            // type to match the anchor's. Default recursion stops after 100 levels of nesting.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassID", SqlDbType.VarChar, 0, ClassID ?? "");
            pl.addParameter("@Users", SqlDbType.VarChar, 0, Users ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        public DataTable QueryCheckUsersPost(string Users, string ClassID)
        {
            // Returns the names of listed users whose Post has no HR_WorkClass_Post link for this
            // shift; if the shift has no post links, every listed user is returned.
            string strSql = @"SELECT A.UserName FROM dbo.System_Users A WITH(NOLOCK)
LEFT JOIN HR_WorkClass_Post B ON A.Post=B.PostID AND B.ClassID=@ClassID
WHERE A.UserID in(SELECT F1 FROM dbo.f_splitstr(@Users,',')) AND B.ID IS NULL
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClassID", SqlDbType.VarChar, 0, ClassID ?? "");
            pl.addParameter("@Users", SqlDbType.VarChar, 0, Users ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        #region 常用班次
        public DataTable QueryCommon(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Dt = new DataTable();
            pl.addParameter("@opUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataSource.RunProc("HR_WorkClassCommonQuery", pl, Dt);

            return Dt;
        }

        public ReturnCode AddCommon(string IDs)
        {
            // Adds the current user's favourite shifts. The left join against existing rows skips
            // IDs that are already favourites, so repeating a call adds nothing, but an ID
            // repeated within one list, such as "5,5", is not filtered by this check.
            string Sql = @"INSERT INTO HR_WorkClass_UserCommon(ClassID,UserID,CreateUserID,CreateDate) 
 SELECT F1,@UserID,@UserID,GETDATE() 
 FROM dbo.f_splitstr(@ID,',') 
 LEFT JOIN HR_WorkClass_UserCommon B ON F1=B.ClassID AND B.UserID=@UserID 
 WHERE B.ID IS NULL 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@ID", SqlDbType.VarChar, 0, IDs);
            return DataSource.Execute(Sql, pl);
        }
        public ReturnCode DelCommon(string IDs)
        {
            // Removes only the current user's favourite links for the listed IDs; IDs that are not
            // favourites are simply not matched.
            string Sql = @"DELETE FROM HR_WorkClass_UserCommon 
 WHERE ClassID IN(SELECT F1 FROM dbo.f_splitstr(@ID,',')) AND UserID=@UserID 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@ID", SqlDbType.VarChar, 0, IDs);
            return DataSource.Execute(Sql, pl);
        }
        #endregion
    }
}
