/*
 * Adds is_deleted and scene_id integer columns to RecievedFiles. Both default to 0, so existing
 * rows start out not deleted and linked to no scene.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("4b20f924-e013-4d42-b5ed-f0957ef41e30")]
    [ScriptOrder(15)]
    public class AddedIsDeletedSceneToRecievedFile : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE RecievedFiles ADD COLUMN is_deleted INTEGER DEFAULT 0;
                ALTER TABLE RecievedFiles ADD COLUMN scene_id INTEGER DEFAULT 0;
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
