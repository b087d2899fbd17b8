/*
 * Tests the line, machine and jig master pages through their page methods. It covers saving,
 * listing, updating and deleting lines, numbering machines under their line group, jig lists and
 * expiry years, the recorded creating user, and where the server buttons redirect. Each test uses
 * its own "SB" names so tests sharing the "site" collection's data do not collide. Answers are XML
 * with one Table element per row, read through this class's own Rows. One test writes a second
 * line group straight into the SQLite database file, which RegisterLine cannot make.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Master data of lines, machines and jigs: setting/RegisterLine, RegisterMachine, RegisterEquipment, Jig_inspection_item_edit.
    [Collection("site")]
    public class SettingsLinesTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a fresh Browser.
        /// </summary>
        private readonly Browser browser = new Browser();

        // Calls a page method of setting/ as the page's script does; returns its "d".
        private string Call(string page, string method, object args) => browser.Call("setting/" + page + ".aspx/" + method, args);


        /// <summary>
        /// This Rows hides the Site.Rows brought in by the static using, so calls here yield
        /// XElements; the test that needs dictionaries names Site.Rows explicitly. Only direct
        /// Table children are taken.
        /// </summary>
        private static XElement[] Rows(string xml) => XElement.Parse(xml).Elements("Table").ToArray();

        /// <summary>
        /// Reads only page 1 of getdata, with an empty filter.
        /// </summary>
        private XElement[] Lines() => Rows(Call("RegisterLine", "getdata", new { parahd = B64(""), currentpage = "1" }));

        /// <summary>
        /// Single fails when the line name is missing from the list or appears twice.
        /// </summary>
        private string LineId(string linename) => (string)Lines().Single(r => (string)r.Element("linename") == linename).Element("linegroupid");

        /// <summary>
        /// Equipment lists are filtered by line name, which is passed as linegroup, not by line
        /// group id.
        /// </summary>
        private XElement[] List(string method, string linename) =>
            Rows(Call("RegisterEquipment", method, new { parahd = B64(""), currentpage = "1", linegroup = linename, partnumber = "", userid = "admin" }));

        /// <summary>
        /// The fields are lamp, line name, model, part number, user and photo path.
        /// </summary>
        private string SaveLine(string lamp, string linename, string model, string pn) => Call("RegisterLine", "save", new { parahd = B64(lamp, linename, model, pn, "admin", "../piz/SB/line.jpg") });

        private string SaveMachine(string lamp, string linename, string model, string pn, string machine) =>
            Call("RegisterMachine", "save", new { parahd = B64(lamp, linename, model, pn, machine, "admin", "") });

        /// <summary>
        /// The jig payload puts the user fourth, between the expiry and the line group id.
        /// </summary>
        private string SaveJig(string tool, string serial, string expire, string linegroupid, string linename, string pn, string lamp, string model) =>
            Call("Jig_inspection_item_edit", "save", new { parahd = B64(tool, serial, expire, "admin", linegroupid, linename, pn, lamp, model) });

        [Fact]
        public void ALineIsSavedListedAndDeleted()
        {
            Assert.Equal("", SaveLine("SBA", "SB line A", "SBMA GA", "SBPN-A"));
            var line = Lines().Single(r => (string)r.Element("linename") == "SB line A");
            // The expected line group code is the model's second word: "SBMA GA" gives "GA".
            Assert.Equal(("SBA", "SBMA GA", "SBPN-A", "GA"), ((string)line.Element("lamp"), (string)line.Element("model"), (string)line.Element("partnumber"), (string)line.Element("linegroupcode")));

            // DeleteRow needs both the line group id and the part number.
            Assert.Equal("", Call("RegisterLine", "DeleteRow", new { linegroupid = (string)line.Element("linegroupid"), partnumber = "SBPN-A" }));
            Assert.DoesNotContain(Lines(), r => (string)r.Element("linename") == "SB line A");
        }

        [Fact]
        public void SavingTheLampAndModelOfALineAgainChangesThatLine()
        {
            SaveLine("SBB", "SB line B", "SBMB GB", "SBPN-B");
            // Same lamp and model with a new name and part; Single on the model proves the second
            // save changed the row instead of adding one.
            SaveLine("SBB", "SB line B2", "SBMB GB", "SBPN-B2");
            var line = Lines().Single(r => (string)r.Element("model") == "SBMB GB");
            Assert.Equal(("SB line B2", "SBPN-B2"), ((string)line.Element("linename"), (string)line.Element("partnumber")));
        }

        [Fact]
        public void MachinesSavedOntoALineAppearInItsEquipmentListEachUnderItsOwnId()
        {
            SaveLine("SBC", "SB line C", "SBMC GC", "SBPN-C");
            // Each machine id is the group code plus a running number in save order: code GC gives
            // GC1, then GC2.
            Assert.Equal("", SaveMachine("SBC", "SB line C", "SBMC GC", "SBPN-C", "SB press C1"));
            Assert.Equal("", SaveMachine("SBC", "SB line C", "SBMC GC", "SBPN-C", "SB press C2"));

            var machines = List("getdata_equipment", "SB line C");
            Assert.Equal(new[] { ("GC1", "SB press C1"), ("GC2", "SB press C2") },
                machines.Select(r => ((string)r.Element("machineid"), (string)r.Element("machinename"))).ToArray());
            // Every machine row repeats its line's part number, model and lamp.
            Assert.All(machines, r => Assert.Equal(("SBPN-C", "SBMC GC", "SBC"), ((string)r.Element("partnumber"), (string)r.Element("model"), (string)r.Element("lamp"))));
        }

        [Fact]
        public void ADeletedLineSavedAgainIsListedAgain()
        {
            SaveLine("SBH", "SB line H", "SBMH GH", "SBPN-H");
            // A delete followed by the same save must leave exactly one listed row, neither none
            // nor two.
            Assert.Equal("", Call("RegisterLine", "DeleteRow", new { linegroupid = LineId("SB line H"), partnumber = "SBPN-H" }));
            Assert.Equal("", SaveLine("SBH", "SB line H", "SBMH GH", "SBPN-H"));
            Assert.Single(Lines(), r => (string)r.Element("linename") == "SB line H");
        }

        // A second line group of a lamp and model, as the line-group upload makes them (RegisterLine keeps one per lamp and model).
        // Written into the stand-in's database file, with its collation and write normaliser; id numeric, as the pages number line groups max + 1.
        private static void AddLineGroup(string id, string code, string linename, string model, string pn, string lamp)
        {
            // The database file under Site.Data is the one the site reads, so later page calls see
            // the inserted row.
            using var db = new SqliteConnection("Data Source=" + Site.Data + "/CheckSheet.db");
            db.Open();
            // The connection itself supplies the TSQL collation and tsql_norm; the collation
            // compares ignoring trailing spaces and case, and tsql_norm returns each value
            // unchanged.
            db.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            db.CreateFunction("tsql_norm", (string type, object value) => value);
            using var insert = db.CreateCommand();
            insert.CommandText = "insert into LineGroupMaster (linegroupid, linegroupcode, linename, model, partnumber, lamp, flagdel) values ($id, $code, $linename, $model, $pn, $lamp, 0)";
            // All six values are bound as text parameters, the id included.
            foreach (var (name, value) in new[] { ("$id", id), ("$code", code), ("$linename", linename), ("$model", model), ("$pn", pn), ("$lamp", lamp) })
                insert.Parameters.AddWithValue(name, value);
            insert.ExecuteNonQuery();
        }

        [Fact]
        public void AMachineIsSavedOntoTheLineGroupOfItsLineNameWhereALampAndModelHaveTwo()
        {
            SaveLine("SBF", "SB line F", "SBMF GF", "SBPN-F");
            Assert.Equal("", SaveMachine("SBF", "SB line F", "SBMF GF", "SBPN-F", "SB press F1"));
            // A second group with the same lamp and model but its own code GFX and line name,
            // which the next machine save names.
            AddLineGroup("900", "GFX", "SB line FX", "SBMF GF", "SBPN-FX", "SBF");
            Assert.Equal("", SaveMachine("SBF", "SB line FX", "SBMF GF", "SBPN-FX", "SB press FX1"));

            // Each line lists only its own machine, numbered from its own group's code: GF1 for
            // the first group and GFX1 for the added one, so the line name chose the group.
            Assert.Equal(("GF1", "SB press F1"), List("getdata_equipment", "SB line F").Select(r => ((string)r.Element("machineid"), (string)r.Element("machinename"))).Single());
            Assert.Equal(("GFX1", "SB press FX1"), List("getdata_equipment", "SB line FX").Select(r => ((string)r.Element("machineid"), (string)r.Element("machinename"))).Single());
        }

        [Fact]
        public void AMachineSaveThatFailsAnswersAnErrorNotSuccess()
        {
            // the payload without its user and photo fields
            var (status, _) = browser.Json("setting/RegisterMachine.aspx/save", JsonSerializer.Serialize(new { parahd = B64("SBG", "SB line G", "SBMG GG", "SBPN-G", "SB press G1") }));
            // Five fields instead of SaveMachine's seven must make the server answer 500 rather
            // than an empty string.
            Assert.Equal(HttpStatusCode.InternalServerError, status);
        }

        [Fact]
        public void TheSavesRecordTheSignedInUserNotTheUserThePageSends()
        {
            // A separate browser signed in as admin makes every save in this test.
            var admin = Browser.Login("admin", "admin");
            string Save(string page, string method, object args) => admin.Call("setting/" + page + ".aspx/" + method, args);
            // The creating user of the rows whose column has the value, through the lookup popup's calldata.
            string[] CreatedBy(string tbl, string column, string value) => Site.Rows(admin.Call("frmCallData.aspx/calldata", new { ctl = "", colid = "create_user", colname = column, tbl,
                currentpage = "1", pagesize = "10", filter = "*" + column + "=" + value })).Select(r => r["ValueID"]).Distinct().ToArray();

            // useridcreate names another user, yet the row must record admin.
            Assert.Equal("", Save("CreateUser", "saveuser", new { username = "SBuserK", password = "pw", repassword = "pw", name = "Kim", surname = "Tester", position = "Leader",
                email = "sbk@localhost", code = "SB-K", useridcreate = "SB-forged", type = "0", admintype = "N" }));
            // Every save below passes "SB-forged" in its user field.
            Assert.Equal("", Save("RegisterLine", "save", new { parahd = B64("SBK", "SB line K", "SBMK GK", "SBPN-K", "SB-forged", "") }));
            Assert.Equal("", Save("RegisterMachine", "save", new { parahd = B64("SBK", "SB line K", "SBMK GK", "SBPN-K", "SB press K1", "SB-forged", "") }));
            string line = LineId("SB line K"), machine = (string)List("getdata_equipment", "SB line K").Single().Element("machineid");
            Assert.Equal("", Save("Register_operator", "save", new { parahd = B64("1", "Machine", "", "SB line K", "SBPN-K", "SB-K", "Kim Tester", "1", "Check", "SB-forged", "Check", "SBMK GK") }));
            Assert.Equal("", Save("Jig_inspection_item_edit", "save", new { parahd = B64("SB ruler", "SBK-1", "2027/03/15", "SB-forged", line, "SB line K", "SBPN-K", "SBK", "SBMK GK") }));
            Assert.Equal("", Save("Machine_inspection_item_edit", "save", new { parahd = B64(line, machine, "SBPN-K", "SB oil K", "1", "Operator", "1", "1/D",
                "Look at it", "1", "Visual", "1", "", "", "", "", "SB-forged", "", "", "1", "1") }));
            Assert.Equal("", Save("XR_inspection_item_edit", "save_xr_chart", new { parahd = B64(line, machine, "SBPN-K", "SB bore K", "1", "Operator", "1", "1/D",
                "Measure", "2", "Caliper", "1", "mm", "5", "11", "9", "SB-forged", "", "", "1") }));

            // For each table, the rows matched by column and value must carry admin as creating
            // user and no one else; Distinct folds several matching rows into one value.
            foreach (var (tbl, column, value) in new[] { ("Users", "usercode", "SB-K"), ("LineGroupMaster", "linename", "SB line K"), ("MachineMaster", "machinename", "SB press K1"),
                ("EquipmentList", "partnumber", "SBPN-K"), ("mst_Approve", "linename", "SB line K"), ("JigMaster", "serial", "SBK-1"), ("InspectionItem", "itemname", "SB oil K"),
                ("InspectionItem", "itemname", "SB bore K") })
                Assert.Equal(new[] { "admin" }, CreatedBy(tbl, column, value));
        }

        [Fact]
        public void AJigSavedForALineIsInThatLinesJigListAndDeljigRemovesIt()
        {
            SaveLine("SBD", "SB line D", "SBMD GD", "SBPN-D");
            // A second line under the same lamp, with a jig of the same tool name, checks that the
            // jig list and deljig keep to line D.
            SaveLine("SBD", "SB line D2", "SBMD2 GD2", "SBPN-D2");
            string id = LineId("SB line D");
            Assert.Equal("", SaveJig("SB gauge", "SBD-1", "2027/03/15", id, "SB line D", "SBPN-D", "SBD", "SBMD GD"));
            SaveJig("SB gauge", "SBD-2", "2027/03/15", LineId("SB line D2"), "SB line D2", "SBPN-D2", "SBD", "SBMD2 GD2");

            var jig = List("getdata_equipment_jig", "SB line D").Single();
            // The expiry entered as year/month/day comes back as day/month/year, along with line
            // D's group id and part number.
            Assert.Equal(("SB gauge", "SBD-1", "15/03/2027", id, "SBPN-D"),
                ((string)jig.Element("toolname"), (string)jig.Element("serial"), (string)jig.Element("expdate"), (string)jig.Element("linegroupid"), (string)jig.Element("partnumber")));

            // deljig names the jig by line group, part, tool name and serial; line D2's jig of the
            // same tool name stays.
            Assert.Equal("", Call("RegisterEquipment", "deljig", new { linegroupid = id, partnumber = "SBPN-D", toolname = "SB gauge", serial = "SBD-1" }));
            Assert.Empty(List("getdata_equipment_jig", "SB line D"));
            Assert.Single(List("getdata_equipment_jig", "SB line D2"));
        }

        [Fact]
        public void ABuddhistEraExpireYearIsTakenLess543AndSavingTheJigAgainChangesIt()
        {
            SaveLine("SBE", "SB line E", "SBME GE", "SBPN-E");
            string id = LineId("SB line E");
            // 2570 is taken as a Buddhist-era year and stored less 543, giving 2027.
            SaveJig("SB caliper", "SBE-1", "2570/01/31", id, "SB line E", "SBPN-E", "SBE", "SBME GE");
            Assert.Equal("31/01/2027", (string)List("getdata_equipment_jig", "SB line E").Single().Element("expdate"));

            // Saving the same tool and serial again updates the single row; 2500 comes back
            // unchanged, so not every year is reduced.
            SaveJig("SB caliper", "SBE-1", "2500/06/30", id, "SB line E", "SBPN-E", "SBE", "SBME GE");
            Assert.Equal("30/06/2500", (string)List("getdata_equipment_jig", "SB line E").Single().Element("expdate"));
        }

        // Presses a server button of a setting page; returns where it redirects.
        private string Press(string page, string button) => browser.Press("setting/" + page, "ctl00$MainContent$" + button);

        [Fact]
        public void ThePagesButtonsLeadToTheirPages()
        {
            // Press returns the redirect target; btninspection leads to RegisterMachine, as
            // btnaddmachine does.
            Assert.Equal("/setting/RegisterLine", Press("RegisterEquipment", "btnaddline"));
            Assert.Equal("/setting/RegisterMachine", Press("RegisterEquipment", "btnaddmachine"));
            Assert.Equal("/setting/RegisterMachine", Press("RegisterEquipment", "btninspection"));
            Assert.Equal("/setting/Jig_inspection_item_edit", Press("RegisterEquipment", "btnaddjig"));
            Assert.Equal("/setting/Menusetting", Press("RegisterEquipment", "btnback"));
            Assert.Equal("/setting/Menusetting", Press("RegisterLine", "btnback"));
            Assert.Equal("/setting/Menusetting", Press("RegisterMachine", "btnback"));
            // The jig page's back button returns to RegisterEquipment, while the other back
            // buttons return to Menusetting.
            Assert.Equal("/setting/RegisterEquipment", Press("Jig_inspection_item_edit", "btnback"));
        }
    }
}
