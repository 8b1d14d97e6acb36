/*
 * Shows a single active recipe and sends inactive ones to the Lessons index. For signed-in viewers
 * it also records a content-activity point named after the recipe title.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System;
using System.Web.Mvc;
using System.Threading.Tasks;

namespace LANRENEX.Controllers
{
    public class RecipesController : BaseController
    {
        private RecipeService _service { get; set; }

        public RecipesController()
        {
            _service = new RecipeService();
        }

        /// <summary>
        /// With output caching, a cached response skips this method, so points are recorded only
        /// when the cache misses.
        /// </summary>
        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "id")]
        public ActionResult View(int id)
        {
            var recipe = _service.Get(id, true);

            if (recipe.IsActive)
            {
                if (User.Identity.IsAuthenticated)
                {
                    Point point = new Point
                    {
                        UserName = User.Identity.Name,
                        Type = Models.ActivityType.Content,
                        Data = recipe.Title
                    };

                    // The point is created on a background task that is not awaited, so the page
                    // is returned without waiting for it.
                    _ = Task.Run(() =>
                    {
                        _points.Create(point);
                    }).ConfigureAwait(false);
                }

                ViewBag.BodyClass = "lessons";
                return View(recipe);
            }

            return RedirectToAction("Index", "Lessons");
        }
    }
}
