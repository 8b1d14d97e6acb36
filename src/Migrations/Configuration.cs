/*
 * Sets up Entity Framework migrations for ApplicationDbContext and seeds an administrator account.
 * Automatic migrations may run, but not ones that lose data. Seed runs after migrating, or through
 * RunSeed, and creates the admin user only when no user with that name exists yet.
 */
namespace LANRENEX.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Linq;
    using Microsoft.AspNet.Identity;
    using Microsoft.AspNet.Identity.EntityFramework;
    using LANRENEX.Models.Database;
    using LANRENEX.Models;

    internal sealed class Configuration : DbMigrationsConfiguration<LANRENEX.Models.Database.ApplicationDbContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
			// Automatic schema changes that would drop columns or data are refused rather than
			// applied.
			AutomaticMigrationDataLossAllowed = false;
        }

        /// <summary>
        /// Runs the seed on a database that was made from App_Data/schema.sql, not by migrating.
        /// </summary>
        internal void RunSeed(LANRENEX.Models.Database.ApplicationDbContext context)
        {
            Seed(context);
        }

        protected override void Seed(LANRENEX.Models.Database.ApplicationDbContext context)
        {

            string adminUser = Constants.AdminUserName;

            //  This method will be called after migrating to the latest version.
            context.SaveChanges();

            // Looking up by user name keeps the seed repeatable: a second run finds the account
            // and adds nothing.
            if (context.Users.FirstOrDefault(x => x.UserName == adminUser) == null)
            {

                var userToInsert = new ApplicationUser() {
                    FirstName = "Admin",
                    LastName = "Admin",
					UserName = adminUser,
					Province = "Ontario",
					PhoneNumber ="555-010-0000"
                };
                // The store wraps the seeding context, so the new user and its hashed password are
                // written through that same context.
                var userManager = new UserManager<ApplicationUser>(new UserStore<ApplicationUser>(context));
                userManager.Create(userToInsert, "ADMIN_PASSWORD_PLACEHOLDER");
            }
            
        }
    }
}
