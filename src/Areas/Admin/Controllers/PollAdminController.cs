/*
 * Admin screens for polls, with no file uploads: each action maps between PollViewModel and the
 * stored poll through PollService. Invalid posts return the same view with the bound model, so the
 * admin's input is shown again. Valid posts redirect to Index.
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
    public class PollAdminController : Controller
    {
        private LANRENEX.Services.PollService _service { get; set; }
        public PollAdminController()
        {
            _service = new LANRENEX.Services.PollService();
        }

        public ActionResult Index()
        {
            var items = _service.GetAll();
            return View(items);
        }

        [HttpGet]
        public ActionResult Create()
        {
            PollViewModel model = new PollViewModel();
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(PollViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            _service.Create(model);
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            // A stale or unknown id sends the admin back to the list instead of showing an empty
            // form.
            var item = _service.Get(id);
            if (item == null)
            {
                return RedirectToAction("Index");
            }

            PollViewModel model = new PollViewModel(item);
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(PollViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            _service.Update(model);

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Delete accepts only POST with a valid anti-forgery token, so a plain GET request does
        /// not reach it.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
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
