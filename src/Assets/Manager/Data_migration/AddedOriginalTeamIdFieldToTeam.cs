/*
 * Adds original_team_id to Team, fills it with each team's own id, logs every team again, and
 * rebuilds PackageInCalendarBrowse to expose that column. The order of these steps matters. The
 * teams are read for logging after the update, so their log entries carry the filled values. The
 * new view also refers to t.original_team_id, which exists only once the column has been added.
 */
using TELTALIA;
using TELTALIA.Models.Queryable;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;

namespace Assets.Manager.Data_migration
{
    [ScriptId("fe45cd9d-923a-43e7-967a-f3074c02b21d")]
    [ScriptOrder(66)]
    public class AddedOriginalTeamIdFieldToTeam : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var jSerializer = new JsonSerializer();
            cmd.CommandText = @"
                ALTER TABLE Team
                  ADD original_team_id TEXT COLLATE NOCASE;
            ";

            cmd.ExecuteNonQuery();

            // Right after the column is added, every row is NULL in it, so every team is updated.
            // For example, a team with id X gets original_team_id X.
            cmd.CommandText = @"
                UPDATE Team SET original_team_id = id WHERE original_team_id IS NULL;
            ";

            cmd.ExecuteNonQuery();

            cmd.LogInsertMany(cmd.Query<Team>("SELECT * FROM Team"), jSerializer);

            // The new view also inner-joins Team on p.team_id. A scheduled package whose team_id
            // matches no Team row therefore drops out of the view.
            cmd.CommandText = @"
                DROP VIEW IF EXISTS PackageInCalendarBrowse;
                CREATE VIEW PackageInCalendarBrowse AS
                    SELECT
                        p.*,
                        pic.date,
                        t.original_team_id
                    FROM Package p
                    INNER JOIN PackageInCalendar pic ON pic.Id = p.Id
                    INNER JOIN Team t ON t.Id = p.team_id
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
