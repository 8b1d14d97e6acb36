/*
 * Seeds rows straight into the site's SQLite database and checks that public pages list, show,
 * hide or redirect them, and that viewing or playing content while signed in adds Points rows.
 * Lesson and Recipe are the seeding helpers: Lesson derives its English and French texts from the
 * title with SQLite's || concatenation, and Recipe adds one ingredient and one step so recipe
 * pages have content to show. Because the Site is shared, tests filter by titles unique to them or
 * compare against a count taken first.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    [Collection("site")]
    public class PagesTests
    {
        private readonly Site _site;

        public PagesTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The title feeds three columns; "Crunchy carrots" gives Title "Crunchy carrots", Content
        /// "&lt;p&gt;About Crunchy carrots&lt;/p&gt;" and TitleFrench "FR Crunchy carrots".
        /// </summary>
        private long Lesson(string title, bool active) =>
            _site.Insert("INSERT INTO Lessons (DisplayOrder, IsActive, Title, Content, TitleFrench, ContentFrench) VALUES (1, @p0, @p1, '<p>About ' || @p1 || '</p>', 'FR ' || @p1, '<p>FR</p>')", active, title);

        /// <summary>
        /// lessonId and userId are objects so null can be passed for a recipe with no lesson or
        /// owner; every recipe gets the same winner name and content.
        /// </summary>
        private long Recipe(string title, bool active, object lessonId, object userId, bool winner = false)
        {
            // Insert returns the recipe's key, which the child rows below reference while foreign
            // keys are enforced.
            var id = _site.Insert("INSERT INTO Recipes (DisplayOrder, IsActive, IsWinner, WinnerName, Title, Content, CreatedDate, LessonId, UserId) VALUES (1, @p0, @p1, 'Winner Wanda', @p2, '<p>Mix it</p>', @p3, @p4, @p5)", active, winner, title, DateTime.Now, lessonId, userId);
            // These ingredient and step texts are what the recipe-page assertions look for.
            _site.Sql("INSERT INTO Ingredients (DisplayOrder, Content, RecipeId) VALUES (1, 'Two ripe pears', @p0)", id);
            _site.Sql("INSERT INTO Steps (DisplayOrder, Content, RecipeId) VALUES (1, 'Slice the pears', @p0)", id);
            return id;
        }

        [Fact]
        public async Task LessonsListAndLessonPageShowTheirContent()
        {
            var lesson = Lesson("Crunchy carrots", true);
            Lesson("Hidden lesson", false);
            _site.Sql("INSERT INTO Articles (DisplayOrder, IsActive, Title, Content, Description, LessonId) VALUES (1, 1, 'Why carrots', '<p>Vitamin A</p>', 'All about carrots', @p0)", lesson);
            _site.Sql("INSERT INTO Videos (DisplayOrder, IsActive, Title, LessonId) VALUES (1, 1, 'Carrot video', @p0)", lesson);
            Recipe("Carrot sticks", true, lesson, null);

            var list = await _site.Browser().GetStringAsync("/Lessons");
            // Lessons are linked by id plus a slug of the title.
            Assert.Contains("/nutrition-activities-for-kids/view/" + lesson + "/crunchy-carrots", list);
            // Inactive lessons must be left out of the list.
            Assert.DoesNotContain("Hidden lesson", list);

            var page = await _site.Browser().GetStringAsync("/nutrition-activities-for-kids/view/" + lesson + "/crunchy-carrots");
            // The lesson page must link its article, name its video and link its recipe.
            Assert.Contains("/articles/view/", page);
            Assert.Contains("Carrot video", page);
            Assert.Contains("/recipes/view/", page);
        }

        [Fact]
        public async Task InactiveItemsFallBackOrRedirect()
        {
            var lesson = Lesson("Sleeping lesson", false);
            var response = await _site.Browser().GetAsync("/nutrition-activities-for-kids/view/" + lesson + "/sleeping-lesson");
            // An inactive lesson still answers 200, but its own title must not appear.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.DoesNotContain("Sleeping lesson", await response.Content.ReadAsStringAsync());

            // The parent lesson is active, so only the article's own IsActive = 0 can cause the
            // redirect.
            var article = _site.Insert("INSERT INTO Articles (DisplayOrder, IsActive, Title, LessonId) VALUES (1, 0, 'Draft article', @p0)", Lesson("Any lesson", true));
            var redirect = await _site.Browser().GetAsync("/articles/view/" + article + "/draft-article");
            Assert.Equal(HttpStatusCode.Redirect, redirect.StatusCode);
            // The non-following client sees the 302 with Location pointing at the lessons list.
            Assert.Equal("/Lessons", redirect.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task ReadingArticlesVideosAndRecipesEarnsContentPoints()
        {
            var lesson = Lesson("Point lesson", true);
            var article = _site.Insert("INSERT INTO Articles (DisplayOrder, IsActive, Title, Content, LessonId) VALUES (1, 1, 'Pointed article', '<p>Read me</p>', @p0)", lesson);
            var video = _site.Insert("INSERT INTO Videos (DisplayOrder, IsActive, Title, Content, LessonId) VALUES (1, 1, 'Pointed video', 'Watch me', @p0)", lesson);
            var recipe = Recipe("Pointed recipe", true, lesson, null);
            var reader = await _site.SignIn(Site.Admin, Site.AdminPassword);
            // The shared admin may already hold Type 1 points, so the three views must add exactly
            // 3 to this baseline.
            int before = _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 1", Site.Admin);

            Assert.Contains("Read me", await reader.GetStringAsync("/articles/view/" + article + "/pointed-article"));
            Assert.Contains("Watch me", await reader.GetStringAsync("/videos/view/" + video + "/pointed-video"));
            Assert.Contains("Slice the pears", await reader.GetStringAsync("/recipes/view/" + recipe + "/pointed-recipe"));

            await Site.Eventually(() => _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0 AND Type = 1", Site.Admin) == before + 3);
            // The home page must show the admin's total over every point type, read from the
            // database at the time of the assertion.
            Assert.Contains("class=\"points\">" + _site.Count("SELECT COUNT(*) FROM Points WHERE UserName = @p0", Site.Admin) + " points", await reader.GetStringAsync("/"));
        }

        [Fact]
        public async Task GamesListOnlyActiveGamesAndPlayingEarnsAGamePoint()
        {
            var game = _site.Insert("INSERT INTO Games (DisplayOrder, IsActive, Title, Content, Path) VALUES (1, 1, 'Fruit catcher', '<p>Catch</p>', '/games/fruit/index.html')");
            // An inactive game must be left out of the list.
            _site.Sql("INSERT INTO Games (DisplayOrder, IsActive, Title, Path) VALUES (2, 0, 'Broken game', '/x')");

            var list = await _site.Browser().GetStringAsync("/Games");
            Assert.Contains("/cooking-games-for-kids/view/" + game + "/fruit-catcher", list);
            Assert.DoesNotContain("Broken game", list);
            Assert.Contains("/games/fruit/index.html", await _site.Browser().GetStringAsync("/cooking-games-for-kids/view/" + game + "/fruit-catcher"));

            var visitor = await _site.Browser().PostAsync("/Points/Index", Site.Form("Type", "Game", "Data", "Fruit catcher"));
            // An anonymous play returns an empty JSON string, while a signed-in play returns the
            // user name as a JSON string.
            Assert.Equal("\"\"", await visitor.Content.ReadAsStringAsync());
            var player = await _site.SignIn(Site.Admin, Site.AdminPassword);
            var played = await player.PostAsync("/Points/Index", Site.Form("Type", "Game", "Data", "Fruit catcher"));
            Assert.Equal("\"" + Site.Admin + "\"", await played.Content.ReadAsStringAsync());
            // Exactly one row is expected, the admin's, which shows the anonymous post recorded
            // nothing.
            await Site.Eventually(() => _site.Count("SELECT COUNT(*) FROM Points WHERE Type = 3 AND Data = 'Fruit catcher'") == 1);
        }

        [Fact]
        public async Task GalleryAndWinnersArePagedWithTheirRecipePages()
        {
            // An unregistered user inserted directly owns the gallery recipes.
            _site.Sql("INSERT INTO AspNetUsers (Id, UserName, ChildName, IsRegistered) VALUES ('gallery-kid', 'gallerykid', 'Noor', 0)");
            long first = 0;
            // Twelve active recipes are seeded; the assertions below expect them to span more than
            // one gallery page, with dish 1 not on page 1.
            for (int i = 1; i <= 12; i++)
            {
                var id = Recipe("Gallery dish " + i, true, null, "gallery-kid");
                // Only the first id is kept, so first ends as dish 1's id.
                first = first == 0 ? id : first;
            }
            var hidden = Recipe("Gallery hidden", false, null, "gallery-kid");
            var winner = Recipe("Winning soup", true, null, null, true);

            var page1 = await _site.Browser().GetStringAsync("/Gallery");
            Assert.Contains("Gallery dish 12", page1);
            // The trailing < keeps "Gallery dish 10" to "12" from matching, so only dish 1 is
            // checked.
            Assert.DoesNotContain("Gallery dish 1<", page1);
            // Page 99 lies past the end; the assertion expects it to show the page holding dish 1.
            var last = await _site.Browser().GetStringAsync("/Gallery?page=99");
            // The closing quote pins the exact slug, so "gallery-dish-10" cannot match.
            Assert.Contains("/kids-recipes/view/" + first + "/gallery-dish-1\"", last);
            Assert.DoesNotContain("Gallery hidden", last);
            Assert.Contains("Two ripe pears", await _site.Browser().GetStringAsync("/kids-recipes/view/" + first + "/gallery-dish-1"));
            // Every seeded recipe has the content "Mix it", so its absence shows the inactive
            // recipe's page does not render it.
            Assert.DoesNotContain("Mix it", await _site.Browser().GetStringAsync("/kids-recipes/view/" + hidden + "/gallery-hidden"));

            Assert.Contains("/winners/view/" + winner + "/winning-soup", await _site.Browser().GetStringAsync("/Winners"));
            Assert.Contains("Winner Wanda", await _site.Browser().GetStringAsync("/winners/view/" + winner + "/winning-soup"));
        }

        [Fact]
        public async Task BgccAndErrorPagesAnswer()
        {
            // The member is hashed with ASP.NET Identity's PasswordHasher so the site's login can
            // verify the plain password.
            _site.Sql("INSERT INTO AspNetUsers (Id, UserName, PasswordHash, IsRegistered) VALUES ('bgcc-member', 'bgccmember', @p0, 1)", new Microsoft.AspNet.Identity.PasswordHasher().HashPassword("secret1"));
            var member = await _site.SignIn("bgccmember", "secret1");
            // A signed-in member's page shows the user name followed by a colon.
            Assert.Contains("bgccmember:", await member.GetStringAsync("/Bgcc"));
            var visitor = await _site.Browser().GetStringAsync("/Bgcc");
            Assert.Contains("class=\"bgcc\"", visitor);
            // A visitor gets the bgcc page without the member's name.
            Assert.DoesNotContain("bgccmember", visitor);
            Assert.Contains("<h1>", await _site.Browser().GetStringAsync("/Error"));
        }
    }
}
