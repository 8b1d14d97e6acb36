/*
 * Shows one article by id and sends the visitor to the lessons index when it is inactive. When a
 * signed-in visitor views an active article, it also records a content activity point that carries
 * the article title.
 */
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
			var article = _service.Get(id, true);
			// Inactive articles are never shown; the visitor is sent to the lessons index instead.
			if (article.IsActive)
			{
				if (User.Identity.IsAuthenticated)
				{
					var activity = new Point()
					{
						UserName = User.Identity.Name,
						Type = ActivityType.Content,
						Data = article.Title
					};
					// The point is saved on a thread-pool task that is not awaited, so the page
					// returns without waiting for it.
					Task.Run(() => _points.Create(activity)).ConfigureAwait(false);
				}

				ViewBag.BodyClass = "lessons";
				return View(article);
			}
			else
			{
				return RedirectToAction("Index", "Lessons");
			}
        }
    }
}
