/*
 * Handles a recipe contest entry. A GET shows the form. The POST checks a reCAPTCHA token, fills
 * the registration model from the signed-in account or from the posted province, collects numbered
 * ingredient and step fields from the raw form, and validates everything together. Errors from
 * every check collect in ModelState, so a single redisplay shows them all. A valid entry is linked
 * to an account found by email, or to a new unregistered account with a random user name and
 * password, and is saved inactive through RecipeService before the thanks view is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Newtonsoft.Json;

namespace LANRENEX.Controllers
{
    public class ContestController : BaseController
    {
        /// <summary>
        /// Length of each random user name and password made by GenerateRandomString.
        /// </summary>
        private const int _length = 15;

        private RecipeService _service { get; set; }

        private ApplicationUserManager _userManager;

        public ApplicationUserManager UserManager
        {
            get
            {
                // When no manager was supplied, the getter falls back to the one in the OWIN
                // context; that result is not stored, so each access looks it up again.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        public ContestController()
        {
            _service = new RecipeService();
        }

        public ContestController(ApplicationUserManager userManager)
        {
            // A manager supplied here is returned by the UserManager getter instead of the OWIN
            // one.
            UserManager = userManager;

            _service = new RecipeService();
        }

        // GET: Contest
        [HttpGet]
        public ActionResult Index()
        {
            ViewBag.BodyClass = "contest";
            return View();
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Index(RegisterModel model, string province, HttpPostedFileBase image)
        {
            // Clearing drops the binder's errors, because several model fields are overwritten
            // below; validity is then decided only by the checks that follow and by
            // TryValidateModel.
            ModelState.Clear();

            #region <START>-Dealing with captcha

            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                // Posts the form's reCAPTCHA token and the forwarded client address as URL-encoded
                // values to Google's siteverify endpoint. A failed check only adds an error, so
                // the other fields are still validated and reported.
                var response = client.UploadString("https://www.google.com/recaptcha/api/siteverify",
                    "secret=YOUR_RECAPTCHA_SECRET&response=" + HttpUtility.UrlEncode(Request.Form["g-recaptcha-response"])
                    + "&remoteip=" + HttpUtility.UrlEncode(Request.ServerVariables["HTTP_X_FORWARDED_FOR"]));

                var captchaResult = JsonConvert.DeserializeObject<CaptchaResponse>
                        (response);

                if (!captchaResult.success)
                {
                    ModelState.AddModelError("", "Please confirm you are not a robot");
                }
            }

            #endregion <END>-Dealing with captcha
            // For a signed-in user, the profile fields overwrite what was posted, and ConfirmRules
            // is set to true so validation does not ask for it again. Anonymous callers keep their
            // posted values, with the province taken from its separate parameter.
            ApplicationUser user = UserManager.FindById(User.Identity.GetUserId());
            if (user != null)
            {
                
                model.FirstName = user.FirstName;
                model.LastName = user.LastName;
                model.Email = user.Email;
                model.Province = user.Province;
                model.PhoneNumber = user.PhoneNumber;
                model.ChildFirstName = user.ChildName;
                model.OptIn = user.OptIn;
                model.ConfirmRules = true;
            }else
            {
                model.Province = province;
            }

            ViewBag.BodyClass = "contest";

            string recipeTitle = Request.Form["title"];

            if (string.IsNullOrWhiteSpace(recipeTitle))
            {
                ModelState.AddModelError("recipeTitle", "Recipe name is required");
            }

            string recipeContent = Request.Form["content"];

            if (string.IsNullOrWhiteSpace(recipeContent))
            {
                ModelState.AddModelError("recipeContent", "Recipe content is required");
            }

            if (image == null)
            {
                ModelState.AddModelError("image", "Image is required");
            }

            ViewBag.RecipeTitle = recipeTitle;
            ViewBag.RecipeContent = recipeContent;

            List<ItemViewModel> ingredients = new List<ItemViewModel>();
            List<ItemViewModel> steps = new List<ItemViewModel>();
            // A key such as "ingredient_3" becomes an item whose DisplayOrder is the number after
            // the prefix, here 3; a suffix that is not an integer makes Convert.ToInt32 throw.
            // Only the first value of each key is kept.
            foreach (var key in Request.Form.AllKeys)
            {
                if (key.StartsWith("ingredient_"))
                {
                    ItemViewModel item = new ItemViewModel
                    {
                        Id = 0,
                        Content = Request.Form.GetValues(key).First(),
                        DisplayOrder = Convert.ToInt32(key.Replace("ingredient_", ""))
                    };

                    ingredients.Add(item);
                }

                if (key.StartsWith("step_"))
                {
                    ItemViewModel item = new ItemViewModel
                    {
                        Id = 0,
                        Content = Request.Form.GetValues(key).First(),
                        DisplayOrder = Convert.ToInt32(key.Replace("step_", ""))
                    };

                    steps.Add(item);
                }
            }

            if (ingredients.Count < 1)
            {
                ModelState.AddModelError("", "Ingredient is required");
            }

            if (steps.Count < 1)
            {
                ModelState.AddModelError("", "Step is required");
            }

            // Runs data-annotation validation on the completed model and adds its errors to those
            // already recorded.
            TryValidateModel(model);

            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // The lookup uses the email rather than the signed-in id, so an entry with an existing
            // address is linked to that account.
            user = UserManager.FindByEmail(model.Email);
            if (user == null)
            {
                string randomString = GenerateRandomString(_length);

                user = new ApplicationUser
                {
                    UserName = randomString,
                    Email = model.Email,
                    FirstName = model.FirstName,
                    LastName = model.LastName,
                    PhoneNumber = model.PhoneNumber,
                    ChildName = model.ChildFirstName,
                    Province = model.Province,
                    IsRulesAgree = model.ConfirmRules,
                    OptIn = model.OptIn,
                    IsRegistered = false
                };
                // The new account gets a second random string as its password, which is not kept
                // anywhere, and it is marked IsRegistered false. If creation fails, the identity
                // errors are shown with the form.
                var result = await UserManager.CreateAsync(user, GenerateRandomString(_length));
                if (!result.Succeeded)
                {
                    AddErrors(result);
                    return View(model);
                }
            }

            RecipeViewModel recipe = new RecipeViewModel();
            recipe.Title = recipeTitle;
            recipe.Content = recipeContent;
            recipe.Steps = steps.ToArray();
            recipe.Ingredients = ingredients.ToArray();
            // New entries are stored inactive.
            recipe.IsActive = false;
            recipe.UserId = user.Id;

            _service.Create(recipe, image, image);

            return View("Thanks");
        }

        /// <summary>
        /// Builds a string of the given length from 62 letters and digits, picking each character
        /// by taking a cryptographic random 32-bit value modulo 62. For example, the value 100
        /// gives index 38, which is 'm'. A length of 0 returns an empty string.
        /// </summary>
        private string GenerateRandomString(int length)
        {
            string valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
            string rdmString = "";
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    rdmString += valid[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)valid.Length)];
                }
            }

            return rdmString;
        }
    }
}
