/*
 * Maintains job publications in JOB_PostPublish. Query derives a display status from Status and
 * CloseDate. Publish and AgainPublish switch or renew a publication and stamp who did it, and both
 * always clear IsHot and IsTop. Save inserts one publication or updates one or more at once.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Collections;
namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// 职位发布
    /// </summary>
    public class JobPostPublish : BusinessBase
    {
        public JobPostPublish()
            : base("JOB_PostPublish")
        {

        }

        /// <summary>
        /// 查询职位信息
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Status NULL or 0 shows as unpublished. Status 1 with CloseDate on or before today's
            // yyyy-mm-dd text shows as ended, so a publication closing today already counts as
            // ended. Anything else shows as published.
            string SQL = @"SELECT A.*,B.UserName AS PublishUserName, 
 CASE WHEN ISNULL(A.Status,0)=0 THEN '未发布'  
 When ISNULL(A.Status,0)=1 AND A.CloseDate<=CONVERT(VARCHAR(20),GETDATE(),23) THEN '已结束' 
 ELSE '已发布' END AS StatusName,C.DepartmentName,C.AncestorName 
 FROM JOB_PostPublish A WITH(NOLOCK) 
 LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.PublishUserID=B.UserID 
 LEFT JOIN dbo.System_Department C WITH(NOLOCK) ON A.DepartmentID=C.DepartmentID 
 Where 1=1 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            // Pinned publications come first, then the most recently published.
            SQL += " Order By a.IsTop Desc,A.PublishDate Desc,A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }

        public ReturnCode Publish(string ID, string Status)
        {
            ReturnCode rc = new ReturnCode();
            // Status 1 records the current user and time as publisher; any other value sets both
            // to NULL.
            string sql = @"Update JOB_PostPublish SET Status=@Status,PublishUserID=Case When @Status=1 Then @UpdateUserID Else null End,
                    PublishDate=Case When @Status=1 Then GetDate() Else null End,
                    UpdateUserID=@UpdateUserID,UpdateDate=GETDATE(),IsHot=0,IsTop=0 Where ID=@ID";
            ParameterList para = new ParameterList();
            para.addParameter("@Status", SqlDbType.VarChar, 20, Status);
            para.addParameter("@ID", SqlDbType.VarChar, 20, ID);
            para.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            rc = DataSource.Execute(sql, para);
            return rc;
        }

        public ReturnCode AgainPublish(string ID)
        {
            ReturnCode rc = new ReturnCode();
            // Extends CloseDate by one month from its current value, not from today, and restamps
            // the publisher without changing Status. A CloseDate on day 31 lands on the last day
            // of a shorter following month.
            string sql = @"Update JOB_PostPublish SET CloseDate=dateadd(month,1,CloseDate),PublishUserID=@UpdateUserID,
                    PublishDate=GetDate(),UpdateUserID=@UpdateUserID,UpdateDate=GETDATE(),IsHot=0,IsTop=0 Where ID=@ID";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.VarChar, 20, ID);
            para.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            rc = DataSource.Execute(sql, para);
            return rc;
        }

        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder strb = new StringBuilder();
            ParameterList para = new ParameterList();
            string ID = ht["ID"].ToString();
            ht.Remove("ID");
            if (ID != "" && ID != "0")//编辑修改
            {
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                // On edit, ID may be a comma-separated list, so the same field values are written
                // to every listed publication; "4,8" updates both.
                para.addParameter("@PublishIDs", ID);
                strb.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "JOB_PostPublish", "AND ID in (SELECT F1 FROM f_splitstr(@PublishIDs,','))"));
            }
            else//新增
            {
                ht.Add("CreateUserID", SystemUsers.UserID);
                ht.Add("CreateDate", System.DateTime.Now);
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                strb.Append(PublicFunction.GetInsertSql(ht, "JOB_PostPublish"));
            }

            rc = DataSource.Execute(strb.ToString(), para);
            return rc;
        }
    }
}
