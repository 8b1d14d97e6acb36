/*
 * Stores articles through a database context and keeps each article's uploaded image and thumbnail
 * in a folder of its own under the asset path, named by the article's Id. Create saves the row
 * first so the Id exists, then writes the files. Update writes any new files, copies the edited
 * fields and saves. Delete removes the row and then hands the removed entity to AssetHelper. The
 * constructor opens one context per instance, and every later call on that instance uses it, so
 * returned entities stay tracked by it.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace LANRENEX.Services
{
    public class ArticleService : IReadService<Article>, IWriteService<ArticleViewModel, Article>
    {
        private ApplicationDbContext _context { get; set; }

        public ArticleService()
        {
            _context = ApplicationDbContext.Create();
        }

        public Article Create(ArticleViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            // Only the file-name part of the upload is kept, so a client path such as
            // C:\pics\cover.jpg is stored as cover.jpg; without an upload the model keeps whatever
            // Image value it arrived with.
            if(image != null)
            {
                model.Image = Path.GetFileName(image.FileName);
            }
            if(thumbnail != null)
            {
                model.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }
            var article = new Article()
            {
                DisplayOrder = model.DisplayOrder,
                Title = model.Title,
                Content = model.Content,
                IsActive = model.IsActive,
                Image = model.Image,
                Thumbnail = model.Thumbnail,
                LessonId = model.LessonId,
                TitleFrench = model.TitleFrench,
                ContentFrench = model.ContentFrench,
                Description = model.Description,
                DescriptionFrench = model.DescriptionFrench,
            };

            var result = _context.Articles.Add(article);

            // The save has to come before the folder path is built, because result.Id, which names
            // the folder, is read after the insert.
            _context.SaveChanges();

            // With an AssetPath of ~/Content/ the trimmed value is ~/Content, and article 42 maps
            // to the physical folder for ~/Content/articles/42/; CreateDirectory does nothing if
            // that folder already exists.
            string path = HostingEnvironment.MapPath(string.Format("{0}/articles/{1}/", AssetHelper.AssetPath.TrimEnd('/'), result.Id));
            Directory.CreateDirectory(path);

            if (image != null)
            {
                image.SaveAs(Path.Combine(path, Path.GetFileName(image.FileName)));
            }
            if (thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(path, Path.GetFileName(thumbnail.FileName)));
            }

            return result;
        }

        /// <summary>
        /// Any failure returns false instead of throwing. For an unknown id, Find gives null and
        /// Remove throws. The row is deleted before AssetHelper runs, so an exception there also
        /// returns false even though the row is already gone.
        /// </summary>
        public bool Delete(int id)
        {
            try
            {
                var item = _context.Articles.Find(id);
                _context.Articles.Remove(item);
                _context.SaveChanges();

                AssetHelper.Process(item);

                AssetHelper.DeleteAssets(item);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// withIncludes is accepted to match the interface but has no effect here; Find returns
        /// null for an unknown id.
        /// </summary>
        public Article Get(int id, bool withIncludes = false)
        {
            return _context.Articles.Find(id);
        }

        public IList<Article> GetAll()
        {
            return _context.Articles.ToList();
        }

        public Article Update(ArticleViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            // An unknown Id leaves item null, so building the path on the next line throws.
            var item = _context.Articles.Find(model.Id);

            string path = HostingEnvironment.MapPath(string.Format("{0}/articles/{1}/", AssetHelper.AssetPath.TrimEnd('/'), item.Id));
            Directory.CreateDirectory(path);
            // A new upload replaces the stored file name; when none is sent, the existing Image
            // and Thumbnail values are left as they were.
            if (image != null)
            {
                image.SaveAs(Path.Combine(path, Path.GetFileName(image.FileName)));
                item.Image = Path.GetFileName(image.FileName);
            }
            if (thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(path, Path.GetFileName(thumbnail.FileName)));
                item.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }

            item.DisplayOrder = model.DisplayOrder;
            item.IsActive = model.IsActive;
            item.Title = model.Title;
            item.Content = model.Content;
            item.LessonId = model.LessonId;
            item.TitleFrench = model.TitleFrench;
            item.ContentFrench = model.ContentFrench;
            item.Description = model.Description;
            item.DescriptionFrench = model.DescriptionFrench;

            // Marking the entry Modified makes SaveChanges write every column of the row, not only
            // the ones whose values changed.
            _context.Entry(item).State = EntityState.Modified;
            _context.SaveChanges();

            return item;
        }
    }
}
