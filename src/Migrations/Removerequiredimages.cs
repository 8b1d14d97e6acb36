/*
 * Entity Framework migration that lets the Image and Thumbnail columns of Articles, Lessons and
 * Recipes hold null. Down makes them required again, undoing the steps in reverse order.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Removerequiredimages : DbMigration
    {
        public override void Up()
        {
            // c.String() with no nullable argument leaves the column nullable, and that is what
            // drops the required rule.
            AlterColumn("dbo.Articles", "Image", c => c.String());
            AlterColumn("dbo.Articles", "Thumbnail", c => c.String());
            AlterColumn("dbo.Lessons", "Image", c => c.String());
            AlterColumn("dbo.Lessons", "Thumbnail", c => c.String());
            AlterColumn("dbo.Recipes", "Image", c => c.String());
            AlterColumn("dbo.Recipes", "Thumbnail", c => c.String());
        }
        
        public override void Down()
        {
            // Making a column nullable: false fails in the database while any row still holds null
            // there, so those rows need values first.
            AlterColumn("dbo.Recipes", "Thumbnail", c => c.String(nullable: false));
            AlterColumn("dbo.Recipes", "Image", c => c.String(nullable: false));
            AlterColumn("dbo.Lessons", "Thumbnail", c => c.String(nullable: false));
            AlterColumn("dbo.Lessons", "Image", c => c.String(nullable: false));
            AlterColumn("dbo.Articles", "Thumbnail", c => c.String(nullable: false));
            AlterColumn("dbo.Articles", "Image", c => c.String(nullable: false));
        }
    }
}
