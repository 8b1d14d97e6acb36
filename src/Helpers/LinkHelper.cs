/*
 * Builds site-relative links of the form /{section}/view/{Id}/{slug}, with the slug taken from
 * ToSlug on the title; Recipe has three sections and Game adds a #play fragment. Example: Article
 * 12 titled "Fresh Fruit" gives /articles/view/12/fresh-fruit.
 */
namespace LANRENEX.Helpers
{
    using LANRENEX.Models.Database;

    public class LinkHelper
    {
        /// <summary>
        /// A null item throws, while a null Title gives an empty slug and leaves a trailing slash.
        /// </summary>
        public static string GetLink(Lesson l)
        {
            return $"/nutrition-activities-for-kids/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLink(Article l)
        {
            return $"/articles/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLink(Video l)
        {
            return $"/videos/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLink(Recipe l)
        {
            return $"/recipes/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLinkUser(Recipe l)
        {
            return $"/kids-recipes/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLinkWinner(Recipe l)
        {
            return $"/winners/view/{l.Id}/{l.Title.ToSlug()}";
        }

        public static string GetLink(Game l)
        {
            return $"/cooking-games-for-kids/view/{l.Id}/{l.Title.ToSlug()}#play";
        }
    }
}
