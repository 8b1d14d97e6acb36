/*
 * Entity Framework migration that makes the Games Image and ImageFrench columns nullable. Down
 * makes them required again, in reverse order.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Updategameimage : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Games", "Image", c => c.String());
            AlterColumn("dbo.Games", "ImageFrench", c => c.String());
        }
        
        public override void Down()
        {
            // Any Games row with a null in these columns must be filled before this runs.
            AlterColumn("dbo.Games", "ImageFrench", c => c.String(nullable: false));
            AlterColumn("dbo.Games", "Image", c => c.String(nullable: false));
        }
    }
}
