/*
 * Adds a send_invitation integer column to Players with default 1, so existing players start with
 * the flag set.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("26eece1b-6bc3-485b-8b7d-702db6c12909")]
    [ScriptOrder(19)]
    public class AddedSendInvitationToPlayers : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Players ADD COLUMN send_invitation INTEGER DEFAULT 1
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
