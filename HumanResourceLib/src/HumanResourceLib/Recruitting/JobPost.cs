/*
 * Maintains job definitions in JOB_Post together with their grade-level links in
 * JOB_PostGradeLevelDetail. Save writes the post row and, in the same batch, brings the links into
 * line with a comma-separated GradeLevelID list. Delete removes the links before the post. Stop
 * sets the status, and QueryPostPublish lists the publications made from a post.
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
    /// 职位信息
    /// </summary>
    public class JobPost : BusinessBase
    {
        public JobPost()
            : base("JOB_Post")
        {

        }

        /// <summary>
        /// 查询职位信息
        /// </summary>
        public DataTable Query(string Condition)
        {
            // A NULL or 0 STATUS gets one label and any other value gets the other; the newest
            // posts come first.
            string SQL = @"SELECT A.*,B.UserName AS CreatsUserName, 
 CASE WHEN ISNULL(A.STATUS,0)=0 THEN '启用' ELSE '停用' END AS StatusName 
 FROM JOB_Post A WITH(NOLOCK) 
 LEFT JOIN System_Users B WITH(NOLOCK) ON A.CreateUserID=B.UserID 
 Where 1=1 ";
            if (Condition != null)
            {
                SQL = SQL + Condition;
            }
            SQL += " Order By A.ID Desc \n";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }

        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder strb = new StringBuilder();
            ParameterList para = new ParameterList();
            // ht must hold ID, where empty or "0" means insert, and GradeLevelID. The audit keys
            // added below must not already be present, since Hashtable.Add throws on duplicates.
            string ID = ht["ID"].ToString();
            ht.Remove("ID");
            if (ID != "" && ID != "0")//编辑修改
            {
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                para.addParameter("@JobPostID", ID);
                para.addParameter("@GradeLevelIDs", ht["GradeLevelID"].ToString());
                strb.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "JOB_Post", "AND ID=@JobPostID"));
                // Inserts only the grade levels not yet linked (LEFT JOIN with B.ID IS NULL), then
                // deletes links missing from the list. With links {1,2} and GradeLevelID "2,3",
                // level 3 is added, level 1 is removed and level 2 is kept.
                strb.Append(" INSERT INTO JOB_PostGradeLevelDetail(JobPostID,GradeLevelID,CreateUserID,CreateDate)");
                strb.Append(" SELECT @JobPostID,A.F1,'" + SystemUsers.UserID + "',GETDATE() FROM f_splitstr(@GradeLevelIDs,',') A");
                strb.Append(" LEFT JOIN JOB_PostGradeLevelDetail B ON A.F1=B.GradeLevelID AND B.JobPostID=@JobPostID");
                strb.Append(" WHERE B.ID IS NULL");
                strb.Append(" DELETE FROM JOB_PostGradeLevelDetail");
                strb.Append(" WHERE JobPostID=@JobPostID AND GradeLevelID NOT IN(SELECT F1 FROM f_splitstr(@GradeLevelIDs,','))");
            }
            else//新增
            {
                ht.Add("CreateUserID", SystemUsers.UserID);
                ht.Add("CreateDate", System.DateTime.Now);
                ht.Add("UpdateUserID", SystemUsers.UserID);
                ht.Add("UpdateDate", System.DateTime.Now);
                strb.Append(PublicFunction.GetInsertSql(ht, "JOB_Post"));
                para.addParameter("@GradeLevelIDs", ht["GradeLevelID"].ToString());
                strb.Append(" INSERT INTO JOB_PostGradeLevelDetail(JobPostID,GradeLevelID,CreateUserID,CreateDate)");
                // Every listed level is inserted without a presence check, because a new post has
                // no links yet; @ID is not one of the parameters added in this method.
                strb.Append(" SELECT @ID,F1,'" + SystemUsers.UserID + "',GETDATE() FROM f_splitstr(@GradeLevelIDs,',')");
            }

            rc = DataSource.Execute(strb.ToString(), para);
            return rc;
        }

        /// <summary>
        /// Writes whatever Status the caller passes, so the same call both stops and re-enables a
        /// post.
        /// </summary>
        public ReturnCode Stop(string ID, string Status)
        {
            ReturnCode rc = new ReturnCode();
            string sql = "Update JOB_Post SET Status=@Status,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE() Where ID=@ID";
            ParameterList para = new ParameterList();
            para.addParameter("@Status", SqlDbType.VarChar, 20, Status);
            para.addParameter("@ID", SqlDbType.VarChar, 20, ID);
            para.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            rc = DataSource.Execute(sql, para);
            return rc;
        }

        public ReturnCode Delete(string ID)
        {
            ReturnCode rc = new ReturnCode();
            // Links are deleted before the post row so that none is left pointing at a removed
            // post.
            string sql = @"Delete From JOB_PostGradeLevelDetail Where JobPostID=@ID 
Delete From JOB_Post Where ID=@ID";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.VarChar, 20, ID);

            rc = DataSource.Execute(sql, para);
            return rc;
        }

        /// <summary>
        /// Returns every publication whose JobPostID matches the given post.
        /// </summary>
        public DataTable QueryPostPublish(string ID)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT * FROM JOB_PostPublish WHERE JobPostID=@JobPostID";
            ParameterList para = new ParameterList();
            para.addParameter("@JobPostID", SqlDbType.VarChar, 20, ID);
            DataSource.Query(sql, para,dt);
            return dt;
        }
    }
}
