/*
 * Shows a teaser poll on GET. On POST it records the visitor's vote through PromoNetHelper and
 * renders the same view in result mode. A lang of exactly "fr-ca" selects the French view in both
 * cases.
 */
using LANRENEX.Helpers;
using PromoNet;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class TeaserController : Controller
    {
        [HttpGet]
        public ActionResult Index(string lang)
        {
            ViewBag.IsPoll = true;
            ViewBag.IsCorrect = true;

            if (lang == "fr-ca")
            {
                return View("Index-Fr");
            }

            return View();
        }

        //POST
        [HttpPost]
        public ActionResult Index(int id, int option, string lang)
        {
            ViewBag.IsPoll = false;
            // Only option id 343 is treated as the correct answer.
            ViewBag.IsCorrect = option == 343;

            PollVote pollVote = new PollVote();
            // The IPv6 loopback is rewritten to its IPv4 form, so local votes store one consistent
            // address.
            pollVote.IPAddress = Request.UserHostAddress == "::1" ? "127.0.0.1" : Request.UserHostAddress;
            pollVote.OptionId = option;

            new PromoNetHelper().CreatePollEntry(id, pollVote);
            
            if (lang == "fr-ca")
            {
                return View("Index-Fr");
            }

            return View();
        }
    }
}
