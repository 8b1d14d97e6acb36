/*
 * Admin screens for the lessons that the article and recipe forms offer as a lesson choice. The
 * list is sorted by DisplayOrder. Edit and create forward the LessonViewModel, with the uploaded
 * image and thumbnail files, to LessonService. Invalid posts redisplay the form with the bound
 * model.
 */
using LANRENEX.Models;
using LANRENEX.Services;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANRENEX.Helpers;

namespace LANRENEX.Areas.Admin.Controllers
{
    /// <summary>
    /// ValidateInput(false) lets posted lesson fields contain HTML markup without request
    /// validation rejecting them.
    /// </summary>
    [Authorize(Users = Constants.AdminUserName)]
    [ValidateInput(false)]
    public class LessonAdminController : Controller
    {
        private LANRENEX.Services.LessonService _service { get; set; }
        public LessonAdminController()
        {
            _service = new LANRENEX.Services.LessonService();
        }

        public ActionResult Index()
        {
            // Sorts by ascending DisplayOrder; ToList runs the query here, so the view gets a
            // materialized list.
            var items = _service.GetAll().OrderBy(x => x.DisplayOrder).ToList();
            return View(items);
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            var item = _service.Get(id);
            if (item == null)
            {
                return RedirectToAction("Index");
            }
            // Called on the entity before LessonViewModel copies it, so its changes reach the
            // form.
            AssetHelper.Process(item);
            LessonViewModel model = new LessonViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(LessonViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            _service.Update(model, image, thumbnail);

            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult Create()
        {
            LessonViewModel model = new LessonViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(LessonViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            _service.Create(model, image, thumbnail);
            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // An unknown id and a successful delete both end on Index.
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
