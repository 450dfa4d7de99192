/*
 * Adds a nullable lineup_id integer column to Team. Existing teams start with no lineup.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("23b0d7bb-30c2-47ac-ac7b-e7394ce4b602")]
    [ScriptOrder(12)]
    public class AddedLineupIdToTeam : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Team ADD lineup_id INTEGER
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
