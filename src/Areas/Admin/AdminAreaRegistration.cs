/*
 * Registers the Admin MVC area so URLs beginning with Admin/ reach its controllers, with a bare
 * Admin/ landing on UserAdmin's Index action.
 */
using System.Web.Mvc;

namespace LANRENEX.Areas.Admin
{
    public class AdminAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Admin";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Example: Admin/ resolves to controller UserAdmin, action Index, no id.
            context.MapRoute(
                "Admin_default",
                "Admin/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional, controller= "UserAdmin" }
            );
        }
    }
}
