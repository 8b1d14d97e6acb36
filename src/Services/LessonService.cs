/*
 * Stores lessons through a database context and keeps each lesson's image and thumbnail in a
 * folder named by the lesson's Id under the asset path's lessons folder. Create saves first so the
 * Id can name the folder, then writes the uploads. Update writes new uploads, copies the edited
 * fields and saves. Delete removes the row before calling AssetHelper with it. Get can also load a
 * lesson's articles, videos and recipes in one query. One context, created in the constructor, is
 * shared by all calls on an instance.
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
    public class LessonService : IReadService<Lesson>, IWriteService<LessonViewModel, Lesson>
    {
        private ApplicationDbContext _context { get; set; }

        public LessonService()
        {
            _context = ApplicationDbContext.Create();
        }

        public Lesson Create(LessonViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            if(image != null)
            {
                model.Image = Path.GetFileName(image.FileName);
            }
            if(thumbnail != null)
            {
                model.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }
            var lesson = new Lesson()
            {
                DisplayOrder = model.DisplayOrder,
                Title = model.Title,
                Content = model.Content,
                Color = model.Color,
                IsActive = model.IsActive,
                Image = model.Image,
                Thumbnail = model.Thumbnail,
                TitleFrench = model.TitleFrench,
                ContentFrench = model.ContentFrench,
            };

            var result = _context.Lessons.Add(lesson);

            // The folder name below needs result.Id, which is read after this save.
            _context.SaveChanges();

            // With an AssetPath of ~/Content/ and a new lesson Id of 3, this maps
            // ~/Content/lessons/3/ to a physical folder and creates it if missing.
            string path = HostingEnvironment.MapPath(string.Format("{0}/lessons/{1}/", AssetHelper.AssetPath.TrimEnd('/'), result.Id));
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
        /// Any exception becomes false, including an unknown id, since Find then returns null and
        /// Remove throws. The row is saved as deleted before AssetHelper runs, so a failure in
        /// AssetHelper still returns false after the deletion.
        /// </summary>
        public bool Delete(int id)
        {
            try
            {
                var item = _context.Lessons.Find(id);
                _context.Lessons.Remove(item);
                _context.SaveChanges();

                AssetHelper.Process(item);

                AssetHelper.DeleteAssets(item);

                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        public Lesson Get(int id, bool withIncludes = false)
        {
            // Include cannot be combined with Find, so the eager-loading path queries with
            // FirstOrDefault, which returns null for a missing id just as Find does.
            if (withIncludes)
            {
                return _context.Lessons.Include("Articles").Include("Videos").Include("Recipes").FirstOrDefault(x => x.Id == id);
            }
            else
            {
                return _context.Lessons.Find(id);
            }
        }

        public IList<Lesson> GetAll()
        {
            return _context.Lessons.ToList();
        }

        public Lesson Update(LessonViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            // An Id that matches no lesson leaves item null, and building the path on the next
            // line then throws.
            var item = _context.Lessons.Find(model.Id);

            string path = HostingEnvironment.MapPath(string.Format("{0}/lessons/{1}/", AssetHelper.AssetPath.TrimEnd('/'), item.Id));
            Directory.CreateDirectory(path);
            // The stored Image and Thumbnail names change only when a new file arrives; otherwise
            // the earlier names are kept.
            if(image != null)
            {
                image.SaveAs(Path.Combine(path, Path.GetFileName(image.FileName)));
                item.Image = Path.GetFileName(image.FileName);
            }
            if(thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(path, Path.GetFileName(thumbnail.FileName)));
                item.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }

            item.DisplayOrder = model.DisplayOrder;
            item.IsActive = model.IsActive;
            item.Title = model.Title;
            item.Content = model.Content;
            item.Color = model.Color;
            item.TitleFrench = model.TitleFrench;
            item.ContentFrench = model.ContentFrench;

            // The Modified state makes SaveChanges rewrite every column of the lesson row.
            _context.Entry(item).State = EntityState.Modified;
            _context.SaveChanges();

            return item;
        }
    }
}
