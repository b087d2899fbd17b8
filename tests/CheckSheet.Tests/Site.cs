using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace CheckSheet.Tests
{
    // Starts both sites with ./start (already built by `dotnet test CheckSheet.slnx`) on the tests' own
    // ports and a fresh data folder, points CheckSheet's mail at the start's mail stand-in, and stops them when the tests end.
    public class Site : IDisposable
    {
        // TEST_PORT (18080) is the site's port; the FastCGI server, the SQL Server and the mail stand-ins take the next three.
        public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("TEST_PORT") ?? "18080");
        public static readonly string Root = "http://127.0.0.1:" + Port + "/";
        private readonly Process start;
        private static readonly string data = Path.Combine(Path.GetTempPath(), "checksheet-tests-" + Guid.NewGuid().ToString("N"));
        // The start's DATA_DIR: the SQL Server stand-in's database files, the mail.
        public static string Data => data;
        private readonly string dataDir;

        public Site() : this(Port, data, 12) { }

        // A start on port (and the next three) with its own data folder, its clock at hour:00 (of the date ClockDate keeps).
        protected Site(int port, string dataDir, int hour)
        {
            this.dataDir = dataDir;
            string root = "http://127.0.0.1:" + port + "/";
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "start")))
                repo = Path.GetDirectoryName(repo);
            var info = new ProcessStartInfo("bash", "start") { WorkingDirectory = repo, RedirectStandardOutput = true, RedirectStandardError = true };
            info.Environment["PORT"] = port.ToString();
            info.Environment["FASTCGI_PORT"] = (port + 1).ToString();
            info.Environment["SQL_PORT"] = (port + 2).ToString();
            info.Environment["SMTP_PORT"] = (port + 3).ToString();
            info.Environment["DATA_DIR"] = dataDir;
            info.Environment["NO_BUILD"] = "1";
            // The sites' clock reads noon of today's date, whatever the hour: what is entered before 08:00 counts
            // for the previous day's night shift, while the lists read the calendar day.
            int hours = Offset(hour);
            ClockDate = DateTime.UtcNow.AddHours(hours).Date;
            info.Environment["TZ"] = "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours);
            start = Process.Start(info);
            var log = new StringBuilder();
            start.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            start.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            start.BeginOutputReadLine();
            start.BeginErrorReadLine();
            using var http = new HttpClient();
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    if (http.GetAsync(root + "Default.aspx").Result.StatusCode == HttpStatusCode.OK
                        && http.GetAsync(root + "Alpha/MngInfo.aspx").Result.StatusCode == HttpStatusCode.OK)
                    {
                        new Browser(root).Json("setting/Setup.aspx/save", "{\"docno\":\"\",\"hostip\":\"http://127.0.0.1:" + port + "\",\"smtp\":\"127.0.0.1\","
                            + "\"email\":\"checksheet@localhost\",\"password\":\"\",\"port\":\"" + (port + 3) + "\"}");
                        return;
                    }
                }
                catch (AggregateException) { }
                Thread.Sleep(1000);
            }
            Dispose();
            throw new Exception("the sites did not start:\n" + log);
        }

        // The hours from UTC of a zone whose clock now reads hour:00 to hour:59 (Etc/GMT zones reach -12 to +14).
        private static int Offset(int hour)
        {
            int hours = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            return hours > 14 ? hours - 24 : hours;
        }

        // The calendar date on the site's clock when it started.
        public DateTime ClockDate { get; }

        // Base64 of the UTF-8 of the fields joined by '|': the pages' parahd.
        public static string B64(params string[] fields) => Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join("|", fields)));

        // The rows of a DataSet.GetXml() answer: one dictionary per row, column name -> text.
        public static List<Dictionary<string, string>> Rows(string xml) =>
            XDocument.Parse(xml).Root.Elements().Select(r => r.Elements().ToDictionary(c => c.Name.LocalName, c => c.Value)).ToList();

        // Waits for a message that contains text to reach the mail stand-in; returns it.
        public static string WaitForMail(string text)
        {
            for (int i = 0; i < 60; i++, Thread.Sleep(500))
                foreach (string file in Directory.Exists(data + "/mail/new") ? Directory.GetFiles(data + "/mail/new") : new string[0])
                {
                    string mail = File.ReadAllText(file);
                    if (mail.Contains(text))
                        return mail;
                }
            throw new Exception("no mail with " + text);
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + start.Id).WaitForExit();
            start.WaitForExit(20000);
            Directory.Delete(dataDir, true);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    // A second start (TEST_PORT + 10 and the next three), its clock at 03:00: the night shift after midnight.
    public class NightSite : Site
    {
        public static new readonly string Root = "http://127.0.0.1:" + (Port + 10) + "/";
        // The calendar date on the night site's clock; its shift began at 08:00 of the day before.
        public static DateTime Today { get; private set; }

        public NightSite() : base(Port + 10, Path.Combine(Path.GetTempPath(), "checksheet-night-" + Guid.NewGuid().ToString("N")), 3)
        {
            Today = ClockDate;
        }
    }

    [CollectionDefinition("night")]
    public class NightCollection : ICollectionFixture<NightSite> { }

    // A browser: cookies, no automatic redirects, and WebForms postbacks with the page's hidden fields.
    public class Browser
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        public readonly HttpClient Http;
        public HttpResponseMessage Last;
        public string Html;

        public Browser(string root = null)
        {
            Http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(root ?? Site.Root) };
        }

        // A browser signed in to CheckSheet (the login page) as user.
        public static Browser Login(string user, string password, string root = null)
        {
            var browser = new Browser(root);
            browser.Get("Default");
            browser.Post("Default", ("txtUserName", user), ("txtPassword", password), ("btnOK", "Login"));
            return browser;
        }

        public string Get(string url)
        {
            Last = Http.GetAsync(url).Result;
            return Html = Last.Content.ReadAsStringAsync().Result;
        }

        // Posts the form of the page last fetched from url, with the given fields (a button's name among them).
        public string Post(string url, params (string, string)[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
            foreach (var (name, value) in fields)
                form.Add(new KeyValuePair<string, string>(name, value));
            Last = Http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            return Html = Last.Content.ReadAsStringAsync().Result;
        }

        // Presses the button (its form name) of the page at url, with the given fields; returns where the page redirects.
        public string Press(string url, string button, params (string, string)[] fields)
        {
            Get(url);
            Assert.Equal(HttpStatusCode.OK, Last.StatusCode);
            Post(url, fields.Append((button, "x")).ToArray());
            Assert.Equal(HttpStatusCode.Found, Last.StatusCode);
            return Last.Headers.Location.OriginalString;
        }

        // Calls a page method (url = 'Page.aspx/method') with args as JSON; returns its answer (the "d").
        public string Call(string url, object args)
        {
            var (status, body) = Json(url, JsonSerializer.Serialize(args));
            Assert.True(status == HttpStatusCode.OK, url + ": " + body);
            return JsonDocument.Parse(body).RootElement.GetProperty("d").GetString();
        }

        // POSTs JSON to a page method or API route; returns the status and the body.
        public (HttpStatusCode, string) Json(string url, string json)
        {
            Last = Http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return (Last.StatusCode, Last.Content.ReadAsStringAsync().Result);
        }

        public string Cookie(string name)
        {
            return Cookies.GetCookies(Http.BaseAddress)[name]?.Value;
        }
    }
}
