/*
 * Unit tests that call the site's helpers, view engine and action filter directly, without the
 * running site. Context and Request are minimal HttpContextBase and HttpRequestBase subclasses
 * that supply only a URL and, when given, the language cookie. Teaser and Engine.PathFor wrap them
 * in a ControllerContext and return only the redirect URL or the chosen view path.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LANRENEX.Controllers;
using LANRENEX.Helpers;
using LANRENEX.Models.Database;
using Xunit;

namespace LANRENEX.Tests
{
    public class RuleTests
    {
        [Fact]
        public void LinksCarryTheIdAndASlugOfTheTitle()
        {
            // Links follow /kind/view/{id}/{slug}, and game links also carry a #play anchor.
            Assert.Equal("/nutrition-activities-for-kids/view/3/eat-a-rainbow", LinkHelper.GetLink(new Lesson { Id = 3, Title = "Eat a Rainbow!" }));
            Assert.Equal("/kids-recipes/view/8/pear-crumble", LinkHelper.GetLinkUser(new Recipe { Id = 8, Title = "Pear crumble" }));
            Assert.Equal("/cooking-games-for-kids/view/2/fruit-catcher#play", LinkHelper.GetLink(new Game { Id = 2, Title = "Fruit catcher" }));

            // Slugs lowercase the text, turn runs of spaces and punctuation into one hyphen and
            // trim the ends.
            Assert.Equal("hello-world", "  Hello,   World. ".ToSlug());
            // Accented letters are dropped rather than transliterated, so "è" and "û" vanish.
            Assert.Equal("crme-brle", "Crème brûlée".ToSlug());
            Assert.Equal("", ((string)null).ToSlug());
        }

        [Fact]
        public void TextsAreCutAfterTheirLimitAndStrippedOfTags()
        {
            Assert.Equal("abc", "abc".LimitTo(3));
            // LimitTo keeps the first n characters and appends "..." only when the text is longer;
            // a string of exactly n stays as it is.
            Assert.Equal("abc...", "abcd".LimitTo(3));
            Assert.Null(((string)null).LimitTo(3));
            Assert.Equal("hi there", "<p><b>hi</b> there</p>".StripHTML());
        }

        [Fact]
        public void AssetUrlsAreUnderTheAssetPathByKindAndId()
        {
            var recipe = new Recipe { Id = 5, Image = "big.jpg", Thumbnail = "small.jpg" };
            Assert.Equal("/assets/recipes/5/small.jpg", AssetHelper.GetThumbnail(recipe));
            // Process rewrites Image in place into its full asset URL.
            AssetHelper.Process(recipe);
            Assert.Equal("/assets/recipes/5/big.jpg", recipe.Image);
            Assert.Equal("/assets/games/7/jeu.png", AssetHelper.GetThumbnailFrench(new Game { Id = 7, ThumbnailFrench = "jeu.png" }));
            Assert.Equal("", AssetHelper.GetImage((Lesson)null));
        }

        [Fact]
        public void FrenchCookieSwapsPublicViewsForTheirFrenchTwins()
        {
            // Without a language cookie the requested view is kept.
            Assert.Equal("~/Views/Lessons/View.cshtml", Engine.PathFor(null, "~/Views/Lessons/View.cshtml"));
            Assert.Equal("~/Views/Lessons/View-Fr.cshtml", Engine.PathFor("fr-ca", "~/Views/Lessons/View.cshtml"));
            // A view that already ends in -Fr is not suffixed again.
            Assert.Equal("~/Views/Teaser/Index-Fr.cshtml", Engine.PathFor("fr-ca", "~/Views/Teaser/Index-Fr.cshtml"));
            // With French on, the forgot-password view is replaced by the French home view.
            Assert.Equal("~/Views/Home/Index-Fr.cshtml", Engine.PathFor("fr-ca", "~/Views/Join/ForgotPassword.cshtml"));
            // Admin area views stay English whatever the cookie.
            Assert.Equal("~/Areas/Admin/Views/LessonAdmin/Index.cshtml", Engine.PathFor("fr-ca", "~/Areas/Admin/Views/LessonAdmin/Index.cshtml"));
        }

        [Fact]
        public void TeaserModeSendsEveryOtherPageToTheTeaser()
        {
            // Controllers other than the teaser's are redirected, and the French host adds the
            // lang query.
            Assert.Equal("/teaser", Teaser(new ErrorController(), "http://www.kidfoodnation.example/"));
            Assert.Equal("/teaser/index?lang=fr-ca", Teaser(new ErrorController(), "http://fr-site.example/"));
            Assert.Null(Teaser(new TeaserController(), "http://www.kidfoodnation.example/"));
        }

        /// <summary>
        /// Runs the filter for a controller whose request has the given URL and no language cookie,
        /// and returns the redirect URL, or null when the filter set no redirect.
        /// </summary>
        private static string Teaser(Controller controller, string url)
        {
            controller.ControllerContext = new ControllerContext(new Context(url, null), new RouteData(), controller);
            var context = new ActionExecutingContext { Controller = controller };
            new TeaserActionFilter().OnActionExecuting(context);
            // The as-cast gives null for any other result or none at all.
            return (context.Result as RedirectResult)?.Url;
        }

        /// <summary>
        /// A nested subclass lets the test call CreateView directly.
        /// </summary>
        private class Engine : LanrenexViewEngine
        {
            public static string PathFor(string language, string viewPath)
            {
                var context = new ControllerContext(new Context("http://localhost/", language), new RouteData(), new ErrorController());
                // The master path is empty; ViewPath on the RazorView shows which file the engine
                // chose.
                return ((RazorView)new Engine().CreateView(context, viewPath, "")).ViewPath;
            }
        }

        private class Context : HttpContextBase
        {
            private readonly Request _request;

            public Context(string url, string language)
            {
                _request = new Request(url, language);
            }

            public override HttpRequestBase Request => _request;
        }

        private class Request : HttpRequestBase
        {
            private readonly Uri _url;
            private readonly HttpCookieCollection _cookies = new HttpCookieCollection();

            public Request(string url, string language)
            {
                _url = new Uri(url);
                // A null language adds no cookie, which is the English case.
                if (language != null)
                {
                    _cookies.Add(new HttpCookie("lanrenex-language", language));
                }
            }

            public override Uri Url => _url;

            public override HttpCookieCollection Cookies => _cookies;
        }
    }
}
