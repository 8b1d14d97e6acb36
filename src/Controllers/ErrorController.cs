/*
 * Renders the error page, styled with the home page's body class.
 */
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
	public class ErrorController : Controller
	{
		public ActionResult Index()
		{
			ViewBag.BodyClass = "home";
			return View();
		}
	}
}
