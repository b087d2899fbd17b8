/*
 * These tests sign in as the admin and, on first use of Data, build one shared data set through
 * the settings and check input page methods. That set holds four approvers, a line with two part
 * numbers and their machines, an item, Machine records OK and NG, a jig record and 4M1E change
 * points. Each test then calls the approve pages' web methods or posts their forms, and cuts the
 * XML replies into columns with Col. The checks cover what each signed-in approver's level sees,
 * each kind's machine list, where the buttons redirect, the day-off plan and the CSV download.
 * Setup runs once, so tests that read Data see the same records and must not change them in a way
 * that breaks the others.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // The approve pages of the four kinds: the month result (opened from the approval mail's ?user), the plan of
    // days off and the CSV download; data entered through the settings' and check input's page methods. The approve
    // pages ask for the login; their methods act for the signed-in user.
    [Collection("site")]
    public class ApproveResultTests
    {
        /// <summary>
        /// The admin browser that Call, Press and Csv all use; it signs in once, when the class is
        /// first used.
        /// </summary>
        private static readonly Browser B = Browser.Login("admin", "admin");
        /// <summary>
        /// Lazy makes Setup run only when a test first reads Data.Value, and only once. The tuple
        /// is the line group id, the machine id of AAPN, AAU1's Users.userid and the item id.
        /// </summary>
        private static readonly Lazy<(string Lg, string MachineId, string User1Id, string ItemId)> Data = new Lazy<(string, string, string, string)>(Setup);

        private static string Call(string url, object args) => B.Call(url, args);

        // A browser signed in as the approver AAu<n>.
        private static Browser As(string n) => Browser.Login("AAu" + n, "p");

        // The inspection day of records saved now: the sites' clock reads noon of today (Site).
        private static DateTime Day => DateTime.UtcNow.Date;


        /// <summary>
        /// The non-greedy match returns the inner text of each &lt;col&gt; element, in order. For
        /// example, "&lt;a&gt;1&lt;/a&gt;&lt;a&gt;2&lt;/a&gt;" with col "a" gives ["1","2"]. An
        /// element that carries attributes, or whose text spans a newline, is not matched.
        /// </summary>
        private static string[] Col(string xml, string col) => Regex.Matches(xml, "<" + col + ">(.*?)</" + col + ">").Select(m => m.Groups[1].Value).ToArray();

        // The first ValueID/ValueName of tbl where ..., as the lookup popup reads it.
        private static (string, string) Row(string tbl, string colid, string colname, string where)
        {
            string xml = Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "10", filter = "*" + where });
            // First throws when no row matches, so Setup fails at the lookup rather than later
            // with an empty id.
            return (Col(xml, "ValueID").First(), Col(xml, "ValueName").First());
        }

        // Two approvers of Machine checks (levels 1 and 2), a line with one machine and its item, and today's records OK (of the item) and NG;
        // a machine of another part of the line; a jig record; a 4M1E approver and today's change points OK and NG, sent for approval.
        private static (string, string, string, string) Setup()
        {
            foreach (var (n, pos) in new[] { ("1", "Leader"), ("2", "Manager"), ("3", "Jig leader"), ("4", "4M1E leader") })
                Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = "AAu" + n, password = "p", repassword = "p", name = "AA" + n, surname = "Approver",
                    position = pos, email = "aau" + n + "@localhost", code = "AAU" + n, useridcreate = "admin", type = "0", admintype = "N" }));
            // Registers the line; the fields are lamp, line, model, part number, creator and an
            // empty last field.
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("AALamp", "AALine", "AAModel", "AAPN", "admin", "") }));
            // The two machines share lamp, line and model but differ in part number.
            // TheMachineListOfEachKindsResultHoldsThePartsMachinesOnly relies on AAMachine2
            // belonging only to AAPN2.
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("AALamp", "AALine", "AAModel", "AAPN", "AAMachine", "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("AALamp", "AALine", "AAModel", "AAPN2", "AAMachine2", "admin", "") }));
            var (lg, _) = Row("LineGroupMaster", "linegroupid", "linename", "model=AAModel");
            // The where clause joins two conditions with "|", so only AAPN's machine of this line
            // group is returned.
            var (equid, machineid) = Row("EquipmentList", "equid", "machineid", "linegroupid=" + lg + "|partnumber=AAPN");
            // Each tuple is user number, kind, level and authority. AAU1 and AAU2 are Machine
            // (kind 1) approvers at levels 1 and 2, AAU3 is the jig approver (kind 3) and AAU4 the
            // 4M1E approver (kind 4). The level is passed twice in the fields.
            foreach (var (n, type, level, auth) in new[] { ("1", "1", "1", "Check"), ("2", "1", "2", "Approve"), ("3", "3", "1", "Check"), ("4", "4", "1", "Check") })
                Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64(type, level, lg, "AALine", "AAPN", "AAU" + n, "AA" + n + " Approver", level, auth, "admin", "", "AAModel") }));
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(lg, machineid, "AAPN", "AA oil level", "1", "Operator", "1", "Daily", "Look",
                "1", "", "", "", "", "", "", "admin", "", "", "", "1") }));
            // The item's id is read back by name, because the save returns only "".
            var (item, _) = Row("InspectionItem", "inspectid", "itemname", "itemname=AA oil level");
            // The OK record of the registered item, with notice "AA full", which the CSV test
            // looks for.
            Assert.Equal("", Call("checkinput/Machine_input_check_status.aspx/save", new { parahd = B64("", equid, item, "AA oil level", "", "OK", "AA full", "AAinspector", "") }));
            // The NG record uses a fixed item id that is not the oil level item, and a name
            // containing a comma. The sub result therefore shows only the OK record, and the CSV
            // must quote this name.
            Assert.Equal("", Call("checkinput/Machine_input_check_status.aspx/save", new { parahd = B64("", equid, "9002", "AA air, pressure", "", "NG", "AA low", "AAinspector", "") }));
            // a jig record (type 3) of the machine's item, through a round check sheet
            Assert.Equal("", Call("checkinput/Machine_check_sheet.aspx/savedetail", new { parahd = B64(item, "1", "AAinspector", "OK", "Day", "AALOT", "") }));
            // saveall after savedetail closes the round sheet; its notice comes back as both
            // notice and noticeshort in the jig sub result.
            Assert.Equal("", Call("checkinput/Machine_check_sheet.aspx/saveall", new { parahd = B64(item, "AA jig notice", "AAinspector", "") }));
            // Each change point is first saved, then sent with saverequest; the inner loop keeps
            // that order for AA4A (OK) and AA4B (NG).
            foreach (var (no, result) in new[] { ("AA4A", "OK"), ("AA4B", "NG") })
                foreach (var method in new[] { "save", "saverequest" })
                    Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/" + method, new { parahd = B64("", "AAPN", no, "AA change " + no, "AA supplier", "AAinspector", result, "checked",
                        "", "", "AA notice", "AAinspector", "", "AALOT", "10", "0", machineid) }));
            // AAU1's internal Users.userid, which the mail link carries instead of the user code.
            return (lg, machineid, Row("Users", "userid", "usercode", "usercode=AAU1").Item1, item);
        }

        [Fact]
        public void TheMailLinkSignsInFirstThenTheResultPageShowsTheMonthToTheSignedInApprover()
        {
            // Reading Data.Value here runs Setup if no earlier test has.
            var (lg, machineid, user1, _) = Data.Value;
            var now = Day;
            // the link as clsControlUI builds it: approve_userid (Users.userid)|name|position|linegroup|linename|partnumber|MM|yyyy|
            string link = "approve/Machine_inspection_result?user=" + B64(user1, "AA1 Approver", "Leader", lg, "AALine", "AAPN", now.ToString("MM"), now.ToString("yyyy"), "");
            // A new Browser has no cookies, so the approve page answers with a redirect to the
            // login.
            var a1 = new Browser();
            a1.Get(link);
            Assert.Equal(HttpStatusCode.Found, a1.Last.StatusCode);
            string login = a1.Last.Headers.Location.OriginalString;
            Assert.StartsWith("/Default.aspx?ReturnUrl=", login);
            a1.Get(login);
            // The login page is fetched before it is posted, the same GET-then-POST order the
            // other form posts here use.
            a1.Post(login, ("txtUserName", "AAu1"), ("txtPassword", "p"), ("btnOK", "Login"));
            Assert.Equal(HttpStatusCode.Found, a1.Last.StatusCode);
            // After the login the site redirects back to the original link; the Location is
            // unescaped before it is compared with "/" plus the link.
            Assert.Equal("/" + link, Uri.UnescapeDataString(a1.Last.Headers.Location.OriginalString));
            string html = a1.Get(link);
            Assert.Equal(HttpStatusCode.OK, a1.Last.StatusCode);
            Assert.Contains("apresult('Machine')", html);
            Assert.Contains("id=\"txt_line\"", html);
            Assert.Contains("<option selected=\"selected\" value=\"" + DateTime.Now.Month + "\">", html);
            // The cookie holds the user code AAU1, not the Users.userid that the link carried.
            Assert.Equal("AAU1", a1.Cookie("userid"));

            Assert.Equal(("AALamp", "AAModel"), Row("LineGroupMaster", "lamp", "model", "linegroupid=" + lg));
            // the month as the signed-in user's level shows it, whatever user the parameters name
            string Month(Browser b, string usercode) => b.Call("approve/Machine_inspection_result.aspx/getinspection", new { parahd = B64(lg, "AAPN", now.Month.ToString(), now.Year.ToString(), machineid, usercode) });
            // Two rows, OK and NG, both saved today, so both carry today's day number.
            Assert.Equal(new[] { now.Day.ToString(), now.Day.ToString() }, Col(Month(a1, "AAU1"), "daytocheck"));
            // Sorting makes the comparison independent of the order the rows come back in.
            Assert.Equal(new[] { "NG", "OK" }, Col(Month(a1, "AAU1"), "resultstatus").OrderBy(s => s));
            // a1 is still signed in as AAU1, so naming AAU2 in the parameters still returns AAU1's
            // two rows.
            Assert.Equal(2, Col(Month(a1, "AAU2"), "daytocheck").Length);
            var a2 = As("2");
            Assert.Empty(Col(Month(a2, "AAU2"), "daytocheck"));   // level 2 sees the month once it is checked
            Assert.Empty(Col(Month(a2, "AAU1"), "daytocheck"));
            Assert.Empty(Col(Month(new Browser(), "AAU1"), "daytocheck"));   // signed out: no approver
            // Only AAPN's machine is listed, although AAMachine2 is on the same line group.
            Assert.Equal(new[] { "AAMachine" }, Col(a1.Call("approve/Machine_inspection_result.aspx/GetMachineMaster", new { currentpage = "1", linegroup = lg, partnumber = "AAPN" }), "machinename"));
            // The reverse lookup from lamp, model and line name gives back the same line group id.
            Assert.Equal(new[] { lg }, Col(a1.Call("approve/Machine_inspection_result.aspx/Get_linggroupid", new { lamp = "AALamp", model = "AAModel", linename = "AALine" }), "linegroupid"));
        }

        [Fact]
        public void TheMachineListOfEachKindsResultHoldsThePartsMachinesOnly()
        {
            var (lg, _, _, _) = Data.Value;
            // Each kind's result page gets the same query for both parts; each part must list
            // exactly its own machine and never the other.
            foreach (var kind in new[] { "Machine", "XR", "Jig", "4m1e" })
                foreach (var (pn, machine) in new[] { ("AAPN", "AAMachine"), ("AAPN2", "AAMachine2") })
                    Assert.Equal(new[] { machine }, Col(Call("approve/" + kind + "_inspection_result.aspx/GetMachineMaster", new { currentpage = "1", linegroup = lg, partnumber = pn }), "machinename"));
        }

        [Fact]
        public void The4M1EResultShowsTheChangePointsOKAndNGToTheSignedInApprover()
        {
            var (lg, machineid, _, _) = Data.Value;
            // AAU4 is the only kind-4 approver, and both change points were saved today, so both
            // appear with today's day.
            string month = As("4").Call("approve/4m1e_inspection_result.aspx/getinspection", new { parahd = B64(lg, "AAPN", Day.Month.ToString(), Day.Year.ToString(), machineid, "AAU4") });
            Assert.Equal(new[] { "NG", "OK" }, Col(month, "resultstatus").OrderBy(s => s));
            Assert.Equal(new[] { Day.Day.ToString(), Day.Day.ToString() }, Col(month, "daytocheck"));
            // Signed in as the Machine approver AAU1, the 4M1E month is empty even though the
            // parameters name AAU4.
            Assert.Empty(Col(As("1").Call("approve/4m1e_inspection_result.aspx/getinspection", new { parahd = B64(lg, "AAPN", Day.Month.ToString(), Day.Year.ToString(), machineid, "AAU4") }), "daytocheck"));
        }

        [Fact]
        public void TheSubResultShowsOneItemOfTheMachineAcrossTheMonth()
        {
            var (lg, _, _, item) = Data.Value;
            var a1 = As("1");
            // Items are found by machine name, not machine id; this machine has only the one
            // registered item.
            string items = a1.Call("approve/Machine_inspection_sub_result.aspx/GetInspectionMaster", new { currentpage = "1", linegroup = lg, partnumber = "AAPN", machinename = "AAMachine" });
            Assert.Equal(new[] { item }, Col(items, "inspectid"));
            Assert.Equal(new[] { "AA oil level" }, Col(items, "itemname"));
            // The sub result narrows the month to one item, so only the OK record appears and the
            // NG record, saved under another item id, does not.
            string Month(Browser b) => b.Call("approve/Machine_inspection_sub_result.aspx/getinspection", new { parahd = B64(lg, "AAPN", Day.Month.ToString(), Day.Year.ToString(), "AAMachine", item, "AAU1") });
            Assert.Equal(new[] { Day.Day.ToString() }, Col(Month(a1), "daytocheck"));
            Assert.Equal(new[] { "OK" }, Col(Month(a1), "resultstatus"));
            Assert.Empty(Col(Month(As("2")), "daytocheck"));   // the signed-in level 2, not the AAU1 of the parameters
        }

        [Fact]
        public void TheJigResultTakesThePartNumberFirstAndItsSubResultListsTheRecords()
        {
            var (lg, _, _, _) = Data.Value;
            var a3 = As("3");
            string m = Day.Month.ToString(), y = Day.Year.ToString();
            // The jig month takes the part number before the line group, unlike the other kinds.
            string month = a3.Call("approve/Jig_inspection_result.aspx/getinspection", new { parahd = B64("AAPN", lg, m, y, "", "AAU3") });
            Assert.Equal(new[] { Day.Day.ToString() }, Col(month, "daytocheck"));
            // With line group and part number swapped, as the other kinds order them, nothing
            // matches.
            Assert.Empty(Col(a3.Call("approve/Jig_inspection_result.aspx/getinspection", new { parahd = B64(lg, "AAPN", m, y, "", "AAU3") }), "daytocheck"));
            // AAU1 is no jig approver, so the month is empty even though the parameters name AAU3.
            Assert.Empty(Col(As("1").Call("approve/Jig_inspection_result.aspx/getinspection", new { parahd = B64("AAPN", lg, m, y, "", "AAU3") }), "daytocheck"));
            // The jig sub result takes named arguments and leaves parahd empty.
            var rows = Rows(a3.Call("approve/Jig_inspection_sub_result.aspx/getinspection", new { parahd = "", currentpage = "1", linegroup = lg, partnumber = "AAPN", machinename = "AAMachine", month = m, year = y, userid = "AAU3" }));
            Assert.Equal(new[] { "AA oil level" }, rows.Select(r => r["itemname"]));
            Assert.Equal(new[] { "AA jig notice" }, rows.Select(r => r["notice"]));
            Assert.Equal(new[] { "AA jig notice" }, rows.Select(r => r["noticeshort"]));
            // The record date comes as day/month/two-digit year.
            Assert.Equal(new[] { Day.ToString("dd/MM/yy") }, rows.Select(r => r["recdate"]));
        }

        // Presses a button of a content page of the approve master; returns where it redirects.
        private static string Press(string url, string button) => B.Press(url, "ctl00$MainContent$" + button);

        [Fact]
        public void TheResultPagesButtonsOpenTheKindsPagesWhereTheCodeSendsThem()
        {
            foreach (var kind in new[] { "Machine", "XR", "Jig", "4m1e" })
            {
                string result = "approve/" + kind + "_inspection_result";
                // Each kind's CSV button leads to its own download page. The create-next-month
                // button for Jig leads to the lower-case jig_checklist_create; the other kinds
                // keep their own prefix.
                foreach (var (button, to) in new[] { ("btncsvdownload", kind + "_inspection_csv_download"), ("btncreatenextmonth", kind == "Jig" ? "jig_checklist_create" : kind + "_checklist_create") })
                {
                    // Press answers with the Location the button redirects to.
                    string target = Press(result, button);
                    Assert.EndsWith(to, target);
                    // The target page must load with status OK and include approve.js.
                    Assert.Contains("approve.js", B.Get("approve/" + to));
                    Assert.Equal(HttpStatusCode.OK, B.Last.StatusCode);
                }
                // Each kind's sub result page calls apsub with its own kind name.
                Assert.Contains("apsub('" + kind + "')", B.Get("approve/" + kind + "_inspection_sub_result"));
                Assert.EndsWith("CheckItemResultSelect", Press(result, "btnback"));
            }
        }

        [Fact]
        public void ThePlanOfAnEmptyMonthHasItsWeekendsOffAndAClickTogglesADay()
        {
            var (lg, _, _, _) = Data.Value;
            // February of next year; Range(1, 28) covers four full weeks, so exactly eight weekend
            // days are expected.
            int year = DateTime.Now.Year + 1;
            string[] weekends = Enumerable.Range(1, 28).Select(d => new DateTime(year, 2, d)).Where(d => d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                .Select(d => d.ToString("yyyy-MM-dd")).ToArray();
            // The first Monday always falls within days 1–7.
            string monday = Enumerable.Range(1, 7).Select(d => new DateTime(year, 2, d)).First(d => d.DayOfWeek == DayOfWeek.Monday).ToString("yyyy-MM-dd");
            // All four kinds' plan pages take the same methods and arguments.
            foreach (var page in new[] { "Machine_checklist_create", "XR_checklist_create", "jig_checklist_create", "4m1e_checklist_create" })
            {
                string url = "approve/" + page + ".aspx/";
                // Each dayoff value is cut to its first ten characters (yyyy-MM-dd) and sorted.
                // Sorting these strings orders them by date, so they line up with weekends.
                string[] Off() => Col(Call(url + "GetDayOff", new { year = year.ToString(), month = "2", lineid = lg, partnumber = "AAPN", user = "AAU1" }), "dayoff").Select(s => s.Substring(0, 10)).OrderBy(s => s).ToArray();
                // An untouched month comes back with its weekends already off. On the second and
                // later pages this also shows that one kind's changes do not reach another kind's
                // plan.
                Assert.Equal(weekends, Off());
                Assert.Equal(28, Col(Call(url + "GetAllDay", new { year = year.ToString(), month = "2" }), "listday").Length);
                // type "add" marks the Monday off; the date is sent with a midnight time.
                Assert.Equal("", Call(url + "save", new { dayoff = monday + " 00:00:00", type = "add", month = "2", year = year.ToString(), lineid = lg, partnumber = "AAPN", user = "AAU1" }));
                Assert.Equal(weekends.Append(monday).OrderBy(s => s), Off());
                // type "del" takes the first weekend day off the plan, leaving seven weekend days
                // plus the Monday.
                Assert.Equal("", Call(url + "save", new { dayoff = weekends[0] + " 00:00:00", type = "del", month = "2", year = year.ToString(), lineid = lg, partnumber = "AAPN", user = "AAU1" }));
                Assert.Equal(weekends.Skip(1).Append(monday).OrderBy(s => s), Off());
            }
        }

        // Downloads the CSV of a kind's page for the filter and dates.
        private static string Csv(string kind, string linegroup, string machine, string from, string to)
        {
            // The download page of the kind, posted through the admin browser.
            string url = "approve/" + kind + "_inspection_csv_download";
            // The form is fetched first, so the post is a postback of the loaded page.
            B.Get(url);
            B.Post(url, ("ctl00$MainContent$txt_linegroup", linegroup), ("ctl00$MainContent$txt_linename", ""), ("ctl00$MainContent$txt_partnumber", "AAPN"),
                ("ctl00$MainContent$txt_MachineName", machine), ("txt_RDate", from), ("txt_RDate1", to), ("ctl00$MainContent$btncsvdownload", "CSV download"));
            Assert.Equal(HttpStatusCode.OK, B.Last.StatusCode);
            Assert.Equal("text/csv", B.Last.Content.Headers.ContentType.MediaType);
            // The download is sent as an attachment, not shown inline.
            Assert.StartsWith("attachment", B.Last.Content.Headers.ContentDisposition.ToString());
            // The CSV text is the body of the last response.
            return B.Html;
        }

        [Fact]
        public void TheCsvHoldsTheRecordsOfTheKindTheFilterAndTheDates()
        {
            var (lg, _, _, _) = Data.Value;
            string today = Day.ToString("yyyy-MM-dd"), tomorrow = Day.AddDays(1).ToString("yyyy-MM-dd");
            // Lines are split on CRLF, and empty entries are dropped so a trailing line break adds
            // no row.
            var lines = Csv("Machine", lg, "AAMachine", today, today).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith("linegroupid,linename,partnumber,machinename,itemno,itemname,inspectiondate,resultstatus", lines[0]);
            // One header line plus the two Machine records of today, OK and NG.
            Assert.Equal(2, lines.Length - 1);
            Assert.Contains(lines, l => l.StartsWith(lg + ",AALine,AAPN,AAMachine,") && l.Contains(",AA oil level,") && l.Contains(",OK,") && l.Contains(",AA full,"));
            // The NG item's name holds a comma, so it appears quoted as one field.
            Assert.Contains(lines, l => l.Contains(",\"AA air, pressure\",") && l.Contains(",NG,"));
            // No machine and no dates still gives the header and the same two rows, three lines in
            // all.
            Assert.Equal(3, Csv("Machine", lg, "", "", "").Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Length);   // no dates: all of them
            // Nothing was saved tomorrow, so only the header remains.
            Assert.Single(Csv("Machine", lg, "AAMachine", tomorrow, tomorrow).Split("\r\n", StringSplitOptions.RemoveEmptyEntries));
            Assert.Single(Csv("Machine", lg, "AAOther", today, today).Split("\r\n", StringSplitOptions.RemoveEmptyEntries));
            // No XR record was saved for this line, so the XR download of today is only the
            // header.
            Assert.Single(Csv("XR", lg, "", today, today).Split("\r\n", StringSplitOptions.RemoveEmptyEntries));   // another kind
        }
    }
}
