using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>
    /// Helpers for the credit page tests: a member signed up and logged in through the credit platform's
    /// login page (its own cookies), and SQL on the site's database through the SQL Server stand-in.
    /// </summary>
    public sealed class CreditSite
    {
        private readonly SiteFixture _site;
        public HttpClient Client { get; private set; }
        public string MemberID { get; private set; }

        public CreditSite(SiteFixture site, string userName)
        {
            _site = site;
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(site.BaseUrl),
                Timeout = TimeSpan.FromMinutes(3),
            };
            string answer = Post("SelraTra/NorsalixCreditPlatform/Login.aspx?Code=2", "UserName", userName, "PassWord", "abc12345");
            Assert.Contains("\"Code\":11", answer);
            MemberID = Scalar("SELECT ID FROM Register_Member WHERE RegisterID=@p0", userName).ToString();
        }

        public string Get(string url)
        {
            using (HttpResponseMessage r = Client.GetAsync(url).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        public string Post(string url, params string[] nameValues)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < nameValues.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]));
            using (HttpResponseMessage r = Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Sends a page's form where its script posts it: the address the script's call names (group 1 of pattern).</summary>
        public static string SendAsScript(PageForm form, string pattern = "open\\(\"POST\", \"([^\"]+)\"")
        {
            string url = PageForm.Script(form.Html, pattern).Groups[1].Value;
            form.Doc.DocumentNode.SelectSingleNode("//form").SetAttributeValue("action", url);
            return form.SubmitForText();
        }

        /// <summary>
        /// Chooses a file in a table row's box (named like 0_WorkFile) as the page's save sends it: the row's hidden field of that
        /// name takes a new group from the page's uploadFile, and the box goes named by the group (group_WorkFile); answers the group.
        /// </summary>
        public string RowFile(PageForm form, string ajaxType, string box, string fileName)
        {
            PageForm.Script(form.Html, "e.name = g.value \\+ e.name.substring\\(e.name.indexOf\\(\"_\"\\)\\)");
            string group = Regex.Match(Ajax(ajaxType, "uploadFile", new { }), "\\d+").Value;
            string named = group + box.Substring(box.IndexOf('_'));
            form.Set(box, group);
            form.Doc.DocumentNode.SelectSingleNode("//input[@type='file'][@name='" + box + "']").SetAttributeValue("name", named);
            form.SetFile(named, fileName, System.Text.Encoding.ASCII.GetBytes("%PDF-1.4"));
            return group;
        }

        /// <summary>An AjaxPro call as the page's proxy makes it; answers the value, unescaped</summary>
        public string Ajax(string type, string method, object args)
        {
            HttpRequestMessage call = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/" + type + ",SelraTra.ashx") { Content = new StringContent(JsonConvert.SerializeObject(args)) };
            call.Headers.Add("X-AjaxPro-Method", method);
            using (HttpResponseMessage r = Client.SendAsync(call).Result)
                return Uri.UnescapeDataString(Regex.Replace(r.Content.ReadAsStringAsync().Result, "%u([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
        }

        private DbCommand Command(DbConnection conn, string sql, object[] args)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = args[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        private DbConnection Open()
        {
            DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection();
            conn.ConnectionString = "Data Source=" + Path.Combine(_site.SiteDir, "App_Data", "Enterprise.db");
            conn.Open();
            return conn;
        }

        /// <summary>Runs T-SQL on the site's database; @p0, @p1 ... are the arguments</summary>
        public object Scalar(string sql, params object[] args)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = Command(conn, sql, args))
                return cmd.ExecuteScalar();
        }

        public DataRow Row(string sql, params object[] args)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = Command(conn, sql, args))
            {
                DataTable dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                Assert.True(dt.Rows.Count > 0, "no row for: " + sql);
                return dt.Rows[0];
            }
        }
    }
}
