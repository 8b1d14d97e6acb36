using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
	public class BgccController : BaseController
	{
		/// <summary>
		/// Output is cached for five seconds per signed-in user and language, as the page shows
		/// the visitor's name and points.
		/// </summary>
		[OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user")]
		public ActionResult Index()
		{
			ViewBag.BodyClass = "bgcc";

			return View();
		}
	}
}
