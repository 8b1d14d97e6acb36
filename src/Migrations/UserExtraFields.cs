/*
 * Replaces Phone with DisplayName on AspNetUsers, and Down swaps them back.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UserExtraFields : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.AspNetUsers", "DisplayName", c => c.String(maxLength: 50));
            DropColumn("dbo.AspNetUsers", "Phone");
        }
        
        public override void Down()
        {
            // Phone is recreated as a new, empty NOT NULL column of up to 12 characters, so values
            // dropped by Up do not come back.
            AddColumn("dbo.AspNetUsers", "Phone", c => c.String(nullable: false, maxLength: 12));
            DropColumn("dbo.AspNetUsers", "DisplayName");
        }
    }
}
