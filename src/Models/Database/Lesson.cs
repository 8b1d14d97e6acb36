/*
 * A lesson row with bilingual title and content, image, thumbnail and colour. Its articles, videos
 * and recipes are the rows whose LessonId points at it, loaded lazily through the virtual
 * collections.
 */
using System.Collections.Generic;

namespace LANRENEX.Models.Database
{
    public class Lesson
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string TitleFrench { get; set; }

        public string ContentFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        public string Color { get; set; }

        public virtual ICollection<Article> Articles { get; set; }

        public virtual ICollection<Video> Videos { get; set; }

        public virtual ICollection<Recipe> Recipes { get; set; }
    }
}
