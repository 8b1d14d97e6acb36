/*
 * The Entity Framework context over the SQLite database, holding the Identity tables plus the
 * site's content and points tables.
 */
using Microsoft.AspNet.Identity.EntityFramework;
using System.Configuration;
using System.Data.Entity;
using System.Data.SQLite;

namespace LANRENEX.Models.Database
{
    /// <summary>
    /// This attribute makes Entity Framework use SQLiteConfiguration for this context.
    /// </summary>
    [DbConfigurationType(typeof(SQLiteConfiguration))]
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        /// <summary>
        /// The connection string comes from the DefaultConnection entry in the config file; passing
        /// true lets the context dispose the connection along with itself.
        /// </summary>
        public ApplicationDbContext()
            : base(new SQLiteConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString), true)
        {
        }

        public static ApplicationDbContext Create()
        {
            return new ApplicationDbContext();
        }

        public DbSet<Article> Articles { get; set; }

        public DbSet<Lesson> Lessons { get; set; }

        public DbSet<Recipe> Recipes { get; set; }

        public DbSet<Ingredient> Ingredients { get; set; }

        public DbSet<Step> Steps { get; set; }

        public DbSet<Game> Games { get; set; }

        public DbSet<Video> Videos { get; set; }

        public DbSet<Poll> Polls { get; set; }

        public DbSet<Point> Points { get; set; }
    }
}
