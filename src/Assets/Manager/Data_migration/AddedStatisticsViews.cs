/*
 * Creates two views. PackageAttributesStatistics averages the technics, tactics, fun and fitness
 * scores of the scenes in each package. DayAttributesStatistics then averages those package
 * averages across all packages scheduled on the same calendar day. The second view reads from the
 * first.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("be661824-1b6e-416e-bd80-01c9da1b1e4b")]
    [ScriptOrder(56)]
    public class AddedStatisticsViews : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The CAST to REAL avoids integer division: scores 1 and 2 give 3.0/2 = 1.5 instead of
            // 1. COUNT(*) counts every SceneInPackage row, so a row whose scene is missing adds
            // nothing to the sum but still raises the count. strftime cuts each date to midnight,
            // so all packages on one day fall into a single group.
            cmd.CommandText = @"
                CREATE VIEW PackageAttributesStatistics AS
                SELECT 
                     sip.package_id as id,
                     SUM(CAST(s.technics AS REAL))/COUNT(*) AS avarage_technics,
                     SUM(CAST(s.tactics AS REAL))/COUNT(*) AS avarage_tactics,
                     SUM(CAST(s.fun AS REAL))/COUNT(*) AS avarage_fun,
                     SUM(CAST(s.fitness AS REAL))/COUNT(*) AS avarage_fitness
                FROM SceneInPackage sip
                LEFT JOIN  Scene s ON sip.scene_id = s.id
                GROUP BY sip.package_id;

                CREATE VIEW DayAttributesStatistics AS
                SELECT 
                     strftime(""%Y-%m-%d 00:00:00"", pic.date) as date,
                     SUM(ps.avarage_technics) / COUNT(*) AS avarage_technics,
                       SUM(ps.avarage_tactics)/ COUNT(*) AS avarage_tactics,
                        SUM(ps.avarage_fun)/ COUNT(*) AS avarage_fun,
                         SUM(ps.avarage_fitness)/ COUNT(*) AS avarage_fitness
                FROM PackageAttributesStatistics ps
                INNER JOIN PackageInCalendar pic ON pic.id = ps.id
                GROUP BY strftime(""%Y-%m-%d 00:00:00"", pic.date);
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
