using System;
using System.IO;
using System.Net.Http;
using Enterprise.Tests.Site;
using Newtonsoft.Json;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class AjaxWebRegistrationTests
    {
        private readonly SiteFixture _site;

        public AjaxWebRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        private static string Args(long cls, long hotel, int standRooms, string qrDir, string special)
        {
            return JsonConvert.SerializeObject(new
            {
                TrainingClassID = cls + "", PayMode = 1, StudentID = MeetingSite.SaveString("Mobile", "13800000009", "Address", "北京"), BuyBook = "0", ReceiveBookWay = "1",
                ReceiveReceiptWay = "1", IsHotel = "1", IsMeal = "0", IsVisit = "0", InDate = "2030-05-09", OutDate = "2030-05-11", QRCodeSaveDir = qrDir,
                specialRequirements = special, agencyId = 0L, studentType = 0, billNeed = 0, billHead = "", billAddress = "", billLinkMan = "", billPhone = "",
                fileAttach = "", fileName = "", LunchFee = "0", HotelMealsFee = "0", BankValue = "", InvoiceName = "", InvoiceContent = "", InvoiceInfo = "",
                MeetPlaceID = hotel + "", StandRoomSum = standRooms + "", SingRoomSum = "0", TaxQuestion = "", contactName = "王五", contactMobile = "13900000000"
            });
        }

        [Fact]
        public void Member_RegistersThroughAjaxWeb_WithHotelRoomStock_ThenEdits()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会W", 10);
            long hotel = Convert.ToInt64(MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_Hotel(TrainingClassID,HotelName,StandRoomSum,SingRoomSum) VALUES(" + m[1] + ",N'会议酒店',1,0) SELECT SCOPE_IDENTITY()"));
            HttpClient c = MeetingSite.NewMember(_site, "ajw" + DateTime.Now.Ticks % 100000);
            string qrDir = Path.Combine(_site.SiteDir, "qrw") + "/";

            string full = MeetingSite.Ajax(c, "SelraTra.Meeting.AjaxWeb", "TrainingClassRegister", Args(m[1], hotel, 2, qrDir, ""));
            Assert.Contains("剩余双人间数量不足", full);

            string ok = MeetingSite.Ajax(c, "SelraTra.Meeting.AjaxWeb", "TrainingClassRegister", Args(m[1], hotel, 1, qrDir, "靠窗"));
            Assert.Contains("value:0", ok);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT StandRoomSum FROM Register_Meeting_MemberRegister WHERE MeetPlaceID=" + hotel + " AND ID=" + reg)));
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            Assert.StartsWith(regNo + "#", Uri.UnescapeDataString(MeetingSite.DecodeQr(File.ReadAllBytes(qrDir + regNo + ".jpg"))));

            // the only double room is now taken by this registration: another member cannot book it, the edit may keep it
            HttpClient other = MeetingSite.NewMember(_site, "ajx" + DateTime.Now.Ticks % 100000);
            Assert.Contains("剩余双人间数量不足", MeetingSite.Ajax(other, "SelraTra.Meeting.AjaxWeb", "TrainingClassRegister", Args(m[1], hotel, 1, qrDir, "")));
            string edit = JsonConvert.SerializeObject(new
            {
                MemberRegisterID = reg + "", PayMode = 2, StudentID = "", BuyBook = "0", ReceiveBookWay = "1", ReceiveReceiptWay = "1", IsHotel = "1", IsMeal = "1", IsVisit = "0",
                InDate = "2030-05-09", OutDate = "2030-05-11", specialRequirements = "无烟房", agencyId = 0L, billNeed = 0, billHead = "", billAddress = "", billLinkMan = "", billPhone = "",
                fileAttach = "", fileName = "", LunchFee = "0", HotelMealsFee = "0", BankValue = "", InvoiceName = "", InvoiceContent = "", InvoiceInfo = "",
                MeetPlaceID = hotel + "", StandRoomSum = "1", SingRoomSum = "0", TaxQuestion = "", contactName = "王五", contactMobile = "13900000000"
            });
            Assert.Contains("value:0", MeetingSite.Ajax(c, "SelraTra.Meeting.AjaxWeb", "TrainingClassRegisterEdit", edit));
            Assert.Equal("无烟房", Convert.ToString(MeetingSite.Sql(_site, "SELECT specialRequirements FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID=" + reg)));
        }
    }
}
