using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>
    /// A member's browser on the site the fixture started: registers and logs in a fresh account
    /// through the credit platform's sign-up (Login.aspx?Code=2), keeps its own cookies.
    /// </summary>
    public sealed class Member : IDisposable
    {
        private readonly SiteFixture _site;
        private readonly CookieContainer _cookies = new CookieContainer();
        public HttpClient Client { get; }
        public string UserName { get; }

        public Member(SiteFixture site)
        {
            _site = site;
            Client = new HttpClient(new HttpClientHandler { CookieContainer = _cookies, AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(site.BaseUrl),
                Timeout = TimeSpan.FromMinutes(3),
            };
            UserName = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string r = Get("SelraTra/NorsalixCreditPlatform/Login.aspx?Code=2&UserName=" + UserName + "&PassWord=abc12345");
            Assert.Contains("\"Code\":11", r);
        }

        /// <summary>Logs in again (Login.aspx?Code=1 with the check code the image put in its cookie), so the session reads the member's current rows.</summary>
        public void LogIn()
        {
            Client.GetAsync("MakeCheckImage.aspx").Result.Dispose();
            string code = COSystemLib.Base.PublicFuction.Decrypt(_cookies.GetCookies(new Uri(_site.BaseUrl))["LastCHKCODE"].Value);
            Assert.Contains("\"Code\":11", Get("SelraTra/NorsalixCreditPlatform/Login.aspx?Code=1&UserName=" + UserName + "&PassWord=abc12345&CheckCode=" + code));
        }

        public long ID
        {
            get { return Convert.ToInt64(Scalar("Select ID From Register_Member Where RegisterID=@p0", UserName)); }
        }

        public string Get(string url)
        {
            using (HttpResponseMessage r = Client.GetAsync(url).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        public string Post(string url, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            using (HttpResponseMessage r = Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Presses the page's submit button: its script posts {method, typeId} (as the call in the page names them) to the
        /// page itself; answers the reply.
        /// </summary>
        public string SubmitFromPage(string url, string function = "post")
        {
            string html = Get(url);
            PageForm.Script(html, "fetch\\(location.pathname");
            System.Text.RegularExpressions.Match call = PageForm.Script(html, function + "\\(\\{method:'(\\w+)',typeId:'(\\d+)'\\}\\)");
            return Post(url.Split('?')[0], "method", call.Groups[1].Value, "typeId", call.Groups[2].Value);
        }

        /// <summary>Sets the association the site serves (parameter 10403015) for the action, then puts it back.</summary>
        public void AsAssociation(int regType, Action action)
        {
            object was = Scalar("Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
            Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", regType.ToString());
            try { action(); }
            finally { Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", was); }
        }

        public byte[] PostForBytes(string url, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            using (HttpResponseMessage r = Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                return r.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>An AjaxPro call as the page's proxy script makes it.</summary>
        public string Ajax(string type, string method, string json)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/" + type + ",SelraTra.ashx")
            {
                Content = new StringContent(json, Encoding.UTF8, "text/plain"),
            };
            req.Headers.Add("X-AjaxPro-Method", method);
            using (HttpResponseMessage r = Client.SendAsync(req).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Runs SQL on the site's database file through the SQL Server stand-in.</summary>
        public object Scalar(string sql, params object[] args)
        {
            DbProviderFactory f = SqlServerStandInFactory.Instance;
            using (DbConnection conn = f.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + Path.Combine(_site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < args.Length; i++)
                    {
                        DbParameter p = f.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = args[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }

        public void Dispose()
        {
            Client.Dispose();
        }
    }
}
