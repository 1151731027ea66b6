using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;
using ZXing;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class MeetingRegistrationTests
    {
        private readonly SiteFixture _site;

        public MeetingRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_RegistersForAMeetingWithHotelAndInvoice_EditsAndPrintsTheNotice()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, Content, PublicDate, MemberType, IsShowHotel, IsShowInvoice) VALUES ('10600103', 1, N'会员大会', N'<p>会议通知</p>', GETDATE(), '0', 1, 1) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            long classId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName, StudyDate, StudyDateEnd, TrainingBeginDate, TrainingEndDate, RegisterBeginDate, RegisterEndDate, StudyPlace, Price, DiscountPrice, StudentCount, HotelCount, MemberType, Status) VALUES (" + resourceId + ", N'大会', '2099-05-10', '2099-05-11', '2099-05-10', '2099-05-11', '2000-01-01', '2099-05-01', N'会议中心', 500, 400, 100, 50, 0, 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces (TrainingClassID, HotelID, HotelName, HotelDate, StandRoomSum, SingRoomSum, Type, StateID, ViewState, OrderID) VALUES (" + classId + ", 3, N'会议酒店', '20990510', 1, 0, 0, 1, 1, 1)");
            ActivitySite.RegisterAndLogIn(_site, "meeting" + classId);

            string form = _site.Client.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?ID=" + resourceId).Result;
            Assert.Contains("<option value=\"3\">会议酒店</option>", form);
            Assert.Contains("value=\"20990510\"", form);

            string url = "SelraTra/Meeting/MeetingInfoV2.aspx?method=registeredit";
            var post = new Dictionary<string, string>
            {
                { "INCID", classId + "," }, { "MID", "0" }, { "StudentID", "ID1\t0㊣MemberName1\t赵六㊣Mobile1\t13700000001" },
                { "BillList", "Invoice0\t㊣BillCompanyName0\t会议公司㊣BillTaxpayer0\t9133㊣BillPeopleNum0\t1㊣BillMoney0\t500㊣BillAddress0\ta㊣BillPhone0\t1㊣BillBank0\tb㊣BillMail0\tc" },
                { "IsHotel", "1" }, { "HotelID", "3" }, { "DateList", "20990510,3,0#" },
                { "QRCodeSaveDir", Path.Combine(_site.SiteDir, "SelraTra", "Meeting", "QCodeImg") + Path.DirectorySeparatorChar },
            };
            Assert.StartsWith("{value:-1,", ActivitySite.Post(_site, url, post)); // one standard room holds two people
            post["DateList"] = "20990510,2,0#";
            Assert.StartsWith("{value:0,", ActivitySite.Post(_site, url, post));

            long regId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));
            string code = (string)ActivitySite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + regId);
            Assert.Equal("会议公司", ActivitySite.Sql(_site, "SELECT BillCompanyName FROM Register_Invoice WHERE IsNull(Kind,0)=0 AND RegisterID=" + regId));
            Assert.Contains("selected  >会议酒店", _site.Client.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?method=edit&cid=" + regId).Result);

            string print = _site.Client.GetStringAsync("SelraTra/Meeting/MyRegisterPrint.aspx?ID=" + regId).Result;
            Assert.Contains("赵六", print);
            string img = Regex.Match(print, "src=\"(QCodeImg/[^\"]+)\"").Groups[1].Value;
            long stuId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MIN(ID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId));
            using (Bitmap bmp = new Bitmap(new MemoryStream(_site.Client.GetByteArrayAsync("SelraTra/Meeting/" + img).Result)))
                Assert.Equal(code + "%23" + stuId, new BarcodeReader().Decode(bmp).Text);
        }
    }
}
