/*
 * Pages through every user's active recipes, newest first, and shows a single active recipe. Both
 * actions are output-cached per user and per page number or id.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Linq;
using System;
using System.Web.Mvc;
using System.Web.Security;
using System.Web;

namespace LANRENEX.Controllers
{
    public class GalleryController : BaseController
    {
        readonly int pageSize = 11;
        private RecipeService _service { get; set; }

        public GalleryController()
        {
            _service = new RecipeService();
        }

        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "page")]
        public ActionResult Index(int? page)
        {
            // A missing, zero or negative page number falls back to the first page.
            if (!page.HasValue || page < 1)
            { page = 1; }

            var recipes = _service.GetAllUsers()
                .Where(x => x.IsActive)
                .OrderByDescending(x => x.CreatedDate).ToList();

            // create total pages
            var totalRecords = recipes.Count;
            // The whole filtered list is loaded first and then counted and sliced in memory; e.g.
            // 23 recipes give ceil(23/11) = 3 pages, and a request for page 5 is clamped to 3,
            // which skips 22 and returns the last recipe.
            var totalPages = (int)(Math.Ceiling((double)totalRecords / pageSize));
            if (page > totalPages)
            { page = totalPages; }

            // because i am lazy, i just performed a subset of the same query on my current data
            recipes = recipes.Skip((page.Value - 1) * pageSize)
                .Take(pageSize).ToList();

            ViewBag.TotalPages = totalPages;
            ViewBag.Page = page;
            ViewBag.BodyClass = "gallery";
            return View(recipes);
        }

        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "id")]
        public ActionResult View(int id)
        {
            var recipe = _service.Get(id, true);

            if (recipe.IsActive)
            {
                ViewBag.BodyClass = "gallery";
                return View(recipe);
            }

            // An inactive recipe renders the Index view without a model or paging values.
            return View("Index");
        }
    }
}
