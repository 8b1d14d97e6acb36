/*
 * Stores recipes, each with its ingredient and step lists, through a database context, and keeps
 * each recipe's image and thumbnail in a folder named by the recipe's Id. Create builds the recipe
 * with its child rows, saves them together and then writes the uploads. Update replaces all
 * ingredients and steps with the ones in the model. The read methods split recipes three ways:
 * lesson recipes that are not winners, recipes with a user, and winners. Delete removes the row
 * before handing it to AssetHelper. One context from the constructor serves every call on an
 * instance.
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
    public class RecipeService : IReadService<Recipe>, IWriteService<RecipeViewModel, Recipe>
    {
        private ApplicationDbContext _context { get; set; }

        public RecipeService()
        {
            _context = ApplicationDbContext.Create();
        }

        public Recipe Create(RecipeViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            if(image != null)
            {
                // Only the file name is stored, so E:\photos\pie.jpg becomes pie.jpg; with no
                // upload the model's own Image or Thumbnail value is kept.
                model.Image = Path.GetFileName(image.FileName);
            }
            if(thumbnail != null)
            {
                model.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }
            // The ingredient and step lists are turned into new child entities added with the
            // recipe, so a single SaveChanges inserts all of them. A null Ingredients or Steps
            // list makes Select throw.
            var recipe = new Recipe()
            {
                DisplayOrder = model.DisplayOrder,
                Title = model.Title,
                Content = model.Content,
                IsActive = model.IsActive,
                IsWinner = model.IsWinner,
                WinnerName = model.WinnerName,
                Image = model.Image,
                Thumbnail = model.Thumbnail,
                LessonId = model.LessonId,
                TitleFrench = model.TitleFrench,
                ContentFrench = model.ContentFrench,
                UserId = model.UserId,
                Ingredients = model.Ingredients.Select(x => new Ingredient()
                {
                    Content = x.Content,
                    ContentFrench = x.ContentFrench,
                    DisplayOrder = x.DisplayOrder
                }).ToList(),
                Steps = model.Steps.Select(x => new Step()
                {
                    Content = x.Content,
                    ContentFrench = x.ContentFrench,
                    DisplayOrder = x.DisplayOrder

                }).ToList()
            };

            var result = _context.Recipes.Add(recipe);

            // The folder path below uses result.Id, read after this save.
            _context.SaveChanges();

            // With an AssetPath of ~/Content/ and a new recipe Id of 15, this maps
            // ~/Content/recipes/15/ to a physical folder and creates it if absent.
            string path = HostingEnvironment.MapPath(string.Format("{0}/recipes/{1}/", AssetHelper.AssetPath.TrimEnd('/'), result.Id));
            Directory.CreateDirectory(path);

            if(image != null)
            {
                image.SaveAs(Path.Combine(path, Path.GetFileName(image.FileName)));
            }
            if(thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(path, Path.GetFileName(thumbnail.FileName)));
            }

            return result;
        }

        /// <summary>
        /// Returns false on any exception, such as an unknown id, where Find gives null and Remove
        /// throws. The deletion is saved before AssetHelper runs, so an error there still returns
        /// false after the row is gone.
        /// </summary>
        public bool Delete(int id)
        {
            try
            {
                var item = _context.Recipes.Find(id);
                _context.Recipes.Remove(item);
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

        public Recipe Get(int id, bool withIncludes = false)
        {
            // Eager loading needs a query rather than Find, so FirstOrDefault brings the
            // ingredients, steps and user in the same query and yields null for a missing id.
            if (withIncludes)
            {
                return _context.Recipes.Include("Ingredients").Include("Steps").Include("User").FirstOrDefault(x => x.Id == id);
            }
            else
            {
                return _context.Recipes.Find(id);
            }
        }

        public IList<Recipe> GetAll()
        {
            // Only recipes tied to a lesson and not marked as winners are returned, each with its
            // Lesson loaded.
            return _context.Recipes.Where(x => x.LessonId != null && x.IsWinner == false).Include("Lesson").ToList();
        }

        public IList<Recipe> GetAllUsers()
        {
            // Returns recipes that have a user, newest first by CreatedDate, with the User loaded.
            return _context.Recipes.OrderByDescending(x => x.CreatedDate).Where(x => x.UserId != null).Include("User").ToList();
        }

        public IList<Recipe> GetWinners()
        {
            // Returns winner recipes, newest first by CreatedDate, whether or not they belong to a
            // lesson or a user.
            return _context.Recipes.OrderByDescending(x => x.CreatedDate).Where(x => x.IsWinner == true).ToList();
        }

        public Recipe Update(RecipeViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            // Ingredients and Steps are loaded here so RemoveRange below has the existing child
            // rows to delete; an unknown Id gives null and the path line throws.
            var item = _context.Recipes.Include("Ingredients").Include("Steps").FirstOrDefault(x => x.Id == model.Id);

            string path = HostingEnvironment.MapPath(string.Format("{0}/recipes/{1}/", AssetHelper.AssetPath.TrimEnd('/'), item.Id));
            Directory.CreateDirectory(path);
            // New uploads replace the stored names; without them the earlier Image and Thumbnail
            // remain. UserId is not changed by an update.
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
            item.IsWinner = model.IsWinner;
            item.WinnerName = model.WinnerName;

            // All existing ingredients and steps are deleted and rebuilt from the model, so a list
            // with 4 ingredients leaves exactly those 4, and an empty list leaves none.
            _context.Ingredients.RemoveRange(item.Ingredients);
            _context.Steps.RemoveRange(item.Steps);
            foreach (ItemViewModel one in model.Ingredients)
            {
                var recipeItem = new Ingredient()
                {
                    Content = one.Content,
                    ContentFrench = one.ContentFrench,
                    DisplayOrder = one.DisplayOrder,
                    RecipeId = model.Id
                };

                _context.Ingredients.Add(recipeItem);
            }
            foreach (ItemViewModel one in model.Steps)
            {
                var recipeItem = new Step()
                {
                    Content = one.Content,
                    ContentFrench = one.ContentFrench,
                    DisplayOrder = one.DisplayOrder,
                    RecipeId = model.Id
                };

                _context.Steps.Add(recipeItem);
            }
            // Setting the state to Modified writes every recipe column, and the same SaveChanges
            // commits the child deletions and inserts with it.
            _context.Entry(item).State = EntityState.Modified;
            _context.SaveChanges();

            return item;
        }
    }
}
