/*
 * Holds a video's fields for the admin form, copied from a Video entity by the constructor.
 * PlatformId is a long here while the entity stores it as text, so the constructor parses it and
 * the service writes it back with ToString.
 */
using LANRENEX.Models.Database;
using System.ComponentModel.DataAnnotations;

namespace LANRENEX.Models
{
    public class VideoViewModel
    {
        public int Id { get; set; }

        [Required]
        public long PlatformId { get; set; }

        public bool IsActive { get; set; }

        public int DisplayOrder { get; set; }

        public int LessonId { get; set; }

        public string ExternalUrl { get; set; }

        public string ExternalFrenchUrl { get; set; }

        public string Title { get; set; }

        public string FrenchTitle { get; set; }

        public string Thumbnail { get; set; }

        public VideoViewModel(Video item)
        {
            Id = item.Id;
            // Convert.ToInt64 turns "123" into 123 and null into 0, but throws FormatException on
            // non-numeric text.
            PlatformId = System.Convert.ToInt64(item.PlatformId);
            IsActive = item.IsActive;
            LessonId = item.LessonId;
            DisplayOrder = item.DisplayOrder;
            Title = item.Title;
            ExternalUrl = item.ExternalUrl;
            FrenchTitle = item.FrenchTitle;
            ExternalFrenchUrl = item.ExternalFrenchUrl;
            Thumbnail = item.Thumbnail;
        }

        public VideoViewModel()
        {
        }
    }
}
