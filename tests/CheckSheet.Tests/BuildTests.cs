/*
 * Two checks made with a fresh, signed-out Browser: the MngInfo download must be a CSV attachment
 * of comma-separated lines, and the login page must name whichever field was left empty.
 */
using System.Linq;
using Xunit;

namespace CheckSheet.Tests
{
    [Collection("site")]
    public class BuildTests
    {
        [Fact]
        public void MngInfoDownloadsTheHandheldSettingsAsCsv()
        {
            var browser = new Browser();
            string csv = browser.Get("Alpha/MngInfo");
            Assert.Equal("text/csv", browser.Last.Content.Headers.ContentType.MediaType);
            Assert.Contains("filename=MngInfo.csv", browser.Last.Content.Headers.GetValues("Content-Disposition").Single());
            // Exactly ten pieces when split on '\n'. A trailing newline would leave an empty last
            // piece without a comma and fail the next check.
            Assert.Equal(10, csv.Split('\n').Length);
            Assert.All(csv.Split('\n'), line => Assert.Contains(",", line));
        }

        [Fact]
        public void CheckSheetLoginAsksForTheMissingField()
        {
            var browser = new Browser();
            browser.Get("Default");
            Assert.Contains("Please input username information.", browser.Post("Default", ("txtUserName", ""), ("txtPassword", "x"), ("btnOK", "Login")));
            // The page is loaded again so the second post starts from a fresh form.
            browser.Get("Default");
            Assert.Contains("Please input password information.", browser.Post("Default", ("txtUserName", "admin"), ("txtPassword", ""), ("btnOK", "Login")));
        }
    }
}
