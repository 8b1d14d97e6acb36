/*
 * Adds nullable FrenchTitle and ExternalFrenchUrl string columns to Videos; Down drops them in
 * reverse order.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class VideoExternalUrl3 : DbMigration
    {
        public override void Up()
        {
            // Existing rows get null in both new columns.
            AddColumn("dbo.Videos", "FrenchTitle", c => c.String());
            AddColumn("dbo.Videos", "ExternalFrenchUrl", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Videos", "ExternalFrenchUrl");
            DropColumn("dbo.Videos", "FrenchTitle");
        }
    }
}
