using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using PromoNet;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
	public class ArticlesController : BaseController
    {
		private ArticleService _service { get; set; }

		public ArticlesController()
		{
			_service = new ArticleService();
		}

		public ActionResult View(int id)
        {
			var _article = _service.Get(id, true);
			// Inactive lessons are never shown; the visitor is sent to the lessons index instead.
			if (_article.IsActive)
			{
				if (User.Identity.IsAuthenticated)
				{
					var _activity = new Point()
					{
						UserName = User.Identity.Name,
						Type = ActivityType.Content,
						Data = _article.Title
					};
					// Fire-and-forget, so the page renders without waiting for the point to be
					// recorded.
					Task.Run(() => _points.Create(_activity)).ConfigureAwait(false);
				}

				ViewBag.BodyClass = "lessons";
				return View(_article);
			}
			else
			{
				return RedirectToAction("Index", "Lessons");
			}
        }
    }
}
