/*
 * Lists winning recipes a page at a time, newest first, and shows a single active winner. Both
 * actions are output-cached, keyed by the custom user value plus the page or id parameter.
 */
using LANRENEX.Models;
using LANRENEX.Services;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class WinnersController : BaseController
    {

        private RecipeService _service { get; set; }

        private int pageSize = 11;

        public WinnersController()
            : base()
        {
            this._service = new RecipeService();
        }
        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "page")]
        public ActionResult Index(int? page)
        {
            if (null == page || page < 1) page = 1;

            var recipes = _service.GetWinners().OrderByDescending(x => x.CreatedDate).ToList();
            // With 23 winners this gives ceil(23 / 11) = 3 pages, so a request for page 5 is
            // clamped to 3 and skips 22 to show only the last recipe. With no winners totalPages
            // is 0 and page becomes 0, so Skip gets -11 and returns the whole empty list.
            int totalPages = (int)Math.Ceiling((double)recipes.Count / this.pageSize);

            if (page > totalPages) page = totalPages;

            // get the page items
            recipes = recipes
                .Skip(((int)page - 1) * this.pageSize)
                .Take(this.pageSize).ToList();

            ViewBag.TotalPages = totalPages;
            ViewBag.Page = page;
            ViewBag.BodyClass = "winners";
            return View(recipes);
        }

        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "id")]
        public ActionResult View(int id)
        {
            var recipe = _service.Get(id,true);
            if (recipe.IsActive)
            {
                ViewBag.BodyClass = "winners";
                return View(recipe);
            }
            else
            {
                // An inactive recipe falls back to the Index view instead of redirecting.
                return View("Index");
            }
        }
    }
}
