/*
 * Creates the Points table on Up and removes it on Down. Each row records a user name, a post, a
 * type string, an associated post and creation and delete dates.
 */
namespace LANRENEX.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Points : DbMigration
    {
        public override void Up()
        {
            // RowVersion is a SQL Server rowversion column, which the database sets on every
            // insert and update. UserName is capped at 256 characters so it can serve as the key
            // of its index.
            CreateTable(
                "dbo.Points",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserName = c.String(maxLength: 256),
                        PostID = c.Int(nullable: false),
                        Type = c.String(),
                        AssociatedPostID = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        CreationDate = c.DateTime(nullable: false),
                        DeleteDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.UserName);
            
        }
        
        public override void Down()
        {
            // The UserName index is dropped before its table, undoing the steps of Up in reverse
            // order.
            DropIndex("dbo.Points", new[] { "UserName" });
            DropTable("dbo.Points");
        }
    }
}
