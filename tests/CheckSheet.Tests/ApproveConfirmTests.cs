/*
 * Drives the approve pages' confirm, check, approve and reject flow against the running sites.
 * Setup runs once under a lock and registers the users, line and approvers that every test needs.
 * Enter then adds a fresh machine with one waiting record through that kind's check input page.
 * Each test lists a page with List, acts through Confirm, Approve or Reject, and lists again to
 * see the row appear, move or leave. Signed-in browsers are cached per user and shared by all
 * tests, and a new Browser() stands for a caller who is not signed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // The approve pages that confirm records and check/approve a machine's month (approve/<Kind>_inspection_machine_confirm,
    // _machine_sub_confirm, _inspection_approval, ConfirmMessage, ConfirmApprove), through their page methods as
    // Scripts/confirm.js calls them, signed in as the approver (the methods act for the session's user, whatever userid
    // they are sent). Records come from the check input pages, approvers (levels 1 and 2, one pair per kind, password
    // "pw") from the settings pages.
    [Collection("site")]
    public class ApproveConfirmTests
    {
        /// <summary>
        /// Every test builds a machine or item name from the kind and its own word, so Find, which
        /// expects at most one match, gets that test's row even though all tests share one line and
        /// part.
        /// </summary>
        private const string Lamp = "AB lamp", Line = "AB line", Model = "ABMODEL", Part = "AB-PN1", Inspector = "AB-insp", Inspector2 = "AB-insp2";
        /// <summary>
        /// One signed-in browser per user name, kept for the whole test run so each user logs in
        /// only once; As reads and fills it under a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, Browser> Signed = new Dictionary<string, Browser>();
        // The sites' clock reads noon of today (Site), so records saved now count for today.
        private static readonly DateTime Day = DateTime.UtcNow.Date;
        /// <summary>
        /// Once is the lock Setup holds. ready becomes true only after every setup call has passed,
        /// so a failed assertion leaves it false and the next test runs the whole setup again.
        /// </summary>
        private static readonly object Once = new object();
        private static bool ready;

        // Kind as the pages spell it -> inspection type.
        private static string Type(string kind) => kind == "Machine" ? "1" : kind == "XR" ? "2" : kind == "Jig" ? "3" : "4";
        /// <summary>
        /// Example: Approver("XR", 2) is "AB-XR2". Setup uses it as the user name, code and first
        /// name, and Register_operator gets it with " AB" added as the approver's name.
        /// </summary>
        private static string Approver(string kind, int level) => "AB-" + kind + level;


        // A browser signed in as user (admin: admin / admin, the others: pw).
        private static Browser As(string user)
        {
            // The lookup and the insert share one lock, so parallel tests never log the same user
            // in twice. The assignment expression yields the new Browser that it stores.
            lock (Signed)
                return Signed.TryGetValue(user, out var b) ? b : Signed[user] = Browser.Login(user, user == "admin" ? "admin" : "pw");
        }

        /// <summary>
        /// Setting and lookup calls go through the cached admin browser; the answer is the page
        /// method's result, which callers compare with "" for success.
        /// </summary>
        private static string Call(string url, object args) => As("admin").Call(url, args);

        /// <summary>
        /// The page methods answer with XML whose root holds one element per row.
        /// </summary>
        private static XElement[] Rows(string xml) => XDocument.Parse(xml).Root.Elements().ToArray();
        /// <summary>
        /// A missing column reads as "", so an absent status and an empty one pass the same
        /// asserts.
        /// </summary>
        private static string V(XElement row, string col) => (string)row.Element(col) ?? "";
        /// <summary>
        /// Returns the single matching row's ValueID (the colid column). Single() throws on zero or
        /// several matches, which is another reason names must be unique. filter is either a value
        /// matched against colname or, as Enter passes it, a "*column=value" condition.
        /// </summary>
        private static string Lookup(string tbl, string colid, string colname, string filter) =>
            V(Rows(Call("frmCallData.aspx/calldata", new { ctl = "", colid, colname, tbl, currentpage = "1", pagesize = "10", filter })).Single(), "ValueID");

        // The inspector, the line, and for each kind a level-1 and a level-2 approver. ConfirmApprove writes and reads
        // check{seq}/approve{seq} by the approver's approve_seq, and Register_operator gives seq 2 to every approver after
        // the first of a line name: the level-2 one is registered on another line name, so that both have seq 1.
        // The model has no space: RegisterMachine then gives each new machine the next number (with a line group code
        // taken from a second word, every machine of a new line would get id "1").
        private static void Setup()
        {
            lock (Once)
            {
                // Checked inside the lock so concurrent first callers wait, and then skip the work
                // once the first has finished.
                if (ready) return;
                // Creates ten users: two inspectors plus a level-1 and a level-2 approver for each
                // of the four kinds. All have password "pw", which is what As logs in with.
                foreach (var code in new[] { Inspector, Inspector2 }.Concat(new[] { "Machine", "XR", "Jig", "4m1e" }.SelectMany(k => new[] { Approver(k, 1), Approver(k, 2) })))
                    Assert.Equal("", Call("setting/CreateUser.aspx/saveuser", new { username = code, password = "pw", repassword = "pw", name = code, surname = "AB",
                        position = "Staff", email = code.ToLower() + "@localhost", code, useridcreate = "admin", type = "0", admintype = "N" }));
                // Lamp, line, model and part are the names that Enter registers machines under and
                // that List filters by.
                Assert.Equal("", Call("setting/RegisterLine.aspx/save", new { parahd = B64(Lamp, Line, Model, Part, "admin", "") }));
                // Example: kind "Jig" at level 2 sends type "3", line "AB line L2", approver
                // "AB-Jig2", name "AB-Jig2 AB" and authority "2".
                foreach (var kind in new[] { "Machine", "XR", "Jig", "4m1e" })
                    for (int level = 1; level <= 2; level++)
                        Assert.Equal("", Call("setting/Register_operator.aspx/save", new { parahd = B64(Type(kind), "", "", level == 1 ? Line : Line + " L2", Part,
                            Approver(kind, level), Approver(kind, level) + " AB", level.ToString(), "", "admin", "Staff", Model) }));
                ready = true;
            }
        }

        // A new machine on the line and one waiting record of kind on it, entered by inspector through that kind's check input.
        private static string Enter(string kind, string machine, string item, string notice = "AB notice", string inspector = Inspector)
        {
            // Calling Setup here lets any test start with Enter.
            Setup();
            // The record is saved in the inspector's session, and the reject tests expect their
            // mails to go to that inspector.
            Browser b = As(inspector);
            Assert.Equal("", Call("setting/RegisterMachine.aspx/save", new { parahd = B64(Lamp, Line, Model, Part, machine, "admin", "") }));
            // The new machine's id, then the equipment row of that machine, which the Machine and
            // XR inputs are given.
            string machineid = Lookup("MachineMaster", "machineid", "machinename", machine);
            string equid = Lookup("EquipmentList", "equid", "machineid", "*machineid=" + machineid);
            // Machine and XR share one field layout. XR sends the measured value "10.2" where
            // Machine sends "OK", and the third field is "9" followed by the machine id.
            if (kind == "Machine" || kind == "XR")
                Assert.Equal("", b.Call(kind == "XR" ? "checkinput/XR_chart_input_check_number.aspx/save" : "checkinput/Machine_input_check_number.aspx/save",
                    new { parahd = B64("_", equid, "9" + machineid, item, "_", kind == "XR" ? "10.2" : "OK", notice, inspector, "") }));
            else if (kind == "4m1e")
                Assert.Equal("", b.Call("checkinput/4M1E_input_check.aspx/savedetail", new { parahd = B64("_", Part, inspector, notice, Model, machineid, item, "OK", inspector, machineid) }));
            else
            {
                // Before a Jig record can be entered, the line's group id is looked up, an
                // inspection item is created for the machine, and that item's inspectid is read
                // back by its name.
                string linegroupid = Lookup("LineGroupMaster", "linegroupid", "linename", Line);
                Assert.Equal("", Call("setting/Machine_inspection_item_edit.aspx/save", new { parahd = B64(linegroupid, machineid, Part, item, "", "", "1", "1/D", "gauge",
                    "2", "", "", "mm", "", "20", "0", "admin", "", "", "", "8") }));
                string inspectid = Lookup("InspectionItem", "inspectid", "itemname", item);
                // savedetail sends the item's reading, then saveall sends the notice, both in the
                // inspector's session.
                Assert.Equal("", b.Call("checkinput/Jig_check_sheet.aspx/savedetail", new { parahd = B64(inspectid, "12", inspector, Model, "D", "LOT1", "") }));
                Assert.Equal("", b.Call("checkinput/Jig_check_sheet.aspx/saveall", new { parahd = B64(inspectid, notice, inspector, "") }));
            }
            // Approve passes this id with "*" appended.
            return machineid;
        }

        // A list page's getinspection, signed in as user (or through by), with the filter confirm.js sends (the line's part
        // number, this month).
        private static XElement[] List(string page, string user, Browser by = null) =>
            Rows((by ?? As(user)).Call("approve/" + page + ".aspx/getinspection", new { parahd = B64(Part, "", "", Day.Month.ToString(), Day.Year.ToString()),
                currentpage = "1", dayvalue = "", itemvalue = "", month = Day.Month.ToString(), year = Day.Year.ToString(), userid = user }));

        /// <summary>
        /// Returns null when no row matches, which tests use to assert that a row has left a list;
        /// it throws if two rows match.
        /// </summary>
        private static XElement Find(XElement[] rows, string col, string value) => rows.SingleOrDefault(r => V(r, col) == value);
        /// <summary>
        /// Example: ConfirmPage("XR") is "XR_inspection_machine_confirm".
        /// </summary>
        private static string ConfirmPage(string kind) => kind + "_inspection_machine_confirm";
        /// <summary>
        /// Always sends status "Y" with an empty notice. by lets a test send the same userid from
        /// another browser, such as one that is not signed in.
        /// </summary>
        private static string Confirm(string page, string id, string user, Browser by = null) =>
            (by ?? As(user)).Call("approve/" + page + ".aspx/saveconfirm", new { id, status = "Y", notice = "", userid = user });
        /// <summary>
        /// Example: Approve("Jig", "12", "Y", "", 2) posts id "12*", insp_type "3", checktype "1"
        /// and userid "AB-Jig2".
        /// </summary>
        private static string Approve(string kind, string machineid, string status, string notice, int level, Browser by = null) =>
            (by ?? As(Approver(kind, level))).Call("approve/ConfirmApprove.aspx/saveconfirm", new { id = machineid + "*", status, notice, insp_type = Type(kind),
                checktype = level == 1 ? "0" : "1", userid = Approver(kind, level) });
        /// <summary>
        /// Sends status "N" with the record id and the notice, which the tests later find in the
        /// reject mail.
        /// </summary>
        private static string Reject(string id, string notice, string kind, int level, Browser by = null) =>
            (by ?? As(Approver(kind, level))).Call("approve/ConfirmMessage.aspx/saveconfirm", new { id, status = "N", notice, userid = Approver(kind, level), insp_type = Type(kind) });

        [Theory]
        [InlineData("Machine")]
        [InlineData("XR")]
        [InlineData("Jig")]
        [InlineData("4m1e")]
        public void AWaitingRecordIsListedForLevel1AndLeavesTheListWhenConfirmed(string kind)
        {
            string machine = "AB " + kind + " confirm";
            Enter(kind, machine, "AB " + kind + " item c");
            var row = Find(List(ConfirmPage(kind), Approver(kind, 1)), "machinename", machine);
            Assert.NotNull(row);
            // A fresh record waits for level 1 only.
            Assert.Null(Find(List(ConfirmPage(kind), Approver(kind, 2)), "machinename", machine));
            // admin is no approver of any kind, so its list is empty.
            Assert.Empty(List(ConfirmPage(kind), "admin"));
            // Not signed in, the list is empty even though userid names the approver.
            Assert.Empty(List(ConfirmPage(kind), Approver(kind, 1), new Browser()));

            // Confirms by admin or by a caller who is not signed in still answer "", but the
            // record stays listed, as the next assert shows.
            Assert.Equal("", Confirm(ConfirmPage(kind), V(row, "inspidid"), "admin"));
            Assert.Equal("", Confirm(ConfirmPage(kind), V(row, "inspidid"), Approver(kind, 1), new Browser()));
            Assert.NotNull(Find(List(ConfirmPage(kind), Approver(kind, 1)), "machinename", machine));
            Assert.Equal("", Confirm(ConfirmPage(kind), V(row, "inspidid"), Approver(kind, 1)));
            Assert.Null(Find(List(ConfirmPage(kind), Approver(kind, 1)), "machinename", machine));
        }

        [Theory]
        [InlineData("Machine")]
        [InlineData("XR")]
        [InlineData("Jig")]
        [InlineData("4m1e")]
        public void ALevel1CheckThenALevel2ApproveClosesTheMachinesMonth(string kind)
        {
            string machine = "AB " + kind + " approve";
            string machineid = Enter(kind, machine, "AB " + kind + " item a");
            string approval = kind + "_inspection_approval";
            // The level-1 confirm moves the machine to the approval list at level 1, with its
            // check still empty.
            Assert.Equal("", Confirm(ConfirmPage(kind), V(Find(List(ConfirmPage(kind), Approver(kind, 1)), "machinename", machine), "inspidid"), Approver(kind, 1)));
            var row = Find(List(approval, Approver(kind, 1)), "machinename", machine);
            Assert.Equal(("1", machineid, ""), (V(row, "level"), V(row, "machineid"), V(row, "check1_status")));
            Assert.Null(Find(List(approval, Approver(kind, 2)), "machinename", machine));
            // Not signed in: no check, whoever the call names.
            Assert.Equal("", Approve(kind, machineid, "Y", "", 1, new Browser()));
            // The Machine kind also has its own approval page, which is called here without a
            // session as well.
            if (kind == "Machine")
                Assert.Equal("", new Browser().Call("approve/Machine_inspection_approval.aspx/saveconfirm", new { id = machineid + "*", status = "Y", notice = "", checktype = "0", userid = Approver(kind, 1) }));
            Assert.Equal("", V(Find(List(approval, Approver(kind, 1)), "machinename", machine), "check1_status"));

            // The level-1 check mails the level-2 approver a link to the result page, and the
            // record then waits on the confirm list for level 2.
            Assert.Equal("", Approve(kind, machineid, "Y", "", 1));
            Assert.Contains("approve/" + kind + "_inspection_result?user=", Site.WaitForMail("<" + Approver(kind, 2).ToLower() + "@localhost>"));
            var waiting = Find(List(ConfirmPage(kind), Approver(kind, 2)), "machinename", machine);
            Assert.Equal("", Confirm(ConfirmPage(kind), V(waiting, "inspidid"), Approver(kind, 2)));
            row = Find(List(approval, Approver(kind, 2)), "machinename", machine);
            // check1_userid joins the code and the approver name with "/", for example
            // "AB-XR1/AB-XR1 AB".
            Assert.Equal(("2", "Y", Approver(kind, 1) + "/" + Approver(kind, 1) + " AB"), (V(row, "level"), V(row, "check1_status"), V(row, "check1_userid")));

            Assert.Equal("", Approve(kind, machineid, "Y", "", 2));
            // 'S': the records have left the waiting state, so the machine is off the level-1 list.
            Assert.Null(Find(List(approval, Approver(kind, 1)), "machinename", machine));
            // Only Machine's approval list keeps the closed month for level 2, with
            // approve1_status "Y"; the other kinds drop it.
            if (kind == "Machine")
                Assert.Equal("Y", V(Find(List(approval, Approver(kind, 2)), "machinename", machine), "approve1_status"));
            else
                Assert.Null(Find(List(approval, Approver(kind, 2)), "machinename", machine));
        }

        [Theory]
        [InlineData("Machine")]
        [InlineData("XR")]
        [InlineData("Jig")]
        [InlineData("4m1e")]
        public void TheSubConfirmPageConfirmsOneItemsRecord(string kind)
        {
            string item = "AB " + kind + " item s";
            Enter(kind, "AB " + kind + " sub", item);
            string page = kind + "_inspection_machine_sub_confirm";
            var row = Find(List(page, Approver(kind, 1)), "itemname", item);
            // A waiting item starts with an empty confirm_status, which a call without a session
            // leaves as it is.
            Assert.Equal("", V(row, "confirm_status"));
            Assert.Equal("", Confirm(page, V(row, "inspidid"), Approver(kind, 1), new Browser()));
            Assert.Equal("", V(Find(List(page, Approver(kind, 1)), "itemname", item), "confirm_status"));
            Assert.Equal("", Confirm(page, V(row, "inspidid"), Approver(kind, 1)));
            Assert.Equal("Y", V(Find(List(page, Approver(kind, 1)), "itemname", item), "confirm_status"));
        }

        [Fact]
        public void ARejectedRecordIsReturnedAndLeavesTheLists()
        {
            string machine = "AB Machine reject";
            Enter("Machine", machine, "AB Machine item r", "AB reading");
            var row = Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine);
            // A reject sent without a session answers "" and leaves the record listed.
            Assert.Equal("", Reject(V(row, "inspidid"), "AB confirm rejected", "Machine", 1, new Browser()));
            Assert.NotNull(Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine));
            Assert.Equal("", Reject(V(row, "inspidid"), "AB confirm rejected", "Machine", 1));
            Assert.Null(Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine));
            Assert.Null(Find(List("Machine_inspection_approval", Approver("Machine", 1)), "machinename", machine));
            string mail = Site.WaitForMail("AB confirm rejected");
            // The reject mail goes to the inspector who entered the record, with the notice, a
            // fixed text and the machine name.
            Assert.Contains("To: \"AB-insp AB\" <ab-insp@localhost>", mail);
            Assert.Contains("Check sheet document have been Reject.", mail);
            Assert.Contains(machine, mail);
        }

        [Fact]
        public void ARejectedCheckReturnsTheMachinesRecords()
        {
            string machine = "AB Machine check reject";
            string machineid = Enter("Machine", machine, "AB Machine item k");
            Assert.Equal("", Confirm(ConfirmPage("Machine"), V(Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine), "inspidid"), Approver("Machine", 1)));
            // The level-1 check is rejected with status "N" after the record was confirmed.
            Assert.Equal("", Approve("Machine", machineid, "N", "AB check rejected", 1));
            // 'R': off the level-1 approval list, and nothing reaches level 2.
            Assert.Null(Find(List("Machine_inspection_approval", Approver("Machine", 1)), "machinename", machine));
            // No record reaches the level-2 confirm list.
            Assert.Null(Find(List(ConfirmPage("Machine"), Approver("Machine", 2)), "machinename", machine));
            Assert.Contains("<ab-insp@localhost>", Site.WaitForMail("AB check rejected"));
        }

        [Fact]
        public void ARejectedApprovalReturnsTheMachinesRecords()
        {
            string machine = "AB Machine approve reject";
            string machineid = Enter("Machine", machine, "AB Machine item p");
            Assert.Equal("", Confirm(ConfirmPage("Machine"), V(Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine), "inspidid"), Approver("Machine", 1)));
            Assert.Equal("", Approve("Machine", machineid, "Y", "", 1));
            Assert.Equal("", Confirm(ConfirmPage("Machine"), V(Find(List(ConfirmPage("Machine"), Approver("Machine", 2)), "machinename", machine), "inspidid"), Approver("Machine", 2)));
            // Here the rejection comes at level 2, after a level-1 check and a level-2 confirm.
            Assert.Equal("", Approve("Machine", machineid, "N", "AB approve rejected", 2));
            // 'R': the records are no longer waiting for the level-1 check.
            Assert.Null(Find(List("Machine_inspection_approval", Approver("Machine", 1)), "machinename", machine));
            // The level-2 approval list still shows the machine, with approve1_status "N".
            Assert.Equal("N", V(Find(List("Machine_inspection_approval", Approver("Machine", 2)), "machinename", machine), "approve1_status"));
            Assert.Contains("<ab-insp@localhost>", Site.WaitForMail("AB approve rejected"));
        }

        // A reject mails the inspector of its own records, though other records of the kind were rejected before.
        [Theory]
        [InlineData("ConfirmMessage", 1)]
        [InlineData("ConfirmMessage", 2)]
        [InlineData("ConfirmApprove", 1)]
        public void ALaterRejectMailsItsOwnInspector(string via, int level)
        {
            // Waiting for the first reject's mail keeps it from being taken for the second one,
            // whose mail must go to the second inspector.
            Site.WaitForMail(RejectNew(via, level, "first", Inspector));
            Assert.Contains("<ab-insp2@localhost>", Site.WaitForMail(RejectNew(via, level, "second", Inspector2)));
        }

        // A new Machine record of inspector's, rejected at level through via (ConfirmMessage: the record's confirm;
        // ConfirmApprove: the machine's check); returns the reject's notice.
        private static string RejectNew(string via, int level, string name, string inspector)
        {
            // The name carries via and level, so each InlineData case gets its own machine and
            // notice.
            string machine = "AB Machine later " + via + level + " " + name, notice = machine + " rejected";
            string machineid = Enter("Machine", machine, machine + " item", "AB reading", inspector);
            // A check, or a reject at level 2, needs the record first confirmed at level 1.
            if (via == "ConfirmApprove" || level == 2)
                Assert.Equal("", Confirm(ConfirmPage("Machine"), V(Find(List(ConfirmPage("Machine"), Approver("Machine", 1)), "machinename", machine), "inspidid"), Approver("Machine", 1)));
            // At level 2 the record waits on the level-2 confirm list only after the level-1
            // check.
            if (level == 2)
                Assert.Equal("", Approve("Machine", machineid, "Y", "", 1));
            // Through ConfirmApprove the reject is a level-1 check with status "N". Otherwise the
            // waiting record is found on that level's confirm list and rejected by its id.
            Assert.Equal("", via == "ConfirmApprove" ? Approve("Machine", machineid, "N", notice, 1)
                : Reject(V(Find(List(ConfirmPage("Machine"), Approver("Machine", level)), "machinename", machine), "inspidid"), notice, "Machine", level));
            return notice;
        }
    }
}
