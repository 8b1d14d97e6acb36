/*
 * Admin pages for members, open only to the admin user name. Index lists every user with the
 * points total PointsService counts, Edit shows and saves names and e-mail, and Delete removes a
 * user. Each action hands its work to UserService and then redirects to the list.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using LANRENEX.Services.Interfaces;
using System.Linq;
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin.Controllers
{
    [Authorize(Users = Constants.AdminUserName)]
    public class UserAdminController : Controller
    {
        private IUserService _service { get; set; }
        private PointsService _points { get; set; }
        public UserAdminController()
        {
            _service = new UserService();
            _points = new PointsService();
        }

        public ActionResult Index()
        {
            // GetAll returns a list, so this projection runs in memory, and points are counted
            // with a separate context and query for each user, one query per member.
            var items = _service.GetAll().Select(x => new UserAdminModel
            {
                Id = x.Id,
                FirstName = x.FirstName,
                LastName = x.LastName,
                UserName = x.UserName,
                Email = x.Email,
                Points = _points.Get(x.UserName)
            }).ToList();
            return View(items);
        }

        [HttpGet]
        public ActionResult Edit(string id)
        {
            // An unknown id sends the admin back to the list instead of showing an empty form.
            var item = _service.GetAll().FirstOrDefault(x => x.Id == id);
            if (item == null)
            {
                return RedirectToAction("Index");
            }
            UserAdminModel model = new UserAdminModel { Id = item.Id, FirstName = item.FirstName, LastName = item.LastName, UserName = item.UserName, Email = item.Email };
            return View(model);
        }

        [HttpPost]
        public ActionResult Edit(UserAdminModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // Only Id, the names and the e-mail are set on the user passed to Update.
            _service.Update(new ApplicationUser { Id = model.Id, FirstName = model.FirstName, LastName = model.LastName, Email = model.Email });

            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(string id)
        {
            _service.Delete(id);
            return RedirectToAction("Index");
        }
    }
}
