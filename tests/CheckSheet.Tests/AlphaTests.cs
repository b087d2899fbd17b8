/*
 * Signs in to the ALPHA site through a Browser that keeps the session between requests, then calls
 * pages, page methods and the JSON API and checks answers and later listings. Page-method saves
 * take one paradt argument: the Base64 of UTF-8, pipe-separated fields. Listings come back as XML
 * with one Table element per row, and API routes answer JSON whose success.Table holds the rows.
 * The tests share one running site and its data, so each uses its own user ids, line numbers,
 * parts and serials.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

namespace CheckSheet.Tests
{
    // ALPHA: sign-in, user and line maintenance, the pick-list and the handheld Web API, over HTTP.
    [Collection("site")]
    public class AlphaTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with its own Browser and
        /// is signed out until it calls Login.
        /// </summary>
        private readonly Browser browser = new Browser();

        // Calls a page method; returns its "d".
        private string Call(string page, string method, object args) => browser.Call("Alpha/" + page + ".aspx/" + method, args);

        /// <summary>
        /// SaveUser("usave", "pw1", "First Name") sends save|usave|pw1|First Name||false|0 as
        /// Base64 UTF-8 in paradt. The tests treat an empty answer as a stored user.
        /// </summary>
        private string SaveUser(string id, string password, string name, string leader = "false")
        {
            string paradt = string.Join("|", "save", id, password, name, "", leader, "0");
            return Call("UserMaster", "Save", new { paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes(paradt)) });
        }

        private XElement[] Users()
        {
            // Each Table child is one user row; the tests read its userid, name and password
            // children.
            return XElement.Parse(Call("UserMaster", "GetDataDetail", new { })).Elements("Table").ToArray();
        }

        // Posts a web API route; returns the rows of success.Table.
        private JsonElement[] Api(string route, object body)
        {
            // Any status other than 200 fails the calling test here, so tests that expect an error
            // status call browser.Json directly.
            var (status, json) = browser.Json("Alpha/api/alpha/" + route, JsonSerializer.Serialize(body));
            Assert.Equal(HttpStatusCode.OK, status);
            return JsonDocument.Parse(json).RootElement.GetProperty("success").GetProperty("Table").EnumerateArray().ToArray();
        }

        private string Login(string user, string password)
        {
            browser.Get("Alpha/Default.aspx");
            return browser.Post("Alpha/Default.aspx", ("txtUserName", user), ("txtPassword", password), ("btnOK", "Login"));
        }

        [Fact]
        public void TheSiteFolderAnswersTheLoginPageAndItsNameWithoutASlashRedirectsThereOnTheSamePort()
        {
            // The trailing slash serves the login page itself. The bare folder name must redirect
            // with a Location built on Site.Root, so a redirect to another host or port fails.
            Assert.Contains("ALPHA - Login", browser.Get("Alpha/"));
            browser.Get("Alpha");
            Assert.Equal(Site.Root + "Alpha/", browser.Last.Headers.Location.OriginalString);
        }

        [Fact]
        public void LoginWithTheFirstUserGoesToUserMasterAndAWrongPasswordIsRefused()
        {
            // Without a sign-in the page answers with a redirect to the login page rather than its
            // content.
            browser.Get("Alpha/UserMaster");
            Assert.EndsWith("/Alpha/Default.aspx", browser.Last.Headers.Location.ToString());

            Assert.Contains("Your username and password are incorrect.", Login("admin", "wrong"));
            Login("admin", "admin");
            Assert.EndsWith("/Alpha/UserMaster", browser.Last.Headers.Location.ToString());
            // After the redirect the page shows the signed-in user's name in the span whose id
            // ends in lbluserdetail.
            Assert.Matches("<span id=\"[^\"]*lbluserdetail\">admin</span>", browser.Get("Alpha/UserMaster"));
        }

        [Fact]
        public void TheUserAndLinePagesAndTheirSaveAndListNeedASignIn()
        {
            browser.Get("Alpha/UserMaster?user=x");
            Assert.EndsWith("/Alpha/Default.aspx", browser.Last.Headers.Location.ToString());

            // Each anonymous page-method call only has to answer something other than 200. The
            // listings read after signing in then show that neither the user nor the line was
            // stored anyway.
            var (listed, _) = browser.Json("Alpha/UserMaster.aspx/GetDataDetail", "{}");
            Assert.NotEqual(HttpStatusCode.OK, listed);
            string paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes("save|anon|pw|Anonymous||false|0"));
            var (saved, _) = browser.Json("Alpha/UserMaster.aspx/Save", JsonSerializer.Serialize(new { paradt }));
            Assert.NotEqual(HttpStatusCode.OK, saved);
            // A leading empty field asks LineMaster to add a new line, as the line-save test
            // shows.
            var (line, _) = browser.Json("Alpha/LineMaster.aspx/Save", JsonSerializer.Serialize(new { paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes("|LANON|Anonymous")) }));
            Assert.NotEqual(HttpStatusCode.OK, line);

            Login("admin", "admin");
            Assert.DoesNotContain(Users(), u => (string)u.Element("userid") == "anon");
            Assert.DoesNotContain(XElement.Parse(Call("LineMaster", "GetDataDetail", new { })).Elements("Table"), l => (string)l.Element("line_no") == "LANON");
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPasswordThenTheNewOneSignsIn()
        {
            Login("admin", "admin");
            Assert.Equal("", SaveUser("chpw", "old", "Change Password"));
            browser.Get("Alpha/Default.aspx");
            // Posting the change button with a blank password sends the user to the change page
            // with the user's id in key.
            browser.Post("Alpha/Default.aspx", ("txtUserName", "chpw"), ("txtPassword", ""), ("btnChange", "Change password"));
            Assert.EndsWith("frmChangPassword.aspx?key=chpw", browser.Last.Headers.Location.ToString());

            browser.Get("Alpha/frmChangPassword.aspx?key=chpw");
            Assert.Contains("Your current password is incorrect.",
                browser.Post("Alpha/frmChangPassword.aspx?key=chpw", ("txtPassword", "wrong"), ("txtNewPassword", "new"), ("btnOK", "Change")));
            browser.Post("Alpha/frmChangPassword.aspx?key=chpw", ("txtPassword", "old"), ("txtNewPassword", "new"), ("btnOK", "Change"));
            Assert.EndsWith("Default.aspx", browser.Last.Headers.Location.ToString());

            Assert.Contains("Your username and password are incorrect.", Login("chpw", "old"));
            Login("chpw", "new");
            Assert.EndsWith("/Alpha/UserMaster", browser.Last.Headers.Location.ToString());
        }

        [Fact]
        public void SavedUserIsListedAndSavingTheSameIdAgainUpdatesIt()
        {
            Login("admin", "admin");
            Assert.Equal("", SaveUser("usave", "pw1", "First Name"));
            Assert.Equal("First Name", Users().Single(u => (string)u.Element("userid") == "usave").Element("name").Value);

            // Saving usave again replaces name and password and sets leader to true. The listing
            // returns the password as stored, so pw2 is read back.
            Assert.Equal("", SaveUser("usave", "pw2", "Second Name", "true"));
            var user = Users().Single(u => (string)u.Element("userid") == "usave");
            Assert.Equal("Second Name", (string)user.Element("name"));
            Assert.Equal("pw2", (string)user.Element("password"));
        }

        [Fact]
        public void SavedLineIsListedAndSavingItsIdAgainUpdatesIt()
        {
            Login("admin", "admin");
            string Save(string line) => Call("LineMaster", "Save", new { paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes(line)) });
            string saved = Save("|LSAVE|Line one");
            // A new line answers its row id followed by OK. Saving with that id as the first field
            // updates the row and answers the same text, e.g. 12OK for row 12.
            Assert.Matches("^[0-9]+OK$", saved);
            string id = saved.Replace("OK", "");

            Assert.Equal(id + "OK", Save(id + "|LSAVE|Line one renamed"));
            var lines = XElement.Parse(Call("LineMaster", "GetDataDetail", new { })).Elements("Table").Where(l => (string)l.Element("line_no") == "LSAVE");
            Assert.Equal("Line one renamed", (string)lines.Single().Element("line_name"));
        }

        [Fact]
        public void CalldataPagesTheFilteredRowsOfATable()
        {
            Login("admin", "admin");
            foreach (string line in new[] { "CD01|Pick one", "CD02|Pick two", "CD03|Pick three", "CD04|Pick four", "CD05|Pick five", "CD06|Other" })
                Call("LineMaster", "Save", new { paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes("|" + line)) });

            // Five of the six names contain Pick, so CD06 is filtered out. Page 2 at size 2 holds
            // the third and fourth filtered rows, CD03 and CD04, and RowNum counts across the
            // whole filtered list, giving 3 and 4 rather than 1 and 2.
            string xml = Call("frmCallData", "calldata", new { ctl = "", colid = "line_no", colname = "line_name", tbl = "Line", currentpage = "2", pagesize = "2", filter = "Pick" });
            var rows = XElement.Parse(xml).Elements("Table").ToArray();
            Assert.Equal(new[] { "CD03", "CD04" }, rows.Select(r => (string)r.Element("ValueID")));
            Assert.Equal(new[] { "Pick three", "Pick four" }, rows.Select(r => (string)r.Element("ValueName")));
            Assert.Equal(new[] { "3", "4" }, rows.Select(r => (string)r.Element("RowNum")));
        }

        [Fact]
        public void CalldataFindsANameWithAQuoteAndAFailingQueryIsAnError()
        {
            Login("admin", "admin");
            // The filter carries a single quote and must still find its one row instead of
            // breaking the query.
            Call("LineMaster", "Save", new { paradt = Convert.ToBase64String(Encoding.UTF8.GetBytes("|CDQ1|O'Neil line")) });
            string xml = Call("frmCallData", "calldata", new { ctl = "", colid = "line_no", colname = "line_name", tbl = "Line", currentpage = "1", pagesize = "10", filter = "O'Neil" });
            Assert.Equal("CDQ1", (string)XElement.Parse(xml).Elements("Table").Single().Element("ValueID"));

            // Users has no flagdel column to list by: the query fails, and says so.
            var (status, _) = browser.Json("Alpha/frmCallData.aspx/calldata", JsonSerializer.Serialize(new { ctl = "", colid = "id", colname = "name", tbl = "Users", currentpage = "1", pagesize = "10", filter = "" }));
            Assert.Equal(HttpStatusCode.InternalServerError, status);
        }

        [Fact]
        public void ApiUserdataAnswersTheUserForAGoodLoginAndNoRowForABadOne()
        {
            // A good login returns one row with the user's id and no password property. A wrong
            // password returns an empty Table with status 200, as Api requires.
            var user = Api("userdata", new { userid = "admin", password = "admin" }).Single();
            Assert.Equal("admin", user.GetProperty("id").GetString());
            Assert.False(user.TryGetProperty("password", out _));
            Assert.Empty(Api("userdata", new { userid = "admin", password = "wrong" }));
        }

        [Fact]
        public void ApiSavelogIsCountedByGetidAndSeenByTheWorkLists()
        {
            // getid returns the count in id and, in sn, today's yyyyMMdd followed by count + 1 in
            // five digits; a count of 41 gives the date then 00042.
            var before = Api("getid", new { deviceid = "h1" }).Single();
            int count = before.GetProperty("id").GetInt32();
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + (count + 1).ToString("00000"), before.GetProperty("sn").GetString());

            var (status, saved) = browser.Json("Alpha/api/alpha/savelog", JsonSerializer.Serialize(new
            {
                jigid = "J1", handyid = "H1", handyip = "10.0.0.1", lineno = "LAPI", partno = "PAPI", serialno = "SAPI", result = "OK", pic = "admin", partslabelno = "x"
            }));
            // savelog answers this exact JSON text rather than a row table, so it is posted
            // through browser.Json instead of Api.
            Assert.Equal("{\"success\":\"success\"}", saved);
            Assert.Equal(count + 1, Api("getid", new { deviceid = "h1" }).Single().GetProperty("id").GetInt32());

            var work = Api("workhistorydata", new { processdate = DateTime.Now.ToString("yyyy-MM-dd"), partno = "PAPI", lineno = "LAPI" }).Single();
            string serial = work.GetProperty("serial_no").GetString();
            // The stored serial has the new row's id appended after a hyphen, and qrcode joins
            // jig, handheld, date, part, line and that serial with #.
            Assert.Equal("SAPI-" + work.GetProperty("id").GetInt32(), serial);
            Assert.Equal("J1#H1#" + DateTime.Now.ToString("yyyy-MM-dd") + "#PAPI#LAPI#" + serial, work.GetProperty("qrcode").GetString());
            Assert.Equal(DateTime.Now.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture), work.GetProperty("str_date").GetString());
            // The serial, line and part lists asked with deviceid h1 must each include the values
            // just logged, and the payload lookup by serial finds exactly one row.
            Assert.Contains(Api("serialdata", new { deviceid = "h1" }), r => r.GetProperty("serial_no").GetString() == serial);
            Assert.Contains(Api("linedata", new { deviceid = "h1" }), r => r.GetProperty("line_no").GetString() == "LAPI");
            Assert.Contains(Api("partdata", new { deviceid = "h1" }), r => r.GetProperty("part_no").GetString() == "PAPI");
            Assert.Single(Api("playloaddata", new { serialno = serial }));
        }

        [Fact]
        public void ApiSavelogAppendsTheIdToTheNewSerialOnlyAndLeavesTheHandheldsEarlierOnes()
        {
            foreach (string serialno in new[] { "SONE", "STWO" })
                browser.Json("Alpha/api/alpha/savelog", JsonSerializer.Serialize(new { jigid = "J3", handyid = "H3", handyip = "10.0.0.3", lineno = "LTWO", partno = "PTWO", serialno, result = "OK", pic = "admin" }));

            // Filtering by part alone returns both rows, and ordering by id puts SONE first. Each
            // serial must end with its own row id, so SONE must not be changed again when STWO is
            // saved.
            var work = Api("workhistorydata", new { partno = "PTWO" }).OrderBy(w => w.GetProperty("id").GetInt32()).ToArray();
            Assert.Equal(new[] { "SONE-" + work[0].GetProperty("id").GetInt32(), "STWO-" + work[1].GetProperty("id").GetInt32() },
                work.Select(w => w.GetProperty("serial_no").GetString()));
            Assert.All(work, w => Assert.EndsWith("#" + w.GetProperty("serial_no").GetString(), w.GetProperty("qrcode").GetString()));
        }

        [Fact]
        public void ApiLeaderdataSignsTheWorkForALeaderOnly()
        {
            Login("admin", "admin");
            SaveUser("lead", "pw", "Leader", "true");
            SaveUser("nolead", "pw", "Not Leader", "false");
            browser.Json("Alpha/api/alpha/savelog", JsonSerializer.Serialize(new { jigid = "J2", handyid = "H2", handyip = "10.0.0.2", lineno = "LLEAD", partno = "PLEAD", serialno = "SLEAD", result = "OK", pic = "lead" }));
            string serial = Api("workhistorydata", new { partno = "PLEAD" }).Single().GetProperty("serial_no").GetString();

            // A non-leader gets no row and the work row's leader stays JSON null. The leader gets
            // a row with its id, and that id is then written into leader.
            Assert.Empty(Api("leaderdata", new { userid = "nolead", serialno = serial }));
            Assert.Equal(JsonValueKind.Null, Api("workhistorydata", new { serialno = serial }).Single().GetProperty("leader").ValueKind);
            Assert.Equal("lead", Api("leaderdata", new { userid = "lead", serialno = serial }).Single().GetProperty("id").GetString());
            Assert.Equal("lead", Api("workhistorydata", new { serialno = serial }).Single().GetProperty("leader").GetString());
        }

        [Fact]
        public void ApiAnswers400InvalidInputForAnEmptyBody()
        {
            // Each of the nine routes must answer 400 with Invalid input in the body when posted
            // an empty body.
            foreach (string route in new[] { "userdata", "getid", "savelog", "linedata", "partdata", "serialdata", "workhistorydata", "leaderdata", "playloaddata" })
            {
                var (status, body) = browser.Json("Alpha/api/alpha/" + route, "");
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.Contains("Invalid input", body);
            }
        }
    }
}
