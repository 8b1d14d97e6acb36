/*
 * Admin screens for recipes, shown in three lists from RecipeService: GetAll on Index, GetAllUsers
 * with sortable columns on UserRecipes, and GetWinners on WinnerRecipes. Create and edit posts
 * rebuild the ingredient and step arrays from numbered form fields rather than from model binding.
 * They then pass the model, with the image and thumbnail uploads, to the service. After saving,
 * the redirect depends on the recipe: IsWinner goes to WinnerRecipes, and on edit a null LessonId
 * goes to UserRecipes.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin.Controllers
{
    /// <summary>
    /// Only the admin user name is authorized, and request validation is off so that recipe text
    /// may contain HTML.
    /// </summary>
    [Authorize(Users = Constants.AdminUserName)]
    [ValidateInput(false)]
    public class RecipeAdminController : Controller
    {
        private LANRENEX.Services.RecipeService _service { get; set; }
        private LANRENEX.Services.LessonService _lService { get; set; }
        public RecipeAdminController()
        {
            _service = new LANRENEX.Services.RecipeService();
            _lService = new LANRENEX.Services.LessonService();
        }

        public ActionResult Index()
        {
            var items = _service.GetAll();
            return View(items);
        }

        public ActionResult UserRecipes(string sort, string order)
        {
            // AsQueryable lets each OrderBy result, an IOrderedQueryable, be assigned back to
            // items.
            var items = _service.GetAllUsers().AsQueryable();

            // A missing order means ascending; any value other than "asc", such as "desc", sorts
            // descending.
            if (String.IsNullOrWhiteSpace(order))
            {
                order = "asc";
            }
            // An unknown or empty sort leaves the service's order as it is.
            if (sort == "Name")
            {
                // First and last names are joined with no separator, so "Ann" + "Lee" sorts as
                // "AnnLee".
                items = order == "asc" ? items.OrderBy(x => x.User.FirstName + x.User.LastName) : items.OrderByDescending(x => x.User.FirstName + x.User.LastName);
            }
            else if (sort == "Province")
            {
                items = order == "asc" ? items.OrderBy(x => x.User.Province) : items.OrderByDescending(x => x.User.Province);
            }
            else if (sort == "IsActive")
            {
                items = order == "asc" ? items.OrderBy(x => x.IsActive) : items.OrderByDescending(x => x.IsActive);
            }
            else if (sort == "Date")
            {
                items = order == "asc" ? items.OrderBy(x => x.CreatedDate) : items.OrderByDescending(x => x.CreatedDate);
            }
            // The view receives the direction actually used, which is "asc" when none was posted.
            ViewBag.Order = order;
            return View(items.ToList());
        }

        public ActionResult WinnerRecipes()
        {
            var items = _service.GetWinners();
            return View(items);
        }

        [HttpGet]
        public ActionResult Create()
        {
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var item = new SelectListItem();
                item.Text = b.Title;
                item.Value = b.Id.ToString();
                return item;
            });
            RecipeViewModel model = new RecipeViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(RecipeViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var item = new SelectListItem();
                item.Text = b.Title;
                item.Value = b.Id.ToString();
                return item;
            });

            List<ItemViewModel> ingredients = new List<ItemViewModel>();
            List<ItemViewModel> steps = new List<ItemViewModel>();

            // Each ingredient or step arrives as a numbered pair of fields: "IngEnglish3" is read
            // together with "IngFrench3", and the suffix 3 becomes DisplayOrder. The French field
            // must be posted as well, because GetValues returns null for an absent key and First
            // then throws. A suffix that is empty or not a number makes Convert.ToInt32 throw
            // FormatException.
            foreach (var key in Request.Form.AllKeys)
            {
                if (key.StartsWith("IngEnglish"))
                {
                    // Every rebuilt row starts with Id 0. The list follows the form's key order,
                    // while DisplayOrder keeps the number taken from the field name.
                    var item = new ItemViewModel() { Id = 0 };
                    item.Content = Request.Form.GetValues(key).First();
                    item.ContentFrench = Request.Form.GetValues(key.Replace("English","French")).First();
                    item.DisplayOrder = Convert.ToInt32(key.Replace("IngEnglish", ""));
                    ingredients.Add(item);
                }
                if (key.StartsWith("StepEnglish"))
                {
                    var item = new ItemViewModel() { Id = 0 };
                    item.Content = Request.Form.GetValues(key).First();
                    item.ContentFrench = Request.Form.GetValues(key.Replace("English", "French")).First();
                    item.DisplayOrder = Convert.ToInt32(key.Replace("StepEnglish", ""));
                    steps.Add(item);
                }
            }
            // These arrays replace whatever model binding put in Ingredients and Steps. They are
            // set before the ModelState check, so an invalid post redisplays the rows the admin
            // entered.
            model.Ingredients = ingredients.ToArray();
            model.Steps = steps.ToArray();

            if (!ModelState.IsValid)
            {
                return View(model);
            }
            _service.Create(model, image, thumbnail);

            // A winning recipe returns to its own list; every other new recipe goes to Index.
            if (model.IsWinner)
            {
                return RedirectToAction("WinnerRecipes");
            }
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            // Unlike Delete, this lookup passes true as a second argument to Get.
            var item = _service.Get(id, true);
            if (item == null)
            {
                return RedirectToAction("Index");
            }
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var el = new SelectListItem();
                el.Text = b.Title;
                el.Value = b.Id.ToString();
                el.Selected = (b.Id == item.LessonId);
                return el;
            });
            AssetHelper.Process(item);
            RecipeViewModel model = new RecipeViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(RecipeViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var el = new SelectListItem();
                el.Text = b.Title;
                el.Value = b.Id.ToString();
                el.Selected = (b.Id == model.LessonId);
                return el;
            });
            List<ItemViewModel> ingredients = new List<ItemViewModel>();
            List<ItemViewModel> steps = new List<ItemViewModel>();

            // Uses the same numbered-field parsing as Create. Each row gets Id 0 whatever it had
            // before, so the service receives the posted rows without their stored ids.
            foreach (var key in Request.Form.AllKeys)
            {
                if (key.StartsWith("IngEnglish"))
                {
                    var item = new ItemViewModel() { Id = 0 };
                    item.Content = Request.Form.GetValues(key).First();
                    item.ContentFrench = Request.Form.GetValues(key.Replace("English", "French")).First();
                    item.DisplayOrder = Convert.ToInt32(key.Replace("IngEnglish", ""));
                    ingredients.Add(item);
                }
                if (key.StartsWith("StepEnglish"))
                {
                    var item = new ItemViewModel() { Id = 0 };
                    item.Content = Request.Form.GetValues(key).First();
                    item.ContentFrench = Request.Form.GetValues(key.Replace("English", "French")).First();
                    item.DisplayOrder = Convert.ToInt32(key.Replace("StepEnglish", ""));
                    steps.Add(item);
                }
            }
            model.Ingredients = ingredients.ToArray();
            model.Steps = steps.ToArray();

            if (!ModelState.IsValid)
            {
                return View(model);
            }
            _service.Update(model, image, thumbnail);

            // The checks run in order: a winner goes to WinnerRecipes even if it has no lesson.
            // Otherwise a recipe with a null LessonId returns to UserRecipes, and all the rest go
            // to Index.
            if (model.IsWinner)
            {
                return RedirectToAction("WinnerRecipes");
            }
            else if (model.LessonId == null)
            {
                return RedirectToAction("UserRecipes");
            }
            else
                return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Every outcome, including an unknown id, returns to Index, whichever list the recipe
            // was shown in.
            var item = _service.Get(id);
            if (item == null)
            {
                return RedirectToAction("Index");
            }
            _service.Delete(id);
            return RedirectToAction("Index");
        }
    }
}
