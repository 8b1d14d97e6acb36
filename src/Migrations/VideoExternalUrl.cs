/*
 * Adds a nullable ExternalUrl column to Videos and makes the Image, Thumbnail, PlatformId and
 * VideoLink columns nullable; Down reverses both changes.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class VideoExternalUrl : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Videos", "ExternalUrl", c => c.String());
            AlterColumn("dbo.Videos", "Image", c => c.String());
            AlterColumn("dbo.Videos", "Thumbnail", c => c.String());
            AlterColumn("dbo.Videos", "PlatformId", c => c.String());
            AlterColumn("dbo.Videos", "VideoLink", c => c.String());
        }
        
        public override void Down()
        {
            // Restoring NOT NULL fails if any row written after Up left one of these columns null.
            AlterColumn("dbo.Videos", "VideoLink", c => c.String(nullable: false));
            AlterColumn("dbo.Videos", "PlatformId", c => c.String(nullable: false));
            AlterColumn("dbo.Videos", "Thumbnail", c => c.String(nullable: false));
            AlterColumn("dbo.Videos", "Image", c => c.String(nullable: false));
            // The added column is dropped last, undoing Up in reverse order.
            DropColumn("dbo.Videos", "ExternalUrl");
        }
    }
}
