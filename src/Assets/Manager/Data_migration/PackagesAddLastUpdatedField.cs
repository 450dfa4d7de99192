/*
 * Adds a nullable lastUpdated BIGINT column to Packages, so existing packages start with no value.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("cdada354-1997-4a92-8bc4-52cd48b7def1")]
    [ScriptOrder(2)]
    public class PackagesAddLastUpdatedField : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Packages ADD lastUpdated BIGINT NULL
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
