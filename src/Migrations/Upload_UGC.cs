/*
 * Adds a required IsRegistered flag to AspNetUsers, and Down removes it.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Upload_UGC : DbMigration
    {
        public override void Up()
        {
            // Existing user rows receive the default value true in the new NOT NULL column.
            AddColumn("dbo.AspNetUsers", "IsRegistered", c => c.Boolean(nullable: false, defaultValue: true));
        }
        
        public override void Down()
        {
            DropColumn("dbo.AspNetUsers", "IsRegistered");
        }
    }
}
