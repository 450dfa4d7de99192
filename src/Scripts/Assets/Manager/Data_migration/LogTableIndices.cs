/*
 * Adds indexes on EntityKey and TableName to both synchronization log tables.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    [ScriptId("1ecd6b8c-befa-4933-89ad-f783d4ca54e9")]
    [ScriptOrder(71)]
    public class LogTableIndices : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The composite key serves lookups by EntityKey alone as well as by EntityKey and
            // TableName together.
            cmd.CommandText = @"
                CREATE INDEX IX_IncomingLog_EntityKey_TableName ON IncomingLog (EntityKey, TableName);
                CREATE INDEX IX_OutgoingLog_EntityKey_TableName ON OutgoingLog (EntityKey, TableName);
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
