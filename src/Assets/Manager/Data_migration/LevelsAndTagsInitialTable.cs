/*
 * Creates the Levels and Tags tables with the same layout. Each has an autoincrement id, a
 * string_id, a name, and integer can_be_renamed and can_be_removed flags.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("5486f4a3-b188-45f3-8f86-14f34464967b")]
    [ScriptOrder(10)]
    public class LevelsAndTagsInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Levels ( id INTEGER PRIMARY KEY AUTOINCREMENT,  string_id varchar(32),  name varchar(80), can_be_renamed INTEGER, can_be_removed INTEGER);
                CREATE TABLE Tags ( id INTEGER PRIMARY KEY AUTOINCREMENT,  string_id varchar(32),  name varchar(80), can_be_renamed INTEGER, can_be_removed INTEGER)
            ";
            // Both CREATE statements run in this one call, so a Tags table that already exists
            // makes the command fail.
            cmd.ExecuteNonQuery();
        }
    }
}
