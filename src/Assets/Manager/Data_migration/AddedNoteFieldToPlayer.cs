/*
 * Adds a nullable notes text column to Player. ALTER TABLE ADD appends it last, and existing
 * players read NULL in it.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("edc45c9f-9e1b-4026-bfd6-5c431dcbe3d7")]
    [ScriptOrder(65)]
    public class AddedNoteFieldToPlayer : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Player
                  ADD notes TEXT;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
