/*
 * Manages attendance devices and keeps a second, external attendance database in step with the
 * main one. The instance methods query, add, edit and delete device rows, per-device permission
 * rules and device-user assignments through the inherited DataSource, often adding caller-supplied
 * SQL condition text. The static sync section reads pending rows, picks them by a Flag column,
 * from one database and writes upserts into the other, then marks them done. ExecuteDataSet and
 * DataQuery handle the external side using ConnectionString. AutoRun drives a full pass in a fixed
 * order, collecting punch records first, then resetting rules, then uploading areas, devices,
 * users and user-area rights, then pulling firmware and biometric counts back. IsRunSync acts as a
 * database-held lock so that only one pass runs at a time.
 */
using System;
using System.Collections;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Log;
using Newtonsoft.Json.Linq;
using HumanResourceLib.HumanInfo;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// 考勤机管理
    /// </summary>
    public class App : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public App()
            : base("HR_WorkCheckApp")
        { }


        /// <summary>
        /// 查询安装信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryInstallation(string Condition)
        {
            // Condition is appended verbatim after "Where 1=1", so it must begin with its own "
            // And ..." clause; an empty or null Condition returns every installation row.
            // SyncMethod relies on this to filter by Status and LastMethodTime.
            string sql = @"Select A.* 
 From HR_WorkCheckInstallation A WITH(NOLOCK)
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable Query(string Condition)
        {
            // Each installation row gains display names: Status 1 maps to the enabled label and
            // any other value to the disabled label, and the two parameter-value joins look up the
            // names for Brands and DataType under fixed parameter types. The left joins keep a
            // device even when a lookup is missing.
            string sql = @"Select A.*,
                CASE WHEN A.Status=1 THEN '启用' ELSE '禁用' END AS StatusName, 
                P.ParamValueName BrandsName,
                Q.ParamValueName DataTypeName, 
                U.UserName ManageUserName,
                D.AncestorName As DepartmentName 
                From HR_WorkCheckInstallation A WITH(NOLOCK)
                Left Join System_ParamValue P On P.ParamTypeID='10401512' And A.Brands=P.ParamValue 
                Left Join System_ParamValue Q On Q.ParamTypeID='10401513' And A.DataType=Q.ParamValue 
                Left Join System_Users U WITH(NOLOCK) On A.ManageUserID=U.UserID 
                Left Join System_Department D WITH(NOLOCK) On A.DepartmentID=D.DepartmentID ";
            // Every user other than UserID 1 only sees devices whose department appears in that
            // user's System_UserDepartmentRight rows; the inner join drops all other devices.
            if (!COSystemLib.Ado.SystemUsers.UserID.Equals(1))
            {
                sql += " INNER JOIN dbo.System_UserDepartmentRight DR WITH(NOLOCK) ON A.DepartmentID=DR.DepartmentID AND DR.UserID=@UserID ";
            }
            // The WHERE clause has to follow the optional join, so it is added only after the join
            // decision has been made.
            sql += " Where 1=1 \n";

            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            // The caller's Condition comes before the ordering, so it must not contain its own
            // ORDER BY. Newest IDs come first.
            sql += " Order By A.ID  Desc \n";

            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            // The @UserID parameter is always supplied, even when UserID is 1 and the query text
            // never references it.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取设备列表
        /// 返回 ID,AppCode,AppName,DisplayName
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetAppList(long UserID)
        {
            // Lists only the devices whose ManageUserID equals the given user, in ascending ID
            // order, with the brand name resolved the same way as in Query.
            string sql = @"Select A.*,
P.ParamValueName BrandsName 
 From HR_WorkCheckInstallation A WITH(NOLOCK) 
Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='10401512' And A.Brands=P.ParamValue 
 Where 1=1 And A.ManageUserID=@UserID 
 Order By A.ID 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 新增考勤机
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Add(System.Collections.Hashtable ht, out long ID, out string AppCode)
        {
            // ID stays 0 when the insert batch returns no row.
            ID = 0;
            System.Collections.Hashtable htConfirm = new System.Collections.Hashtable();
            htConfirm.Add("{UserID}", ht["CreateUserID"] != null ? ht["CreateUserID"].ToString() : string.Empty);
            htConfirm.Add("{AppName}", ht["AppName"] != null ? ht["AppName"].ToString() : string.Empty);
            // The new device code comes from ConfirmRoleCode with every "&" removed. It is written
            // into the hashtable and also returned through the out parameter.
            AppCode = COSystemLib.Base.PublicFuction.ConfirmRoleCode("10401501", string.Empty, string.Empty, string.Empty).Replace("&", "");

            // Hashtable.Add throws ArgumentException if the caller's table already holds an
            // "AppCode" key, so callers must not supply one.
            ht.Add("AppCode", AppCode);
            // Every hashtable entry becomes a column of the generated insert. The trailing Select
            // returns @ID as a single-row result that supplies the new ID.
            string sql = PublicFunction.GetInsertSql(ht, "HR_WorkCheckInstallation");
            sql += @"
Select @ID ID";


            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = DataSource.Query(sql, null, dt);
            // The ID is taken from the first cell of the first row, if the batch returned one.
            if (dt.Rows.Count > 0)
                ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return code;
        }
        /// <summary>
        /// 新增考勤机
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddApp(System.Collections.Hashtable ht)
        {
            // A missing AppCode becomes an empty string, so the duplicate check then looks for an
            // empty code.
            string AppCode = ht["AppCode"] != null ? ht["AppCode"].ToString() : string.Empty;
            string sql = @" Declare @AppCode varchar(100) ";
            // Single quotes are doubled before the code is placed inside the quoted literal.
            sql += @" set @AppCode='" + AppCode.Replace("'", "''") + "' ";
            // The whole check-then-insert runs as one batch. A duplicate AppCode skips the insert
            // and returns a single row with ID -1.
            sql += @" if exists(select 1 from HR_WorkCheckInstallation WITH(NOLOCK) where AppCode=@AppCode)
                        begin
                            select -1 ID
                        end
                    else
                        begin ";
            sql += PublicFunction.GetInsertSql(ht, "HR_WorkCheckInstallation");
            sql += @" 
Select @ID ID end";


            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                string ID = dt.Rows[0]["ID"].ToString();
                // An ID below zero can only come from the duplicate branch, so it is turned into
                // error code -100 with the "serial number already exists" message. Otherwise the
                // code from Query is returned unchanged.
                if (PublicFuction.CNullToInt(ID) < 0)
                {
                    code.Code = -100;
                    code.Summary = "已存在该序列号的考勤机，不能再新增！";
                }
            }
            return code;
        }

        /// <summary>
        /// 修改考勤机
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Edit(System.Collections.Hashtable ht, long ID)
        {
            StringBuilder sbValue = new StringBuilder();
            // The update is wrapped in an explicit Begin and Commit Transaction inside the same
            // batch.
            string sql = @"Begin Transaction 
Update HR_WorkCheckInstallation Set ";
            System.Collections.IDictionaryEnumerator key = ht.GetEnumerator();
            while (key.MoveNext())
            {
                sbValue.Append("\n [" + key.Key.ToString() + "]=");
                // A value that is empty after trimming is written as SQL Null. Anything else
                // becomes an N'' Unicode literal with quotes doubled. A null hashtable value
                // throws when ToString is called.
                if (!key.Value.ToString().Trim().Equals(""))
                {
                    sbValue.Append("N'" + key.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            // The final character, the trailing comma after the last assignment, is cut off before
            // the WHERE clause on the numeric ID is added.
            if (!sbValue.ToString().Equals(""))
                sql += sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + " \n Where ID=" + ID + " \n";

            sql += @"Commit Transaction";
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 可删除考勤机
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool CanDelete(string ID)
        {
            // The ID is converted to a number before it is put into the SQL. A single matching
            // punch record is enough to block deletion.
            string sql = @"select top 1 1 from HR_WorkCheckRecord WITH(NOLOCK) where AppID=" + PublicFuction.CNullToInt64(ID);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// 删除考勤机
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Del(string ID)
        {
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();

            // Devices that have uploaded punch records are never deleted; the caller receives -100
            // instead.
            if (!CanDelete(ID))
            {
                code.Code = -100;
                code.Summary = "上传过考勤记录，不能删除考勤机信息！";
                return code;
            }

            long AppID = PublicFuction.CNullToInt64(ID);
            // The device row, its user assignments and its permission rules are removed in one
            // batch, all keyed by the same numeric ID.
            string sql = " delete from HR_WorkCheckInstallation Where ID =" + 
                AppID + " \n delete from HR_WorkCheckInstallationUser where AppID =" + 
                AppID + " \n delete from HR_WorkCheckInstallationMethod where AppID =" + 
                AppID + " \n";
            code = DataSource.Execute(sql, null);
            return code;
        }


        #region 考勤机权限

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryMethod(string Condition)
        {
            // TypeID selects how a rule's CID is read: 0 means everyone, 1 means a user ID and 2
            // means a department ID. CName is taken from whichever join matches the type, and any
            // other type shows the unknown label. Both joins use CID, so only the one matching
            // TypeID is meaningful.
            string sql = @"Select A.*,HW.AppName,
                CASE A.TypeID WHEN 0 THEN '所有人' WHEN 1 THEN '指定员工' WHEN 2 THEN '指定部门' ELSE '未知' END AS TypeName,
                CASE A.TypeID WHEN 0 THEN '所有人' WHEN 1 THEN U.UserName WHEN 2 THEN D.AncestorName ELSE '未知' END AS CName
                From HR_WorkCheckInstallationMethod A WITH(NOLOCK)
                Left Join System_Users U WITH(NOLOCK) On A.CID=U.UserID
                Left Join System_Department D WITH(NOLOCK) On A.CID=D.DepartmentID
                Left Join HR_WorkCheckInstallation HW WITH(NOLOCK) On A.AppID=HW.ID
                Where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order By A.ID \n";

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 设置考勤机权限策略
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SetMethod(Hashtable ht)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();

                System.Collections.IDictionaryEnumerator key = ht.GetEnumerator();
                while (key.MoveNext())
                {
                    // Hashtable keys are used verbatim as parameter names, so they must match the
                    // stored procedure's parameters. Every value is passed as VarChar of size
                    // 900000, whatever its type.
                    pl.addParameter(key.Key.ToString(), SqlDbType.VarChar, 900000, key.Value.ToString());
                }
                // Any exception while building or running the call is caught below and reported
                // only as -100 with the generic error text; the exception detail is not kept.
                code = DataSource.RunProc("HR_WorkCheckApp_SetMethod", pl);
                pl.clareParameters();

                return code;
            }
            catch
            {
                code.Code = -100;
                code.Summary = "异常出错！";
                return code;
            }
        }

        /// <summary>
        /// 删除考勤机权限策略
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode DelMethod(Hashtable ht)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = new ReturnCode();

            try
            {
                ParameterList pl = new ParameterList();

                System.Collections.IDictionaryEnumerator key = ht.GetEnumerator();
                while (key.MoveNext())
                {
                    pl.addParameter(key.Key.ToString(), SqlDbType.VarChar, 900000, key.Value.ToString());
                }
                code = DataSource.RunProc("HR_WorkCheckApp_DelMethod", pl);
                pl.clareParameters();

                return code;
            }
            catch
            {
                code.Code = -100;
                code.Summary = "异常出错！";
                return code;
            }
        }

        /// <summary>
        /// 重置考勤机权限策略
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode ResetMethod(Hashtable ht)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = new ReturnCode();

            try
            {
                // Unlike SetMethod and DelMethod, the parameters here are built by Hashtable2Pl.
                // SyncMethod calls this with only @AppID.
                ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                code = DataSource.RunProc("HR_WorkCheckApp_ResetMethod", pl);
                pl.clareParameters();
                return code;
            }
            catch
            {
                code.Code = -100;
                code.Summary = "异常出错！";
                return code;
            }
        }

        /// <summary>
        /// 获取设备中的用户总数
        /// </summary>
        /// <param name="AppID"></param>
        /// <returns></returns>
        public long GetAppUserCount(long AppID)
        {
            // The filters on U turn the left join into an inner join in effect: an assignment is
            // counted only if its user exists with IsDifficulty 1 or 2 and a non-empty
            // certificateName.
            string sql = @"Select Count(1) Count 
 From HR_WorkCheckInstallationUser A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 Where A.AppID=@AppID  And U.IsDifficulty IN(1,2)  And U.certificateName<>''
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                return 0;
        }

        /// <summary>
        /// 返回要同步的设备用户和考勤机信息
        /// </summary>
        /// <param name="AppID"></param>
        /// <returns></returns>
        public DataTable SyncUser(long AppID, int Top)
        {
            // With Top at 0 or below, no limit is applied. Only assignments not yet synced
            // (IsSync=0) are returned, using the same user filters as GetAppUserCount, and
            // certificateName is exposed as UserCode.
            string sql = "Select " + (Top > 0 ? " Top " + Top : string.Empty) + @" A.*,U.certificateName UserCode,U.UserName,D.DepartmentName,D.AncestorName 
 From HR_WorkCheckInstallationUser A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) ON U.DepartmentID = D.DepartmentID 
 Where A.AppID=@AppID And A.IsSync=0 And U.IsDifficulty IN(1,2)  And U.certificateName<>''
"; ;
            ParameterList pl = new ParameterList();
            pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询考勤机
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryMethodUser(string Condition)
        {
            // The g join supplies only SalaryLevel ordering and no output columns.
            string sql = @"Select A.*,U.certificateName UserCode,U.UserName,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName, 
f.ParamValueName As BusinessName,A.SyncTime As SyncDate,B.AppName, CASE WHEN A.IsSync =1 THEN '已同步' ELSE '未同步' END SyncName,U.FingerCounts,U.FaceCounts,U.LastGetDate 
 From HR_WorkCheckInstallationUser A WITH(NOLOCK) 
 Left Join HR_WorkCheckInstallation B WITH(NOLOCK) On A.AppID=B.ID 
 Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 LEFT JOIN System_Department D WITH(NOLOCK) ON U.DepartmentID = D.DepartmentID 
 Left join System_ParamValue P WITH(NOLOCK) on U.Post = P.ParamValue and P.ParamTypeId='30' 
 left join system_paramvalue f WITH(NOLOCK) on u.Business = f.paramvalue and f.paramtypeid = '10400501' 
 left join system_paramvalue g WITH(NOLOCK) on u.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            //按员工排序方式，依次按员工编码、部门、职位、雇员类型、薪酬级别、入职日期排序
            if (HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1)
            {
                sql += "  ORDER BY U.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,U.workDate";
            }
            else
            {
                sql += "  ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,U.OrderID,U.workDate";
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public System.Data.DataTable QueryMethodUser(string Condition,int PageSize,int PageIndex)
        {
            // The paged variant passes the column list, the FROM clause, the ordering and
            // Condition separately to Query_Page instead of building one statement, so its
            // ordering has to match the unpaged overload by hand.
            string strZY = @"A.*,U.certificateName UserCode,U.UserName,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName, 
f.ParamValueName As BusinessName,A.SyncTime As SyncDate,B.AppName, CASE WHEN A.IsSync =1 THEN '已同步' ELSE '未同步' END SyncName,U.FingerCounts,U.FaceCounts,U.LastGetDate ";

            string strF = @" HR_WorkCheckInstallationUser A WITH(NOLOCK) 
 Left Join HR_WorkCheckInstallation B WITH(NOLOCK) On A.AppID=B.ID 
 Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 LEFT JOIN System_Department D WITH(NOLOCK) ON U.DepartmentID = D.DepartmentID 
 Left join System_ParamValue P WITH(NOLOCK) on U.Post = P.ParamValue and P.ParamTypeId='30' 
 left join system_paramvalue f WITH(NOLOCK) on u.Business = f.paramvalue and f.paramtypeid = '10400501' 
 left join system_paramvalue g WITH(NOLOCK) on u.SalaryLevel = g.paramvalue and g.paramtypeid = '27'";

            string OrderByStr = "";
            if (HumanResourceLib.HumanInfo.FindUsers.OrderByType == 1)
            {
                OrderByStr += "U.OrderID,d.OrderStr,P.OrderId,f.OrderID,g.OrderID,U.workDate";
            }
            else
            {
                OrderByStr += "d.OrderStr,P.OrderId,f.OrderID,g.OrderID,U.OrderID,U.workDate";
            }


            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query_Page(strF, strZY, OrderByStr, Condition, PageSize, PageIndex, 0, out dt);
            return dt;
        }
        #endregion

        #region 数据批量上传/下载
        /// <summary>
        /// 拼中控临时表
        /// </summary>
        /// <param name="AppIDs"></param>
        /// <returns></returns>
        public static ReturnCode Sync_CreateData(string AppIDs)
        {
            // AutoRun and DoSync pass an empty AppIDs, so @CID is then an empty string. The
            // current user is always passed as @UserID.
            Hashtable ht = new Hashtable();
            ht.Add("@CID", AppIDs);
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            ReturnCode code = DataSource.RunProc("HR_Workcheck_DoSync", pl);
            pl.clareParameters();
            return code;
        }

        /// <summary>
        /// 上传区域
        /// </summary>
        /// <returns></returns>
        public static ReturnCode SyncAreaAll()
        {
            ReturnCode code;
            System.Data.DataTable dt = new System.Data.DataTable();
            // A row is picked if it is still pending (Flag=0) or was touched within the last hour.
            // Rows already flagged but recent are therefore sent again on each run within that
            // hour.
            string sql = "SELECT * FROM HR_WorkCheckAreaToZK WITH(NOLOCK) Where Flag=0 OR OperationTime>='";
            DateTime dtNow = DateTime.Now;
            // The cutoff is formatted to the minute. A run at 10:37 re-sends rows whose
            // OperationTime is at or after 09:37.
            dtNow = dtNow.AddHours(-1);//只取1小时时间

            code = DataSource.Query(sql + dtNow.ToString("yyyy-MM-dd HH:mm") + "' ", null, dt);
            if (dt == null || dt.Rows.Count == 0)
            {
                code.Code = ReturnCode.Success;
                code.Summary = "没有需要同步的区域";
                return code;
            }
            StringBuilder sbAppValue = new StringBuilder();
            string ID, AreaID, AreaName, FatherAreaID, Status;

            // Each area is sent in its own batch to the external database, so a failure affects
            // only that row. The returned code is that of the last row processed.
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ID = dt.Rows[i]["ID"].ToString();
                AreaID = SqlText(dt.Rows[i]["AreaID"].ToString());
                AreaName = SqlText(dt.Rows[i]["AreaName"].ToString());
                FatherAreaID = SqlText(dt.Rows[i]["FatherAreaID"].ToString());
                Status = SqlText(dt.Rows[i]["Status"].ToString());

                //更新区域表
                sbAppValue.Append("if not exists(select 1 from HR_WorkCheckArea WITH(NOLOCK) where AreaID='" + AreaID + "') ");
                sbAppValue.Append("insert into HR_WorkCheckArea(AreaID,AreaName,FatherAreaID,[Status],OperationTime,Flag) ");
                sbAppValue.Append("values('" + AreaID + "','" + AreaName + "','" + FatherAreaID + "','" + Status + "',GETDATE(),0) ");
                sbAppValue.Append("else ");
                sbAppValue.Append("update HR_WorkCheckArea set AreaName='" + AreaName + "',FatherAreaID='" + FatherAreaID + "',Status='" + Status + "', ");
                sbAppValue.Append(" OperationTime=GETDATE(), Flag=0 ");
                sbAppValue.Append("where AreaID='" + AreaID + "' \n");

                //同时更新部门表
                sbAppValue.Append("if not exists(select 1 from System_Department WITH(NOLOCK) where DepartmentID='" + AreaID + "') ");
                sbAppValue.Append("insert into System_Department(DepartmentID,DepartmentName,FatherDepartmentID,[Status],OperationTime,Flag) ");
                sbAppValue.Append("values('" + AreaID + "','" + AreaName + "','" + FatherAreaID + "','" + Status + "',GETDATE(),0) ");
                sbAppValue.Append("else ");
                sbAppValue.Append("update System_Department set DepartmentName='" + AreaName + "',FatherDepartmentID='" + FatherAreaID + "',Status='" + Status + "', ");
                sbAppValue.Append(" OperationTime=GETDATE(), Flag=0 ");
                sbAppValue.Append("where DepartmentID='" + AreaID + "' \n");

                // The same area is upserted both as an area and as a department row on the
                // external side, with AreaID used as DepartmentID and FatherAreaID as
                // FatherDepartmentID, so the two trees stay aligned.
                code = ExecuteDataSet(sbAppValue.ToString());
                // The local queue row is marked only when the external batch succeeded; failed
                // rows keep Flag=0 and are retried on the next pass.
                if (code.Code > 0)
                    code = DataSource.Execute(string.Format("UPDATE HR_WorkCheckAreaToZK SET Flag=1,LastSyncTime=GetDate() WHERE Flag=0 and ID = {0}", ID), null);
                sbAppValue.Length = 0;
            }
            dt.Clear();
            return code;
        }

        /// <summary>
        /// 上传设备表
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Sync_1_Installation()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // Only pending devices (Flag=0) are read from the local queue table. With none, the
            // query's own code is returned.
            ReturnCode code = DataSource.Query("SELECT * FROM HR_WorkCheckInstallationToZK WITH(NOLOCK) WHERE Flag = 0", null, dt);
            if (dt == null | dt.Rows.Count <= 0) return code;

            StringBuilder sbInstallValue = new StringBuilder();
            // Holds the last SN whose local SyncTime was already stamped, so repeated rows for the
            // same device stamp it only once in a row.
            string AppCode = "";//用于记录上一个已更新同步时间的设备序列号
            string ID, SN, AppName, AreaID, Status;

            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ID = dt.Rows[i]["ID"].ToString();
                SN = SqlText(dt.Rows[i]["SN"].ToString());
                AppName = SqlText(dt.Rows[i]["AppName"].ToString());
                AreaID = SqlText(dt.Rows[i]["AreaID"].ToString());
                Status = SqlText(dt.Rows[i]["Status"].ToString());

                //更新设备表
                sbInstallValue.Append("IF NOT Exists(Select 1 From HR_WorkCheckInstallation WITH(NOLOCK) where SN='" + SN + "') ");
                sbInstallValue.Append("insert into HR_WorkCheckInstallation(SN,AppName,AreaID,[Status],OperationTime,Flag) ");
                sbInstallValue.Append("values('" + SN + "','" + AppName + "','" + AreaID + "','" + Status + "',GETDATE(),0) ");
                sbInstallValue.Append("else ");
                sbInstallValue.Append("Update HR_WorkCheckInstallation Set AppName='" + AppName + "',AreaID='" +
                    AreaID + "',Status='" + Status + "', ");
                sbInstallValue.Append(" OperationTime=GETDATE(), Flag=0 ");
                sbInstallValue.Append("where SN='" + SN + "' \n");

                // Rows for one SN stamp SyncTime only once when they are adjacent. If rows for
                // different devices alternate, each change stamps again.
                if (AppCode != SN)//记录SyncTime
                {
                    code = DataSource.Execute(string.Format(@"Update HR_WorkCheckInstallation set SyncTime=GetDate() Where AppCode= '{0}' ",
                        SN), null);
                    AppCode = SN;
                }

                // The device is upserted on the external side by SN. Only on success is the local
                // queue row marked Flag=1, so failures stay queued.
                code = ExecuteDataSet(sbInstallValue.ToString());
                if (code.Code > 0)
                    code = DataSource.Execute(string.Format("UPDATE HR_WorkCheckInstallationToZK SET Flag=1 WHERE Flag=0 And ID ={0}", ID.ToString()), null);
                sbInstallValue.Length = 0;
            }

            return code;
        }
        /// <summary>
        /// 上传用员工表
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Sync_2_Users()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // This follows the same pattern as the device upload: read pending rows locally,
            // upsert each by UserID on the external side, then mark the queue row, stamping its
            // OperationTime.
            ReturnCode code = DataSource.Query("SELECT * FROM System_UsersToZK WITH(NOLOCK) WHERE Flag = 0", null, dt);
            if (dt == null | dt.Rows.Count <= 0) return code;

            StringBuilder sbValue = new StringBuilder();
            string ID, UserID, UserCode, UserName, DepartmentID, UserStatus;

            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ID = dt.Rows[i]["ID"].ToString();
                UserID = SqlText(dt.Rows[i]["UserID"].ToString());
                UserCode = SqlText(dt.Rows[i]["UserCode"].ToString());
                UserName = SqlText(dt.Rows[i]["UserName"].ToString());
                DepartmentID = SqlText(dt.Rows[i]["DepartmentID"].ToString());
                UserStatus = SqlText(dt.Rows[i]["UserStatus"].ToString());

                //更新用户表
                sbValue.Append("IF not exists(select 1 from System_Users where UserID='" + UserID + "') ");
                sbValue.Append("insert into System_Users(UserID,UserCode,UserName,DepartmentID,[UserStatus],OperationTime,Flag) ");
                sbValue.Append("values('" + UserID + "','" + UserCode + "','" + UserName + "','" + DepartmentID + "','" +
                    UserStatus + "',GETDATE(),0) ");
                sbValue.Append("else ");
                sbValue.Append("update System_Users set UserCode='" + UserCode + "',UserName='" + UserName + "',DepartmentID='"
                    + DepartmentID + "',UserStatus='" + UserStatus + "', ");
                sbValue.Append(" OperationTime=GETDATE(), Flag=0 ");
                sbValue.Append("where UserID='" + UserID + "' \n");

                code = ExecuteDataSet(sbValue.ToString());
                if (code.Code > 0)
                    code = DataSource.Execute(string.Format("UPDATE System_UsersToZK SET Flag=1,OperationTime=GetDate() WHERE Flag=0 And ID = {0}", ID), null);
                sbValue.Length = 0;
            }

            return code;
        }

        /// <summary>
        /// 上传用考勤机表
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Sync_3_UserArea()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = DataSource.Query("SELECT * FROM HR_WorkCheckUserAreaToZK WITH(NOLOCK) WHERE Flag = 0", null,
                dt);
            if (dt == null | dt.Rows.Count <= 0) return code;

            StringBuilder sbValue = new StringBuilder();
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                string ID = dt.Rows[i]["ID"].ToString();
                // UserID and Status are forced through numeric conversion, so they are placed in
                // the SQL unquoted. AreaID is still quoted text.
                string UserID = PublicFuction.CNullToInt64(dt.Rows[i]["UserID"]).ToString();
                string AreaID = SqlText(dt.Rows[i]["AreaID"].ToString());
                string Status = PublicFuction.CNullToInt(dt.Rows[i]["Status"]).ToString();

                // The batch does nothing unless the user already exists externally, which makes
                // this step depend on Sync_2_Users having run first. Otherwise it inserts or
                // updates the pending user-area row. Remark collects timestamps separated by
                // commas and starts over with a single timestamp once it reaches 200 characters.
                sbValue.Append(string.Format(@"IF EXISTS(SELECT 1 FROM System_Users WITH(NOLOCK) WHERE UserID={0} )
               Begin
                   if not exists(select 1 from HR_WorkCheckUserArea where UserID={0} and AreaID='{1}' And Flag=0)
                   Begin
                    insert into HR_WorkCheckUserArea(UserID,AreaID,[Status],OperationTime,Flag)values({0},'{1}',{2},GETDATE(),0)
                   End
                   Else
                   Begin
                       update HR_WorkCheckUserArea 
                       Set Status={2},OperationTime=GetDate(),Remark=CASE WHEN LEN(IsNull(Remark,'')) >= 200 THEN Convert(varchar(20),GETDATE(),121) ELSE IsNull(Remark,'')+','+Convert(varchar(20),GETDATE(),121) END 
                       Where UserID={0} and AreaID='{1}' And Flag=0 
                   End
               End ",
                    UserID, AreaID, Status));

                code = ExecuteDataSet(sbValue.ToString());
                // On success, two local updates follow. Every device assignment for this user
                // whose device department equals the area is marked synced with the current time,
                // and the queue row is then flagged done.
                if (code.Code > 0)//考勤区域表和考勤用户表更新成功
                    code = DataSource.Execute(string.Format(
                        @" UPDATE A SET A.IsSync=1,A.SyncTime = GETDATE() 
                         From HR_WorkCheckInstallationUser a 
                         Inner JOIN HR_WorkCheckInstallation b on a.AppID=b.ID 
                         Inner JOIN HR_WorkCheckUserAreaToZK c on a.UserID= c.UserID and b.DepartmentID=c.AreaID
                         WHERE C.ID ={0} 
                         UPDATE HR_WorkCheckUserAreaToZK SET Flag=1 WHERE Flag=0 and ID={0}", ID), null);

                sbValue.Length = 0;

            }

            return code;
        }


        /// <summary>
        /// 更新考勤机固件版本
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Sync_4_InstallationFwVersion()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = new ReturnCode();
            // The direction is reversed here: pending firmware rows (fwFlag=0) are read from the
            // external database and copied into the local device row whose AppCode equals the
            // external SN.
            dt = DataQuery("SELECT * FROM HR_WorkCheckInstallation WITH(NOLOCK) WHERE fwFlag = 0");
            if (dt == null || dt.Rows.Count <= 0)
            {
                code.Code = ReturnCode.Success;
                return code;
            }
            string ID, SN, fw_version;
            StringBuilder sbInstallValue = new StringBuilder();
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ID = dt.Rows[i]["ID"].ToString();
                SN = SqlText(dt.Rows[i]["SN"].ToString());
                fw_version = SqlText(dt.Rows[i]["fw_version"].ToString());
                // No space comes before "where", so the text reads "GETDATE()where"; SQL Server
                // still parses this because the closing parenthesis ends the token.
                sbInstallValue.Append("Update HR_WorkCheckInstallation Set fw_version='" + fw_version + "',");
                sbInstallValue.Append(" LastGetDate=GETDATE()");
                sbInstallValue.Append("where AppCode='" + SN + "' \n");

                code = DataSource.Execute(sbInstallValue.ToString(), null);
                // fwFlag is set on the external row only after the local update succeeded, so a
                // failed copy is retried on the next pass.
                if (code.Code > 0)
                    code =
                        ExecuteDataSet(string.Format(
                            "UPDATE HR_WorkCheckInstallation SET fwFlag=1 WHERE fwFlag=0 And ID ={0}", ID.ToString()));
                sbInstallValue.Length = 0;
            }
            return code;
        }

        /// <summary>
        /// 更新员工指纹、人脸总数和最近获取日期
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Sync_5_UsersFinger()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode code = new ReturnCode();
            // Biometric counts come from external user rows with TmFlag=0. They are written to the
            // local System_Users row with the same UserID, and the external row is then flagged
            // and time-stamped.
            dt = DataQuery("SELECT * FROM System_Users WITH(NOLOCK) WHERE TmFlag = 0");
            if (dt == null || dt.Rows.Count <= 0)
            {
                code.Code = ReturnCode.Success;
                return code;
            }
            StringBuilder sbValue = new StringBuilder();
            string ID, UserID, FingerCounts, FaceCounts;
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ID = dt.Rows[i]["ID"].ToString();
                UserID = SqlText(dt.Rows[i]["UserID"].ToString());
                FingerCounts = SqlText(dt.Rows[i]["FingerCounts"].ToString());
                FaceCounts = SqlText(dt.Rows[i]["FaceCounts"].ToString());
                sbValue.Append("update System_Users WITH(ROWLOCK) set FingerCounts='" + FingerCounts + "',FaceCounts='" +
                               FaceCounts + "', ");
                sbValue.Append(" LastGetDate=GETDATE()");
                sbValue.Append("where UserID='" + UserID + "' \n");
                // The counts are written as quoted text, and the external TmFlag is set only once
                // this local update has succeeded.
                code = DataSource.Execute(sbValue.ToString(), null);
                if (code.Code > 0)
                    code =
                        ExecuteDataSet(string.Format("UPDATE System_Users SET TmFlag=1,LastGetDate=GetDate() WHERE TmFlag=0 And ID = {0}", ID));
                sbValue.Length = 0;
            }
            return code;
        }

        /// <summary>
        /// 同步考勤机策略
        /// </summary>
        public static ReturnCode SyncMethod()
        {
            ReturnCode code = new ReturnCode();
            // LastMethodTime null is treated as a very old time, so devices that have never had
            // rules reset always qualify. Only devices with Status 1 are considered.
            string sqlWhere = " And A.[Status]=1 And IsNull(A.LastMethodTime,'2000-01-01')<='{0}'";
            string strWhere = "";

            DateTime dtNow = DateTime.Now;
            dtNow = dtNow.AddHours(-1);//只取1小时时间
            strWhere = string.Format(sqlWhere, dtNow.ToString("yyyy-MM-dd HH:mm"));

            // The filter is passed as QueryInstallation's Condition. The hour-old cutoff means a
            // device qualifies only once its last rule reset is at least an hour old.
            DataTable dtInsertllation = new App().QueryInstallation(strWhere);
            if (!(dtInsertllation.Rows.Count > 0))
            { return code; }

            DataRow datarow;
            Hashtable ht;
            for (int i = 0, l = dtInsertllation.Rows.Count; i < l; i++)
            {
                datarow = dtInsertllation.Rows[i];

                #region 考勤机权限策略

                //调用升级存储过程
                ht = new Hashtable();
                ht.Add("@AppID", datarow["ID"].ToString());
                // Each qualifying device is reset through the stored procedure. The rule update is
                // expected to move LastMethodTime forward so the device drops out for the next
                // hour.
                code = new App().ResetMethod(ht);
                ht.Clear();
                // The first failing device is logged with its code and name, and the loop stops.
                // Later devices wait for the next run.
                if (code.Code < 0)
                {
                    new SystemOperationLog().add(
                        string.Format("考勤机员工策略同步失败，{0},{1}", datarow["AppCode"].ToString(), datarow["AppName"].ToString()));
                    return code;
                }
                #endregion

            }
            return code;
        }

        /// <summary>
        /// 同步区域是否成功
        /// </summary>
        public static bool IsSyncAreaOK
        {
            get
            {
                // This reads the external area table, and the property is true only when no area
                // row there is still pending (Flag=0).
                System.Data.DataTable dt = DataQuery("Select top 1 1 from HR_WorkCheckArea WITH(NOLOCK) where Flag=0 ");
                return dt != null && dt.Rows.Count == 0;

            }
        }

        /// <summary>
        /// 手动同步
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public ReturnCode DoSync(string CID, string TypeID)
        {
            ReturnCode code = new ReturnCode();
            // When syncing is switched off, an untouched new ReturnCode is returned and nothing is
            // done.
            if (!IsSync)
                return code;
            try
            {

                // TypeID "1" runs only the area upload. The returned code is the fresh one created
                // above, not the result of SyncAreaAll.
                if (TypeID.Equals("1"))
                {
                    //同步区域
                    SyncAreaAll();
                    return code;
                }

                // The full sync is refused while the external side still has pending areas; the
                // message reports their count. This protects the user-area step, which depends on
                // departments being present.
                DataTable dt = DataQuery("Select * from HR_WorkCheckArea WITH(NOLOCK) where Flag=0 ");
                if (dt != null && dt.Rows.Count > 0)
                {
                    code.Code = -100;
                    code.Summary = string.Format("还有{0}个部门还未同步，同步工作由考勤服务器完成，同步需要一定的时间！\n请确认是否是刚刚新增过部门？若无请确认考勤同步服务是否正常！", dt.Rows.Count);
                    return code;
                }

                // The order matters: the temporary tables are built first, then devices, users and
                // finally user-area rights, which need the users to exist. The returned code
                // reflects only the user-area step, because each assignment overwrites the last.
                code = Sync_CreateData(string.Empty);//拼中控临时表
                code = Sync_1_Installation();//设备表
                code = Sync_2_Users();//员工表
                code = Sync_3_UserArea();//员工区域权限

                // The firmware and biometric pulls run last, and their results are ignored.
                Sync_4_InstallationFwVersion();//考勤机固件版本

                Sync_5_UsersFinger();//更新员工指纹、人脸总数和最近获取日期

                return code;
            }
            catch (Exception err)
            {
                code.Code = -100;
                code.Summary = "异常出错！" + err.Message + err.ToString();
                return code;
            }
        }

        /// <summary>
        /// 重置设备同步标识
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ResetFlag(string ID)
        {
            DataTable dt = new DataTable();
            ReturnCode code = new ReturnCode();

            try
            {
                // The device ID is converted to an integer before being placed in the SQL. Only
                // AppCode is needed to find the queue row.
                DataSource.Query(
                    "SELECT A.AppCode FROM HR_WorkCheckInstallation A WITH(NOLOCK) WHERE A.ID = " +
                    PublicFuction.CNullToInt(ID), null, dt);
                if (dt.Rows.Count > 0)
                {
                    // Setting Flag back to 0 on every queue row with this SN makes
                    // Sync_1_Installation upload the device again, which AutoRun then starts at
                    // once if no other pass holds the lock.
                    code = DataSource.Execute(
                        "UPDATE HR_WorkCheckInstallationToZK SET Flag=0 WHERE SN = '" + SqlText(dt.Rows[0]["AppCode"].ToString()) + "' ", null);
                    if (code.Code > 0)
                    {
                        // AutoRun runs in the same call, so the caller waits for a full sync pass
                        // unless another pass is already running.
                        AutoRun();
                    }
                }
                else
                {
                    code.Code = -100;
                    code.Summary = "临时表不存在该记录！";
                }
                return code;
            }
            catch (Exception err)
            {
                code.Code = -100;
                code.Summary = "异常出错！" + err.Message + err.ToString();
                return code;
            }
        }

        /// <summary>
        /// 重置用户的表项
        /// </summary>
        /// <param name="AppID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode ResetUserFlag(string AppID, string UserID)
        {
            DataTable dt = new DataTable();
            ReturnCode code = new ReturnCode();

            try
            {
                ParameterList pl = new ParameterList();
                // The IDs arrive as strings and are passed into BigInt parameters. The operator is
                // the current user.
                pl.addParameter("@AppID", SqlDbType.BigInt, 0, AppID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pl.addParameter("@OPUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                // The procedure's result table is converted by Data2Code into the returned code,
                // which replaces the code from RunProc. Only a positive code starts AutoRun.
                code = DataSource.RunProc("HR_WorkCheckApp_ResetUserSync", pl, dt);
                code = PublicFunction.Data2Code(dt, ref code);

                if (code.Code > 0)
                {
                    AutoRun();
                }
                return code;
            }
            catch (Exception err)
            {
                code.Code = -100;
                code.Summary = "异常出错！" + err.Message + err.ToString();
                return code;
            }
        }

        /// <summary>
        /// 删除员工指纹
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode DeleteFinger(string UserID)
        {
            DataTable dt = new DataTable();
            ReturnCode code = new ReturnCode();

            try
            {

                StringBuilder sbValue = new StringBuilder();
                // A null UserID becomes an empty string, and single quotes are doubled before the
                // value is placed in the literals.
                string safeUserID = (UserID ?? string.Empty).Replace("'", "''");
                // At most one pending deletion request (Flag=0) per user is queued in the external
                // DEL_USERFP table, so repeated calls before processing add nothing.
                sbValue.Append("IF NOT EXISTS(SELECT * FROM DEL_USERFP WHERE UserID='" + safeUserID + "' AND Flag=0) \n");
                sbValue.Append("Begin \n");
                sbValue.Append("INSERT INTO DEL_USERFP(UserID,FPStatus,OperationTime,Flag) \n");
                sbValue.Append("VALUES('" + safeUserID + "',1,GETDATE(),0) \n");
                sbValue.Append("End");
                code = ExecuteDataSet(sbValue.ToString());
                if (code.Code > 0)
                {
                    AutoRun();
                }
                return code;
            }
            catch (Exception err)
            {
                code.Code = -100;
                code.Summary = "异常出错！" + err.Message + err.ToString();
                return code;
            }
        }
        /// <summary>
        /// 是否运行同步
        /// </summary>
        public static bool IsRunSync
        {
            get
            {
                // The statement works as a lock held in the parameter table. It claims the flag
                // row when the flag is '0', or when the last claim is more than three minutes old,
                // by setting it to '1' and stamping the time, and it returns the ID only in that
                // case.
                const string sql = @"
Declare @ID  bigint 
Select @ID=ID From System_ParamValue WITH(NOLOCK) Where ParamTypeID='10401551' And ParamValueID=3 And (ParamValue='0' OR CreateTime<DateAdd(MINUTE,-3,GetDate()))
IF(@ID>0)
Begin
    Update System_ParamValue WITH(ROWLOCK) Set ParamValue='1',CreateTime=GetDate() Where ID=@ID
    Select @ID As ID
End
";
                System.Data.DataTable dt = new System.Data.DataTable();
                DataSource.Query(sql, null, dt);
                // A returned row means this caller has just taken the lock, so the property
                // reports that no sync was running (false). No row means another pass holds a
                // fresh lock. Reading the property therefore changes state.
                if (dt.Rows.Count > 0)
                { return false; }
                return true;
            }
            set
            {
                // Setting the property writes "1" or "0" straight into the same flag. Setting
                // false releases the lock so the next AutoRun can claim it at once.
                new COSystemLib.Ado.SystemParamValue().SetParamValue(10401551, 3, value ? "1" : "0");
            }
        }
        public static void AutoRun()
        {
            // The getter has already taken the lock when it returns false. If a step below throws,
            // the flag stays '1' until the three-minute timeout lets a later call claim it.
            if (IsRunSync)
                return;
            // Punch records are collected before rules are reset, and both run even when the
            // IsSync switch is off.
            GetWorkCheckInfo();//先收数据
            SyncMethod();//再传策略

            // The upload steps run only when the IsSync switch is on. The lock is released in both
            // branches.
            if (IsSync)
            {
                Sync_CreateData(string.Empty);
                SyncAreaAll();//区域同步

                // Pending areas are only logged and do not stop the pass. The user-area step then
                // skips users who are missing on the external side.
                if (!IsSyncAreaOK)
                {
                    new SystemOperationLog().add("考勤机同步异常，中控考勤系统中存在未同步的考勤区域!");
                }

                Sync_1_Installation();//设备表

                Sync_2_Users();//员工表

                Sync_3_UserArea();//区域权限

                Sync_4_InstallationFwVersion();//考勤机固件版本

                Sync_5_UsersFinger();//更新员工指纹、人脸总数和最近获取日期

                new SystemOperationLog().add("考勤机同步成功!");
                // The lock is released only after every step has run; the success log entry is
                // written whatever codes the steps returned.
                IsRunSync = false;
            }
            else
            {
                IsRunSync = false;
            }

        }
        #endregion
        #region 考勤记录处理

        /// <summary>
        /// 处理考勤记录
        /// </summary>
        static int WorkCheckRecordProcess(System.Data.DataTable dt)
        {
            int done = 0;
            StringBuilder sb = new StringBuilder();
            ReturnCode code = new ReturnCode();

            string sql = "";
            string SN = "";
            long ID = 0, UserID = 0, AppID = 0;
            string UserCode = string.Empty, CheckTime = string.Empty, IP = string.Empty;
            string AppCode = string.Empty;

            // Rows are sorted by SN so that all punches from one device are adjacent, letting the
            // device lookup below run once per device instead of once per row.
            DataView dv=dt.DefaultView;
            dv.Sort="SN";//根据机器排序
            dt = dv.ToTable();
            dv.Dispose();
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                // The loop stops after index 100, so at most 101 rows are handled per call; the
                // callers fetch 100 at a time.
                if (i > 100) break;

                System.Data.DataRow dr = dt.Rows[i];
                ID = PublicFuction.CNullToInt64(dr["ID"]);
                UserCode = SqlText(dr["UserCode"].ToString());
                UserID = PublicFuction.CNullToInt64(dr["UserID"]);
                CheckTime = SqlText(PublicFuction.CNullToDate(dr["CheckTime"], "yyyy-MM-dd HH:mm:ss"));
                IP = SqlText(dr["IP"].ToString());
                AppCode = SqlText(dr["SN"].ToString());

                // SN holds the device currently resolved. A different AppCode triggers a new
                // lookup that also stamps that device's LastConnTime.
                if (!SN.Equals(AppCode))
                {
                    // The final Select always returns one row. If no device has that AppCode, the
                    // AppID read back comes from a null variable, and the record is stored with
                    // whatever CNullToInt64 gives for it.
                    sql = string.Format(@"Declare @AppID  bigint 
Select  @AppID=ID From HR_WorkCheckInstallation WITH(NOLOCK) Where AppCode='{0}'
Update HR_WorkCheckInstallation WITH(ROWLOCK) Set LastConnTime=getdate() where ID=@AppID 
Select @AppID As AppID ", AppCode);
                    System.Data.DataTable dtApp = new System.Data.DataTable();
                    DataSource.Query(sql, null, dtApp);
                    if (dtApp != null && dtApp.Rows.Count > 0)
                    {
                        AppID = PublicFuction.CNullToInt64(dtApp.Rows[0]["AppID"]);
                        SN = AppCode;
                    }
                }

                // Placeholder 5 is the external record's ID, stored as LogID, so a record already
                // copied is never inserted twice. CreateUserID is fixed at 1.
                sql = @"IF Not Exists(Select 1 From HR_WorkCheckRecord WITH(NOLOCK) Where LogID={5})
Begin
Insert Into HR_WorkCheckRecord(UserCode,UserID,CheckTime,IP,CreateTime,CreateUserID,AppID,LogID)Values('{0}',{1},'{2}','{3}',GETDATE(),1,{4},{5})
End
"; ;
                code = DataSource.Execute(string.Format(sql, UserCode, UserID, CheckTime, IP, AppID, ID), null);
                // When the local insert fails, the external record keeps Flag=0 and is picked up
                // again on the next fetch.
                if (code.Code < 0) continue;

                // The external record is marked processed only after the local insert succeeded.
                // done counts only rows whose mark also succeeded, and the recursive callers use
                // it to decide whether to continue.
                code = ExecuteDataSet(string.Format("UPDATE HR_WorkCheckRecord SET Flag=1,ProcessingTime=getdate() WHERE ID ={0}", ID));
                if (code.Code > 0) done++;

                // With real-time statistics enabled, each processed punch reruns the monthly
                // statistics for that user. LoadBegin is the day before the punch and LoadEnd is
                // the punch day, so a punch on the first of a month reaches back into the previous
                // month while @Month stays the punch's month.
                if (IsAutoExpress && code.Code > 0)
                {
                    //如果设置了每次同步都统计,则将该员工本月的考勤统计更新
                    sql = string.Format(@"EXEC HR_WorkCheck_Express 
                                @UserID={0},@Month='{3}',@LoadBegin='{2}',@LoadEnd='{1}',@CreateUserID=1 ",
                        UserID, PublicFuction.CNullToDate(CheckTime, "yyyy-MM-dd"),
                        PublicFuction.CNullToDate(CheckTime).AddDays(-1).ToString("yyyy-MM-dd"),
                        PublicFuction.CNullToDate(CheckTime, "yyyy-MM")
                        );
                    DataSource.Execute(string.Format(sql), null);
                }
            }
            return done;
        }

        /// <summary>
        /// 无线网址
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryWorkCheckWifi(string Condition)
        {
            string sql = @"Select A.* 
 From HR_WorkCheckWifi A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 定位地址
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable QueryWorkCheckLocation(string Condition)
        {
            string sql = @"Select A.* 
 From HR_WorkCheckLocation A WITH(NOLOCK) 
 Where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            System.Data.DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        ///  获取考勤记录
        /// </summary>
        public static void GetWorkCheckInfo()
        {
            // Up to 100 unprocessed records are read from the external database each round, with
            // no ordering.
            string sql = @"SELECT Top 100 A.ID,A.UserCode,A.UserID,A.CheckTime,A.IP,A.SN FROM HR_WorkCheckRecord A WITH(NOLOCK) Where A.Flag=0 ";

            DataTable dt = DataQuery(sql);
            // Each round recurses while at least one record was processed, so the backlog drains
            // 100 at a time. A round in which nothing succeeds ends the recursion instead of
            // looping forever on the same failing rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                //处理；没有一条处理成功时停止，免得无限递归
                if (WorkCheckRecordProcess(dt) > 0)
                    GetWorkCheckInfo();
            }
        }

        /// <summary>
        /// 获取考勤记录
        /// </summary>
        /// <param name="ID"></param>
        public static void GetWorkCheckInfo(long ID)
        {
            //未运行则不执行
            if (!IsSync) return;

            // The lower ID bound moves up by 100 on each recursion, so the next round starts from
            // ID+100 rather than from the highest ID just handled.
            string sql =
                string.Format(@"SELECT Top 100 A.ID,A.UserCode,A.UserID,A.CheckTime,A.IP,A.SN 
FROM HR_WorkCheckRecord A WITH(NOLOCK) Where A.Flag=0 And ID>={0}", ID);
            System.Data.DataTable dt = DataQuery(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                //处理；没有一条处理成功时停止，免得无限递归
                if (WorkCheckRecordProcess(dt) > 0)
                    GetWorkCheckInfo(ID + 100);
            }
        }

        #endregion
        #region ZK同步部分采用原生态SQL
        /// <summary>
        /// 中控考勤系统连接参数
        /// </summary>
        static string _ConnectionString = string.Empty;
        /// <summary>
        /// -1:尚未同步
        /// </summary>
        static int _IsSync = -1;
        /// <summary>
        /// -1:尚未同步
        /// </summary>
        static int _IsAutoExpress = -1;

        /// <summary>
        /// 取中控考勤系统的连接参数
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_ConnectionString))
                {
                    // The connection string is read from a parameter value and decrypted on first
                    // use, then cached in the static field for the life of the process. An empty
                    // result is read again on the next access.
                    _ConnectionString = PublicFuction.Decrypt(new COSystemLib.Ado.SystemParamValue().getParamValue("10401551", "2"));
                }
                return _ConnectionString;
            }
            set
            {
                _ConnectionString = value;
            }
        }

        /// <summary>
        /// 是否进行考勤平台和底层考勤平台数据进行同步
        /// </summary>
        public static bool IsSync
        {
            get
            {
                // -1 means not loaded yet. The switch is read from the parameter table once, and
                // only a value of exactly 1 turns syncing on.
                if (_IsSync < 0)
                {
                    _IsSync = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("10401551", "1"));
                }
                return _IsSync == 1;
            }
            set
            {
                // Setting true clears the cache so the next read reloads from the database.
                // Setting false leaves the cached value as it is.
                _IsSync = value ? -1 : _IsSync;
            }
        }

        /// <summary>
        /// 是否实时进行考勤统计
        /// </summary>
        public static bool IsAutoExpress
        {
            get
            {
                if (_IsAutoExpress < 0)
                {
                    // Any positive stored value enables real-time statistics; it is loaded and
                    // cached in the same way as IsSync.
                    _IsAutoExpress = PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("10401552", "1"));
                }
                return _IsAutoExpress > 0;
            }
            set
            {
                // As with IsSync, true forces a reload on the next read and false keeps the cached
                // value.
                _IsAutoExpress = value ? -1 : _IsAutoExpress;
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Null becomes an empty string, and each single quote is doubled so the value can sit
            // inside a '...' SQL literal.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 初始化同步数据源操作
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        static ReturnCode ExecuteDataSet(string sql, ref System.Data.DataTable dt)
        {
            System.Data.Common.DbConnection conn = null;
            DataSet ds = new DataSet();
            ReturnCode code = new ReturnCode();
            try
            {
                // The connection comes from the main DataSource's provider factory but is pointed
                // at the external database through ConnectionString. Every call opens and closes
                // its own connection.
                conn = DataSource.Factory.CreateConnection();
                conn.ConnectionString = ConnectionString;
                if (conn.State == System.Data.ConnectionState.Closed) { conn.Open(); }
                System.Data.Common.DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                System.Data.Common.DbDataAdapter myData = DataSource.Factory.CreateDataAdapter();
                myData.SelectCommand = cmd;
                // The adapter runs the whole text, so batches that return nothing still succeed.
                // Only the first result set, if any, is handed back through dt.
                myData.Fill(ds);
                if (ds.Tables.Count > 0)
                    dt = ds.Tables[0];
                code.Code = ReturnCode.Success;
                code.Summary = "执行成功";
            }
            catch (Exception ex)
            {
                // A failure is logged together with the full SQL text and returned as -100 with
                // the exception message, so callers never see the exception itself.
                ILogger log = new DBLogger();
                log.LogException(string.Format("中控考勤同步出错,{0}", sql), ex);
                code.Code = -100;
                code.Summary = ex.Message;
            }
            finally
            {
                // The connection is closed and disposed only if it reached the open state.
                if (conn != null && conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return code;
        }

        /// <summary>
        /// 初始化同步数据源操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        static ReturnCode ExecuteDataSet(string sql)
        {
            DataTable dt = new DataTable();
            // The result table is cleared and dropped; callers of this overload need only the
            // status code.
            ReturnCode code = ExecuteDataSet(sql, ref dt);
            dt.Clear();
            dt = null;
            return code;
        }

        /// <summary>
        /// 初始化同步数据源操作
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static DataTable DataQuery(string sql, out ReturnCode code)
        {
            DataTable dt = new DataTable();
            // On failure dt stays the empty table created above, and the failure is reported
            // through code.
            code = ExecuteDataSet(sql, ref dt);            
            return dt;
        }

        /// <summary>
        /// 初始化同步数据源操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DataTable DataQuery(string sql)
        {
            DataTable dt = new DataTable();
            // The status is discarded, so for the caller a failed query looks the same as one that
            // returned no rows.
            ReturnCode code = ExecuteDataSet(sql, ref dt);           
            return dt;
        }
        #endregion
    }

}
