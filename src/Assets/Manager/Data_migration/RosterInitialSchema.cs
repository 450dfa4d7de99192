/*
 * Creates the Players table with number, block, stickside, position and contact columns, and the
 * Team table with a name. Player_In_Team links players to teams by integer ids, without declared
 * constraints.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("063595e6-d6ec-4b69-8e50-1abfe60aaa74")]
    [ScriptOrder(5)]
    public class RosterInitialSchema : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Players ( id INTEGER PRIMARY KEY AUTOINCREMENT, player_number INTEGER, block INTEGER, stickside varchar(10), position varchar(30), email varchar(60), phone varchar(50));CREATE TABLE Team ( id INTEGER PRIMARY KEY AUTOINCREMENT, name varchar(80));CREATE TABLE Player_In_Team ( id INTEGER PRIMARY KEY AUTOINCREMENT, player_id INTEGER, team_id INTEGER)
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
