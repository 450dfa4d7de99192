/*
 * Creates the Note table for dated entries with an optional title, description and team and a
 * required color. team_id may be NULL, and when set it references Team.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("b088e456-87b4-4183-9592-b8a77608038d")]
    [ScriptOrder(55)]
    public class AddedCalendarEventTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                CREATE TABLE Note (id TEXT PRIMARY KEY NOT NULL, date DATETIME NOT NULL, title TEXT, description TEXT, team_id TEXT, color TEXT NOT NULL,
                    FOREIGN KEY (team_id) REFERENCES Team(id));
            ";
            cmd.ExecuteNonQuery();
        }
    }
}
