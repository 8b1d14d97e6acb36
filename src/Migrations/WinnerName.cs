/*
 * Adds a nullable WinnerName string column to Recipes, left null on existing rows; Down drops it,
 * losing any stored names.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class WinnerName : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Recipes", "WinnerName", c => c.String());
        }

        public override void Down()
        {
            DropColumn("dbo.Recipes", "WinnerName");
        }
    }
}
