/*
 * Runs one member's yearly credit report end to end over HTTP through CreditSite. The first
 * project save creates the 2024 report row, and its ID, read from the database, is passed to every
 * later call as id or MainID. The test then checks the project list and the delete rules, saves
 * the service figures, and submits the report. Finally it checks the stored status, area and
 * score, and that a submitted report rejects both a second submit and further project saves.
 */
using System;
using System.Data;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>
    /// The credit platform's yearly report through NorsalixCreditPlatform/AjaxProject.aspx: project list,
    /// property-service figures, then the report, which the system scores.
    /// </summary>
    [Collection("Site")]
    public class NorsalixDeclarationTests
    {
        /// <summary>
        /// The fixture is shared through the Site collection, and each CreditSite built from it
        /// logs in with its own cookie container.
        /// </summary>
        private readonly SiteFixture _site;

        public NorsalixDeclarationTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_FillsProjectsAndSubmitsReport_ReportIsScored()
        {
            CreditSite member = new CreditSite(_site, "nscredit1");
            const string ajax = "SelraTra/NorsalixCreditPlatform/AjaxProject.aspx?method=";

            // 没有项目不能上报；第一次保存项目时建立本年度的上报
            string save = member.Post(ajax + "SaveCreditInfoProject", "resourceid", "2024", "ProjectID", "",
                "Province", "33", "City", "3301", "ProjectName", "钱塘小区", "PropertyType", "1,8", "buildArea", "180000,20000", "CostStandard", "1.8,5",
                "ContractDeadline", "2027-06-30", "PropertyServiceFeesRate", "96", "ChargeMethod", "1", "OwnerCommitteeMember", "2",
                "IsInformationDisclosure", "2", "IsrefuseClassification", "2", "IsPartyOrganization", "1", "IsAffordableHousing", "1", "IsOldResidentialArea", "1", "Honor", "2");
            Assert.Contains("\"code\":200", save);
            // The save's answer is only checked for code 200, so the new report's ID is looked up
            // by member and year.
            string mainId = member.Scalar("SELECT ID FROM CreditReportingMain WHERE CreateMemberID=@p0 AND ResourceID='2024'", member.MemberID).ToString();

            string list = member.Get(ajax + "GetCreditProjects&id=" + mainId);
            Assert.Contains("钱塘小区", list);
            Assert.Contains("浙江省", list);
            Assert.Contains("优秀项目", list);
            // 别的会员带这个项目的编号删除，项目仍在；会员自己删掉的项目，上报的项目数、面积与得分不再算它
            string projectId = member.Scalar("SELECT ID FROM CreditProject WHERE MainID=@p0", mainId).ToString();
            // The second member logs in with a fresh CreditSite, so this delete carries that
            // member's cookies and not the owner's.
            Assert.Contains("无权操作该记录", new CreditSite(_site, "nscredit2").Get(ajax + "DeleteCreditProject&projectId=" + projectId));
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM CreditProject WHERE MainID=@p0", mainId)));
            member.Post(ajax + "SaveCreditInfoProject&id=" + mainId, "resourceid", "2024", "ProjectID", "", "ProjectName", "临时小区", "PropertyType", "1", "buildArea", "1000", "CostStandard", "1");
            string extraId = member.Scalar("SELECT ID FROM CreditProject WHERE MainID=@p0 AND ProjectName=N'临时小区'", mainId).ToString();
            // The extra project is added and deleted so that its area of 1000 must not reach the
            // report's totals checked after submitting.
            Assert.Contains("删除成功", member.Get(ajax + "DeleteCreditProject&projectId=" + extraId));
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM CreditProject WHERE MainID=@p0", mainId)));

            member.Post(ajax + "SaveCreditPropertyServiceProjects&MainID=" + mainId + "&ResourceID=2024", "a216", "2", "b216", "30000", "a217", "1", "b217", "10000");
            // ConsultantNum 2 in the stored figures shows that the posted form fields were saved
            // against this report.
            Assert.Contains("\"ConsultantNum\":2", member.Get(ajax + "GetCreditPropertyServiceProjects&MainID=" + mainId));
            member.Get(ajax + "SubmitCreditProject&MainID=" + mainId + "&ResourceID=2024");

            string submit = member.Get(ajax + "CreditSubmitCreditReportingMain&MainID=" + mainId + "&ResourceID=2024");
            Assert.Contains("上报成功", submit);
            DataRow row = member.Row("SELECT ReportingStatus,ProjectNum,ProjectArea,SystemScore FROM CreditReportingMain WHERE ID=@p0", mainId);
            Assert.Equal(1, Convert.ToInt32(row["ReportingStatus"]));
            // 180000 + 20000 from the first project's two buildArea values; the deleted project's
            // 1000 is not added.
            Assert.Equal(200000m, Convert.ToDecimal(row["ProjectArea"]));
            // 项目 2 分 + 面积 20 万平方米 2 分 + 信息公示、垃圾分类各 1 分 + 优秀项目 2 分 + 顾问服务与合同储备 3 个 3 分
            Assert.Equal(11m, Convert.ToDecimal(row["SystemScore"]));

            // 已上报的不能再上报，也不能再改项目
            Assert.Contains("请勿重复上报", member.Get(ajax + "CreditSubmitCreditReportingMain&MainID=" + mainId + "&ResourceID=2024"));
            // Saving a project into the submitted report must add nothing, so the count stays at
            // 1.
            member.Post(ajax + "SaveCreditInfoProject&id=" + mainId, "resourceid", "2024", "ProjectName", "后加小区", "PropertyType", "1", "buildArea", "1000", "CostStandard", "1");
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM CreditProject WHERE MainID=@p0", mainId)));
        }
    }
}
