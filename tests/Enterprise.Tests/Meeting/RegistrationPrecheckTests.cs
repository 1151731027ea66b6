/*
 * Checks the Ajax prechecks made before a meeting or training registration, and the split of the
 * invoice list. A meeting with 4 seats and a company limit of 3 is registered for two people by
 * one member. The remaining counts seen by that member and by another member are then compared.
 * The invoice test forces a training registration with the same ID as a meeting registration, so
 * the list page must keep the two kinds apart.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class RegistrationPrecheckTests
    {
        private readonly SiteFixture _site;

        public RegistrationPrecheckTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Prechecks_CountSeatsAndCompanyQuota_AndInvoiceSwitch()
        {
            long[] m = MeetingSite.AddMeeting(_site, "名额会议", 4);
            MeetingSite.Sql(_site, "UPDATE WEB_Resource SET CompanyLimitedNum=3 WHERE ID=" + m[0]);
            HttpClient a = MeetingSite.NewMember(_site, "pcA" + DateTime.Now.Ticks % 1000000);
            HttpClient b = MeetingSite.NewMember(_site, "pcB" + DateTime.Now.Ticks % 1000000);
            // Member a registers two people and no invoice, using 2 of the 4 seats.
            Assert.StartsWith("{value:0,", MeetingSite.Register(MeetingSite.RegisterForm(a, "MeetingInfoV2", m[0]), m[1],
                new[] { new[] { "MemberName", "甲", "Mobile", "13600000001" }, new[] { "MemberName", "乙", "Mobile", "13600000002" } }, new string[0][]));

            // seats left for another member: 4 - 2; the quota of member a: 3 - 2
            Assert.Contains("\"registerCount\":\"2\"", b.GetStringAsync("SelraTra/Meeting/AjaxService.aspx?method=GetSurplusRegisterNum&classId=" + m[1]).Result);
            // Member a has used 2 of its 3 company places, so 1 is left; member b has used none
            // and sees the full 3.
            Assert.Equal("1", a.GetStringAsync("SelraTra/Meeting/AjaxService.aspx?method=GetMeetingLimitNum&registerId=0&resourceId=" + m[0]).Result);
            Assert.Equal("3", b.GetStringAsync("SelraTra/Meeting/AjaxService.aspx?method=GetMeetingLimitNum&registerId=0&resourceId=" + m[0]).Result);

            long[] t = MeetingSite.AddTraining(_site, "发票培训");
            // A client without cookies sends resourceId=undefined, as a page script would before
            // the value is set; the answer must still be "1".
            Assert.Equal("1", new HttpClient().GetStringAsync(_site.BaseUrl + "SelraTra/Training/AjaxTraining.aspx?method=GetInvoiceShowState&resourceId=undefined&registerId=" + t[0]).Result);
        }

        [Fact]
        public void MyInvoices_KeepMeetingAndTrainingInvoicesApart()
        {
            long[] m = MeetingSite.AddMeeting(_site, "发票会议", 10);
            HttpClient c = MeetingSite.NewMember(_site, "inv" + DateTime.Now.Ticks % 1000000);
            MeetingSite.Register(MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]), m[1], new[] { new[] { "MemberName", "甲", "Mobile", "13500000001" } },
                new[] { new[] { "BillCompanyName", "只属会议公司", "BillTaxpayer", "1", "BillPeopleNum", "1", "BillMoney", "800" } });
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            long me = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MemberID FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            // a training registration of the same member that happens to have the same ID
            MeetingSite.Sql(_site, "SET IDENTITY_INSERT Register_MemberRegister ON INSERT INTO Register_MemberRegister(ID,MemberID,Status) VALUES(" + reg + "," + me + ",1) SET IDENTITY_INSERT Register_MemberRegister OFF");

            string page = c.GetStringAsync("SelraTra/Meeting/BillList.aspx").Result;
            // Text before the trainingBills marker is the meeting part: the company name must
            // appear there and nowhere after it.
            int training = page.IndexOf("trainingBills", StringComparison.Ordinal);
            Assert.True(page.IndexOf("只属会议公司", StringComparison.Ordinal) < training);
            Assert.DoesNotContain("只属会议公司", page.Substring(training));
        }
    }
}
