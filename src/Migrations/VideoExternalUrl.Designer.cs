namespace LANRENEX.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class VideoExternalUrl : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(VideoExternalUrl));
        
        string IMigrationMetadata.Id
        {
            get { return "201705170311091_Video-ExternalUrl"; }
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
