/*
 * Drives the site's login, change-password, menu and lookup pages through a Browser helper, then
 * checks redirect targets, cookies, page HTML and page-method answers. Login and ChangePassword
 * each start a new Browser, so every call begins a fresh session. The class is in the "site" xUnit
 * collection, so its tests never run in parallel with other classes of that collection. The
 * password test changes the shared admin account, so it restores it before finishing. The calldata
 * tests read the lookup endpoint's ValueID/ValueName rows, either from the raw JSON "d" property
 * or through Site.Rows.
 */
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace CheckSheet.Tests
{
    // The frame of the check sheets: login, change password, the menus and the lookup popup's calldata.
    [Collection("site")]
    public class CheckSheetFrameTests
    {
        /// <summary>
        /// Loads the login page before posting the form, as a user's browser would. The returned
        /// Browser lets a caller check the failure HTML as well as the redirect and cookies of a
        /// successful login.
        /// </summary>
        private static Browser Login(string user, string password)
        {
            var browser = new Browser();
            browser.Get("Default");
            browser.Post("Default", ("txtUserName", user), ("txtPassword", password), ("btnOK", "Login"));
            return browser;
        }

        /// <summary>
        /// Returns the Location of a 302 redirect, or else the page HTML. One string can then carry
        /// either the success path ("/Default") or the error text. The user name travels in the key
        /// query parameter.
        /// </summary>
        private static string ChangePassword(string user, string current, string next)
        {
            var browser = new Browser();
            string url = "frmChangPassword?key=" + user;
            browser.Get(url);
            browser.Post(url, ("txtPassword", current), ("txtNewPassword", next), ("btnOK", "Change"));
            return browser.Last.StatusCode == HttpStatusCode.Found ? browser.Last.Headers.Location.OriginalString : browser.Html;
        }

        [Fact]
        public void LoginWithTheFirstUserGoesToMainmenuWithTheCookies()
        {
            // A wrong password shows the message on the same page and sets no userid cookie.
            var browser = Login("admin", "wrong");
            Assert.Contains("Username/Password is incorrect", browser.Html);
            Assert.Null(browser.Cookie("userid"));

            // A successful login redirects to /Mainmenu and sets cookies from the user record. The
            // fullname cookie holds two spaces between the names, exactly as asserted.
            browser = Login("admin", "admin");
            Assert.Equal("/Mainmenu", browser.Last.Headers.Location.OriginalString);
            Assert.Equal("admin", browser.Cookie("userid"));
            Assert.Equal("admin", browser.Cookie("username"));
            Assert.Equal("System  Administrator", browser.Cookie("fullname"));
            Assert.Equal("Inspector", browser.Cookie("position"));
            Assert.Equal("admin@localhost", browser.Cookie("useremail"));
            Assert.Contains("id=\"lbluserid\"", browser.Get("Mainmenu"));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPasswordAndTheNewOneLogsIn()
        {
            var browser = new Browser();
            browser.Get("Default");
            // An empty user name with the change button produces an alert script instead of a
            // redirect.
            Assert.Contains("alert('Please input username information.')", browser.Post("Default", ("txtUserName", ""), ("btnChange", "Change password")));
            browser.Post("Default", ("txtUserName", "admin"), ("btnChange", "Change password"));
            Assert.Equal("/frmChangPassword?key=admin", browser.Last.Headers.Location.OriginalString);
            Assert.Contains("Current password is incorrect", ChangePassword("admin", "wrong", "secret"));
            // The password change persists in the shared site. The finally block sets it back to
            // "admin" even when an assert fails, so later logins with admin/admin keep working.
            // The restore only succeeds if the change itself took effect.
            try
            {
                Assert.Equal("/Default", ChangePassword("admin", "admin", "secret"));
                // After the change the old password is refused and only the new one redirects to
                // the menu.
                Assert.Contains("Username/Password is incorrect", Login("admin", "admin").Html);
                Assert.Equal("/Mainmenu", Login("admin", "secret").Last.Headers.Location.OriginalString);
            }
            finally
            {
                ChangePassword("admin", "secret", "admin");
            }
        }

        [Fact]
        public void MainmenuShowsTheMasterMenuToAnAdmin()
        {
            var admin = Login("admin", "admin");
            Assert.Equal("A", admin.Call("Mainmenu.aspx/getadmin_data", new { username = "admin" }));
            // The flag is the signed-in user's, whatever name the page sends (its username cookie).
            Assert.Equal("", admin.Call("setting/CreateUser.aspx/saveuser", new { username = "FRuser", password = "pw", repassword = "pw", name = "Fr", surname = "User",
                position = "Inspector", email = "fr@localhost", code = "FR-U", useridcreate = "admin", type = "0", admintype = "N" }));
            // FRuser was created with admintype "N" and gets "U", although it sends the name
            // "admin".
            Assert.Equal("U", Login("FRuser", "pw").Call("Mainmenu.aspx/getadmin_data", new { username = "admin" }));
            // A new Browser that has not signed in gets an empty string.
            Assert.Equal("", new Browser().Call("Mainmenu.aspx/getadmin_data", new { username = "admin" }));
        }

        [Fact]
        public void MenusRedirectToTheirPages()
        {
            var browser = Login("admin", "admin");
            // Press returns where pressing the button redirects. The para query value is carried
            // into the target URL.
            Assert.Equal("/checkinput/Machine_check_item?para=L1", browser.Press("CheckItemSelect?para=L1", "btnmcc"));
            Assert.Equal("/checkinput/Machine_condition_check?para=L1", browser.Press("CheckItemSelect?para=L1", "btnback"));
            Assert.Equal("/approve/Machine_inspection_result", browser.Press("CheckItemResultSelect", "btnmcc"));
            Assert.Equal("/setting/RegisterLine", browser.Press("setting/Menusetting", "btnsetting1"));
            Assert.Equal("/Mainmenu", browser.Press("setting/Menusetting", "btnback"));
            // Buttons on content pages are posted under their full ctl00$MainContent$ names, the
            // WebForms naming inside a content placeholder. Buttons on the other pages use bare
            // names.
            Assert.Equal("/setting/Menusetting", browser.Press("setting/RegisterJig", "ctl00$MainContent$btnback"));
            Assert.Equal("/Mainmenu", browser.Press("CheckItemResultApprove", "ctl00$MainContent$btnback"));
            Assert.Equal("/Default", browser.Press("Mainmenu", "btnlogout"));
        }

        [Fact]
        public void CalldataPagesTheRowsOfATableAndItsFilterNarrowsThem()
        {
            var browser = new Browser();
            // Uses the raw Json call so the HTTP status can be asserted. The page method's XML
            // answer is then read from the "d" property of the JSON reply.
            string[] Call(string page, string filter)
            {
                var (status, body) = browser.Json("frmCallData.aspx/calldata", JsonSerializer.Serialize(new { ctl = "txt_inspection", colid = "inspectionid",
                    colname = "inspectionname", tbl = "mst_Inspection", currentpage = page, pagesize = "3", filter }));
                Assert.Equal(HttpStatusCode.OK, status);
                string xml = JsonDocument.Parse(body).RootElement.GetProperty("d").GetString();
                // The lazy quantifiers keep each ValueID/ValueName pair separate. The \s* allows
                // whitespace between the two tags.
                return Regex.Matches(xml, "<ValueID>(.*?)</ValueID>\\s*<ValueName>(.*?)</ValueName>").Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value).ToArray();
            }
            // With pagesize 3 the four inspection rows split into page 1 (ids 1 to 3) and page 2
            // (id 4).
            Assert.Equal(new[] { "1=Machine", "2=X-R Chart", "3=Jig" }, Call("1", ""));
            Assert.Equal(new[] { "4=4M1E" }, Call("2", ""));
            // The filter "jig" matches the name "Jig", so this filter does not depend on letter
            // case.
            Assert.Equal(new[] { "3=Jig" }, Call("1", "jig"));
        }

        // The where after '*': "column=value" conditions joined by '|', as the pages' lookups send them.
        [Fact]
        public void CalldataNarrowsTheRowsByTheValuesOfItsWhere()
        {
            var browser = new Browser();
            // Two lines with their own models and part numbers, so the where conditions below have
            // something to tell apart.
            foreach (var (line, model, pn) in new[] { ("FR Line 1", "FRModel1", "FR-PN-1"), ("FR Line 2", "FRModel2", "FR-PN-2") })
            {
                Assert.Equal("", browser.Call("setting/RegisterLine.aspx/save", new { parahd = Site.B64("FRLAMP", line, model, pn, "admin", "") }));
                Assert.Equal("", browser.Call("setting/RegisterMachine.aspx/save", new { parahd = Site.B64("FRLAMP", line, model, pn, "FR Press " + pn, "admin", "") }));
            }
            // colid and colname pick the columns that come back as ValueID and ValueName.
            string[] Call(string colid, string colname, string tbl, string filter) =>
                Site.Rows(browser.Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "10", filter }))
                    .Select(r => r["ValueID"] + "=" + r["ValueName"]).ToArray();
            Assert.Equal(new[] { "FR Line 1=FRModel1", "FR Line 2=FRModel2" }, Call("linename", "model", "LineGroupMaster", "*lamp=FRLAMP"));
            Assert.Equal(new[] { "FR Line 2=FRModel2" }, Call("linename", "model", "LineGroupMaster", "*lamp=FRLAMP|partnumber=FR-PN-2"));
            // The text before '*' ("Line") is the search filter and the where follows it. "model
            // not like=%2" drops the model ending in 2, leaving FRModel1.
            Assert.Equal(new[] { "FR Line 1=FRModel1" }, Call("linename", "model", "LineGroupMaster", "Line*lamp=FRLAMP|model not like=%2"));
            // "machineid in EquipmentList.partnumber=FR-PN-2" keeps the machines whose id appears
            // among that part's equipment. Only ValueID is compared, because colid and colname are
            // the same column.
            Assert.Equal(new[] { "FR Press FR-PN-2" }, Call("machinename", "machinename", "MachineMaster", "*machineid in EquipmentList.partnumber=FR-PN-2").Select(r => r.Split('=')[0]));
        }
    }
}
