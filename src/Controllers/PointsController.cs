/*
 * Takes posted activity and, only for signed-in users posting the Game type, stores it as a point
 * without waiting for the save.
 */
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class PointsController : Controller
    {
        protected PointsService _points { get; set; }

        public PointsController () : base()
        {
            this._points = new PointsService();
        }


        [HttpPost]
        public JsonResult Index(PointsViewModel model)
        {
            // Stays empty unless a Game point is queued, so an empty JSON string tells the client
            // nothing was recorded.
            var userName = "";
            if (User.Identity.IsAuthenticated)
            {
                if (model.Type == ActivityType.Game)
                {
                    var point = new Point()
                    {
                        UserName = User.Identity.Name,
                        Type = model.Type,
                        Data = model.Data
                    };
                    // The task is not awaited, so the response returns before Create finishes.
                    Task.Run(() => { 
                        _points.Create(point);
                    }).ConfigureAwait(false);
                    userName = User.Identity.Name;
                }
            }


            return Json(userName);
        }
    }
}
