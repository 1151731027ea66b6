/*
 * Drives registration for a meeting through MeetingInfo.aspx as its page script would. Each test
 * creates a meeting (m[0] the meeting, m[1] its batch), reads lists and values from the page's
 * HTML and scripts, posts the AjaxWeb calls through PageForm and MeetingSite.AjaxForm, and checks
 * the stored rows with SQL. One test follows a member from the book and receipt lists through an
 * uploaded attachment to a hotel room limited by stock; the other has a company member register
 * its people.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    /// <summary>
    /// Tests in one xUnit collection run one after another and share the one running site and
    /// database.
    /// </summary>
    [Collection("Site")]
    public class AjaxWebRegistrationTests
    {
        private readonly SiteFixture _site;

        public AjaxWebRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Unescapes a radio list from an Ajax answer and returns the digits of the value of the
        /// first input tag whose attributes have checked after value, which is how the list marks
        /// its default choice.
        /// </summary>
        private static string Checked(string radios)
        {
            return PageForm.Script(COSystemLib.Base.PublicFunction.unescape(radios), "<input[^>]*value='(\\d+)'[^>]*checked").Groups[1].Value;
        }

        [Fact]
        public void Member_RegistersOnTheMeetingPage_WithAttachment_AndHotelRoomStock()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会W", 10);
            // One hotel for the batch with StandRoomSum 1 and SingRoomSum 0, so the requests below
            // for two rooms, then one, meet a stock of one double room.
            MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_Hotel(TrainingClassID,HotelName,StandRoomSum,SingRoomSum) VALUES(" + m[1] + ",N'会议酒店',1,0)");
            HttpClient c = MeetingSite.NewMember(_site, "ajw" + DateTime.Now.Ticks % 100000);
            string url = "SelraTra/Meeting/MeetingInfo.aspx?ID=" + m[0];
            PageForm f = PageForm.Get(c, url, "//form[@id='regForm']");
            Assert.Contains("年会W第一批", f.Html);

            // the page's lists: the ways of receiving books and receipts (the registration-number rules are no way), the hotels of the meeting
            string books = COSystemLib.Base.PublicFunction.unescape(MeetingSite.Ajax(c, f.Html, "GetReceiveBookWayRadioList"));
            Assert.Contains("现场领取", books);
            Assert.DoesNotContain("报名号", books);
            // Takes the radio whose following label reads 教材邮寄 rather than the checked one, so the
            // stored ReceiveBookWay can be compared with a known choice.
            string bookWay = PageForm.Script(books, "value='(\\d+)'[^>]*>\\s*<label[^>]*>教材邮寄").Groups[1].Value;
            string receiptWay = Checked(MeetingSite.Ajax(c, f.Html, "GetReceiveReceiptWayRadioList"));
            // The page embeds its hotels as the JSON array JsonHotel; its first entry is the hotel
            // inserted above.
            string hotel = JArray.Parse(PageForm.Script(f.Html, "var JsonHotel = (.*);").Groups[1].Value)[0]["ID"].ToString();

            // the attachment goes to AjaxWeb.aspx first; the script keeps its saved name for the registration
            PageForm up = PageForm.Get(c, url, "//form[@id='fileForm']").SetFile("fileMeetingInfo", "回执.docx", new byte[] { 80, 75, 3, 4 }).Set("fileName1", "docx");
            // The upload answer carries the stored name as fileMeetingInfo:'…'; that name, not
            // 回执.docx, is what the registration sends as fileAttach.
            string saved = Regex.Match(up.SubmitForText(), "fileMeetingInfo:'([^']+)'").Groups[1].Value;
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "SelraTra", "upload", saved)), saved);

            f.Set("Mobile", "13800000009").Set("Address", "北京").Set("IsHotel", "1").Set("MeetPlaceID", hotel).Set("StandRoomSum", "2")
                .Set("contactName", "王五").Set("contactMobile", "13900000000").Set("fileAttach", saved).Set("fileName", "回执.docx");
            // Name and value pairs AjaxForm adds as the script would; StudentID packs fields as
            // name, tab and value joined by ㊣, with Email left empty.
            string[] filled = { "TrainingClassID", m[1] + "", "StudentID", "Mobile\t13800000009㊣Address\t北京㊣Email\t", "rdReceiveBookWay", bookWay, "rdReceiveReceiptWay", receiptWay };
            Assert.Contains("剩余双人间数量不足", MeetingSite.AjaxForm(c, f, "TrainingClassRegister", filled));
            f.Set("StandRoomSum", "1");
            Assert.Contains("value:0", MeetingSite.AjaxForm(c, f, "TrainingClassRegister", filled));

            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT StandRoomSum FROM Register_Meeting_MemberRegister WHERE MeetPlaceID=" + hotel + " AND ID=" + reg)));
            Assert.Equal(saved, MeetingSite.Sql(_site, "SELECT fileAttach FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            Assert.Equal(bookWay, Convert.ToString(MeetingSite.Sql(_site, "SELECT ReceiveBookWay FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            Assert.StartsWith("HD", regNo);
            // The QR image is named by the registration number, and its decoded, unescaped text
            // must begin with that number and #.
            Assert.StartsWith(regNo + "#", Uri.UnescapeDataString(MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Meeting/QCodeImg/" + regNo + ".jpg").Result)));

            // the only double room is now taken by this registration: another member cannot book it
            HttpClient other = MeetingSite.NewMember(_site, "ajx" + DateTime.Now.Ticks % 100000);
            PageForm g = PageForm.Get(other, url, "//form[@id='regForm']").Set("Mobile", "13800000008").Set("IsHotel", "1").Set("MeetPlaceID", hotel).Set("StandRoomSum", "1");
            Assert.Contains("剩余双人间数量不足", MeetingSite.AjaxForm(other, g, "TrainingClassRegister", filled));
        }

        [Fact]
        public void Company_RegistersItsPeople_OnTheMeetingPage()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会Y", 10);
            using (Member co = new Member(_site))
            {
                // Gives the new member a Register_CompanyMember_Status row before it logs in, so
                // the session starts with that status in place.
                MeetingSite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID, MemberType) VALUES (" + co.ID + ", 1)");
                co.LogIn();
                PageForm f = PageForm.Get(co.Client, "SelraTra/Meeting/MeetingInfo.aspx?ID=" + m[0], "//form[@id='regForm']")
                    .Set("MemberName0", "乙一").Set("RegisterID0", "110101199202023456").Set("Mobile0", "13800000031");
                // the people as the script sends them: every field of the people table, name and value by a tab
                PageForm.Script(f.Html, "getElementById\\('students'\\).querySelectorAll\\('input,select'\\)[\\s\\S]*?a.push\\(els\\[i\\].name \\+ '\\\\t' \\+ els\\[i\\].value\\)");
                // Rebuilds that string: each named element under tbody#students gives its name, a
                // tab and its current form value, such as MemberName0, tab, 乙一, joined by ㊣.
                string people = string.Join("㊣", f.Doc.DocumentNode.SelectNodes("//tbody[@id='students']//*[@name]").Select(n => n.GetAttributeValue("name", "") + "\t" + f[n.GetAttributeValue("name", "")]));
                // the QR codes go only into a folder of the site, whatever folder the call names
                string elsewhere = Path.Combine(Path.GetTempPath(), "qr" + DateTime.Now.Ticks) + Path.DirectorySeparatorChar;
                Assert.Contains("value:0", MeetingSite.AjaxForm(co.Client, f, "TrainingClassRegister", "TrainingClassID", m[1] + "", "StudentID", people, "QRCodeSaveDir", elsewhere));
                Assert.False(Directory.Exists(elsewhere));
                // Joins student, member and registration rows to find 乙一 stored under this meeting
                // with the number sent in RegisterID0.
                Assert.Equal("乙一", MeetingSite.Sql(_site, "SELECT P.MemberName FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID INNER JOIN Register_Meeting_MemberRegister M ON M.ID=T.MemberRegisterID WHERE M.ResourceID=" + m[0] + " AND P.RegisterID='110101199202023456'"));
            }
        }
    }
}
