/*
 * Turns the bare file names stored on Video, Lesson, Article, Recipe and Game items into asset
 * URLs of the form {AssetPath}/{section}/{Id}/{file}, and deletes those files from disk. Process
 * rewrites the item's fields in place, while the Get methods return the same string without
 * changing the item and give an empty string for null. Process adds the prefix every time it runs,
 * so it must run once per loaded item, since a second call doubles the prefix. DeleteAssets
 * resolves each stored field through MapPath, so those fields are taken as virtual paths when it
 * is called.
 */
namespace LANRENEX.Helpers
{
    using System.Web.Hosting;
    using LANRENEX.Models.Database;

    public class AssetHelper
    {
        /// <summary>
        /// Read once when the type is first used, and trailing slashes are trimmed at each use, so
        /// "/assets/" and "/assets" both give "/assets/videos/5/..." for Id 5. A missing key leaves
        /// null, and every path-building method then throws NullReferenceException.
        /// </summary>
        public static readonly string AssetPath = System.Configuration.ConfigurationManager.AppSettings["AssetPath"];

        public static void Process(Video item)
        {
            if (item != null)
            {
                // Example: AssetPath "/assets", Id 5 and Thumbnail "t.jpg" give
                // "/assets/videos/5/t.jpg".
                var path = $"{AssetPath.TrimEnd('/')}/videos/{item.Id}/";
                item.Thumbnail = path + item.Thumbnail;
            }
        }
        /// <summary>
        /// There is no null check, so a null item throws. File.Delete returns quietly when the file
        /// is absent, but the field goes through MapPath and is treated as a virtual path, not a
        /// bare file name.
        /// </summary>
        public static void DeleteAssets(Video item)
        {
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Thumbnail));
        }
        /// <summary>
        /// Gives the same URL Process would write while leaving item.Thumbnail unchanged, for
        /// callers that need the item to keep its bare file name.
        /// </summary>
        public static string GetThumbnail(Video item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/videos/{item.Id}/";
                return path + item.Thumbnail;
            }
            else
                return "";
        }

        /// <summary>
        /// Lesson, Article and Recipe each keep two assets, Image and Thumbnail, and both go in the
        /// same per-item folder.
        /// </summary>
        public static void Process(Lesson item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/lessons/{item.Id}/";
                item.Image = path + item.Image;
                item.Thumbnail = path + item.Thumbnail;
            }
        }
        public static void DeleteAssets(Lesson item)
        {
            // Image is deleted first; if that call throws, Thumbnail stays on disk.
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Image));
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Thumbnail));
        }
        public static string GetThumbnail(Lesson item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/lessons/{item.Id}/";
                return path + item.Thumbnail;
            }
            else
                return "";
        }
        public static string GetImage(Lesson item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/lessons/{item.Id}/";
                return path + item.Image;
            }
            else
                return "";
        }

        public static void Process(Article item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/articles/{item.Id}/";
                item.Image = path + item.Image;
                item.Thumbnail = path + item.Thumbnail;
            }
        }
        public static void DeleteAssets(Article item)
        {
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Image));
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Thumbnail));
        }
        public static string GetThumbnail(Article item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/articles/{item.Id}/";
                return path + item.Thumbnail;
            }
            else
                return "";
        }
        public static string GetImage(Article item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/articles/{item.Id}/";
                return path + item.Image;
            }
            else
                return "";
        }

        public static void Process(Recipe item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/recipes/{item.Id}/";
                item.Image = path + item.Image;
                item.Thumbnail = path + item.Thumbnail;
            }
        }
        public static void DeleteAssets(Recipe item)
        {
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Image));
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Thumbnail));
        }
        public static string GetThumbnail(Recipe item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/recipes/{item.Id}/";
                return path + item.Thumbnail;
            }
            else
                return "";
        }
        public static string GetImage(Recipe item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/recipes/{item.Id}/";
                return path + item.Image;
            }
            else
                return "";
        }

        /// <summary>
        /// Game pairs ThumbnailFrench with Thumbnail instead of an Image field.
        /// </summary>
        public static void Process(Game item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/games/{item.Id}/";
                item.ThumbnailFrench = path + item.ThumbnailFrench;
                item.Thumbnail = path + item.Thumbnail;
            }
        }
        public static void DeleteAssets(Game item)
        {
            System.IO.File.Delete(HostingEnvironment.MapPath(item.ThumbnailFrench));
            System.IO.File.Delete(HostingEnvironment.MapPath(item.Thumbnail));
        }
        public static string GetThumbnail(Game item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/games/{item.Id}/";
                return path + item.Thumbnail;
            }
            else
                return "";
        }
        public static string GetThumbnailFrench(Game item)
        {
            if (item != null)
            {
                var path = $"{AssetPath.TrimEnd('/')}/games/{item.Id}/";
                return path + item.ThumbnailFrench;
            }
            else
                return "";
        }
    }
}
