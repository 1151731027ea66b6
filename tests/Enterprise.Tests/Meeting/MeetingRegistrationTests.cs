/*
 * Checks the meeting registration pages of the SelraTra site end to end as logged-in members. Each
 * test adds a meeting with MeetingSite.AddMeeting (m[0] the meeting, m[1] its batch) and fills the
 * page's regForm through PageForm. It registers through MeetingSite.Register and then reads the
 * database with MeetingSite.Sql. The theories repeat the steps over the association variants of
 * the page. Script fragments are first located in the page HTML with PageForm.Script, and the test
 * then sends what they would send. CancelFromEditPage, shared by two tests, checks that another
 * member can neither change, drop an invoice of nor delete a registration, and then lets the owner
 * do so.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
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

        /// <summary>
        /// One invoice row as alternating field names and values; Register takes an array of such
        /// rows, and tests sending none pass new string[0][]. Its BillCompanyName 甲公司 is what the
        /// bill list and Register_Invoice checks look for.
        /// </summary>
        private static readonly string[][] Invoice = { new[] { "BillCompanyName", "甲公司", "BillTaxpayer", "91110000", "BillPeopleNum", "2", "BillMoney", "1600", "BillAddress", "北京", "BillPhone", "010-1", "BillBank", "工行", "BillMail", "a@b.c" } };

        /// <summary>
        /// One attendee row as name and value pairs; callers Concat further pairs such as CardID,
        /// Is_Hotel or IsWMeal onto it.
        /// </summary>
        private static string[] Person(string name, string mobile)
        {
            return new[] { "MemberName", name, "Mobile", mobile };
        }

        /// <summary>
        /// Follows one registration of two attendees with an invoice through the edit page, the
        /// member's list, the bill list and the printable notice, and ends by cancelling it.
        /// </summary>
        [Fact]
        public void Member_RegistersAttendeesWithInvoice_SeesItListed_PrintsNoticeWithQrCodes()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会A", 10);
            HttpClient c = MeetingSite.NewMember(_site, "meetA" + DateTime.Now.Ticks % 100000);

            PageForm f = MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]);
            Assert.Contains("年会A第一批", f.Html);
            Assert.Contains("年会A第一批", COSystemLib.Base.PublicFunction.unescape(MeetingSite.Ajax(c, f.Html, "getTrainingClass", m[1] + ""))); // ticking the batch shows its fees
            f.Set("ContactName", "王五").Set("ContactPhone", "13900000000");
            // Register sends the batch id with the people rows and the invoice rows; an answer
            // opening with {value:0, means the registration was taken.
            string r = MeetingSite.Register(f, m[1], new[] { Person("张三", "13800000001"), Person("李四", "13800000002") }, Invoice);
            Assert.StartsWith("{value:0,", r);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            // The stored ShouldBalance of this registration of two people must be 1600.
            Assert.Equal(1600m, Convert.ToDecimal(MeetingSite.Sql(_site, "SELECT ShouldBalance FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg)));

            // The edit page embeds the registration as JSON, so the invoice company and the second
            // person show up as quoted name and value pairs.
            string edit = c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?method=edit&cid=" + reg).Result;
            Assert.Contains("\"BillCompanyName\":\"甲公司\"", edit);
            Assert.Contains("\"MemberName\":\"李四\"", edit);

            string list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            // The list shows the registration number, not the row id, so the number is read from
            // the database first.
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            Assert.Contains(regNo, list);
            Assert.Contains("年会A", list);

            string bills = c.GetStringAsync("SelraTra/Meeting/BillList.aspx").Result;
            Assert.Contains("甲公司", bills);

            string print = c.GetStringAsync("SelraTra/Meeting/MyRegisterPrint.aspx?ID=" + reg).Result;
            Assert.Contains("张三", print);
            // Each attendee's QR image is named with hex digits and dashes under QCodeImg; two
            // attendees must give two images.
            MatchCollection imgs = Regex.Matches(print, "QCodeImg/([0-9a-f-]+\\.jpg)");
            Assert.Equal(2, imgs.Count);
            // The first image belongs to the lowest student id: its text must equal the escaped
            // registration number, # and that id, so for id 57 the # becomes %23 before 57.
            string qr = MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Meeting/QCodeImg/" + imgs[0].Groups[1].Value).Result);
            long stu = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MIN(ID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg));
            Assert.Equal(Uri.EscapeDataString(regNo + "#" + stu), qr);

            // someone else's notice is refused
            HttpClient other = MeetingSite.NewMember(_site, "meetB" + DateTime.Now.Ticks % 100000);
            // The print page served to another member must not contain the attendee's name.
            Assert.DoesNotContain("张三", other.GetStringAsync("SelraTra/Meeting/MyRegisterPrint.aspx?ID=" + reg).Result);

            // the changing page's links: drop the invoice, cancel the registration
            CancelFromEditPage(c, "MeetingInfoV2", reg, true);
        }

        /// <summary>Drops the registration's invoice (when the page lists invoices) and cancels it with the links the edit page's script writes.</summary>
        private void CancelFromEditPage(HttpClient c, string page, long reg, bool invoices)
        {
            // page is the name without extension, so MeetingInfoV2 gives
            // SelraTra/Meeting/MeetingInfoV2.aspx; the edit, registeredit, del and invoice
            // deletion requests all go to this url.
            string url = "SelraTra/Meeting/" + page + ".aspx";
            string edit = c.GetStringAsync(url + "?method=edit&cid=" + reg).Result;
            // The edit script keeps the registration id in MRegister, and the cancel link checked
            // below is built from it.
            Assert.Contains("var MRegister = '" + reg + "';", edit);
            // another member opening this registration's 修改 does not see its people, and their save leaves them as they were
            string people = "SELECT MIN(P.MemberName) FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE T.MemberRegisterID=" + reg;
            // MIN(MemberName) gives one stored person's name, the marker that must stay hidden
            // from the other member and unchanged by their save.
            string name = (string)MeetingSite.Sql(_site, people);
            // page.Length and the clock ticks make the login name differ per page and per run.
            HttpClient other = MeetingSite.NewMember(_site, "edit" + page.Length + DateTime.Now.Ticks % 1000000);
            Assert.DoesNotContain(name, other.GetStringAsync(url + "?method=edit&cid=" + reg).Result);
            // The form is loaded by the owner, so it carries the owner's values; only the post
            // below goes out as the other member.
            PageForm e = PageForm.Get(c, url + "?method=edit&cid=" + reg, "//form[@id='regForm']");
            // MID, INCID (batch id and a trailing comma, as the script takes it from TJSON), a new
            // person 孙八 in StudentID and an empty BillList copy the script's save.
            e.Set("MID", reg + "").Set("INCID", (string)JArray.Parse(PageForm.Script(edit, "var TJSON = (.*);").Groups[1].Value)[0]["TrainingClassID"] + ",")
                .Set("StudentID", MeetingSite.Rows(e, "students", new[] { Person("孙八", "13800000099") })).Set("BillList", "");
            // Fields are flattened into alternating key and value for Post and sent with the other
            // member's client to method=registeredit.
            MeetingSite.Post(other, url + "?method=registeredit", e.Fields.SelectMany(f => new[] { f.Key, f.Value }).ToArray());
            Assert.Equal(name, MeetingSite.Sql(_site, people));
            if (invoices)
            {
                // the invoice's 删除 (_reg.delBill) reads the page's answer as its script does and shows 删除成功 for code 100
                PageForm.Script(edit, "_reg\\.delBill\\(' \\+ b\\.ID");
                // The invoice id is the ID of the first entry of the page's BillJSON array.
                string bill = (string)Newtonsoft.Json.Linq.JArray.Parse(PageForm.Script(edit, "var BillJSON = (.*);").Groups[1].Value)[0]["ID"];
                // another member deleting this invoice by its id leaves it in place
                MeetingSite.NewMember(_site, "bill" + page.Length + DateTime.Now.Ticks % 1000000).GetStringAsync(url + PageForm.Script(edit, "x\\.open\\('GET', '([^']+)' \\+ id\\)").Groups[1].Value + bill).Wait();
                Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Invoice WHERE ID=" + bill)));
                string answer = c.GetStringAsync(url + PageForm.Script(edit, "x\\.open\\('GET', '([^']+)' \\+ id\\)").Groups[1].Value + bill).Result;
                // The regular expression is taken from the page's script and applied to the
                // owner's answer, so the answer is read exactly as the script reads it; its first
                // group must be 100.
                Assert.Equal("100", Regex.Match(answer, PageForm.Script(edit, "var r = /(.+?)/\\.exec\\(x\\.responseText\\), done").Groups[1].Value).Groups[1].Value);
                PageForm.Script(edit, "alert\\(done \\? '删除成功'");
                // After the owner's request the invoice row is gone.
                Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Invoice WHERE ID=" + bill)));
            }
            // The script builds the cancel link as ?method=del&ID= followed by MRegister.
            PageForm.Script(edit, "'\\?method=del&ID=' \\+ MRegister");
            // another member's 删除 of this registration leaves it in place
            other.GetStringAsync(url + "?method=del&ID=" + reg).Wait();
            // The other member's del request must leave the registration row.
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            // The owner's del answers {value:0, and removes the row.
            Assert.StartsWith("{value:0,", c.GetStringAsync(url + "?method=del&ID=" + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }

        /// <summary>
        /// Covers three refusals: more people than the batch has places, a second registration of
        /// one meeting by the same member, and a card number already registered being reported by
        /// ValidateCardID.
        /// </summary>
        [Fact]
        public void Registration_RefusesFullBatchAndSecondRegistrationOfSameMeeting()
        {
            // The batch has 2 places, so the three people below overflow it and are answered with
            // value -1001.
            long[] m = MeetingSite.AddMeeting(_site, "年会B", 2);
            HttpClient c = MeetingSite.NewMember(_site, "meetC" + DateTime.Now.Ticks % 100000);
            PageForm f = MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]);
            string full = MeetingSite.Register(f, m[1], new[] { Person("甲", "13700000001"), Person("乙", "13700000002"), Person("丙", "13700000003") }, Invoice);
            Assert.StartsWith("{value:-1001,", full);

            // A card number made of a fixed prefix and up to four digits from the clock, so it
            // differs from run to run.
            string card = "11010119900307" + DateTime.Now.Ticks % 10000;
            Assert.StartsWith("{value:0,", MeetingSite.Register(f, m[1], new[] { new[] { "MemberName", "甲", "Mobile", "13700000001", "CardID", card } }, Invoice));
            Assert.StartsWith("{value:-1,", MeetingSite.Register(f, m[1], new[] { Person("乙", "13700000002") }, Invoice)); // the form sent again
            Assert.Contains("你已经报名", c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?ID=" + m[0]).Result);

            // another member's form checks the card numbers before it registers: 甲 is in already
            HttpClient other = MeetingSite.NewMember(_site, "meetD" + DateTime.Now.Ticks % 100000);
            PageForm g = MeetingSite.RegisterForm(other, "MeetingInfoV2", m[0]);
            // The form's script calls ValidateCardID with the first batch of INCID and the card
            // numbers joined by commas.
            PageForm.Script(g.Html, "ValidateCardID\\(f\\.INCID\\.value\\.split\\(','\\)\\[0\\], cards\\.join\\(','\\)");
            // Calls the ValidateCardID Ajax method with the batch id and a comma list of cards and
            // returns the value field of the JSON answer.
            Func<string, string> validate = cards => (string)Newtonsoft.Json.Linq.JObject.Parse(MeetingSite.Ajax(other, g.Html, "ValidateCardID", m[1], cards))["value"];
            // A list holding the registered card returns the member registered with it, while a
            // list of one unregistered number returns an empty array.
            Assert.Contains("\"MemberName\":\"甲\"", validate(card + ",220102198001011234"));
            Assert.Equal("[]", validate("220102198001011234"));
        }

        /// <summary>
        /// Works through the actions that the member's list, Default.aspx, offers for one
        /// registration: the association page's edit link, the attendee view with QR codes once
        /// confirmed, the change form's scripts, and deletion.
        /// </summary>
        [Fact]
        public void MyRegistrationsList_ChangesOnTheAssociationsPage_ShowsAttendeeQrCodes_AndDeletes()
        {
            long[] m = MeetingSite.AddMeeting(_site, "列表会议", 10);
            HttpClient c = MeetingSite.NewMember(_site, "lst" + DateTime.Now.Ticks % 100000);
            // One person, and an empty array for the invoice rows.
            MeetingSite.Register(MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]), m[1], new[] { Person("周列", "13800000031") }, new string[0][]);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

            // this site's association (RegType 1) changes a registration on MeetingInfoV2_Norsalix
            string list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            PageForm.Script(list, "_trclass.NorsalixEdit\\(" + reg + "\\)");
            // The page name is read from the script's NorsalixEdit function, and the edit URL
            // below is built from it as the script's location.href does.
            string page = PageForm.Script(list, "NorsalixEdit: function \\(id\\) \\{ _trclass.edit\\('(\\w+)', id\\)").Groups[1].Value;
            PageForm.Script(list, "location.href = page \\+ '.aspx\\?method=edit&cid=' \\+ id");
            Assert.Contains("\"MemberName\":\"周列\"", c.GetStringAsync("SelraTra/Meeting/" + page + ".aspx?method=edit&cid=" + reg).Result);

            // once the registration is confirmed the list shows its attendees with their QR codes
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_MemberRegister SET Status=3 WHERE ID=" + reg);
            list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            PageForm.Script(list, "_trclass.NewList\\(" + reg + "\\)");
            // The NewList path is taken from the list script and the registration id appended, as
            // the script does.
            string view = c.GetStringAsync("SelraTra/Meeting/" + PageForm.Script(list, "'(AjaxWeb.aspx\\?method=NewList&ID=)' \\+ id").Groups[1].Value + reg).Result;
            Assert.Contains("周列", view);
            string img = PageForm.Script(view, "src='(QCodeImg/[^']+)'").Groups[1].Value;
            // The attendee's QR image, decoded, must contain MemberRegisterPrint.
            Assert.Contains("MemberRegisterPrint", MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Meeting/" + img).Result));

            // the change form of a registration made on MeetingInfo.aspx opens in this page, with its scripts: a person's 身份证 fills
            // in the member registered with that number (ID_Chk), 学员性质 and the files' 删除
            PageForm.Script(list, "function ID_Chk\\(id\\)");
            PageForm.Script(list, "function SetMemberProperty\\(n, radio\\)");
            PageForm.Script(list, "function fileDel\\(n, link\\)");
            // RegisterID of the member who made the registration, found through its MemberID.
            string user = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_Member WHERE ID=(SELECT MemberID FROM Register_Meeting_MemberRegister WHERE ID=" + reg + ")"));
            // GetMember, called with that RegisterID, must answer with the member's ID as
            // MeetingSite.MemberId gives it.
            Assert.Contains("ID:\"" + MeetingSite.MemberId(_site, user) + "\"", (string)Newtonsoft.Json.Linq.JObject.Parse(MeetingSite.Ajax(c, list, "GetMember", user))["value"]);

            // With Status set to 1, a freshly fetched list must offer the _trclass.del link for
            // this registration.
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_MemberRegister SET Status=1 WHERE ID=" + reg);
            PageForm.Script(c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result, "_trclass.del\\(" + reg + "\\)");
            // A new member's DelMemberRegister call, sent with the owner's list HTML, must leave
            // the row in place.
            MeetingSite.Ajax(MeetingSite.NewMember(_site, "lsB" + DateTime.Now.Ticks % 100000), list, "DelMemberRegister", reg);
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
            Assert.Contains("value:0", MeetingSite.Ajax(c, list, "DelMemberRegister", reg));
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + reg)));
        }

        /// <summary>
        /// Books hotel rooms on MeetingInfoV2 the way the page's hotel list and night checkboxes
        /// send them: three standard rooms for two people are refused, two are taken.
        /// </summary>
        [Fact]
        public void Member_BooksHotelRooms_WithinTheHotelsStock()
        {
            long[] m = MeetingSite.AddMeeting(_site, "住宿会议", 10);
            // One night, 20300510, of 会议酒店 for the batch with StandRoomSum 1 and SingRoomSum 0;
            // the option and the HoteDay checkbox read below are looked up by that name and date.
            MeetingSite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces (TrainingClassID, HotelID, HotelName, HotelDate, StandRoomSum, SingRoomSum, Type, StateID, ViewState, OrderID) VALUES (" + m[1] + ", 3, N'会议酒店', '20300510', 1, 0, 0, 1, 1, 1)");
            HttpClient c = MeetingSite.NewMember(_site, "hotel" + DateTime.Now.Ticks % 100000);
            PageForm f = MeetingSite.RegisterForm(c, "MeetingInfoV2", m[0]);

            // the hotel chosen from the page's list, its first night ticked, rooms for the people: the script sends them as HotelID, DateList and Days
            string hotel = f.Doc.DocumentNode.SelectSingleNode("//select[@id='HotelName']/option[text()='会议酒店']").GetAttributeValue("value", "");
            HtmlAgilityPack.HtmlNode nightBox = f.Doc.DocumentNode.SelectSingleNode("//input[@name='HoteDay' and @value='20300510']");
            string night = nightBox.GetAttributeValue("value", "");
            Assert.StartsWith("CheckDate(", nightBox.GetAttributeValue("onclick", "")); // ticking a night sets its meals, with the form's script
            PageForm.Script(f.Html, "function CheckDate\\(i\\) \\{");
            PageForm.Script(f.Html, "f\\.HotelID\\.value = h \\? h\\.value");
            // The script writes DateList as, for each ticked night, its date, standard rooms and
            // single rooms, each group ending in #.
            PageForm.Script(f.Html, "days\\[i\\]\\.value \\+ ',' \\+ f\\.StandNum\\.value \\+ ',' \\+ f\\.SingNum\\.value \\+ '#'");
            // Three standard rooms on the one night: DateList 20300510,3,0# with Days 1.
            f.Set("IsHotel", "1").Set("HotelID", hotel).Set("StandNum", "3").Set("Days", "1").Set("DateList", night + ",3,0#");
            string[][] people = { Person("赵六", "13700000001"), Person("钱七", "13700000002") };
            Assert.StartsWith("{value:-1,", MeetingSite.Register(f, m[1], people, Invoice)); // one standard room holds two people
            string elsewhere = Path.Combine(Path.GetTempPath(), "qr" + DateTime.Now.Ticks) + Path.DirectorySeparatorChar;
            f.Set("StandNum", "2").Set("DateList", night + ",2,0#").Set("QRCodeSaveDir", elsewhere);
            Assert.StartsWith("{value:0,", MeetingSite.Register(f, m[1], people, Invoice));
            Assert.False(Directory.Exists(elsewhere)); // the QR codes go only into a folder of the site

            // A plain SELECT ID, since this meeting has a single registration.
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            // The edit page must mark the booked hotel as the selected option.
            Assert.Contains("selected  >会议酒店", c.GetStringAsync("SelraTra/Meeting/MeetingInfoV2.aspx?method=edit&cid=" + reg).Result);
        }

        /// <summary>
        /// On three pages, resends a registration's change form built only from what the edit page
        /// holds, and checks that hotel, meals, contact, nights and each person's choices stay as
        /// first stored.
        /// </summary>
        [Theory]
        [InlineData("MeetingInfoV2")]
        [InlineData("MeetingInfoV2_Norsalix")]
        [InlineData("MeetingInfoV2_wh")]
        public void ChangingARegistration_ResentUnchanged_KeepsItsStay(string page)
        {
            long[] m = MeetingSite.AddMeeting(_site, "住宿修改" + page, 10);
            // Two nights of hotel 4 with five standard rooms each.
            foreach (string day in new[] { "20300510", "20300511" })
                MeetingSite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces (TrainingClassID, HotelID, HotelName, HotelDate, StandRoomSum, SingRoomSum, Type, StateID, ViewState, OrderID) VALUES (" + m[1] + ", 4, N'会议宾馆', '" + day + "', 5, 0, 0, 1, 1, 1)");
            HttpClient c = MeetingSite.NewMember(_site, "stay" + page.Length + DateTime.Now.Ticks % 100000);
            // Two standard rooms on each of the two nights; DateList has one date,stand,single#
            // group per night and Days counts the nights.
            PageForm f = MeetingSite.RegisterForm(c, page, m[0]).Set("IsHotel", "1").Set("HotelID", "4").Set("StandNum", "2").Set("Days", "2")
                .Set("DateList", "20300510,2,0#20300511,2,0#").Set("ContactName", "王五").Set("ContactPhone", "13900000000").Set("IsMeal", "1");
            // 赵六 takes Is_Hotel and IsWMeal and 钱七 only IsWMeal; the last checks read these back
            // per person.
            Assert.StartsWith("{value:0,", MeetingSite.Register(f, m[1], new[] { Person("赵六", "13700000001").Concat(new[] { "Is_Hotel", "1", "IsWMeal", "1" }).ToArray(), Person("钱七", "13700000002").Concat(new[] { "IsWMeal", "1" }).ToArray() }, new string[0][]));
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

            // 修改: the page ticks the hotel and its nights; the script fills in the people (NJSON) and the stay (TrainJson), and sends
            // the hotel chosen, each night ticked with the rooms, the nights' count and the people as the save string
            PageForm e = PageForm.Get(c, "SelraTra/Meeting/" + page + ".aspx?method=edit&cid=" + reg, "//form[@id='regForm']");
            // TrainJson's first entry is the stored stay that the script copies into the form.
            JObject stay = (JObject)JArray.Parse(PageForm.Script(e.Html, "var TrainJson = (.*);").Groups[1].Value)[0];
            PageForm.Script(e.Html, "var rooms = \\(stay\\.DateList \\|\\| ''\\)\\.split\\('#'\\)\\[0\\]\\.split\\(','\\);\\s*f\\.IsHotel\\.value = stay\\.IsHotel == '1' \\? '1' : '0';"
                + "\\s*f\\.IsMeal\\.value = stay\\.IsMeal == '1' \\? '1' : '0';\\s*f\\.IsVisit\\.value = stay\\.IsVisit == '1' \\? '1' : '0';"
                + "\\s*if \\(rooms\\.length > 2\\) \\{ f\\.StandNum\\.value = rooms\\[1\\]; f\\.SingNum\\.value = rooms\\[2\\]; \\}"
                + "\\s*f\\.ContactName\\.value = stay\\.ContactName \\|\\| '';\\s*f\\.ContactPhone\\.value = stay\\.ContactPhone \\|\\| '';");
            // rooms comes from the first night only: 20300510,2,0 splits into the date, 2 standard
            // rooms and 0 single rooms.
            string[] rooms = ((string)stay["DateList"]).Split('#')[0].Split(',');
            // Mirrors the script checked above: each flag becomes 1 only when the stay holds the
            // string 1, and 0 otherwise.
            e.Set("IsHotel", (string)stay["IsHotel"] == "1" ? "1" : "0").Set("IsMeal", (string)stay["IsMeal"] == "1" ? "1" : "0").Set("IsVisit", (string)stay["IsVisit"] == "1" ? "1" : "0").Set("StandNum", rooms[1]).Set("SingNum", rooms[2])
                .Set("ContactName", (string)stay["ContactName"]).Set("ContactPhone", (string)stay["ContactPhone"]);
            PageForm.Script(e.Html, "f\\.MID\\.value = MRegister;\\s*f\\.INCID\\.value = TJSON\\[0\\]\\.TrainingClassID \\+ ','");
            PageForm.Script(e.Html, "var cols = \\{ ID: p\\.ID, MemberName: p\\.MemberName, Sex: p\\.Sex, CardID: p\\.CardID, Mobile: p\\.Mobile, Is_Hotel: p\\.IsHotel == '1' \\? '1' : '0', IsWMeal: p\\.IsWMeal == '1' \\? '1' : '0' \\}");
            // Each NJSON person becomes a row like the script's cols object, with IsHotel sent as
            // Is_Hotel and both flags reduced to 1 or 0.
            string[][] people = JArray.Parse(PageForm.Script(e.Html, "var NJSON = (.*);").Groups[1].Value)
                .Select(p => new[] { "ID", (string)p["ID"], "MemberName", (string)p["MemberName"], "Sex", (string)p["Sex"], "CardID", (string)p["CardID"], "Mobile", (string)p["Mobile"], "Is_Hotel", (string)p["IsHotel"] == "1" ? "1" : "0", "IsWMeal", (string)p["IsWMeal"] == "1" ? "1" : "0" }).ToArray();
            // Each checked HoteDay checkbox gives value,StandNum,SingNum#, so the two nights
            // ticked here give 20300510,2,0#20300511,2,0#.
            string nights = string.Concat(e.Doc.DocumentNode.SelectNodes("//input[@name='HoteDay' and @checked]").Select(n => n.GetAttributeValue("value", "") + "," + e["StandNum"] + "," + e["SingNum"] + "#"));
            // Days counts the groups: splitting on # leaves a trailing empty part, so two nights
            // give three parts, less one, 2.
            e.Set("MID", reg + "").Set("INCID", (string)JArray.Parse(PageForm.Script(e.Html, "var TJSON = (.*);").Groups[1].Value)[0]["TrainingClassID"] + ",")
                .Set("StudentID", MeetingSite.Rows(e, "students", people)).Set("BillList", "")
                .Set("HotelID", e.Doc.DocumentNode.SelectSingleNode("//select[@id='HotelName']/option[@selected]").GetAttributeValue("value", ""))
                .Set("DateList", nights).Set("Days", nights.Split('#').Length - 1 + "");
            string answer = e.SubmitForText();
            // The answer carries its text escaped; unescaped it must read 完成报名.
            Assert.Equal("完成报名", COSystemLib.Base.PublicFunction.unescape(Regex.Match(answer, "text:\"([^\"]*)\"").Groups[1].Value));
            // The stored stay must equal what was first sent, with the DateList stored without its
            // trailing #.
            Assert.Equal("1|1|王五|13900000000|20300510,2,0#20300511,2,0", MeetingSite.Sql(_site, "SELECT CAST(IsHotel AS nvarchar) + '|' + CAST(IsMeal AS nvarchar) + '|' + ContactName + '|' + ContactPhone + '|' + DateList FROM Register_Meeting_MemberRegister WHERE ID=" + reg));
            // Both stored hotel rows must be hotel 4 with two standard rooms and no single rooms
            // on the two dates, and there must be no other rows.
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_HotelList WHERE MemberRegisterID=" + reg + " AND HotelID=4 AND StandRoom=2 AND SingRoom=0 AND HotelDate IN ('20300510','20300511')")));
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_HotelList WHERE MemberRegisterID=" + reg)));
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg)));
            Assert.Equal("赵六", MeetingSite.Sql(_site, "SELECT P.MemberName FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE P.IsHotel=1 AND T.MemberRegisterID=" + reg)); // each person's 住宿
            Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE P.IsWMeal=1 AND T.MemberRegisterID=" + reg))); // each person's 用餐
        }

        /// <summary>
        /// Runs registration, invoice storage, the edit page and cancellation over five association
        /// pages, sending a QR folder outside the site along with the form.
        /// </summary>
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
            PageForm f = MeetingSite.RegisterForm(c, page, m[0]);
            // the QR codes go only into a folder of the site, whatever folder the form names
            string elsewhere = Path.Combine(Path.GetTempPath(), "qr" + DateTime.Now.Ticks) + Path.DirectorySeparatorChar;
            f.Set("QRCodeSaveDir", elsewhere);
            Assert.StartsWith("{value:0,", MeetingSite.Register(f, m[1], new[] { Person("张三", "13800000001") }, Invoice));
            Assert.False(Directory.Exists(elsewhere));
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));
            bool invoices = page != "ZzsMeetingInfo"; // that form takes no invoices
            if (invoices)
                Assert.Equal("甲公司", MeetingSite.Sql(_site, "SELECT BillCompanyName FROM Register_Invoice WHERE Kind=0 AND RegisterID=" + reg));
            Assert.Contains("张三", c.GetStringAsync("SelraTra/Meeting/" + page + ".aspx?method=edit&cid=" + reg).Result);
            CancelFromEditPage(c, page, reg, invoices);
        }

        /// <summary>A meeting of two batches with places: either batch can be ticked, the second is not shut off by the first.</summary>
        [Theory]
        [InlineData("MeetingInfo")]
        [InlineData("MeetingInfoV2")]
        [InlineData("MeetingInfoV2_Bj")]
        [InlineData("MeetingInfoV2_Norsalix")]
        [InlineData("MeetingInfoV2_wh")]
        [InlineData("MeetingInfoV2_zzs")]
        [InlineData("ZzsMeetingInfo")]
        public void MeetingOfTwoBatches_EitherBatchCanBePicked(string page)
        {
            long[] m = MeetingSite.AddMeeting(_site, "两批会议" + page, 10);
            // Copies the first batch row as 第二批, with the same dates, prices, places and status,
            // so the two batches differ only in name.
            MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_TrainingClass(ResourceID,TrainingClassName,StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,CMemberType,HotelPrice,LunchPrice,Status)"
                + " SELECT ResourceID,N'第二批',StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,CMemberType,HotelPrice,LunchPrice,Status FROM Register_Meeting_TrainingClass WHERE ID=" + m[1]);
            HttpClient c = MeetingSite.NewMember(_site, "two" + page.Length + DateTime.Now.Ticks % 1000000);
            // Reads the meeting page's CID inputs, one for each batch.
            HtmlAgilityPack.HtmlNodeCollection cls = PageForm.Get(c, "SelraTra/Meeting/" + page + ".aspx?ID=" + m[0]).Doc.DocumentNode.SelectNodes("//input[@name='CID']");
            Assert.Equal(2, cls.Count);
            // Neither batch input may carry a disabled attribute.
            Assert.Empty(cls.Where(x => x.Attributes["disabled"] != null));
        }

        /// <summary>
        /// Opens the public notice of a meeting without logging in, checks its batch, its attached
        /// file and its registration link, and checks that the view is counted.
        /// </summary>
        [Fact]
        public void Notice_ShowsBatchesAndAttachments_AndCountsHits()
        {
            long[] m = MeetingSite.AddMeeting(_site, "通知会议", 10);
            // The file id is 900000 plus the meeting id, so meeting 57 gets 900057; the next line
            // ties it to the meeting's WEB_Resource row with Hits 3.
            MeetingSite.Sql(_site, "INSERT INTO System_File(FileID,FileName,URL,FileSize) VALUES(" + (900000 + m[0]) + ",N'会议议程.pdf','SelraTra/upload/a.pdf',2048)");
            MeetingSite.Sql(_site, "UPDATE WEB_Resource SET FileID=" + (900000 + m[0]) + ",Hits=3 WHERE ID=" + m[0]);
            // A new HttpClient with the absolute base URL fetches the page without any member
            // session.
            string page = new HttpClient().GetStringAsync(_site.BaseUrl + "SelraTra/Meeting/Show.aspx?ID=" + m[0]).Result;
            Assert.Contains("通知会议第一批", page);
            Assert.Contains("会议议程.pdf", page);
            Assert.Contains("gomeetinginfo(" + m[0] + ")", page);
            // The single view raises Hits from 3 to 4.
            Assert.Equal(4, Convert.ToInt32(MeetingSite.Sql(_site, "SELECT Hits FROM WEB_Resource WHERE ID=" + m[0])));
        }
    }
}
