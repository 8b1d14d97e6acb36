/*
 * Adds a required Boolean OptIn column to the AspNetUsers table on Up and removes it on Down.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OptIn : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.AspNetUsers", "OptIn", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.AspNetUsers", "OptIn");
        }
    }
}
