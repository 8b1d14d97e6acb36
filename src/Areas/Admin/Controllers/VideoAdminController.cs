/*
 * Admin pages to list, create, edit and delete lesson videos, open only to the admin user name.
 * Each form posts a VideoViewModel and an optional thumbnail file to VideoService. Invalid input
 * redisplays the form, and every finished action redirects to the list.
 */
using LANRENEX.Models;
using LANRENEX.Services;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin.Controllers
{
    [Authorize(Users = Constants.AdminUserName)]
    public class VideoAdminController : Controller
    {
        private LANRENEX.Services.VideoService _service { get; set; }
        public VideoAdminController()
        {
            _service = new LANRENEX.Services.VideoService();
        }

        public ActionResult Index()
        {
            var items = _service.GetAll();
            return View(items);
        }

        [HttpGet]
        public ActionResult Create()
        {
            VideoViewModel model = new VideoViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(VideoViewModel model, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            // Only a thumbnail upload is handled here; the image argument is always null.
            _service.Create(model, null, thumbnail);
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            var item = _service.Get(id);
            // A missing video redirects rather than failing; otherwise the edit model is built
            // from the stored entity.
            if (item == null)
            {
                return RedirectToAction("Index");
            }

            VideoViewModel model = new VideoViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(VideoViewModel model, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            _service.Update(model, null, thumbnail);

            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Delete is reached only by a POST carrying an anti-forgery token, and an unknown id
            // redirects without calling the service.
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
