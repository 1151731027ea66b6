using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Enterprise.Tests.Site;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    /// <summary>Rows put into the running site's database, and a member logged in through the site.</summary>
    internal static class MeetingSite
    {
        /// <summary>Runs T-SQL on the site's database; returns the first value of the last result (e.g. SCOPE_IDENTITY()).</summary>
        public static object Sql(SiteFixture site, string sql)
        {
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + Path.Combine(site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>A meeting (kind 10600103) with one open batch; returns (resource id, batch id).</summary>
        public static long[] AddMeeting(SiteFixture site, string title, int studentCount)
        {
            long res = Convert.ToInt64(Sql(site, "INSERT INTO WEB_Resource(KindID,Title,Content,PublicDate,Hits,IsShowHotel,IsShowInvoice,IsRadioTrainingClass) VALUES('10600103',N'" + title + "',N'通知',GETDATE(),0,1,1,0) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT SCOPE_IDENTITY()"));
            long cls = Convert.ToInt64(Sql(site, "INSERT INTO Register_Meeting_TrainingClass(ResourceID,TrainingClassName,StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,CMemberType,HotelPrice,LunchPrice,Status) VALUES(" + res + ",N'" + title + "第一批','2030-05-10','2030-05-11','2030-05-10','2030-05-11','2030-05-01',N'会议中心',800,600," + studentCount + ",0,'0',0,0,0) SELECT SCOPE_IDENTITY()"));
            return new[] { res, cls };
        }

        /// <summary>A training (kind 10600101) awarding point kind 1 (5 points), with one open class; returns (resource id, class id).</summary>
        public static long[] AddTraining(SiteFixture site, string title)
        {
            long res = Convert.ToInt64(Sql(site, "INSERT INTO WEB_Resource(KindID,Title,Content,PublicDate,Hits,IsShowHotel,IsShowInvoice,IsRadioTrainingClass,IntegralType) VALUES('10600101',N'" + title + "',N'通知',GETDATE(),0,0,1,0,1) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT SCOPE_IDENTITY()"));
            long cls = Convert.ToInt64(Sql(site, "INSERT INTO Register_TrainingClass(ResourceID,TrainingClassName,StudyDate,StudyDateEnd,TrainingBeginDate,TrainingEndDate,RegisterEndDate,StudyPlace,Price,DiscountPrice,StudentCount,MemberType,Status) VALUES(" + res + ",N'" + title + "一班','2030-06-01','2030-06-03','2030-06-01','2030-06-03','2030-05-20',N'培训中心',500,400,5,0,0) SELECT SCOPE_IDENTITY()"));
            return new[] { res, cls };
        }

        public static long MemberId(SiteFixture site, string userName)
        {
            return Convert.ToInt64(Sql(site, "SELECT ID FROM Register_Member WHERE RegisterID='" + userName + "'"));
        }

        /// <summary>A new browser: registers a member through the login page (Code=2), which logs it in.</summary>
        public static HttpClient NewMember(SiteFixture site, string userName)
        {
            HttpClient c = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(site.BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
            string r = c.GetStringAsync("SelraTra/NorsalixCreditPlatform/Login.aspx?Code=2&UserName=" + userName + "&PassWord=abc12345").Result;
            Assert.Contains("\"Code\":11", r);
            return c;
        }

        public static string Post(HttpClient c, string url, params string[] nameValues)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < nameValues.Length; i += 2) form.Add(new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]));
            return c.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts a JSON argument object to an AjaxPro method of a page class, as its proxy does.</summary>
        public static string AjaxJson(HttpClient c, string type, string method, string json)
        {
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/" + type + ",SelraTra.ashx") { Content = new StringContent(json, System.Text.Encoding.UTF8, "text/plain") };
            req.Headers.Add("X-AjaxPro-Method", method);
            using (HttpResponseMessage r = c.SendAsync(req).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// An AjaxPro call as a served page makes it: the page's script calls Class.method(, the page loads the proxy
        /// script; the argument names come from the proxy's function for the method, the values from the test.
        /// </summary>
        public static string Ajax(HttpClient c, string html, string method, params object[] args)
        {
            PageForm.Script(html, "AjaxWeb\\." + method + "\\(");
            string proxy = c.GetStringAsync(WebUtility.HtmlDecode(PageForm.Script(html, "<script[^>]+src=\"([^\"]*/ajaxpro/[^\"]+\\.ashx)\"").Groups[1].Value)).Result;
            string url = Regex.Match(proxy, "var url = \"([^\"]+)\"").Groups[1].Value;
            JArray names = JArray.Parse(PageForm.Script(proxy, "\"" + method + "\", (\\[[^\\]]*\\])").Groups[1].Value);
            JObject data = new JObject();
            for (int i = 0; i < names.Count; i++) data[(string)names[i]] = args[i] == null ? null : JToken.FromObject(args[i]);
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(data.ToString(), System.Text.Encoding.UTF8, "text/plain") };
            req.Headers.Add("X-AjaxPro-Method", method);
            using (HttpResponseMessage r = c.SendAsync(req).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// An AjaxPro call the page's script makes with the form's fields, v('name') for each argument: the values of those
        /// fields in the form, or for fields the script fills in itself, the values given (name, value pairs).
        /// </summary>
        public static string AjaxForm(HttpClient c, PageForm f, string method, params string[] filled)
        {
            string call = PageForm.Script(f.Html, "AjaxWeb\\." + method + "\\(((?:v\\('\\w+'\\),\\s*)+)").Groups[1].Value;
            List<object> args = new List<object>();
            foreach (Match m in Regex.Matches(call, "v\\('(\\w+)'\\)"))
            {
                int at = Array.IndexOf(filled, m.Groups[1].Value);
                args.Add(at >= 0 && at % 2 == 0 ? filled[at + 1] : f[m.Groups[1].Value] ?? "");
            }
            return Ajax(c, f.Html, method, args.ToArray());
        }

        /// <summary>The registration form of a meeting page (MeetingInfoV2*, ZzsMeetingInfo) for a meeting.</summary>
        public static PageForm RegisterForm(HttpClient c, string page, long resourceId)
        {
            return PageForm.Get(c, "SelraTra/Meeting/" + page + ".aspx?ID=" + resourceId, "//form[@id='regForm']");
        }

        /// <summary>
        /// Sends the registration form as its script does: the batch ticked, the people table as the save string
        /// StudentID, the invoice table as BillList (each person or invoice: name/value pairs of its row).
        /// </summary>
        public static string Register(PageForm f, long cls, string[][] people, string[][] bills)
        {
            PageForm.Script(f.Html, "_reg.send\\('\\?method=registeredit', new FormData\\(f\\)");
            f.Set("CID", cls + "").Set("INCID", cls + ",");
            return f.Set("StudentID", Rows(f, "students", people)).Set("BillList", Rows(f, "bills", bills)).SubmitForText();
        }

        /// <summary>A table of the form as the page's script sends it: row fields numbered on from the page's first row.</summary>
        public static string Rows(PageForm f, string table, string[][] rows)
        {
            List<string> parts = new List<string>();
            HtmlAgilityPack.HtmlNodeCollection fields = f.Doc.DocumentNode.SelectNodes("//tbody[@id='" + table + "']//*[@name]");
            for (int k = 0; k < rows.Length; k++)
                foreach (HtmlAgilityPack.HtmlNode n in fields)
                {
                    Match name = Regex.Match(n.GetAttributeValue("name", ""), "^(.*?)(\\d+)$");
                    int at = Array.IndexOf(rows[k], name.Groups[1].Value);
                    string value = at >= 0 && at % 2 == 0 ? rows[k][at + 1] : k == 0 || n.Name == "select" ? f[name.Value] ?? "" : name.Groups[1].Value == "ID" ? "0" : "";
                    parts.Add(name.Groups[1].Value + (int.Parse(name.Groups[2].Value) + k) + "\t" + value);
                }
            return string.Join("㊣", parts);
        }

        /// <summary>A save string: fields joined by ㊣, name and value by a tab.</summary>
        public static string SaveString(params string[] nameValues)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < nameValues.Length; i += 2) parts.Add(nameValues[i] + "\t" + nameValues[i + 1]);
            return string.Join("㊣", parts);
        }

        /// <summary>Decodes the QR code in an image.</summary>
        public static string DecodeQr(byte[] image)
        {
            using (Bitmap bmp = new Bitmap(new MemoryStream(image)))
            {
                ZXing.Result r = new ZXing.BarcodeReader { Options = { PossibleFormats = new[] { ZXing.BarcodeFormat.QR_CODE } } }.Decode(bmp);
                Assert.NotNull(r);
                return r.Text;
            }
        }
    }
}
