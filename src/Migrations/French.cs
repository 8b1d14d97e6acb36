/*
 * Adds French-suffixed text columns to six tables on upgrade and drops them on downgrade. Up and
 * Down list the same eleven columns, so a rollback leaves the tables as they were.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class French : DbMigration
    {
        public override void Up()
        {
            // The title and content columns on Articles, Lessons, Recipes and Games use nullable:
            // false, so they are created NOT NULL.
            AddColumn("dbo.Articles", "TitleFrench", c => c.String(nullable: false));
            AddColumn("dbo.Articles", "ContentFrench", c => c.String(nullable: false));
            AddColumn("dbo.Lessons", "TitleFrench", c => c.String(nullable: false));
            AddColumn("dbo.Lessons", "ContentFrench", c => c.String(nullable: false));
            AddColumn("dbo.Recipes", "TitleFrench", c => c.String(nullable: false));
            AddColumn("dbo.Recipes", "ContentFrench", c => c.String(nullable: false));
            // Ingredients and Steps get only a nullable content column and no title column.
            AddColumn("dbo.Ingredients", "ContentFrench", c => c.String());
            AddColumn("dbo.Steps", "ContentFrench", c => c.String());
            AddColumn("dbo.Games", "TitleFrench", c => c.String(nullable: false));
            AddColumn("dbo.Games", "ContentFrench", c => c.String(nullable: false));
            // PathFrench is nullable, unlike the two other Games columns added just above.
            AddColumn("dbo.Games", "PathFrench", c => c.String());
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order in which Up added them.
            DropColumn("dbo.Games", "PathFrench");
            DropColumn("dbo.Games", "ContentFrench");
            DropColumn("dbo.Games", "TitleFrench");
            DropColumn("dbo.Steps", "ContentFrench");
            DropColumn("dbo.Ingredients", "ContentFrench");
            DropColumn("dbo.Recipes", "ContentFrench");
            DropColumn("dbo.Recipes", "TitleFrench");
            DropColumn("dbo.Lessons", "ContentFrench");
            DropColumn("dbo.Lessons", "TitleFrench");
            DropColumn("dbo.Articles", "ContentFrench");
            DropColumn("dbo.Articles", "TitleFrench");
        }
    }
}
