/*
 * Creates a credit declaration by SQL and drives the member's project calls on two ajax pages,
 * CreditManage and NorsalixCreditPlatform, which share method names. A project is saved, and
 * submitting is refused until a contract file is set; a second project is added and removed again.
 * A second member's attempts against these IDs are all refused. Submitting then sets the
 * declaration's status, project count, total area and score from its projects and registered
 * capital.
 */
using System.Data;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>The member's credit declaration through CreditManage/AjaxProject.aspx: projects, then the report.</summary>
    [Collection("Site")]
    public class CreditManageDeclarationTests
    {
        private readonly SiteFixture _site;

        public CreditManageDeclarationTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AddsProjectAndSubmits_DeclarationIsScored()
        {
            CreditSite member = new CreditSite(_site, "zjcredit1");
            // Status 0 is the state the other member's attempts must leave unchanged. YearCapital
            // 500 feeds the score checked at the end.
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,CompanyName,YearCapital,Status,Province,City,Area)
                VALUES (@p0,N'西湖物业',500,0,'33','3301','330106'); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            const string ajax = "SelraTra/CreditManage/AjaxProject.aspx?method=";

            // 没有合同附件的项目不能上报
            string save = member.Post(ajax + "SaveProject&projectId=&type=&userId=" + member.MemberID,
                "developId", developId, "Province", "33", "City", "3301", "Area", "330106", "Street", "330106001",
                "ProjectName", "西湖花园", "PropertyType", "2,8", "buildArea", "120000,30000", "CostStandard", "2.5,6", "ProjectHomeNum", "800,0",
                "ContractBeginDate", "2024-01-01", "ContractCloseDate", "2026-12-31", "CostType", "1", "QwnersCommittee", "2");
            Assert.Contains("\"code\":100", save);
            // Submitting is refused while the only project has no contract file.
            Assert.Contains("项目附件未上传", member.Get(ajax + "PutUpDevelopInfo&type=&userId=" + member.MemberID + "&developId=" + developId));

            string projectId = member.Scalar("SELECT ID FROM Register_CompanyProject WHERE developId=@p0", developId).ToString();
            // Saving with the project's ID updates that project, here adding the contract file
            // that allows the declaration to be submitted.
            member.Post(ajax + "SaveProject&projectId=" + projectId + "&type=&userId=" + member.MemberID,
                "developId", developId, "Area", "330106", "Street", "330106001", "ProjectName", "西湖花园", "ContractFile", "CFile_1.pdf");

            // 信用平台的同名方法：会员在自己的申报中存、删项目
            const string platform = "SelraTra/NorsalixCreditPlatform/AjaxProject.aspx?method=";
            Assert.Contains("\"code\":100", member.Post(platform + "SaveProject&projectId=&type=&userId=" + member.MemberID,
                "developId", developId, "Area", "330106", "Street", "330106001", "ProjectName", "临时花园", "PropertyType", "1", "buildArea", "1000", "CostStandard", "1"));
            string extraId = member.Scalar("SELECT ID FROM Register_CompanyProject WHERE developId=@p0 AND ProjectName=N'临时花园'", developId).ToString();
            // The extra project is deleted again, so the declaration still holds one project when
            // it is scored.
            Assert.Contains("\"code\":100", member.Get(platform + "DeleteProject&type=&projectId=" + extraId + "&userId=" + member.MemberID + "&developId=" + developId));
            // 别的会员带这份申报、这个项目的编号在信用平台与本处删、存、上报，申报与项目都不变
            CreditSite other = new CreditSite(_site, "zjcredit2");
            string otherDevelopId = other.Scalar("INSERT INTO Register_CompanyDeveloperInfo (MemberID,CompanyName,Status) VALUES (@p0,N'别家物业',0); SELECT SCOPE_IDENTITY()", other.MemberID).ToString();
            // Each call below either uses the owner's userId or declaration ID, or sends the
            // owner's project under the other member's own declaration; every one must be refused.
            Assert.Contains("无权操作该记录", other.Get(platform + "DeleteProject&type=&projectId=" + projectId + "&userId=" + member.MemberID + "&developId=" + developId));
            Assert.Contains("无权操作该记录", other.Post(platform + "SaveProject&projectId=&type=&userId=" + member.MemberID, "developId", developId, "Area", "330106", "Street", "330106001", "ProjectName", "别家花园"));
            Assert.Contains("无权操作该记录", other.Post(platform + "SaveProject&projectId=" + projectId + "&type=&userId=" + other.MemberID, "developId", otherDevelopId, "Area", "330106", "Street", "330106001", "ProjectName", "别家花园"));
            // Submit refusals answer with result false instead of the rights message.
            Assert.Contains("\"result\":false", other.Get(platform + "PutUpDevelopInfo&type=&userId=" + member.MemberID + "&developId=" + developId));
            Assert.Contains("无权操作该记录", other.Get(ajax + "DeleteProject&type=&projectId=" + projectId + "&userId=" + member.MemberID + "&developId=" + developId));
            Assert.Contains("无权操作该记录", other.Post(ajax + "SaveProject&projectId=&type=&userId=" + member.MemberID, "developId", developId, "Area", "330106", "Street", "330106001", "ProjectName", "别家花园"));
            Assert.Contains("无权操作该记录", other.Post(ajax + "SaveProject&projectId=" + projectId + "&type=&userId=" + other.MemberID, "developId", otherDevelopId, "Area", "330106", "Street", "330106001", "ProjectName", "别家花园"));
            Assert.Contains("\"result\":false", other.Get(ajax + "PutUpDevelopInfo&type=&userId=" + member.MemberID + "&developId=" + developId));
            Assert.Equal("西湖花园", member.Scalar("SELECT ProjectName FROM Register_CompanyProject WHERE ID=@p0 AND developId=@p1", projectId, developId));
            Assert.Equal(1, System.Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM Register_CompanyProject WHERE developId=@p0", developId)));
            Assert.Equal(0, System.Convert.ToInt32(member.Scalar("SELECT Status FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));

            // The list shows names for the street and property-type codes that were posted, not
            // the codes themselves.
            string list = member.Get(ajax + "GetProjects&type=&viewType=&userId=" + member.MemberID + "&developId=" + developId);
            Assert.Contains("西湖花园", list);
            Assert.Contains("北山街道", list);
            Assert.Contains("高层住宅", list);

            Assert.Contains("\"result\":true", member.Get(ajax + "PutUpDevelopInfo&type=&userId=" + member.MemberID + "&developId=" + developId));
            DataRow row = member.Row("SELECT Status,ProjectNum,ProjectArea,BasicInfoScore,CompanyScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId);
            Assert.Equal(2, System.Convert.ToInt32(row["Status"]));
            // ProjectNum is 1 because the platform's extra project was deleted and all of the
            // other member's saves were refused.
            Assert.Equal(1, System.Convert.ToInt32(row["ProjectNum"]));
            // 120000 + 30000, from the two property types of the one project.
            Assert.Equal(150000m, System.Convert.ToDecimal(row["ProjectArea"]));
            // 项目 1 分 + 面积 15 万平方米 1 分 + 注册资本 500 万元 5 分
            Assert.Equal(7m, System.Convert.ToDecimal(row["CompanyScore"]));
        }
    }
}
