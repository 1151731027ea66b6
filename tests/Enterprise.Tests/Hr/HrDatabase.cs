using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.Hr
{
    /// <summary>
    /// A fresh database built from db/ (tables, procedures, data) on the SQL Server stand-in, with
    /// COSystemLib.Base.SysConfig.ConnectionString pointing at it; the provider is registered in App.config.
    /// </summary>
    public sealed class HrDatabase : IDisposable
    {
        public string File { get; private set; }

        public HrDatabase()
        {
            string root = Enterprise.Tests.Site.SiteFixture.RepoRoot;
            File = Path.Combine(Path.GetTempPath(), "hr-test-" + Guid.NewGuid().ToString("N") + ".db");
            List<string> scripts = new List<string> { Path.Combine(root, "db", "tables.sql") };
            string[] procs = Directory.GetFiles(Path.Combine(root, "db", "procedures"), "*.sql");
            Array.Sort(procs, StringComparer.Ordinal);
            scripts.AddRange(procs);
            scripts.Add(Path.Combine(root, "db", "data.sql"));
            RunScripts(File, scripts);
            SysConfig.ConnectionString = "Data Source=" + File;
            // resolve the provider from App.config now: once a test sets HttpContext.Current,
            // Mono reads configuration through System.Web, which has no web.config here
            ReturnCode rc = COSystemLib.DataSource.Execute("Select 1");
            if (rc.Code != ReturnCode.Success) throw new InvalidOperationException(rc.Summary);
        }

        /// <summary>Runs T-SQL script files (batches separated by GO) into a database file.</summary>
        public static void RunScripts(string dbFile, IEnumerable<string> scripts)
        {
            Regex go = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            using (DbConnection conn = SqlServerStandInFactory.Instance.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + dbFile;
                conn.Open();
                foreach (string script in scripts)
                    foreach (string batch in go.Split(System.IO.File.ReadAllText(script, Encoding.UTF8)))
                    {
                        if (batch.Trim().Length == 0) continue;
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = batch;
                            try { cmd.ExecuteNonQuery(); }
                            catch (Exception e) { throw new InvalidOperationException(Path.GetFileName(script) + ": " + e.Message + "\n" + batch, e); }
                        }
                    }
            }
        }

        /// <summary>A request with a session for the given user, as the web site has after login.</summary>
        public static void Login(long userId)
        {
            HttpContext ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            HttpSessionStateContainer session = new HttpSessionStateContainer("hr-test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(ctx, session);
            ctx.Session["UserID"] = userId;
            HttpContext.Current = ctx;
        }

        public void Dispose()
        {
            foreach (string f in new[] { File, File + "-wal", File + "-shm" })
                if (System.IO.File.Exists(f)) System.IO.File.Delete(f);
        }
    }

    [CollectionDefinition("HrDatabase")]
    public class HrDatabaseCollection : ICollectionFixture<HrDatabase>
    {
    }
}
