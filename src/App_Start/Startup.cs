using LANRENEX.Models.Database;
using Microsoft.Owin;
using Owin;

[assembly: OwinStartup(typeof(LANRENEX.Startup))]

namespace LANRENEX
{
    public class Startup
    {
        /// <summary>
        /// One database context, user manager and sign-in manager a request.
        /// </summary>
        public void Configuration(IAppBuilder app)
        {
            app.CreatePerOwinContext(ApplicationDbContext.Create);
            app.CreatePerOwinContext<ApplicationUserManager>(ApplicationUserManager.Create);
            app.CreatePerOwinContext<ApplicationSignInManager>(ApplicationSignInManager.Create);
        }
    }
}
