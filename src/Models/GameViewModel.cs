/*
 * Carries a game's English and French text, image names, color and paths between a Game entity and
 * the admin form. The constructor copies every field from a Game, and the empty constructor lets
 * MVC model binding build the object from posted values. Title, content and path are required in
 * both languages except PathFrench, so a French path can be left blank.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using LANRENEX.Models.Database;

namespace LANRENEX.Models
{
    public class GameViewModel
    {
        public int Id { get; set; }

        [Required]
        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        [Required]
        public string Title { get; set; }

        [Required]
        public string Content { get; set; }

        [Required]
        public string TitleFrench { get; set; }

        [Required]
        public string ContentFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        public string ImageFrench { get; set; }

        public string ThumbnailFrench { get; set; }

        public string Color { get; set; }

        [Required]
        public string Path { get; set; }

        public string PathFrench { get; set; }

        /// <summary>
        /// Copies field by field, so item must not be null or the first read throws.
        /// </summary>
        public GameViewModel(Game item)
        {
            this.Id = item.Id;
            this.DisplayOrder = item.DisplayOrder;
            this.IsActive = item.IsActive;
            this.Title = item.Title;
            this.Content = item.Content;
            this.Image = item.Image;
            this.Thumbnail = item.Thumbnail;
            this.ImageFrench = item.ImageFrench;
            this.ThumbnailFrench = item.ThumbnailFrench;
            this.Path = item.Path;
            this.Color = item.Color;
            this.TitleFrench = item.TitleFrench;
            this.ContentFrench = item.ContentFrench;
            this.PathFrench = item.PathFrench;
        }

        public GameViewModel()
        {
        }
    }
}
