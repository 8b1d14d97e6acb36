/*
 * Admin create, edit, list and delete screens for games. Create and edit take two uploaded
 * thumbnails and pass them with the GameViewModel to GameService. Invalid posts redisplay the form
 * with the bound model, and valid ones redirect to Index.
 */
using LANRENEX.Models;
using LANRENEX.Services;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin.Controllers
{
    [Authorize(Users = Constants.AdminUserName)]
    public class GameAdminController : Controller
    {
        private LANRENEX.Services.GameService _service { get; set; }
        public GameAdminController()
        {
            _service = new LANRENEX.Services.GameService();
        }

        public ActionResult Index()
        {
            var items = _service.GetAll();
            return View(items);
        }

        [HttpGet]
        public ActionResult Create()
        {
            GameViewModel model = new GameViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(GameViewModel model, HttpPostedFileBase thumbnailfrench, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            // Model binding matches uploads by field name, so parameter order does not matter. The
            // service receives thumbnail first and thumbnailfrench second, the reverse of this
            // action's signature.
            _service.Create(model, thumbnail, thumbnailfrench);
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

            GameViewModel model = new GameViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(GameViewModel model, HttpPostedFileBase thumbnailfrench, HttpPostedFileBase thumbnail)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // Uses the same argument order as Create: thumbnail before thumbnailfrench.
            _service.Update(model, thumbnail, thumbnailfrench);

            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // An id that no longer exists returns to the list without calling Delete.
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
