/*
 * Adds a ConfigurationValue table that stores text values under a unique text key.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    [ScriptId("25721e29-bcd2-490e-a30a-306827e477bd")]
    [ScriptOrder(80)]
    public class AddConfigurationTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE ConfigurationValue (key TEXT PRIMARY KEY, value TEXT)
                ";
            cmd.ExecuteNonQuery();
        }
    }
}
