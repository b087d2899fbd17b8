/*
 * Each test builds its own line, part and machine through Make, with a distinct tag, so lookups
 * that demand a single row are not confused by other tests' data. Saves go through the check input
 * pages' methods, as their script calls them, on a signed-out shared browser, and are read back
 * through getdata or the lookup popup's calldata. The ids Make resolves are kept in Equipment and
 * passed to small helpers that save or read one item. Only the returned-record test signs in, as
 * the approver who returns the record. The sendrequest tests go on to check the approver's mail,
 * and the X-R test the chart values computed from the readings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Check input, part 1: the scan pages, the machine list and its approval request, the OK/NG and number
    // entries, and the X-R readings with their chart, through the pages' own methods as their script calls them.
    // The data (lines, machines, items, users, approver) comes through the settings pages' methods.
    [Collection("site")]
    public class CheckInputTests
    {
        /// <summary>
        /// Not signed in; every call of this class except the approver's confirmation goes through
        /// it.
        /// </summary>
        private static readonly Browser browser = new Browser();

        private static string Call(string url, object args) => browser.Call(url, args);


        // A line "I1-<tag>" with its part number and one machine, and the machine's items (name, input type, min, max);
        // X-R items (input type "x") are saved through the X-R item edit page, n = 5.
        private class Equipment
        {
            /// <summary>
            /// Line holds the line group id and Machine the machine id, as the calldata lookups
            /// return them.
            /// </summary>
            public string Part, Line, Machine, Equid;
            public Dictionary<string, string> Items = new Dictionary<string, string>();
        }

        private static Equipment Make(string tag, params (string name, string type, string min, string max)[] items)
        {
            // The tag is part of the part, model, line and machine names, so each Make call
            // creates rows of its own.
            var e = new Equipment { Part = "I1-PN-" + tag };
            string model = "I1M-" + tag + " I1G" + tag, machine = "I1 Press " + tag;
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("I1LAMP", "I1LINE-" + tag, model, e.Part, "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("I1LAMP", "I1LINE-" + tag, model, e.Part, machine, "admin", "") }));
            // Single throws unless exactly one row matches the bare filter value, so a tag used
            // twice fails here.
            string Pick(string colid, string colname, string tbl, string filter) => Rows(Call("frmCallData.aspx/calldata",
                new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "10", filter })).Single()["ValueID"];
            e.Line = Pick("linegroupid", "partnumber", "LineGroupMaster", e.Part);
            e.Machine = Pick("machineid", "machinename", "MachineMaster", machine);
            foreach (var (name, type, min, max) in items)
            {
                // X-R items go through the X-R edit page with n = 5; for both kinds the max is
                // passed before the min.
                if (type == "x")
                    Assert.Equal("", Call("setting/XR_inspection_item_edit.aspx/save_xr_chart", new { parahd = B64(e.Line, e.Machine, e.Part, name, "1", "Operator", "1", "1/D",
                        "Measure 5 pieces", "2", "Caliper", "1", "mm", "5", max, min, "admin", "", "", "1") }));
                else
                    Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(e.Line, e.Machine, e.Part, name, "1", "Operator", "1", "1/D",
                        "Look at it", type, "Visual", "1", "MPa", "", max, min, "admin", "", "", "1", "1") }));
            }
            // The machine list of group type 1 gives the equid. When the machine has only X-R
            // items that list is empty, DefaultIfEmpty(null).First yields null, and the X-R list
            // supplies the equid instead.
            e.Equid = Rows(Call("checkinput/Machine_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = e.Part, machineid = "", grouptype = "1" }))
                .Select(r => r["equid"]).DefaultIfEmpty(null).First()
                ?? Rows(Call("checkinput/XR_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = e.Part, machineid = e.Machine })).First()["equid"];
            // The machine list's item rows (Machine_check_sheet's getinspectiondetail) and the X-R list give the items' ids.
            foreach (var r in Rows(Call("checkinput/Machine_check_sheet.aspx/getinspectiondetail", new { equid = e.Equid, report_type = "1", currentpage = "1" }))
                .Concat(Rows(Call("checkinput/XR_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = e.Part, machineid = e.Machine }))))
                e.Items[r["itemname"]] = r["inspectid"];
            return e;
        }

        /// <summary>
        /// Every user gets password "pw" and surname "Test"; getempid then answers "first Test".
        /// </summary>
        private static void User(string code, string first, string email) =>
            Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = code, password = "pw", repassword = "pw", name = first, surname = "Test",
                position = "Inspector", email, code, useridcreate = "admin", type = "0", admintype = "N" }));

        /// <summary>
        /// Single expects the part to have exactly one machine row in the list.
        /// </summary>
        private static string Color(Equipment e) =>
            Rows(Call("checkinput/Machine_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = e.Part, machineid = "", grouptype = "1" })).Single()["item_color"];

        /// <summary>
        /// Every save names the inspector I1-INSP; photo is the last field.
        /// </summary>
        private static string SaveStatus(Equipment e, string item, string status, string notice, string photo) =>
            Call("checkinput/Machine_input_check_status.aspx/save", new { parahd = B64("", e.Equid, e.Items[item], item, "", status, notice, "I1-INSP", photo) });

        private static string SaveNumber(Equipment e, string item, string value) =>
            Call("checkinput/Machine_input_check_number.aspx/save", new { parahd = B64("", e.Equid, e.Items[item], item, "", value, "", "I1-INSP", "") });

        /// <summary>
        /// Single fails when today has no row, or two rows, for the item, so a second save that
        /// added a row would fail here.
        /// </summary>
        private static Dictionary<string, string> Today(Equipment e, string item) =>
            Rows(Call("checkinput/Machine_input_check_status.aspx/getdata", new { parahd = B64(e.Equid, e.Items[item]) })).Single();

        // A column of an InspectionInput row, read through the lookup popup's calldata.
        private static string Column(string inspidid, string column) =>
            Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid = "inspidid", colname = column, tbl = "InspectionInput", currentpage = "1", pagesize = "1000", filter = inspidid }))
                .Single(r => r["ValueID"] == inspidid)["ValueName"];

        [Fact]
        public void TheInspectorAndTheMachineAreFoundByCode()
        {
            User("I1-INSP", "I1Inspector", "i1-insp@localhost");
            var e = Make("scan", ("I1 Scan item", "1", "", ""));
            foreach (var page in new[] { "checkinput/Machine_condition_check.aspx", "checkinput/Condition_check.aspx" })
            {
                // The employee name is the first name and the surname joined by a space.
                Assert.Equal("I1Inspector Test", Rows(Call(page + "/getempid", new { empid = "I1-INSP" })).Single()["empname"]);
                // An unknown code answers with no rows rather than an error.
                Assert.Empty(Rows(Call(page + "/getempid", new { empid = "I1-nobody" })));
                Assert.Equal("I1 Press scan", Rows(Call(page + "/getmachine", new { machineid = e.Machine })).Single()["machinename"]);
                Assert.Empty(Rows(Call(page + "/getmachine", new { machineid = "I1-none" })));
            }
        }

        [Fact]
        public void AMachineWithItemsIsListedForItsPartAndTurnsEnteredAfterASave()
        {
            var e = Make("list", ("I1 List oil", "1", "", ""));
            // One item was made, so the part's total is 1.
            Assert.Equal("1", Rows(Call("checkinput/Machine_check_item.aspx/totalitem", new { partnumber = e.Part, machineid = "", grouptype = "1" })).Single()["totalitem"]);
            // Only group type 1 items were made, so group type 2 lists nothing for this part.
            Assert.Empty(Rows(Call("checkinput/Machine_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = e.Part, machineid = "", grouptype = "2" })));
            Assert.Equal("#E3BC08", Color(e));
            Assert.Equal("", SaveStatus(e, "I1 List oil", "OK", "", ""));
            Assert.Equal("#77A9F9", Color(e));
        }

        [Fact]
        public void SavingTheSameItemTwiceUpdatesItAndKeepsTheLastPhoto()
        {
            var e = Make("twice", ("I1 Oil level", "1", "", ""));
            Assert.Equal("", SaveStatus(e, "I1 Oil level", "OK", "fine", "../piz//i1.jpg"));
            var first = Today(e, "I1 Oil level");
            // The second save sends an empty photo.
            Assert.Equal("", SaveStatus(e, "I1 Oil level", "NG", "low", ""));
            var second = Today(e, "I1 Oil level");
            // The same inspidid means the second save updated today's row instead of adding one.
            // Status and notice are replaced, while the empty photo leaves the first photo path in
            // place.
            Assert.Equal(first["inspidid"], second["inspidid"]);
            Assert.Equal(("NG", "low", "../piz//i1.jpg"), (second["resultstatus"], second["notice"], second["insp_piz"]));
        }

        [Fact]
        public void ANumberIsStoredAsTheValueAndAnythingElseAsTheStatus()
        {
            // Both items are number entries (type 2); only the first has limits, 4.5 and 5.5.
            var e = Make("number", ("I1 Pressure", "2", "4.5", "5.5"), ("I1 Note", "2", "", ""));
            var detail = Rows(Call("checkinput/Machine_input_check_number.aspx/getinspectiondetail", new { equid = e.Equid, inspectionid = e.Items["I1 Pressure"] })).Single();
            // The limits come back with two decimals: 4.5 gives "4.50".
            Assert.Equal(("4.50", "5.50", "2"), (detail["criteriamin"], detail["criteriamax"], detail["input_type"]));
            // 6.1 is above the max yet saves with "" and is stored as entered.
            Assert.Equal("", SaveNumber(e, "I1 Pressure", "6.1"));
            Assert.Equal("6.1", Today(e, "I1 Pressure")["resultvalue"]);
            Assert.Equal("", SaveNumber(e, "I1 Note", "NG"));
            var note = Today(e, "I1 Note");
            Assert.Equal("NG", note["resultstatus"]);
            // A non-number entry goes to resultstatus, and the row has no resultvalue at all.
            Assert.False(note.ContainsKey("resultvalue"));
        }

        [Fact]
        public void StatusAndNumberEntriesSavedAtTheSameMomentAreEachKept()
        {
            var pairs = Enumerable.Range(1, 5).Select(i => ("I1 Race oil " + i, "I1 Race gauge " + i)).ToArray();
            // Each pair is a status item and a number item with limits 1 to 9, all on one machine.
            var e = Make("race", pairs.SelectMany(p => new[] { (p.Item1, "1", "", ""), (p.Item2, "2", "1", "9") }).ToArray());
            // The two pages of the machine check, each on its own connection, as two inspectors' handhelds.
            foreach (var (oil, gauge) in pairs)
                System.Threading.Tasks.Task.WaitAll(
                    System.Threading.Tasks.Task.Run(() => new Browser().Call("checkinput/Machine_input_check_status.aspx/save", new { parahd = B64("", e.Equid, e.Items[oil], oil, "", "OK", "", "I1-INSP", "") })),
                    System.Threading.Tasks.Task.Run(() => new Browser().Call("checkinput/Machine_input_check_number.aspx/save", new { parahd = B64("", e.Equid, e.Items[gauge], gauge, "", "5", "", "I1-INSP", "") })));
            // Each item must hold its own result; a save that lost or overwrote the other's row
            // would fail here.
            foreach (var (oil, gauge) in pairs)
                Assert.Equal(("OK", "5"), (Today(e, oil)["resultstatus"], Today(e, gauge)["resultvalue"]));
        }

        [Fact]
        public void XrReadingsSavedAndChartedGiveTheMeanTheRangeAndTheLimitsOfTheTableConstants()
        {
            // Two X-R items on one machine, with limits 9.5–10.5 and 49–51.
            var e = Make("xr", ("I1 Bore", "x", "9.5", "10.5"), ("I1 Shaft", "x", "49", "51"));
            string point = e.Items["I1 Bore"];
            string[][] samples = { new[] { "10.0", "10.2", "9.9", "10.1", "10.3" }, new[] { "9.8", "10.0", "10.4", "10.2", "10.1" } };
            string Check(string equid, string readings) => Call("checkinput/XR_chart_input_check_number.aspx/checkvalue_xrchart",
                new { point, nvalue = "5", xvalue = "0", readtime = "", rvalue = "0", valuepern = readings, pubequid = equid });
            string Chart(string equid) => Call("checkinput/XR_chart_input_check_number.aspx/calxrchart",
                new { point, nvalue = "5", xvalue = "0", readtime = "", rvalue = "0", valuepern = "", pubequid = equid });
            string Get(string type) => Call("checkinput/XR_chart_input_check_number.aspx/get_xrchart_value", new { equid = e.Equid, point, nvalue = "5", type });
            foreach (var s in samples)
            {
                // The saved readings are joined by "*", while checkvalue_xrchart takes them joined
                // by "|".
                Assert.Equal("", Call("checkinput/XR_chart_input_check_number.aspx/save", new { parahd = B64("", e.Equid, point, "I1 Bore", "", string.Join("*", s), "", "I1-INSP", "") }));
                Assert.Equal("Y", Check(e.Equid, string.Join("|", s)));
                Assert.Equal("", Chart(e.Equid));
            }
            // Both samples sum to 50.5 over five readings, so each averages 10.1, which is the
            // stored result.
            Assert.Equal("10.1", Rows(Call("checkinput/XR_chart_input_check_number.aspx/getdata", new { parahd = B64(e.Equid, point) })).Single()["resultvalue"]);
            // Both means are 10.1; the ranges are 10.3−9.9 = 0.4 and 10.4−9.8 = 0.6, averaging
            // 0.5.
            double[] means = samples.Select(s => s.Average(double.Parse)).ToArray(), ranges = samples.Select(s => s.Max(double.Parse) - s.Min(double.Parse)).ToArray();
            // Math.Round rounds to one decimal with midpoints to even, and the invariant culture
            // keeps "." as the separator.
            string R1(double v) => Math.Round(v, 1).ToString(CultureInfo.InvariantCulture);
            string[] x = Get("x").Split('|'), r = Get("r").Split('|');
            // Field 2 holds the first sample's mean and the mean of the means: "10.1,10.1". The
            // range chart holds "0.4,0.5".
            Assert.Equal(R1(means[0]) + "," + R1(means.Average()), x[2]);
            Assert.Equal(R1(ranges[0]) + "," + R1(ranges.Average()), r[2]);
            // Fields 1 and 3, the limits, are still "0,0" here; field 5 is the item's id.
            Assert.Equal(("0,0", "0,0", point), (x[1], x[3], x[5]));
            Assert.Contains("Line : I1LINE-xr", x[4]);

            // This month's limits are read back only through the plant-wide chart (equid "all") that stands in when an
            // equipment has no chart of last month: chart the same samples there and they come back as UCL/LCL.
            foreach (var s in samples)
                Assert.Equal("Y", Check("all", string.Join("|", s)));
            // The plant-wide chart "all" is computed from the same two samples.
            Chart("all");
            double xbar = means.Average(), rbar = ranges.Average();
            x = Get("x").Split('|');
            r = Get("r").Split('|');
            // With x̄ = 10.1 and R̄ = 0.5, and A2 = 0.577 for subgroups of five, the UCL is 10.1 +
            // 0.2885 → "10.4" and the LCL is 10.1 − 0.2885 → "9.8", each given twice.
            Assert.Equal((R1(xbar + 0.577 * rbar) + "," + R1(xbar + 0.577 * rbar), R1(xbar - 0.577 * rbar) + "," + R1(xbar - 0.577 * rbar)), (x[1], x[3]));
            // D4 = 2.114 gives an R UCL of 2.114 × 0.5 = 1.057 → "1.1". D3 is zero for five, so
            // the lower limit is "0,0".
            Assert.Equal((R1(2.114 * rbar) + "," + R1(2.114 * rbar), "0,0"), (r[1], r[3]));

            // A second X-R item of the same machine is charted from its own readings only, not from the first item's.
            point = e.Items["I1 Shaft"];
            // Mean 250/5 = 50 and range 50.2 − 49.8 = 0.4, unaffected by the first item's samples.
            Assert.Equal("Y", Check(e.Equid, "49.9|50.1|50.0|50.2|49.8"));
            Assert.Equal("", Chart(e.Equid));
            Assert.Equal(("50", "0.4"), (Get("x").Split('|')[2], Get("r").Split('|')[2]));
        }

        [Fact]
        public void SendrequestMailsTheDaysWaitingRowsToTheApproverOfThePart()
        {
            User("I1-APPR", "I1Approver", "i1-appr@localhost");
            var e = Make("mail", ("I1 Mail item", "1", "", ""), ("I1 Mail bore", "x", "1", "2"));
            // Makes I1-APPR the level 1 Machine (kind 1) checker of this part; the last field is
            // the model of the line.
            Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64("1", "1", e.Line, "I1LINE-mail", e.Part, "I1-APPR", "I1Approver Test", "1", "Check", "admin", "Inspector", "I1M-mail I1Gmail") }));
            Assert.Equal("", SaveStatus(e, "I1 Mail item", "NG", "I1 mail notice", ""));
            // sendrequest takes only the part number and mails that part's waiting rows to its
            // approver.
            Assert.Equal("", Call("checkinput/Machine_check_item.aspx/sendrequest", new { partnumber = e.Part }));
            // Waits until a mail reaches the approver's address and returns its text.
            string mail = Site.WaitForMail("i1-appr@localhost");
            Assert.Contains("Check sheet document waiting for approval.", mail);
            Assert.Contains("I1 mail notice", mail);
            // The X-R list's request for the same part also answers ""; its mail is not read.
            Assert.Equal("", Call("checkinput/XR_check_item.aspx/sendrequest", new { partnumber = e.Part }));
        }

        [Fact]
        public void AnItemNamedAlikeOnTwoMachinesIsSavedWithItsOwnMachinesPart()
        {
            // One status item, one number item and one X-R item, given the same names on both
            // machines.
            var items = new[] { ("I1 Twin oil", "1", "", ""), ("I1 Twin gauge", "2", "1", "9"), ("I1 Twin bore", "x", "9", "11") };
            Make("twin-a", items);
            var b = Make("twin-b", items);
            Assert.Equal("", SaveStatus(b, "I1 Twin oil", "OK", "", ""));
            Assert.Equal("", SaveNumber(b, "I1 Twin gauge", "5"));
            Assert.Equal("", Call("checkinput/XR_chart_input_check_number.aspx/save", new { parahd = B64("", b.Equid, b.Items["I1 Twin bore"], "I1 Twin bore", "", "10.0*10.2", "", "I1-INSP", "") }));
            string bore = Rows(Call("checkinput/XR_chart_input_check_number.aspx/getdata", new { parahd = B64(b.Equid, b.Items["I1 Twin bore"]) })).Single()["inspidid"];
            // Each record of b, one per input type, carries b's part number, not twin-a's,
            // although the item names match.
            foreach (string id in new[] { Today(b, "I1 Twin oil")["inspidid"], Today(b, "I1 Twin gauge")["inspidid"], bore })
                Assert.Equal(b.Part, Column(id, "partnumber"));
        }

        [Fact]
        public void ARequestForOnePartLeavesAnotherPartsReturnedRecordReturned()
        {
            User("I1-REJ", "I1Returner", "i1-rej@localhost");
            var a = Make("req-a", ("I1 Req oil a", "1", "", ""));
            var b = Make("req-b", ("I1 Req oil b", "1", "", ""));
            // Only part b has an approver, I1-REJ.
            Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64("1", "1", b.Line, "I1LINE-req-b", b.Part, "I1-REJ", "I1Returner Test", "1", "Check", "admin", "Inspector", "I1M-req-b I1Greq-b") }));
            Assert.Equal("", SaveStatus(b, "I1 Req oil b", "NG", "I1 req notice", ""));
            string id = Today(b, "I1 Req oil b")["inspidid"];
            var approver = Browser.Login("I1-REJ", "pw");
            // Confirm signs as I1-REJ; status "N" returns the record and "Y" confirms it.
            string Confirm(string status) => approver.Call("approve/ConfirmMessage.aspx/saveconfirm", new { id, status, notice = "I1 returned", userid = "I1-REJ", insp_type = "1" });
            Assert.Equal("", Confirm("N"));
            // Returning a record sets its insp_status to "R".
            Assert.Equal("R", Column(id, "insp_status"));
            Assert.Equal("", Call("checkinput/Machine_check_item.aspx/sendrequest", new { partnumber = a.Part }));
            // A request for part a leaves part b's returned record at "R".
            Assert.Equal("R", Column(id, "insp_status"));
            // Confirmed after all: ConfirmMessage mails the maker of any record still refused, which later tests' rejections must not reach.
            Assert.Equal("", Confirm("Y"));
        }

        [Fact]
        public void ASaveThatFailsAnswersAnErrorInsteadOfSuccess()
        {
            // A request without the page's fields, and an n that is no number: the failure reaches the page (callpage shows a 500).
            foreach (string url in new[] { "checkinput/Machine_input_check_status.aspx/save", "checkinput/Machine_input_check_number.aspx/save" })
                Assert.Equal(HttpStatusCode.InternalServerError, browser.Json(url, JsonSerializer.Serialize(new { parahd = B64("", "1") })).Item1);
            // nvalue "n" is no number, so computing the chart fails with a 500.
            Assert.Equal(HttpStatusCode.InternalServerError, browser.Json("checkinput/XR_chart_input_check_number.aspx/calxrchart", JsonSerializer.Serialize(
                new { point = "1", nvalue = "n", xvalue = "0", readtime = "", rvalue = "0", valuepern = "1|2", pubequid = "1" })).Item1);
        }

        [Fact]
        public void TheButtonsGoWhereTheCodeSends()
        {
            // A fresh browser, so these presses share no cookies with the other tests.
            var b = new Browser();
            string Press(string url, string button) => b.Press(url, "ctl00$MainContent$" + button);
            Assert.Equal("/checkinput/Machine_check_item", Press("checkinput/Machine_condition_check", "btninspection"));
            Assert.Equal("/Mainmenu", Press("checkinput/Machine_condition_check", "btnback"));
            Assert.Equal("/checkinput/Machine_check_item", Press("checkinput/Condition_check", "btninspection"));
            Assert.Equal("/Mainmenu", Press("checkinput/Condition_check", "btnback"));
            // The back button keeps the para query string on the page it returns to.
            Assert.Equal("/checkinput/Condition_check?para=I1P", Press("checkinput/Machine_check_item?para=I1P", "btnback"));
            // The request-approval button of the number entry page goes back to the machine list.
            Assert.Equal("/checkinput/Machine_check_item", Press("checkinput/Machine_input_check_number?equid=1&inspectid=1", "btnrequestapprove"));
            Assert.Equal("/checkinput/XR_check_item", Press("checkinput/XR_chart", "btninspection"));
            Assert.Equal("/CheckItemSelect", Press("checkinput/XR_chart", "btnback"));
            // The X-R list's back button goes to CheckItemSelect and keeps para.
            Assert.Equal("/CheckItemSelect?para=I1P", Press("checkinput/XR_check_item?para=I1P", "btnback"));
            Assert.Equal("/checkinput/XR_check_item", Press("checkinput/XR_chart_input_check_number?equid=1&inspectid=1", "btnrequestapprove"));
        }
    }
}
