/*
 * Makes Polls.CorrectAnswerId nullable on Up and makes it required again on Down.
 */
namespace LANRENEX.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class Update2 : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Polls", "CorrectAnswerId", c => c.Int());
        }
        
        public override void Down()
        {
            // This fails if any row holds a null.
            AlterColumn("dbo.Polls", "CorrectAnswerId", c => c.Int(nullable: false));
        }
    }
}
