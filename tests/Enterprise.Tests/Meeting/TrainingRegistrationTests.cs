/*
 * Runs training registration pages against the running site. RegForm rebuilds the post that the
 * page's script makes from the form and from the TJSON, NJSON and MJSON literals in the page. Call
 * and Booking find URLs and the hotel fields in that script. The tests register members and check
 * the records, QR pass, invoice and points. Registrations are then listed, edited and deleted
 * through the URLs the pages give. The tests also check that another member can neither read nor
 * delete someone else's registration, and that a hotel booking survives a change.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    /// <summary>
    /// Shares the site fixture with, and does not run in parallel with, the other "Site" test
    /// classes.
    /// </summary>
    [Collection("Site")]
    public class TrainingRegistrationTests
    {
        private readonly SiteFixture _site;

        public TrainingRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The page's registration form as TrainingInfo.js sends it: the first person (filled from NJSON when editing)
        /// with the given values; valList (the class row, then the person's fields in the form's order), rid and BillList.
        /// </summary>
        internal static PageForm RegForm(HttpClient c, string url, params string[] nameValues)
        {
            PageForm f = PageForm.Get(c, url, "//form[@id='regForm']");
            // Each literal must sit on one line as "var NAME = ...;", because '.' stops at a line
            // break. The greedy match runs to that line's last ';'.
            Func<string, JArray> json = v => JArray.Parse(Regex.Match(f.Html, "var " + v + " = (.*);").Groups[1].Value);
            JArray t = json("TJSON"), n = json("NJSON");
            JToken m = json("MJSON")[0];
            HtmlNode cid = f.Doc.DocumentNode.SelectSingleNode("//input[@name='CID' and @checked]");
            // A checked CID radio picks its class from TJSON by TrainingClassID. Without one, the
            // first class is used.
            JToken cls = cid == null ? t[0] : t.First(x => (string)x["TrainingClassID"] == cid.GetAttributeValue("value", ""));
            // Without a radio, the price is Balance / Amount, so Balance 800 with Amount 2 gives
            // 400. With a radio, it is the last cell of the radio's table row.
            decimal price = cid == null ? (decimal)cls["Balance"] / (decimal)cls["Amount"] : decimal.Parse(cid.Ancestors("tr").First().Elements("td").Last().InnerText);
            // Gives the named fields inside the fieldset of that class, in document order.
            Func<string, string[]> names = box => f.Doc.DocumentNode.SelectNodes("//fieldset[@class='" + box + "']//*[@name]").Select(e => e.GetAttributeValue("name", "")).ToArray();
            string[] person = names("person");
            // NJSON holds a person only when editing, and its values are copied into the person
            // fields that appear there. A new registration has an empty NJSON and copies nothing.
            foreach (string k in person.Where(k => n.Count > 0 && n[0][k] != null)) f.Set(k, (string)n[0][k]);
            f.Set("ComPanyName", (string)m["RegisterID"]);
            // The caller's pairs are applied after NJSON, so they override it. nameValues must
            // hold an even count.
            for (int i = 0; i < nameValues.Length; i += 2) f.Set(nameValues[i], nameValues[i + 1]);
            f.Set("rid", (string)cls["ResourceID"]);
            // For example, member 9, class 3 named "一班" at price 400 gives
            // "9,一班,3,3,1,400,0,0,0#", followed by the person's field values in form order.
            f.Set("valList", string.Join(",", m["ID"], cls["TrainingClassName"], cls["TrainingClassID"], cls["TrainingClassID"], 1, price, 0, 0, 0) + "#" + string.Join(",", person.Select(k => f[k])));
            // BillList is sent only when the first invoice company is filled, as name-tab-value
            // entries joined by ㊣.
            if (!string.IsNullOrEmpty(f["BillCompanyName0"])) f.Set("BillList", string.Join("㊣", names("bill").Select(k => k + "\t" + f[k])));
            return f;
        }

        /// <summary>The URL a function of the page's script fetches, e.g. "?method=NewList&amp;id=".</summary>
        private static string Call(string script, string function)
        {
            // Finds "function NAME(id) {" and the first "?method=..." string before the body's
            // first '}'.
            return PageForm.Script(script, "function " + function + "\\(id\\) \\{[^}]*?\"(\\?method=[^\"]+)\"").Groups[1].Value;
        }

        [Fact]
        public void Member_RegistersFromThePage_ThenListsEditsAndCancelsFromMyTrainings()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训A");
            string user = "trA" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            // BillCompanyName0 is given, so RegForm also sends the invoice table.
            PageForm f = RegForm(c, "SelraTra/Training/TrainingInfo.aspx?ID=" + t[0], "MemberName", "张三", "JobTitle", "1", "Mobile", "13800000001",
                "RegisterID", "110101199001011234", "OfficeProjectName", "项目A", "ContactName", "王五", "ContactMobile", "139", "BillCompanyName0", "乙公司", "BillMoney0", "500");
            // This page answers exactly {"status":445} on a successful save.
            Assert.Equal("{\"status\":445}", f.SubmitForText());
            // MAX(ID) takes the newest registration for this training, which is the one just
            // saved.
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE ResourceID=" + t[0]));
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_MemberRegister WHERE ID=" + reg));
            Assert.StartsWith("PX", regNo);
            Assert.Contains("乙公司", c.GetStringAsync("SelraTra/Meeting/BillList.aspx").Result);
            string print = c.GetStringAsync("SelraTra/Training/MyRegisterPrint.aspx?ID=" + reg).Result;
            // The pass image name is read from the print page's QCodeImg link.
            string qr = MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Training/QCodeImg/" + Regex.Match(print, "QCodeImg/([0-9a-f-]+\\.jpg)").Groups[1].Value).Result);
            Assert.Equal(regNo + "-01##张三#110101199001011234#13800000001", qr); // 考号#单位#姓名#身份证#手机号

            // my trainings: the list's edit, TrainNewList and del calls
            string list = c.GetStringAsync("SelraTra/Training/Default.aspx").Result;
            Assert.Contains("TrainNewList(" + reg + ")", list);
            Assert.Contains("edit(" + reg + ")", list);
            // trainingInfo in the list's script holds the page path. Its leading '/' is dropped so
            // the path resolves under BaseAddress.
            string page = PageForm.Script(list, "trainingInfo = \"/?([^\"]+)\"").Groups[1].Value;
            Assert.Contains("张三", c.GetStringAsync(page + Call(list, "TrainNewList") + reg).Result);

            // The edit URL is the page plus the string the edit function appends, plus the
            // registration id. Only the mobile changes.
            f = RegForm(c, page + PageForm.Script(list, "function edit\\(id\\) \\{ location = trainingInfo \\+ \"([^\"]+)\"").Groups[1].Value + reg, "Mobile", "13800000009");
            // ctype set to "edit" shows that the page served the form in edit mode.
            Assert.Equal("edit", f["ctype"]);
            Assert.Equal("{\"status\":445}", f.SubmitForText());
            Assert.Equal("13800000009", MeetingSite.Sql(_site, "SELECT P.Mobile FROM Register_TrainingClassStudent T JOIN Register_Member P ON P.ID=T.MemberID WHERE T.MemberRegisterID=" + reg));

            // A different member calling del leaves the row, so the count stays 1. The owner's del
            // answers Code 100 and removes the row.
            MeetingSite.NewMember(_site, "trY" + DateTime.Now.Ticks % 1000000).GetStringAsync(page + Call(list, "del") + reg).Wait();
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_MemberRegister WHERE ID=" + reg)));
            Assert.Contains("\"Code\":100", c.GetStringAsync(page + Call(list, "del") + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_MemberRegister WHERE ID=" + reg)));
        }

        /// <summary>
        /// Two variants award the training's 5 points and the GdTraning page awards none.
        /// </summary>
        [Theory]
        [InlineData("TrainingInfo_cd.aspx", 5)]
        [InlineData("TrainingInfo_norsalix.aspx", 5)]
        [InlineData("GdTraning/TrainingInfo_gd.aspx", 0)]
        public void VariantPage_Registers_AwardsPoints_ShowsLastRegistrationWithItsLinks(string variant, int points)
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训B");
            string user = "trB" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            long me = MeetingSite.MemberId(_site, user);
            string url = "SelraTra/Training/" + variant;
            // the job title is picked from the page's served list (the script copies JobTitleHidden into the form)
            string title = PageForm.Get(c, url + "?ID=" + t[0]).Doc.DocumentNode.SelectSingleNode("//select[@id='JobTitleHidden']/option[text()='中级']").GetAttributeValue("value", "");
            PageForm f = RegForm(c, url + "?ID=" + t[0], "MemberName", "李<b>四</b>", "JobTitle", title, "Mobile", "13800000002", "ContactName", "赵六", "BillCompanyName0", "丙" + user);
            Assert.Contains("445", f.SubmitForText());
            Assert.Equal(2, Convert.ToInt32(MeetingSite.Sql(_site, "SELECT MAX(JobTitle) FROM Register_Member WHERE MemberName='李<b>四</b>' AND Mobile='13800000002'")));
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_Invoice WHERE BillCompanyName='丙" + user + "'")));
            // IsNull turns a member with no score rows into 0, which is the GdTraning case.
            Assert.Equal(points, Convert.ToInt32(MeetingSite.Sql(_site, "SELECT IsNull(SUM(TypeValue),0) FROM Register_CompanyScore WHERE MemberID=" + me)));

            // 以往信息: the script asks getoldinfo and links edit, del and NewList of that registration
            string js = c.GetStringAsync(new Uri(f.PageUrl, f.Doc.DocumentNode.SelectSingleNode("//script[@src]").GetAttributeValue("src", ""))).Result;
            // getoldinfo is posted with no fields. The first element of the JSON array is the last
            // registration.
            JObject old = (JObject)JArray.Parse(MeetingSite.Post(c, url + PageForm.Script(js, "send\\(\"(\\?method=getoldinfo)\"").Groups[1].Value))[0];
            Assert.Equal("赵六", (string)old["ContactName"]);
            string reg = (string)old["ID"];
            Assert.Contains("<td>李&lt;b&gt;四&lt;/b&gt;</td>", c.GetStringAsync(url + PageForm.Script(js, "<a href='(\\?method=NewList&id=)").Groups[1].Value + reg).Result);
            Assert.Contains("\"李<b>四</b>\"", c.GetStringAsync(url + PageForm.Script(js, "<a href='(\\?method=edit&ID=)").Groups[1].Value + reg).Result);
            // A second member must not see the first member's mobile or be able to delete the
            // registration.
            HttpClient x = MeetingSite.NewMember(_site, "trX" + DateTime.Now.Ticks % 1000000);
            Assert.DoesNotContain("13800000002", x.GetStringAsync(url + "?method=NewList&id=" + reg).Result);
            x.GetStringAsync(url + "?method=del&ID=" + reg).Wait();
            Assert.Equal(1L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_MemberRegister WHERE ID=" + reg)));
            Assert.Contains("\"Code\":100", c.GetStringAsync(url + PageForm.Script(js, "<a href='(\\?method=del&ID=)").Groups[1].Value + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_MemberRegister WHERE ID=" + reg)));
        }

        /// <summary>A training that takes one class of several: every class can be picked, the first is picked.</summary>
        [Theory]
        [InlineData("TrainingInfo.aspx")]
        [InlineData("TrainingInfo_cd.aspx")]
        [InlineData("TrainingInfo_norsalix.aspx")]
        [InlineData("GdTraning/TrainingInfo_gd.aspx")]
        public void RadioTraining_EveryClassCanBePicked(string variant)
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训R");
            // IsRadioTrainingClass=1 makes the page offer its classes as a pick-one choice. The
            // INSERT copies the first class as a second class.
            MeetingSite.Sql(_site, "UPDATE WEB_Resource SET IsRadioTrainingClass=1 WHERE ID=" + t[0]);
            MeetingSite.Sql(_site, "INSERT INTO Register_TrainingClass(ResourceID,TrainingClassName,StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,Status)"
                + " SELECT ResourceID,N'物业培训R二班',StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,Status FROM Register_TrainingClass WHERE ID=" + t[1]);
            HttpClient c = MeetingSite.NewMember(_site, "trR" + DateTime.Now.Ticks % 1000000);
            HtmlNodeCollection cls = PageForm.Get(c, "SelraTra/Training/" + variant + "?ID=" + t[0]).Doc.DocumentNode.SelectNodes("//input[@name='CID']");
            Assert.Equal(new[] { "radio", "radio" }, cls.Select(x => x.GetAttributeValue("type", "")));
            Assert.Empty(cls.Where(x => x.Attributes["disabled"] != null));
            // Only the first class is checked, so RegForm picks it.
            Assert.Equal(new[] { true, false }, cls.Select(x => x.Attributes["checked"] != null));
        }

        /// <summary>The hotel booking as TrainingInfo.js adds it: the hotel of that name, every day offered, each day with the room counts.</summary>
        private static PageForm Booking(HttpClient c, PageForm f, string hotel, string rooms)
        {
            string js = c.GetStringAsync(new Uri(f.PageUrl, f.Doc.DocumentNode.SelectSingleNode("//script[@src]").GetAttributeValue("src", ""))).Result;
            // Both patterns confirm the script's DateList format and its HotelID fallback before
            // they are imitated by hand.
            PageForm.Script(js, "days.push\\(d\\[k\\].value \\+ \",\" \\+ stand \\+ \",\" \\+ sing\\)");
            PageForm.Script(js, "f.HotelID.value = hn \\? hn.value : \"0\"; f.DateList.value = hn && hn.value != \"0\" \\? days.join\\(\"#\"\\)");
            string id = f.Doc.DocumentNode.SelectSingleNode("//select[@id='HotelName']/option[text()='" + hotel + "']").GetAttributeValue("value", "");
            // DateList holds each HoteDay value followed by the room counts, joined by '#'. One
            // day 20300601 with "0,0" gives "20300601,0,0".
            return f.Set("HotelID", id).Set("DateList", string.Join("#", f.Doc.DocumentNode.SelectNodes("//input[@name='HoteDay']").Select(d => d.GetAttributeValue("value", "") + "," + rooms)));
        }

        [Theory]
        [InlineData("TrainingInfo_norsalix.aspx")]
        [InlineData("GdTraning/TrainingInfo_gd.aspx")]
        public void HotelPage_BooksTheHotel_AndAChangeKeepsTheBooking(string variant)
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训H");
            MeetingSite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces(TrainingClassID,HotelID,HotelName,HotelDate,StandRoomSum,SingRoomSum,Type,StateID,ViewState) VALUES(" + t[1] + ",7,N'培训酒店','20300601',5,5,1,1,1)");
            string user = "trH" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            string url = "SelraTra/Training/" + variant;
            Assert.Contains("445", Booking(c, RegForm(c, url + "?ID=" + t[0], "MemberName", "王五", "JobTitle", "1", "Mobile", "13800000003"), "培训酒店", "0,0").SubmitForText());
            string reg = Convert.ToString(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE MemberID=" + MeetingSite.MemberId(_site, user)));
            // Reads back "HotelID:DateList". StartsWith leaves room for any further days in
            // DateList.
            string booked = "SELECT CAST(HotelID AS nvarchar(20)) + ':' + DateList FROM Register_MemberRegister WHERE ID=" + reg;
            Assert.StartsWith("7:20300601,0,0", Convert.ToString(MeetingSite.Sql(_site, booked)));

            // the change on the edit page sends the booking again
            Assert.Contains("445", Booking(c, RegForm(c, url + "?method=edit&ID=" + reg, "ContactName", "钱七"), "培训酒店", "0,0").SubmitForText());
            Assert.StartsWith("7:20300601,0,0", Convert.ToString(MeetingSite.Sql(_site, booked)));
            Assert.Equal("钱七", MeetingSite.Sql(_site, "SELECT ContactName FROM Register_MemberRegister WHERE ID=" + reg));
        }
    }
}
