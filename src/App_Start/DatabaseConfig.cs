/*
 * Prepares the SQLite database at application start: it creates the file from the schema script
 * when the file does not exist, then seeds it on every start. Entity Framework's own initializer
 * is switched off, so the script alone defines the tables.
 */
using LANRENEX.Models.Database;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Web.Hosting;

namespace LANRENEX
{
    public class DatabaseConfig
    {
        /// <summary>
        /// Makes App_Data/LANRENEX.db from App_Data/schema.sql when it is missing, then runs the
        /// seed of Migrations/Configuration on it.
        /// </summary>
        public static void Initialize()
        {
            // With a null initializer, Entity Framework never creates, drops or checks the
            // database itself.
            Database.SetInitializer<ApplicationDbContext>(null);

            var file = HostingEnvironment.MapPath("~/App_Data/LANRENEX.db");
            if (!File.Exists(file))
            {
                using (var connection = new SQLiteConnection("Data Source=" + file))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = File.ReadAllText(HostingEnvironment.MapPath("~/App_Data/schema.sql"));
                    command.ExecuteNonQuery();
                }
            }

            using (var context = ApplicationDbContext.Create())
            {
                new Migrations.Configuration().RunSeed(context);
            }
        }
    }
}
