using LANRENEX.Helpers;
using System.Web.Mvc;
using System.Web.Routing;

namespace LANRENEX
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            GlobalFilters.Filters.Add(new RouteNameFilter());
            GlobalFilters.Filters.Add(new TeaserActionFilter());
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new LanrenexViewEngine());

            DatabaseConfig.Initialize();
        }
    }
}
