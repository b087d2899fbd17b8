/*
 * Tests the site's mail path from request to approval. Equipment registers an approver, a line, a
 * machine and the approver's level-2 registration. RequestDeletion asks the delete page to mail
 * that approver, and WaitForMail picks the sent mail up by a text it contains. The approval link
 * is then followed while signed out and after login, or called directly, and the database is read
 * to see who is recorded as deleting. The last test points the mail settings at another port,
 * watches the send log grow and restores the settings afterwards.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Mail through the mail stand-in: the equipment-deletion request, its approval link (signed in first), and a failed send.
    [Collection("site")]
    public class MailTests
    {
        /// <summary>
        /// An instance field, so under xUnit each test gets its own Browser.
        /// </summary>
        private readonly Browser browser = new Browser();

        private string Call(string page, string method, object args) => browser.Call(page + ".aspx/" + method, args);


        // The line ML-LINE, part ML-PN with the machine of the given name, and its level-2 approver ml2 (ml2@localhost).
        private XElement Equipment(string machine)
        {
            // Each test calls Equipment, so this user, line and part are saved again in one run,
            // and every save must still answer empty.
            Assert.Equal("", Call("setting/CreateUser", "saveuser", new { username = "ml2", password = "p", repassword = "p", name = "Mail", surname = "Approver",
                position = "Manager", email = "ml2@localhost", code = "ml2", useridcreate = "admin", type = "0", admintype = "N" }));
            Assert.Equal("", Call("setting/RegisterLine", "save", new { parahd = B64("ML-LAMP", "ML-LINE", "ML-MODEL", "ML-PN", "admin", "") }));
            Assert.Equal("", Call("setting/RegisterMachine", "save", new { parahd = B64("ML-LAMP", "ML-LINE", "ML-MODEL", "ML-PN", machine, "admin", "") }));
            // The machine's listing row supplies the line group and machine ids for the
            // registration and for the deletion request.
            var row = Listed(machine);
            // Registers ml2 at level 2, with Approve, on that line group.
            Assert.Equal("", Call("setting/Register_operator", "save", new { parahd = B64("1", "", row.Element("linegroupid").Value, "ML-LINE", "ML-PN", "ml2",
                "Mail Approver", "2", "Approve", "admin", "Manager", "ML-MODEL") }));
            return row;
        }

        private XElement Listed(string machine)
        {
            // Returns the first listed row with that machine name, or null when none is listed,
            // which is how the tests see a deletion.
            return XElement.Parse(Call("setting/RegisterEquipment", "getdata_equipment", new { parahd = B64(""), currentpage = "1", linegroup = "ML-LINE",
                partnumber = "ML-PN", userid = "admin" })).Elements("Table").FirstOrDefault(t => t.Element("machinename").Value == machine);
        }

        private string RequestDeletion(XElement row, string notice)
        {
            // Answers empty when the request is accepted; the tests check the mail separately.
            return Call("setting/setting_Register_equipment_delete", "sendmail", new { parahd = B64(row.Element("linegroupid").Value, "ML-LINE",
                row.Element("machineid").Value, row.Element("machinename").Value, "ML-PN", notice, "ML-LAMP", "ML-MODEL") });
        }

        [Fact]
        public void TheDeletionRequestMailsTheLevel2ApproverAndTheMailLinkSignsInThenDeletesTheMachine()
        {
            var row = Equipment("ML-PRESS");
            Assert.Equal("", RequestDeletion(row, "worn out ML-1"));
            string mail = Site.WaitForMail("worn out ML-1");
            Assert.Contains("X-RcptTo: ml2@localhost", mail);
            Assert.Contains("Machine name : ML-PRESS", mail);
            // Group 1 is the whole approval link taken from the mail's href.
            string link = Regex.Match(mail, "href='(http://[^']*/approve/Confirm_delete_equ\\?user=([^']*))'").Groups[1].Value;
            Assert.StartsWith(Site.Root + "approve/Confirm_delete_equ?user=", link);
            // signed out, the link goes to the login, which comes back to it
            var approver = new Browser();
            approver.Get(link);
            // Without a session the link answers 302 Found, whose Location is the login page.
            Assert.Equal(HttpStatusCode.Found, approver.Last.StatusCode);
            string login = approver.Last.Headers.Location.OriginalString;
            approver.Get(login);
            approver.Post(login, ("txtUserName", "ml2"), ("txtPassword", "p"), ("btnOK", "Login"));
            // After login the redirect, unescaped and put after the site root, must be the link
            // itself.
            Assert.Equal(link, Site.Root.TrimEnd('/') + Uri.UnescapeDataString(approver.Last.Headers.Location.OriginalString));
            Assert.Contains("confirmdelete", approver.Get(link));
            // The page method takes the link's user value, URL-decoded, as parahd.
            Assert.Equal("", approver.Call("approve/Confirm_delete_equ.aspx/confirmdelete", new { parahd = WebUtility.UrlDecode(link.Split("user=")[1]) }));
            Assert.Null(Listed("ML-PRESS"));
            // update_user holds the signed-in approver's name and surname.
            Assert.Equal("Mail Approver", UpdatedBy(row));
        }

        [Fact]
        public void TheLinksDeletionIsRecordedUnderTheSignedInUserAndALinkCutShortFails()
        {
            var row = Equipment("ML-LATHE");
            Assert.Equal("", RequestDeletion(row, "replaced ML-3"));
            string user = WebUtility.UrlDecode(Regex.Match(Site.WaitForMail("replaced ML-3"), "Confirm_delete_equ\\?user=([^']*)'").Groups[1].Value);
            // The link's user value is Base64 of UTF-8 text with '|'-separated fields.
            string[] fields = Encoding.UTF8.GetString(Convert.FromBase64String(user)).Split('|');
            var admin = Browser.Login("admin", "admin");
            // Sending only the first two fields answers 500, and the machine stays listed.
            var (status, _) = admin.Json("approve/Confirm_delete_equ.aspx/confirmdelete", JsonSerializer.Serialize(new { parahd = B64(fields[0], fields[1]) }));
            Assert.Equal(HttpStatusCode.InternalServerError, status);   // not "deleted"
            Assert.NotNull(Listed("ML-LATHE"));
            // The full value deletes, even while signed in as admin.
            Assert.Equal("", admin.Call("approve/Confirm_delete_equ.aspx/confirmdelete", new { parahd = user }));
            Assert.Null(Listed("ML-LATHE"));
            Assert.Equal("System Administrator", UpdatedBy(row));   // who deleted it, not the approver the link names
        }

        [Fact]
        public void AMailThatCannotBeSentIsWrittenToTheSendLog()
        {
            var row = Equipment("ML-DRILL");
            // Settings come back '|'-separated; f[5] is the port.
            string setup = Call("setting/Setup", "getdata", new { });
            var f = setup.Split('|');
            // Checks that the saved port is the one the test expects before the test changes it.
            Assert.Equal((Site.Port + 3).ToString(), f[5]);
            // Size of the send log before the failing send.
            int logged = Logged();
            try
            {
                // Saves every setting unchanged except the port.
                Assert.Equal("", Call("setting/Setup", "save", new { docno = "", hostip = f[1], smtp = f[2], email = f[3], password = f[4], port = (Site.Port + 9).ToString() }));
                Assert.Equal("", RequestDeletion(row, "never sent ML-2"));
                // Polls up to 40 times at 500 ms, 20 seconds in all, until the log count changes.
                for (int i = 0; i < 40 && Logged() == logged; i++)
                    Thread.Sleep(500);
                // Exactly one row is added to the log.
                Assert.Equal(logged + 1, Logged());
            }
            finally
            {
                // Runs even if the asserts above fail, so later tests get the original settings
                // back; its answer is not checked.
                Call("setting/Setup", "save", new { docno = "", hostip = f[1], smtp = f[2], email = f[3], password = f[4], port = f[5] });
            }
            // After the restore the settings text must match what was read before.
            Assert.Equal(setup, Call("setting/Setup", "getdata", new { }));
        }

        // update_user of the equipment's machine, as the deletion records it.
        private static string UpdatedBy(XElement row)
        {
            // Opens the site's SQLite file read-only.
            using var db = new SqliteConnection("Data Source=" + Site.Data + "/CheckSheet.db;Mode=ReadOnly");
            db.Open();
            using var read = db.CreateCommand();
            read.CommandText = "select machineid, update_user from MachineMaster";
            using var r = read.ExecuteReader();
            // Rows are matched in C# on machineid as text; the method returns null when none
            // matches.
            while (r.Read())
                if (r.GetString(0) == row.Element("machineid").Value)
                    return r.GetString(1);
            return null;
        }

        private static int Logged()
        {
            using var db = new SqliteConnection("Data Source=" + Site.Data + "/CheckSheet.db;Mode=ReadOnly");
            db.Open();
            using var count = db.CreateCommand();
            count.CommandText = "select count(*) from EmailSend_log";
            // SQLite's count comes back as a 64-bit integer, and Convert narrows it to int.
            return Convert.ToInt32(count.ExecuteScalar());
        }
    }
}
