using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class MeetingRegistrationTests
    {
        private readonly SiteFixture _site;

        public MeetingRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        private string Register(HttpClient c, long cls, string mid, params string[] people)
        {
            return Register(c, "MeetingInfoV2", cls, mid, people);
        }

        private string Register(HttpClient c, string page, long cls, string mid, params string[] people)
        {
            return MeetingSite.Post(c, "SelraTra/Meeting/" + page + ".aspx?method=registeredit",
                "INCID", cls + ",", "MID", mid, "IsHotel", "0", "LunchFee", "0", "ContactName", "王五", "ContactPhone", "13900000000",
                "QRCodeSaveDir", System.IO.Path.Combine(_site.SiteDir, "qr") + "/",
                "StudentID", MeetingSite.SaveString(people),
                "BillList", MeetingSite.SaveString("Invoice0", "", "BillCompanyName0", "甲公司", "BillTaxpayer0", "91110000", "BillPeopleNum0", "2",
                    "BillMoney0", "1600", "BillAddress0", "北京", "BillPhone0", "010-1", "BillBank0", "工行", "BillMail0", "a@b.c", "BillContact0", "赵六", "BillType0", "2", "BillCredit0", ""));
        }

        [Fact]
        public void Member_RegistersAttendeesWithInvoice_SeesItListed_PrintsNoticeWithQrCodes()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会A", 10);
            HttpClient c = MeetingSite.NewMember(_site, "meetA" + DateTime.Now.Ticks % 100000);

            string form = c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?ID=" + m[0]).Result;
            Assert.Contains("年会A第一批", form);
            Assert.Contains("value=\"" + m[1] + "\"", form);

            string r = Register(c, m[1], "0", "MemberName1", "张三", "Mobile1", "13800000001", "MemberName2", "李四", "Mobile2", "13800000002");
            Assert.StartsWith("{value:0,", r);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            Assert.Equal(1600m, Convert.ToDecimal(MeetingSite.Sql(_site, "SELECT ShouldBalance FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg)));

            string edit = c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?method=edit&cid=" + reg).Result;
            Assert.Contains("\"BillCompanyName\":\"甲公司\"", edit);
            Assert.Contains("\"MemberName\":\"李四\"", edit);

            string list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            Assert.Contains(regNo, list);
            Assert.Contains("年会A", list);

            string bills = c.GetStringAsync("SelraTra/Meeting/BillList.aspx").Result;
            Assert.Contains("甲公司", bills);

            string print = c.GetStringAsync("SelraTra/Meeting/MyRegisterPrint.aspx?ID=" + reg).Result;
            Assert.Contains("张三", print);
            MatchCollection imgs = Regex.Matches(print, "QCodeImg/([0-9a-f-]+\\.jpg)");
            Assert.Equal(2, imgs.Count);
            string qr = MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Meeting/QCodeImg/" + imgs[0].Groups[1].Value).Result);
            long stu = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MIN(ID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg));
            Assert.Equal(Uri.EscapeDataString(regNo + "#" + stu), qr);

            // someone else's notice is refused
            HttpClient other = MeetingSite.NewMember(_site, "meetB" + DateTime.Now.Ticks % 100000);
            Assert.DoesNotContain("张三", other.GetStringAsync("SelraTra/Meeting/MyRegisterPrint.aspx?ID=" + reg).Result);

            // cancel
            Assert.StartsWith("{value:0,", c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?method=del&ID=" + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }

        [Fact]
        public void Registration_RefusesFullBatchAndSecondRegistrationOfSameMeeting()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会B", 2);
            HttpClient c = MeetingSite.NewMember(_site, "meetC" + DateTime.Now.Ticks % 100000);
            string full = Register(c, m[1], "0", "MemberName1", "甲", "Mobile1", "13700000001", "MemberName2", "乙", "Mobile2", "13700000002", "MemberName3", "丙", "Mobile3", "13700000003");
            Assert.StartsWith("{value:-1001,", full);

            Assert.StartsWith("{value:0,", Register(c, m[1], "0", "MemberName1", "甲", "Mobile1", "13700000001"));
            Assert.StartsWith("{value:-1,", Register(c, m[1], "0", "MemberName1", "乙", "Mobile1", "13700000002"));
            Assert.Contains("你已经报名", c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?ID=" + m[0]).Result);
        }

        [Theory]
        [InlineData("MeetingInfoV2_Bj")]
        [InlineData("MeetingInfoV2_Norsalix")]
        [InlineData("MeetingInfoV2_wh")]
        [InlineData("MeetingInfoV2_zzs")]
        [InlineData("ZzsMeetingInfo")]
        public void EveryAssociationForm_RegistersEditsAndCancels(string page)
        {
            long[] m = MeetingSite.AddMeeting(_site, "会议" + page, 10);
            HttpClient c = MeetingSite.NewMember(_site, "m" + page.Length + DateTime.Now.Ticks % 1000000);
            Assert.Contains("value=\"" + m[1] + "\"", c.GetStringAsync("SelraTra/Meeting/" + page + ".aspx?ID=" + m[0]).Result);

            Assert.StartsWith("{value:0,", Register(c, page, m[1], "0", "MemberName1", "张三", "Mobile1", "13800000001", "IsMeal1", "0", "Is_Hotel1", "0", "DateList1", ""));
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            if (page != "ZzsMeetingInfo") // that form takes no invoices
                Assert.Equal("甲公司", MeetingSite.Sql(_site, "SELECT BillCompanyName FROM Register_Invoice WHERE Kind=0 AND RegisterID=" + reg));
            Assert.Contains("张三", c.GetStringAsync("SelraTra/Meeting/" + page + ".aspx?method=edit&cid=" + reg).Result);

            Assert.StartsWith("{value:0,", c.GetStringAsync("SelraTra/Meeting/" + page + ".aspx?method=del&ID=" + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }

        [Fact]
        public void Notice_ShowsBatchesAndAttachments_AndCountsHits()
        {
            long[] m = MeetingSite.AddMeeting(_site, "通知会议", 10);
            MeetingSite.Sql(_site, "INSERT INTO System_File(FileID,FileName,URL,FileSize) VALUES(" + (900000 + m[0]) + ",N'会议议程.pdf','SelraTra/upload/a.pdf',2048)");
            MeetingSite.Sql(_site, "UPDATE WEB_Resource SET FileID=" + (900000 + m[0]) + ",Hits=3 WHERE ID=" + m[0]);
            string page = new HttpClient().GetStringAsync(_site.BaseUrl + "SelraTra/Meeting/Show.aspx?ID=" + m[0]).Result;
            Assert.Contains("通知会议第一批", page);
            Assert.Contains("会议议程.pdf", page);
            Assert.Contains("gomeetinginfo(" + m[0] + ")", page);
            Assert.Equal(4, Convert.ToInt32(MeetingSite.Sql(_site, "SELECT Hits FROM WEB_Resource WHERE ID=" + m[0])));
        }
    }
}
