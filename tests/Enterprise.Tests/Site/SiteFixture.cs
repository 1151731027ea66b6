/*
 * Starts the site once per test collection by running the repository's start script under bash,
 * passing ports, site folder and a no-build flag through environment variables. It then polls the
 * root URL until the front server stops answering 502. One cookie container backs the fixture's
 * HttpClient for every request, and the client never follows redirects, so tests can assert on
 * Location headers and follow them by hand as OpenSignedIn does. Script output is buffered and
 * shown if the script ends early. Dispose closes the client, stops the process and deletes the
 * temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Enterprise.Tests.Site
{
    /// <summary>
    /// Starts the site as the README does (start-site.sh), on free loopback ports and in a fresh
    /// site folder with its own database, and stops it after the tests.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Collects stdout and stderr lines from event handlers that run on other threads, hence
        /// the lock around each append.
        /// </summary>
        private readonly System.Text.StringBuilder _output = new System.Text.StringBuilder();
        public string BaseUrl { get; private set; }
        public string SiteDir { get; private set; }
        /// <summary>
        /// Shared by Client, so session and sign-in cookies persist across every request of every
        /// test in the collection.
        /// </summary>
        public CookieContainer Cookies { get; private set; }
        public HttpClient Client { get; private set; }

        /// <summary>
        /// Walks up from the test binary folder until a folder holds Enterprise.sln, and returns
        /// null when no ancestor has it.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !File.Exists(Path.Combine(dir, "Enterprise.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public SiteFixture()
        {
            // Two free loopback ports, one for HTTP and one for FastCGI, plus a unique temp
            // folder, so separate runs don't share a site.
            int port = FreePort(), fcgiPort = FreePort();
            SiteDir = Path.Combine(Path.GetTempPath(), "site-test-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(RepoRoot, "start-site.sh") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["PORT"] = port.ToString();
            psi.EnvironmentVariables["FCGI_PORT"] = fcgiPort.ToString();
            psi.EnvironmentVariables["SITE_DIR"] = SiteDir;
            psi.EnvironmentVariables["NO_BUILD"] = "1";
            _process = Process.Start(psi);
            // Handlers are attached before reading begins, so no line is missed.
            _process.OutputDataReceived += (o, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (o, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            Cookies = new CookieContainer();
            // With AllowAutoRedirect off, redirects come back as responses that tests inspect
            // themselves.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(BaseUrl),
                Timeout = TimeSpan.FromMinutes(3),
            };
            WaitUntilUp();
        }

        /// <summary>
        /// Polls every 300 ms for up to two minutes; connection failures surface as
        /// AggregateException from .Result and are retried, and an early script exit fails at once
        /// with the captured output.
        /// </summary>
        private void WaitUntilUp()
        {
            DateTime until = DateTime.Now.AddMinutes(2);
            while (DateTime.Now < until)
            {
                Assert.False(_process.HasExited, "the start script ended early: " + _output);
                try
                {
                    // nginx answers 502 until fastcgi-mono-server4 listens
                    using (HttpResponseMessage r = Client.GetAsync("").Result)
                        if (r.StatusCode != HttpStatusCode.BadGateway)
                            return;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(300);
            }
            throw new TimeoutException("the site did not start");
        }

        /// <summary>Opens a mobile page; a page that sends a phone without a WeChat user in its session to sign in through PhoneAppid gets it back signed in.</summary>
        public static string OpenSignedIn(HttpClient client, string url)
        {
            HttpResponseMessage r;
            // Follows 302 responses by hand: i counts hops, so six redirects pass and a seventh
            // fails the assertion when i reaches 6.
            for (int i = 0; (r = client.GetAsync(url).Result).StatusCode == HttpStatusCode.Found; i++)
            {
                Assert.True(i < 6, "the page keeps sending the phone to sign in");
                // A relative Location is kept as given and resolved against BaseAddress on the
                // next request.
                url = r.Headers.Location.IsAbsoluteUri ? r.Headers.Location.AbsoluteUri : r.Headers.Location.OriginalString;
                r.Dispose();
            }
            // The first response that is not a 302, whatever its status, is returned as its body
            // text.
            using (r)
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a free port, which is read back and then released.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            Client.Dispose();
            if (!_process.HasExited)
            {
                // Sends SIGTERM first to give the script a chance to shut down, and kills the
                // process only if it is still running after 20 seconds.
                Process.Start("kill", "-TERM " + _process.Id).WaitForExit();
                if (!_process.WaitForExit(20000))
                    _process.Kill();
            }
            // A folder that can't be removed is left behind instead of failing teardown.
            try { Directory.Delete(SiteDir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Ties the "Site" name used by test classes to one shared SiteFixture.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
