/*
 * Gives every derived controller shared work that runs after each action. It replaces
 * ViewBag.Analytics with rendered analytics markup built from a page name, and for signed-in users
 * puts their point total and star count in ViewBag. Point totals come from a PointsService and are
 * kept in the HTTP cache under a per-user key with sliding expiration, so most requests skip the
 * service. Helpers copy Identity errors into model state and detect local or pre-production hosts,
 * which changes the analytics output.
 */
using LANRENEX.Models;
using LANRENEX.Services;
using Microsoft.AspNet.Identity;
using System;
using System.Data.Entity;
using System.Text.RegularExpressions;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Derived controllers record points through this as well, and each controller instance
        /// creates its own.
        /// </summary>
        protected PointsService _points { get; set; }

        public BaseController()
        {
            _points = new PointsService();
        }

        protected void AddErrors(IdentityResult result)
        {
            foreach (var error in result.Errors)
            {
                // The empty key ties each error to the model as a whole rather than to one field.
                ModelState.AddModelError("", error);
            }
        }

        protected bool IsDevelopment()
        {
            bool result = Request.IsLocal;

            if (!result)
            {
                // Matches an authority that begins with one of these labels and a dot, ignoring
                // case, so "Dev.site.org" matches but "devx.site.org" does not.
                Regex regex = new Regex("^(dev|branch|test|ext-promos)\\.", RegexOptions.IgnoreCase);

                result = regex.IsMatch(Request.Url.Authority);
            }

            return result;
        }

        protected override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            base.OnActionExecuted(filterContext);

            var url = filterContext.HttpContext.Request.Url.Host.Contains("defidespetitschefs") ? "/promos/defidespetitschefs/" : "/promos/kidfoodnation/";

            using (System.IO.StringWriter writer = new System.IO.StringWriter())
            {
                string name;

                // An action may set ViewBag.Analytics to a custom page name, and the request path
                // is used otherwise; either way the value is overwritten below with the rendered
                // markup.
                if (String.IsNullOrEmpty(ViewBag.Analytics))
                {
                    name = Request.Path;
                }
                else
                {
                    name = ViewBag.Analytics;
                }

                name = url + name;

                // https://stackoverflow.com/a/11413838
                var pattern = @"/[0-9]+/";
                // Numeric path segments are collapsed so all items share one page name, e.g.
                // "/promos/kidfoodnation/recipes/42/" becomes "/promos/kidfoodnation/recipes/".
                name = Regex.Replace(name, pattern, "/");

                SiteCatalystRenderer renderer = new SiteCatalystRenderer(name);
                // The flag is false on local or pre-production hosts.
                renderer.Render(writer, !IsDevelopment());

                ViewBag.Analytics = writer.GetStringBuilder().ToString();
            }

            if (Request.IsAuthenticated)
            {
                ViewBag.BodyClass = ViewBag.BodyClass + " registered";

                int points = 0;
                string key = PointsService.CacheKey(User.Identity.Name);

                var cache = HttpContext.Cache;

                // A cache hit skips the service entirely, so a total can be up to one idle period
                // old.
                if (cache[key] != null)
                {
                    points = (int)cache[key];
                }
                else
                {
                    points = _points.Get(User.Identity.Name);

                    // cache entry with 5 min sliding expiration
                    cache.Add(key, points, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, Constants.CacheFor, 0),
                    System.Web.Caching.CacheItemPriority.Normal, null);
                }

                // Stars are derived from the total, whether it came from the cache or from the
                // service.
                int stars = _points.GetStars(points);

                ViewBag.Points = points;
                ViewBag.Stars = stars;
            }
        }
    }
}
