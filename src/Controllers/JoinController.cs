/*
 * Handles member sign-up, sign-in, sign-out and password reset. Registration checks a reCAPTCHA
 * answer with Google's siteverify endpoint and creates the user with an eight-character generated
 * password. It then signs the user in, emails the credentials and records a join point in the
 * background. Forgot-password finds the user by email, resets the password to a newly generated
 * one using a reset token, and emails it. Several GET pages send visitors whose language cookie is
 * "fr-ca" back to the home page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using System.Threading.Tasks;
using System.Net;
using System.Security.Cryptography;
using LANRENEX.Services.Interfaces;
using LANRENEX.Helpers;

namespace LANRENEX.Controllers
{
    public class JoinController : BaseController
    {
        private ApplicationUserManager _userManager;
        private ApplicationSignInManager _signInManager;
        private IEmailService _email;
        private IUserService _users;
        /// <summary>
        /// Number of characters GeneratePassword produces; each one is drawn from a 62-character
        /// alphabet.
        /// </summary>
        private const int _passwordLength = 8;

        /// <summary>
        /// Leaves both managers null, so the UserManager and SignInManager properties resolve them
        /// from the OWIN context on each request.
        /// </summary>
        public JoinController()
        {
            _email = new EmailService();
            _users = new UserService();
        }

        public JoinController(ApplicationUserManager userManager, ApplicationSignInManager signInManager)
        {
            UserManager = userManager;
            SignInManager = signInManager;
            _email = new EmailService();
            _users = new UserService();
        }

        private IAuthenticationManager AuthenticationManager
        {
            get
            {
                return HttpContext.GetOwinContext().Authentication;
            }
        }

        public ApplicationSignInManager SignInManager
        {
            get
            {
                // An injected manager wins; otherwise the per-request instance registered in the
                // OWIN context is used.
                return _signInManager ?? HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            }
            private set
            {
                _signInManager = value;
            }
        }

        public ApplicationUserManager UserManager
        {
            get
            {
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        #region Actions
        [HttpGet]
        public ActionResult Index()
        {
            HttpCookie cookie  = Request.Cookies[Constants.LanguageCookie];

            // A missing cookie counts as non-French, so the page renders normally.
            if (cookie != null)
            {
                if (cookie.Value == "fr-ca")
                {
                    return RedirectToAction("Index", "Home");
                }
            }
            ViewBag.BodyClass = "join";
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> Index(RegisterModel model, string province)
        {
            ViewBag.BodyClass = "join";
            // The province arrives as its own form field, so it is copied onto the model before
            // any early return; a redisplayed form then keeps it.
            model.Province = province;

            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // Posts the secret, the client's token from the form and the address taken from
                // the X-Forwarded-For header, all form-encoded.
                string captchaResponse = client.UploadString("https://www.google.com/recaptcha/api/siteverify", "secret=YOUR_RECAPTCHA_SECRET&response=" + Request.Form["g-recaptcha-response"] + "&remoteip=" + Request.ServerVariables["HTTP_X_FORWARDED_FOR"]);
                CaptchaResponse captchaResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CaptchaResponse>(captchaResponse);

                // A failed check adds a model-level error, so the IsValid test below fails and any
                // field errors appear alongside it.
                if (!captchaResult.success)
                {
                    ModelState.AddModelError("", "Please confirm you are not a robot");
                }
            }
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // The user name comes from AccountService.GetUserName, not from the email.
            // IsRegistered is set to true because Login refuses accounts without it.
            var user = new ApplicationUser
            {
                UserName = AccountService.GetUserName(),
                Email = model.Email,
                FirstName = model.FirstName,
                LastName = model.LastName,
                PhoneNumber = model.PhoneNumber,
                ChildName = model.ChildFirstName,
                Province = model.Province,
                IsRulesAgree = model.ConfirmRules,
                OptIn = model.OptIn,
                IsRegistered = true
            };

            // This is the only plaintext copy of the password. The same value goes to CreateAsync
            // and into the email.
            string password = GeneratePassword();
            var result = await UserManager.CreateAsync(user, password);

            if (result.Succeeded)
            {
                await SignInManager.SignInAsync(user, isPersistent: false, rememberBrowser: false);

                // The dictionary keys below match the placeholder names inside the double braces.
                string body = "Your password is {{password}}. Your username is {{username}}.\r\nBest regards,\r\nLANRENEX";
                Dictionary<string, string> tokens = new Dictionary<string, string>();

                tokens.Add("password", password);
                tokens.Add("username", user.UserName);
                _email.Send(user.Email, "Thank you for registering with Kid Food Nation.", body, tokens);

                // handle points awarded
                Point point = new Point
                {
                    UserName = user.UserName,
                    Type = LANRENEX.Models.ActivityType.Join
                };

                // The point is created on a thread-pool task that is not awaited, so the Thanks
                // view is returned without waiting for it.
                Task.Run(() =>
                {
                    this._points.Create(point);
                }).ConfigureAwait(false);

                return View("Thanks");
            }
            // The form is redisplayed with Identity's errors but without the posted model.
            AddErrors(result);

            // If we got this far, something failed, redisplay form
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> Login(string username, string password)
        {
            // Blank input gets the same 400 response as a wrong password.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                return new HttpStatusCodeResult(400, "error");
            }

            // Credentials are checked directly first, so an account with IsRegistered false is
            // refused even with the right password. A null result falls through to
            // PasswordSignInAsync, which then fails.
            var user = UserManager.Find(username, password);
            if (user != null)
            {
                if (!user.IsRegistered)
                {
                    return new HttpStatusCodeResult(400, "error");
                }
            }

            // Lockout is off, so repeated failures never lock the account.
            var result = await SignInManager.PasswordSignInAsync(username, password, isPersistent: false, shouldLockout: false);
            switch (result)
            {
                case SignInStatus.Success:
                    return new HttpStatusCodeResult(200);
                case SignInStatus.Failure:
                // Every status other than Success, such as LockedOut or RequiresVerification, maps
                // to 400.
                default:
                    return new HttpStatusCodeResult(400, "error");
            }
        }

        [Authorize]
        public ActionResult LogOut()
        {
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            return RedirectToAction("Index", "Home");
        }

        [HttpGet]
        public ActionResult ForgotPassword()
        {            
            HttpCookie cookie  = Request.Cookies[Constants.LanguageCookie];

            if (cookie != null)
            {
                if (cookie.Value == "fr-ca")
                {
                    return RedirectToAction("Index", "Home");
                }
            }
            ViewBag.BodyClass = "forgot";
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> ForgotPassword(ForgotPasswordModel model)
        {
            ViewBag.BodyClass = "forgot";

            // Unlike registration, the invalid form is redisplayed without the model.
            if (!ModelState.IsValid)
            {
                return View();
            }

            var user = _users.GetByEmail(model.Email);

            if (user != null)
            {
                // The token is used at once to set a generated password; the user never sees it.
                string token = await UserManager.GeneratePasswordResetTokenAsync(user.Id);

                if (!string.IsNullOrWhiteSpace(token))
                {
                    string password = GeneratePassword();

                    var reset = await UserManager.ResetPasswordAsync(user.Id, token, password);

                    if (reset.Succeeded)
                    {
                        string body = "Your password has been reset to {{password}}.\r\nBest regards,\r\nLANRENEX";
                        Dictionary<string, string> tokens = new Dictionary<string, string>();

                        tokens.Add("password", password);
                        _email.Send(user.Email, "Your password reset - Kid Food Nation.", body, tokens);
                    }
                }
            }

            // The same view is returned whether or not the email matched or the reset succeeded.
            // The response therefore does not show whether an address is registered.
            return View("PasswordReset");
        }

        public ActionResult PasswordReset()
        {
            HttpCookie cookie  = Request.Cookies[Constants.LanguageCookie];

            if (cookie != null)
            {
                if (cookie.Value == "fr-ca")
                {
                    return RedirectToAction("Index", "Home");
                }
            }
            ViewBag.BodyClass = "forgot";
            return View();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds each character by reading four random bytes as a uint and taking it modulo 62.
        /// Indexes 0–25 are uppercase, 26–51 lowercase and 52–61 digits. For example, a value of
        /// 100 gives 100 % 62 = 38, which is 'm'.
        /// </summary>
        private string GeneratePassword()
        {
            string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
            string password = "";
            byte[] data = new byte[4];

            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                for (int i=0; i < _passwordLength; i++)
                {
                    // The same four-byte buffer is refilled on each pass, so every character uses
                    // fresh random bytes.
                    random.GetBytes(data);
                    uint value = BitConverter.ToUInt32(data, 0);
                    password += characters[(int)(value % (uint)characters.Length)].ToString();
                }
            }

            return password;
        }
        #endregion
    }
}
