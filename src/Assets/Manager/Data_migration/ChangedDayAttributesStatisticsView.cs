/*
 * Drops both statistics views and replaces them with a single DayAttributesStatistics view. It
 * averages scene scores per calendar day and team, straight from the scene rows, and rounds each
 * average.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("28143839-4f51-4a8f-ab83-570ff5fa023b")]
    [ScriptOrder(63)]
    public class ChangedDayAttributesStatisticsView : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // Averaging scene rows directly weights every scene equally. On a day with one package
            // holding a single scene scoring 4 and another holding three scenes scoring 1, the
            // result is 7/4 = 1.75, which rounds to 2.0. Averaging the two package averages would
            // give 2.5.
            cmd.CommandText = @"
                DROP VIEW DayAttributesStatistics;
                DROP VIEW PackageAttributesStatistics;

                CREATE VIEW DayAttributesStatistics AS 
                SELECT 
                    strftime(""%Y-%m-%d 00:00:00"", pic.date) as date,
                    p.team_id, 
                    ROUND(SUM(CAST(s.technics AS REAL))/COUNT(*)) AS avarage_technics,
                    ROUND(SUM(CAST(s.tactics AS REAL))/COUNT(*)) AS avarage_tactics,
                    ROUND(SUM(CAST(s.fun AS REAL))/COUNT(*)) AS avarage_fun,
                    ROUND(SUM(CAST(s.fitness AS REAL))/COUNT(*)) AS avarage_fitness 
                FROM SceneInPackage sip 
                INNER JOIN Package p ON p.id = sip.package_id
                INNER JOIN PackageInCalendar pic ON pic.id = p.id
                LEFT JOIN Scene s ON sip.scene_id = s.id 
                GROUP BY strftime(""%Y-%m-%d 00:00:00"", pic.date), p.team_id;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
