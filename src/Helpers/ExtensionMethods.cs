/*
 * String helpers for display text and URL slugs, an enum-to-SelectList helper for dropdowns, and a
 * Razor view engine that picks French view files from a cookie. The string helpers return null and
 * blank input unchanged, except ToSlug, which turns null into an empty string.
 */
namespace LANRENEX.Helpers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using System.Text;
    using System.Text.RegularExpressions;
    using LANRENEX.Models;

    public static class ExtensionMethods
    {
        public static string StripHTML(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return input;
            }
            else
            {
                // Removes each shortest span from '<' to the next '>', so "<b>Hi</b>" becomes
                // "Hi"; entities such as &amp; stay as they are.
                return Regex.Replace(input, "<.*?>", string.Empty);
            }
        }

        public static string LimitTo(this string text, int count)
        {
            // Only a text longer than count is cut and gets "...".
            if (string.IsNullOrWhiteSpace(text) || text.Length <= count)
            {
                return text;
            }
            else
            {
                // count must not be negative, or Substring throws. For example,
                // "abcdef".LimitTo(3) gives "abc...", three characters longer than count.
                return text.Substring(0, count) + "...";
            }
        }

        public static string ToSlug(this String title)
        {
            // The following ASCII codes are allowed.
            // 48 - 57 = 0 - 9
            // 65 - 90 = A - Z
            // 97 - 122 = a - z
            // 32 = Space
            // 45 = Hyphen -
            // 61 = Equals =

            if (title == null) return "";

            // This caps how much input is read, not the output length: the loop stops after index
            // 80, so at most 81 input characters are used.
            const int MaxLength = 80;
            int len = title.Length;
            // Set once a dash is written so that a run of separators collapses to one dash; "a ,
            // b" gives "a-b".
            bool prevDash = false;
            var sb = new StringBuilder(len);
            char c;

            for (int i = 0; i < len; i++)
            {
                c = title[i];
                if ((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))
                {
                    sb.Append(c);
                    prevDash = false;
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    // tricky way to convert to lowercase
                    sb.Append((char)(c | 32));
                    prevDash = false;
                }
                else if (c == ' ' || c == ',' || c == '.' || c == '/' ||
                    c == '\\' || c == '-' || c == '_' || c == '=')
                {
                    // The sb.Length > 0 check drops leading separators, so " -Hi" gives "hi".
                    // Characters that match no branch, such as '!' or accented letters, are
                    // dropped without adding a dash.
                    if (!prevDash && sb.Length > 0)
                    {
                        sb.Append('-');
                        prevDash = true;
                    }
                }

                if (i == MaxLength)
                {
                    break;
                }
            }

            if (prevDash) {
                // exclude the last '-' if the string ends with a separator
                return sb.ToString().Substring(0, sb.Length - 1);
            } else {
                return sb.ToString();
            }
        }

        /// <summary>
        /// Lists every value of TEnum as Id/Name pairs, with Name taken from its ToString text and
        /// enumObj marked selected. TEnum must be an enum type, or Enum.GetValues throws.
        /// </summary>
        public static SelectList ToSelectList<TEnum>(this TEnum enumObj)
        {    
            var values = from TEnum e in Enum.GetValues(typeof(TEnum))
                         select new { Id = e, Name = e.ToString() };

            return new SelectList(values, "Id", "Name", enumObj);
        }
    }

    /// <summary>
    /// Swaps in French views when the lanrenex-language cookie is "fr-ca". Area views are never swapped.
    /// </summary>
    public class LanrenexViewEngine : RazorViewEngine
    {
        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {            
            if (!viewPath.Contains("/Areas/"))
            {
                var c = controllerContext.HttpContext.Request.Cookies[Constants.LanguageCookie];

                if (c != null)
                {                    
                    if (c.Value == "fr-ca")
                    {
                        // Any view whose path contains one of these words, in any case, is
                        // replaced by the French home view instead of a -Fr copy.
                        if (viewPath.ToLower().Contains("join") || viewPath.ToLower().Contains("forgotpassword") || viewPath.ToLower().Contains("passwordreset"))
                        {
                            viewPath = "~/Views/Home/Index-Fr.cshtml";
                        }
                        else
                        {
                            // Keeps the suffix from being doubled when the path already names a
                            // French view; otherwise "~/Views/Home/About.cshtml" becomes
                            // "~/Views/Home/About-Fr.cshtml".
                            if (!viewPath.Contains("-Fr.cshtml"))
                            {
                                viewPath = viewPath.Replace(".cshtml", "-Fr.cshtml");
                            }
                        }
                    }
                }
            }            

            return base.CreateView(controllerContext, viewPath, masterPath);
        }
    }
}
