/*
 * Adds three nullable columns to Scenes: an integer flags column and previewName and fileName text
 * columns.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("c71df282-dc28-419c-ab7a-434c5c28a763")]
    [ScriptOrder(11)]
    public class AddedFlagAndPreviewNameToScenes : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The three ALTER statements run one after another in a single command.
            cmd.CommandText = @"
                ALTER TABLE Scenes ADD flags INTEGER;
                ALTER TABLE Scenes ADD previewName varchar(256);
                ALTER TABLE Scenes ADD fileName varchar(256);
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
