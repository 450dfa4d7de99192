/*
 * Deletes the SynchronizationLog row with the largest id, chosen by the subquery's descending sort
 * with LIMIT 1. An empty table leaves nothing to delete.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("0af73115-3a56-4f71-8ad7-cd5b87745e57")]
    [ScriptOrder(70)]
    public class DeleteLastSyncLog : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd) 
        {
            cmd.CommandText = @"delete from SynchronizationLog where id in(
	select id from SynchronizationLog order by id desc limit 1
)";

            cmd.ExecuteNonQuery();
        }
    }
}
