/*
 * Adds an is_hidden integer column to Scenes, defaulting to 0, so every existing scene starts out
 * visible.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("a3867578-249d-4df2-b099-f41a9c3a116c")]
    [ScriptOrder(17)]
    public class AddedIsHiddenToScene : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Scenes ADD COLUMN is_hidden INTEGER DEFAULT 0;
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
