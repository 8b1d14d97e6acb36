/*
 * Two xUnit tests run against the shared Site fixture from the "site" collection. Each test seeds
 * rows with its Sql helper and sends HTTP requests through its Browser. The first inserts three
 * polls with past, recent and future start dates and checks that the home page shows only the one
 * started most recently. The second checks that a wrong password gets 400, while the right one
 * returns 200 and sets the .LANRENEX cookie, and then looks for signed-in markup.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    [Collection("site")]
    public class StartTests
    {
        private readonly Site _site;

        public StartTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public async Task HomePageShowsTheNewestStartedPoll()
        {
            // All three rows share the same answers, ids and PollId, and differ only in Question
            // and StartDate, so the assertions tell them apart by question text; value="32" is the
            // Id2 of the second answer.
            var insert = "INSERT INTO Polls (Question, Answer1, Id1, Answer2, Id2, PollId, StartDate) VALUES (@p0, 'Apple', 31, 'Pear', 32, 30, @p1)";
            _site.Sql(insert, "Older poll?", DateTime.Now.AddDays(-3));
            _site.Sql(insert, "Newest poll?", DateTime.Now.AddMinutes(-1));
            // This row has the latest StartDate of all, yet the test expects it to be hidden, so
            // the expected poll is the newest one whose start has already passed.
            _site.Sql(insert, "Future poll?", DateTime.Now.AddDays(3));

            var page = await _site.Browser().GetStringAsync("/");

            Assert.Contains("<body class=\"home\">", page);
            Assert.Contains("Newest poll?", page);
            Assert.Contains("value=\"32\"", page);
            Assert.DoesNotContain("Older poll?", page);
            Assert.DoesNotContain("Future poll?", page);
        }

        [Fact]
        public async Task AdminSignsInAndSeesPointsAndStars()
        {
            var browser = _site.Browser();
            var wrong = await browser.PostAsync("/Join/Login", Site.Form("username", Site.Admin, "password", "not-the-password"));
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);

            var right = await browser.PostAsync("/Join/Login", Site.Form("username", Site.Admin, "password", Site.AdminPassword));
            Assert.Equal(HttpStatusCode.OK, right.StatusCode);
            Assert.Contains(right.Headers.GetValues("Set-Cookie"), x => x.StartsWith(".LANRENEX="));

            // This is the same browser instance that made the successful login.
            var page = await browser.GetStringAsync("/");
            Assert.Contains("class=\"points\"", page);
            Assert.Contains("class=\"stars\"", page);
            Assert.Contains("/Join/LogOut", page);
        }
    }
}
