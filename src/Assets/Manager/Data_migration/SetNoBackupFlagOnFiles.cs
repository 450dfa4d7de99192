/*
 * Migrate is empty, so running this script changes nothing in the database.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("7276e4e8-2158-467b-b00e-fb4e27198a20")]
    [ScriptOrder(67)]
    public class SetNoBackupFlagOnFiles : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
        }
    }
}
