/*
 * Drops the AppBackgroundColor table and all its rows. There is no IF EXISTS, so a database
 * without that table makes the command throw.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("d94f62f6-cf67-45f0-b682-a1414bdeb54f")]
    [ScriptOrder(64)]
    public class DeleteAppBackgroundColorTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                DROP TABLE AppBackgroundColor;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
