/*
 * Covers the member's one-time pre-filing with a business licence and how its state shows in the
 * credit centre. Save loads the pre-filing form, gets an attachment group number from the page's
 * uploadFile AJAX method, fills the company fields, attaches the licence under that group and
 * submits. It returns the raw reply, so callers can check both success and refusal. The test
 * checks the centre before filing, after filing, after a repeated filing and after the rows are
 * set as approved with a rating.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Credit-platform pre-filing with the business licence upload (CreditInfoPreAdd), and its status in the credit centre (CreditCenter).</summary>
    [Collection("Site")]
    public class CreditPreFilingTests
    {
        private readonly SiteFixture _site;

        public CreditPreFilingTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Every call posts the same company data, so calling it twice is a repeated filing for the
        /// same member.
        /// </summary>
        private static string Save(CreditSite member)
        {
            PageForm form = PageForm.Get(member.Client, "SelraTra/NorsalixCreditPlatform/CreditInfoPreAdd.aspx");
            // 附件组号由页面的 AjaxPro 方法取得
            PageForm.Script(form.Html, @"CreditInfoPreAdd\.uploadFile\(\)");
            // The first run of digits in the reply is the group number, for example "1234" from a
            // reply holding 1234.
            string fileId = Regex.Match(member.Ajax("SelraTra.NorsalixCreditPlatform.CreditInfoPreAdd", "uploadFile", new { }), "\\d+").Value;
            // BusinessLicense gets both the group number and the file, so the stored file lands in
            // that group; the System_File lookup by BusinessLicense relies on this.
            form.Set("CompanyName", "钱江物业").Set("CreditCode", "91330100MA2XXXXX0X").Set("AreaCodes", "330000").Set("BusinessLicense", fileId)
                .SetFile("BusinessLicense", "licence.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 licence"));
            return CreditSite.SendAsScript(form);
        }

        [Fact]
        public void Member_PreFilesWithLicence_OnceUntilRejected()
        {
            CreditSite member = new CreditSite(_site, "prefile1");
            // Before any filing the centre offers 去预填报.
            Assert.Contains("去预填报", member.Get("SelraTra/NorsalixCreditPlatform/CreditCenter.aspx"));
            Assert.Contains("\"result\":200", Save(member));
            Assert.Equal("licence.pdf", member.Scalar("SELECT FileName FROM System_File WHERE FileID=(SELECT BusinessLicense FROM CreditPreReporting WHERE CreateMemberID=@p0)", member.MemberID));
            Assert.Contains("已上报待审核", member.Get("SelraTra/NorsalixCreditPlatform/CreditCenter.aspx"));
            // A second filing by the same member is refused with 已存在预填报信息.
            Assert.Contains("已存在预填报信息", Save(member));

            // 审核通过后信用中心显示评级
            string mainId = member.Scalar("INSERT INTO CreditReportingMain (ResourceID,CreateMemberID,ReportingStatus,ProjectNum,SystemScore) VALUES ('2024',@p0,2,3,18); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            member.Scalar("UPDATE CreditPreReporting SET ReportingStatus=2,AuditRemark=N'资料齐全' WHERE CreateMemberID=@p0", member.MemberID);
            member.Scalar("INSERT INTO CreditRatingRecord (MainID,MemberID,CreditRating,Status,NorsalixAuditDate) VALUES (@p0,@p1,'AA',2,'2024-12-01')", mainId, member.MemberID);
            string center = member.Get("SelraTra/NorsalixCreditPlatform/CreditCenter.aspx");
            Assert.Contains("审核通过", center);
            Assert.Contains("资料齐全", center);
            Assert.Contains("<td>AA</td>", center);
        }
    }
}
