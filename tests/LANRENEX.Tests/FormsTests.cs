/*
 * Drives the running site through its public forms with fresh HTTP clients and checks the outcome
 * in the rendered HTML, the site's database and its mail log. Join posts the member form, reads
 * the user name the site generated back from AspNetUsers, then polls the mail log until a message
 * naming that user carries an eight-character password, so later steps can sign in with it. All
 * tests share one Site, so rows from one test stay visible to the others; each test therefore uses
 * its own e-mail or title, and point checks compare against a count taken first.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    /// <summary>
    /// Joining the "site" collection makes xUnit hand this class the same Site instance as the
    /// other classes in it, and keeps their tests from running in parallel.
    /// </summary>
    [Collection("site")]
    public class FormsTests
    {
        private readonly Site _site;

        /// <summary>
        /// xUnit supplies the shared Site here because of the collection membership.
        /// </summary>
        public FormsTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Builds a complete join form where only the e-mail, captcha token and rules flag vary, so
        /// each refusal case can spoil one field, e.g. captcha "" for the robot message or rules
        /// "false".
        /// </summary>
        private static FormUrlEncodedContent Member(string email, string captcha = "token", string rules = "true") =>
            Site.Form("FirstName", "Ada", "LastName", "Lee", "Email", email, "ChildFirstName", "Sam", "province", "ON",
                "OptIn", "true", "ConfirmRules", rules, "g-recaptcha-response", captcha);

        /// <summary>Joins with a new e-mail and returns the user name and password from the e-mail sent.</summary>
        private async Task<string[]> Join(string email)
        {
            // The join response is ignored; success is judged by the user row and the mail that
            // follow.
            await _site.Browser().PostAsync("/Join", Member(email));
            // The test only chooses the e-mail, so the generated user name is read back; Sql
            // returns the first column of the first row.
            var userName = (string)_site.Sql("SELECT UserName FROM AspNetUsers WHERE Email = @p0", email);
            Assert.NotNull(userName);
            Match mail = null;
            // The mail arrives asynchronously, so the log is reread until a line pairs an
            // eight-letter-or-digit password with this user name; the match is kept in mail for
            // the return value.
            await Site.Eventually(() => (mail = Regex.Match(_site.Log("mail.log"), "Your password is ([A-Za-z0-9]{8})\\. Your username is " + userName + "\\.")).Success);
            // Element 0 is the user name and element 1 the password, the order the tests index
            // into.
            return new[] { userName, mail.Groups[1].Value };
        }

        [Fact]
        public async Task JoinMailsTheAccountThatThenSignsIn()
        {
            var account = await Join("join@example.test");
            // The Type 2 point row is written in the background, so it is awaited instead of read
            // once.
            await Site.Eventually(() => _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 2", account[0]) == 1);
            // OptIn was posted as true; the stored flag must read back as 1.
            Assert.Equal(1, _site.Count("SELECT OptIn FROM AspNetUsers WHERE UserName = @p0", account[0]));

            var member = await _site.SignIn(account[0], account[1]);
            // A signed-in page shows the user name followed by a colon, the marker the logout
            // check expects to vanish.
            Assert.Contains(account[0] + ":", await member.GetStringAsync("/"));
            // The client does not follow redirects, so a successful logout shows up as the 302
            // itself.
            var logout = await member.GetAsync("/Join/LogOut");
            Assert.Equal(HttpStatusCode.Redirect, logout.StatusCode);
            Assert.DoesNotContain(account[0] + ":", await member.GetStringAsync("/"));
        }

        [Fact]
        public async Task JoinRefusesRobotsTakenEmailsAndUnacceptedRules()
        {
            // An empty captcha token must bring back the form with the robot message.
            var robot = await (await _site.Browser().PostAsync("/Join", Member("robot@example.test", captcha: ""))).Content.ReadAsStringAsync();
            Assert.Contains("Please confirm you are not a robot", robot);
            var rules = await (await _site.Browser().PostAsync("/Join", Member("rules@example.test", rules: "false"))).Content.ReadAsStringAsync();
            Assert.Contains("Please accept the rules", rules);

            // The first join with this e-mail succeeds so that the second one collides with it.
            await _site.Browser().PostAsync("/Join", Member("twice@example.test"));
            var twice = await (await _site.Browser().PostAsync("/Join", Member("twice@example.test"))).Content.ReadAsStringAsync();
            // The apostrophe is HTML-encoded as &#39; in the rendered error, so the assertion
            // matches the encoded text.
            Assert.Contains("twice@example.test&#39; is already taken", twice);
            // The refused duplicate must leave exactly one user row.
            Assert.Equal(1, _site.Count("SELECT COUNT(*) FROM AspNetUsers WHERE Email = 'twice@example.test'"));
        }

        [Fact]
        public async Task ForgotPasswordMailsANewPasswordThatSignsIn()
        {
            var account = await Join("forgot@example.test");
            // An unknown e-mail gets the forgot-password page back, recognised by its forgot
            // class.
            var unknown = await (await _site.Browser().PostAsync("/Join/ForgotPassword", Site.Form("Email", "nobody@example.test"))).Content.ReadAsStringAsync();
            Assert.Contains("class=\"forgot\"", unknown);

            await _site.Browser().PostAsync("/Join/ForgotPassword", Site.Form("Email", "forgot@example.test"));
            Match mail = null;
            // Waits for the reset mail and captures the new eight-character password.
            await Site.Eventually(() => (mail = Regex.Match(_site.Log("mail.log"), "Your password has been reset to ([A-Za-z0-9]{8})\\.")).Success);

            // The password mailed at join must stop working: a bad login answers 400, while SignIn
            // expects 200 for a good one.
            var old = await _site.Browser().PostAsync("/Join/Login", Site.Form("username", account[0], "password", account[1]));
            Assert.Equal(HttpStatusCode.BadRequest, old.StatusCode);
            // SignIn asserts 200, so this line alone proves the reset password works.
            await _site.SignIn(account[0], mail.Groups[1].Value);
        }

        [Fact]
        public async Task ContestEntryMakesAnInactiveRecipeOfANewUnregisteredUser()
        {
            // Multipart is needed for the image; "@crumble.jpg" becomes a small file part named
            // crumble.jpg.
            var entry = Site.Multipart("FirstName", "Kim", "LastName", "Park", "Email", "contest@example.test", "province", "BC", "ConfirmRules", "true",
                "g-recaptcha-response", "token", "title", "Pear crumble", "content", "Bake it", "ingredient_1", "Pears", "step_1", "Bake", "image", "@crumble.jpg");
            await _site.Browser().PostAsync("/Contest", entry);

            // The filter proves the recipe was stored inactive and tied to a new unregistered user
            // with the posted e-mail; with no such row, Sql returns null and Count gives 0.
            var id = _site.Count("SELECT r.Id FROM Recipes r JOIN AspNetUsers u ON u.Id = r.UserId WHERE r.Title = 'Pear crumble' AND r.IsActive = 0 AND u.IsRegistered = 0 AND u.Email = 'contest@example.test'");
            // The uploaded image must be served from the recipe's own asset folder, named by its
            // Id.
            Assert.Equal(HttpStatusCode.OK, (await _site.Browser().GetAsync("/assets/recipes/" + id + "/crumble.jpg")).StatusCode);
            var userName = (string)_site.Sql("SELECT UserName FROM AspNetUsers WHERE Email = 'contest@example.test'");
            // Any password must be refused for this account.
            var login = await _site.Browser().PostAsync("/Join/Login", Site.Form("username", userName, "password", "anything"));
            Assert.Equal(HttpStatusCode.BadRequest, login.StatusCode);
            var hash = (string)_site.Sql("SELECT PasswordHash FROM AspNetUsers WHERE UserName = @p0", userName);
            // The stored hash must not verify against the user name.
            Assert.Equal(Microsoft.AspNet.Identity.PasswordVerificationResult.Failed, new Microsoft.AspNet.Identity.PasswordHasher().VerifyHashedPassword(hash, userName));

            // This entry leaves out the image and every ingredient, so both required-field
            // messages must appear on one page.
            var missing = Site.Multipart("FirstName", "Kim", "LastName", "Park", "Email", "contest2@example.test", "ConfirmRules", "true", "g-recaptcha-response", "token", "title", "No image", "content", "x", "step_1", "Bake");
            var errors = await (await _site.Browser().PostAsync("/Contest", missing)).Content.ReadAsStringAsync();
            Assert.Contains("Image is required", errors);
            Assert.Contains("Ingredient is required", errors);
        }

        [Fact]
        public async Task SignedInUploadEarnsAnUploadPoint()
        {
            var account = await Join("upload@example.test");
            var member = await _site.SignIn(account[0], account[1]);
            // No member fields are posted; the recipe must end up tied to the signed-in user
            // through the client's cookie.
            var upload = Site.Multipart("g-recaptcha-response", "token", "title", "Berry bowl", "content", "Mix berries", "ingredient_1", "Berries", "step_1", "Mix", "image", "@berries.jpg");
            await member.PostAsync("/Upload", upload);

            Assert.Equal(1, _site.Count("SELECT COUNT(*) FROM Recipes r JOIN AspNetUsers u ON u.Id = r.UserId WHERE r.Title = 'Berry bowl' AND u.UserName = @p0", account[0]));
            // The Type 4 point is written asynchronously, hence the wait.
            await Site.Eventually(() => _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 4", account[0]) == 1);
        }

        [Fact]
        public async Task VotesAreTalliedAndEarnAPollPoint()
        {
            // The exact JSON assumes poll 501 has the single option 5011 and no earlier votes.
            var first = await (await _site.Browser().PostAsync("/Home/Vote", Site.Form("id", "501", "option", "5011"))).Content.ReadAsStringAsync();
            Assert.Equal("{\"Id\":501,\"Options\":[{\"Id\":5011,\"Votes\":1}]}", first);

            var voter = await _site.SignIn(Site.Admin, Site.AdminPassword);
            // The shared admin may already hold Type 0 points, so the check below adds one to this
            // baseline.
            int before = _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 0", Site.Admin);
            var second = await (await voter.PostAsync("/Home/Vote", Site.Form("id", "501", "option", "5011"))).Content.ReadAsStringAsync();
            // A second vote on the same option raises its tally to 2.
            Assert.Contains("\"Votes\":2", second);
            await Site.Eventually(() => _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 0", Site.Admin) == before + 1);
        }

        [Fact]
        public async Task TeaserQuizMarksTheAnswer()
        {
            Assert.Equal(HttpStatusCode.OK, (await _site.Browser().GetAsync("/Teaser")).StatusCode);
            // The lang query string must select the French teaser, which carries fr-ca as a form
            // value.
            var french = await _site.Browser().GetStringAsync("/Teaser?lang=fr-ca");
            // For question 1, option 343 must be marked correct and 341 must not.
            var right = await (await _site.Browser().PostAsync("/Teaser", Site.Form("id", "1", "option", "343", "lang", ""))).Content.ReadAsStringAsync();
            var wrong = await (await _site.Browser().PostAsync("/Teaser", Site.Form("id", "1", "option", "341", "lang", ""))).Content.ReadAsStringAsync();

            Assert.Contains("value=\"fr-ca\"", french);
            Assert.Contains("Correct!", right);
            Assert.DoesNotContain("Correct!", wrong);
        }
    }
}
