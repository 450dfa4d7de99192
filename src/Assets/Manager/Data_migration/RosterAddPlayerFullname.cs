/*
 * Adds first_name and last_name text columns to Players, each up to 80 characters. They are null
 * on existing rows.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("6144107e-8434-4d73-b7a7-af67bc1427ce")]
    [ScriptOrder(8)]
    public class RosterAddPlayerFullname : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Players ADD first_name varchar(80);ALTER TABLE Players ADD last_name varchar(80)
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
