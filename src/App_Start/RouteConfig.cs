/*
 * Registers the site's URL routes: one view route for each public section, then the generic
 * controller/action/id route.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace LANRENEX
{
    public class RouteConfig
    {
        /// <summary>
        /// The page URLs that LinkHelper builds, /&lt;section&gt;/view/{id}/{slug}, then the default.
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Section routes come before Default so they match first. Each route is named after
            // its section, so sections must not repeat. For example, /recipes/view/12/apple-pie
            // goes to Recipes.View with id 12.
            MapView(routes, "nutrition-activities-for-kids", "Lessons");
            MapView(routes, "articles", "Articles");
            MapView(routes, "videos", "Videos");
            MapView(routes, "recipes", "Recipes");
            MapView(routes, "kids-recipes", "Gallery");
            MapView(routes, "winners", "Winners");
            MapView(routes, "cooking-games-for-kids", "Games");

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }

        private static void MapView(RouteCollection routes, string section, string controller)
        {
            // The id constraint admits digits only, so /videos/view/abc falls through to the
            // Default route.
            routes.MapRoute(section, section + "/view/{id}/{slug}", new { controller = controller, action = "View", slug = UrlParameter.Optional }, new { id = @"\d+" });
        }
    }
}
