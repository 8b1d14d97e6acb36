namespace LANRENEX.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class Upload_UGC : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Upload_UGC));
        
        string IMigrationMetadata.Id
        {
            get { return "201702170003424_Upload_UGC"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
