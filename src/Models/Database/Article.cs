/*
 * An article row belonging to one lesson, with English and French title, content and description,
 * plus image paths.
 */
namespace LANRENEX.Models.Database
{
    public class Article
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string TitleFrench { get; set; }

        public string ContentFrench { get; set; }

        public string Description { get; set; }

        public string DescriptionFrench { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        /// <summary>
        /// Required foreign key to the lesson; Lesson is virtual so Entity Framework can load it
        /// lazily.
        /// </summary>
        public int LessonId { get; set; }

        public virtual Lesson Lesson { get; set; }
    }
}
