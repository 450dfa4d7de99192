/*
 * Gives each calendar package that points at an original team its own copy of that team. For each
 * package the team row is copied under a new id, its player memberships and lines are copied to
 * the new team, and the package is moved onto it. Each write is also recorded through the logging
 * calls with a JSON serializer.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;
    using System.Linq;
    using TELTALIA.Models.Queryable;
    using SqliteExtensions.SimpleOrm;
    using System;
    using SqliteExtensions.Logging;
    using TELTALIA;

    [ScriptId("f9093e8f-e131-4cc9-a2f2-96fe51c2a83d")]
    [ScriptOrder(72)]
    [SqliteExtensions.Synchronization.RunMigrationScriptOnSynchronization]
    public class CloneTeamInCalendarPackage : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var log = new JsonSerializer();
            // Only teams whose id equals original_team_id qualify, so packages that already use a
            // copy are skipped.
            var packagesInCalendar = cmd.Query<PackageInCalendarBrowse>(@"
                SELECT pic.*
                FROM
	                PackageInCalendarBrowse pic
	                INNER JOIN Team t ON  t.id = pic.team_id
                WHERE t.id == t.original_team_id");
            foreach (var package in packagesInCalendar)
            {
                var originalTeam = cmd.Query<Team>("SELECT * FROM Team WHERE Id = @id", new { @id = package.team_id }).First();
                var newTeam = originalTeam;
                // Only the id changes, so the copy keeps original_team_id. For example, team "A"
                // with original_team_id "A" becomes a new id with original_team_id "A".
                newTeam.id = Guid.NewGuid().ToString();

                cmd.Insert(newTeam);
                cmd.LogInsert(newTeam, log);

                // Players are linked to the copy, not duplicated; only new PlayerInTeam rows are
                // made.
                var playerInTeam = cmd.Query<Player>(@"
					select
						p.*
					from 
					PlayerInTeam pit
					inner join Player p on p.id = pit.player_id
					where pit.team_id = @teamId", new { @teamId = package.team_id }).Select(p => new PlayerInTeam { team_id = newTeam.id, player_id = p.id });

                cmd.InsertMany(playerInTeam);
                cmd.LogInsertMany(playerInTeam, log);

                var lines = cmd.Query<Line>("select l.* from Line l where l.team_id = @teamId", new { @teamId = package.team_id });
                foreach (var l in lines)
                {
                    // Lines are duplicated with fresh ids so that the original team keeps its own
                    // lines.
                    l.id = Guid.NewGuid().ToString();
                    l.team_id = newTeam.id;
                }
                cmd.InsertMany(lines);
                cmd.LogInsertMany(lines, log);

                var packageInCalendar = cmd.Query<Package>("SELECT * FROM Package WHERE id = @id", new { @id = package.id }).First();
                packageInCalendar.team_id = newTeam.id;
                cmd.Update(packageInCalendar);
                cmd.LogUpdate(packageInCalendar, log);
            }
        }
    }
}
