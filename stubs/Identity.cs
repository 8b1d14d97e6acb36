// Stand-in for ASP.NET Identity 2 (Microsoft.AspNet.Identity, .EntityFramework, .Owin), which is
// not served here: only the members the site calls. Users live in the AspNetUsers table through
// Entity Framework, passwords are hashed with PBKDF2, and signing in rides on Forms authentication.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    using System;
    using System.Data.Common;
    using System.Data.Entity;

    public class IdentityUser
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
    }

    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        public IdentityDbContext(DbConnection connection, bool contextOwnsConnection) : base(connection, contextOwnsConnection)
        {
        }

        public virtual IDbSet<TUser> Users { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
        }
    }

    public class UserStore<TUser> where TUser : IdentityUser
    {
        public UserStore(DbContext context)
        {
            Context = context;
        }

        public DbContext Context { get; private set; }

        public DbSet<TUser> Users => Context.Set<TUser>();
    }
}

namespace Microsoft.AspNet.Identity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web.Security;
    using Microsoft.AspNet.Identity.EntityFramework;

    public class IdentityResult
    {
        public IdentityResult(params string[] errors)
        {
            Errors = errors;
        }

        public IEnumerable<string> Errors { get; private set; }

        /// <summary>
        /// An empty error list counts as success, so new IdentityResult() succeeds here; in ASP.NET
        /// Identity that constructor always gives Succeeded false, and success is
        /// IdentityResult.Success.
        /// </summary>
        public bool Succeeded => !Errors.Any();
    }

    public enum PasswordVerificationResult { Failed, Success }

    /// <summary>PBKDF2 (HMAC-SHA1, 1000 rounds): a version byte, a 16-byte salt and a 32-byte key, in Base64.</summary>
    public class PasswordHasher
    {
        public string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                var output = new byte[49];
                Buffer.BlockCopy(pbkdf2.Salt, 0, output, 1, 16);
                Buffer.BlockCopy(pbkdf2.GetBytes(32), 0, output, 17, 32);
                return Convert.ToBase64String(output);
            }
        }

        public PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            if (hashedPassword == null || providedPassword == null)
            {
                return PasswordVerificationResult.Failed;
            }
            var stored = Convert.FromBase64String(hashedPassword);
            if (stored.Length != 49 || stored[0] != 0)
            {
                return PasswordVerificationResult.Failed;
            }
            var salt = new byte[16];
            Buffer.BlockCopy(stored, 1, salt, 0, 16);
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, salt, 1000))
            {
                var key = pbkdf2.GetBytes(32);
                int diff = 0;
                for (int i = 0; i < 32; i++)
                {
                    diff |= key[i] ^ stored[17 + i];
                }
                return diff == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
            }
        }
    }

    public class UserManager<TUser> where TUser : IdentityUser
    {
        public UserManager(UserStore<TUser> store)
        {
            Store = store;
        }

        public UserStore<TUser> Store { get; private set; }

        public PasswordHasher PasswordHasher { get; set; } = new PasswordHasher();

        public bool RequireUniqueEmail { get; set; }

        /// <summary>
        /// Defaults to 1 here; the library's UserManager starts with a minimum password length of
        /// 6.
        /// </summary>
        public int RequiredPasswordLength { get; set; } = 1;

        /// <summary>
        /// Errors are gathered into one result here; the library checks the password first and
        /// returns its errors alone, throws on a null password, and by default rejects user names
        /// that are not letters or digits.
        /// </summary>
        public Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(user.UserName))
            {
                errors.Add("Name cannot be null or empty.");
            }
            else if (Store.Users.Any(x => x.UserName == user.UserName))
            {
                errors.Add("Name " + user.UserName + " is already taken.");
            }
            if (RequireUniqueEmail)
            {
                if (string.IsNullOrWhiteSpace(user.Email))
                {
                    errors.Add("Email cannot be null or empty.");
                }
                else if (Store.Users.Any(x => x.Email == user.Email))
                {
                    errors.Add("Email '" + user.Email + "' is already taken.");
                }
            }
            if (password == null || password.Length < RequiredPasswordLength)
            {
                errors.Add("Passwords must be at least " + RequiredPasswordLength + " characters.");
            }
            if (errors.Count > 0)
            {
                return Task.FromResult(new IdentityResult(errors.ToArray()));
            }

            user.PasswordHash = PasswordHasher.HashPassword(password);
            user.SecurityStamp = Guid.NewGuid().ToString();
            Store.Users.Add(user);
            Store.Context.SaveChanges();
            return Task.FromResult(new IdentityResult());
        }

        public Task<TUser> FindByIdAsync(string userId) => Task.FromResult(userId == null ? null : Store.Users.FirstOrDefault(x => x.Id == userId));

        public Task<TUser> FindByEmailAsync(string email) => Task.FromResult(email == null ? null : Store.Users.FirstOrDefault(x => x.Email == email));

        public Task<TUser> FindAsync(string userName, string password)
        {
            var user = Store.Users.FirstOrDefault(x => x.UserName == userName);
            if (user != null && PasswordHasher.VerifyHashedPassword(user.PasswordHash, password) == PasswordVerificationResult.Success)
            {
                return Task.FromResult(user);
            }
            return Task.FromResult<TUser>(null);
        }

        /// <summary>The token is bound to the user's security stamp, which a reset renews, so it serves once.</summary>
        public async Task<string> GeneratePasswordResetTokenAsync(string userId)
        {
            // An unknown id gives a null token here, where the library throws, as it also does
            // when no token provider is set.
            var user = await FindByIdAsync(userId);
            return user == null ? null : ResetToken(user);
        }

        public async Task<IdentityResult> ResetPasswordAsync(string userId, string token, string newPassword)
        {
            var user = await FindByIdAsync(userId);
            // An unknown user comes back as "Invalid token." here; the library throws for it.
            if (user == null || token == null || token != ResetToken(user))
            {
                return new IdentityResult("Invalid token.");
            }
            if (newPassword == null || newPassword.Length < RequiredPasswordLength)
            {
                return new IdentityResult("Passwords must be at least " + RequiredPasswordLength + " characters.");
            }
            user.PasswordHash = PasswordHasher.HashPassword(newPassword);
            user.SecurityStamp = Guid.NewGuid().ToString();
            Store.Context.SaveChanges();
            return new IdentityResult();
        }

        private static string ResetToken(TUser user)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes("ResetPassword:" + user.Id + ":" + user.SecurityStamp + ":" + user.PasswordHash)));
            }
        }
    }

    public static class UserManagerExtensions
    {
        public static TUser FindById<TUser>(this UserManager<TUser> manager, string userId) where TUser : IdentityUser => manager.FindByIdAsync(userId).Result;

        public static TUser FindByEmail<TUser>(this UserManager<TUser> manager, string email) where TUser : IdentityUser => manager.FindByEmailAsync(email).Result;

        public static TUser Find<TUser>(this UserManager<TUser> manager, string userName, string password) where TUser : IdentityUser => manager.FindAsync(userName, password).Result;

        public static IdentityResult Create<TUser>(this UserManager<TUser> manager, TUser user, string password) where TUser : IdentityUser => manager.CreateAsync(user, password).Result;
    }

    /// <summary>
    /// GetUserId reads the Forms ticket, so any other identity gives null; the library reads the
    /// name-identifier claim of a claims identity.
    /// </summary>
    public static class IdentityExtensions
    {
        /// <summary>The Forms ticket written at sign-in carries the user's id as its user data.</summary>
        public static string GetUserId(this IIdentity identity) => (identity as FormsIdentity)?.Ticket.UserData;
    }

    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    using System;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Security;
    using Microsoft.AspNet.Identity.EntityFramework;
    using Microsoft.Owin;
    using Microsoft.Owin.Security;

    public enum SignInStatus { Success, LockedOut, RequiresVerification, Failure }

    public class IdentityFactoryOptions<T>
    {
    }

    public class SignInManager<TUser, TKey> where TUser : IdentityUser
    {
        public SignInManager(UserManager<TUser> userManager, IAuthenticationManager authenticationManager)
        {
            UserManager = userManager;
            AuthenticationManager = authenticationManager;
        }

        public UserManager<TUser> UserManager { get; private set; }

        public IAuthenticationManager AuthenticationManager { get; private set; }

        /// <summary>Writes the Forms cookie: the ticket's name is the user name, its user data the user id.</summary>
        public Task SignInAsync(TUser user, bool isPersistent, bool rememberBrowser)
        {
            // Unlike the library, which signs in a claims identity through the authentication
            // manager, this writes a Forms cookie itself, and rememberBrowser is ignored.
            var now = DateTime.Now;
            var forms = ((AuthenticationSection)WebConfigurationManager.GetSection("system.web/authentication")).Forms;
            var ticket = new FormsAuthenticationTicket(1, user.UserName, now, now.Add(forms.Timeout), isPersistent, user.Id, FormsAuthentication.FormsCookiePath);
            var cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = FormsAuthentication.FormsCookiePath };
            if (isPersistent)
            {
                cookie.Expires = ticket.Expiration;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
            return Task.FromResult(0);
        }

        public async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            // shouldLockout is ignored and only Success or Failure comes back; the library can
            // also return LockedOut and RequiresVerification.
            var user = await UserManager.FindAsync(userName, password);
            if (user == null)
            {
                return SignInStatus.Failure;
            }
            await SignInAsync(user, isPersistent, false);
            return SignInStatus.Success;
        }
    }

    public static class OwinContextExtensions
    {
        public static TManager GetUserManager<TManager>(this IOwinContext context) => context.Get<TManager>();
    }
}
