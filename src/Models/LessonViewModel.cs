/*
 * Carries a lesson between the admin forms and the Lesson entity, in English and French.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using LANRENEX.Models.Database;

namespace LANRENEX.Models
{
    /// <summary>
    /// Edit model for a lesson.
    /// </summary>
    public class LessonViewModel
    {
        public int Id { get; set; }

        [Required]
        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        [Required]
        public string Title { get; set; }

        /// <summary>
        /// AllowHtml lets the lesson body contain markup that request validation would otherwise
        /// reject.
        /// </summary>
        [Required]
        [AllowHtml]
        public string Content { get; set; }

        [Required]
        public string TitleFrench { get; set; }

        [Required]
        [AllowHtml]
        public string ContentFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Copies the scalar fields only; the lesson's article, video and recipe collections are
        /// not carried.
        /// </summary>
        public LessonViewModel(Lesson item)
        {
            this.Id = item.Id;
            this.DisplayOrder = item.DisplayOrder;
            this.IsActive = item.IsActive;
            this.Title = item.Title;
            this.Content = item.Content;
            this.TitleFrench = item.TitleFrench;
            this.ContentFrench = item.ContentFrench;
            this.Image = item.Image;
            this.Thumbnail = item.Thumbnail;
            this.Color = item.Color;
        }

        /// <summary>
        /// Parameterless constructor for the model binder when a form is posted.
        /// </summary>
        public LessonViewModel()
        {
        }
    }
}
