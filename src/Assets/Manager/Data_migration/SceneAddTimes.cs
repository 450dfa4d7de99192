/*
 * Adds nullable creation_date and modification_date BIGINT columns to Scenes. Existing scenes
 * start with neither value set.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("988b026f-9fed-4f27-b2c1-87a993ee3d80")]
    [ScriptOrder(9)]
    public class SceneAddTimes : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Scenes ADD creation_date BIGINT NULL;ALTER TABLE Scenes ADD modification_date BIGINT NULL
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
