/*
 * Admin create, edit, list and delete screens for articles. Each action builds or forwards an
 * ArticleViewModel, with the uploaded image and thumbnail files, to ArticleService, then redirects
 * to Index. Every create and edit action fills ViewData["LessonId"] with the active lessons from
 * LessonService so the form can link an article to a lesson. The POST handlers rebuild that list
 * before checking ModelState, because an invalid post redisplays the same view and needs the list
 * again.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Services;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin.Controllers
{
    /// <summary>
    /// Only the user whose name equals Constants.AdminUserName is authorized. ValidateInput(false)
    /// turns off ASP.NET request validation, so posted article fields may contain HTML markup.
    /// </summary>
    [Authorize(Users = Constants.AdminUserName)]
    [ValidateInput(false)]
    public class ArticleAdminController : Controller
    {
        private LANRENEX.Services.ArticleService _service { get; set; }
        private LANRENEX.Services.LessonService _lService { get; set; }
        public ArticleAdminController()
        {
            _service = new LANRENEX.Services.ArticleService();
            _lService = new LANRENEX.Services.LessonService();
        }

        public ActionResult Index()
        {
            var items = _service.GetAll();
            return View(items);
        }

        [HttpGet]
        public ActionResult Create()
        {
            // Select is lazy, so the lesson query runs when the view enumerates the list, not
            // here.
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var item = new SelectListItem();
                item.Text = b.Title;
                item.Value = b.Id.ToString();
                return item;
            });
            ArticleViewModel model = new ArticleViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(ArticleViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var item = new SelectListItem();
                item.Text = b.Title;
                item.Value = b.Id.ToString();
                return item;
            });
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            _service.Create(model, image, thumbnail);
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            var item = _service.Get(id);
            if (item == null)
            {
                return RedirectToAction("Index");
            }
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var el = new SelectListItem();
                el.Text = b.Title;
                el.Value = b.Id.ToString();
                // Preselects the lesson the stored article already points to; if no lesson
                // matches, nothing is selected.
                el.Selected = (b.Id == item.LessonId);
                return el;
            });
            // Runs on the entity before ArticleViewModel copies it, so any change it makes to item
            // reaches the form.
            AssetHelper.Process(item);
            ArticleViewModel model = new ArticleViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(ArticleViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            ViewData["LessonId"] = _lService.GetAll().Where(x => x.IsActive).Select(b => {
                var el = new SelectListItem();
                el.Text = b.Title;
                el.Value = b.Id.ToString();
                // Preselection follows the posted LessonId, so a redisplayed form keeps the
                // admin's choice.
                el.Selected = (b.Id == model.LessonId);
                return el;
            });
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            _service.Update(model, image, thumbnail);

            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // An unknown id is not an error: both branches end on Index, so a repeated delete just
            // returns to the list.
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
