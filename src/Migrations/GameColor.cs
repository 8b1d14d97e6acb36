/*
 * Adds a required Color string column to Games on upgrade and drops it on downgrade.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class GameColor : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Games", "Color", c => c.String(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Games", "Color");
        }
    }
}
