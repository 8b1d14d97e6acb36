/*
 * One preparation step of a recipe, in English and French, tied to the recipe by RecipeId.
 */
namespace LANRENEX.Models.Database
{
    public class Step
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public string Content { get; set; }

        public string ContentFrench { get; set; }

        public int RecipeId { get; set; }

        public virtual Recipe Recipe { get; set; }
    }
}
