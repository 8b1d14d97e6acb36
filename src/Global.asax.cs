/*
 * Sets up the MVC application at start and supplies the custom output-cache key.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace LANRENEX
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            // Areas are registered before RouteConfig, so area routes are tried ahead of the
            // site's Default route; the database is prepared last.
            AreaRegistration.RegisterAllAreas();
            GlobalFilters.Filters.Add(new RouteNameFilter());
            GlobalFilters.Filters.Add(new TeaserActionFilter());
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new LanrenexViewEngine());

            DatabaseConfig.Initialize();
        }

        /// <summary>
        /// Output cached with VaryByCustom = "user" is kept apart per signed-in user and language.
        /// </summary>
        public override string GetVaryByCustomString(HttpContext context, string custom)
        {
            if (custom == "user")
            {
                var language = context.Request.Cookies[Constants.LanguageCookie];
                // For example, user kid000042 with a language cookie of fr gives "kid000042|fr",
                // while an anonymous visitor without the cookie gives "|".
                return context.User.Identity.Name + "|" + (language == null ? "" : language.Value);
            }
            return base.GetVaryByCustomString(context, custom);
        }
    }
}
