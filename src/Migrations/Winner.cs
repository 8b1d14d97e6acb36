/*
 * Adds a non-nullable IsWinner flag to Recipes, so every recipe row holds true or false; Down
 * drops the column.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Winner : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Recipes", "IsWinner", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Recipes", "IsWinner");
        }
    }
}
