/*
 * A recipe row with bilingual text, images, and its ingredient and step rows.
 */
using System;
using System.Collections.Generic;

namespace LANRENEX.Models.Database
{
    /// <summary>
    /// A recipe of a lesson (LessonId), a visitor's upload (UserId) or a winner (IsWinner).
    /// </summary>
    public class Recipe
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        public bool IsWinner { get; set; }

        public string WinnerName { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string TitleFrench { get; set; }

        public string ContentFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        /// <summary>
        /// Set to the local time when the object is made, so a new upload is stamped without the
        /// caller setting it.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Nullable, so a recipe need not belong to a lesson; UserId, a string, is likewise
        /// optional.
        /// </summary>
        public int? LessonId { get; set; }

        public virtual Lesson Lesson { get; set; }

        public string UserId { get; set; }

        public virtual ApplicationUser User { get; set; }

        /// <summary>
        /// The rows whose RecipeId equals this recipe's Id.
        /// </summary>
        public virtual ICollection<Ingredient> Ingredients { get; set; }

        public virtual ICollection<Step> Steps { get; set; }
    }
}
