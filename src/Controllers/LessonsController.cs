/*
 * Serves the public lesson pages: a list of active lessons in display order and a single-lesson
 * page, both output-cached per user.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Linq;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class LessonsController : BaseController
    {
        private LessonService _service { get; set; }

        public LessonsController()
        {
            _service = new LessonService();
        }

        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user")]
        public ActionResult Index()
        {
            // Inactive lessons are filtered out here, so they never appear in the list.
            var items = _service.GetAll().Where(x => x.IsActive).OrderBy(x => x.DisplayOrder).ToList();

            ViewBag.BodyClass = "lessons";

            return View(items);
        }

        /// <summary>
        /// VaryByParam on id keeps a separate cached page for each lesson as well as for each user.
        /// </summary>
        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user", VaryByParam = "id")]
        public ActionResult View(int id)
        {
            Lesson lesson = _service.Get(id, true);

            if (lesson.IsActive)
            {
                ViewBag.BodyClass = "lessons";

                return View(lesson);
            }

            // An inactive lesson falls through to the Index view instead of showing its content.
            return View("Index");
        }
    }
}
