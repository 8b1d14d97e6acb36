/*
 * Adds four nullable text columns to Polls on Up and drops them on Down.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Updatepoll : DbMigration
    {
        public override void Up()
        {
            // The columns form an English and French pair for correct answers and another pair for
            // incorrect answers.
            AddColumn("dbo.Polls", "CorrectText", c => c.String());
            AddColumn("dbo.Polls", "IncorrectText", c => c.String());
            AddColumn("dbo.Polls", "CorrectTextFrench", c => c.String());
            AddColumn("dbo.Polls", "IncorrectTextFrench", c => c.String());
        }
        
        public override void Down()
        {
            // Down drops the columns in the reverse of the order Up added them.
            DropColumn("dbo.Polls", "IncorrectTextFrench");
            DropColumn("dbo.Polls", "CorrectTextFrench");
            DropColumn("dbo.Polls", "IncorrectText");
            DropColumn("dbo.Polls", "CorrectText");
        }
    }
}
