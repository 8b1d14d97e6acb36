using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
	public class BgccController : BaseController
	{
		/// <summary>
		/// Output is cached for five seconds, so every visitor in that window gets the same
		/// rendered page.
		/// </summary>
		[OutputCache(Duration = 5)]
		public ActionResult Index()
		{
			ViewBag.BodyClass = "bgcc";

			return View();
		}
	}
}
