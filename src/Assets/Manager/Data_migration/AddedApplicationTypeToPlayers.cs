/*
 * Adds an application_type text column to Players, so existing and later rows hold 'NONE' unless
 * another value is set.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("c78e12a9-932e-458c-832d-5b0c50019f8e")]
    [ScriptOrder(18)]
    public class AddedApplicationTypeToPlayers : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Players ADD COLUMN application_type VARCHAR(16) DEFAULT 'NONE'
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
