/*
 * Writes rows straight into the running site's database file and posts its pages back. Run is the
 * base: each call opens its own connection, and the other data helpers go through it. NewKind and
 * AddNews create the rows the page tests read; Hits and SetRegType read or change single values.
 * PostBack replays an ASP.NET postback from a page's hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using SqlServerStandIn;

namespace Enterprise.Tests.Portal
{
    /// <summary>Rows for the portal pages, written into the started site's database, and form posts back to its pages.</summary>
    internal static class PortalData
    {
        public static object Run(SiteFixture site, string sql, params object[] values)
        {
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                // The database file in App_Data under the site's folder, the same one the site's
                // pages read.
                conn.ConnectionString = "Data Source=" + Path.Combine(site.SiteDir, "App_Data", "Enterprise.db");
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        DbParameter p = cmd.CreateParameter();
                        // These names match the @p0, @p1, … markers that callers write in their
                        // SQL.
                        p.ParameterName = "@p" + i;
                        p.Value = values[i];
                        cmd.Parameters.Add(p);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>A new kind of its own (under parent), so a test sees only its rows</summary>
        public static string NewKind(SiteFixture site, string name, string parent = "0")
        {
            // A '9' followed by the last eight digits of the clock's ticks, zero-padded; for
            // example, ticks ending in 123456789 give 923456789.
            string kind = "9" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            Run(site, "INSERT INTO WEB_ResourceKind (KindID, KindName, Parent) VALUES (@p0, @p1, @p2)", kind, name, parent);
            return kind;
        }

        /// <summary>Adds an article, daysAgo days old; returns its ResourceID</summary>
        public static long AddNews(SiteFixture site, string kind, string title, string content = "", int daysAgo = 0)
        {
            // PublicDate is set daysAgo days before now. The UPDATE copies the identity ID into
            // ResourceID for new rows, which is the ID that pages and Hits use, and SCOPE_IDENTITY
            // then returns it.
            return Convert.ToInt64(Run(site, "INSERT INTO WEB_Resource (KindID, Title, Content, PublicDate) VALUES (@p0, @p1, @p2, DATEADD(d, -@p3, GETDATE())) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT SCOPE_IDENTITY()",
                kind, title, content, daysAgo));
        }

        public static int Hits(SiteFixture site, long id)
        {
            return Convert.ToInt32(Run(site, "SELECT Hits FROM WEB_Resource WHERE ResourceID=@p0", id));
        }

        /// <summary>Sets the association type (System_ParamValue 10403015); returns the previous one</summary>
        public static string SetRegType(SiteFixture site, string regType)
        {
            // Reads the current value first so the caller can put it back, as HfMemberDefault does
            // in its finally block.
            string old = Convert.ToString(Run(site, "SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID=10403015 AND ParamValueID='1'"));
            Run(site, "UPDATE System_ParamValue SET ParamValue=@p0 WHERE ParamTypeID=10403015 AND ParamValueID='1'", regType);
            return old;
        }

        /// <summary>Posts the page back as the pager link does: its hidden fields plus __EVENTTARGET/__EVENTARGUMENT</summary>
        public static string PostBack(SiteFixture site, string url, string html, string target, string argument)
        {
            // Collects every hidden input, such as __VIEWSTATE and __EVENTVALIDATION, by name,
            // HTML-decoding its value. The pattern needs the attributes in the order name, id,
            // value, and ToDictionary throws if a name repeats.
            Dictionary<string, string> form = Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => System.Net.WebUtility.HtmlDecode(m.Groups[2].Value));
            // These name the control that raised the postback and its argument, for example the
            // pager and the page number "2".
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            using (HttpResponseMessage r = site.Client.PostAsync(url, new FormUrlEncodedContent(form)).Result)
                return r.Content.ReadAsStringAsync().Result;
        }
    }
}
