/*
 * Adds an optional Color column of at most 50 characters to Lessons, and drops it on downgrade.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class LessonColor : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Lessons", "Color", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Lessons", "Color");
        }
    }
}
