/*
 * Handles the recipe upload page. The GET action renders the form. The POST action checks a
 * reCAPTCHA token, fills contact fields from the signed-in user or the posted province, and
 * collects the title, content, image and numbered ingredient_ and step_ form fields, redisplaying
 * the form with all collected errors if any check fails. On success it finds or creates an account
 * by email, saves the recipe as inactive through RecipeService, records an upload point for
 * signed-in users and shows the Thanks view.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace LANRENEX.Controllers
{
    public class UploadController : BaseController
    {
        /// <summary>
        /// Length of both the random user name and the random password given to accounts created
        /// during an upload.
        /// </summary>
        const int _length = 15;

        private RecipeService _service { get; set; }

        private ApplicationUserManager _userManager;

        public ApplicationUserManager UserManager
        {
            get
            {
                // When no manager was injected, this resolves one from the OWIN context; the
                // result is not stored, so each such access resolves it again.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                _userManager = value;
            }
        }

        public UploadController()
        {
            _service = new RecipeService();
        }

        public UploadController(ApplicationUserManager userManager)
        {
            UserManager = userManager;
            _service = new RecipeService();
        }
        
        [HttpGet]
        public ActionResult Index()
        {
            ViewBag.BodyClass = "upload";

            return View();
        }

        [HttpPost]
        public async Task<ActionResult> Index(RegisterModel model, string province, HttpPostedFileBase image)
        {
            // Clears binding errors so that only the checks below and TryValidateModel decide
            // whether the post is valid.
            ModelState.Clear();

            using (var client = new System.Net.WebClient())
            {
                client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // Posts the form's g-recaptcha-response token to Google's verification endpoint. A
                // failed result adds an error instead of returning, so the remaining checks still
                // run and every error is shown together.
                string captchaResponse = client.UploadString("https://www.google.com/recaptcha/api/siteverify",
                    "secret=YOUR_RECAPTCHA_SECRET_KEY&response=" + Request.Form["g-recaptcha-response"] + "&remoteip=" + Request.ServerVariables["HTTP_X_FORWARDED_FOR"]);
                CaptchaResponse captchaResult = JsonConvert.DeserializeObject<CaptchaResponse>(captchaResponse);  

                if (!captchaResult.success)
                {
                    ModelState.AddModelError("", "Please confirm you are not a robot");
                }
            }

            // For a signed-in user, the account's stored details replace the posted ones and rules
            // confirmation is forced to true. Anonymous posts keep their own fields, with the
            // province taken from its separate parameter.
            var user = UserManager.FindById(User.Identity.GetUserId());
            if (user != null)
            {
                model.FirstName = user.FirstName;
                model.LastName = user.LastName;
                model.Email = user.Email;
                model.Province = user.Province;
                model.PhoneNumber = user.PhoneNumber;
                model.ChildFirstName = user.ChildName;
                model.ConfirmRules = true;
                model.OptIn = user.OptIn;
            }
            else
            {
                model.Province = province;
            }

            ViewBag.BodyClass = "upload";

            string recipeTitle = Request.Form["title"];
            if (string.IsNullOrWhiteSpace(recipeTitle))
            {
                ModelState.AddModelError("", "Recipe name is required");
            }
            ViewBag.RecipeTitle = recipeTitle;

            string recipeContent = Request.Form["content"];
            if (string.IsNullOrWhiteSpace(recipeContent))
            {
                ModelState.AddModelError("", "Recipe content is required");
            }
            ViewBag.RecipeContent = recipeContent;

            if (image == null)
            {
                ModelState.AddModelError("", "Image is required");
            }

            List<ItemViewModel> ingredients = new List<ItemViewModel>();
            List<ItemViewModel> steps = new List<ItemViewModel>();

            // Each key's suffix after the prefix is parsed with Convert.ToInt32 as the display
            // order, and the first value posted under that key becomes the content. For example,
            // ingredient_3 yields DisplayOrder 3. List order follows form key order, not
            // DisplayOrder.
            foreach (string k in Request.Form.AllKeys)
            {
                if (k.StartsWith("ingredient_"))
                {
                    var item = new ItemViewModel()
                    {
                        Id = 0,
                        Content = Request.Form.GetValues(k).First(),
                        DisplayOrder = Convert.ToInt32(k.Replace("ingredient_",""))
                    };
                    ingredients.Add(item);
                }
                
                if (k.StartsWith("step_"))
                {
                    var item = new ItemViewModel()
                    {
                        Id = 0,
                        Content = Request.Form.GetValues(k).First(),
                        DisplayOrder = Convert.ToInt32(k.Replace("step_",""))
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

            // Adds data-annotation errors for the merged model on top of the manual errors above.
            TryValidateModel(model);
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // For a signed-in user this email is their own, so their account is found. Otherwise
            // an existing account with the posted email is reused, or a new unregistered one is
            // created with a random user name and password.
            user = UserManager.FindByEmail(model.Email);
            if (user == null)
            {
                string random = GenerateRandomString(_length);
                user = new ApplicationUser { UserName = random, Email = model.Email, FirstName = model.FirstName, LastName = model.LastName, PhoneNumber = model.PhoneNumber, ChildName = model.ChildFirstName, Province = model.Province, IsRulesAgree = model.ConfirmRules, OptIn = model.OptIn, IsRegistered = false };
                string password = GenerateRandomString(_length);
                var result = await UserManager.CreateAsync(user, password);
                if (!result.Succeeded)
                {
                    AddErrors(result);
                    return View(model);
                }
            }

            RecipeViewModel recipe = new RecipeViewModel()
            {
                Title = recipeTitle,
                Content = recipeContent,
                Steps = steps.ToArray(),
                Ingredients = ingredients.ToArray(),
                IsActive = false,
                UserId = user.Id
            };

            // The same uploaded file is passed as both image arguments.
            _service.Create(recipe, image, image);

            if(User.Identity.IsAuthenticated)
            {
                Point point = new LANRENEX.Models.Database.Point()
                {
                    UserName = User.Identity.Name,
                    Type = ActivityType.Upload
                };

                // Point creation runs on a separate task that is not awaited, so the Thanks view
                // is returned without waiting for it.
                Task.Run(() => { _points.Create(point); }).ConfigureAwait(false);
            }

            return View("Thanks");
        }

        /// <summary>
        /// Builds the string one character at a time: four cryptographically random bytes become an
        /// unsigned integer, which is reduced modulo the 62 allowed characters to pick an index.
        /// For example, a value of 70 gives 70 % 62 = 8, which picks 'I'.
        /// </summary>
        private string GenerateRandomString(int length)
        {
            string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
            string result = "";

            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(buffer);
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    result += allowedChars[(int)(value % (uint)allowedChars.Length)];
                }
            }

            return result;
        }
    }
}
