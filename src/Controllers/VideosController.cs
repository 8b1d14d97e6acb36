/*
 * Shows a single video page and logs the visit as content activity. An active video is rendered
 * with the lessons body class, and for a signed-in user a Content point carrying the video title
 * is saved through _points. Inactive videos send the visitor back to the Lessons index instead.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class VideosController : BaseController
    {

        private VideoService _service { get; set; }

        public VideosController()
            : base()
        {
            this._service = new VideoService();
        }

        public ActionResult View(int id)
        {
            var item = _service.Get(id, true);
            if (item.IsActive)
            {
                if (User.Identity.IsAuthenticated)
                {
                    var point = new Point()
                    {
                        UserName = User.Identity.Name,
                        Type = ActivityType.Content,
                        Data = item.Title
                    };
                    // Not awaited, so the page renders without waiting for the point to be stored.
                    Task.Run(() => {
                        _points.Create(point);
                    }).ConfigureAwait(false);
                }
                ViewBag.BodyClass = "lessons";
                return View(item);
            }
            else
            {
                return RedirectToAction("Index", "Lessons");
            }
        }

    }
}
