/*
 * A game row with English and French titles, contents, images, thumbnails and paths, plus a
 * display order, colour and active flag; unlike an article it belongs to no lesson.
 */
namespace LANRENEX.Models.Database
{
    public class Game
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

        public string ImageFrench { get; set; }

        public string ThumbnailFrench { get; set; }

        public string Color { get; set; }

        public string Path { get; set; }

        public string PathFrench { get; set; }
    }
}
