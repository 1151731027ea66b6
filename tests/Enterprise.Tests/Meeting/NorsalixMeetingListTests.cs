/*
 * Checks the department-filtered meeting home page from end to end. Two meetings are put in
 * different departments, and a member with a registration for one of them is written straight into
 * the database. The page is then fetched while a system parameter row exists, and that row is
 * removed again in a finally block. The test checks the listed meeting link, that the other
 * department's meeting is absent, and the registration's ID, amount and payment-file link. Last,
 * it runs the page's delete action through the same Ajax call the page script makes.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class NorsalixMeetingListTests
    {
        private readonly SiteFixture _site;

        public NorsalixMeetingListTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void MeetingHome_ListsOpenMeetingsOfItsDepartments_AndTheMembersRegistrations()
        {
            long[] m = MeetingSite.AddMeeting(_site, "学会年会N", 10);
            long[] other = MeetingSite.AddMeeting(_site, "分会年会X", 10);
            // Two statements run in one batch: the first meeting goes to department 1001 and the
            // other to 1009, so only the first may appear on the page.
            MeetingSite.Sql(_site, "UPDATE WEB_Resource SET DepartmentID=1001 WHERE ID=" + m[0] + " UPDATE WEB_Resource SET DepartmentID=1009 WHERE ID=" + other[0]);
            string user = "nml" + DateTime.Now.Ticks % 100000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            long me = MeetingSite.MemberId(_site, user);
            // ShouldBalance 800 and DiscountBalance 200 are stored so that the page is expected to
            // show 800 - 200 = 600, which is asserted below.
            MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_MemberRegister(RegisterID,MemberID,ResourceID,RegisterDate,Status,ShouldBalance,DiscountBalance,ActuralBalance,BankFile) VALUES('NM" + me + "'," + me + "," + m[0] + ",GETDATE(),0,800,200,0,'Upload/pay" + me + ".jpg')");

            string page;
            // The parameter row lives only for the one page request; the finally block deletes it
            // even if the request throws, so no other test sees it.
            MeetingSite.Sql(_site, "INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10704017,'1','1',N'行业会议')");
            try { page = c.GetStringAsync("SelraTra/Meeting/NorsalixMeetingDefault.aspx").Result; }
            finally { MeetingSite.Sql(_site, "DELETE FROM System_ParamValue WHERE ParamTypeID=10704017"); }
            Assert.Contains("MeetingInfoV2_Norsalix.aspx?ID=" + m[0], page);
            Assert.DoesNotContain("分会年会X", page);
            Assert.Contains("NM" + me, page);
            Assert.Contains(">600<", page);
            Assert.Contains("/Upload/pay" + me + ".jpg\">下载缴费信息", page);
            // 删除 of the registration: the page's _trclass.del sends its ID to AjaxWeb.DelMemberRegister
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE RegisterID='NM" + me + "'"));
            Assert.Contains("_trclass.del(" + reg + ")", page);
            // Fails if the page's del handler no longer passes its id to
            // AjaxWeb.DelMemberRegister, which is the call imitated next.
            PageForm.Script(page, "del: function \\(id\\) \\{[\\s\\S]*?AjaxWeb\\.DelMemberRegister\\(id,");
            // The delete must answer value:0 and leave no registration row with that ID.
            Assert.Contains("value:0", MeetingSite.Ajax(c, page, "DelMemberRegister", reg));
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }
    }
}
