/*
 * Creates the Packages table with an autoincrement id, BIGINT uid and groupId, and text columns
 * for name, owner, description, keypoints, packageType and syncState.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("de8bfce7-8e7f-44c3-822c-a6adcfc4d581")]
    [ScriptOrder(1)]
    public class PackagesInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Packages ( id INTEGER PRIMARY KEY AUTOINCREMENT, uid BIGINT, groupId BIGINT, name varchar(50), owner varchar(50), description varchar(500), keypoints varchar(500), packageType varchar(50), syncState varchar(50))
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
