/*
 * Runs the night site's round check sheets through one theory, one case per sheet page and report
 * type. Each case registers its own machine and number item on a shared line. It saves an
 * out-of-range answer, then an in-range one, and checks that round 1 holds one entry. It then
 * checks that saveall sends that entry with its notice and that the next save opens round 2.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // The round check sheets after midnight (the night start, its clock at 03:00): an entry belongs to the shift that
    // began at 08:00 the day before, so it is found again, updated, counted and sent. Data: line NSHLAMP / "NSHMODEL NSH",
    // one equipment per sheet with one number item (1 to 9), made through the settings pages' page methods.
    [Collection("night")]
    public class NightRoundsTests
    {
        private static readonly Browser browser = new Browser(NightSite.Root);
        /// <summary>
        /// The line is registered on first use, and its id is reused by every theory case, since
        /// saving the same lamp and model again would only change that line.
        /// </summary>
        private static readonly Lazy<string> line = new Lazy<string>(() =>
        {
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("NSHLAMP", "NSH line", "NSHMODEL NSH", "NSH-P0", "admin", "") }));
            return Lookup("linegroupid", "LineGroupMaster", "lamp=NSHLAMP").Single();
        });

        private static string Call(string url, object args) => browser.Call(url, args);

        /// <summary>
        /// Takes the text of every element named col, in order, one per returned row; the
        /// non-greedy match keeps neighbouring rows apart, and values are not XML-unescaped.
        /// </summary>
        private static string[] Col(string xml, string col) => Regex.Matches(xml, "<" + col + ">(.*?)</" + col + ">").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// A filter starting with "*" passes a column=value condition such as "equid=..."; ValueID
        /// carries the requested column.
        /// </summary>
        private static string[] Lookup(string col, string table, string where) =>
            Col(Call("frmCallData.aspx/calldata", new { ctl = "", colid = col, colname = col, tbl = table, currentpage = "1", pagesize = "50", filter = "*" + where }), "ValueID");

        /// <summary>
        /// shown is the status expected back after answer 4; for the control-chart sheet it is "OK"
        /// rather than the number.
        /// </summary>
        [Theory]
        [InlineData("Accumulation_check_sheet", "3", "4")]
        [InlineData("Condition_check_sheet", "2", "4")]
        [InlineData("Controlchart_check_sheet", "4", "OK")]
        [InlineData("Dummy_check_sheet", "5", "4")]
        [InlineData("Machine_check_sheet", "1", "4")]
        [InlineData("Tooling_check_sheet", "6", "4")]
        [InlineData("Torque_check_sheet", "7", "4")]
        [InlineData("Jig_check_sheet", "8", "4")]
        public void AnEntryAfterMidnightIsUpdatedCountedAndSentInTheNightShift(string sheet, string rt, string shown)
        {
            // The part number varies with the report type, so each case gets its own machine,
            // equipment and item.
            string part = "NSH-P" + rt, lg = line.Value, url = "checkinput/" + sheet + ".aspx/";
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("NSHLAMP", "NSH line", "NSHMODEL NSH", part, "NSH machine", "admin", "") }));
            string equid = Lookup("equid", "EquipmentList", "partnumber=" + part).Single();
            // Of the 21 item fields, only twelve are filled: line group, machine, part and item
            // name first, the report type last, and the range 9 and 1 in fields 14 and 15.
            var f = Enumerable.Repeat("", 21).ToArray();
            (f[0], f[1], f[2], f[3], f[6], f[7], f[8], f[9], f[14], f[15], f[16], f[20]) =
                (lg, Lookup("machineid", "EquipmentList", "equid=" + equid).Single(), part, "NSH item", "1", "1/D", "check", "2", "9", "1", "admin", rt);
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(f) }));
            string item = Lookup("inspectid", "InspectionItem", "equid=" + equid).Single();
            string[] Round(int round) => Col(Call(url + "getresultdatainput", new { user = "NSHuser", input_round = round.ToString(), report_type = rt, equid }), "resultstatus");
            string Save(string answer) => Call(url + "savedetail", new { parahd = B64(item, answer, "NSHuser", "", "N", "LOT1", "") });

            // "12" lies outside 1 to 9; the save of "4" must replace it, leaving one entry in
            // round 1 and a total of 1.
            Assert.Equal("", Save("12"));
            Assert.Equal("", Save("4"));   // the night's draft of the item is updated
            Assert.Equal(new[] { shown }, Round(1));
            Assert.Equal("1", Call(url + "gettotalinput", new { equid, report_type = rt }));

            // Sends round 1 with notice "NSH night", which is then read back on that round.
            Assert.Equal("", Call(url + "saveall", new { parahd = B64(item, "NSH night", "NSHuser", "") }));
            Assert.Equal(new[] { "NSH night" }, Col(Call(url + "getresultdatainput", new { user = "NSHuser", input_round = "1", report_type = rt, equid }), "notice"));
            Assert.Equal("", Save("5"));   // round 1 was sent: the next entry starts round 2
            Assert.Equal("2", Call(url + "gettotalinput", new { equid, report_type = rt }));
        }
    }
}
