/*
 * Recreates the DayAttributesStatistics view, which averages the technics, tactics, fun and
 * fitness ratings of scenes in calendar packages per day and per team.
 */
namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    [ScriptId("1f78f724-b86d-406a-992d-a67a3eca676c")]
    [ScriptOrder(73)]
    public class FixForDayAttributesStatisticsView : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // Dates are cut to midnight so that all packages of one day group together. Grouping
            // on coalesce(original_team_id, id) merges copied teams with their original. COUNT(*)
            // also counts rows whose scene is missing while SUM skips them: technics 3 and 4 plus
            // one missing scene gives 7/3 = 2.33, rounded to 2.
            cmd.CommandText = @"
                DROP VIEW DayAttributesStatistics;

                CREATE VIEW DayAttributesStatistics AS 
                    SELECT 
                        strftime(""%Y-%m-%d 00:00:00"", pic.date) as date,
                        coalesce(t.original_team_id, t.id) as team_id, 
                        ROUND(SUM(CAST(s.technics AS REAL))/COUNT(*)) AS avarage_technics,
                        ROUND(SUM(CAST(s.tactics AS REAL))/COUNT(*)) AS avarage_tactics,
                        ROUND(SUM(CAST(s.fun AS REAL))/COUNT(*)) AS avarage_fun,
                        ROUND(SUM(CAST(s.fitness AS REAL))/COUNT(*)) AS avarage_fitness 
                    FROM SceneInPackage sip 
                    INNER JOIN Package p ON p.id = sip.package_id
                    INNER JOIN Team t ON t.id = p.team_id
				    INNER JOIN PackageInCalendar pic ON pic.id = p.id
                    LEFT JOIN Scene s ON sip.scene_id = s.id 
                    GROUP BY strftime(""%Y-%m-%d 00:00:00"", pic.date), coalesce(t.original_team_id, t.id);
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
