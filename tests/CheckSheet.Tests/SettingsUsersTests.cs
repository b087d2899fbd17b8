using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static CheckSheet.Tests.Site;

namespace CheckSheet.Tests
{
    // Master setting: users (setting/CreateUser), approvers (setting/Register_operator), the holiday calendar
    // (setting/Calendar_setting) and the Excel uploads (setting/Upload_*), through the page methods their script calls.
    [Collection("site")]
    public class SettingsUsersTests
    {
        private readonly Browser browser = new Browser();

        // Calls a page method of setting/ and returns its answer (the "d").
        private string Call(string method, object args) => browser.Call("setting/" + method, args);


        private static string Col(string xml, string col) => Regex.Match(xml, "<" + col + ">(.*?)</" + col + ">").Groups[1].Value;

        private string SaveUser(string code, string username, string password, string name, string admin, string type = "0") =>
            Call("CreateUser.aspx/saveuser", new { username, password, repassword = password, name, surname = "Tester", position = "Leader",
                email = code + "@localhost", code, useridcreate = "admin", type, admintype = admin });

        [Fact]
        public void AUserSavedIsFoundByCodeWithTheAdminFlag()
        {
            Assert.Equal("", SaveUser("SA-U1", "SAuser1", "pw1", "Anna", "Y"));
            string xml = Call("CreateUser.aspx/getdata", new { code = "SA-U1" });
            Assert.Equal(("SAuser1", "Anna", "A"), (Col(xml, "username"), Col(xml, "firstname"), Col(xml, "usertype")));
            // The stored password is not sent to the browser.
            Assert.DoesNotContain("<password>", xml);
            Assert.Equal("", Col(Call("CreateUser.aspx/getdata", new { code = "SA-none" }), "usercode"));
        }

        private static bool LogsIn(string user, string password) => Browser.Login(user, password).Last.Headers.Location?.OriginalString == "/Mainmenu";

        // The user's create_datetime and update_datetime, through the lookup popup's calldata.
        private (string, string) Stamps(string code)
        {
            string xml = browser.Call("frmCallData.aspx/calldata", new { ctl = "", colid = "create_datetime", colname = "update_datetime", tbl = "Users", currentpage = "1", pagesize = "1", filter = "*usercode=" + code });
            return (Col(xml, "ValueID"), Col(xml, "ValueName"));
        }

        [Fact]
        public void SavingAnExistingUserCodeUpdatesThatUserAndTypeOneDeletesIt()
        {
            SaveUser("SA-U2", "SAuser2", "pw2", "Ben", "Y");
            string id = Col(Call("CreateUser.aspx/getdata", new { code = "SA-U2" }), "userid");
            var (created, updated) = Stamps("SA-U2");
            Assert.Equal("", updated);
            Assert.Equal("", SaveUser("SA-U2", "SAuser2b", "pw3", "Bert", "N"));
            string xml = Call("CreateUser.aspx/getdata", new { code = "SA-U2" });
            Assert.Equal((id, "SAuser2b", "Bert", "U"), (Col(xml, "userid"), Col(xml, "username"), Col(xml, "firstname"), Col(xml, "usertype")));
            Assert.Single(Regex.Matches(xml, "<Table>"));
            Assert.True(LogsIn("SAuser2b", "pw3"));
            // The update is stamped as such; the creation keeps its time.
            Assert.Equal(created, Stamps("SA-U2").Item1);
            Assert.NotEqual("", Stamps("SA-U2").Item2);
            // The form shows no password: saving with the boxes left empty keeps it.
            Assert.Equal("", SaveUser("SA-U2", "SAuser2b", "", "Bertram", "N"));
            Assert.True(LogsIn("SAuser2b", "pw3"));
            // type is written to flagdel; getdata finds only flagdel=0.
            Assert.Equal("", SaveUser("SA-U2", "SAuser2b", "pw3", "Bert", "N", "1"));
            Assert.Equal("", Col(Call("CreateUser.aspx/getdata", new { code = "SA-U2" }), "usercode"));
        }

        // The approvers of setting/Register_operator, all pages of getdata (10 a page, newest first).
        private string[] Approvers()
        {
            var rows = Enumerable.Range(1, 50).Select(p => Call("Register_operator.aspx/getdata", new { parahd = B64(""), currentpage = p.ToString() }))
                .TakeWhile(xml => xml.Contains("<Table>")).SelectMany(xml => Regex.Matches(xml, "<Table>.*?</Table>", RegexOptions.Singleline).Select(m => m.Value));
            return rows.Select(r => string.Join(" ", new[] { "approve_id", "usercode", "linename", "model", "approve_username", "approve_position" }.Select(c => Col(r, c))))
                .Where(r => r.Contains(" SA-A")).ToArray();
        }

        // save's 12 fields: inspection id|inspection name|line group|line|part number|approver (user id or code)|approver name|
        // authority id|authority name|saved by (not read: the signed-in user is)|position|model.
        private string SaveApprover(string line, string pn, string model, string user, string name, string authority, string authorityname) =>
            Call("Register_operator.aspx/save", new { parahd = B64("1", "Machine", "", line, pn, user, name, authority, authorityname, "admin", authorityname, model) });

        private void Lines()
        {
            foreach (var n in new[] { "1", "2" })
                Assert.Equal("", Call("RegisterLine.aspx/save", new { parahd = B64("SA-Lamp", "SA-Line" + n, "SA-Model" + n, "SA-PN" + n, "admin", "") }));
        }

        [Fact]
        public void AnApproverIsSavedListedEditedAndDeleted()
        {
            Lines();
            SaveUser("SA-A1", "SAappr1", "pw", "Cleo", "N");
            Assert.Equal("", SaveApprover("SA-Line1", "SA-PN1", "SA-Model1", "SA-A1", "Cleo Tester", "1", "Check"));
            string row = Assert.Single(Approvers(), r => r.Contains(" SA-A1 "));
            string id = row.Split(' ')[0];
            Assert.Equal(id + " SA-A1 SA-Line1 SA-Model1 Cleo Tester Leader", row);

            string edit = Call("Register_operator.aspx/getdataedit", new { approvelogid = id });
            Assert.Equal(("1", "Machine", "SA-Line1", "SA-PN1", "SA-Lamp", "SA-Model1", "Cleo Tester", "1"),
                (Col(edit, "inspectionid"), Col(edit, "inspectionname"), Col(edit, "linename"), Col(edit, "partnumber"), Col(edit, "lamp"), Col(edit, "model"), Col(edit, "empname"), Col(edit, "approveid")));

            // The edit page saves with the user id getdataedit gave (empid): the row is updated, not added.
            Assert.Equal("", SaveApprover("SA-Line2", "SA-PN2", "SA-Model2", Col(edit, "empid"), "Cleo T.", "2", "Approve"));
            Assert.Equal(new[] { id + " SA-A1 SA-Line2 SA-Model2 Cleo T. Approve" }, Approvers().Where(r => r.Contains(" SA-A1 ")).ToArray());

            Assert.Equal("", Call("Register_operator.aspx/DeleteRow", new { approvelogid = id }));
            Assert.DoesNotContain(Approvers(), r => r.Contains(" SA-A1 "));
        }

        [Fact]
        public void AnApproverIsOneRowPerUserAndNeedsAnAuthority()
        {
            Lines();
            SaveUser("SA-A2", "SAappr2", "pw", "Dora", "N");
            // Too few fields are an error, not an empty answer.
            Assert.Equal(HttpStatusCode.InternalServerError, browser.Json("setting/Register_operator.aspx/save", JsonSerializer.Serialize(new { parahd = B64("1", "Machine", "", "SA-Line1", "SA-PN1", "SA-A2") })).Item1);
            // Without an authority there is no approval level and the insert is not valid SQL: its error is the answer.
            Assert.Contains("Incorrect syntax", SaveApprover("SA-Line1", "SA-PN1", "SA-Model1", "SA-A2", "Dora", "", ""));
            Assert.DoesNotContain(Approvers(), r => r.Contains(" SA-A2 "));
            // The row is found by the user alone: saving the user for a second line moves the one row there.
            Assert.Equal("", SaveApprover("SA-Line1", "SA-PN1", "SA-Model1", "SA-A2", "Dora", "1", "Check"));
            Assert.Equal("", SaveApprover("SA-Line2", "SA-PN2", "SA-Model2", "SA-A2", "Dora", "1", "Check"));
            Assert.EndsWith(" SA-A2 SA-Line2 SA-Model2 Dora Check", Assert.Single(Approvers(), r => r.Contains(" SA-A2 ")));
        }

        // The holidays of a month as "<dayname><day>", the way the calendar page matches them to GetAllDay's days.
        private string[] DaysOff(string year, string month) =>
            Regex.Matches(Call("Calendar_setting.aspx/GetDayOff", new { year, month }), "<listnumday>(.*?)</listnumday>").Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void ADayOfTheCalendarIsToggledOnAndOff()
        {
            string all = Call("Calendar_setting.aspx/GetAllDay", new { year = "2031", month = "4" });
            Assert.Equal(30, Regex.Matches(all, "<listday>").Count);
            Assert.Contains("<listnumday>8</listnumday>\n    <listday>2031-04-08 00:00:00</listday>\n    <listdayname>Tuesday</listdayname>", all);
            DaysOff("2031", "4");
            Assert.Equal("", Call("Calendar_setting.aspx/save", new { dayoff = "2031-04-08 00:00:00", type = "add" }));
            Assert.Contains("Tuesday8", DaysOff("2031", "4"));
            Assert.Equal("", Call("Calendar_setting.aspx/save", new { dayoff = "2031-04-08 00:00:00", type = "del" }));
            Assert.DoesNotContain("Tuesday8", DaysOff("2031", "4"));
        }

        [Fact]
        public void AMonthWithoutHolidaysGetsItsWeekendsWhenRead()
        {
            Assert.Equal(new[] { "Saturday1", "Sunday2", "Saturday8", "Sunday9", "Saturday15", "Sunday16", "Saturday22", "Sunday23", "Saturday29", "Sunday30" },
                DaysOff("2031", "11"));
            foreach (var d in new[] { 1, 2, 8, 9, 15, 16, 22, 23, 29, 30 })
                Call("Calendar_setting.aspx/save", new { dayoff = $"2031-11-{d:00} 00:00:00", type = "del" });
            // Unmarking every holiday of a month does not stick: the next read fills the weekends in again.
            Assert.Equal(10, DaysOff("2031", "11").Length);
        }

        // Posting a file to an upload page saves it under Uploads with the page's prefix, then the import's Jet OLE DB
        // connection throws (Mono has no OLE DB): the user gets an error page. Moments later the finalizer of that
        // connection throws again on Mono's finalizer thread, which the start's Mono lets pass: both sites go on serving.
        [Fact]
        public async Task AnUploadIsSavedUnderUploadsAnswersItsJetErrorAndTheSitesGoOnServing()
        {
            var user = new Browser();
            string page = "setting/Upload_machine_CSV";
            string html = user.Get(page);
            Assert.Contains("enctype=\"multipart/form-data\"", html);
            var form = new MultipartFormDataContent();
            form.Add(new StringContent(Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value), "__VIEWSTATE");
            form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("SA upload")), "AsyncFileUpload2", "machines.xls");
            var answer = await user.Http.PostAsync(page, form);
            Assert.Equal(HttpStatusCode.InternalServerError, answer.StatusCode);
            Assert.Contains("OleDb is not implemented", await answer.Content.ReadAsStringAsync());
            string saved = Assert.Single(Directory.GetFiles(Path.Combine(Site.Data, "CheckSheet", "Uploads")));
            Assert.Matches("^machine_[0-9]{14}$", Path.GetFileName(saved));
            Assert.Equal("SA upload", File.ReadAllText(saved));

            // Requests go on for a minute, while garbage collections run the connection's finalizer.
            for (int i = 0; i < 240; i++, Thread.Sleep(250))
                Assert.Equal(HttpStatusCode.OK, (await user.Http.GetAsync(i % 2 == 0 ? "Default.aspx" : "Alpha/MngInfo.aspx")).StatusCode);
        }
    }
}
