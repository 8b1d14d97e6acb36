/*
 * Makes the Videos Content column nullable; Down makes it required again, which needs every row to
 * hold a value first.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class VideoExternalUrl2 : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Videos", "Content", c => c.String());
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Videos", "Content", c => c.String(nullable: false));
        }
    }
}
