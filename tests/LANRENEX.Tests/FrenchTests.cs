/*
 * Checks that the site switches to French either by host name or by a language cookie. Get sends a
 * single request through a fresh client: without a host it adds the fr-ca language cookie, and
 * with a host it sends an empty Cookie header so the host alone decides the language.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    [Collection("site")]
    public class FrenchTests
    {
        private readonly Site _site;

        public FrenchTests(Site site)
        {
            _site = site;
        }

        private Task<HttpResponseMessage> Get(string url, string host = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            // A null value leaves the Host to come from the client's base address.
            request.Headers.Host = host;
            request.Headers.Add("Cookie", host == null ? "lanrenex-language=fr-ca" : "");
            return _site.Browser().SendAsync(request);
        }

        [Fact]
        public async Task FrenchHostGetsTheFrenchHomeAndTheLanguageCookie()
        {
            var response = await Get("/", "fr-site.example");

            Assert.Contains("Défi des petits chefs", await response.Content.ReadAsStringAsync());
            // The French host must also set the language cookie so that later requests stay
            // French.
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), x => x.StartsWith("lanrenex-language=fr-ca"));
        }

        [Fact]
        public async Task LanguageCookieShowsFrenchPagesAndSendsJoinHome()
        {
            // Insert returns the new lesson's id, used to build the URL below.
            var lesson = _site.Insert("INSERT INTO Lessons (DisplayOrder, IsActive, Title, Content, TitleFrench, ContentFrench) VALUES (1, 1, 'Green beans', '<p>Beans</p>', 'Haricots verts', '<p>Haricots</p>')");

            var page = await (await Get("/nutrition-activities-for-kids/view/" + lesson + "/green-beans")).Content.ReadAsStringAsync();
            Assert.Contains("<h1>Haricots verts</h1>", page);
            // The English content must be absent, proving the French fields replaced it.
            Assert.DoesNotContain("Beans", page);

            var join = await Get("/Join");
            // With the French cookie, the join page redirects to the home page instead of showing
            // its form.
            Assert.Equal(HttpStatusCode.Redirect, join.StatusCode);
            Assert.Equal("/", join.Headers.Location.OriginalString);
        }
    }
}
