/*
 * Creates the ScenesInPackage table, which links a scene_id to a package_id. Each link also stores
 * a minutes value and an innerOrder integer.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("c139f7a6-e89e-49dc-9eb0-fb6f8f3e800d")]
    [ScriptOrder(4)]
    public class ScenesInPackageInitialTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE ScenesInPackage ( id INTEGER PRIMARY KEY AUTOINCREMENT, scene_id INTEGER, package_id INTEGER, minutes INTEGER, innerOrder INTEGER)
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
