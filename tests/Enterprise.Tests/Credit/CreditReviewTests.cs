/*
 * Seeds a declaration, one project and a county reviewer directly in the database, then drives the
 * CreditManage AjaxProject endpoints with GET requests whose query strings carry the method,
 * review type and user and declaration IDs. The first test submits the declaration, passes the
 * project and the declaration as the county reviewer, checks that the credit platform's copies of
 * those methods refuse the member's session, then publishes and reads the public company and
 * project lists. The second fills one published declaration with 21 projects to check that the
 * project query's pager follows the filtered result.
 */
using System;
using System.Data;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>County and city reviewers audit a submitted declaration through CreditManage/AjaxProject.aspx, then publish it to the public rating lists.</summary>
    [Collection("Site")]
    public class CreditReviewTests
    {
        /// <summary>
        /// Shared across the Site collection; each test uses its own member name.
        /// </summary>
        private readonly SiteFixture _site;

        public CreditReviewTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Reviewers_PassProjectAndDeclaration_PublishGivesRank()
        {
            CreditSite member = new CreditSite(_site, "zjreview1");
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (MemberID,Status) VALUES (@p0,2); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,WebResourceActivityID,CompanyName,CompanyCity,YearCapital,Status,ProjectNum,ProjectArea)
                VALUES (@p0,@p1,N'湖滨物业','3301',3000,0,0,0); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();
            // SonProperty holds the project's sub-properties as XML attributes; buildArea 2500000
            // is the area counted in the score below.
            string projectId = member.Scalar(@"INSERT INTO Register_CompanyProject (developId,ProjectName,Area,status,ContractFile,SonProperty)
                VALUES (@p0,N'湖滨花园','330106',0,'CFile_2.pdf','<Root><Item PropertyType=""2"" buildArea=""2500000"" CostStandard=""3"" ProjectHomeNum=""900"" /></Root>'); SELECT SCOPE_IDENTITY()", developId).ToString();
            // The reviewer's AreaCode equals the project's Area code 330106, which the county
            // project list filters on.
            string reviewer = member.Scalar("INSERT INTO System_Users (UserName,AreaCode) VALUES (N'西湖区审核员','330106'); SELECT SCOPE_IDENTITY()").ToString();
            string role = member.Scalar("INSERT INTO System_Roles (RoleName) VALUES (N'区县审核员'); SELECT SCOPE_IDENTITY()").ToString();
            member.Scalar("INSERT INTO System_RoleUser (RoleID,UserID) VALUES (@p0,@p1)", role, reviewer);
            const string ajax = "SelraTra/CreditManage/AjaxProject.aspx?method=";
            // Submitting moves the declaration from status 0 to 2; the activity was inserted at 2
            // already.
            Assert.Contains("\"result\":true", member.Get(ajax + "PutUpDevelopInfo&type=&userId=" + member.MemberID + "&developId=" + developId));

            // 区县审核员只看到本区县的项目，逐个审核
            Assert.Contains("湖滨花园", member.Get(ajax + "GetProjects&type=projectFirstCheck&viewType=&userId=" + reviewer + "&developId=" + developId));
            // passType 0 moves the project from status 0 to 1, as the next check reads.
            Assert.Contains("\"result\":true", member.Get(ajax + "PassProjectItem&passType=0&type=projectFirstCheck&id=" + projectId + "&userId=" + reviewer + "&developId=" + developId));
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT status FROM Register_CompanyProject WHERE ID=@p0", projectId)));
            // 信用平台的审核与公示取后台登录的审核员：会员这一会话带着审核员的编号，项目、申报都不变
            const string platform = "SelraTra/NorsalixCreditPlatform/AjaxProject.aspx?method=";
            // The same reviewer ID on the credit platform path gets result false for passing,
            // checking and publishing; the reads below show project 1, declaration 2 and activity
            // 2 untouched.
            Assert.Contains("\"result\":false", member.Get(platform + "PassProjectItem&passType=1&type=projectFirstCheck&id=" + projectId + "&userId=" + reviewer + "&developId=" + developId));
            Assert.Contains("\"result\":false", member.Get(platform + "CheckPass&status=4&AuditRemark=&type=projectFirstCheck&userId=" + reviewer + "&developId=" + developId));
            Assert.Contains("\"result\":false", member.Get(platform + "PublishInfo&publishState=1&userId=" + reviewer + "&developId=" + developId));
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT status FROM Register_CompanyProject WHERE ID=@p0", projectId)));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));

            // 不是审核员的不能审核
            Assert.Contains("\"result\":false", member.Get(ajax + "CheckPass&status=3&AuditRemark=&type=projectFirstCheck&userId=999&developId=" + developId));

            // An empty AuditRemark is stored as the role name followed by a default approval text.
            Assert.Contains("\"result\":true", member.Get(ajax + "CheckPass&status=3&AuditRemark=&type=projectFirstCheck&userId=" + reviewer + "&developId=" + developId));
            DataRow row = member.Row("SELECT Status,AuditRemark,CompanyScore,CountyScore,CityScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId);
            Assert.Equal(3, Convert.ToInt32(row["Status"]));
            Assert.Equal("区县审核员：同意。", row["AuditRemark"]);
            // 项目 1 分 + 面积 250 万平方米 20 分 + 注册资本 3000 万元 10 分
            Assert.Equal(31m, Convert.ToDecimal(row["CompanyScore"]));
            Assert.Equal(31m, Convert.ToDecimal(row["CityScore"]));

            // Publishing sets the activity to status 5 and gives it the rank AA from the scores.
            Assert.Contains("\"result\":true", member.Get(ajax + "PublishInfo&publishState=1&userId=" + reviewer + "&developId=" + developId));
            DataRow act = member.Row("SELECT Status,FinalTotal,CreRank FROM Register_WebResourceActivity WHERE ID=@p0", activityId);
            Assert.Equal(5, Convert.ToInt32(act["Status"]));
            Assert.Equal("AA", act["CreRank"]);

            // 公示后出现在信用评价企业与项目名单中
            Assert.Matches("湖滨物业</td><td>AA</td>", _site.Client.GetStringAsync("CompanyQuery.aspx").Result);
            Assert.Matches("湖滨花园</td><td>湖滨物业</td><td>杭州市</td><td>AA</td>", _site.Client.GetStringAsync("ProjectQuery.aspx").Result);
        }

        [Fact]
        public void ProjectQuery_PagerCountsOnlyTheProjectsFound()
        {
            CreditSite member = new CreditSite(_site, "zjquery1");
            // The activity starts at status 5 with rank A, so its projects are already listed
            // publicly.
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (MemberID,Status,CreRank) VALUES (@p0,5,'A'); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,WebResourceActivityID,CompanyName,CompanyCity,YearCapital,Status,ProjectNum,ProjectArea)
                VALUES (@p0,@p1,N'分页物业','3301',100,5,0,0); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();
            // 21 projects are enough to give the list a second page link, as the first check
            // shows; only the last one has the filtered name.
            for (int i = 1; i <= 21; i++)
                member.Scalar("INSERT INTO Register_CompanyProject (developId,ProjectName,status) VALUES (@p0,@p1,1)", developId, (i == 21 ? "筛选小区" : "分页小区") + i);

            PageForm form = PageForm.Get(_site.Client, "ProjectQuery.aspx");
            Assert.Contains(">2</a>", form.Html);
            // The search button's name is taken from the page so the postback names it as the
            // browser would.
            string button = PageForm.Script(form.Html, "<input type=\"submit\" name=\"([^\"]+)\" value=\"查询\"").Groups[1].Value;
            // Filtering by name leaves a single project, so the pager must not offer page 2.
            string found = form.Set("proName", "筛选小区").SubmitForText(button);
            Assert.Contains("筛选小区21", found);
            Assert.DoesNotContain(">2</a>", found);
        }
    }
}
