/*
 * Gives the material tests direct access to the site's database and pages. Sql runs parameterized
 * SQL against the site's Enterprise.db file. NewClient makes a client that keeps cookies, and
 * Login registers a fresh member on that client, so later Get and Post calls run as that member.
 * BookForm reads the order form from a page and fills in the derived prices and the escaped
 * BookList and BillList the page's script would send, building their XML with Xml from the form's
 * marked fields. AddMaterial seeds an order row and returns its ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>Helpers for the material tests: SQL on the site's database, member login, form posts.</summary>
    internal static class MaterialSite
    {
        public static DataTable Sql(SiteFixture site, string sql, params object[] args)
        {
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                // The connection string points at the App_Data database under the fixture's site
                // folder, so the test reads and writes the same rows the pages use.
                conn.ConnectionString = "Data Source=" + Path.Combine(site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    p.Value = args[i] ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                DataTable dt = new DataTable();
                using (DbDataReader r = cmd.ExecuteReader())
                    dt.Load(r);
                return dt;
            }
        }

        /// <summary>Registers a new member through the login page (Code=2), which logs it in; returns its ID.</summary>
        public static long Login(SiteFixture site, HttpClient client)
        {
            // A ten-character slice of a new Guid makes each user name new: "m" followed by ten
            // hex digits.
            string user = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string body = Post(client, "SelraTra/NorsalixCreditPlatform/Login.aspx?Code=2", "UserName", user, "PassWord", "abc123");
            // The page answers a successful registration with Code 11 in its JSON, and the
            // member's ID is then read back by its user name.
            Assert.Contains("\"Code\":11", body);
            return Convert.ToInt64(Sql(site, "SELECT ID FROM Register_Member WHERE RegisterID=@p0", user).Rows[0][0]);
        }

        public static HttpClient NewClient(SiteFixture site)
        {
            // The cookie container carries the login session from one request to the next.
            // Redirects are not followed, so each call sees the page's own response.
            return new HttpClient(new HttpClientHandler { CookieContainer = new System.Net.CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(site.BaseUrl),
                Timeout = TimeSpan.FromMinutes(3),
            };
        }

        public static string Get(HttpClient client, string url)
        {
            // Blocks on the task, so a failing request surfaces in the test as an
            // AggregateException.
            return client.GetStringAsync(url).Result;
        }

        public static string Post(HttpClient client, string url, params string[] fields)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // Fields come as name, value pairs: ("UserName", "u", "PassWord", "p") posts
            // UserName=u&PassWord=p.
            for (int i = 0; i < fields.Length; i += 2)
                list.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            using (HttpResponseMessage r = client.PostAsync(url, new FormUrlEncodedContent(list)).Result)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>JavaScript escape()</summary>
        public static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                // Worked example: 'a' and '@' stay as they are, a space becomes %20, 'é' becomes
                // %E9, and a character above 255 such as '中' becomes %u4E2D.
                if (c < 128 && (char.IsLetterOrDigit(c) || "@*_+-./".IndexOf(c) >= 0)) sb.Append(c);
                else if (c < 256) sb.Append('%').Append(((int)c).ToString("X2"));
                else sb.Append("%u").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The page's order form (bookForm) as MaterialBook.js sends it, with the given values: book count, prices, and
        /// BookList / BillList built from its data-item, data-book and data-bill fields, escaped twice.
        /// </summary>
        public static PageForm BookForm(HttpClient c, string url, params string[] nameValues)
        {
            PageForm f = PageForm.Get(c, url, "//form[@id='bookForm']");
            for (int i = 0; i < nameValues.Length; i += 2) f.Set(nameValues[i], nameValues[i + 1]);
            // Worked example: Num 2 and hidUnitPrice 30 give EachPrice 60.00. With a postage of 10
            // for the chosen MailType1, PayPrice is 70.00.
            decimal num = decimal.Parse(f["Num"]), each = num * decimal.Parse(f["hidUnitPrice"]);
            // Postage comes from the entry of the page's PostJson array whose ParamValueID equals
            // the selected MailType1. If no entry matches, the postage is 0.
            decimal mail = JArray.Parse(Regex.Match(f.Html, @"PostJson = (\[.*?\]),").Groups[1].Value).Where(p => (string)p["ParamValueID"] == f["MailType1"]).Select(p => (decimal)p["ParamValue"]).FirstOrDefault();
            f.Set("BookNum", num.ToString()).Set("EachPrice", each.ToString("f2")).Set("MailPrice", mail.ToString("f2")).Set("PayPrice", (each + mail).ToString("f2"));
            // BookSum and BillList are set only when the form has them, so pages without those
            // fields post no extra names.
            if (f["BookSum"] != null) f.Set("BookSum", each.ToString("f2"));
            f.Set("BookList", Escape(Escape(Xml(f, "data-item"))));
            // BillList carries the bill XML only when rdoIsBill is 1; otherwise it is sent empty.
            if (f["BillList"] != null) f.Set("BillList", f["rdoIsBill"] == "1" ? Escape(Escape(Xml(f, "data-bill"))) : "");
            return f;
        }

        private static string Xml(PageForm f, string attr)
        {
            // Each element of the order form that carries attribute a yields one piece of text.
            // The format receives the attribute's value and the XML-escaped value of the form
            // field named by the element's name; a missing field gives an empty string.
            Func<string, string, string> each = (a, format) => string.Concat((f.Doc.DocumentNode.SelectNodes("//form[@id='bookForm']//*[@" + a + "]") ?? Enumerable.Empty<HtmlAgilityPack.HtmlNode>())
                .Select(n => string.Format(format, n.GetAttributeValue(a, ""), SecurityElement.Escape(f[n.GetAttributeValue("name", "")] ?? ""))));
            string book = attr == "data-item" ? each("data-book", " {0}=\"{1}\"") : "";
            // Worked example: an input with data-item="Name" and value "A&B" gives
            // <Root><Items><Name>A&amp;B</Name></Items></Root>. For BookList, fields with
            // data-book add one <Item><Book .../></Item> that holds them as attributes.
            return "<Root><Items>" + each(attr, "<{0}>{1}</{0}>") + (book.Length > 0 ? "<Item><Book" + book + " /></Item>" : "") + "</Items></Root>";
        }

        public static long AddMaterial(SiteFixture site, string name, decimal unitPrice)
        {
            // Seeds a material order with a fixed year, postage and dates, using the given name as
            // both name and title. The identity is read back in the same batch.
            return Convert.ToInt64(Sql(site, @"INSERT INTO Register_MaterialOrder (MaterialName, MaterialTitle, MaterialYear, UnitPrice, Postage, PostType, MailType, Status, LimitDate, CreateDate)
                                               VALUES (@p0, @p0, '2026', @p1, 10, 1, 2, 1, '2099-12-31', GETDATE()); SELECT SCOPE_IDENTITY()", name, unitPrice).Rows[0][0]);
        }
    }
}
