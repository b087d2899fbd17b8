/*
 * Drives the site's check-input pages through their page methods and asserts on the XML they
 * answer, the mail they send and the redirects their buttons make. Setup goes through the settings
 * pages. Line creates an approver, a line, a machine and the approver's registration, and hands
 * back the new ids. The two Lazy fixtures build the jig parts and the 4M1E part once and share
 * them with every test that reads their Value. Lookup reads columns back through the lookup popup
 * to check what a save stored.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Check input, jig/tool and 4M1E: the jig check saved and sent, the 4M1E change point with its check items
    // and its approval request, and the pages' buttons. Data through the settings pages' own methods.
    [Collection("site")]
    public class JigAnd4M1ETests
    {
        /// <summary>
        /// One Browser shared by every test in the class and by the static fixtures; Call posts
        /// through it.
        /// </summary>
        private static readonly Browser browser = new Browser();
        /// <summary>
        /// Today's local date as yyyy-MM-dd, taken once when the class is first used; it ends Ref4.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        private static string Call(string url, object args) => browser.Call(url, args);


        /// <summary>
        /// Each row of a page method's answer is a Table element under the XML root; an answer with
        /// no rows gives an empty array.
        /// </summary>
        private static XElement[] Rows(string xml)
        {
            return XElement.Parse(xml).Elements("Table").ToArray();
        }

        // Columns no page shows, read through the lookup popup's calldata: "colid=colname" of the rows matching filter.
        private static string[] Lookup(string tbl, string colid, string colname, string filter)
        {
            // Each row becomes ValueID=ValueName, so a machine id 7 on part JGPN4 gives "7=JGPN4";
            // callers split on '=' and take [0] to get the id column.
            return Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "50", filter }))
                .Select(r => (string)r.Element("ValueID") + "=" + (string)r.Element("ValueName")).ToArray();
        }

        // A line with one machine, and a level-1 approver of the part for the inspection type; returns the machine's id.
        private static string Line(string lamp, string line, string model, string pn, string type, string approver)
        {
            // The approver's e-mail is the lower-cased name at the test domain, so JGA31 gets the
            // address the jig test later waits for.
            Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = approver, password = "x", repassword = "x", name = "JG", surname = approver,
                position = "Leader", email = approver.ToLower() + "@jg.test", code = approver, useridcreate = "admin", type = "0", admintype = "N" }));
            Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64(lamp, line, model, pn, "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64(lamp, line, model, pn, "JGMC " + pn, "admin", "") }));
            // The line group is found by part number, and Single fails unless exactly one matches;
            // its id goes into the operator registration and into Line's answer.
            string linegroupid = Lookup("LineGroupMaster", "linegroupid", "partnumber", pn).Single().Split('=')[0];
            // Registers the approver at level 1 on this line group for the inspection type passed
            // in.
            Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64(type, "1", linegroupid, line, pn, approver, approver, "1", "Check", "admin", "Leader", model) }));
            // Returns "machineid|linegroupid"; callers split on '|' to take either half.
            return Lookup("EquipmentList", "machineid", "partnumber", pn).Single().Split('=')[0] + "|" + linegroupid;
        }

        // Part JGPN1: a line, a machine and the jig JGTOOL1 / JGS1 on it, approver JGA3 (jig). Part JGPN2: jig JGTOOL2 / JGS2.
        private static readonly Lazy<bool> Jigs = new Lazy<bool>(() =>
        {
            // Runs once, on the first Jigs.Value; if an Assert in it throws, Lazy keeps that
            // exception and every later Value throws it again, so all jig tests fail together.
            foreach (var n in new[] { "1", "2" })
            {
                // Type "3" with approvers JGA31 and JGA32; only the line group half of Line's
                // answer is needed here.
                string lg = Line("JGLAMP" + n, "JGLINE" + n, "JG JGM" + n, "JGPN" + n, "3", "JGA3" + n).Split('|')[1];
                // Registers the jig's tool name, serial and expiry on that line group; the jig
                // test's getItem check expects these three values back.
                Assert.Equal("", Call("setting/Jig_inspection_item_edit.aspx/save", new { parahd = B64("JGTOOL" + n, "JGS" + n, "2027/12/31", "admin", lg, "JGLINE" + n, "JGPN" + n, "JGLAMP" + n, "JG JGM" + n) }));
            }
            // The value only marks that setup ran; tests assert it to trigger the setup.
            return true;
        });

        // Part JGPN4: a line, a machine with a 4M1E check item (report_type 11) and approver JGA4 (4M1E).
        private static readonly Lazy<string> Machine4 = new Lazy<string>(() =>
        {
            // ids[0] is the machine id and ids[1] the line group id.
            string[] ids = Line("JGLAMP4", "JGLINE4", "JG JGM4", "JGPN4", "4", "JGA4").Split('|');
            // The item is saved with the line group id first and the machine id second; its last
            // field is the report type the comment above names.
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(ids[1], ids[0], "JGPN4", "JG sub check", "", "", "1", "1/D", "look", "1", "", "", "", "", "", "", "admin", "", "", "", "11") }));
            // Change and SubItem send this machine id as their last field, so reading
            // Machine4.Value there builds the part on first use.
            return ids[0];
        });

        private const string Jig = "checkinput/Jig_input_check.aspx/";
        private const string M4 = "checkinput/4M1E_input_check.aspx/";
        /// <summary>
        /// Reference of today's 4M1E sheet: type 4, lamp, line, model and the date, joined by
        /// hyphens; getdata and getdata_sub take it as their third field.
        /// </summary>
        private static readonly string Ref4 = "4-JGLAMP4-JGLINE4-JG JGM4-" + Today;

        private static XElement JigToday(string n)
        {
            // The part, serial and tool must give exactly one row for the day, so a second save
            // has to update that row rather than add another.
            return Rows(Call(Jig + "getdata", new { parahd = B64("JGPN" + n, "JGS" + n, "JGTOOL" + n) })).Single();
        }

        private static string[] Change(string itemno, string itemname, string result1)
        {
            // Change-point fields in the order save and saverequest take them; the test reads the
            // detail, action, lot, order and waste quantity back from these values.
            return new[] { "", "JGPN4", itemno, itemname, "new supplier", "JGinsp", result1, "checked", "", "", "JG notice", "JGinsp", "", "LOT1", "100", "2", Machine4.Value };
        }

        private static string SubItem(string itemno, string status)
        {
            // Saves one check item under a change point with the given status; answers empty on
            // success.
            return Call(M4 + "savedetail", new { parahd = B64("", "JGPN4", "JGinsp", "JG notice", "JG JGM4", itemno, "JG sub check", status, "JGinsp", Machine4.Value) });
        }

        [Fact]
        public void JigCheckIsSavedAndSent()
        {
            Assert.True(Jigs.Value);
            // The pages send the part number; the jig and tool pages list the part's jigs.
            foreach (string page in new[] { Jig, "checkinput/Tool_input_check.aspx/" })
            {
                // Both pages are asked for the part's jigs, and each must list exactly the
                // fixture's one jig as tool, serial and expiry.
                var jigs = Rows(Call(page + "getItem", new { currentpage = "1", filterstring = "JGPN1" }));
                Assert.Equal(new[] { "JGTOOL1 JGS1 2027/12/31" }, jigs.Select(r => r.Element("toolname").Value + " " + r.Element("serial").Value + " " + r.Element("expiredate").Value));
            }

            // An NG with a notice and no photo; JigToday then finds it as the day's row.
            Assert.Equal("", Call(Jig + "save", new { parahd = B64("", "JGPN1", "JGS1", "JGTOOL1", "", "NG", "worn", "JGinsp", "") }));
            var row = JigToday("1");
            Assert.Equal(("NG", "worn"), (row.Element("resultstatus").Value, row.Element("notice").Value));

            // saveall replaces the notice and sets the photo path, and the row's insp_status must
            // then read W.
            Assert.Equal("", Call(Jig + "saveall", new { parahd = B64("JGPN1", "JGS1", "JGTOOL1", "JG sent", "../piz/JGS1/a.jpg") }));
            row = JigToday("1");
            Assert.Equal(("JG sent", "../piz/JGS1/a.jpg"), (row.Element("notice").Value, row.Element("insp_piz").Value));
            Assert.Equal(new[] { "JGS1=W" }, Lookup("InspectionInput", "serialnumber", "insp_status", "JGS1"));
            // The mail reaches JGA31, the level-1 approver the fixture registered for JGPN1, and
            // carries the tool name and the sent notice.
            Assert.Equal("", Call(Jig + "sendmail", new { partnumber = "JGPN1" }));
            string mail = Site.WaitForMail("<jga31@jg.test>");
            Assert.Contains("JGTOOL1", mail);
            Assert.Contains("JG sent", mail);
        }

        [Fact]
        public void SavingAJigAgainUpdatesTheDaysRowAndKeepsTheLastPhoto()
        {
            Assert.True(Jigs.Value);
            // The first save of the day stores OK with a photo path.
            Assert.Equal("", Call(Jig + "save", new { parahd = B64("", "JGPN2", "JGS2", "JGTOOL2", "", "OK", "", "JGinsp", "../piz/JGS2/first.jpg") }));
            // The second save changes result and notice but sends no photo; the row must keep the
            // first save's path.
            Assert.Equal("", Call(Jig + "save", new { parahd = B64("", "JGPN2", "JGS2", "JGTOOL2", "", "NG", "cracked", "JGinsp", "") }));
            var row = JigToday("2");
            Assert.Equal(("NG", "cracked", "../piz/JGS2/first.jpg"), (row.Element("resultstatus").Value, row.Element("notice").Value, row.Element("insp_piz").Value));
        }

        [Fact]
        public void TheToolRequestReachesItsItemsAfterAJigOfThePartWasChecked()
        {
            Assert.True(Jigs.Value);
            // A jig of JGPN2 is checked before the tool request, as the test name requires.
            Assert.Equal("", Call(Jig + "save", new { parahd = B64("", "JGPN2", "JGS2", "JGTOOL2", "", "OK", "", "JGinsp", "") }));
            const string Tool = "checkinput/Tool_input_check.aspx/";
            // A tool check item JGT-1 with NG, then the tool's overall result, then saveall with
            // the notice the item must end up with.
            Assert.Equal("", Call(Tool + "savedetail", new { parahd = B64("", "JGPN2", "JGS2", "JGTOOL2", "JG JGM2", "JGT-1", "JG tool check", "NG", "JGinsp", "") }));
            Assert.Equal("", Call(Tool + "save", new { parahd = B64("", "JGPN2", "JGS2", "JGTOOL2", "", "NG", "JG tool notice", "JGinsp", "") }));
            Assert.Equal("", Call(Tool + "saveall", new { parahd = B64("JGPN2", "JG JGM2", "JGinsp", "", "JG tool sent", "") }));
            // The Where keeps only pairs whose id is JGT-1 before comparing; exactly one must
            // remain, carrying the request's notice.
            Assert.Equal(new[] { "JGT-1=JG tool sent" }, Lookup("InspectionInput", "itemno", "notice", "JGT-1").Where(s => s.StartsWith("JGT-1=")));
        }

        [Fact]
        public void AToolCheckWritesItsOwnRowsBesideTheDaysRoundOfThePartsItemOfTheSameNumber()
        {
            // Part JGPN5: a round-sheet entry (NG, not sent) of a machine item, then a tool check of jig JGTOOL5 with an item of that number.
            string[] ids = Line("JGLAMP5", "JGLINE5", "JG JGM5", "JGPN5", "3", "JGA35").Split('|');
            // The equipment id of the part's machine, used to find its item and to read its round
            // sheet.
            string equid = Lookup("EquipmentList", "equid", "partnumber", "JGPN5").Single().Split('=')[0];
            // A machine item with report type "1", the same type the round sheet is read with
            // below.
            Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(ids[1], ids[0], "JGPN5", "JG oil", "", "", "1", "1/D", "look", "1", "", "", "", "", "", "", "admin", "", "", "", "1") }));
            // item[0] is the item's inspectid and item[1] its item number, which the tool check
            // reuses.
            string[] item = Lookup("InspectionItem", "inspectid", "itemno", "*equid=" + equid).Single().Split('=');
            // A round-sheet result of NG for that item, which is never sent.
            Assert.Equal("", Call("checkinput/Machine_check_sheet.aspx/savedetail", new { parahd = B64(item[0], "NG", "JGinsp", "", "D", "LOT1", "") }));
            Assert.Equal("", Call("setting/Jig_inspection_item_edit.aspx/save", new { parahd = B64("JGTOOL5", "JGS5", "2027/12/31", "admin", ids[1], "JGLINE5", "JGPN5", "JGLAMP5", "JG JGM5") }));

            const string Tool = "checkinput/Tool_input_check.aspx/";
            Assert.Equal("", Call(Tool + "savedetail", new { parahd = B64("", "JGPN5", "JGS5", "JGTOOL5", "JG JGM5", item[1], "JG5 tool check", "OK", "JGinsp", "") }));
            Assert.Equal("", Call(Tool + "save", new { parahd = B64("", "JGPN5", "JGS5", "JGTOOL5", "", "NG", "JG5 tool notice", "JGinsp", "") }));
            Assert.Equal("", Call(Tool + "saveall", new { parahd = B64("JGPN5", "JG JGM5", "JGinsp", "", "JG5 tool sent", "") }));

            // Round 1 of the equipment's round sheet, read as user JGinsp.
            var round = Rows(Call("checkinput/Machine_check_sheet.aspx/getresultdatainput", new { user = "JGinsp", input_round = "1", report_type = "1", equid }));
            // The round keeps its own NG with no notice: casting a missing notice element to
            // string gives null, which concatenates as empty, hence the trailing space.
            Assert.Equal(new[] { item[0] + "=NG " }, round.Select(r => r.Element("inspectid").Value + "=" + r.Element("resultstatus").Value + " " + (string)r.Element("notice")));
            // The round's insp_status stays 0, so the tool request left it alone.
            Assert.Equal(new[] { item[0] + "=0" }, Lookup("InspectionInput", "inspectid", "insp_status", "*inspectid=" + item[0]));
            // The tool item's own row keeps its result (the jig's overall NG goes to the jig's row) and has the request's notice.
            Assert.Equal(new[] { item[1] + "=OK" }, Lookup("InspectionInput", "itemno", "resultstatus", "*toolname=JGTOOL5|itemno=" + item[1]));
            Assert.Equal(new[] { item[1] + "=JG5 tool sent" }, Lookup("InspectionInput", "itemno", "notice", "*toolname=JGTOOL5|itemno=" + item[1]));
        }

        [Fact]
        public void ChangePointIsSavedWithItsCheckItemAndTheRequestMarksItAndMailsTheApprover()
        {
            Assert.Equal("", Call(M4 + "save", new { parahd = B64(Change("JG4A", "JG material change", "OK")) }));
            // Single picks the row whose itemno is JG4A and fails if there is none or more than
            // one.
            var main = Rows(Call(M4 + "getdata", new { parahd = B64("JGPN4", "JG4A", Ref4) })).Single(r => r.Element("itemno").Value == "JG4A");
            // Seven stored columns joined with '|', followed by the insp_status read through
            // Lookup; W is expected straight after save.
            Assert.Equal("JG material change|new supplier|OK|checked|LOT1|100|2|W", string.Join("|", new[] { "itemname", "detailchangepoint", "result1", "action1", "lotno", "orderqty", "wasteqty" }
                .Select(c => main.Element(c).Value)) + "|" + Lookup("InspectionInput", "itemno", "insp_status", "JG4A").First(s => s.StartsWith("JG4A=")).Split('=')[1]);

            Assert.Equal("", SubItem("JG4A.1", "OK"));
            // Filtered to JG4A.1 so that only this test's check item is compared.
            var sub = Rows(Call(M4 + "getdata_sub", new { parahd = B64("JGPN4", "JG4A", Ref4) })).Where(r => r.Element("itemno").Value == "JG4A.1");
            Assert.Equal(new[] { "JG sub check OK" }, sub.Select(r => r.Element("itemname").Value + " " + r.Element("resultstatus").Value));

            // The request resends the same change-point fields as the save.
            Assert.Equal("", Call(M4 + "saverequest", new { parahd = B64(Change("JG4A", "JG material change", "OK")) }));
            // resultvalue 1 on the change point and its items; both carry the machine's equipment, which the mail and the approval pages join on.
            Assert.Equal(new[] { "JG4A.1=1", "JG4A=1" }, Lookup("InspectionInput", "itemno", "resultvalue", "JG4A*equid in EquipmentList.partnumber=JGPN4").OrderBy(s => s));
            // The request mails JGA4, the part's level-1 approver, with the change point's name
            // and its detail.
            string mail = Site.WaitForMail("<jga4@jg.test>");
            Assert.Contains("JG material change", mail);
            Assert.Contains("new supplier", mail);
        }

        [Fact]
        public void SavingACheckItemAgainUpdatesItsRow()
        {
            // Two saves of one check item: the second save's NG must replace the first save's OK
            // and leave a single row.
            Assert.Equal("", SubItem("JG4B.1", "OK"));
            Assert.Equal("", SubItem("JG4B.1", "NG"));
            var sub = Rows(Call(M4 + "getdata_sub", new { parahd = B64("JGPN4", "JG4B", Ref4) })).Where(r => r.Element("itemno").Value == "JG4B.1");
            Assert.Equal(new[] { "NG" }, sub.Select(r => r.Element("resultstatus").Value));
        }

        [Fact]
        public void AChangePointSaveThatFailsAnswersAnErrorInsteadOfSuccess()
        {
            // A request without the page's fields: the save, the check item and the request each fail, and say so.
            foreach (string method in new[] { "savedetail", "save", "saverequest" })
                Assert.Equal(HttpStatusCode.InternalServerError, browser.Json(M4 + method, JsonSerializer.Serialize(new { parahd = B64("", "JGPN4") })).Item1);
        }

        // Presses a button of the page at url (with the page's hidden fields and extra form fields); returns where it redirects.
        private static string Press(string url, string button, params (string, string)[] fields) => new Browser().Press(url, button, fields);

        [Fact]
        public void ButtonsLeadToThePagesTheCodeNames()
        {
            // Each assert posts the named button on the source page and expects this redirect;
            // para is carried along wherever the source page has it.
            Assert.Equal("/checkinput/Tool_input_check?para=JG", Press("CheckItemSelect?para=JG", "btnjcc"));
            Assert.Equal("/CheckItemSelect?para=JG", Press("checkinput/Tool_input_check?para=JG", "ctl00$MainContent$btnback"));
            Assert.Equal("/checkinput/Jig_input_check", Press("checkinput/Jig_check", "ctl00$MainContent$btninspection"));
            // Jig_check opens Jig_input_check without para: the page's form carries an empty one for its Back.
            Assert.Equal("/CheckItemSelect?para=", Press("checkinput/Jig_input_check", "ctl00$MainContent$btnback", ("para", "")));
            Assert.Equal("/checkinput/4M1E_check_item?para=JG", Press("CheckItemSelect?para=JG", "btn4m1e"));
            Assert.Equal("/checkinput/4M1E_input_check?para=JG", Press("checkinput/4M1E_check_item?para=JG", "ctl00$MainContent$btninspection"));
            Assert.Equal("/checkinput/4M1E_input_check", Press("checkinput/_4M1E_check", "ctl00$MainContent$btninspection"));
            Assert.Equal("/CheckItemSelect?para=JG", Press("checkinput/4M1E_input_check?para=JG", "ctl00$MainContent$btnrequestapprove"));
            Assert.Equal("/checkinput/4M1E_check_item?para=JG", Press("checkinput/4M1E_input_check?para=JG", "ctl00$MainContent$btnback"));
        }
    }
}
