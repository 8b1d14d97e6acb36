/*
 * Adds required text columns to Articles and Games and a required integer CorrectAnswerId to Polls
 * on Up, and drops them on Down.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Articles", "Description", c => c.String(nullable: false));
            AddColumn("dbo.Articles", "DescriptionFrench", c => c.String(nullable: false));
            AddColumn("dbo.Games", "ImageFrench", c => c.String(nullable: false));
            AddColumn("dbo.Games", "ThumbnailFrench", c => c.String(nullable: false));
            // Update2 later makes this column nullable.
            AddColumn("dbo.Polls", "CorrectAnswerId", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up added them.
            DropColumn("dbo.Polls", "CorrectAnswerId");
            DropColumn("dbo.Games", "ThumbnailFrench");
            DropColumn("dbo.Games", "ImageFrench");
            DropColumn("dbo.Articles", "DescriptionFrench");
            DropColumn("dbo.Articles", "Description");
        }
    }
}
