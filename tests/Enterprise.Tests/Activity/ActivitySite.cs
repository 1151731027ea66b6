using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>Member log-in and rows for the activity page tests.</summary>
    internal static class ActivitySite
    {
        /// <summary>Registers a new member and logs it in (Login.aspx?Code=2), as the sign-up form does.</summary>
        public static void RegisterAndLogIn(SiteFixture site, string user)
        {
            string body = site.Client.GetStringAsync("SelraTra/NorsalixCreditPlatform/Login.aspx?Code=2&UserName=" + user + "&PassWord=abc12345").Result;
            Assert.Contains("\"Code\":11", body);
        }

        /// <summary>The address the member home's menu links under a text (评审申报, 星级评定, ...), relative to the site.</summary>
        public static string MenuLink(SiteFixture site, string text)
        {
            string href = Regex.Match(site.Client.GetStringAsync("SelraTra/Default.aspx").Result, "<a href=\"([^\"]+)\">" + text + "</a>").Groups[1].Value;
            Assert.NotEqual("", href);
            return new System.Uri(site.BaseUrl).MakeRelativeUri(new System.Uri(new System.Uri(site.BaseUrl + "SelraTra/Default.aspx"), href)).ToString();
        }

        /// <summary>Runs T-SQL on the site's database and returns the first column of the first row.</summary>
        public static object Sql(SiteFixture site, string sql)
        {
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + Path.Combine(site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>The text of a Word (.docx) download, runs joined by "|".</summary>
        public static string WordText(SiteFixture site, string url)
        {
            byte[] body = site.Client.GetByteArrayAsync(url).Result;
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(new MemoryStream(body)))
            using (Stream s = zip.GetEntry("word/document.xml").Open())
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(s);
                System.Xml.Linq.XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                return string.Join("|", System.Linq.Enumerable.Select(doc.Descendants(w + "t"), t => t.Value));
            }
        }

        /// <summary>
        /// Sends a declaration list's row action (del, hasproject, upload) as the list's script does: its page, the method,
        /// and the row's typeId, trId (and developId).
        /// </summary>
        public static string RowAction(HttpClient http, string dir, string html, string method, object trId)
        {
            Match row = Regex.Match(html, "<tr typeId='(\\d*)' trId='" + trId + "'[^>]*?(?: developId='(\\d+)')?>");
            Assert.True(row.Success, "the list shows no row " + trId);
            PageForm.Script(html, "send\\(page \\+ '" + method + "'");
            string page = PageForm.Script(html, "var page = '([^']+)'").Groups[1].Value;
            string query = "&typeId=" + row.Groups[1].Value + "&id=" + trId + (row.Groups[2].Success ? "&developId=" + row.Groups[2].Value : "");
            return http.GetStringAsync(dir + page + method + query).Result;
        }

        public static string Post(SiteFixture site, string url, Dictionary<string, string> form)
        {
            using (HttpResponseMessage r = site.Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                return r.Content.ReadAsStringAsync().Result;
        }
    }
}
