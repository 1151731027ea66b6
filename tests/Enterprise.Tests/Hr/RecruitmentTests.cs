/*
 * Drives the recruiting classes end to end against a shared database: job posts with their grade
 * levels, publishing a post, applications against a publication and their follow-up, the talent
 * pool with locking and the blacklist, and a seeker's resume records with invitations and
 * interview rounds. Each test builds its own rows through the library's Save calls. It then reads
 * them back through the Query methods, which take a SQL filter fragment beginning with " And ", or
 * through raw selects. The constructor logs in user 1 first, so every save, publish and lock below
 * is made by that operator, whose name shows up as the publish and blacklist user.
 */
using System.Collections;
using System.Data;
using System.Linq;
using HumanResourceLib.Recruitting;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Job posts, publishing, applicants and their follow-up.</summary>
    [Collection("HrDatabase")]
    public class RecruitmentTests
    {
        /// <summary>
        /// xUnit hands in the fixture of the "HrDatabase" collection, so these tests run one after
        /// another against the same data; the instance itself is not used here.
        /// </summary>
        public RecruitmentTests(HrDatabase db)
        {
            HrDatabase.Login(1);
        }

        [Fact]
        public void PostsPublishingApplicationsAndFollowUp()
        {
            JobPost post = new JobPost();
            // An empty ID makes Save insert a new post, and the comma list in GradeLevelID is
            // split into one JOB_PostGradeLevelDetail row per level, so two detail rows follow.
            Success(post.Save(new Hashtable { { "ID", "" }, { "JobPostName", "客服专员" }, { "GradeLevelID", "1,2" } }));
            DataTable posts = post.Query(" And A.JobPostName='客服专员'");
            Assert.Equal("启用", posts.Rows[0]["StatusName"]);
            string postId = posts.Rows[0]["ID"].ToString();
            Assert.Equal(2, Rows("Select * From JOB_PostGradeLevelDetail Where JobPostID=" + postId).Rows.Count);
            // Saving with the existing ID and "2,3" replaces the detail rows rather than adding to
            // them: the ordered result is exactly "2,3", so level 1 is dropped and level 2 is not
            // doubled.
            Success(post.Save(new Hashtable { { "ID", postId }, { "GradeLevelID", "2,3" } }));
            Assert.Equal("2,3", string.Join(",", Rows("Select GradeLevelID From JOB_PostGradeLevelDetail Where JobPostID=" + postId + " Order By GradeLevelID").Rows.Cast<DataRow>().Select(r => r[0].ToString())));

            JobPostPublish pub = new JobPostPublish();
            // The publication points at the post by JobPostID and starts unpublished; its new ID
            // is read back through Query by that JobPostID.
            Success(pub.Save(new Hashtable { { "ID", "" }, { "JobPostID", postId }, { "JobPostName", "客服专员" }, { "DepartmentID", "2" }, { "Number", "3" }, { "CloseDate", "2099-12-31" } }));
            string pubId = pub.Query(" And A.JobPostID=" + postId).Rows[0]["ID"].ToString();
            Assert.Equal("未发布", pub.Query(" And A.ID=" + pubId).Rows[0]["StatusName"]);
            // Publish changes the status and records the publisher, which is user 1 from the
            // constructor's login.
            Success(pub.Publish(pubId, "1"));
            DataRow published = pub.Query(" And A.ID=" + pubId).Rows[0];
            Assert.Equal("已发布", published["StatusName"]);
            Assert.Equal("管理员", published["PublishUserName"]);

            JobApplicationUser app = new JobApplicationUser();
            // Saving an application raises the publication's ApplyNum to 1 and leaves exactly one
            // System_TimeMessage row with the recruiting remark; the applicant's department name
            // comes from the publication's DepartmentID 2.
            Success(app.Save(new Hashtable { { "ID", "" }, { "PostPublishID", pubId }, { "Name", "应聘甲" }, { "EduLevel", "1" } }));
            Assert.Equal(1, System.Convert.ToInt32(pub.Query(" And A.ID=" + pubId).Rows[0]["ApplyNum"]));
            Assert.Single(Rows("Select * From System_TimeMessage Where Remark=N'招聘管理'").Rows);
            DataTable apps = app.Query(" And A.PostPublishID=" + pubId);
            Assert.Equal("待处理", apps.Rows[0]["StatusName"]);
            Assert.Equal("客服部", apps.Rows[0]["DepartmentName"]);

            string appId = apps.Rows[0]["ID"].ToString();
            // FollowUpSave takes @-prefixed keys; status 1 moves the application to the interview
            // status, the remark lands in the follow-up detail read by QueryUserDetail, and
            // QueryOrder shows the same status.
            Success(app.FollowUpSave(new Hashtable { { "@ApplicationID", appId }, { "@Status", "1" }, { "@Remark", "约面试" } }));
            Assert.Equal("面试", app.Query(" And A.ID=" + appId).Rows[0]["StatusName"]);
            Assert.Equal("约面试", app.QueryUserDetail(" And A.ApplicationID=" + appId).Rows[0]["Remark"]);
            Assert.Equal("面试", app.QueryOrder(" And A.ID=" + appId).Rows[0]["StatusName"]);
            // Deleting the application takes ApplyNum back from 1 to 0, so the count follows the
            // applications rather than only growing.
            Success(app.Delete(appId));
            Assert.Empty(app.Query(" And A.PostPublishID=" + pubId).Rows);
            Assert.Equal(0, System.Convert.ToInt32(pub.Query(" And A.ID=" + pubId).Rows[0]["ApplyNum"]));
        }

        [Fact]
        public void ApplicationsOfTheOperatorsDepartmentsByStatus()
        {
            JobPostPublish pub = new JobPostPublish();
            // This publication has only a name and department; the second one is in department 99,
            // which the operator has no right to, so Query cannot find it and its ID is read
            // straight from JOB_PostPublish.
            Success(pub.Save(new Hashtable { { "ID", "" }, { "JobPostName", "查询岗" }, { "DepartmentID", "2" } }));
            Success(pub.Save(new Hashtable { { "ID", "" }, { "JobPostName", "别部岗" }, { "DepartmentID", "99" } }));   // no right to department 99
            string mine = pub.Query(" And A.JobPostName='查询岗'").Rows[0]["ID"].ToString();
            string other = Rows("Select ID From JOB_PostPublish Where JobPostName=N'别部岗'").Rows[0][0].ToString();
            JobApplicationUser app = new JobApplicationUser();
            foreach (var a in new[] { new[] { mine, "查询甲" }, new[] { mine, "查询乙" }, new[] { other, "查询丙" } })
                Success(app.Save(new Hashtable { { "ID", "" }, { "PostPublishID", a[0] }, { "Name", a[1] } }));
            // Setting JobUserID marks this applicant as coming from the talent pool, which takes
            // it out of QueryUser's list.
            Exec("Update JOB_ApplicationUser Set JobUserID=1 Where Name=N'查询乙'");          // from the talent pool

            // QueryUser keeps only applications in the operator's departments and not from the
            // pool: of the three applicants only the first one on "mine" is left, and the other
            // publication yields nothing.
            DataTable list = app.QueryUser(new Hashtable { { "@PostPublishID", mine } });
            Assert.Equal("查询甲", list.Rows.Cast<DataRow>().Single()["Name"]);
            Assert.Equal("客服部", list.Rows[0]["DepartmentName"]);
            Assert.Empty(app.QueryUser(new Hashtable { { "@PostPublishID", other } }).Rows);
            Success(app.FollowUpSave(new Hashtable { { "@ApplicationID", list.Rows[0]["ID"].ToString() }, { "@Status", "1" }, { "@Remark", "" } }));
            // @Status filters by follow-up status: after status 1 the row appears under 1 and no
            // longer under 0. Here the status is passed as an int, not a string.
            Assert.Equal("面试", app.QueryUser(new Hashtable { { "@PostPublishID", mine }, { "@Status", 1 } }).Rows[0]["StatusName"]);
            Assert.Empty(app.QueryUser(new Hashtable { { "@PostPublishID", mine }, { "@Status", 0 } }).Rows);
        }

        [Fact]
        public void TalentPoolResumesLockingAndBlacklist()
        {
            JobSeeker js = new JobSeeker();
            long id;
            // AddJob returns the new seeker's ID through the out parameter and gives the seeker an
            // AttachmentID of its own when none is supplied.
            Success(js.AddJob(new Hashtable { { "Name", "求职甲" }, { "IDCard", "110101199303030044" }, { "Mobile", "13900000000" }, { "EduLevel", "1" } }, out id));
            Assert.True(id > 0);
            Assert.True(System.Convert.ToInt64(js.GetJobSeeker(id).Rows[0]["AttachmentID"]) > 0);
            long again;
            // A second seeker with the same IDCard is refused with code -100.
            Assert.Equal(-100, js.AddJob(new Hashtable { { "Name", "求职乙" }, { "IDCard", "110101199303030044" } }, out again).Code);
            // Passing the existing ID turns AddJob into an update of only the given fields, here
            // the mobile number.
            Success(js.AddJob(new Hashtable { { "ID", id.ToString() }, { "Mobile", "13900000001" } }, out again));
            Assert.Equal("13900000001", js.GetJobSeeker(id).Rows[0]["Mobile"]);

            Pool pool = new Pool();
            // IsPool 1 puts the seeker into the talent pool; Query's second argument picks the
            // list and the third is the operator, so the same ID is shown or hidden depending on
            // who asks.
            Success(pool.Save(new Hashtable { { "@CID", id.ToString() }, { "@IsPool", "1" } }));
            Assert.Single(pool.Query(" And A.ID=" + id, 6, 1).Rows);       // free to take
            // The lock belongs to operator 1: list 1 shows it to operator 1, list 6 no longer
            // shows it to operator 7, and operator 7 can neither lock nor unlock it (code -2).
            Success(pool.Lock(id, "面试中", 1));
            Assert.Single(pool.Query(" And A.ID=" + id, 1, 1).Rows);       // locked by me
            Assert.Empty(pool.Query(" And A.ID=" + id, 6, 7).Rows);
            Assert.Equal(-2, pool.Lock(id, "我也要", 7).Code);        // someone else's lock
            Assert.Equal(-2, pool.UnLock(id, "", 7).Code);
            Success(pool.UnLock(id, "", 1));
            // Blacklisting after the unlock keeps the seeker in the pool, leaves IsLocked 0, and
            // stores the cause text.
            Success(pool.SetBlackList(id, "简历造假", 1));
            DataRow row = js.GetJobSeeker(id).Rows[0];
            Assert.Equal(1, System.Convert.ToInt32(row["IsPool"]));
            Assert.Equal(0, System.Convert.ToInt32(row["IsLocked"]));
            Assert.Equal(1, System.Convert.ToInt32(row["IsBlacklist"]));
            Assert.Equal("简历造假", row["BlackListCause"]);
        }

        [Fact]
        public void ASeekerWithAnUploadedAttachmentIsSaved()
        {
            JobSeeker js = new JobSeeker();
            long id;
            // A supplied AttachmentID is kept as given instead of a generated one.
            Success(js.AddJob(new Hashtable { { "Name", "求职丁" }, { "IDCard", "110101199505050066" }, { "AttachmentID", "501" } }, out id));
            Assert.Equal(501L, System.Convert.ToInt64(js.GetJobSeeker(id).Rows[0]["AttachmentID"]));
        }

        [Fact]
        public void ResumeRecordsInvitationAndInterviewRounds()
        {
            JobSeeker js = new JobSeeker();
            long id;
            Success(js.AddJob(new Hashtable { { "Name", "求职丙" }, { "IDCard", "110101199404040055" } }, out id));
            // EduInfo and FimalyInfo read repeated rows from keys ending in an index, here _0 for
            // a single row; IsGraduation 1 reads back through GetEducation as the yes name.
            Success(js.EduInfo(id, new Hashtable { { "GraduateDate_0", "2016-07" }, { "GraduateSchool_0", "某大学" }, { "GraduateMajor_0", "会计" },
                { "EduLevel_0", "1" }, { "degreeLevel_0", "1" }, { "IsGraduation_0", "1" }, { "EducationFileID_0", "" } }));
            Success(js.FimalyInfo(id, new Hashtable { { "MemberName_0", "父" }, { "Relation_0", "父子" }, { "Age_0", "55" }, { "WorkDep_0", "" }, { "WorkJob_0", "" }, { "Mobile_0", "" } }));
            Assert.Equal("是", js.GetEducation(id).Rows[0]["IsGraduationName"]);
            Assert.Equal("父", js.GetFimaly(id).Rows[0]["MemberName"]);
            // SetBlackList records the operator, so GetJobInfo names user 1 as the blacklist
            // updater.
            Success(new Pool().SetBlackList(id, "爽约", 1));
            Assert.Equal("管理员", js.GetJobInfo(id).Rows[0]["BlacklistUpdateUserName"]);

            Invitations inv = new Invitations();
            // @MianTime is stored as the invitation's InterviewTime; find loads the invitation
            // into dataSet, which is read right after.
            Success(inv.Save(new Hashtable { { "@CID", id.ToString() }, { "@MianTime", "2026-01-05" }, { "@Status", "1" }, { "@Remark", "" }, { "@YaoTime", "2026-01-01" } }));
            string invId = inv.Query(" And A.JobID=" + id).Rows[0]["ID"].ToString();
            Success(inv.find(" And JobID=" + id));                 // the class's own table holds the invitation
            Assert.Equal("2026-01-05", System.Convert.ToDateTime(inv.dataSet.Tables[0].Rows[0]["InterviewTime"]).ToString("yyyy-MM-dd"));
            // first round, asked back for a second (status 2)
            Success(inv.MianSave(new Hashtable { { "@CID", invId + "_0" }, { "@MianTime", "2026-01-05" }, { "@InterviewUserID", "1" },
                { "@InterviewStatus", "2" }, { "@NextMianTime", "2026-01-09" }, { "@Remark", "复试" } }));
            // @CID joins two IDs with an underscore: the first save passed the invitation ID with
            // 0, and status 2 with a next time added a second round, so the query now returns two
            // rows, with round Number 1 in the second row.
            DataTable rounds = inv.Query(" And A.JobID=" + id);
            Assert.Equal(2, rounds.Rows.Count);
            string first = rounds.Rows[0]["ID"].ToString();
            Assert.Equal(1, System.Convert.ToInt32(rounds.Rows[1]["Number"]));
            // This save passes the first row's ID on both sides of the underscore, with status 1
            // and no next time; afterwards the first row returned carries Number 2.
            Success(inv.MianSave(new Hashtable { { "@CID", first + "_" + first }, { "@MianTime", "2026-01-09" }, { "@InterviewUserID", "1" },
                { "@InterviewStatus", "1" }, { "@NextMianTime", "" }, { "@Remark", "通过" } }));
            Assert.Equal(2, System.Convert.ToInt32(inv.Query(" And A.JobID=" + id).Rows[0]["Number"]));
            string second = Rows("Select ID From HR_JobInterviews Where Number=2 And JobID=" + id).Rows[0][0].ToString();
            Interviews iv = new Interviews();
            // getMaxBusinessId returns the newest round's ID, the one numbered 2.
            Assert.Equal(long.Parse(second), iv.getMaxBusinessId());
            // Back on round 2 clears NextID on the first row, undoing the link to the round after
            // it.
            Success(iv.Back(new Hashtable { { "@CID", second } }));
            Assert.True(Rows("Select NextID From HR_JobInterviews Where ID=" + first).Rows[0][0] is System.DBNull);
            // DelUser on the seeker's ID leaves no HR_JobInvitations rows for that JobID.
            Success(new JobList().DelUser(id.ToString()));
            Assert.Empty(Rows("Select * From HR_JobInvitations Where JobID=" + id).Rows);
        }
    }
}
