/*
 * Exercises the admin area end to end over HTTP: each test signs in as the admin through the
 * shared Site fixture, posts create and edit forms, then checks the admin list pages, the database
 * through direct SQL, and public asset URLs. New rows are found again by querying for the titles
 * the test just posted, so each test uses its own titles to keep clear of rows left by the others.
 * Post reports a redirect's target or else the page body, and Delete reads the antiforgery token
 * from the list page before posting, as the browser form would. Site comes from the "site"
 * collection, so the tests in that collection share one instance and do not run in parallel.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace LANRENEX.Tests
{
    [Collection("site")]
    public class AdminTests
    {
        private readonly Site _site;

        public AdminTests(Site site)
        {
            _site = site;
        }

        private Task<HttpClient> Admin() => _site.SignIn(Site.Admin, Site.AdminPassword);

        /// <summary>
        /// A 302 is reported as its Location, kept as the relative string such as
        /// /Admin/LessonAdmin so it compares literally; any other status gives the body. This sees
        /// the 302 only because the clients do not follow redirects.
        /// </summary>
        private static async Task<string> Post(HttpClient client, string url, HttpContent form)
        {
            var response = await client.PostAsync(url, form);
            return response.StatusCode == HttpStatusCode.Redirect ? response.Headers.Location.OriginalString : await response.Content.ReadAsStringAsync();
        }

        /// <summary>Presses an item's Delete button on a list page: a POST with the form's antiforgery token.</summary>
        private static async Task Delete(HttpClient admin, string list, object id)
        {
            // The controller is the third segment of the list path: "/Admin/LessonAdmin" splits
            // into "", "Admin", "LessonAdmin", giving /Admin/LessonAdmin/Delete/{id}; for
            // "/Admin/RecipeAdmin/WinnerRecipes" the sub page is dropped, giving
            // /Admin/RecipeAdmin/Delete/{id}.
            var action = "/Admin/" + list.Split('/')[2] + "/Delete/" + id;
            // The pattern needs the hidden token input to come straight after the form's opening
            // tag, with its attributes in the order name, type, value; any other markup fails the
            // assertion below rather than posting.
            var form = Regex.Match(await admin.GetStringAsync(list), "action=\"" + action + "\"[^>]*><input name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"");
            Assert.True(form.Success);
            // A successful delete must answer with a redirect; the token goes in the form body,
            // matching the one the list page issued.
            Assert.Equal(HttpStatusCode.Redirect, (await admin.PostAsync(action, Site.Form("__RequestVerificationToken", form.Groups[1].Value))).StatusCode);
        }

        [Fact]
        public async Task OthersAreRefused()
        {
            // An anonymous visitor is redirected to the site root with a ReturnUrl rather than
            // shown the page.
            var visitor = await _site.Browser().GetAsync("/Admin/LessonAdmin");
            Assert.Equal(HttpStatusCode.Redirect, visitor.StatusCode);
            Assert.StartsWith("/?ReturnUrl=", visitor.Headers.Location.OriginalString);

            // The member row is written straight to the table with a hash from PasswordHasher, so
            // signing in with "secret1" verifies; no role is given, and an admin page still
            // redirects after sign-in.
            _site.Sql("INSERT INTO AspNetUsers (Id, UserName, PasswordHash, IsRegistered) VALUES ('plain-member', 'plainmember', @p0, 1)", new Microsoft.AspNet.Identity.PasswordHasher().HashPassword("secret1"));
            var member = await _site.SignIn("plainmember", "secret1");
            Assert.Equal(HttpStatusCode.Redirect, (await member.GetAsync("/Admin/UserAdmin")).StatusCode);
        }

        [Fact]
        public async Task LessonsAreCreatedEditedAndDeletedWithTheirImages()
        {
            var admin = await Admin();
            // A successful create redirects to the list; the "@"-prefixed values go in the image
            // and thumbnail fields, and the image is served afterwards as
            // /assets/lessons/{id}/lesson.jpg.
            Assert.Equal("/Admin/LessonAdmin", await Post(admin, "/Admin/LessonAdmin/Create", Site.Multipart("DisplayOrder", "3", "IsActive", "true", "Title", "Admin lesson",
                "Content", "<p>Body</p>", "TitleFrench", "Leçon", "ContentFrench", "<p>Corps</p>", "image", "@lesson.jpg", "thumbnail", "@lesson-small.jpg")));
            // Count returns the query's scalar, here the new lesson's Id.
            var id = _site.Count("SELECT Id FROM Lessons WHERE Title = 'Admin lesson'");
            Assert.Contains("Admin lesson", await admin.GetStringAsync("/Admin/LessonAdmin"));
            Assert.Contains("/assets/lessons/" + id + "/lesson.jpg", await admin.GetStringAsync("/Admin/LessonAdmin/Edit/" + id));
            // The uploaded image is public: an anonymous client fetches it with 200.
            Assert.Equal(HttpStatusCode.OK, (await _site.Browser().GetAsync("/assets/lessons/" + id + "/lesson.jpg")).StatusCode);

            await Post(admin, "/Admin/LessonAdmin/Edit", Site.Multipart("Id", id.ToString(), "DisplayOrder", "3", "IsActive", "true", "Title", "Admin lesson edited",
                "Content", "<p>Body</p>", "TitleFrench", "Leçon", "ContentFrench", "<p>Corps</p>"));
            Assert.Contains("Admin lesson edited", await admin.GetStringAsync("/Admin/LessonAdmin"));

            await Delete(admin, "/Admin/LessonAdmin", id);
            Assert.DoesNotContain("Admin lesson edited", await admin.GetStringAsync("/Admin/LessonAdmin"));
            // Deleting the lesson also removes its image, so the same URL now gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await _site.Browser().GetAsync("/assets/lessons/" + id + "/lesson.jpg")).StatusCode);
        }

        [Fact]
        public async Task ArticlesAreCreatedInALessonEditedAndDeleted()
        {
            var admin = await Admin();
            var lesson = _site.Insert("INSERT INTO Lessons (DisplayOrder, IsActive, Title) VALUES (1, 1, 'Article home')");
            // The create form offers lessons by title, so the lesson just inserted must appear in
            // it.
            Assert.Contains("Article home", await admin.GetStringAsync("/Admin/ArticleAdmin/Create"));
            await Post(admin, "/Admin/ArticleAdmin/Create", Site.Multipart("DisplayOrder", "1", "IsActive", "true", "Title", "Admin article", "Content", "<p>A</p>",
                "TitleFrench", "Article", "ContentFrench", "<p>A</p>", "Description", "Short", "LessonId", lesson.ToString(), "thumbnail", "@article.jpg"));
            // Filtering on LessonId checks that the article was stored under the chosen lesson.
            var id = _site.Count("SELECT Id FROM Articles WHERE Title = 'Admin article' AND LessonId = @p0", lesson);

            await Post(admin, "/Admin/ArticleAdmin/Edit", Site.Multipart("Id", id.ToString(), "DisplayOrder", "1", "IsActive", "true", "Title", "Admin article edited",
                "Content", "<p>A</p>", "TitleFrench", "Article", "ContentFrench", "<p>A</p>", "LessonId", lesson.ToString()));
            Assert.Contains("Admin article edited", await admin.GetStringAsync("/Admin/ArticleAdmin"));
            await Delete(admin, "/Admin/ArticleAdmin", id);
            Assert.Equal(0, _site.Count("SELECT COUNT(*) FROM Articles WHERE Id = @p0", id));
        }

        [Fact]
        public async Task GamesKeepTheirThumbnailsWhereTheSiteLinksThem()
        {
            var admin = await Admin();
            await Post(admin, "/Admin/GameAdmin/Create", Site.Multipart("DisplayOrder", "1", "IsActive", "true", "Title", "Admin game", "Content", "Catch fruit",
                "TitleFrench", "Jeu", "ContentFrench", "Attrape", "Path", "/play/game.html", "Color", "red", "thumbnail", "@game.png", "thumbnailfrench", "@jeu.png"));
            var id = _site.Count("SELECT Id FROM Games WHERE Title = 'Admin game'");
            Assert.Equal(HttpStatusCode.OK, (await _site.Browser().GetAsync("/assets/games/" + id + "/game.png")).StatusCode);

            // A GET on Delete gives 404 and leaves the game listed, so deletion happens only
            // through the posted form.
            Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync("/Admin/GameAdmin/Delete/" + id)).StatusCode);
            Assert.Contains("Admin game", await admin.GetStringAsync("/Admin/GameAdmin"));
            await Delete(admin, "/Admin/GameAdmin", id);
            Assert.DoesNotContain("Admin game", await admin.GetStringAsync("/Admin/GameAdmin"));
            // The French thumbnail, uploaded as thumbnailfrench, is removed along with the game.
            Assert.Equal(HttpStatusCode.NotFound, (await _site.Browser().GetAsync("/assets/games/" + id + "/jeu.png")).StatusCode);
        }

        [Fact]
        public async Task PollsNeedAQuestionAndAreCreatedEditedAndDeleted()
        {
            var admin = await Admin();
            // Without Question the create does not redirect: Post returns the form page, which
            // carries the validation message.
            var invalid = await Post(admin, "/Admin/PollAdmin/Create", Site.Form("Answer1", "Yes", "Id1", "1", "PollId", "9", "StartDate", "2026-01-01 10:00"));
            Assert.Contains("The Question field is required.", invalid);

            // The same fields plus a Question redirect to the list.
            Assert.Equal("/Admin/PollAdmin", await Post(admin, "/Admin/PollAdmin/Create", Site.Form("Question", "Admin poll?", "Answer1", "Yes", "Id1", "1", "PollId", "9", "StartDate", "2026-01-01 10:00")));
            var id = _site.Count("SELECT Id FROM Polls WHERE Question = 'Admin poll?'");
            await Post(admin, "/Admin/PollAdmin/Edit", Site.Form("Id", id.ToString(), "Question", "Admin poll edited?", "Answer1", "Yes", "Id1", "1", "PollId", "9", "StartDate", "2026-01-01 10:00"));
            Assert.Contains("Admin poll edited?", await admin.GetStringAsync("/Admin/PollAdmin"));
            await Delete(admin, "/Admin/PollAdmin", id);
            Assert.Equal(0, _site.Count("SELECT COUNT(*) FROM Polls WHERE Id = @p0", id));
        }

        [Fact]
        public async Task VideosTakeTheirDetailsFromTheFeedAndKeepEdits()
        {
            var admin = await Admin();
            var lesson = _site.Insert("INSERT INTO Lessons (DisplayOrder, IsActive, Title) VALUES (1, 1, 'Video home')");
            // The typed title is not what gets stored: the row is found by the title and VideoLink
            // that the feed gives for platform id 1001, so on create the feed's details replace
            // the typed ones.
            await Post(admin, "/Admin/VideoAdmin/Create", Site.Multipart("PlatformId", "1001", "IsActive", "true", "DisplayOrder", "1", "LessonId", lesson.ToString(), "Title", "Typed title"));
            var id = _site.Count("SELECT Id FROM Videos WHERE LessonId = @p0 AND Title = 'Washing fruit and vegetables' AND VideoLink = 'wash_fruit_1001'", lesson);

            // The edit page carries the row's Id in a hidden field, which the edit post sends
            // back.
            Assert.Matches("name=\"Id\" type=\"hidden\" value=\"" + id + "\"", await admin.GetStringAsync("/Admin/VideoAdmin/Edit/" + id));
            await Post(admin, "/Admin/VideoAdmin/Edit", Site.Multipart("Id", id.ToString(), "PlatformId", "1001", "IsActive", "true", "DisplayOrder", "1", "LessonId", lesson.ToString(),
                "Title", "Washing fruit", "FrenchTitle", "Laver les fruits"));
            // The French title typed on edit is kept while platform id 1001 is still set.
            Assert.Equal("Laver les fruits", _site.Sql("SELECT FrenchTitle FROM Videos WHERE Id = @p0", id));
            await Post(admin, "/Admin/VideoAdmin/Edit", Site.Multipart("Id", id.ToString(), "PlatformId", "0", "IsActive", "true", "DisplayOrder", "1", "LessonId", lesson.ToString(), "Title", "Washing fruit"));
            // With PlatformId 0 the stored row keeps the posted title and the 0, read back as one
            // string, "0 Washing fruit".
            Assert.Equal("0 Washing fruit", _site.Sql("SELECT PlatformId || ' ' || Title FROM Videos WHERE Id = @p0", id));
            await Delete(admin, "/Admin/VideoAdmin", id);
            Assert.DoesNotContain("Washing fruit", await admin.GetStringAsync("/Admin/VideoAdmin"));
        }

        [Fact]
        public async Task RecipesKeepTheirIngredientsAndStepsAndUserRecipesSort()
        {
            var admin = await Admin();
            var lesson = _site.Insert("INSERT INTO Lessons (DisplayOrder, IsActive, Title) VALUES (1, 1, 'Recipe home')");
            await Post(admin, "/Admin/RecipeAdmin/Create", Site.Multipart("DisplayOrder", "1", "IsActive", "true", "Title", "Admin recipe", "Content", "<p>R</p>", "LessonId", lesson.ToString(),
                "IngEnglish1", "Flour", "IngFrench1", "Farine", "StepEnglish1", "Stir", "StepFrench1", "Remuer"));
            var id = _site.Count("SELECT Id FROM Recipes WHERE Title = 'Admin recipe'");
            Assert.Contains("Farine", await admin.GetStringAsync("/Admin/RecipeAdmin/Edit/" + id));

            // Marking the recipe a winner makes the edit redirect to WinnerRecipes instead of the
            // plain list.
            Assert.Equal("/Admin/RecipeAdmin/WinnerRecipes", await Post(admin, "/Admin/RecipeAdmin/Edit", Site.Multipart("Id", id.ToString(), "DisplayOrder", "1", "IsActive", "true", "IsWinner", "true",
                "WinnerName", "Zoe", "Title", "Admin recipe", "Content", "<p>R</p>", "IngEnglish1", "Rice", "IngFrench1", "Riz", "StepEnglish1", "Boil", "StepFrench1", "Bouillir")));
            Assert.Contains("Admin recipe", await admin.GetStringAsync("/Admin/RecipeAdmin/WinnerRecipes"));
            // group_concat yields only "Riz": the edit replaced the recipe's ingredients instead
            // of adding to the earlier "Farine".
            Assert.Equal("Riz", _site.Sql("SELECT group_concat(ContentFrench) FROM Ingredients WHERE RecipeId = @p0", id));

            // Two users whose names and provinces sort the same way, A before Z, each own one
            // inactive recipe, so both sort orders can be checked by position in the page.
            _site.Sql("INSERT INTO AspNetUsers (Id, UserName, FirstName, LastName, Province, IsRegistered) VALUES ('sort-a', 'sorta', 'Aaron', 'Able', 'AB', 0), ('sort-z', 'sortz', 'Zed', 'Zulu', 'YT', 0)");
            _site.Sql("INSERT INTO Recipes (DisplayOrder, IsActive, Title, CreatedDate, UserId) VALUES (1, 0, 'By Aaron', @p0, 'sort-a'), (1, 0, 'By Zed', @p0, 'sort-z')", DateTime.Now);
            // Name descending must put Zed's recipe first; Province ascending, AB before YT, must
            // put Aaron's first.
            var descending = await admin.GetStringAsync("/Admin/RecipeAdmin/UserRecipes?sort=Name&order=desc");
            Assert.True(descending.IndexOf("By Zed") < descending.IndexOf("By Aaron"));
            var ascending = await admin.GetStringAsync("/Admin/RecipeAdmin/UserRecipes?sort=Province&order=asc");
            Assert.True(ascending.IndexOf("By Aaron") < ascending.IndexOf("By Zed"));

            // The list path is the winners page, but Delete derives /Admin/RecipeAdmin/Delete/{id}
            // from it; the recipe's ingredient rows go with it.
            await Delete(admin, "/Admin/RecipeAdmin/WinnerRecipes", id);
            Assert.Equal(0, _site.Count("SELECT COUNT(*) FROM Ingredients WHERE RecipeId = @p0", id));
        }

        [Fact]
        public async Task UsersAreListedWithPointsEditedAndDeleted()
        {
            var admin = await Admin();
            _site.Sql("INSERT INTO AspNetUsers (Id, UserName, FirstName, LastName, Email, IsRegistered) VALUES ('listed-user', 'listeduser', 'Lou', 'Reed', 'lou@example.test', 1)");
            // Two Points rows for the user's name, so the list must show the count 2 in a cell
            // somewhere after the user name.
            _site.Sql("INSERT INTO Points (UserName, Type, CreationDate, DeleteDate) VALUES ('listeduser', 1, @p0, @p0), ('listeduser', 2, @p0, @p0)", DateTime.Now);
            var list = await admin.GetStringAsync("/Admin/UserAdmin");
            Assert.Matches("listeduser[\\s\\S]*?<td>2</td>", list);

            // Users are edited by their string Id; the new email is read back from the table.
            await Post(admin, "/Admin/UserAdmin/Edit", Site.Form("Id", "listed-user", "FirstName", "Louise", "LastName", "Reed", "Email", "louise@example.test"));
            Assert.Equal("louise@example.test", _site.Sql("SELECT Email FROM AspNetUsers WHERE Id = 'listed-user'"));
            // Delete works with the string Id too, giving /Admin/UserAdmin/Delete/listed-user.
            await Delete(admin, "/Admin/UserAdmin", "listed-user");
            Assert.DoesNotContain("listeduser", await admin.GetStringAsync("/Admin/UserAdmin"));
        }
    }
}
