/*
 * Each instance makes a new temporary folder and points the AppDomain's DataDirectory at it. It
 * then builds LANRENEX.db there by running the whole schema.sql as one command, and Dispose
 * removes the folder.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace LANRENEX.Tests
{
    /// <summary>
    /// A new SQLite database made from App_Data/schema.sql, which ApplicationDbContext.Create()
    /// opens through the DataDirectory of the test's App.config connection string.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "lanrenex-db-" + Guid.NewGuid().ToString("N"));

        public TestDatabase()
        {
            Directory.CreateDirectory(_folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", _folder);
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(_folder, "LANRENEX.db")))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = File.ReadAllText(Path.Combine(Site.Repo, "src", "App_Data", "schema.sql"));
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, which would make the folder
            // delete fail, so the pools are cleared first.
            SQLiteConnection.ClearAllPools();
            try
            {
                // An IOException from a file that is still locked is swallowed, so cleanup never
                // fails a test, but the folder is then left behind in the temp directory.
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
