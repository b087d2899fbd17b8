/*
 * Tests the inspection-item settings pages, the report pages and the photo upload pages through
 * their page methods and HTML. Equipment makes a separate line and machine for each tag, so lists
 * filtered by that line return only the calling test's rows. SaveItem builds the positional field
 * list for a machine or X-R item, and Items reads the list back. Report parses a report page's
 * parameter text and table rows. Each test gets its own Browser, because xUnit creates a new class
 * instance for every test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // The inspection items of an equipment and their edit pages, the reports, and the photo pages.
    [Collection("site")]
    public class ItemsReportsTests
    {
        private readonly Browser web = new Browser();

        private string Call(string url, object args) => web.Call(url, args);


        /// <summary>
        /// The leading '*' makes where a condition. Single requires exactly one matching row, so
        /// each tag's names must be unique.
        /// </summary>
        private string Pick(string colid, string colname, string tbl, string where) =>
            Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "10", filter = "*" + where })).Single()["ValueID"];

        // A line ITLAMP<tag> / IT Line <tag> / ITMODEL<tag> / IT-PN-<tag> with the machine IT Press <tag>, made through
        // RegisterLine and RegisterMachine; returns its linegroupid and machineid.
        private (string line, string machine) Equipment(string tag)
        {
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64("ITLAMP" + tag, "IT Line " + tag, "ITMODEL" + tag, "IT-PN-" + tag, "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64("ITLAMP" + tag, "IT Line " + tag, "ITMODEL" + tag, "IT-PN-" + tag, "IT Press " + tag, "admin", "") }));
            // The line is found by its lamp and the machine by its name; both ids feed SaveItem
            // and Items.
            return (Pick("linegroupid", "model", "LineGroupMaster", $"lamp=ITLAMP{tag}"), Pick("machineid", "machinename", "MachineMaster", $"machinename=IT Press {tag}"));
        }

        // Machine_inspection_item_edit.save's 21 fields (X-R: the first 20, to save_xr_chart); daily, or weekly (frequency type 2) on day.
        private string SaveItem((string line, string machine) eq, string tag, string name, string inputType = "2", string id = "", string reportType = "1", bool xr = false, string day = "")
        {
            // Twenty positional fields: min "4" and max "6.5" at 15 and 14, the item id at 17
            // (empty creates, an existing id updates), and the weekday at 18.
            var f = new List<string> { eq.line, eq.machine, "IT-PN-" + tag, name, "admin", "IT Operator", "", "1/D", "look at it", inputType, "Value", "", "bar", "", "6.5", "4", "admin", id, "", "" };
            // A weekly item switches the frequency type to "2" and the frequency to "1/W", and
            // names its day.
            if (day != "")
                (f[6], f[7], f[18]) = ("2", "1/W", day);
            // Only machine items take the report type as a 21st field; X-R items are saved with
            // the first 20.
            if (!xr)
                f.Add(reportType);
            return xr ? Call("setting/XR_inspection_item_edit.aspx/save_xr_chart", new { parahd = B64(f.ToArray()) })
                      : Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(f.ToArray()) });
        }

        /// <summary>
        /// The xr flag picks the X-R list method. The filter is the last parahd field, and page is
        /// the 1-based page of the list.
        /// </summary>
        private List<Dictionary<string, string>> Items((string line, string machine) eq, string tag, bool xr = false, string filter = "", int page = 1) =>
            Rows(Call("setting/RegisterEquipment_inspection_item.aspx/" + (xr ? "getdata_xr_chart" : "getdata"),
                new { parahd = B64(eq.line, "IT Line " + tag, "IT-PN-" + tag, eq.machine, "IT Press " + tag, filter), currentpage = page.ToString() }));

        [Fact]
        public void MachineItemIsListedEditedAndDeleted()
        {
            var eq = Equipment("I1");
            Assert.Equal("", SaveItem(eq, "I1", "IT Oil level"));
            var row = Items(eq, "I1").Single();
            Assert.Equal("IT Oil level", row["itemname"]);
            Assert.Equal(row["inspectid"], row["itemno"]);
            // min 4 and max 6.5 come back as "4.00-6.50", with two decimals.
            Assert.Equal("4.00-6.50", row["criteriatext"]);
            // A machine item does not appear in the X-R list.
            Assert.Empty(Items(eq, "I1", xr: true));

            var item = Rows(Call("setting/Machine_inspection_item_edit.aspx/getdata", new { value = row["inspectid"] })).Single();
            Assert.Equal(("1/D", "6.50", "1"), (item["frequency"], item["criteriamax"], item["report_type"]));

            // Saving with the existing id updates that item in place, so the list still holds a
            // single row. Input type 1 turns the criteria text into "OK or Not Good".
            Assert.Equal("", SaveItem(eq, "I1", "IT Oil level OK", inputType: "1", id: row["inspectid"], reportType: "3"));
            row = Items(eq, "I1").Single();
            Assert.Equal(("IT Oil level OK", "OK or Not Good"), (row["itemname"], row["criteriatext"]));
            Assert.Equal("3", Rows(Call("setting/Machine_inspection_item_edit.aspx/getdata", new { value = row["inspectid"] })).Single()["report_type"]);

            // The filter matches item names: "IT Pressure" finds nothing and "Oil" finds the one
            // item.
            Assert.Empty(Items(eq, "I1", filter: "IT Pressure"));
            Assert.Single(Items(eq, "I1", filter: "Oil"));

            Assert.Equal("", Call("setting/RegisterEquipment_inspection_item.aspx/DeleteRow", new { inspectionid = row["inspectid"] }));
            Assert.Empty(Items(eq, "I1"));
        }

        [Fact]
        public void XrItemIsListedApartFromTheMachineItemsAndDeleted()
        {
            var eq = Equipment("I2");
            Assert.Equal("", SaveItem(eq, "I2", "IT Diameter", xr: true));
            Assert.Empty(Items(eq, "I2"));
            var row = Items(eq, "I2", xr: true).Single();
            Assert.Equal("IT Diameter", row["itemname"]);
            Assert.Equal(row["inspectid"], row["itemno"]);

            // Passing the id edits the X-R item, and the list still holds one row.
            Assert.Equal("", SaveItem(eq, "I2", "IT Diameter 2", id: row["inspectid"], xr: true));
            Assert.Equal("IT Diameter 2", Rows(Call("setting/XR_inspection_item_edit.aspx/getdata_xr_chart", new { value = row["inspectid"] })).Single()["itemname"]);
            Assert.Single(Items(eq, "I2", xr: true));

            Assert.Equal("", Call("setting/RegisterEquipment_inspection_item.aspx/DeleteRowXR", new { inspectionid = row["inspectid"] }));
            Assert.Empty(Items(eq, "I2", xr: true));
        }

        // A weekly item saved with the frequency type (2) takes the frequency row of its day, made by the first item of that day.
        [Fact]
        public void WeeklyItemsOfADayShareItsFrequencyRow()
        {
            var eq = Equipment("Q1");
            // Saves a weekly item for the day and returns the freqid its list row shows.
            string Freq(string name, string day, bool xr = false)
            {
                Assert.Equal("", SaveItem(eq, "Q1", name, xr: xr, day: day));
                return Items(eq, "Q1", xr).Single(r => r["itemname"] == name)["freqid"];
            }
            // Monday and Wednesday are saved first, so the Tuesday row is not merely the latest
            // one made.
            Freq("IT Monday", "Monday");
            Freq("IT Wednesday", "Wednesday");
            string tuesday = Freq("IT Tuesday", "Tuesday");
            // Later Tuesday items, machine and X-R alike, reuse the freqid made by the first
            // Tuesday item.
            foreach (bool xr in new[] { false, true })
                Assert.Equal(tuesday, Freq("IT Tuesday again " + xr, "Tuesday", xr));
        }

        // A save of too few fields is an error, not an empty answer.
        [Fact]
        public void ItemAndJigSavesOfTooFewFieldsAnswerAnError()
        {
            var eq = Equipment("E1");
            foreach (string url in new[] { "setting/Machine_inspection_item_edit.aspx/save", "setting/XR_inspection_item_edit.aspx/save_xr_chart" })
                Assert.Equal(HttpStatusCode.InternalServerError, web.Json(url, JsonSerializer.Serialize(new { parahd = B64(eq.line, eq.machine, "IT-PN-E1", "IT item E1") })).Item1);
            Assert.Equal(HttpStatusCode.InternalServerError, web.Json("setting/Jig_inspection_item_edit.aspx/save", JsonSerializer.Serialize(new { parahd = B64("IT jig E1", "IT-SN-E1", "2030/1/31") })).Item1);
        }

        [Fact]
        public void ItemsAreListedTenToAPage()
        {
            var eq = Equipment("I3");
            // Eleven items: page 1 holds ten and page 2 the rest. Eleven distinct names across
            // both pages show the pages do not overlap.
            for (int i = 1; i <= 11; i++)
                Assert.Equal("", SaveItem(eq, "I3", "IT item " + i));
            var first = Items(eq, "I3");
            Assert.Equal(10, first.Count);
            Assert.Equal(11, first.Concat(Items(eq, "I3", page: 2)).Select(r => r["itemname"]).Distinct().Count());
        }

        [Fact]
        public void ItemPagesButtonsGoToTheEditPagesAndBack()
        {
            // These pages sit in the master's content area, so their buttons are posted under the
            // ctl00$MainContent$ prefix.
            string Press(string url, string button) => web.Press(url, "ctl00$MainContent$" + button);
            Assert.EndsWith("setting/Machine_inspection_item_edit", Press("setting/RegisterEquipment_inspection_item", "btnaddmachine"));
            Assert.EndsWith("setting/XR_inspection_item_edit", Press("setting/RegisterEquipment_inspection_item", "btnaddxr"));
            Assert.EndsWith("setting/RegisterEquipment", Press("setting/RegisterEquipment_inspection_item", "btnback"));
            Assert.EndsWith("setting/RegisterEquipment_inspection_item", Press("setting/Machine_inspection_item_edit?id=1", "btnback"));
            Assert.EndsWith("setting/RegisterEquipment_inspection_item", Press("setting/XR_inspection_item_edit", "btnback"));
        }

        // The rows of the ReportViewer stand-in's table "dsRpt" and its hdpara parameter.
        private (string para, string[] rows) Report(string url)
        {
            string html = web.Get(url);
            Assert.Equal(HttpStatusCode.OK, web.Last.StatusCode);
            Assert.Contains("data-source=\"dsRpt\"", html);
            // The parameter is the text between the "hdpara: " marker and the next </div>,
            // HTML-decoded.
            string para = WebUtility.HtmlDecode(html.Split("<div class=\"report-parameter\">hdpara: ")[1].Split("</div>")[0]);
            // Splitting on "<tr>" and skipping two drops the text before the first row and the
            // first row itself; each remaining piece is one row's markup.
            return (para, html.Split("<tr>").Skip(2).Select(WebUtility.HtmlDecode).ToArray());
        }

        [Fact]
        public void MasterDataReportsShowTheRowsOfTheirTables()
        {
            var eq = Equipment("R1");
            // An approver user and an operator registration on the R1 line give the operator
            // report a row to show.
            Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = "itappr1", password = "x", repassword = "x", name = "IT", surname = "Approver", position = "Leader",
                email = "itappr1@localhost", code = "ITAPPR1", useridcreate = "admin", type = "0", admintype = "N" }));
            Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64("1", "1", eq.line, "IT Line R1", "IT-PN-R1", "ITAPPR1", "IT Approver R1", "1", "Check", "admin", "Leader", "ITMODELR1") }));
            Assert.Equal("", SaveItem(eq, "R1", "IT report item R1"));
            // A second line's item lets the inspection-items report show that it narrows by line.
            Assert.Equal("", SaveItem(Equipment("R2"), "R2", "IT report item R2"));

            Assert.Contains(Report("setting/rptLinegroupCSV?filter=&item=").rows, r => r.Contains("IT Line R1"));
            Assert.Contains(Report("setting/rptMachineCSV?filter=&item=").rows, r => r.Contains("IT Press R1"));
            Assert.Contains(Report("setting/rptOperatorCSV?filter=&item=").rows, r => r.Contains("IT Approver R1"));

            // The '|'-separated item text becomes the labelled parameter asserted below, and the
            // lamp filter keeps only line R1's items.
            var (para, rows) = Report("setting/rptInspectionItemsCSV?filter=" + Uri.EscapeDataString("lamp=ITLAMPR1") + "&item=" + Uri.EscapeDataString("IT Line R1|ITMODELR1"));
            Assert.Equal("  Line nameIT Line R1  ModelITMODELR1", para);
            Assert.Contains(rows, r => r.Contains("IT report item R1"));
            Assert.DoesNotContain(rows, r => r.Contains("IT report item R2"));
        }

        [Fact]
        public void CheckSheetReportShowsTheAdapterRowsOfTheChosenLine()
        {
            var eq = Equipment("C1");
            Assert.Equal("", SaveItem(eq, "C1", "IT sheet 1 item"));
            Assert.Equal("", SaveItem(eq, "C1", "IT sheet 2 item", reportType: "2"));
            Assert.Equal("", SaveItem(eq, "C1", "IT chart item", xr: true));
            Assert.Equal("", SaveItem(Equipment("C2"), "C2", "IT other line item"));

            // Only the two machine items of lamp ITLAMPC1 come back; the X-R item and the other
            // line's item are left out. The item query text is echoed as the parameter.
            var (para, rows) = Report("rptReport?lamp=ITLAMPC1&linename=&model=&partnumber=&type=&xr=&item=" + Uri.EscapeDataString("Lamp ITLAMPC1  Month 2/2026"));
            Assert.Equal("Lamp ITLAMPC1  Month 2/2026", para);
            Assert.Equal(2, rows.Length);
            Assert.All(rows, r => Assert.Contains("<td>ITLAMPC1</td>", r));
            // partnumber with type=1 narrows to the sheet 1 item, and xr=Y switches to the X-R
            // item.
            Assert.Contains("IT sheet 1 item", Assert.Single(Report("rptReport?partnumber=IT-PN-C1&type=1&item=").rows));
            Assert.Contains("IT chart item", Assert.Single(Report("rptReport?partnumber=IT-PN-C1&type=1&xr=Y&item=").rows));
        }

        [Fact]
        public void FourMReportShowsTheChangePointRecordsOfItsFilter()
        {
            var eq = Equipment("F1");
            // The 4M1E save takes seventeen positional fields: the part number second, the change
            // text fourth and the machine id last.
            Assert.Equal("", Call("checkinput/4M1E_input_check.aspx/save", new { parahd = B64("", "IT-PN-F1", "1.1", "IT change F1", "new operator", "admin", "OK", "trained", "", "", "", "admin", "", "L1", "10", "0", eq.machine) }));
            // Dates use the invariant culture, so the yyyy-MM-dd query text does not depend on the
            // machine's settings.
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string[] Rows4M(string query) => Report("rpt4MCSV?" + query + "&item=").rows;

            Assert.Contains("IT change F1", Assert.Single(Rows4M("partnumber=IT-PN-F1")));
            // A range from yesterday to today includes the record just saved.
            Assert.Single(Rows4M($"lamp=ITLAMPF1&linename=IT%20Line%20F1&model=ITMODELF1&datefrom={yesterday}&dateto={today}"));
            Assert.Empty(Rows4M("lamp=ITLAMPX"));
            // A datefrom of tomorrow excludes the record just saved.
            Assert.Empty(Rows4M("partnumber=IT-PN-F1&datefrom=" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void GetweekListsTheWeeksOfTheMonth()
        {
            var weeks = Rows(Call("rptReport_filter.aspx/getweek", new { year = "2026", month = "2" }));
            // Each week row pairs its weektext with a weekid; the asserted four pairs are the
            // weeks listed for the month asked for.
            Assert.Equal(new[] { "1:6", "2:7", "3:8", "4:9" }, weeks.Select(w => w["weektext"] + ":" + w["weekid"]));
        }

        // Posts a photo as the camera pages do; returns the pizinfo cookie.
        private string PostPhoto(string page, byte[] jpeg, params string[] fields)
        {
            // The single "image" form field holds the base64 bytes followed by the extra fields,
            // all joined with '*'.
            var form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("image", string.Join("*", new[] { Convert.ToBase64String(jpeg) }.Concat(fields))) });
            var response = web.Http.PostAsync(page, form).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The page reports the saved file's relative path ("../piz/...") in the pizinfo
            // cookie.
            return web.Cookie("pizinfo");
        }

        private byte[] Fetch(string path) => web.Http.GetByteArrayAsync(path).Result;

        [Fact]
        public void PostedPhotoLandsUnderPizAndPizinfoNamesIt()
        {
            // A small fixed byte array; the test only checks that the same bytes come back.
            byte[] jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0x01, 0xFF, 0xD9 };
            string piz = PostPhoto("saveimage", jpeg, "ITMODELP1", "ITStation", "itline");
            // saveimage files the photo in a folder named after the third field, under the name
            // model_station followed by 8- and 6-digit stamps. Substring(3) drops "../" to fetch
            // the file relative to the site root.
            Assert.Matches(@"^\.\./piz/itline/ITMODELP1_ITStation_\d{8}_\d{6}\.jpg$", piz);
            Assert.Equal(jpeg, Fetch(piz.Substring(3)));

            var eq = Equipment("P1");
            Assert.Equal("", SaveItem(eq, "P1", "ITphoto"));
            var item = Items(eq, "P1").Single();
            // saveimage1 uses the third field (the serial) as the folder and names the file
            // equid_inspectid_itemname with the same stamps.
            piz = PostPhoto("saveimage1", jpeg, item["equid"], item["inspectid"], "IT-SN-P1");
            Assert.Matches($@"^\.\./piz/IT-SN-P1/{item["equid"]}_{item["inspectid"]}_ITphoto_\d{{8}}_\d{{6}}\.jpg$", piz);
            Assert.Equal(jpeg, Fetch(piz.Substring(3)));
        }
    }
}
