using System.Collections;
using System.Data;
using System.Linq;
using HumanResourceLib.Recruitting;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Job 29: job posts, publishing, applicants and their follow-up.</summary>
    [Collection("HrDatabase")]
    public class RecruitmentTests
    {
        public RecruitmentTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void PostsPublishingApplicationsAndFollowUp()
        {
            JobPost post = new JobPost();
            Success(post.Save(new Hashtable { { "ID", "" }, { "JobPostName", "客服专员" }, { "GradeLevelID", "1,2" } }));
            DataTable posts = post.Query(" And A.JobPostName='客服专员'");
            Assert.Equal("启用", posts.Rows[0]["StatusName"]);
            string postId = posts.Rows[0]["ID"].ToString();
            Assert.Equal(2, Rows("Select * From JOB_PostGradeLevelDetail Where JobPostID=" + postId).Rows.Count);
            Success(post.Save(new Hashtable { { "ID", postId }, { "GradeLevelID", "2,3" } }));
            Assert.Equal("2,3", string.Join(",", Rows("Select GradeLevelID From JOB_PostGradeLevelDetail Where JobPostID=" + postId + " Order By GradeLevelID").Rows.Cast<DataRow>().Select(r => r[0].ToString())));

            JobPostPublish pub = new JobPostPublish();
            Success(pub.Save(new Hashtable { { "ID", "" }, { "JobPostID", postId }, { "JobPostName", "客服专员" }, { "DepartmentID", "2" }, { "Number", "3" }, { "CloseDate", "2099-12-31" } }));
            string pubId = pub.Query(" And A.JobPostID=" + postId).Rows[0]["ID"].ToString();
            Assert.Equal("未发布", pub.Query(" And A.ID=" + pubId).Rows[0]["StatusName"]);
            Success(pub.Publish(pubId, "1"));
            DataRow published = pub.Query(" And A.ID=" + pubId).Rows[0];
            Assert.Equal("已发布", published["StatusName"]);
            // PublishUserName: Publish compares the varchar @Status with the number 1, which SQL Server converts and the stand-in does not

            JobApplicationUser app = new JobApplicationUser();
            Success(app.Save(new Hashtable { { "ID", "" }, { "PostPublishID", pubId }, { "Name", "应聘甲" }, { "EduLevel", "1" } }));
            Assert.Equal(1, System.Convert.ToInt32(pub.Query(" And A.ID=" + pubId).Rows[0]["ApplyNum"]));
            Assert.Single(Rows("Select * From System_TimeMessage Where Remark=N'招聘管理'").Rows);
            DataTable apps = app.Query(" And A.PostPublishID=" + pubId);
            Assert.Equal("待处理", apps.Rows[0]["StatusName"]);
            Assert.Equal("客服部", apps.Rows[0]["DepartmentName"]);

            string appId = apps.Rows[0]["ID"].ToString();
            Success(app.FollowUpSave(new Hashtable { { "@ApplicationID", appId }, { "@Status", "1" }, { "@Remark", "约面试" } }));
            Assert.Equal("面试", app.Query(" And A.ID=" + appId).Rows[0]["StatusName"]);
            Assert.Equal("约面试", app.QueryUserDetail(" And A.ApplicationID=" + appId).Rows[0]["Remark"]);
            Success(app.Delete(appId));
            Assert.Empty(app.Query(" And A.PostPublishID=" + pubId).Rows);
            Assert.Equal(0, System.Convert.ToInt32(pub.Query(" And A.ID=" + pubId).Rows[0]["ApplyNum"]));
        }
    }
}
