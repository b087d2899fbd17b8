/*
 * Builds equipment and inspection items on line SHTLAMP through the settings page methods, then
 * exercises the checkinput round pages. savedetail writes an item's draft, and saveall followed by
 * sendmail sends a round. getresultdatainput reads one round, gettotalinput counts rounds, and
 * deleteinput removes a round. The line, the approver user and the operator registration are made
 * once, lazily, by the first test that needs equipment, and all tests share one static Browser.
 * Each test uses its own part numbers, so its rounds and items do not mix with another test's.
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
    // The round check sheets of checkinput/ (inspection type 3): entries into today's draft round, the rounds sent,
    // deleted and renumbered, through the page methods as checksheet-rounds.js calls them. Data: line SHTLAMP /
    // "SHTMODEL SHT", each test's own equipment (part numbers), made through the settings pages' page methods.
    [Collection("site")]
    public class CheckSheetRoundsTests
    {
        /// <summary>
        /// The same model text is used when the line is registered and as modelno in the Torque and
        /// Tooling lookups, so these must stay equal.
        /// </summary>
        private const string Model = "SHTMODEL SHT";
        /// <summary>
        /// The sheet name prefixes; the tests append "_check_sheet" to reach each page.
        /// </summary>
        private static readonly string[] Sheets = { "Accumulation", "Condition", "Controlchart", "Dummy", "Machine", "Tooling", "Torque", "Jig" };
        private static readonly Browser browser = new Browser();
        /// <summary>
        /// Runs on the first read of line.Value and returns the same linegroupid afterwards. The
        /// approver's user record gives sendmail an address to write to, and its code SHTAPP ties
        /// the operator registration to it. Single throws if the lookup finds no SHTLAMP line or
        /// more than one.
        /// </summary>
        private static readonly Lazy<string> line = new Lazy<string>(() =>
        {
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("SHTLAMP", "SHT line", Model, "SHT-P0", "admin", "") }));
            Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = "SHTapprover", password = "x", repassword = "x", name = "SHT", surname = "Approver",
                position = "Checker", email = "shtapprover@localhost", code = "SHTAPP", useridcreate = "admin", type = "0", admintype = "N" }));
            Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64("3", "1", "", "SHT line", "SHT-P1", "SHTAPP", "SHT Approver", "1", "Check", "admin", "Check", Model) }));
            return Lookup("linegroupid", "LineGroupMaster", "lamp=SHTLAMP").Single();
        });


        private static string Call(string url, object args) => browser.Call(url, args);

        /// <summary>
        /// Collects the text of every &lt;col&gt; element in document order. Without Singleline, a
        /// value spread over several lines is not matched.
        /// </summary>
        private static string[] Col(string xml, string col) => Regex.Matches(xml, "<" + col + ">(.*?)</" + col + ">").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// colid and colname are both col, so the wanted column comes back as ValueID. The leading
        /// '*' makes where a condition with an empty search text. At most 50 rows are read.
        /// </summary>
        private static string[] Lookup(string col, string table, string where) =>
            Col(Call("frmCallData.aspx/calldata", new { ctl = "", colid = col, colname = col, tbl = table, currentpage = "1", pagesize = "50", filter = "*" + where }), "ValueID");

        // An equipment of the line with items (name, report_type, input_type, min, max); returns its equid and the items' inspectids.
        private static (string equid, string[] items) Equipment(string part, params (string name, string rt, string type, string min, string max)[] items)
        {
            // Reading line.Value here triggers the one-time line setup before any equipment is
            // made.
            string lg = line.Value;
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("SHTLAMP", "SHT line", Model, part, "SHT machine", "admin", "") }));
            // Single requires the part number to be unique, which is why every test picks its own.
            string equid = Lookup("equid", "EquipmentList", "partnumber=" + part).Single();
            foreach (var i in items)
            {
                // Array.Fill keeps the unset fields as empty strings instead of null. For ("SHT
                // oil","1","1","1","5") the fields set are 0 linegroupid, 1 machineid, 2 part, 3
                // name, 6 "1", 7 "1/D", 8 "check SHT oil", 9 input type "1", 14 max "5", 15 min
                // "1", 16 "admin" and 20 report type "1".
                var f = new string[21];
                Array.Fill(f, "");
                (f[0], f[1], f[2], f[3], f[6], f[7], f[8], f[9]) = (lg, Lookup("machineid", "EquipmentList", "equid=" + equid).Single(), part, i.name, "1", "1/D", "check " + i.name, i.type);
                (f[14], f[15], f[16], f[20]) = (i.max, i.min, "admin", i.rt);
                Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(f) }));
            }
            // Only items with the first item's report type are returned, sorted with int.Parse so
            // that "10" comes after "9". That is why the SHT-P7 test looks up its report-type-2
            // hose separately.
            return (equid, Lookup("inspectid", "InspectionItem", "equid=" + equid + "|report_type=" + items[0].rt).OrderBy(int.Parse).ToArray());
        }

        /// <summary>
        /// savedetail takes seven fields, photo path last; the failure test shows that six fields
        /// answer an error.
        /// </summary>
        private static string Save(string sheet, string inspectid, string answer, string photo = "") =>
            Call("checkinput/" + sheet + ".aspx/savedetail", new { parahd = B64(inspectid, answer, "SHTuser", "", "D", "LOT1", photo) });

        // Sends the drafts of the items as the script does: saveall per item of the round (notice, photo), then the mail.
        private static void Send(string sheet, string notice, string part, params string[] inspectids)
        {
            // Each item of the round gets the same notice through saveall. sendmail, keyed by part
            // number, follows only after all items are saved.
            foreach (string id in inspectids)
                Assert.Equal("", Call("checkinput/" + sheet + ".aspx/saveall", new { parahd = B64(id, notice, "SHTuser", "") }));
            Assert.Equal("", Call("checkinput/" + sheet + ".aspx/sendmail", new { partnumber = part }));
        }

        // A round of the equipment as "inspectid=result notice" (the result: the status of an OK/NG item, else the value).
        private static string[] Round(string sheet, string rt, int round, string equid)
        {
            // Singleline lets a <Table> row span several lines. Each row becomes
            // "inspectid=resultstatus notice", and Trim drops the trailing space when there is no
            // notice, e.g. "12=NG".
            string xml = Call("checkinput/" + sheet + ".aspx/getresultdatainput", new { user = "SHTuser", input_round = round.ToString(), report_type = rt, equid });
            return Regex.Matches(xml, "<Table>(.*?)</Table>", RegexOptions.Singleline).Select(m => m.Groups[1].Value)
                .Select(r => (Col(r, "inspectid").Single() + "=" + Col(r, "resultstatus").Single() + " " + Col(r, "notice").FirstOrDefault()).Trim()).ToArray();
        }

        /// <summary>
        /// Returns the round count as text, e.g. "1" while only today's draft exists.
        /// </summary>
        private static string Total(string sheet, string equid, string rt) => Call("checkinput/" + sheet + ".aspx/gettotalinput", new { equid, report_type = rt });

        [Fact]
        public void ARoundEnteredAndSentBecomesWaitingGradedByTheCriteriaAndTheNextEntryStartsTheNextRound()
        {
            // The oil item is an OK/NG item (input type 1, range 1–5); the pressure item is a
            // value item (input type 2, range 10–20).
            var (equid, items) = Equipment("SHT-P1", ("SHT oil", "1", "1", "1", "5"), ("SHT pressure", "1", "2", "10", "20"));
            Assert.Equal(new[] { "1", "2" }, Col(Call("checkinput/Machine_check_sheet.aspx/getinspectiondetail", new { equid, report_type = "1", currentpage = "1" }), "seqno"));
            Assert.Equal("", Save("Machine_check_sheet", items[0], "7"));
            Assert.Equal("", Save("Machine_check_sheet", items[1], "15"));
            // 7 lies outside 1–5, so the OK/NG item is graded NG, while the value item shows its
            // raw value 15.
            Assert.Equal(new[] { items[0] + "=NG", items[1] + "=15" }, Round("Machine_check_sheet", "1", 1, equid));
            Assert.Equal("", Save("Machine_check_sheet", items[0], "3"));   // the item's draft of the day is updated
            Assert.Equal(new[] { items[0] + "=OK", items[1] + "=15" }, Round("Machine_check_sheet", "1", 1, equid));
            // Re-saving the item has not opened a new round.
            Assert.Equal("1", Total("Machine_check_sheet", equid, "1"));

            Send("Machine_check_sheet", "SHT all fine", "SHT-P1", items);
            // Waits for the mail sent to the approver registered in the line setup.
            string mail = Site.WaitForMail("shtapprover@localhost");
            Assert.Contains("Check sheet document waiting for approval.", mail);

            // The first entry after a send opens round 2: the total becomes 2, round 1 keeps both
            // items with the notice, and round 2 holds only the item just saved.
            Assert.Equal("", Save("Machine_check_sheet", items[0], "4"));
            Assert.Equal("2", Total("Machine_check_sheet", equid, "1"));
            Assert.Equal(new[] { items[0] + "=OK SHT all fine", items[1] + "=15 SHT all fine" }, Round("Machine_check_sheet", "1", 1, equid));
            Assert.Equal(new[] { items[0] + "=OK" }, Round("Machine_check_sheet", "1", 2, equid));
        }

        [Fact]
        public void ARoundDeletedTakesItsEntriesAwayAndTheLaterRoundsMoveDown()
        {
            var (equid, items) = Equipment("SHT-P2", ("SHT jig pin", "8", "2", "1", "9"), ("SHT jig gap", "8", "2", "1", "9"));
            // Each round is answered with its own number, so every row shows which round it came
            // from.
            for (int r = 1; r <= 3; r++)
            {
                foreach (string id in items)
                    Assert.Equal("", Save("Jig_check_sheet", id, r.ToString()));
                Send("Jig_check_sheet", "SHT round " + r, "SHT-P2", items);
            }
            Assert.Equal("3", Total("Jig_check_sheet", equid, "8"));

            // Deleting round 2 takes its rows away and renumbers round 3 as 2, as the next two
            // asserts show.
            Assert.Equal("", Call("checkinput/Jig_check_sheet.aspx/deleteinput", new { equid, report_type = "8", round_input = "2" }));
            Assert.Equal("2", Total("Jig_check_sheet", equid, "8"));
            Assert.Equal(new[] { items[0] + "=1 SHT round 1", items[1] + "=1 SHT round 1" }, Round("Jig_check_sheet", "8", 1, equid));
            Assert.Equal(new[] { items[0] + "=3 SHT round 3", items[1] + "=3 SHT round 3" }, Round("Jig_check_sheet", "8", 2, equid));
        }

        [Fact]
        public void ANonNumericAnswerIsStoredAsTheStatusAndTheDummySheetStoresTheStatusAsGiven()
        {
            var (cover, items) = Equipment("SHT-P3", ("SHT cover", "2", "1", "1", "5"));
            // A non-numeric answer on an OK/NG item is stored as its status ("scratch"). The photo
            // path comes back in insp_piz.
            Assert.Equal("", Save("Condition_check_sheet", items[0], "scratch", "../piz/x.jpg"));
            string xml = Call("checkinput/Condition_check_sheet.aspx/getresultdatainput", new { user = "SHTuser", input_round = "1", report_type = "2", equid = cover });
            Assert.Equal(new[] { items[0] + "=scratch" }, Round("Condition_check_sheet", "2", 1, cover));
            Assert.Contains("<insp_piz>../piz/x.jpg</insp_piz>", xml);

            var (dummyequid, dummy) = Equipment("SHT-P4", ("SHT dummy passes", "5", "1", "1", "5"), ("SHT dummy fails", "5", "1", "1", "5"));
            // On the dummy sheet "NG" and "3" are both stored as given. On the machine sheet, 3
            // within 1–5 was graded OK.
            Assert.Equal("", Save("Dummy_check_sheet", dummy[0], "NG"));
            Assert.Equal("", Save("Dummy_check_sheet", dummy[1], "3"));
            Assert.Equal(new[] { dummy[0] + "=NG", dummy[1] + "=3" }, Round("Dummy_check_sheet", "5", 1, dummyequid));
        }

        [Fact]
        public void ARoundShowsOnlyItsEquipmentAndDeletingARoundRenumbersOnlyItsReportType()
        {
            var (left, leftitem) = Equipment("SHT-P8", ("SHT seal left", "2", "2", "1", "9"));
            var (_, rightitem) = Equipment("SHT-P9", ("SHT seal right", "2", "2", "1", "9"));
            Assert.Equal("", Save("Condition_check_sheet", leftitem[0], "6"));
            Assert.Equal("", Save("Condition_check_sheet", rightitem[0], "7"));
            // Every sheet's getresultdatainput, given the left equipment's equid, lists only the
            // left item, even though the right one was drafted with the same report type.
            foreach (string sheet in Sheets)
                Assert.Equal(leftitem, Col(Call("checkinput/" + sheet + "_check_sheet.aspx/getresultdatainput", new { user = "SHTuser", input_round = "1", report_type = "2", equid = left }), "inspectid"));

            // One equipment with a machine item (report type 1) and a condition item (2): the condition draft takes
            // round 2, as the machine's round 1 is sent; deleting the machine's round 1 leaves it round 2.
            var (equid, machine) = Equipment("SHT-P7", ("SHT level", "1", "2", "1", "9"), ("SHT hose", "2", "2", "1", "9"));
            // Equipment returns only the items of the first report type, so the hose's id is
            // looked up here.
            string hose = Lookup("inspectid", "InspectionItem", "equid=" + equid + "|report_type=2").Single();
            Assert.Equal("", Save("Machine_check_sheet", machine[0], "1"));
            Send("Machine_check_sheet", "SHT first", "SHT-P7", machine);
            Assert.Equal("", Save("Condition_check_sheet", hose, "5"));
            Assert.Equal("", Save("Machine_check_sheet", machine[0], "2"));
            Send("Machine_check_sheet", "SHT second", "SHT-P7", machine);
            // Deleting machine round 1 renumbers the machine's second round to 1 (next assert).
            // The condition rounds keep their numbers: total 2, with the hose draft still in round
            // 2.
            Assert.Equal("", Call("checkinput/Machine_check_sheet.aspx/deleteinput", new { equid, report_type = "1", round_input = "1" }));
            Assert.Equal(new[] { machine[0] + "=2 SHT second" }, Round("Machine_check_sheet", "1", 1, equid));
            Assert.Equal("2", Total("Condition_check_sheet", equid, "2"));
            Assert.Equal(new[] { hose + "=5" }, Round("Condition_check_sheet", "2", 2, equid));
        }

        [Fact]
        public void AnEntryOrSendThatFailsIsReportedAndAnItemNamedWithAnApostropheIsSaved()
        {
            foreach (string sheet in Sheets)
            {
                // An entry without its photo field, a send without its photo field.
                Assert.Equal(HttpStatusCode.InternalServerError, browser.Json("checkinput/" + sheet + "_check_sheet.aspx/savedetail", JsonSerializer.Serialize(new { parahd = B64("1", "5", "SHTuser", "", "D", "LOT1") })).Item1);
                Assert.Equal(HttpStatusCode.InternalServerError, browser.Json("checkinput/" + sheet + "_check_sheet.aspx/saveall", JsonSerializer.Serialize(new { parahd = B64("1", "SHT notice", "SHTuser") })).Item1);
            }
            // The apostrophe in the item name must not stop the save, checked on two sheets with
            // report type 3.
            var (gauge, gauges) = Equipment("SHT-P10", ("SHT operator's gauge", "3", "2", "1", "9"));
            Assert.Equal("", Save("Accumulation_check_sheet", gauges[0], "4"));
            Assert.Equal(new[] { gauges[0] + "=4" }, Round("Accumulation_check_sheet", "3", 1, gauge));
            var (tool, tools) = Equipment("SHT-P11", ("SHT tool's tip", "3", "2", "1", "9"));
            Assert.Equal("", Save("Tooling_check_sheet", tools[0], "4"));
            Assert.Equal(new[] { tools[0] + "=4" }, Round("Tooling_check_sheet", "3", 1, tool));
        }

        [Fact]
        public void TorqueAndToolingListTheItemsOfTheModelAndToolingNarrowsThemByTool()
        {
            var (equid, items) = Equipment("SHT-P5", ("SHT bolt torque", "7", "2", "10", "20"));
            // Torque lists items by model and report type, not by equipment. The equality holds
            // because no other test of this class makes a type-7 item on this model.
            string xml = Call("checkinput/Torque_check_sheet.aspx/getinspectiondetail", new { report_type = "7", modelno = Model, currentpage = "1" });
            Assert.Equal(items, Col(xml, "inspectid"));
            // 25 lies above the max of 20, but a value item (input type 2) stores the value
            // itself.
            Assert.Equal("", Save("Torque_check_sheet", items[0], "25"));
            Assert.Equal(new[] { items[0] + "=25" }, Round("Torque_check_sheet", "7", 1, equid));

            var (_, tools) = Equipment("SHT-P6", ("SHT drill", "6", "1", "1", "5"));
            // An empty toolname lists every tool item of the model; a name that matches none lists
            // nothing.
            Assert.Equal(tools, Col(Call("checkinput/Tooling_check_sheet.aspx/getinspectiondetail", new { report_type = "6", modelno = Model, currentpage = "1", toolname = "" }), "inspectid"));
            Assert.Empty(Col(Call("checkinput/Tooling_check_sheet.aspx/getinspectiondetail", new { report_type = "6", modelno = Model, currentpage = "1", toolname = "no such tool" }), "inspectid"));
        }

        [Fact]
        public void BackButtonsGoToTheConditionCheckAndFromTheChartToItsSheet()
        {
            var b = new Browser();
            foreach (string sheet in new[] { "Machine_check_sheet", "Accumulation_check_sheet", "Jig_check_sheet", "Tooling_check_sheet" })
            {
                // Only para is carried into the redirect; equid and report_type are dropped.
                string url = "checkinput/" + sheet + "?para=SHTX&equid=1&report_type=1";
                b.Get(url);
                b.Post(url, ("ctl00$MainContent$btnback", "Back"));
                Assert.Equal(HttpStatusCode.Found, b.Last.StatusCode);
                Assert.Equal("/checkinput/Condition_check?para=SHTX", b.Last.Headers.Location.OriginalString);
            }
            // para_fil is sent encoded as %7C and comes back in the Location with a literal '|';
            // point and nvalue are dropped.
            string chart = "checkinput/Controlchart_show_sheet?para=SHTX&para_fil=1%7C4&point=8&nvalue=5";
            b.Get(chart);
            b.Post(chart, ("ctl00$MainContent$btnback", "Back"));
            Assert.Equal("/checkinput/Controlchart_check_sheet?para=SHTX&para_fil=1|4", b.Last.Headers.Location.OriginalString);
        }
    }
}
