/*
 * Tests the change window of the member's meeting registration list. A registration is made
 * through a meeting page, and the list page is fetched. The window's HTML comes from the
 * getMemberRegister Ajax call and is edited with HtmlAgilityPack as a browser would edit it. It is
 * then submitted through Save, which rebuilds the arguments of TrainingClassRegisterEdit from the
 * page's own script. Each test reads the database afterwards to confirm what the save stored, and
 * the class type (1, 3 or 4) is set directly on the class row to switch the parts the window
 * shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class RegistrationChangeTests
    {
        private readonly SiteFixture _site;

        public RegistrationChangeTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_ChangesARegistration_InTheWindowOfMyRegistrations()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会E", 10);
            string user = "mre" + DateTime.Now.Ticks % 100000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            // an association that changes registrations in the window (2): the meetings list's 报名 opens MeetingInfo.aspx
            object regType = MeetingSite.Sql(_site, "SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            MeetingSite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='2' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            string list;
            long reg;
            try
            {
                // The regex captures the path after /SelraTra/ of this meeting's 报名 link; with the
                // mode set to 2 it must point at MeetingInfo.aspx.
                string link = Regex.Match(c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result, "href=\"[^\"]*/SelraTra/(Meeting/[^\"]+\\?ID=" + m[0] + ")\">报名</a>").Groups[1].Value;
                Assert.Equal("Meeting/MeetingInfo.aspx?ID=" + m[0], link);
                PageForm f = PageForm.Get(c, "SelraTra/" + link, "//form[@id='regForm']").Set("Mobile", "13800000007");
                // The student field is sent as "name\tvalue", the same tab-separated shape Save
                // builds for people.
                Assert.Contains("value:0", MeetingSite.AjaxForm(c, f, "TrainingClassRegister", "TrainingClassID", m[1] + "", "StudentID", "Mobile\t13800000007"));
                // MAX(ID) picks the registration just made, because the meeting is new and only
                // this member registers for it.
                reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

                // my registrations: its change window is the form AjaxWeb.getMemberRegister writes
                list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
                // The list is read while mode 2 is still in force, and it must offer the NewEdit
                // link for the new registration.
                Assert.Contains("_trclass.NewEdit(" + reg + ")", list);
            }
            finally
            {
                MeetingSite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='" + regType + "' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            }
            HtmlDocument w = new HtmlDocument();
            // The Ajax reply is JSON whose value is an escaped HTML string; unescape turns it back
            // into markup before parsing.
            w.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(c, list, "getMemberRegister", reg + ""))["value"]));
            Assert.Contains("年会E第一批", w.DocumentNode.InnerText);
            // Only Address is changed; Save sends every other field as shown, so the assertion
            // below tests that one update.
            w.DocumentNode.SelectSingleNode("//*[@name='Address']").SetAttributeValue("value", "上海路1号");

            Assert.Contains("value:0", Save(c, list, reg, w));
            // The address is stored on the member row in Register_Member, not on the registration
            // row.
            Assert.Equal("上海路1号", MeetingSite.Sql(_site, "SELECT Address FROM Register_Member WHERE ID=" + MeetingSite.MemberId(_site, user)));
        }

        [Fact]
        public void Member_ChangesTheMealOfAMeetingOfType3_InTheWindow()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会H", 10);
            // Class type 3 and IsShowMeals=1 on the resource are set together in one batch so the
            // window holds the meal part.
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_TrainingClass SET TrainingClassType='3' WHERE ID=" + m[1] + " UPDATE WEB_Resource SET IsShowMeals=1 WHERE ID=" + m[0]);
            HttpClient c = MeetingSite.NewMember(_site, "mrh" + DateTime.Now.Ticks % 100000);
            PageForm f = PageForm.Get(c, "SelraTra/Meeting/MeetingInfo.aspx?ID=" + m[0], "//form[@id='regForm']").Set("Mobile", "13800000008");
            Assert.Contains("value:0", MeetingSite.AjaxForm(c, f, "TrainingClassRegister", "TrainingClassID", m[1] + "", "StudentID", "Mobile\t13800000008"));
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

            // the window of a type 3 meeting holds the stay and meal part (ShowHotel, ShowMeal of the page); 用餐 is chosen
            string list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            // Fails if ShowMeal no longer just checks the radio, since the edit below imitates it
            // by setting the checked attribute.
            PageForm.Script(list, "ShowMeal: function \\(radio\\) \\{ radio.checked = true; \\}");
            HtmlDocument w = new HtmlDocument();
            w.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(c, list, "getMemberRegister", reg + ""))["value"]));
            Assert.NotNull(w.DocumentNode.SelectSingleNode("//input[@id='InDate' and contains(@onchange,'_trclass.ShowHotel')]"));
            // its stay dates pick a date with WdatePicker, from the script the page loads
            Assert.NotNull(w.DocumentNode.SelectSingleNode("//input[@id='InDate' and starts-with(@onfocus,'WdatePicker(')]"));
            // The script path is taken from the list page itself, so the test follows whatever
            // relative path the page uses.
            Assert.Contains("function WdatePicker()", c.GetStringAsync("SelraTra/" + PageForm.Script(list, "<script type=\"text/javascript\" src=\"../(StarRating/SRHonor.js)\">").Groups[1].Value).Result);
            // Both radios must change: Save sends every radio carrying a checked attribute, so
            // leaving IsMeal_0 checked would send two IsMeal values.
            w.GetElementbyId("IsMeal_1").SetAttributeValue("checked", "checked");
            w.GetElementbyId("IsMeal_0").Attributes.Remove("checked");

            Assert.Contains("value:0", Save(c, list, reg, w));
            // Adding "" turns the SQL value into a string for the comparison.
            Assert.Equal("1", MeetingSite.Sql(_site, "SELECT IsMeal FROM Register_Meeting_MemberRegister WHERE ID=" + reg) + "");
        }

        [Theory]
        [InlineData("1")]
        [InlineData("4")]
        public void Company_DropsAPersonAndAddsOne_InTheChangeWindow(string classType)
        {
            // Appending the class type to the title keeps each theory case's meeting distinct.
            long[] m = MeetingSite.AddMeeting(_site, "年会G" + classType, 10);
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_TrainingClass SET TrainingClassType='" + classType + "' WHERE ID=" + m[1]);
            using (Member co = new Member(_site))
            {
                // A status row with MemberType 1 marks this member as a company, which registers
                // several people at once.
                MeetingSite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID, MemberType) VALUES (" + co.ID + ", 1)");
                co.LogIn();
                // Two people are registered, and the empty second array sends no invoice rows.
                Assert.Contains("value:0", MeetingSite.Register(MeetingSite.RegisterForm(co.Client, "MeetingInfoV2", m[0]), m[1], new[] { new[] { "MemberName", "甲一", "Mobile", "13800000021" }, new[] { "MemberName", "甲二", "Mobile", "13800000022" } }, new string[0][]));
                long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

                // the window: 删除 of 甲一 (_member.del) drops the person's block, 增加 (_trclass.memberadd) adds a block as the first, empty, ID 0
                string list = co.Get("SelraTra/Meeting/Default.aspx");
                PageForm.Script(list, "del: function \\(id\\) \\{\\s*var p = document.getElementById\\('member' \\+ id\\)[\\s\\S]*?removeChild\\(p\\)");
                PageForm.Script(list, "memberadd: function \\(\\) \\{[\\s\\S]*?e.name == 'hidID'\\) e.value = '0'");
                HtmlDocument w = new HtmlDocument();
                w.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(co.Client, list, "getMemberRegister", reg + ""))["value"]));
                // first is the block of the person being dropped, found by the value of its
                // MemberName input.
                HtmlNode people = w.GetElementbyId("MemberList"), first = people.SelectSingleNode("fieldset[.//input[@name='MemberName' and @value='甲一']]");
                // The new block is cloned from the first fieldset before any removal, so it has
                // the same fields that memberadd would copy.
                HtmlNode added = HtmlNode.CreateNode(people.SelectSingleNode("fieldset").OuterHtml);
                first.Remove();
                Dictionary<string, string> fill = new Dictionary<string, string> { { "hidID", "0" }, { "MemberName", "甲三" }, { "RegisterID", "110101199303033456" }, { "Mobile", "13800000023" } };
                foreach (HtmlNode n in added.SelectNodes(".//input"))
                    n.SetAttributeValue("value", fill.TryGetValue(n.GetAttributeValue("name", ""), out string v) ? v : "");
                people.AppendChild(added);
                // a meeting of type 4 asks each person's 学员性质 (SetMemberProperty): 甲二 is an on-site project manager (2)
                HtmlNode property = w.DocumentNode.SelectSingleNode("//fieldset[.//input[@value='甲二']]//input[@onclick='SetMemberProperty(2,this)']");
                // The property radio must exist for type 4 and only for type 4.
                Assert.Equal(classType == "4", property != null);
                if (property != null) property.SetAttributeValue("checked", "checked");
                Assert.Contains("value:0", Save(co.Client, list, reg, w));
                string students = "FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE T.MemberRegisterID=" + reg;
                // Exactly two students must remain, and the next check proves they are the kept
                // and the added person, so the dropped one is gone.
                Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) " + students)));
                Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) " + students + " AND P.MemberName IN (N'甲二', N'甲三')")));
                // 2 is the value of the SetMemberProperty radio checked above.
                if (classType == "4") Assert.Equal(2L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT P.MemberProperty " + students + " AND P.MemberName=N'甲二'")));
                // opened again, the window shows each person once (their 职务 saved as the first of its list)
                w.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(co.Client, list, "getMemberRegister", reg + ""))["value"]));
                // Two fieldsets mean no person is listed twice after the save.
                Assert.Equal(2, w.DocumentNode.SelectNodes("//form[@id='myform']//fieldset").Count);
            }
        }

        [Theory]
        [InlineData("1")]
        [InlineData("3")]
        [InlineData("4")]
        public void Company_PersonsCardNumber_ShowsInTheChangeWindow_AndStaysAfterTheChange(string classType)
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会K" + classType, 10);
            MeetingSite.Sql(_site, "UPDATE Register_Meeting_TrainingClass SET TrainingClassType='" + classType + "' WHERE ID=" + m[1]);
            // For types 1, 3 and 4 the suffix is 4561, 4563 and 4564, giving each case its own
            // card number.
            string card = "11010119940404" + (4560 + int.Parse(classType));
            using (Member co = new Member(_site))
            {
                MeetingSite.Sql(_site, "INSERT INTO Register_CompanyMember_Status (MemberID, MemberType) VALUES (" + co.ID + ", 1)");
                co.LogIn();
                // the meeting page's people table with the person's 身份证号, as its script sends every field of the table
                PageForm f = PageForm.Get(co.Client, "SelraTra/Meeting/MeetingInfo.aspx?ID=" + m[0], "//form[@id='regForm']")
                    .Set("MemberName0", "丙一").Set("RegisterID0", card).Set("Mobile0", "13800000041");
                // Every named field of the students table is joined as "name\tvalue" with ㊣
                // between fields, the same shape the page script sends.
                string people = string.Join("㊣", f.Doc.DocumentNode.SelectNodes("//tbody[@id='students']//*[@name]").Select(n => n.GetAttributeValue("name", "") + "\t" + f[n.GetAttributeValue("name", "")]));
                Assert.Contains("value:0", MeetingSite.AjaxForm(co.Client, f, "TrainingClassRegister", "TrainingClassID", m[1] + "", "StudentID", people));
                long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

                // the change window shows it in 身份证; 提交修改 without a change keeps it
                string list = co.Get("SelraTra/Meeting/Default.aspx");
                // Each call fetches and parses the window anew, so a later call shows what was
                // stored after the save.
                Func<HtmlDocument> window = () =>
                {
                    HtmlDocument d = new HtmlDocument();
                    d.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(co.Client, list, "getMemberRegister", reg + ""))["value"]));
                    return d;
                };
                HtmlDocument w = window();
                Assert.Equal(card, w.DocumentNode.SelectSingleNode("//form[@id='myform']//input[@name='RegisterID']").GetAttributeValue("value", ""));
                // The save reply's value carries text:"..." whose escaped message must read 完成报名
                // after unescape.
                Assert.Equal("完成报名", COSystemLib.Base.PublicFunction.unescape(Regex.Match((string)JObject.Parse(Save(co.Client, list, reg, w))["value"], "text:\"([^\"]*)\"").Groups[1].Value));
                Assert.Equal(card, window().DocumentNode.SelectSingleNode("//form[@id='myform']//input[@name='RegisterID']").GetAttributeValue("value", ""));
                // After a save with no change, both RegisterID and CardID of the person still hold
                // the card number.
                Assert.Equal(card + "|" + card, MeetingSite.Sql(_site, "SELECT P.RegisterID + '|' + P.CardID FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE T.MemberRegisterID=" + reg));
                // Only type 4 shows OfficeProjectName, so the rest applies just to that case.
                if (classType != "4") return;
                // type 4 shows each person's project name in the window as it is stored, apostrophe and all
                MeetingSite.Sql(_site, "UPDATE Register_Member SET OfficeProjectName=N'D''Angelo花园' WHERE ID IN (SELECT MemberID FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + reg + ")");
                // DeEntitize undoes HTML entities in the attribute so the comparison is against
                // the stored text.
                Assert.Equal("D'Angelo花园", HtmlEntity.DeEntitize(window().DocumentNode.SelectSingleNode("//form[@id='myform']//input[@name='OfficeProjectName']").GetAttributeValue("value", "")));
            }
        }

        [Fact]
        public void PersonsCardNumber_ShowsOnTheTrainingRegistrationForm()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训K");
            HttpClient c = MeetingSite.NewMember(_site, "trK" + DateTime.Now.Ticks % 1000000);
            // This test expects {"status":445} as the answer of a completed training registration.
            Assert.Equal("{\"status\":445}", TrainingRegistrationTests.RegForm(c, "SelraTra/Training/TrainingInfo.aspx?ID=" + t[0], "MemberName", "丙二", "JobTitle", "1",
                "Mobile", "13800000042", "RegisterID", "110101199505055678").SubmitForText());
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE ResourceID=" + t[0]));

            // my trainings: the registration's 报名表 (typeId 1), a Word form, shows the person's 身份证号
            string list = c.GetStringAsync("SelraTra/Training/Default.aspx").Result;
            // The href in the HTML holds &amp; entities; HtmlDecode turns them into plain & before
            // the URL is requested.
            string url = System.Net.WebUtility.HtmlDecode(PageForm.Script(list, "href=\"[^\"]*/SelraTra/(Training/download\\.aspx\\?method=down&amp;typeId=1&amp;id=" + reg + ")\">报名表<").Groups[1].Value);
            // A .docx file is a zip archive whose body text is in word/document.xml.
            using (ZipArchive doc = new ZipArchive(new MemoryStream(c.GetByteArrayAsync("SelraTra/" + url).Result)))
            using (StreamReader r = new StreamReader(doc.GetEntry("word/document.xml").Open(), Encoding.UTF8))
                Assert.Contains("110101199505055678", r.ReadToEnd());
        }

        /// <summary>
        /// 提交修改 as the page's registersavedo sends the window's fields: the people as a save string (numbered by block when
        /// they have IDs), v('X') the field X
        /// </summary>
        private static string Save(HttpClient c, string list, long reg, HtmlDocument w)
        {
            // The arguments of the page's TrainingClassRegisterEdit call are read from its script,
            // up to the callback, so the helper sends the fields in the page's order.
            string call = PageForm.Script(list, "AjaxWeb\\.TrainingClassRegisterEdit\\(([\\s\\S]*?)function \\(r\\)").Groups[1].Value;
            // When blocks carry hidID, each field name gets its block index appended, e.g.
            // MemberName0 and MemberName1.
            bool numbered = w.DocumentNode.SelectSingleNode("//*[@name='hidID']") != null;
            List<string> people = new List<string>();
            HtmlNodeCollection blocks = w.DocumentNode.SelectNodes("//form[@id='myform']//fieldset");
            // Fails if the page stops sending non-radio fields and checked radios with hidID
            // renamed to ID and MemberPropertyN to MemberProperty; the loop below copies these
            // rules.
            PageForm.Script(list, "if \\(els\\[i\\].type != 'radio' \\|\\| els\\[i\\].checked\\) a.push\\(els\\[i\\].name.replace\\('hidID', 'ID'\\).replace\\(/\\^MemberProperty\\\\d\\+\\$/, 'MemberProperty'\\)");
            for (int k = 0; k < blocks.Count; k++)
                people.AddRange(blocks[k].SelectNodes(".//*[@name]").Where(n => n.GetAttributeValue("type", "") != "radio" || n.Attributes["checked"] != null)
                    .Select(n => Regex.Replace(n.GetAttributeValue("name", "").Replace("hidID", "ID"), "^MemberProperty\\d+$", "MemberProperty") + (numbered ? k + "" : "") + "\t" + Value(n)));
            // The first three arguments are the registration ID, 0 and the people string, which is
            // why the script's own first three are skipped below.
            List<object> args = new List<object> { reg + "", 0, string.Join("㊣", people) };
            foreach (string a in call.Split(',').Skip(3).Select(a => a.Trim()).Where(a => a != ""))
            {
                // An argument of the form v('X') takes field X: the checked input named X, or else
                // the element with id X.
                Match v = Regex.Match(a, "^v\\('(\\w+)'\\)");
                HtmlNode n = v.Success ? w.DocumentNode.SelectSingleNode("//input[@name='" + v.Groups[1].Value + "' and @checked] | //*[@id='" + v.Groups[1].Value + "']") : null;
                // A missing field gives 0 when the script writes "|| 0" and an empty string
                // otherwise; a literal 0 stays 0, and any other literal becomes an empty string.
                args.Add(v.Success ? (n == null ? (a.EndsWith("|| 0") ? (object)0 : "") : Value(n)) : a == "0" ? (object)0 : "");
            }
            return MeetingSite.Ajax(c, list, "TrainingClassRegisterEdit", args.ToArray());
        }

        private static string Value(HtmlNode n)
        {
            // For a select the selected option is used, and without one the first option, as a
            // browser submits it.
            HtmlNode o = n.Name != "select" ? null : n.SelectSingleNode("option[@selected]") ?? n.SelectSingleNode("option");
            // A textarea's value is its inner text; other fields use their value attribute.
            return n.Name == "textarea" ? n.InnerText : o != null ? o.GetAttributeValue("value", "") : n.GetAttributeValue("value", "");
        }
    }
}
