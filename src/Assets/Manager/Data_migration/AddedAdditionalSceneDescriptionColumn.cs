/*
 * Adds a nullable additional_scene_description text column to SceneInPackage. Existing rows read
 * NULL in it until a value is written.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("d8a37118-6659-44a6-83a7-91a564a70b21")]
    [ScriptOrder(68)]
    public class AddedAdditionalSceneDescriptionColumn : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE SceneInPackage
                  ADD additional_scene_description TEXT;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
