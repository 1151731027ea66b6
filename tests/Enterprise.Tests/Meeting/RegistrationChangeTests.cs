using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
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
            PageForm f = PageForm.Get(c, "SelraTra/Meeting/MeetingInfo.aspx?ID=" + m[0], "//form[@id='regForm']").Set("Mobile", "13800000007");
            Assert.Contains("value:0", MeetingSite.AjaxForm(c, f, "TrainingClassRegister", "TrainingClassID", m[1] + "", "StudentID", "Mobile\t13800000007"));
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_Meeting_MemberRegister WHERE ResourceID=" + m[0]));

            // my registrations: its change window is the form AjaxWeb.getMemberRegister writes
            string list = c.GetStringAsync("SelraTra/Meeting/Default.aspx").Result;
            HtmlDocument w = new HtmlDocument();
            w.LoadHtml(COSystemLib.Base.PublicFunction.unescape((string)JObject.Parse(MeetingSite.Ajax(c, list, "getMemberRegister", reg + ""))["value"]));
            Assert.Contains("年会E第一批", w.DocumentNode.InnerText);
            w.DocumentNode.SelectSingleNode("//*[@name='Address']").SetAttributeValue("value", "上海路1号");

            // 提交修改 sends the window's fields as the page's registersavedo does: the people as a save string, v('X') the field X
            string call = PageForm.Script(list, "AjaxWeb\\.TrainingClassRegisterEdit\\(([\\s\\S]*?)function \\(r\\)").Groups[1].Value;
            List<object> args = new List<object> { reg + "", 0, string.Join("㊣", w.DocumentNode.SelectNodes("//form[@id='myform']//fieldset//*[@name]").Select(n => n.GetAttributeValue("name", "") + "\t" + Value(n))) };
            foreach (string a in call.Split(',').Skip(3).Select(a => a.Trim()).Where(a => a != ""))
            {
                Match v = Regex.Match(a, "^v\\('(\\w+)'\\)");
                HtmlNode n = v.Success ? w.DocumentNode.SelectSingleNode("//input[@name='" + v.Groups[1].Value + "' and @checked] | //*[@id='" + v.Groups[1].Value + "']") : null;
                args.Add(v.Success ? (n == null ? (a.EndsWith("|| 0") ? (object)0 : "") : Value(n)) : a == "0" ? (object)0 : "");
            }
            Assert.Contains("value:0", MeetingSite.Ajax(c, list, "TrainingClassRegisterEdit", args.ToArray()));
            Assert.Equal("上海路1号", MeetingSite.Sql(_site, "SELECT Address FROM Register_Member WHERE ID=" + MeetingSite.MemberId(_site, user)));
        }

        private static string Value(HtmlNode n)
        {
            HtmlNode o = n.Name != "select" ? null : n.SelectSingleNode("option[@selected]") ?? n.SelectSingleNode("option");
            return n.Name == "textarea" ? n.InnerText : o != null ? o.GetAttributeValue("value", "") : n.GetAttributeValue("value", "");
        }
    }
}