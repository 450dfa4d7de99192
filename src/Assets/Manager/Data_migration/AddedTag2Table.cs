/*
 * Migration step (order 76) that creates the Tag2 table if it is missing, using the command the
 * migration runner passes in.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    // Tag2 (tags kept by name) is read by MigrateDataFromTagToTag2 (82) and the TagRepository.
    [ScriptId("8b4ad6f9-56fc-48d0-b803-38ad4e5a138e")]
    [ScriptOrder(76)]
    public class AddedTag2Table : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // With NOCASE on the name key, two names that differ only in letter case count as the
            // same tag.
            cmd.CommandText = @"
                CREATE TABLE IF NOT EXISTS Tag2 (name TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, synonym_of TEXT COLLATE NOCASE, can_be_removed INTEGER, can_be_renamed INTEGER, visible INTEGER)
                ";
            cmd.ExecuteNonQuery();
        }
    }
}
