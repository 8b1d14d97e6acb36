/*
 * Holds a recipe and its ingredient and step lists, in English and French, for the admin form.
 * Content and ContentFrench carry AllowHtml, so posted HTML in those two fields passes request
 * validation. The Recipe constructor copies the scalar fields and projects each Ingredient and
 * Step into the shared ItemViewModel shape, and the empty constructors serve model binding.
 */
using System.Linq;
using LANRENEX.Models.Database;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace LANRENEX.Models
{
    public class RecipeViewModel
    {
        public int Id { get; set; }

        [Required]
        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        public bool IsWinner { get; set; }

        public string WinnerName { get; set; }

        [Required]
        public string Title { get; set; }

        [Required]
        [AllowHtmlAttribute]
        public string Content { get; set; }

        public string TitleFrench { get; set; }

        [AllowHtmlAttribute]
        public string ContentFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        public string Color { get; set; }

        public int? LessonId { get; set; }

        public string UserId { get; set; }

        public ItemViewModel[] Ingredients { get; set; }

        public ItemViewModel[] Steps { get; set; }

        /// <summary>
        /// Requires item.Ingredients and item.Steps to be non-null, since Select throws on a null
        /// source.
        /// </summary>
        public RecipeViewModel(Recipe item)
        {
            this.Id = item.Id;
            this.DisplayOrder = item.DisplayOrder;
            this.IsActive = item.IsActive;
            this.IsWinner = item.IsWinner;
            this.Title = item.Title;
            this.Content = item.Content;
            this.Image = item.Image;
            this.Thumbnail = item.Thumbnail;
            this.LessonId = item.LessonId;
            this.UserId = item.UserId;
            this.TitleFrench = item.TitleFrench;
            this.ContentFrench = item.ContentFrench;
            this.WinnerName = item.WinnerName;
            // Keeps the collection's own order rather than sorting by DisplayOrder; an empty
            // collection gives an empty array.
            this.Ingredients = item.Ingredients.Select(x => new ItemViewModel(x)).ToArray();
            this.Steps = item.Steps.Select(x => new ItemViewModel(x)).ToArray();
        }

        public RecipeViewModel()
        {
        }
    }

    /// <summary>
    /// One shape for both ingredients and steps: display order, text in two languages and the
    /// owning recipe's id.
    /// </summary>
    public class ItemViewModel
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public string Content { get; set; }

        public string ContentFrench { get; set; }

        public int RecipeId { get; set; }

        /// <summary>
        /// Copies the same five fields as the Step overload, so either kind of row becomes the same
        /// view model.
        /// </summary>
        public ItemViewModel(Ingredient item)
        {
            this.Id = item.Id;
            this.DisplayOrder = item.DisplayOrder;
            this.Content = item.Content;
            this.ContentFrench = item.ContentFrench;
            this.RecipeId = item.RecipeId;
        }

        public ItemViewModel(Step item)
        {
            this.Id = item.Id;
            this.DisplayOrder = item.DisplayOrder;
            this.Content = item.Content;
            this.ContentFrench = item.ContentFrench;
            this.RecipeId = item.RecipeId;
        }

        public ItemViewModel()
        {
        }
    }
}
