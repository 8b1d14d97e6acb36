/*
 * Drops DisplayName from AspNetUsers. Down re-adds it with the 50-character limit that
 * UserExtraFields gave it, but without its old values.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UserExtraFields2 : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.AspNetUsers", "DisplayName");
        }
        
        public override void Down()
        {
            AddColumn("dbo.AspNetUsers", "DisplayName", c => c.String(maxLength: 50));
        }
    }
}
