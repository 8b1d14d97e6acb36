/*
 * Stores games through a database context and keeps each game's thumbnail and French thumbnail in
 * a folder named by the game's Id under the asset path's games folder. Create saves the row first
 * so that Id is known, then writes the uploads there. Update writes any new uploads before copying
 * the edited fields and saving. Delete removes the row, then passes the removed entity to
 * AssetHelper. The instance's single context, opened in the constructor, serves every call, so
 * entities it returns remain tracked.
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
    public class GameService : IReadService<Game>, IWriteService<GameViewModel, Game>
    {
        private ApplicationDbContext _context { get; set; }

        public GameService()
        {
            _context = ApplicationDbContext.Create();
        }

        public Game Create(GameViewModel model, HttpPostedFileBase thumbnail, HttpPostedFileBase thumbnailfrench)
        {
            // Path.GetFileName strips any client folder, so C:\art\fr.png is recorded as fr.png;
            // when no file is sent, the model's own ThumbnailFrench or Thumbnail value is stored
            // unchanged.
            if (thumbnailfrench != null)
            {
                model.ThumbnailFrench = Path.GetFileName(thumbnailfrench.FileName);
            }
            if (thumbnail != null)
            {
                model.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }
            var game = new Game()
            {
                DisplayOrder = model.DisplayOrder,
                Title = model.Title,
                Content = model.Content,
                Color = model.Color,
                IsActive = model.IsActive,
                Path = model.Path,
                Thumbnail = model.Thumbnail,
                ThumbnailFrench = model.ThumbnailFrench,
                TitleFrench = model.TitleFrench,
                ContentFrench = model.ContentFrench,
                PathFrench = model.PathFrench
            };

            var result = _context.Games.Add(game);

            // The Id used for the folder name below is read from result only after this save.
            _context.SaveChanges();

            // With an AssetPath of ~/Content/ and a new game Id of 7, the folder is the physical
            // path for ~/Content/games/7/; CreateDirectory leaves an existing folder alone.
            string path = HostingEnvironment.MapPath(string.Format("{0}/games/{1}/", AssetHelper.AssetPath.TrimEnd('/'), result.Id));
            Directory.CreateDirectory(path);

            if (thumbnailfrench != null)
            {
                thumbnailfrench.SaveAs(Path.Combine(path, Path.GetFileName(thumbnailfrench.FileName)));
            }
            if (thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(path, Path.GetFileName(thumbnail.FileName)));
            }

            return result;
        }

        /// <summary>
        /// Returns false on any exception, including an unknown id, where Find gives null and
        /// Remove throws. Because the row is saved as deleted before AssetHelper is called, a
        /// failure in AssetHelper still yields false with the row already removed.
        /// </summary>
        public bool Delete(int id)
        {
            try
            {
                var item = _context.Games.Find(id);
                _context.Games.Remove(item);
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
        /// withIncludes is ignored, so this is a plain Find that returns null when the id is not
        /// found.
        /// </summary>
        public Game Get(int id, bool withIncludes = false)
        {
            return _context.Games.Find(id);
        }

        public IList<Game> GetAll()
        {
            return _context.Games.ToList();
        }

        public Game Update(GameViewModel model, HttpPostedFileBase thumbnail, HttpPostedFileBase thumbnailfrench)
        {
            // If no game has this Id, item is null and the next line throws.
            var item = _context.Games.Find(model.Id);

            string path = HostingEnvironment.MapPath(string.Format("{0}/games/{1}/", AssetHelper.AssetPath.TrimEnd('/'), item.Id));
            Directory.CreateDirectory(path);
            // Each thumbnail is replaced only when a new file is uploaded; otherwise the stored
            // name stays as it was.
            if (thumbnailfrench != null)
            {
                thumbnailfrench.SaveAs(Path.Combine(path, Path.GetFileName(thumbnailfrench.FileName)));
                item.ThumbnailFrench = Path.GetFileName(thumbnailfrench.FileName);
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
            item.Path = model.Path;
            item.Color = model.Color;
            item.TitleFrench = model.TitleFrench;
            item.ContentFrench = model.ContentFrench;
            item.PathFrench = model.PathFrench;

            // Setting the state to Modified makes SaveChanges update all columns of the row,
            // whichever fields actually changed.
            _context.Entry(item).State = EntityState.Modified;
            _context.SaveChanges();

            return item;
        }
    }
}
