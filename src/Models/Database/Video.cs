namespace LANRENEX.Models.Database
{
    /// <summary>
    /// A lesson video. Title, Content, VideoLink and Thumbnail come from the video feed when a
    /// platform id is given.
    /// </summary>
    public class Video
    {
        public int Id { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }

        public string PlatformId { get; set; }

        public string VideoLink { get; set; }

        public string Title { get; set; }

        public string FrenchTitle { get; set; }

        public string Content { get; set; }

        public string Image { get; set; }

        public string Thumbnail { get; set; }

        public string ExternalUrl { get; set; }

        public string ExternalFrenchUrl { get; set; }

        public int LessonId { get; set; }

        public virtual Lesson Lesson { get; set; }
    }
}
