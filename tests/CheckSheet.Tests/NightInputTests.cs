/*
 * Drives the night site's check-input page methods as inspectors would after midnight, and asserts
 * that a repeated save replaces the shift's earlier entry instead of adding a second one. Each
 * test builds its own line and machine through the settings page methods, using a distinct tag. It
 * then saves inspection items, enters values twice and reads them back through getdata or the
 * lookup popup's calldata. All tests share one static Browser. The "night" collection keeps them
 * from running in parallel with other classes of that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Check input in the night shift (the night start, its clock at 03:00): what is entered after midnight belongs to
    // the shift that began at 08:00 the day before, so a second save updates it and the request or final save reaches it.
    [Collection("night")]
    public class NightInputTests
    {
        /// <summary>
        /// Created once for the class; every helper calls through it, so whatever session state it
        /// holds is shared by all tests here.
        /// </summary>
        private static readonly Browser browser = new Browser(NightSite.Root);
        /// <summary>
        /// The shift date as the change-point reference number spells it: the day before
        /// NightSite.Today, in yyyy-MM-dd form, because entries after midnight belong to the shift
        /// that began the previous morning.
        /// </summary>
        private static string Shift => NightSite.Today.AddDays(-1).ToString("yyyy-MM-dd");

        private static string Call(string url, object args) => browser.Call(url, args);

        /// <summary>
        /// Looks up one master row through calldata, filtering on the given text; Single fails the
        /// test when no row or several rows match, which is why every test puts its own tag in
        /// names.
        /// </summary>
        private static Dictionary<string, string> Pick(string colid, string colname, string tbl, string filter) =>
            Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "100", filter })).Single();

        // "itemno=column" of the InspectionInput rows of an item number.
        private static string[] Input(string itemno, string column) =>
            Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid = "itemno", colname = column, tbl = "InspectionInput", currentpage = "1", pagesize = "100", filter = itemno }))
                .Select(r => r["ValueID"] + "=" + r["ValueName"]).Where(s => s.StartsWith(itemno + "=")).ToArray();

        // A line NILINE-<tag> (part NI-PN-<tag>, model "NIM-<tag> NIG<tag>") with one machine: (linegroupid, machineid).
        private static (string, string) Line(string tag)
        {
            // For tag "m" the model is "NIM-m NIGm" and the part "NI-PN-m"; the tests later repeat
            // these strings literally, so they must stay in step with this method.
            string model = "NIM-" + tag + " NIG" + tag, part = "NI-PN-" + tag;
            // An empty answer means success; the machine is then saved with the same lamp, line,
            // model and part so it joins this line.
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("NILAMP", "NILINE-" + tag, model, part, "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("NILAMP", "NILINE-" + tag, model, part, "NI Press " + tag, "admin", "") }));
            // The save answers carry no ids, so the ids are read back by part number and by
            // machine name.
            return (Pick("linegroupid", "partnumber", "LineGroupMaster", part)["ValueID"], Pick("machineid", "machinename", "MachineMaster", "NI Press " + tag)["ValueID"]);
        }

        [Fact]
        public void MachineEntriesAfterMidnightAreUpdatedAndShownAsEntered()
        {
            var (line, machine) = Line("m");
            // Three items on one machine: status item "NI oil", number item "NI gauge" and
            // XR-chart item "NI bore"; later saves address them by name through the items map.
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(line, machine, "NI-PN-m", "NI oil", "1", "Operator", "1", "1/D",
                "Look at it", "1", "Visual", "1", "", "", "", "", "admin", "", "", "1", "1") }));
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(line, machine, "NI-PN-m", "NI gauge", "1", "Operator", "1", "1/D",
                "Read it", "2", "Visual", "1", "MPa", "", "9", "1", "admin", "", "", "1", "1") }));
            Assert.Equal("", Call("setting/XR_inspection_item_edit.aspx/save_xr_chart", new { parahd = B64(line, machine, "NI-PN-m", "NI bore", "1", "Operator", "1", "1/D",
                "Measure", "2", "Caliper", "1", "mm", "2", "11", "9", "admin", "", "", "1") }));
            // Reads the colour of the part's one check-item row; it is called before and after
            // input, so the change shows that the entries were found for the current shift.
            string Color() => Rows(Call("checkinput/Machine_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = "NI-PN-m", machineid = "", grouptype = "1" })).Single()["item_color"];
            Assert.Equal("#E3BC08", Color());
            string equid = Rows(Call("checkinput/Machine_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = "NI-PN-m", machineid = "", grouptype = "1" })).Single()["equid"];
            // Maps item name to inspectid, gathered from the machine sheet's detail and the XR
            // item list; a name found in both keeps the later value.
            var items = new Dictionary<string, string>();
            foreach (var r in Rows(Call("checkinput/Machine_check_sheet.aspx/getinspectiondetail", new { equid, report_type = "1", currentpage = "1" }))
                .Concat(Rows(Call("checkinput/XR_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = "NI-PN-m", machineid = machine }))))
                items[r["itemname"]] = r["inspectid"];
            // Reads an item's saved entry; Single fails if a second save added a row instead of
            // updating the first.
            Dictionary<string, string> Entered(string page, string item) => Rows(Call("checkinput/" + page + ".aspx/getdata", new { parahd = B64(equid, items[item]) })).Single();

            // OK and then NG for the same item in the same shift; only the second may remain.
            foreach (var (status, notice) in new[] { ("OK", "NI fine"), ("NG", "NI low") })
                Assert.Equal("", Call("checkinput/Machine_input_check_status.aspx/save", new { parahd = B64("", equid, items["NI oil"], "NI oil", "", status, notice, "NI-INSP", "") }));
            Assert.Equal(("NG", "NI low"), (Entered("Machine_input_check_status", "NI oil")["resultstatus"], Entered("Machine_input_check_status", "NI oil")["notice"]));
            foreach (string value in new[] { "5", "6" })
                Assert.Equal("", Call("checkinput/Machine_input_check_number.aspx/save", new { parahd = B64("", equid, items["NI gauge"], "NI gauge", "", value, "", "NI-INSP", "") }));
            // The number item is read back through the status page's getdata, and it must hold the
            // later 6 alone.
            Assert.Equal("6", Entered("Machine_input_check_status", "NI gauge")["resultvalue"]);
            // Each save carries two readings joined by "*".
            foreach (string readings in new[] { "10.0*10.2", "10.4*10.6" })
                Assert.Equal("", Call("checkinput/XR_chart_input_check_number.aspx/save", new { parahd = B64("", equid, items["NI bore"], "NI bore", "", readings, "", "NI-INSP", "") }));
            // 10.5 is the mean of the second pair alone, (10.4 + 10.6) / 2; had the first pair
            // been kept as well, the mean of all four readings would be 10.3.
            Assert.Equal("10.5", Entered("XR_chart_input_check_number", "NI bore")["resultvalue"]);

            Assert.Equal("#77A9F9", Color());
            // The XR item's row must change colour the same way as the machine item's row.
            Assert.Equal("#77A9F9", Rows(Call("checkinput/XR_check_item.aspx/getItem", new { currentpage = "1", filterstring = "", partnumber = "NI-PN-m", machineid = machine })).Single()["item_color"]);
        }

        [Fact]
        public void AJigCheckAfterMidnightIsUpdatedAndItsRequestReachesIt()
        {
            var (line, _) = Line("j");
            // The jig check is addressed by part, serial "NIS1" and tool "NITOOL", not by ids.
            Assert.Equal("", Call("setting/Jig_inspection_item_edit.aspx/save", new { parahd = B64("NITOOL", "NIS1", "2027/12/31", "admin", line, "NILINE-j", "NI-PN-j", "NILAMP", "NIM-j NIGj") }));
            Dictionary<string, string> Entered() => Rows(Call("checkinput/Jig_input_check.aspx/getdata", new { parahd = B64("NI-PN-j", "NIS1", "NITOOL") })).Single();
            Assert.Equal("", Call("checkinput/Jig_input_check.aspx/save", new { parahd = B64("", "NI-PN-j", "NIS1", "NITOOL", "", "OK", "", "NIinsp", "") }));
            Assert.Equal("", Call("checkinput/Jig_input_check.aspx/save", new { parahd = B64("", "NI-PN-j", "NIS1", "NITOOL", "", "NG", "NI worn", "NIinsp", "") }));
            Assert.Equal(("NG", "NI worn"), (Entered()["resultstatus"], Entered()["notice"]));
            // saveall sends a new notice and a photo path; the single row read back must carry
            // both, so the request reached the entry made after midnight.
            Assert.Equal("", Call("checkinput/Jig_input_check.aspx/saveall", new { parahd = B64("NI-PN-j", "NIS1", "NITOOL", "NI sent", "../piz/NIS1/a.jpg") }));
            Assert.Equal(("NI sent", "../piz/NIS1/a.jpg"), (Entered()["notice"], Entered()["insp_piz"]));
        }

        [Fact]
        public void ToolItemsAfterMidnightAreUpdatedAndSentForApproval()
        {
            var (line, _) = Line("t");
            Assert.Equal("", Call("setting/Jig_inspection_item_edit.aspx/save", new { parahd = B64("NITOOLT", "NIST", "2027/12/31", "admin", line, "NILINE-t", "NI-PN-t", "NILAMP", "NIM-t NIGt") }));
            // Two detail saves of tool item NIT-1, first OK and then NG; Input must return exactly
            // one "itemno=value" pair, so the second save replaced the first.
            foreach (string status in new[] { "OK", "NG" })
                Assert.Equal("", Call("checkinput/Tool_input_check.aspx/savedetail", new { parahd = B64("", "NI-PN-t", "NIST", "NITOOLT", "NIM-t NIGt", "NIT-1", "NI tool check", status, "NIinsp", "") }));
            Assert.Equal(new[] { "NIT-1=NG" }, Input("NIT-1", "resultstatus"));
            Assert.Equal("", Call("checkinput/Tool_input_check.aspx/save", new { parahd = B64("", "NI-PN-t", "NIST", "NITOOLT", "", "NG", "NI tool notice", "NIinsp", "") }));
            // The notice sent by saveall must land on NIT-1's detail row.
            Assert.Equal("", Call("checkinput/Tool_input_check.aspx/saveall", new { parahd = B64("NI-PN-t", "NIM-t NIGt", "NIinsp", "", "NI tool sent", "") }));
            Assert.Equal(new[] { "NIT-1=NI tool sent" }, Input("NIT-1", "notice"));
        }

        [Fact]
        public void AChangePointAfterMidnightIsUpdatedAndItsRequestReachesIt()
        {
            var (line, machine) = Line("4");
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(line, machine, "NI-PN-4", "NI sub check", "", "", "1", "1/D", "look", "1", "", "", "", "", "", "", "admin", "", "", "", "11") }));
            // The reference number joins "4", lamp, line, model and the previous day's date with
            // dashes; reading with it works only if the entries were filed under the shift's start
            // day.
            string refno = "4-NILAMP-NILINE-4-NIM-4 NIG4-" + Shift;
            // Two detail saves under sub-item NI4A.1; getdata_sub for NI4A must return only the
            // NG.
            foreach (string status in new[] { "OK", "NG" })
                Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/savedetail", new { parahd = B64("", "NI-PN-4", "NIinsp", "", "NIM-4 NIG4", "NI4A.1", "NI sub check", status, "NIinsp", machine) }));
            Assert.Equal(new[] { "NG" }, Rows(Call("checkinput/4M1E_input_check.aspx/getdata_sub", new { parahd = B64("NI-PN-4", "NI4A", refno) })).Select(r => r["resultstatus"]));

            // The change-point save's 17 fields are fixed except result1 and the notice, so the
            // three calls below differ only in those.
            string[] Change(string result1, string notice) => new[] { "", "NI-PN-4", "NI4A", "NI material change", "new supplier", "NIinsp", result1, "checked", "", "", notice, "NIinsp", "", "LOT1", "100", "2", machine };
            Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/save", new { parahd = B64(Change("OK", "NI first")) }));
            Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/save", new { parahd = B64(Change("NG", "NI second")) }));
            // saverequest carries a third notice and must update the same main row, which getdata
            // then returns alone with NG and "NI requested".
            Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/saverequest", new { parahd = B64(Change("NG", "NI requested")) }));
            var main = Rows(Call("checkinput/4M1E_input_check.aspx/getdata", new { parahd = B64("NI-PN-4", "NI4A", refno) })).Single();
            Assert.Equal(("NG", "NI requested"), (main["result1"], main["notice"]));
        }
    }
}
