using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;

namespace Enterprise.Tests.Accounts
{
    /// <summary>A browser of its own (own cookies, so its own session) on the site the fixture started.</summary>
    internal sealed class AccountClient : IDisposable
    {
        private readonly SiteFixture _site;
        public readonly HttpClient Http;

        public AccountClient(SiteFixture site)
        {
            _site = site;
            Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(site.BaseUrl),
                Timeout = TimeSpan.FromMinutes(2),
            };
        }

        public HttpResponseMessage Get(string url)
        {
            return Http.GetAsync(url).Result;
        }

        /// <summary>Posts form fields; answers the body.</summary>
        public string Post(string url, params string[] nameValues)
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < nameValues.Length; i += 2)
                fields.Add(new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]));
            return Http.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
        }

        public JObject PostJson(string url, params string[] nameValues)
        {
            return JObject.Parse(Post(url, nameValues));
        }

        /// <summary>Calls an AjaxPro method of a page class; answers its "value".</summary>
        public string Ajax(string folder, string type, string method, object args)
        {
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, folder + "ajaxpro/" + type + ",SelraTra.ashx");
            req.Headers.Add("X-AjaxPro-Method", method);
            req.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(args), Encoding.UTF8, "text/plain");
            JObject r = JObject.Parse(Http.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
            if (r["error"] != null && r["error"].Type != JTokenType.Null) throw new InvalidOperationException(r["error"].ToString());
            return (string)r["value"];
        }

        /// <summary>The page's save string: name and value split by a tab, fields by "㊣".</summary>
        public static string SaveString(params string[] nameValues)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nameValues.Length; i += 2)
                sb.Append(i > 0 ? "㊣" : "").Append(nameValues[i]).Append('\t').Append(nameValues[i + 1]);
            return sb.ToString();
        }

        /// <summary>Runs SQL on the site's database through the stand-in; answers the first value.</summary>
        public object Sql(string sql)
        {
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + Path.Combine(_site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Calls an AjaxPro method as the page's script does: the call must be in the page, the handler URL and the
        /// argument names come from the proxy the page holds; answers the method's "value".
        /// </summary>
        public static string AjaxFromPage(HttpClient http, string html, string type, string method, params object[] args)
        {
            PageForm.Script(html, Regex.Escape(type + "." + method + "("));
            Match url = PageForm.Script(html, "var url = \"([^\"]*/ajaxpro/" + Regex.Escape(type) + ",[^\"]+)\"");
            Match names = PageForm.Script(html.Substring(url.Index), "AjaxPro\\.invoke\\(url, \"" + method + "\", (\\[[^\\]]*\\])");
            JArray n = JArray.Parse(names.Groups[1].Value);
            JObject body = new JObject();
            for (int i = 0; i < n.Count; i++) body[(string)n[i]] = JToken.FromObject(args[i]);
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url.Groups[1].Value);
            req.Headers.Add("X-AjaxPro-Method", method);
            req.Content = new StringContent(body.ToString(), Encoding.UTF8, "text/plain");
            JObject r = JObject.Parse(http.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
            if (r["error"] != null && r["error"].Type != JTokenType.Null) throw new InvalidOperationException(r["error"].ToString());
            return (string)r["value"];
        }

        /// <summary>
        /// Registers a company account on Register.aspx as its script does: the save string of the page's fields
        /// (the values given by name, the rest as the page has them) goes to Regist, which logs it in.
        /// </summary>
        public string Register(string registerID, string password, string mobile = "")
        {
            PageForm page = PageForm.Get(Http, "SelraTra/Register.aspx");
            Dictionary<string, string> typed = new Dictionary<string, string> { { "RegisterID", registerID }, { "PassWord", password }, { "MemberName", "单位" + registerID }, { "Mobile", mobile } };
            List<string> parts = new List<string>();
            foreach (var f in page.Doc.DocumentNode.SelectNodes("//*[contains(@class,'field')]"))
            {
                string id = f.Id, value = f.Name == "select" ? f.SelectNodes("option").First().GetAttributeValue("value", "") : f.GetAttributeValue("value", "");
                parts.Add(id + "\t" + (typed.ContainsKey(id) ? typed[id] : value));
            }
            return AjaxFromPage(Http, page.Html, "SelraTra.Register", "Regist", string.Join("㊣", parts));
        }

        public void Dispose()
        {
            Http.Dispose();
        }
    }
}
