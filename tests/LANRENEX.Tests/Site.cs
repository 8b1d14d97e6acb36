/*
 * Starts the web site once for the "site" collection and gives tests ways to reach it. The
 * constructor copies src into a temporary folder, picks two free loopback ports, runs the
 * repository's start script through bash with the ports and folders in environment variables, and
 * polls the home page until it answers 200. Tests then use Browser and SignIn for HTTP, Sql, Count
 * and Insert to read or seed the copied SQLite database, Log to read files the site writes to
 * RunDir, and Eventually to wait for background work. Dispose terminates the script and deletes
 * the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    /// <summary>
    /// The site as it runs: a copy of src/ with a new database, served by the README's start
    /// script on a free loopback port.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Sign-in name and password of the admin account the tests sign in as.
        /// </summary>
        public const string Admin = "admin@site.example";
        public const string AdminPassword = "ADMIN_PASSWORD_PLACEHOLDER";

        public static readonly string Repo = FindRepo();

        /// <summary>
        /// A new GUID's first eight hex characters name the folder; everything the site writes
        /// lives under it, so Dispose removes it with one call.
        /// </summary>
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "lanrenex-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly Process _process;

        public Site()
        {
            Root = Path.Combine(_temp, "site");
            RunDir = Path.Combine(_temp, "run");
            // Database files and the obj and assets folders are left out, so no existing database
            // file is copied.
            Copy(Path.Combine(Repo, "src"), Root);
            int port = FreePort();
            Address = new Uri("http://127.0.0.1:" + port + "/");

            // UseShellExecute must be false for EnvironmentVariables to reach the child process.
            var info = new ProcessStartInfo("bash", "\"" + Path.Combine(Repo, "start") + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["PORT"] = port.ToString();
            // A second, separately chosen port is passed in FCGI_PORT.
            info.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["SITE_ROOT"] = Root;
            info.EnvironmentVariables["RUN_DIR"] = RunDir;
            _process = Process.Start(info);

            // The site gets four minutes to answer 200 on the home page before startup fails.
            var deadline = DateTime.Now.AddMinutes(4);
            using (var client = Browser())
            {
                while (true)
                {
                    try
                    {
                        // .Result blocks, and a refused connection surfaces as an
                        // AggregateException, which is ignored while the site is still starting;
                        // non-200 answers also loop.
                        if (client.GetAsync("/").Result.StatusCode == HttpStatusCode.OK)
                        {
                            break;
                        }
                    }
                    catch (AggregateException)
                    {
                    }
                    if (DateTime.Now > deadline)
                    {
                        // The failure message carries mono.log from RunDir to show why startup
                        // failed.
                        throw new TimeoutException("The site did not start: " + Log("mono.log"));
                    }
                    Thread.Sleep(500);
                }
            }
        }

        public string Root { get; }

        public string RunDir { get; }

        public Uri Address { get; }

        public HttpClient Browser()
        {
            // Each client has its own cookie container, so sign-ins never leak between clients,
            // and redirects are left unfollowed so tests can assert on 302 and Location.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = Address, Timeout = TimeSpan.FromMinutes(3) };
        }

        public async Task<HttpClient> SignIn(string userName, string password)
        {
            var client = Browser();
            var response = await client.PostAsync("/Join/Login", Form("username", userName, "password", password));
            // A 200 means the login succeeded, and the auth cookie stays in this client's
            // container.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return client;
        }

        /// <summary>
        /// Arguments alternate name, value, name, value; an odd count makes the last pairs[i + 1]
        /// read out of range.
        /// </summary>
        public static FormUrlEncodedContent Form(params string[] pairs)
        {
            var fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            }
            return new FormUrlEncodedContent(fields);
        }

        /// <summary>A multipart form; a value starting with "@" is sent as a small file of that name.</summary>
        public static MultipartFormDataContent Multipart(params string[] pairs)
        {
            var content = new MultipartFormDataContent();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (pairs[i + 1].StartsWith("@"))
                {
                    // Every file part gets the same seven bytes, with the text after "@" as its
                    // file name, e.g. "@crumble.jpg" sends crumble.jpg.
                    content.Add(new ByteArrayContent(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 }), pairs[i], pairs[i + 1].Substring(1));
                }
                else
                {
                    content.Add(new StringContent(pairs[i + 1]), pairs[i]);
                }
            }
            return content;
        }

        /// <summary>
        /// Convert.ToInt32 turns SQLite's long results into int, and a null from no rows into 0.
        /// </summary>
        public int Count(string sql, params object[] values) => Convert.ToInt32(Sql(sql, values));

        /// <summary>Runs SQL on the site's database with values as parameters @p0, @p1, ...; returns the first value.</summary>
        public object Sql(string sql, params object[] values)
        {
            // Each call opens its own connection with foreign keys enforced, so seeded rows must
            // reference existing parents or use null.
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(Root, "App_Data", "LANRENEX.db") + ";Foreign Keys=True"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    // Parameters are named by position, so the first value is @p0.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                // ExecuteScalar gives the first column of the first row, or null when the
                // statement returns no rows, as a plain INSERT does.
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// last_insert_rowid runs in the same command and connection, so it returns this insert's
        /// id; the scalar comes from that SELECT because the INSERT returns no rows, and SQLite
        /// yields it as a long.
        /// </summary>
        public long Insert(string sql, params object[] values) => (long)Sql(sql + "; SELECT last_insert_rowid();", values);

        /// <summary>Waits until the condition holds, for work the site does on background tasks.</summary>
        public static async Task Eventually(Func<bool> condition)
        {
            // Checks up to 100 times with 100 ms pauses, about ten seconds, then asserts once
            // more, so a late success still passes and a timeout fails the test.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(condition());
        }

        public string Log(string name)
        {
            var path = Path.Combine(RunDir, name);
            // A log not yet written reads as empty, so a polling regex simply retries.
            if (!File.Exists(path))
            {
                return "";
            }
            // FileShare.ReadWrite lets the log be read while the site still holds it open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            // Sends SIGTERM to the bash process started in the constructor, then waits up to 20
            // seconds for it to exit.
            Process.Start("kill", "-TERM " + _process.Id).WaitForExit();
            _process.WaitForExit(20000);
            try
            {
                // Files still in use leave the folder behind instead of failing the run.
                Directory.Delete(_temp, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Copies recursively, skipping .db files at every level and any folder named obj or
        /// assets.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from).Where(x => !x.EndsWith(".db")))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (var folder in Directory.GetDirectories(from).Where(x => !new[] { "obj", "assets" }.Contains(Path.GetFileName(x))))
            {
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose an unused port, read back from the bound endpoint before
            // the listener is stopped.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepo()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries until a folder holds the start script.
            while (!File.Exists(Path.Combine(folder.FullName, "start")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit create one Site for every class in the "site" collection and
    /// dispose it after their last test.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
