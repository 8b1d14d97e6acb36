/*
 * Shared fixed values for caching, the admin account name and the language cookie.
 */
namespace LANRENEX.Models
{
    public sealed class Constants
    {
        public const int CacheFor = 5;

        public const string AdminUserName = "admin@site.example";

        public const string LanguageCookie = "lanrenex-language";
    }
}
