/*
 * Builds the Identity user manager and sign-in manager for each OWIN request. The user manager
 * wraps a user store over the request's ApplicationDbContext. The sign-in manager takes that same
 * user manager and the request's authentication manager, so both work on one context per request.
 */
using LANRENEX.Models.Database;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;

namespace LANRENEX
{
    /// <summary>
    /// E-mails are unique; the site generates passwords of 8 and 15 letters and digits.
    /// </summary>
    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(UserStore<ApplicationUser> store)
            : base(store)
        {
        }

        public static ApplicationUserManager Create(IdentityFactoryOptions<ApplicationUserManager> options, IOwinContext context)
        {
            // context.Get returns the per-request context registered in Startup.
            // RequireUniqueEmail makes creating a user with an e-mail that is already stored fail
            // validation.
            return new ApplicationUserManager(new UserStore<ApplicationUser>(context.Get<ApplicationDbContext>()))
            {
                RequireUniqueEmail = true,
                RequiredPasswordLength = 6
            };
        }
    }

    public class ApplicationSignInManager : SignInManager<ApplicationUser, string>
    {
        public ApplicationSignInManager(ApplicationUserManager userManager, IAuthenticationManager authenticationManager)
            : base(userManager, authenticationManager)
        {
        }

        public static ApplicationSignInManager Create(IdentityFactoryOptions<ApplicationSignInManager> options, IOwinContext context)
        {
            return new ApplicationSignInManager(context.GetUserManager<ApplicationUserManager>(), context.Authentication);
        }
    }
}
