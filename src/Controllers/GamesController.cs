using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Linq;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class GamesController : BaseController
    {
        private GameService _service { get; set; }

        public GamesController()
        {
            _service = new GameService();
        }

        /// <summary>
        /// Index output is cached for five seconds, so order or item changes can take that long to
        /// show. Like lessons, only active games are listed.
        /// </summary>
        [OutputCache(Duration = Constants.CacheFor, VaryByCustom = "user")]
        public ActionResult Index()
        {
            var items = _service.GetAll().Where(x => x.IsActive).OrderBy(x => x.DisplayOrder).ToList();

            ViewBag.BodyClass = "games";

            return View(items);
        }

        public ActionResult View(int id)
        {
            Game game = _service.Get(id, true);

            // An inactive game renders the Index view with no model, not a redirect to the listing
            // action.
            if (game.IsActive)
            {
                ViewBag.BodyClass = "games";

                return View(game);
            }
            else
            {
                return View("Index");
            }
        }
    }
}
