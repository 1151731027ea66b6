/*
 * Reads and writes job applications. The list queries each build one SQL text with lookup joins,
 * add a filter fragment from the caller and an ORDER BY, and fill a new DataTable; most of them
 * keep only rows in departments the current user holds rights to. Save inserts or updates an
 * application, FollowUpSave changes status and logs a history row, and Delete flags rows as
 * deleted. An insert adds one to the posting's ApplyNum, and a delete subtracts the number of
 * listed applications per posting.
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
    /// 职位申请人
    /// </summary>
    public class JobApplicationUser : BusinessBase
    {
        public JobApplicationUser()
            : base("JOB_ApplicationUser")
        {

        }

        /// <summary>
        /// 查询简历
        /// </summary>
        public DataTable Query(string Condition)
        {
            // TypeID 0 and 1 get fixed labels and any other value gives a NULL TypeName. A NULL or
            // 0 Status gets a fixed label, and other statuses take their name from
            // System_ParamValue. The INNER JOIN on System_UserDepartmentRight for the current user
            // drops applications in departments without a right row for that user. It also drops
            // applications whose posting is missing, because B.DepartmentID is then NULL.
            string SQL = @"SELECT A.*,CASE WHEN A.TypeID =0 THEN '自荐' WHEN A.TypeID =1 THEN '推荐' END AS TypeName, 
 B.DepartmentID,B.JobPostName,C.DepartmentName,C.AncestorName,D.UserName AS CreateUserName, 
 Case When Isnull(A.Status,0)=0 Then '待处理' else E.ParamValueName end AS StatusName,F.ParamValueName AS SexName,G.ParamValueName AS EduLevelName, 
 H.UserName AS RegisterName 
 FROM JOB_ApplicationUser A WITH(NOLOCK) 
 LEFT JOIN JOB_PostPublish B WITH(NOLOCK) ON A.PostPublishID=B.ID 
 LEFT JOIN System_Department C WITH(NOLOCK) ON B.DepartmentID=C.DepartmentID 
 LEFT JOIN System_Users D WITH(NOLOCK) ON A.CreateUserID=D.UserID 
 LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.Status=E.ParamValue AND E.ParamTypeID='1040051258' 
 LEFT JOIN System_ParamValue F WITH(NOLOCK) ON A.Sex=F.ParamValue AND F.ParamTypeID='6' 
 LEFT JOIN System_ParamValue G WITH(NOLOCK) ON A.EduLevel=G.ParamValue AND G.ParamTypeID='5' 
 LEFT JOIN System_Users H WITH(NOLOCK) ON A.UserID=H.UserID 
 INNER JOIN dbo.System_UserDepartmentRight UR WITH(NOLOCK) ON B.DepartmentID=UR.DepartmentID AND UR.UserID=" + SystemUsers.UserID.ToString() + @"
 Where 1=1 AND Isnull(A.IsDel,0)=0 ";
            // Condition is appended right after the base WHERE, so it must begin with its own
            // connective, for example " AND A.PostPublishID=5"; null adds no filter.
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.ID \n";

            DataTable dt = new DataTable();
            // No parameters are passed; every value, the current user ID included, is already in
            // the SQL text.
            DataSource.Query(SQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询简历
        /// </summary>
        public DataTable QueryUser(string Condition)
        {
            // Same columns and rights filter as Query, but keeps only applications whose JobUserID
            // is NULL or 0.
            string SQL = @"SELECT A.*,CASE WHEN A.TypeID =0 THEN '自荐' WHEN A.TypeID =1 THEN '推荐' END AS TypeName, 
 B.DepartmentID,B.JobPostName,C.DepartmentName,C.AncestorName,D.UserName AS CreateUserName, 
 Case When Isnull(A.Status,0)=0 Then '待处理' else E.ParamValueName end AS StatusName,F.ParamValueName AS SexName,G.ParamValueName AS EduLevelName, 
 H.UserName AS RegisterName 
 FROM JOB_ApplicationUser A WITH(NOLOCK) 
 LEFT JOIN JOB_PostPublish B WITH(NOLOCK) ON A.PostPublishID=B.ID 
 LEFT JOIN System_Department C WITH(NOLOCK) ON B.DepartmentID=C.DepartmentID 
 LEFT JOIN System_Users D WITH(NOLOCK) ON A.CreateUserID=D.UserID 
 LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.Status=E.ParamValue AND E.ParamTypeID='1040051258' 
 LEFT JOIN System_ParamValue F WITH(NOLOCK) ON A.Sex=F.ParamValue AND F.ParamTypeID='6' 
 LEFT JOIN System_ParamValue G WITH(NOLOCK) ON A.EduLevel=G.ParamValue AND G.ParamTypeID='5' 
 LEFT JOIN System_Users H WITH(NOLOCK) ON A.UserID=H.UserID 
 INNER JOIN dbo.System_UserDepartmentRight UR WITH(NOLOCK) ON B.DepartmentID=UR.DepartmentID AND UR.UserID=" + SystemUsers.UserID.ToString() + @"
LEFT JOIN WEB_JobSeeker WJ WITH(NOLOCK) ON  WJ.ID = A.JobUserID 
 Where 1=1 AND Isnull(A.IsDel,0)=0 and isnull(A.JobUserID,0)=0 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        /// <summary>
        /// Lists the applications whose JobUserID is set. Name, ID card, mobile, school, sex and
        /// education come from the linked WEB_JobSeeker row rather than the application row.
        /// IsShare gives one label for a NULL or 0 ShareUserID and the other label otherwise, and H
        /// resolves the sharing user. The rights filter and the Condition rules match Query.
        /// </summary>
        public DataTable QueryJobUser(string Condition)
        {
            string SQL = @"SELECT A.*,CASE WHEN isnull(A.ShareUserID,0) = 0 THEN '否' ELSE '是' END AS IsShare,H.UserName AS ShareUserName,WJ.ID as JobID,WJ.Name as JobUserName, 
F.ParamValueName AS SexName,WJ.IDCard,WJ.Mobile,G.ParamValueName AS EduLevelName,WJ.School,WJ.speciality, 
Case When Isnull(A.Status,0)=0 Then '待处理' else E.ParamValueName end AS StatusName, 
 B.DepartmentID,B.JobPostName,C.DepartmentName,C.AncestorName
 FROM JOB_ApplicationUser A WITH(NOLOCK) 
 LEFT JOIN JOB_PostPublish B WITH(NOLOCK) ON A.PostPublishID=B.ID 
 LEFT JOIN System_Department C WITH(NOLOCK) ON B.DepartmentID=C.DepartmentID 
LEFT JOIN WEB_JobSeeker WJ WITH(NOLOCK) ON  WJ.ID = A.JobUserID 
 LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.Status=E.ParamValue AND E.ParamTypeID='1040051258' 
 LEFT JOIN System_ParamValue F WITH(NOLOCK) ON WJ.Sex=F.ParamValue AND F.ParamTypeID='6' 
 LEFT JOIN System_ParamValue G WITH(NOLOCK) ON WJ.EduLevel=G.ParamValue AND G.ParamTypeID='5' 
 LEFT JOIN System_Users H WITH(NOLOCK) ON A.ShareUserID=H.UserID 
 INNER JOIN dbo.System_UserDepartmentRight UR WITH(NOLOCK) ON B.DepartmentID=UR.DepartmentID AND UR.UserID=" + SystemUsers.UserID.ToString() + @"
 Where 1=1 AND Isnull(A.IsDel,0)=0 and isnull(A.JobUserID,0)<>0 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        public DataTable QueryUser(Hashtable ht)
        {
            DataTable dt = new DataTable();
            ParameterList para = new ParameterList();
            para = PublicFunction.Hashtable2Pl(ht);
            para.addParameter("@UserID", SystemUsers.UserID.ToString());
            DataSource.RunProc("JOB_ApplicationUser_Query", para, dt);
            return dt;
        }

        /// <summary>
        /// 查询简历
        /// </summary>
        public DataTable QueryOrder(string Condition)
        {
            // Has no System_UserDepartmentRight join, unlike Query, so applications from every
            // department are returned; WorkPlace is added and the newest rows come first.
            string SQL = @"SELECT A.*,CASE WHEN A.TypeID =0 THEN '自荐' WHEN A.TypeID =1 THEN '推荐' END AS TypeName, 
 B.DepartmentID,B.JobPostName,B.WorkPlace,C.DepartmentName,C.AncestorName,D.UserName AS CreateUserName, 
 Case When Isnull(A.Status,0)=0 Then '待处理' else E.ParamValueName end AS StatusName,F.ParamValueName AS SexName,G.ParamValueName AS EduLevelName, 
 H.UserName AS RegisterName 
 FROM JOB_ApplicationUser A WITH(NOLOCK) 
 LEFT JOIN JOB_PostPublish B WITH(NOLOCK) ON A.PostPublishID=B.ID 
 LEFT JOIN System_Department C WITH(NOLOCK) ON B.DepartmentID=C.DepartmentID 
 LEFT JOIN System_Users D WITH(NOLOCK) ON A.CreateUserID=D.UserID 
 LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.Status=E.ParamValue AND E.ParamTypeID='1040051258' 
 LEFT JOIN System_ParamValue F WITH(NOLOCK) ON A.Sex=F.ParamValue AND F.ParamTypeID='6' 
 LEFT JOIN System_ParamValue G WITH(NOLOCK) ON A.EduLevel=G.ParamValue AND G.ParamTypeID='5' 
 LEFT JOIN System_Users H WITH(NOLOCK) ON A.UserID=H.UserID 
 Where 1=1 AND Isnull(A.IsDel,0)=0 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.CreateDate Desc,A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }

        /// <summary>
        /// ht must contain ID, because a missing key makes ToString fail on null; an empty string
        /// or "0" means insert. ID is removed before the SQL is generated so it never becomes a
        /// column to set.
        /// </summary>
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder strb = new StringBuilder();
            ParameterList para = new ParameterList();
            string ID = ht["ID"].ToString();
            ht.Remove("ID");
            if (ID != "" && ID != "0")//编辑修改
            {
                // Hashtable.Add throws if the key already exists, so callers must not pass the
                // audit fields this method fills in.
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                strb.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "JOB_ApplicationUser", "AND ID=@ApplicationUserID"));
                para.addParameter("@ApplicationUserID", ID);
            }
            else//新增
            {
                // A new application always starts at Status 0 and is credited to the current user
                // as applicant and creator.
                ht.Add("Status", "0");
                ht.Add("UserID", SystemUsers.UserID);
                ht.Add("CreateUserID", SystemUsers.UserID);
                ht.Add("CreateDate", System.DateTime.Now);
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                // ht must carry PostPublishID on insert; the statements that follow use it to
                // target the posting.
                para.addParameter("@PostPublishID", ht["PostPublishID"].ToString());
                strb.Append(PublicFunction.GetInsertSql(ht, "JOB_ApplicationUser"));
                // One batch holds three statements: the insert, a +1 on the posting's ApplyNum
                // (NULL counts as 0), and a reminder row for the user who created the posting.
                strb.Append("UPDATE JOB_PostPublish SET ApplyNum=ISNULL(ApplyNum,0) + 1 Where ID=@PostPublishID ");
                strb.Append("Insert Into System_TimeMessage(ToUserID,SendUserID,[Content],Location,SendDateTime,WakeDateTime,BusinessDateTime,Remark)");
                strb.Append("SELECT A.CreateUserID,'" + SystemUsers.UserID + "','您有一封新投递简历，请及时查看','javascript:void(0);',GetDate(),GetDate(),GetDate(),'招聘管理'");
                strb.Append("FROM dbo.JOB_PostPublish A WITH(NOLOCK) Where ID=@PostPublishID");
            }

            rc = DataSource.Execute(strb.ToString(), para);
            return rc;
        }

        /// <summary>
        /// 查询简历
        /// </summary>
        public DataTable QueryUserDetail(string Condition)
        {
            // Returns history rows from JOB_ApplicationUserDetail with the same status lookup;
            // there is no IsDel or rights filter, so any narrowing, such as to one ApplicationID,
            // must come from Condition.
            string SQL = @"SELECT A.*,B.UserName AS CreateUserName,C.ParamValueName AS StatusName 
 FROM JOB_ApplicationUserDetail A WITH(NOLOCK) 
 LEFT JOIN System_Users B WITH(NOLOCK) ON A.CreateUserID=B.UserID 
 LEFT JOIN System_ParamValue C WITH(NOLOCK) ON A.Status=C.ParamValue AND C.ParamTypeID='1040051258' 
 Where 1=1 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        public ReturnCode FollowUpSave(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            string sql = @"UPDATE JOB_ApplicationUser SET Status =@Status 
WHERE ID IN (SELECT F1 FROM f_splitstr(@ApplicationID,',')) 
INSERT INTO JOB_ApplicationUserDetail(ApplicationID,Status,Remark,CreateUserID,CreateDate)
SELECT F1,@Status,@Remark,@CreateUserID,GETDATE() FROM dbo.f_splitstr(@ApplicationID,',') 
";
            ParameterList para = new ParameterList();
            para = PublicFunction.Hashtable2Pl(ht);
            // Added after conversion so the history rows always record the current user.
            para.addParameter("@CreateUserID", SystemUsers.UserID.ToString());

            rc = DataSource.Execute(sql, para);
            return rc;
        }
        /// <summary>
        /// Soft delete: rows are flagged IsDel=1, and the list queries above then exclude them.
        /// </summary>
        public ReturnCode Delete(string IDs)
        {
            ReturnCode rc = new ReturnCode();
            // The second statement counts the listed applications per PostPublishID and subtracts
            // that count from ApplyNum. For IDs "3,4,9", where 3 and 4 belong to posting 7,
            // posting 7 drops by 2. The count selects by ID alone, so it still sees rows just
            // flagged.
            string sql = @"Update JOB_ApplicationUser Set IsDel=1,UpdateUserID=@UserID,UpdateDate=GETDATE()
WHERE ID IN (SELECT F1 FROM f_splitstr(@ApplicationID,',')) 
UPDATE A set ApplyNum=ISNULL(ApplyNum,0) - B.Number 
FROM JOB_PostPublish A 
INNER JOIN ( 
	    SELECT PostPublishID,COUNT(1) AS Number 
	    FROM JOB_ApplicationUser 
	    WHERE ID IN(SELECT F1 FROM f_splitstr(@ApplicationID,',')) 
	    GROUP BY PostPublishID 
) B ON A.ID=B.PostPublishID 
";
            ParameterList para = new ParameterList();
            para.addParameter("@ApplicationID", IDs);
            para.addParameter("@UserID", SystemUsers.UserID.ToString());

            rc = DataSource.Execute(sql, para);
            return rc;
        }
    }
}
