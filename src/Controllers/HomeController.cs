/*
 * Shows the home page with the active poll and takes poll votes through PromoNetHelper, returning
 * the created entry as JSON. Requests to the French host get the French view and a fr-ca language
 * cookie that lasts seven days. Signed-in voters also earn a poll activity point, saved in the
 * background.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using PromoNet;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
	public class HomeController : BaseController
	{
		private PollService _polls { get; set; }

		public HomeController()
		{
			_polls = new PollService();
		}

		public ActionResult Index()
		{
			ViewBag.BodyClass = "home";
			var poll = _polls.GetActive();

			if (HttpContext.Request.Url.Host.Contains("fr-site.example"))
			{
				var cookie = new HttpCookie(Constants.LanguageCookie);
				cookie.Value = "fr-ca";
				cookie.Expires = System.DateTime.Now.AddDays(7);
				Response.Cookies.Add(cookie);

				return View("Index-Fr", poll);
			}

			return View(poll);
		}

		[HttpPost]
		public JsonResult Vote(int id, int option)
		{
			var helper = new PromoNetHelper();

			var vote = new PollVote();
			vote.IPAddress = Request.UserHostAddress == "::1" ? "127.0.0.1" : Request.UserHostAddress;
			vote.OptionId = option;

			var entry = helper.CreatePollEntry(id, vote);

			if (User.Identity.IsAuthenticated)
			{
				var activity = new Point()
				{
					UserName = User.Identity.Name,
					Type = ActivityType.Poll
				};
				Task.Run(() => _points.Create(activity)).ConfigureAwait(false);
			}

			return Json(entry);
		}
	}
}
